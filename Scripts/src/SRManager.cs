using System.Reflection;

/// <summary>
/// The connection to the game server: which game it serves (prefix), the hub that makes calls on
/// it, and the assembly that holds the game's message types, by which arriving messages are read.
/// </summary>
public class SRManager : zfMonoBehaviourSingleton<SRManager>
{
    public Assembly GameAssembly { get; private set; }
    public string GamePrefix { get; private set; }
    public object Hub { get; private set; }

    public bool Connected
    {
        get { return Hub != null; }
    }

    public void SetConnection<THub>(Assembly assembly, string gamePrefix, THub hub)
    {
        GameAssembly = assembly;
        GamePrefix = gamePrefix;
        Hub = hub;
    }
}
