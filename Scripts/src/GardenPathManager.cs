/*
 * Keeps the UI strip under PathContent in step with the game's garden path, one tile image per
 * piece id. UpdateContent rebuilds the strip from the current game data, while AddPiece and
 * AddPathEnd append one entry each and then call ScrollToEnd after a quarter of
 * GUIMovementDuration. A tile image is the first child of a pooled prefab; it is moved into
 * PathContent and the emptied wrapper goes back to the pool.
 */
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model;
using Promises;
using UnityEngine;

public class GardenPathManager : zfMonoBehaviourSingleton<GardenPathManager>
{
	public Transform PathContent;
	
	public void UpdateContent()
	{
		List<GameObject> children = new List<GameObject>();
		
		foreach (Transform child in PathContent)
		{
			children.Add(child.gameObject);
		}
		// Starts at 1, so the first child of PathContent stays and every later child goes back to
		// the pool.
		for (int i = 1; i < children.Count; i++)
		{
			TrashMan.despawn(children[i]);
		}

		Game game = GameHolder.Instance.GetCurrentGameData().Data;
		
		
		foreach (int pieceId in game.GardenPath)
		{
			GameObject go = TrashMan.spawn(Prefabholder._.GetTileImagePrefab(pieceId));
			Transform t = go.transform.GetChild(0);
			
			t.transform.SetParent(PathContent);
			t.transform.localScale = Vector3.one;
			t.transform.localRotation = Quaternion.identity;
			
			TrashMan.despawn(go);
		}
	}

	public Promise ScrollToEnd()
	{
		Deferred def = new Deferred();
		RectTransform rt = PathContent.GetComponent<RectTransform>();
		
		// x is the content width beyond 3322, scaled by -0.25 and floored at zero: a width of 4322
		// gives -250, and any width up to 3322 gives 0.
		Vector2 targetpos = new Vector2(Mathf.Max(rt.sizeDelta.x - 3322, 0) * -0.25f, -7.8f);
		Go.to(rt, ParameterHolder.instance.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", targetpos, false).setEaseType(GoEaseType.ExpoInOut).onComplete(tween =>
		{
			def.Resolve();
		}));
		
		return def.Promise();
	}

	public void AddPathEnd()
	{
		GameObject go = TrashMan.spawn(Prefabholder._.GetPathEnd());
		go.transform.SetParent(PathContent);
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		
		Run.After(ParameterHolder.Instance.GUIMovementDuration * 0.25f, () =>
		{
			ScrollToEnd();
		});
	}
	
	public void AddPiece(int pieceId)
	{

		GameObject go = TrashMan.spawn(Prefabholder._.GetTileImagePrefab(pieceId));
		Transform tileChild = go.transform.GetChild(0);
		
		tileChild.transform.SetParent(PathContent);
		// Starts at zero scale and grows to 1 only after the scroll below has finished.
		tileChild.transform.localScale = Vector3.zero;
		tileChild.transform.localRotation = Quaternion.identity;
		
		TrashMan.despawn(go);

		Run.After(ParameterHolder.Instance.GUIMovementDuration * 0.25f, () =>
		{
			ScrollToEnd().Done(() =>
			{
				Go.to(tileChild, ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1));
			});
		});
	}
}
