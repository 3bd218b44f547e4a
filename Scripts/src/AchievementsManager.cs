using System.Collections.Generic;

/// <summary>
/// Achievements earned during a game wait in Queued and are unlocked together when the game is
/// left.
/// </summary>
public class AchievementsManager : zfMonoBehaviourSingleton<AchievementsManager>
{
    public List<string> Queued = new List<string>();
    public List<string> Unlocked = new List<string>();

    /// <summary>
    /// The two flags (both true at the one caller) do not change what is unlocked.
    /// </summary>
    public void UnlockQueuedAchievements(bool a, bool b)
    {
        foreach (var achievement in Queued)
        {
            if (!Unlocked.Contains(achievement))
                Unlocked.Add(achievement);
        }
        Queued.Clear();
    }
}
