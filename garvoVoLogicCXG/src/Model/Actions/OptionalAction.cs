using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class OptionalAction : CXGActionBase
    {
        /// <summary>
        /// Runs next when the player accepts.
        /// </summary>
        public CXGActionBase Action { get; set; }

        public bool accepted { get; set; }

        public OptionalAction()
        {
            Type = ActionType.Optional;
        }
    }
}
