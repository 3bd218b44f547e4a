/// <summary>
/// The layer that tokens and pieces are parented to while they fly across the screen; the game
/// screen clears its children when a game ends.
/// </summary>
public class MovementLayerManager : zfMonoBehaviourSingleton<MovementLayerManager>
{
}
