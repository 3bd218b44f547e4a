/*
 * Drives the nursery board: a 4x4 grid of pooled tiles in GardenSpots, a gardener marker in
 * GardnerSpots and cat markers on a ring of 20 CatSpots. UpdateData rebuilds all three from a
 * Nursery and the current game data, and it records the gardener position that AdvanceGardner
 * later animates away from. Refill animates new tiles in. EnableNurseryFlowers switches each
 * tile's drag handler using the same turn conditions as the highlights. The promises from
 * AdvanceGardner and Refill resolve when their animations end.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using Promises;
using UnityEngine;
using _GarvoVoLibs;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class NurseryManager : zfMonoBehaviourSingleton<NurseryManager>
{
	public Transform[] GardenSpots;
	public Transform[] GardnerSpots;

	public CatSpot[] CatSpots;
	private int lastGardner;
	

	

	/// <summary>
	/// Editor helper that fills 20 CatSpots from the children of this object's fourth child, taking
	/// four cat objects from each, indexed by player as UpdateData uses them.
	/// </summary>
	[ContextMenu("SetCatComponents")]
	private void SetCatComponents()
	{
		Transform catHolder = transform.GetChild(3);
		CatSpots = new CatSpot[20];

		for (int i = 0; i < 20; i++)
		{
			Transform catSpotTransform = catHolder.GetChild(i);
			CatSpots[i] = new CatSpot();
			CatSpots[i].Cat = new GameObject[4];
			CatSpots[i].Cat[0] = catSpotTransform.GetChild(0).gameObject;
			CatSpots[i].Cat[1] = catSpotTransform.GetChild(1).gameObject;
			CatSpots[i].Cat[2] = catSpotTransform.GetChild(2).gameObject;
			CatSpots[i].Cat[3] = catSpotTransform.GetChild(3).gameObject;
		}
	}

	void Start()
	{
		for (int i = 0; i < GardenSpots.Length; i++)
		{
			// A random yaw between -60 and 60 degrees, stored as 0 to 60 or 300 to 360; -20
			// becomes 340.
			float euler = Random.value * 120 - 60;

			if (euler < 0)
			{
				euler = 360 + euler;
			}

			GardenSpots[i].localEulerAngles = Vector3.up * euler;
			GardenSpots[i].localPosition += Vector3.up * 0.5f;
		}
	}

	public void UpdateData(Nursery nursery)
	{
		GameData<Game,Player,Statistics>  data = GameHolder.Instance.GetCurrentGameData();
		List<int> piecesFromCurrentGardnerPos = NurseryController.GetPiecesFromCurrentGardnerPos(nursery); 


		// display nursery tiles
		for (int i = 0; i < 4; ++i)
		{
			for (int j = 0; j < 4; ++j)
			{
				// Row-major order: Pieces[i, j] maps to spot i*4+j, so GardenSpots needs at least
				// 16 entries.
				Transform spot = GardenSpots[i * 4 + j];
				
				List<GameObject> tilesInSpot = new List<GameObject>();

				bool dontspawn = false;
				
				foreach (Transform child in spot)
				{
					tilesInSpot.Add(child.gameObject);
				}
				// A child whose name differs from the piece id string is despawned. A child whose
				// name matches is the tile already shown, so it is kept and not spawned again.
				tilesInSpot.ForEach(child =>
				{
					if (child.name != nursery.Pieces[i, j].ToString())
					{
						TrashMan.despawn(child);
					}
					else
					{
						dontspawn = true;
					}
				});

				float localEulerAnglesY = spot.localEulerAngles.y;

				//add move highlights when its your turn
				if (!data.Data.Placed && data.Data.GamePhase == GamePhase.PlantingPhase && data.LocalPlayers.Contains(data.Data.CurrentPlayer))
				{
					if (piecesFromCurrentGardnerPos.Contains(nursery.Pieces[i, j]))
					{
						GameObject gao = TrashMan.spawn(Prefabholder._.GetTileHighlight());
						gao.transform.SetParent(spot);
						gao.transform.localPosition = Vector3.up * -0.25f;
						gao.transform.localRotation = Quaternion.identity;
						gao.transform.localScale = Vector3.one;
						// A yaw of 360 minus the spot's yaw cancels the random turn from Start; a
						// spot at 30 degrees gives 330.
						gao.transform.localEulerAngles = Vector3.up * (360 - localEulerAnglesY);
					}
					else
					{
						GameObject gao = TrashMan.spawn(Prefabholder._.GetTileDark());
						gao.transform.SetParent(spot);
						gao.transform.localPosition = Vector3.up * 0.25f;
						gao.transform.localRotation = Quaternion.identity;
						gao.transform.localScale = Vector3.one;
						gao.transform.localEulerAngles = Vector3.up * (360 - localEulerAnglesY);
					}
				}

				// A value of -1 marks an empty cell, which gets no tile. The name set below is
				// what the matching above compares on the next call.
				if (!dontspawn && nursery.Pieces[i, j] != -1)
				{
					GameObject go = TrashMan.spawn(Prefabholder._.GetTilePrefab(nursery.Pieces[i, j]));

					go.transform.SetParent(spot);
					go.transform.localPosition = new Vector3(0, 0, -0.5f);
					go.transform.localRotation = Quaternion.identity;
					go.transform.localScale = Vector3.one;
					go.name = nursery.Pieces[i, j].ToString();
					go.GetComponent<TileGO>().Origin = spot;
				}
			}
		}
		
		

		//show gardner
		for (int i = 0; i < GardnerSpots.Length; ++i)
		{
			GardnerSpots[i].GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
			// Only the marker at GardnerPos is shown, at full alpha, and lastGardner keeps that
			// position for the next AdvanceGardner.
			GardnerSpots[i].GetChild(0).GetComponent<SpriteRenderer>().enabled = i == nursery.GardnerPos;
		}
		lastGardner = nursery.GardnerPos;
		
		
		
		
		
		EnableNurseryFlowers();

		
		
		//show cats
		{ 
			// Walks the ring of 20 spots starting at the gardener. The cat at offset i belongs to
			// player (myCatIndex + i) % numPlayer, and offset 0, the gardener's own spot, shows
			// none.
			int startindex = data.Data.Nursery.GardnerPos;
			int myCatIndex = data.Data.PlayerGuidsSorted.IndexOf(data.Data.CurrentPlayer);
			int numPlayer = data.Data.Players.Count;
			int numSpotsWithCats = 16;
			if (numPlayer == 4)
			{ 
				numSpotsWithCats = 20;
			} 

			int skippedSpots = 0; 
			for (int i = 0; i < numSpotsWithCats; ++i)
			{
				
				int spotIndex = startindex + i + skippedSpots;

				if (spotIndex >= 20)
				{
					spotIndex -= 20;
				}
				
				// With fewer than four players, spots 4, 9, 14 and 19 are left out. With three
				// players and the gardener at 3, i=1 lands on 4 and moves to 5, and i=2 then gives
				// 3+2+1 = 6.
				if (numPlayer < 4)
				{
					// Each skipped spot adds to skippedSpots, so every later index shifts by one
					// more.
					if (spotIndex == 4 || spotIndex == 9 || spotIndex == 14 || spotIndex == 19)
					{
						spotIndex++;
						skippedSpots++;	
					}
				}
				
				
				// Wraps a second time because a skip from 19 reaches 20, which becomes 0.
				if (spotIndex >= 20)
				{
					spotIndex -= 20;
				}
				
				CatSpots[spotIndex].Cat[0].gameObject.SetActive((myCatIndex + i) % numPlayer == 0 && i != 0);
				CatSpots[spotIndex].Cat[1].gameObject.SetActive((myCatIndex + i) % numPlayer == 1 && i != 0);
				CatSpots[spotIndex].Cat[2].gameObject.SetActive((myCatIndex + i) % numPlayer == 2 && i != 0);
				CatSpots[spotIndex].Cat[3].gameObject.SetActive((myCatIndex + i) % numPlayer == 3 && i != 0);
			} 

			// hides unnessesary cat spots 
			if (numPlayer < 4)
			{
				CatSpots[4].Cat[0].gameObject.SetActive(false);
				CatSpots[4].Cat[1].gameObject.SetActive(false);
				CatSpots[4].Cat[2].gameObject.SetActive(false);
				CatSpots[4].Cat[3].gameObject.SetActive(false);
				
				CatSpots[9].Cat[0].gameObject.SetActive(false);
				CatSpots[9].Cat[1].gameObject.SetActive(false);
				CatSpots[9].Cat[2].gameObject.SetActive(false);
				CatSpots[9].Cat[3].gameObject.SetActive(false);
				
				CatSpots[14].Cat[0].gameObject.SetActive(false);
				CatSpots[14].Cat[1].gameObject.SetActive(false);
				CatSpots[14].Cat[2].gameObject.SetActive(false);
				CatSpots[14].Cat[3].gameObject.SetActive(false);
				
				CatSpots[19].Cat[0].gameObject.SetActive(false);
				CatSpots[19].Cat[1].gameObject.SetActive(false);
				CatSpots[19].Cat[2].gameObject.SetActive(false);
				CatSpots[19].Cat[3].gameObject.SetActive(false);
			} 
		}
	}

	
	public Promises.Promise AdvanceGardner(Nursery nursery)
	{
		Deferred def = new Deferred();
		
		// If UpdateData has already stored the new position, the two indices are equal and only
		// the fade-to-opaque branch runs.
		SpriteRenderer lastG = GardnerSpots[lastGardner].GetChild(0).GetComponent<SpriteRenderer>();
		SpriteRenderer nextG = GardnerSpots[nursery.GardnerPos].GetChild(0).GetComponent<SpriteRenderer>();
		
		// When the gardener moves, the next marker starts transparent and fades in while the old
		// one fades out; the old one is disabled once the fade-in ends. Both branches resolve
		// after one GUIMovementDuration.
		if (lastGardner != nursery.GardnerPos)
		{
			nextG.enabled = true;
			nextG.color = new Color(1, 1, 1, 0);
			
			Go.to(lastG, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0), false));
			Go.to(nextG, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1), false).onComplete(tween =>
			{
				lastG.enabled = false;
				def.Resolve();
			}));
		}
		else
		{
			Go.to(nextG, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1), false).onComplete(tween =>
			{
				def.Resolve();
			}));
		}

		return def.Promise();
	}


	public Promises.Promise Refill(List<int> pieceIndexes, bool ramble)
	{
		Deferred def = new Deferred();
		
		float wait = 0;
		
		// Dragging is switched off for every tile while the refill runs; EnableNurseryFlowers
		// restores it just before the promise resolves.
		foreach (TileGO child in GetComponentsInChildren<TileGO>())
		{
			child.GetComponent<PuzzlePieceDragHandler>().enabled = false;
			
			if (pieceIndexes.Contains(child.PieceIndex))
			{
				child.transform.localScale = Vector3.zero;
				
				// Each new tile grows from zero over twice GUIMovementDuration after its delay,
				// and the enter sound plays when the grow starts.
				Go.to(child.transform, ParameterHolder.instance.GUIMovementDuration * 2, new GoTweenConfig().scale(1).setEaseType(GoEaseType.BounceOut).setDelay(wait).onIterationStart(tween =>
				{
					SoundManager.Instance.Play("TileEnter");
				}));
				// don't stack delays as much
				wait += ParameterHolder.instance.GUIMovementDuration * 0.5f;
			}
		}

		// With GUIMovementDuration 1 and three new tiles, the delays are 0, 0.5 and 1, so wait
		// ends at 1.5. The promise then resolves at 3, when the last tile's grow ends.
		Run.After(ParameterHolder.instance.GUIMovementDuration * 1.5f + wait, () =>
		{
			EnableNurseryFlowers();

			Db.Log("Refilled Nursery");
			
			def.Resolve();
		});
		
		return def.Promise();
	}

	public bool IsInNursery(Transform parent)
	{
		for (int i = 0; i < GardenSpots.Length; ++i)
		{
			if (GardenSpots[i] == parent)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first tile with that PieceIndex, or null if there is none.
	/// </summary>
	public TileGO GetDragPiece(int pieceID)
	{
		foreach (TileGO tile in GetComponentsInChildren<TileGO>())
		{
			if (tile.PieceIndex == pieceID)
			{
				return tile;
			}
		}
		
		return null;
	}

	/// <summary>
	/// A tile can be dragged only when it is offered from the gardener's position, nothing has been
	/// placed yet, the phase is PlantingPhase and the current player is local.
	/// </summary>
	public void EnableNurseryFlowers()
	{
		GameData<Game,Player,Statistics> data = GameHolder.Instance.GetCurrentGameData();
		List<int> piecesFromCurrentGardnerPos = NurseryController.GetPiecesFromCurrentGardnerPos(data.Data.Nursery);
		
		foreach (TileGO tile in GetComponentsInChildren<TileGO>())
		{
			tile.GetComponent<PuzzlePieceDragHandler>().enabled = piecesFromCurrentGardnerPos.Contains(tile.PieceIndex) && !data.Data.Placed && data.Data.GamePhase == GamePhase.PlantingPhase && data.LocalPlayers.Contains(data.Data.CurrentPlayer);
		}
	}
}
