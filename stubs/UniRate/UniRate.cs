// Stand-in for the UniRate rate-this-app plug-in: the rate prompt is only logged.
public class UniRate
{
    public static UniRate Instance { get; } = new UniRate();

    public void RateIfNetworkAvailable()
    {
        UnityEngine.Debug.Log("UniRate: rate prompt");
    }
}
