/*
 * Shows one 5x5 flowerbed board: each square maps to a FieldSpots transform at index x*5+y, and
 * UpdateData rebuilds its pooled tile, cat, flowerpot and print-marker objects from a Flowerbed
 * model. AddPiece and AddToken animate new objects onto squares, BreakPotsFX clears print markers
 * under a placed piece, and the cleanup methods shrink objects away one by one while crediting pot
 * or cover points to a PlayerInfo. The spot lists and pieceSpots filled by UpdateData are what the
 * remote cleanup, HasPiece and CleanupPieces later read, so UpdateData must run first. Timed steps
 * return promises resolved by Run.After timers sized in multiples of GUIMovementDuration, while
 * Update pulses the highlight sprite.
 */
using UnityEngine;
using System;
using Promises;
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model;
using _GarvoVoLibs;

public class FlowerBedGO : MonoBehaviour
{
	
	/// <summary>
	/// Expected to hold 25 spots in x-major order, so square (2,3) is FieldSpots[13]. Each spot's
	/// children are the objects shown on that square.
	/// </summary>
	public UnityEngine.Transform[] FieldSpots;
	public SpriteRenderer highlight;
	public MeshRenderer background;
	
	/// <summary>
	/// Piece id to the transform of its placed piece, filled by the local cleanup once click
	/// handlers are attached.
	/// </summary>
	private Dictionary<int, Transform> clickPieces;
	/// <summary>
	/// Piece id to the spot it sits on; set by UpdateData and by AddPiece after placement, read by
	/// HasPiece and CleanupPieces.
	/// </summary>
	private Dictionary<int, UnityEngine.Transform> pieceSpots;
	/// <summary>
	/// Spots of the cats, pots and print markers spawned by the last UpdateData; only the remote
	/// cleanup reads these lists.
	/// </summary>
	private List<UnityEngine.Transform> catSpots;
	private List<UnityEngine.Transform> potSpots;
	private List<UnityEngine.Transform> printPotSpots;
	private List<UnityEngine.Transform> printCoverSpots;
	/// <summary>
	/// Animators started by Highlight, kept so ResetHighlight can stop them.
	/// </summary>
	private List<UnityEngine.Animator> animatedPieces;

	
	/// <summary>
	/// Model passed to the last UpdateData; AddPiece uses it for the covered-coordinate lookup and
	/// for breaking pots.
	/// </summary>
	private Flowerbed flowerBed;

	private float fullHighlightScale;
	private float currentHighlightScale;
	/// <summary>
	/// Pulse direction: 1 grows, -1 shrinks.
	/// </summary>
	private int direction = 1;
	
	private void Start() {
		// The inspector scale of the highlight is taken as the top of its pulse.
		fullHighlightScale = highlight.transform.localScale.x;
		currentHighlightScale = fullHighlightScale;
	}

	void Update() {
		if(this.highlight.enabled) {
			// Scale moves by 0.2 per second. With a full scale of 1.6, shrinking to the 1.45 floor
			// takes 0.75 seconds and growing back takes another 0.75.
			currentHighlightScale += Time.deltaTime * direction * 0.2f;
			
			// Direction flips only when a limit is crossed while moving toward it, so the
			// overshoot from one frame does not make it flip back and forth.
			if((currentHighlightScale > fullHighlightScale && direction == 1)
				|| (currentHighlightScale < 1.45f && direction == -1)) {
				direction *= -1;
			}
			
			this.highlight.transform.localScale = new Vector3(currentHighlightScale, currentHighlightScale, 0.15f);
		}
		else {
			// While hidden, the scale is held at full and the direction set to shrink, so each new
			// display starts by shrinking from full size.
			this.highlight.transform.localScale = new Vector3(fullHighlightScale, fullHighlightScale, 0.15f);
			
			currentHighlightScale = fullHighlightScale;
			direction = -1;
		}
	}

	public void UpdateData(Flowerbed flowerbed) {
		Debug.Log("-- Update " + gameObject.name + " --");
		
		// The highlight stays off until a cleanup finishes.
		this.highlight.enabled = false;
		this.flowerBed = flowerbed;
		
		// Every square is emptied first. Children are copied into a list so the despawn calls run
		// only after enumeration of the spot's children has finished.
		foreach(Transform spot in FieldSpots) {
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in spot) {
				children.Add(child.gameObject);
			}
			children.ForEach(child => TrashMan.despawn(child));
		}
		
		
		// A null model leaves the board empty with its background hidden; the spot lists and
		// pieceSpots keep their previous contents.
		if(flowerbed == null) {
			Debug.Log("Flowerbed is NUll!!!!!");
			this.background.enabled = false;
			return;
		}
		else {
			this.background.enabled = true;
		}
		
