using System;
using System.Collections.Generic;

/// <summary>
/// Holds every game the client knows, keyed by game id, and which one is open on screen
/// (Guid.Empty while the menu shows).
/// </summary>
public class GameHolderBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<GameHolderBase<TGame, TPlayer, TStatistics>>
{
    public Dictionary<Guid, GameData<TGame, TPlayer, TStatistics>> Games { get; set; } = new Dictionary<Guid, GameData<TGame, TPlayer, TStatistics>>();

    public Guid CurrentGameGuid { get; set; }

    public GameData<TGame, TPlayer, TStatistics> GetCurrentGameData()
    {
        GameData<TGame, TPlayer, TStatistics> data;
        Games.TryGetValue(CurrentGameGuid, out data);
        return data;
    }
}
