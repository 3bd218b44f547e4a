using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class RetractScoringCubeAction : CXGActionBase
    {
        public bool Flowerpot { get; set; }

        public int ChosenIndex { get; set; }

        /// <summary>
        /// Steps down: 2 on the flowerpot track, 1 on the plant cover track.
        /// </summary>
        public int Amount
        {
            get { return Flowerpot ? 2 : 1; }
        }

        public RetractScoringCubeAction()
        {
            Type = ActionType.RetractScoringCube;
        }
    }
}
