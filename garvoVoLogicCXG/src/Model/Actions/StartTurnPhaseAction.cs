/*
 * Serializable action with no data; the constructor only sets its ActionType.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class StartTurnPhaseAction : CXGActionBase
    {
        public StartTurnPhaseAction()
        {
            Type = ActionType.StartTurnPhase;
        }
    }
}
