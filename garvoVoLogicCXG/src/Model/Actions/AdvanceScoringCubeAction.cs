/*
 * Serializable action recording a scoring cube advance: amount, chosen index, prior scorer level,
 * and the flowerpot, cat and beehive flags. The constructor sets its ActionType.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class AdvanceScoringCubeAction : CXGActionBase
    {
        public bool Flowerpot { get; set; }

        public int Amount { get; set; }

        public int ChosenIndex { get; set; }

        public int OldScorerLevel { get; set; }

        public bool CatAwarded { get; set; }

        public bool BeehiveAwarded { get; set; }

        public AdvanceScoringCubeAction()
        {
            Type = ActionType.AdvanceScoringCube;
        }
    }
}
