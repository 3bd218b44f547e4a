using System;

namespace garvoVo.BaseLogic.Mechanics.ELO_Rating
{
    /// <summary>
    /// One player's rating before and after a rated game.
    /// </summary>
    [Serializable]
    public class EloMatchResult
    {
        public Guid AccountId { get; set; }
        public PlayerRank CurrentPlayerRank { get; set; }
        public PlayerRank NewPlayerRank { get; set; }
    }
}
