using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class PlaceFlowerpotAction : CXGActionBase
    {
        /// <summary>
        /// An earned pot, which does not use up the turn.
        /// </summary>
        public bool bonusPot { get; set; }

        public int ChosenFlowerbedIndex { get; set; }

        public Coordinate ChosenCoordinate { get; set; }

        public bool oldRambled { get; set; }

        public PlaceFlowerpotAction()
        {
            Type = ActionType.PlaceFlowerpot;
        }
    }
}
