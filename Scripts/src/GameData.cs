using System;
using System.Collections.Generic;

/// <summary>
/// A game as the client holds it: the game state plus which seats play on this device and which
/// of them the computer plays.
/// </summary>
public class GameData<TGame, TPlayer, TStatistics>
{
    public TGame Data { get; set; }
    public bool IsLocal { get; set; }
    public List<Guid> AiPlayers { get; set; } = new List<Guid>();
    public List<Guid> LocalPlayers { get; set; } = new List<Guid>();
}
