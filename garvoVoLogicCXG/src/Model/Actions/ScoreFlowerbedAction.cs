/*
 * Serializable action holding a FlowerbedIndex; the constructor sets its ActionType to
 * ScoreFlowerbed.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class ScoreFlowerbedAction : CXGActionBase
    {
        public int FlowerbedIndex { get; set; }

        public ScoreFlowerbedAction()
        {
            Type = ActionType.ScoreFlowerbed;
        }
    }
}
