using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class RefillGardenPathAction : CXGActionBase
    {
        public int FlowerbedIndex { get; set; }

        public int FlowerbedId { get; set; }

        /// <summary>
        /// The filled bed as it was before it was emptied, for the undo.
        /// </summary>
        public Flowerbed fullFlowerbedArchive { get; set; }

        public RefillGardenPathAction()
        {
            Type = ActionType.RefillGardenPath;
        }
    }
}
