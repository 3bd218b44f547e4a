using UnityEngine;

/// <summary>
/// Tuning values of the client, set in the scene; the defaults below are working values.
/// </summary>
public class ParameterHolder : zfMonoBehaviourSingleton<ParameterHolder>
{
    /// <summary>
    /// Seconds one GUI slide or tween takes.
    /// </summary>
    public float GUIMovementDuration = 0.5f;

    /// <summary>
    /// Screen pixels a drag must travel before it picks up a piece.
    /// </summary>
    public float DragTriggerDist = 10f;

    /// <summary>
    /// Offset of a dragged piece from the finger, as fractions of the screen width and height.
    /// </summary>
    public Vector2 DragDisplacement = new Vector2(0f, 0.1f);

    /// <summary>
    /// Computer player names by AI level; a computer seat is named "name (AI)".
    /// </summary>
    public string[] AINames = new string[] { "Alfred", "Beatrix", "Cornelius", "Dorothea" };

    public bool UseParentalLock = true;
    public bool ParentalLockOn = true;

    /// <summary>
    /// "Alfred (AI)" gives "Alfred": the part before the bracket, without spaces around it.
    /// </summary>
    public static string TrimAIName(string name)
    {
        int bracket = name.IndexOf('(');
        return (bracket < 0 ? name : name.Substring(0, bracket)).Trim();
    }
}
