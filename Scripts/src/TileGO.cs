/*
 * Keeps a tile's orientation (0 to 3 quarter turns) and flipped state, and rotates its transform
 * to match, either at once or as an animation that returns a Promise. The animated turns and flips
 * update the fields first and disable the tile's box colliders. They play a sound unless the
 * screen is reloading, then chain three tweens of a third of GUIMovementDuration each: lift by 2
 * on y, rotate to the table entry, then settle at local (0, 2.5, 0). Colliders come back and the
 * promise resolves only after the last tween. DoOrientation and DoInstantOrientation step a tile
 * from the default pose to a target pose.
 */
using System;
using UnityEngine;
using Assets.Scripts.GameScreen;
using Promises;

public class TileGO : MonoBehaviour {

	public int orientation = 0;
	public bool flipped = false;
    public int PieceIndex;

    public Transform Origin;

    /// <summary>
    /// Index i is i quarter turns about y. flippedrotations adds 180 about z and runs the y angle
    /// the other way, so a flip keeps the index and only swaps tables.
    /// </summary>
    private Vector3[] unflippedrotations = new Vector3[] {
        new Vector3(0, 0, 0),
        new Vector3(0, 90, 0),
        new Vector3(0, 180, 0),
        new Vector3(0, 270, 0),
    };

    private Vector3[] flippedrotations = new Vector3[] {
        new Vector3(0, 0, 180),
        new Vector3(0, -90, 180),
        new Vector3(0, -180, 180),
        new Vector3(0, -270, 180),
    };

