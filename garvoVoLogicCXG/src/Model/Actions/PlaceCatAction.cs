/*
 * Serializable action holding the chosen flowerbed index and coordinate plus oldRambled; the
 * constructor sets its ActionType to PlaceCat.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class PlaceCatAction : CXGActionBase
    {
        public int ChosenFlowerbedIndex { get; set; }

        public Coordinate ChosenCoordinate { get; set; }

        public bool oldRambled { get; set; }

        public PlaceCatAction()
        {
            Type = ActionType.PlaceCat;
        }
    }
}