		pieceSpots = new Dictionary<int, Transform>();
		catSpots = new List<Transform>();
		potSpots = new List<Transform>();
		printPotSpots = new List<Transform>();
		printCoverSpots = new List<Transform>();
		// Each puzzle piece is spawned on its anchor square at height 0.5, set to its orientation
		// without animation and made undraggable. Dictionary.Add throws if two tuples share a
		// piece id.
		foreach(PieceCoordinateTuple pieceTuple in flowerbed.PieceTuples) {
			GameObject piece = TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(pieceTuple.PieceId));
			Transform spot = FieldSpots[pieceTuple.Coordinate.X * 5 + pieceTuple.Coordinate.Y];
			piece.transform.SetParent(spot);
			piece.transform.localPosition = new Vector3(0f, 0.5f, 0f);
			piece.transform.localScale = Vector3.one;
			piece.transform.localRotation = Quaternion.identity;
			
			piece.GetComponent<TileGO>().DoInstantOrientation(pieceTuple.Orientation, pieceTuple.Flipped, null);
			piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
			pieceSpots.Add(pieceTuple.PieceId, spot);
		}
		
		
		
		// The first MeshRenderer on this object or its children gets the material of the current
		// side.
		this.GetComponentInChildren<MeshRenderer>().material = Prefabholder.Instance.GetFlowerbedMaterial(flowerbed.Darkside);
		
		// cats
		BB5x5 catBoard = flowerbed.PlacedCatsBB;
		// Cats use prefab 36 at height 2; the loop runs x then y, so spots are listed in grid
		// order.
		for(int x = 0; x < 5; x++) {
			for(int y = 0; y < 5; y++) {
				if(BB5x5.SquareOn(catBoard, x, y)) {
					GameObject piece = TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(36));
					Transform spot = FieldSpots[x * 5 + y];
					piece.transform.SetParent(spot);
					piece.transform.localPosition = new Vector3(0f, 2f, 0f);
					piece.transform.localScale = Vector3.one;
					piece.transform.localRotation = Quaternion.identity;
					
					catSpots.Add(spot);
					piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
				}
			}
		}
		
		// Flowerpots use prefab 37 at the same height as cats.
		BB5x5 potBoard = flowerbed.PlacedFlowerpotsBB;
		for(int x = 0; x < 5; x++) {
			for(int y = 0; y < 5; y++) {
				if(BB5x5.SquareOn(potBoard, x, y)) {
					GameObject piece = TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(37));
					Transform spot = FieldSpots[x * 5 + y];
					piece.transform.SetParent(spot);
					piece.transform.localPosition = new Vector3(0f, 2f, 0f);
					piece.transform.localScale = Vector3.one;
					piece.transform.localRotation = Quaternion.identity;
					
					potSpots.Add(spot);
					piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
				}
			}
		}
		
		// Print markers show the base pot and cover squares of the current side that nothing
		// occupies: the complement of OccupiedBB masks the side's base layout. Pot prints use
		// prefab 38 and cover prints use prefab 39, both at height 2.6.
		if(flowerbed.Darkside) {
			BB5x5 printPot = (~flowerbed.OccupiedBB) & flowerbed.DarkSideBaseFlowerpotsBB;
			for(int x = 0; x < 5; x++) {
				for(int y = 0; y < 5; y++) {
					if(BB5x5.SquareOn(printPot, x, y)) {
						GameObject piece = TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(38));
						Transform spot = FieldSpots[x * 5 + y];
						piece.transform.SetParent(spot);
						piece.transform.localPosition = new Vector3(0f, 2.6f, 0f);
						piece.transform.localScale = Vector3.one;
						piece.transform.localRotation = Quaternion.identity;
						
						printPotSpots.Add(spot);
						
						piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
					}
				}
			}
			
			BB5x5 printCover = (~flowerbed.OccupiedBB) & flowerbed.DarkSideBasePlantCoversBB;
			for(int x = 0; x < 5; x++) {
				for(int y = 0; y < 5; y++) {
					if(BB5x5.SquareOn(printCover, x, y)) {
						GameObject piece = TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(39));
						Transform spot = FieldSpots[x * 5 + y];
						piece.transform.SetParent(spot);
						piece.transform.localPosition = new Vector3(0f, 2.6f, 0f);
						piece.transform.localScale = Vector3.one;
						piece.transform.localRotation = Quaternion.identity;
						
						printCoverSpots.Add(spot);
						
						piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
					}
				}
			}
		}
		else {
			BB5x5 printPot = (~flowerbed.OccupiedBB) & flowerbed.LightSideBaseFlowerpotsBB;
			for(int x = 0; x < 5; x++) {
				for(int y = 0; y < 5; y++) {
					if(BB5x5.SquareOn(printPot, x, y)) {
						GameObject piece = TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(38));
						Transform spot = FieldSpots[x * 5 + y];
						piece.transform.SetParent(spot);
						piece.transform.localPosition = new Vector3(0f, 2.6f, 0f);
						piece.transform.localScale = Vector3.one;
						piece.transform.localRotation = Quaternion.identity;
						
						printPotSpots.Add(spot);
						
						piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
					}
				}
			}

			BB5x5 printCover = (~flowerbed.OccupiedBB) & flowerbed.LightSideBasePlantCoversBB;
			for(int x = 0; x < 5; x++) {
				for(int y = 0; y < 5; y++) {
					if(BB5x5.SquareOn(printCover, x, y)) {
						GameObject piece = TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(39));
						Transform spot = FieldSpots[x * 5 + y];
						piece.transform.SetParent(spot);
						piece.transform.localPosition = new Vector3(0f, 2.6f, 0f);
						piece.transform.localScale = Vector3.one;
						piece.transform.localRotation = Quaternion.identity;
						
						printCoverSpots.Add(spot);
						
						piece.GetComponent<PuzzlePieceDragHandler>().DragTriggerDir = DragTriggerDir.None;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Remote variant of cleanup: it removes what the last UpdateData spawned, using the saved spot
	/// lists instead of reading a model. Cats score nothing, pots and pot prints score pot points,
	/// and cover prints score cover points.
	/// </summary>
	private Promise PrepareForCleanUp(PlayerInfo info) {
		Debug.Log("-- Remote Cleanup " + gameObject.name + " --");
		
		Deferred def = new Deferred();
		
		Run.After(ParameterHolder.Instance.GUIMovementDuration, () => {
			
			// count staggers the exit tweens, so the n-th removal starts n half durations after
			// the first.
			int count = 0;
			for(int i = 0; i < catSpots.Count; i++) {
				RemovePiece(catSpots[i], count, info, 0);
				count++;
			}

			for(int i = 0; i < potSpots.Count; i++) {
				RemovePiece(potSpots[i], count, info, 1);
				count++;
			}

			for(int i = 0; i < printPotSpots.Count; i++) {
				Debug.Log("Remove Print Pot");
				RemovePiece(printPotSpots[i], count, info, 1);
				count++;
			}

			for(int i = 0; i < printCoverSpots.Count; i++) {
				RemovePiece(printCoverSpots[i], count, info, 2);
				count++;
			}
			
			// Resolves half a duration after the last exit tween ends. With three removals the
			// delays are 0, 0.5 and 1 durations, the last one ends at 2, and this timer fires at
			// 3*0.5+1 = 2.5 durations, all measured from the end of the first timer.
			Run.After(ParameterHolder.Instance.GUIMovementDuration * (count * 0.5f + 1f), () => {
				this.highlight.enabled = true;
				
				def.Resolve();
			});
			
		});
		
		return def.Promise();
	}

	/// <summary>
	/// Stops every animator started by the last Highlight; destroyed ones are skipped.
	/// </summary>
	public void ResetHighlight() {
		if(animatedPieces != null) {
			foreach(Animator anim in animatedPieces) {
				if(anim != null) {
					anim.SetBool("Animating", false);
				}
			}
		}
	}

	/// <summary>
	/// Sets the Animating flag on every child with PieceIndex 38 or higher on each given square,
	/// which covers the pot and cover print prefabs. Every child of those spots is expected to
	/// carry a TileGO.
	/// </summary>
	public void Highlight(List<Coordinate> brokenPots) {
		ResetHighlight();
		animatedPieces = new List<Animator>();
		
		for(int i = 0; i < brokenPots.Count; i++) {
			int x = brokenPots[i].X;
			int y = brokenPots[i].Y;

			Transform spot = FieldSpots[x * 5 + y];
			foreach(Transform child in spot) {
				if(child.GetComponent<TileGO>().PieceIndex >= 38) {
					animatedPieces.Add(child.GetComponent<Animator>());
					child.GetComponent<Animator>().SetBool("Animating", true);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Clears print markers on the given squares and plays a break effect for each square in the
	/// side's unoccupied base pot or cover layout, as computed from the given model. Resolves 0.75
	/// seconds later, once the effects are despawned.
	/// </summary>
	public Promise BreakPotsFX(List<Coordinate> brokenPots, Flowerbed flowerbed) {
		Deferred def = new Deferred();
		
		BB5x5 printPot = flowerbed.Darkside ? (~flowerbed.OccupiedBB) & flowerbed.DarkSideBaseFlowerpotsBB
			: (~flowerbed.OccupiedBB) & flowerbed.LightSideBaseFlowerpotsBB;
		BB5x5 printCover = flowerbed.Darkside ? (~flowerbed.OccupiedBB) & flowerbed.DarkSideBasePlantCoversBB
			: (~flowerbed.OccupiedBB) & flowerbed.LightSideBasePlantCoversBB;
		
		List<GameObject> fx = new List<GameObject>();
		// Markers are gathered first and despawned after the loop, so no spot's children are
		// despawned while they are being enumerated.
		List<Transform> toRemove = new List<Transform>();
		
		for(int i = 0; i < brokenPots.Count; i++) {
			int x = brokenPots[i].X;
			int y = brokenPots[i].Y;

			Transform spot = FieldSpots[x * 5 + y];
			
			// remove the print spot on that pot
			foreach(Transform child in spot) {
				if(child.GetComponent<TileGO>().PieceIndex >= 38) {
					toRemove.Add(child);
				}
			}
			
			// The two checks are independent, so a square in both masks gets two effects and two
			// sounds.
			if(BB5x5.SquareOn(printPot, x, y)) {
				MonoBehaviourSingleton<SoundManager>.Instance.Play("Break");
				GameObject breakFX = TrashMan.spawn(Prefabholder.Instance.GetBreakFX(true));
				breakFX.transform.SetParent(spot);
				breakFX.transform.localPosition = new Vector3(0f, 2.8f, 0f);
				breakFX.transform.localScale = Vector3.one;
				breakFX.transform.localRotation = Quaternion.identity;
				fx.Add(breakFX);
			}
			
			if(BB5x5.SquareOn(printCover, x, y)) {
				MonoBehaviourSingleton<SoundManager>.Instance.Play("Break");
				GameObject breakFX = TrashMan.spawn(Prefabholder.Instance.GetBreakFX(false));
				breakFX.transform.SetParent(spot);
				breakFX.transform.localPosition = new Vector3(0f, 2.8f, 0f);
				breakFX.transform.localScale = Vector3.one;
				breakFX.transform.localRotation = Quaternion.identity;
				fx.Add(breakFX);
			}
		}
		
		// remove print spots which were broken
		foreach(Transform marker in toRemove) {
			TrashMan.despawn(marker.gameObject);
		}
		
		Run.After(0.75f, () => { 
			Db.Log("Broke " + fx.Count + " Pots");
			foreach(GameObject go in fx) {
				TrashMan.despawn(go);
			}
			
			def.Resolve();
		});
		
		return def.Promise();
	}
	
	/// <summary>
	/// Local cleanup reads the model's bitboards directly; when the remote flag is set, the
	/// list-based overload runs instead. A null model resolves at once.
	/// </summary>
	public Promise PrepareForCleanUp(Flowerbed flowerbed, PlayerInfo info, bool isRemote) {
		if( isRemote ) {
			return this.PrepareForCleanUp(info);
		}
		
		Debug.Log("-- Cleanup " + gameObject.name + " " + isRemote.ToString() + " --");
		Deferred def = new Deferred();


		if(flowerbed == null) {
			Debug.Log("Flowerbed is NUll!!!!!");
			def.Resolve();
			return def.Promise();
		}

		
		Run.After(ParameterHolder.Instance.GUIMovementDuration, () => {
			
			int count = 0;
			
			BB5x5 cats = flowerbed.PlacedCatsBB;
			BB5x5 pots = flowerbed.PlacedFlowerpotsBB;
			BB5x5 printPot = flowerbed.Darkside ? (~flowerbed.OccupiedBB) & flowerbed.DarkSideBaseFlowerpotsBB
							: (~flowerbed.OccupiedBB) & flowerbed.LightSideBaseFlowerpotsBB;
			BB5x5 printCover = flowerbed.Darkside ? (~flowerbed.OccupiedBB) & flowerbed.DarkSideBasePlantCoversBB
							: (~flowerbed.OccupiedBB) & flowerbed.LightSideBasePlantCoversBB;
			
			// Squares are visited in grid order, and within a square the order is cat, pot, pot
			// print, cover print, so the stagger follows that order.
			for(int x = 0; x < 5; x++) {
				for(int y = 0; y < 5; y++) {
					Transform spot = FieldSpots[x * 5 + y];
					
					if(BB5x5.SquareOn(cats, x, y)) {
						RemovePiece(spot, count, info, 0);
						count++;
					}
					if(BB5x5.SquareOn(pots, x, y)) {
						RemovePiece(spot, count, info, 1);
						count++;
					}
					
					if(BB5x5.SquareOn(printPot, x, y)) {
						Debug.Log("Remove Print Pot");
						RemovePiece(spot, count, info, 1);
						count++;
					}
					if(BB5x5.SquareOn(printCover, x, y)) {
						RemovePiece(spot, count, info, 2);
						count++;
					}
				}
			}
			
			// Uses the same delay rule as the remote path. Each puzzle piece, the first child of
			// its anchor spot, then gets a click handler bound to this board and is recorded in
			// clickPieces; Add throws on a duplicate id.
			Run.After(ParameterHolder.Instance.GUIMovementDuration * (count * 0.5f + 1f), () => {
				this.highlight.enabled = true;
				
				clickPieces = new Dictionary<int, Transform>();
				foreach(PieceCoordinateTuple pieceTuple in flowerbed.PieceTuples) {
					Transform spot = FieldSpots[pieceTuple.Coordinate.X * 5 + pieceTuple.Coordinate.Y];
					GameObject piece = spot.GetChild(0).gameObject;
					
					if(!isRemote) {
						PuzzlePieceClickHandler pcc = piece.AddComponent<PuzzlePieceClickHandler>();
						pcc.Setup(pieceTuple.PieceId, info, this);
					}
					clickPieces.Add(pieceTuple.PieceId, piece.transform);
				}

				def.Resolve();
			});
		});
		
		return def.Promise();
	}
	
	/// <summary>
	/// True only for ids recorded in pieceSpots, which stays null until UpdateData runs with a
	/// non-null model.
	/// </summary>
	public bool HasPiece(int pieceId) {
		return pieceSpots.ContainsKey(pieceId);
	}
	
	/// <summary>
	/// Removes the given pieces one by one. Each removal gets no extra tween delay because its
	/// stagger comes from its timer, and info is told to clean up the id half a duration after the
	/// piece's exit begins.
	/// </summary>
	public Promise CleanupPieces(int[] pieces, PlayerInfo info) {
		Debug.Log(">>>>> CleanupPieces");
		Deferred def = new Deferred();
		
		for(int i = 0; i < pieces.Length; i++) {
			int pieceId = pieces[i];
			// Each removal is delayed by half a duration per index, starting two durations in. The
			// resolve timer below fires one duration after the last removal starts, when its exit
			// tween ends.
			Run.After(ParameterHolder.Instance.GUIMovementDuration * (i * 0.5f + 2f), () => {
				// Ids 0 and 1 score cover points, ids 2, 3 and 24 score pot points, and any other
				// id scores nothing.
				int pointType = 0;
				if(pieceId == 0 || pieceId == 1) {
					// cat
					pointType = 2;
				}
				else if(pieceId == 2 || pieceId == 3 || pieceId == 24) {
					// pot
					pointType = 1;
				}

				// pieceSpots must hold the id or the indexer throws; HasPiece checks for it.
				RemovePiece(pieceSpots[pieceId], 0, info, pointType);
				Run.After(ParameterHolder.Instance.GUIMovementDuration * 0.5f, () => {
					info.CleanUpPiece(pieceId);
				});
			});
		}
		
		Run.After(ParameterHolder.Instance.GUIMovementDuration * (pieces.Length * 0.5f + 2.5f), () => {
			def.Resolve();
		});
		
		return def.Promise();
	}
	
	/// <summary>
	/// Shrinks the spot's first child, whatever it is, to zero scale over one duration after a
	/// delay of count half durations; the child is not despawned here, and its animator is switched
	/// off first. When the tween ends, pointType 1 adds pot points and 2 adds cover points, each
	/// with a score effect despawned a second later; other values only shrink. An empty spot is
	/// only logged.
	/// </summary>
	public void RemovePiece(Transform spot, int count, PlayerInfo info, int pointType) {
		if(spot.childCount > 0) {
			GameObject child = spot.GetChild(0).gameObject;
			GameObject fx = null;
			if(child.transform != null) {
				Animator anim = child.GetComponent<Animator>();
				if(anim != null) {
					anim.enabled = false;
				}
				
				MonoBehaviourSingleton<SoundManager>.Instance.Play("TileExit");
				GoTweenConfig exitTween = new GoTweenConfig()
					.scale(0f, false)
					.setEaseType(GoEaseType.ExpoInOut)
					.setDelay(ParameterHolder.Instance.GUIMovementDuration * (count * 0.5f));
				
				
				if(pointType == 1) {
					exitTween.onComplete( (AbstractGoTween a) => { 
							MonoBehaviourSingleton<SoundManager>.Instance.Play("FlowerpotCount");
							fx = TrashMan.spawn(Prefabholder.Instance.GetScoreFX(true));
							fx.transform.SetParent(spot);
							fx.transform.localPosition = new Vector3(0f, 2.8f, 0f);
							fx.transform.localScale = Vector3.one;
							fx.transform.localRotation = Quaternion.identity;
							
							
							Run.After(1f, () => {
								TrashMan.despawn(fx);
							});
							
							info.AddPotPoints();
						});
				}
				else if(pointType == 2) {
					exitTween.onComplete( (AbstractGoTween a) => { 
						MonoBehaviourSingleton<SoundManager>.Instance.Play("CoverCount");
							fx = TrashMan.spawn(Prefabholder.Instance.GetScoreFX(false));
							fx.transform.SetParent(spot);
							fx.transform.localPosition = new Vector3(0f, 2.8f, 0f);
							fx.transform.localScale = Vector3.one;
							fx.transform.localRotation = Quaternion.identity;
							
							
							Run.After(1f, () => {
								TrashMan.despawn(fx);
							});
							
							info.AddCoverPoints();
						});
				}
				
				Go.to(child.transform,
							  ParameterHolder.Instance.GUIMovementDuration,
							  exitTween);
				
			}
			else {
				Debug.Log("ALREADY NULL!!!! " + spot.name);
			}
		}
		else {
			Debug.Log("NO CHILDREN!!!! " + spot.name);
		}
	}
	
	/// <summary>
	/// Moves an already spawned tile onto its anchor square over a time that depends on
	/// orientation, then plays placement effects. If the piece covers any squares, pots there are
	/// broken before the promise resolves.
	/// </summary>
	public Promise AddPiece(TileGO piece, Coordinate position, int orientation, bool flipped) {
		Deferred def = new Deferred();

		var data = GameHolder.Instance.GetCurrentGameData();
		int pieceIndex = piece.PieceIndex;
		// Tile indices 36 and above, the range used here by the token and print prefabs, use piece
		// data entry 1 for shape lookups.
		if(piece.PieceIndex >= 36) {
			pieceIndex = 1;
		}

		// The covered coordinates feed BreakPotsFX after placement.
		List<Coordinate> coveredCoordinates = garvoVo.Logic.CXG.Controller.FlowerbedController.GetCoveredCoordinates(flowerBed, data.Data.AllPieces[pieceIndex], position);
		
		
		Transform spot = FieldSpots[position.X * 5 + position.Y];
		
		// math for orientation
		int multiVal = orientation;
		if(orientation == 3) {
			multiVal = 1;
		}
		
		if(flipped) {
			multiVal++;
		}
		
		multiVal += 2;
		
		piece.transform.SetParent(spot);
		
		
		GoTweenConfig tweenConfig = new GoTweenConfig()
			.localPosition(new Vector3(0f, 2f, 0f), false)
			.scale(1f, false)
			.setEaseType(GoEaseType.ExpoInOut);
		
		// In the unrotated case the tween itself turns the piece to yaw 0 or 360, whichever is
		// nearer: from 270 degrees it goes to 360, a 90 degree turn instead of 270. Other cases
		// hand rotation to DoOrientation.
		if(!flipped && orientation == 0) {
			float rotFactor = 0f;
			if(piece.transform.localEulerAngles.y > 180f) {
				rotFactor = 360f;
			}
			
			tweenConfig = tweenConfig
				.localEulerAngles(Vector3.up * rotFactor, false);
		}
		else {
			piece.DoOrientation(orientation, flipped, null);
		}

		// disable mouse input
		piece.GetComponent<PuzzlePieceDragHandler>().enabled = false;

		Go.to(piece.transform,
					  ParameterHolder.Instance.GUIMovementDuration * multiVal,
					  tweenConfig);
		
		Run.After( ParameterHolder.Instance.GUIMovementDuration * multiVal,
		    () => {
					
					// Keyed by the piece's own index, not by the remapped one used for data
					// lookups.
					pieceSpots[piece.PieceIndex] = spot;
					
					// One placement effect for each square the piece shape covers at this
					// position, 2 units above the spot, each destroyed after 1.45 seconds.
					BB5x5 visibleCoordinates = data.Data.AllPieces[pieceIndex].currentBB(position);
					List<Vector3> fxSpots = GetPieceSpots(visibleCoordinates);
					
					for(int i = 0; i < fxSpots.Count; i++) {
						GameObject prefab = Prefabholder.Instance.GetPlacementFX();
						GameObject fx = TrashMan.spawn(prefab);
						fx.transform.SetParent(this.transform);
						fx.transform.position = fxSpots[i];
						fx.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
						GameObject.Destroy(fx, 1.45f);
					}
					
					
					
					MonoBehaviourSingleton<SoundManager>.Instance.Play("Placed");
					
					Db.Log("Place piece " + coveredCoordinates.Count);
					
					// Waits 1.45 seconds, the same as the effects' lifetime, before breaking pots.
					Run.After(1.45f, () => {
						if(coveredCoordinates.Count > 0) {
							BreakPotsFX(coveredCoordinates, flowerBed).Done(() => {
								def.Resolve();
							});
						}
						else {
							def.Resolve();
						}
					});
				});
		
		return def.Promise();
	}
	
	/// <summary>
	/// Flies a new cat token (prefab 36) or pot token (prefab 37) from the TokenOrigin world
	/// position to height 2 on the square, growing from half to full scale over two durations, and
	/// resolves one duration after the flight ends. The token is not added to catSpots or potSpots.
	/// </summary>
	public Promise AddToken(bool isCat, Coordinate position) {
		Deferred def = new Deferred();
		
		Transform spot = FieldSpots[position.X * 5 + position.Y];
		
		GameObject token = isCat ? 
			TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(36))
			: TrashMan.spawn(Prefabholder.Instance.GetTilePrefab(37));
		
		token.transform.SetParent(spot);
		// The world position is set after parenting, so the token starts at the origin while its
		// tween target is relative to the spot.
		token.transform.position = TokenOrigin.Instance.transform.position;
		token.transform.localScale = Vector3.one * 0.5f;
		token.transform.localRotation = Quaternion.identity;
		
		GoTweenConfig tweenConfig = new GoTweenConfig()
			.localPosition(new Vector3(0f, 2f, 0f), false)
			.scale(1f, false)
			.setEaseType(GoEaseType.ExpoInOut);		
		
		Go.to(token.transform,
					  ParameterHolder.Instance.GUIMovementDuration * 2f,
					  tweenConfig);
		
		Run.After( ParameterHolder.Instance.GUIMovementDuration * 3f,
		    () => {
					def.Resolve();
		});
		
		return def.Promise();
	}
	
	/// <summary>
	/// World positions 2 units above each set square, in grid order; AddPiece places its placement
	/// effects at these points.
	/// </summary>
	public List<Vector3> GetPieceSpots(BB5x5 coordinates) {
		List<Vector3> fxSpots = new List<Vector3>();
		for(int x = 0; x < 5; x++) {
			for(int y = 0; y < 5; y++) {
				if(BB5x5.SquareOn(coordinates, x, y)) {
					Transform spot = FieldSpots[x * 5 + y];
					fxSpots.Add(spot.position + Vector3.up * 2f);
				}
			}
		}
		return fxSpots;
	}
}