    /// <summary>
    /// Sets the fields to 0 and unflipped at once but only tweens the rotation, over a third of
    /// GUIMovementDuration, with no lift and no promise. The colliders stay off until that tween
    /// ends.
    /// </summary>
    public void ResetOrientation()
    {
        orientation = 0;
        flipped = false;
		var rot = unflippedrotations[0];
		var colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(var col in colliders)
		{
			col.enabled = false;
		}
		if(!MainGameScreenManager.Instance.Reloading)
        	MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");

	 	Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3, new GoTweenConfig()
			.localRotation(Quaternion.Euler(rot))
			.onComplete(t2 =>
			{
				foreach(var col in colliders)
				{
					col.enabled = true;
				}
			}));
    }

    public void InstantTurnClockwise()
    {
        Vector3 rot;
        // A flipped tile steps the index the opposite way. Unflipped, clockwise from 3 wraps to 0;
        // flipped, clockwise from 0 wraps to 3.
        if (!flipped)
        {
            orientation++;
            if (orientation > 3)
                orientation = 0;

            rot = unflippedrotations[orientation];
        }
        else
        {
            orientation--;
            if (orientation < 0)
                orientation = 3;

            rot = flippedrotations[orientation];
        }

        transform.localRotation = Quaternion.Euler(rot);
    }

    /// <summary>
    /// orientation changes before the animation starts, so a caller reading it right after this
    /// call sees the new value while the tile is still turning.
    /// </summary>
    public Promise TurnClockwise()
    {
        var def = new Deferred();

        Vector3 rot;
        if (!flipped)
        {
            orientation++;
            if (orientation > 3)
                orientation = 0;

            rot = unflippedrotations[orientation];
        }
        else
        {
            orientation--;
            if (orientation < 0)
                orientation = 3;

            rot = flippedrotations[orientation];
        }
		// The collider array is taken once here, and the same set is re-enabled in the final
		// callback, so the tile cannot be hit through its colliders while it moves.
		var colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(var col in colliders)
		{
			col.enabled = false;
		}
		if(!MainGameScreenManager.Instance.Reloading)
        	MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");
				
		Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,new GoTweenConfig()
			.localPosition(new Vector3(transform.localPosition.x, transform.localPosition.y+2f, transform.localPosition.z))
			.onComplete(tween=>{
				Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,new GoTweenConfig()
					.localRotation(Quaternion.Euler(rot))
					.onComplete(t2 =>
					{
						// The settle step goes to a fixed (0, 2.5, 0), not back to the starting
						// position, so the tile ends there whatever height it began at.
						Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3, new GoTweenConfig()
						.localPosition(new Vector3(0, 2.5f, 0))
						.onComplete(t3 =>
						{
							foreach(var col in colliders)
							{
								col.enabled = true;
							}
							def.Resolve();
						}));
					}));
			}));
			
			
			

		return def.Promise();
    }

    public void InstantTurnCounterClockwise()
    {
        Vector3 rot;
        if (!flipped)
        {
            orientation--;
            if (orientation < 0)
                orientation = 3;

            rot = unflippedrotations[orientation];
        }
        else
        {
            orientation++;
            if (orientation > 3)
                orientation = 0;

            rot = flippedrotations[orientation];
        }

        transform.localRotation = Quaternion.Euler(rot);
    }

    public Promise TurnCounterClockwise()
    {
        var def = new Deferred();

        Vector3 rot;
        if (!flipped)
        {
            orientation--;
            if (orientation < 0)
                orientation = 3;

            rot = unflippedrotations[orientation];
        }
        else
        {
            orientation++;
            if (orientation > 3)
                orientation = 0;

            rot = flippedrotations[orientation];
        }
		var colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(var col in colliders)
		{
			col.enabled = false;
		}
		if(!MainGameScreenManager.Instance.Reloading)
        	MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");
		
		Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3, new GoTweenConfig()
			.localPosition(new Vector3(transform.localPosition.x, transform.localPosition.y+2f, transform.localPosition.z))
			.onComplete(tween=>{
				Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3, new GoTweenConfig()
				.localRotation(Quaternion.Euler(rot))
				.onComplete(t2 =>
				{
					Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,new GoTweenConfig()
					.localPosition(new Vector3(0, 2.5f, 0))
					.onComplete(t3 =>
					{

						foreach(var col in colliders)
						{
							col.enabled = true;
						}
						
						def.Resolve();
					}));
				}));				
			}));


		return def.Promise();
    }
	
    public void InstantFlip()
    {
        flipped = !flipped;
        Vector3 rot;

        if (flipped)
            rot = flippedrotations[orientation];
        else
            rot = unflippedrotations[orientation];

        transform.localRotation = Quaternion.Euler(rot);
    }

    public Promise Flip()
    {
    	Vector3 rot;
        var def = new Deferred();

        // A flip keeps orientation and picks the same index in the other table. For example,
        // orientation 1 goes from (0, 90, 0) to (0, -90, 180).
        flipped = !flipped;

        if (flipped)
            rot = flippedrotations[orientation];
        else
            rot = unflippedrotations[orientation];
			
		var colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach(var col in colliders)
		{
			col.enabled = false;
		}
        if (!MainGameScreenManager.Instance.Reloading)
		{
                MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");
		}
				
		Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,new GoTweenConfig()
			.localPosition(new Vector3(transform.localPosition.x, transform.localPosition.y+2f, transform.localPosition.z))
			.onComplete(tween=>{
				Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,new GoTweenConfig()
					.localRotation(Quaternion.Euler(rot))
					.onComplete(t2 =>
					{
						Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3, new GoTweenConfig()
						.localPosition(new Vector3(0, 2.5f, 0))
						.onComplete(t3 =>
						{
							foreach(var col in colliders)
							{
								col.enabled = true;
							}
							def.Resolve();
						}));
					}));
			}));
			
		return def.Promise();
    }

    /// <summary>
    /// Reaches the target only when the tile starts at orientation 0 unflipped, as after
    /// ResetOrientation. Orientation 3 takes one counterclockwise turn, while 1 or 2 take that many
    /// clockwise turns, each started after the previous promise resolves, and the flip comes last.
    /// Trace for (2, true): turn clockwise, then (1, true) turns clockwise, then (0, true) flips,
    /// then (0, false) calls onDone.
    /// </summary>
    public void DoOrientation(int orientation, bool flipped, Action onDone)
    {
        if (flipped == false && orientation == 0)
        {
            if (onDone != null)
                onDone();
            return;
        }
        if (orientation == 3)
        {
            TurnCounterClockwise().Done(delegate
            {
                DoOrientation(0, flipped, onDone);
            });
        }
        else if (orientation > 0)
        {
            TurnClockwise().Done(delegate
            {
                DoOrientation(orientation - 1, flipped, onDone);
            });
        }
        else if (flipped)
        {
            // This clears the parameter, which shadows the field, so the next call reaches the (0,
            // false) stop. The field itself is toggled inside Flip.
            flipped = false;
            Flip().Done(delegate
            {
                DoOrientation(orientation, flipped, onDone);
            });
        }
    }
    /// <summary>
    /// Takes the same steps as DoOrientation without animation, so the whole sequence and onDone
    /// run inside this call.
    /// </summary>
    public void DoInstantOrientation(int orientation, bool flipped, Action onDone)
    {
        if (flipped == false && orientation == 0)
        {
            if (onDone != null)
                onDone();
            return;
        }
        if (orientation == 3)
        {
            InstantTurnCounterClockwise();
		      DoInstantOrientation(0, flipped, onDone);
        }
        else if (orientation > 0)
        {
            InstantTurnClockwise();
		     DoInstantOrientation(orientation - 1, flipped, onDone);
        }
        else if (flipped)
        {
            flipped = false;
            InstantFlip();
           // Called with (0, false), DoOrientation only runs onDone, so no animation starts here.
           DoOrientation(orientation, flipped, onDone);
        }
    }
}
