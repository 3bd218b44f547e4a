/// <summary>
/// Which game this client is (the prefix the server files its games, replays and messages under).
/// </summary>
public class garvoVoIdentityManager : zfMonoBehaviourSingleton<garvoVoIdentityManager>
{
    public string GamePrefix { get; private set; }

    public void SetGamePrefix(string prefix)
    {
        GamePrefix = prefix;
    }
}
