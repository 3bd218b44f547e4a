using System;

/// <summary>
/// The server's clock: the local UTC time corrected by the offset measured against the server.
/// </summary>
public class ServerTimeHolder : zfMonoBehaviourSingleton<ServerTimeHolder>
{
    public TimeSpan Offset;

    public DateTime Time
    {
        get { return DateTime.UtcNow + Offset; }
    }
}
