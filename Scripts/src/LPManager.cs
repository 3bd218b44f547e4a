using System;
using System.Collections.Generic;
using garvoVo.Logic.Base.garvoVoMessaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A message that arrived for this client, and whether it is to be shown at once.
/// </summary>
public class LPMessageEventArgs : EventArgs
{
    public garvoVoMessageBase Message { get; set; }
    public bool Priority { get; set; }
}

/// <summary>
/// The message feed from the game server. While connected and signed in it polls the server for the account's
/// messages every frame, reads each by its MessageType from the game's assembly (or the base
/// library's) and hands it to the listeners registered for that type.
/// </summary>
public class LPManager : zfMonoBehaviourSingleton<LPManager>
{
    public string CurrentBundleVersion { get; set; } = "1.0";

    private readonly Dictionary<Type, EventHandler<LPMessageEventArgs>> listeners = new Dictionary<Type, EventHandler<LPMessageEventArgs>>();

    public void AddListener(Type messageType, EventHandler<LPMessageEventArgs> handler)
    {
        EventHandler<LPMessageEventArgs> existing;
        listeners.TryGetValue(messageType, out existing);
        listeners[messageType] = existing + handler;
    }

    /// <summary>
    /// Hands an arrived message to the listeners of its type; a message nobody listens to is
    /// dropped.
    /// </summary>
    public void HandleMessage(garvoVoMessageBase message, bool priority)
    {
        EventHandler<LPMessageEventArgs> handler;
        if (listeners.TryGetValue(message.GetType(), out handler))
            handler(this, new LPMessageEventArgs { Message = message, Priority = priority });
    }

    /// <summary>
    /// Reads a message as it comes from the server (JSON) and hands it on.
    /// </summary>
    public void HandleMessage(string json, bool priority)
    {
        var typeName = (string)JObject.Parse(json)["MessageType"];
        var type = zfMonoBehaviourSingleton<SRManager>.Instance.GameAssembly.GetType(typeName) ?? typeof(garvoVoMessageBase).Assembly.GetType(typeName, true);
        HandleMessage((garvoVoMessageBase)JsonConvert.DeserializeObject(json, type), priority);
    }

    private void Update()
    {
        var connection = zfMonoBehaviourSingleton<SRManager>.Instance;
        var account = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance;
        if (connection == null || !connection.Connected || account == null)
            return;
        foreach (var message in GameServer.Server.Instance.Poll(account.Id))
            HandleMessage(message.Key, message.Value);
    }
}
