using System;
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model.Preconditions;

namespace garvoVo.Logic.CXG.Model.Actions
{
    /// <summary>
    /// A step of the game. Actions are queued in the round description, completed by a player's
    /// reply, and kept in PlayedActionList with what their undo needs.
    /// </summary>
    [Serializable]
    public abstract class CXGActionBase
    {
        public ActionType Type { get; set; }

        /// <summary>
        /// Queued after this action; null means none.
        /// </summary>
        public List<CXGActionBase> FollowUpActions { get; set; }

        /// <summary>
        /// All must hold for the action to run; null means none.
        /// </summary>
        public List<PreconditionBase> Preconditions { get; set; }

        /// <summary>
        /// Set when the action was taken from the queue of a copied game, so its undo puts it back.
        /// </summary>
        public bool wasEnqueued { get; set; }
    }
}
