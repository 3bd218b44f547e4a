using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class ContinueAction : CXGActionBase
    {
        /// <summary>
        /// True when the player ended the turn, false when the game moves itself on.
        /// </summary>
        public bool playerAction { get; set; }

        public ContinueAction()
        {
            Type = ActionType.ContinueAction;
        }
    }
}
