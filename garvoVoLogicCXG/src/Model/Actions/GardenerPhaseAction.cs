using System;
using System.Collections.Generic;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class GardenerPhaseAction : CXGActionBase
    {
        public int oldGardnerPos { get; set; }

        public int oldGardnerCounter { get; set; }

        /// <summary>
        /// Ids of the beds discarded at the start of the last round, in player then slot order.
        /// </summary>
        public List<int> ClearedFlowerbeds { get; set; }

        public GardenerPhaseAction()
        {
            Type = ActionType.GardenerPhase;
        }
    }
}
