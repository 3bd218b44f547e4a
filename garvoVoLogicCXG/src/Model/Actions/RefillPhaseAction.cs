/*
 * Serializable action keeping the oldRambled and oldPlaced flags; the constructor sets its
 * ActionType to RefillPhase.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class RefillPhaseAction : CXGActionBase
    {
        public bool oldRambled { get; set; }

        public bool oldPlaced { get; set; }

        public RefillPhaseAction()
        {
            Type = ActionType.RefillPhase;
        }
    }
}
