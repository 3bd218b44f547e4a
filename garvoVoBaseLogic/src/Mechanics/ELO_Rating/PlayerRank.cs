/*
 * Serializable pair of a public rating number and a rank name.
 */
using System;

namespace garvoVo.BaseLogic.Mechanics.ELO_Rating
{
    [Serializable]
    public class PlayerRank
    {
        public int PublicRating { get; set; }
        public string RankName { get; set; }
    }
}
