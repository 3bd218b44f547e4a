using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;

namespace garvoVo.BaseLogic.MatchMaking
{
    /// <summary>
    /// A game agreed in the lobby; the player list is in turn order.
    /// </summary>
    [Serializable]
    public class CustomGameDescription
    {
        public Guid GameId { get; set; }
        public GameType GameType { get; set; }
        public int TurnTimeInMinutes { get; set; }
        public List<PlayerIdNamePic> SortedPlayerNamePairs { get; set; }
        public CustomGameTimeoutMode CustomGameTimeoutMode { get; set; }
    }
}
