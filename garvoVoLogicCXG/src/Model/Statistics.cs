/*
 * Serializable counters for completed flowerbeds, gathered cats, placed cats and placed pots. It
 * has an empty constructor and a copying one.
 */
using System;

namespace garvoVo.Logic.CXG.Model
{
    [Serializable]
    public class Statistics
    {
        public int CompletedFlowerbeds { get; set; }

        public int GatheredCats { get; set; }

        public int PlacedCats { get; set; }

        public int PlacedPots { get; set; }

        public Statistics()
        {
        }

        /// <summary>
        /// All four counters are ints, so the copy is independent of other; other must not be null.
        /// </summary>
        public Statistics(Statistics other)
        {
            CompletedFlowerbeds = other.CompletedFlowerbeds;
            GatheredCats = other.GatheredCats;
            PlacedCats = other.PlacedCats;
            PlacedPots = other.PlacedPots;
        }
    }
}
