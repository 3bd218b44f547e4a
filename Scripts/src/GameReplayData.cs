using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;

/// <summary>
/// A recorded game as a replay gets it: the seats, the seed's additional data and every turn's
/// messages.
/// </summary>
public class GameReplayData
{
    public Guid GameId { get; set; }
    public string Version { get; set; }
    public IAdditionalGameData AdditionalGameData { get; set; }
    public List<Guid> PlayerOrder { get; set; } = new List<Guid>();
    public Dictionary<Guid, ReplayPlayer> PlayerDict { get; set; } = new Dictionary<Guid, ReplayPlayer>();
    public List<TurnStep> TurnSteps { get; set; } = new List<TurnStep>();
}

public class ReplayPlayer
{
    public string Name { get; set; }
    public string ProfilePic { get; set; }
}
