/// <summary>
/// Steps of a drag: waiting for the pointer, moved but still inside the trigger distance, dragging.
/// </summary>
public enum DragState
{
    Waiting,
    TriggerDist,
    Dragging
}
