/*
 * Serializable action holding a chosen index; the constructor sets its ActionType to
 * ChoseFlowerbedToScore.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class ChoseFlowerbedToScoreAction : CXGActionBase
    {
        public int ChosenIndex { get; set; }

        public ChoseFlowerbedToScoreAction()
        {
            Type = ActionType.ChoseFlowerbedToScore;
        }
    }
}
