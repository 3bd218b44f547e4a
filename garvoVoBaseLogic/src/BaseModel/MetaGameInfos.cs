/*
 * Serializable metadata for one game: game type, start date, turn length, next turn deadline,
 * whether the game ended, and a rank per player id.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    [Serializable]
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }
        public DateTime GameStartDate { get; set; }
        public TimeSpan TimeForTurn { get; set; }
        public DateTime NextTurnDueTime { get; set; }
        public bool GameEnded { get; set; }
        /// <summary>
        /// Final rank per player, 0 being the lowest.
        /// </summary>
        public Dictionary<Guid, int> PlayerIdRankDictionary { get; set; }
    }
}
