/// <summary>
/// Direction in which a drag must leave the trigger distance to pick up the dragged object.
/// </summary>
public enum DragTriggerDir
{
    None,
    Horizontal,
    Vertical,
    Both
}
