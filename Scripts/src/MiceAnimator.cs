/*
 * Spawns pooled critters (mice, ladybugs, bugs and one sheep) as children of this object and
 * wanders them around a bounded area each frame. AddSixMiceDelayed turns on timed spawning in
 * Update. Escape stops that spawning, sends every critter back toward its starting position and
 * clears them all three seconds later. Each critter's state is a MouseAnimationData entry in Mice.
 * DoUpdate advances each entry and ChooseNewDir turns it, and movement is along the object's up
 * vector.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using UnityEngine;
using Logger = UnityEngine.Logger;
using Random = UnityEngine.Random;


/// <summary>
/// Direction is the accumulated yaw in degrees, TimeToDecision counts down to the next move-or-wait
/// choice, and index picks the startingPositions entry used at spawn and as the escape target.
/// </summary>
[Serializable]
public class MouseAnimationData
{
	public GameObject GameObject;
	public float Speed;
	public float Direction;
	public float TimeToDecision;
	public bool Waiting;
	public int index;
}

public class MiceAnimator : zfMonoBehaviourSingleton<MiceAnimator>
{
	
	[SerializeField]
	private GameObject MousePrefab;
	[SerializeField]
	private GameObject SheepPrefab;
	[SerializeField]
	private GameObject LadybugPrefab;
	[SerializeField]
	private GameObject BugPrefab;
	
	[SerializeField]
	private float minDecisionTime;
	[SerializeField]
	private float maxDecisionTime;
	[SerializeField]
	private int minRotationVariant;
	[SerializeField]
	private int maxRotationVariant;
	[SerializeField]
	private int minSpeed;
	[SerializeField]
	private int maxSpeed;
	[SerializeField]
	private int minWaitTime;
	[SerializeField]
	private int maxWaitTime;
	[SerializeField]
	private int waitChance;
	
	[SerializeField]
	private float bottomMovementPercentage0to1;
	[SerializeField]
	private float topMovementPercentage0to1;
	[SerializeField]
	private float leftMovementPercentage0to1;
	[SerializeField]
	private float rightMovementPercentage0to1;
	
	[SerializeField]
	private float width;
	[SerializeField]
	private float height;

	[SerializeField]
	private int childindex;

	private bool escape;
	private bool delaying;
	private float delaytime;
	
	List<MouseAnimationData> Mice = new List<MouseAnimationData>();

	/// <summary>
	/// Spawn points sit on the left and right sides at x of -17 and 17; a batch uses the entries in
	/// order, so a batch of 12 uses each once.
	/// </summary>
	private List<Vector3> startingPositions = new List<Vector3>
	{
		new Vector3(-17, 0.25f, 0),
		new Vector3(-17, 0.25f, 5),
		new Vector3(-17, 0.25f, -5),

		new Vector3(17, 0.25f, 0),
		new Vector3(17, 0.25f, 5),
		new Vector3(17, 0.25f, -5),
		
		new Vector3(-17, 0.25f, -2.25f),
		new Vector3(-17, 0.25f, 2.25f),
		new Vector3(-17, 0.25f, -1f),

		new Vector3(17, 0.25f, -2.25f),
		new Vector3(17, 0.25f, 2.25f),
		new Vector3(17, 0.25f, 1f),
	};
	
	void Update()
	{
		if (delaying)
		{ 
			delaytime += Time.deltaTime;
			// Every 15 seconds a batch of 12 is added and movement is skipped for that frame.
			// Outside the tutorial the counts go 0, 12, 24; the batch that starts above 23 is the
			// last, ending at 36.
			if (delaytime >= 15)
			{
				if (Mice.Count > 23)
				{ 
					delaying = false;
				}
				delaytime = 0;
				AddMice(12);
				return;
			}
		} 



		foreach (MouseAnimationData mouse in Mice)
		{
			DoUpdate(mouse);
		}

	}

	public void ClearAll()
	{
		RemoveMice(Mice.Count);
	}
	

	/// <summary>
	/// Removes from the tail of Mice, despawning each object before dropping its entry.
	/// </summary>
	private void RemoveMice(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			MouseAnimationData data = Mice[Mice.Count - 1];
			TrashMan.despawn(data.GameObject);
			Mice.Remove(data);
		}
	}

	[ContextMenu("AddSixMice")]
	public void AddSixMiceDelayed()
	{
		delaying = true;
		escape = false;
	} 
	
	[ContextMenu("Escape")]
	public void Escape()
	{
		delaying = false;
		escape = true;

		// DoUpdate gets three seconds to run the critters toward their spawn points before all are
		// despawned.
		Run.After(3.0f, () =>
		{
			ClearAll();
		});
	}

	public void AddMice(int amount)
	{
		if (Assets.Scripts.GameScreen.MainGameScreenManager.Instance.InTutorial)
		{
			return;
		}
		for (int i = 0; i < amount; i++)
		{
			MouseAnimationData data = new MouseAnimationData();
			
			data.Direction = Random.Range(0,360);
			
			// The count is checked before this entry is added, so the 14th critter overall becomes
			// the sheep, with a speed range of a third, using integer division.
			if (Mice.Count == 13)
			{
				data.Speed = Random.Range(minSpeed/3, maxSpeed/3);
			}
			else
			{
				data.Speed = Random.Range(minSpeed, maxSpeed);
			}
			 
			data.TimeToDecision = Random.Range(minDecisionTime, maxDecisionTime);
			data.Waiting = true;

			// Values 0 to 4: 0 and 1 give a ladybug, 2 and 3 a bug and 4 a mouse.
			int typeChance = Random.Range(0, 5);
			bool isLadyBug = typeChance < 2;
			bool isBug = !isLadyBug && typeChance < 4;
			
			if (Mice.Count == 13)
			{
				data.GameObject = TrashMan.spawn(SheepPrefab); 
			}
			else if (isLadyBug)
			{
				data.GameObject = TrashMan.spawn(LadybugPrefab); 
			}
			else if (isBug)
			{
				data.GameObject = TrashMan.spawn(BugPrefab); 
			}
			else
			{
				 data.GameObject = TrashMan.spawn(MousePrefab); 
			}

			// Index is the position within this batch, so it is a valid startingPositions index only
			// while the amount is at most 12.
			data.index = i;
			
			ChooseNewDir(data);
			
			
			data.GameObject.transform.SetParent(transform);

			data.GameObject.transform.localPosition = startingPositions[i];
			if (Mice.Count == 13)
			{
				data.GameObject.transform.localScale = SheepPrefab.transform.localScale;
				data.GameObject.transform.rotation = SheepPrefab.transform.rotation;
			}
			else if (isLadyBug)
			{
				data.GameObject.transform.localScale = LadybugPrefab.transform.localScale;
				data.GameObject.transform.rotation = LadybugPrefab.transform.rotation;
			}
			else if (isBug)
			{
				data.GameObject.transform.localScale = BugPrefab.transform.localScale;
				data.GameObject.transform.rotation = BugPrefab.transform.rotation;
			}
			else
			{
				data.GameObject.transform.localScale = MousePrefab.transform.localScale;
				data.GameObject.transform.rotation = MousePrefab.transform.rotation;
			}

			Mice.Add(data);
		}
	}

	private void DoUpdate(MouseAnimationData mouseAnimationData)
	{
		if (escape) // has priority over waiting to
		{
			// Turns the critter so its up vector points at its own starting position and moves it
			// that way at five times its speed, ignoring bounds and waiting.
			Vector3 distance = startingPositions[mouseAnimationData.index] -
			                   mouseAnimationData.GameObject.transform.localPosition;
			
			Quaternion newDir = Quaternion.FromToRotation(mouseAnimationData.GameObject.transform.up, distance);
			mouseAnimationData.GameObject.transform.rotation = newDir *
			                                                   mouseAnimationData.GameObject.transform.rotation;
			
			Vector3 newPos = mouseAnimationData.GameObject.transform.localPosition + mouseAnimationData.GameObject.transform.up * mouseAnimationData.Speed *
			                 Time.deltaTime * 5;
				
			mouseAnimationData.GameObject.transform.localPosition = newPos;
			
			return;
			
		}

		

		mouseAnimationData.TimeToDecision -= Time.deltaTime;
		if (mouseAnimationData.TimeToDecision <= 0)
		{
			if (!mouseAnimationData.Waiting)
			{
				// A roll above waitChance pauses the critter; otherwise it keeps moving in a new
				// direction. With waitChance 30, 69 of the 100 values pause it. A waiting critter
				// always resumes with a new direction.
				int waitRoll = Random.Range(0, 100);
				if (waitRoll > waitChance)
				{
					mouseAnimationData.Waiting = true;
				}
				else
				{
					ChooseNewDir(mouseAnimationData);
				}
			}
			else
			{
				mouseAnimationData.Waiting = false;
				ChooseNewDir(mouseAnimationData);
			}

			mouseAnimationData.TimeToDecision = Random.Range(minDecisionTime, maxDecisionTime);
		}
		
		if (!mouseAnimationData.Waiting)
		{
			Vector3 newPos = (mouseAnimationData.GameObject.transform.localPosition + mouseAnimationData.GameObject.transform.up * mouseAnimationData.Speed *
				Time.deltaTime);

			// When width and height are both unset, both take the parent RectTransform's width and
			// keep it, so this runs once.
			if (Math.Abs(height) < 0.01 && Math.Abs(width) < 0.01)
			{
				RectTransform rt = transform.parent.GetComponent<RectTransform>();
				height = width = rt.sizeDelta.x;
			}
			
			// The next position must stay inside a box centred on the origin, each side scaled by
			// its percentage. A step outside turns the critter by 180 degrees plus the random
			// variant, and it stays put this frame.
			if (newPos.x > width/2 * rightMovementPercentage0to1 || 
			    newPos.x < width/2 * -leftMovementPercentage0to1 ||
			    newPos.z > height/2 * topMovementPercentage0to1 ||
			    newPos.z < height/2 * -bottomMovementPercentage0to1)
			{
				mouseAnimationData.Direction += 180;
				ChooseNewDir(mouseAnimationData);
			}
			else
			{
				mouseAnimationData.GameObject.transform.localPosition = newPos;
			}
		}
	}

	private void ChooseNewDir(MouseAnimationData mouseAnimationData)
	{
		
		mouseAnimationData.Direction += Random.Range(minRotationVariant, maxRotationVariant);
		// The 90 degree tilt lays transform.up in the horizontal plane, so moving along up changes
		// only x and z, the axes the bounds test checks.
		mouseAnimationData.GameObject.transform.rotation = Quaternion.Euler(90, mouseAnimationData.Direction, 0);
	}
}
