using System;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;

namespace garvoVo.Logic.CXG.Controller
{
    public partial class ActionController
    {
        /// <summary>
        /// The pending action names the piece, its orientation, flip and nursery slot; the
        /// placement reply gives the bed and the start coordinate. It then plays as
        /// ExecutePlacePieceAction does, so UndoPlacePieceAction undoes either.
        /// </summary>
        private static void CompletePlacePieceAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (PlacePieceAction)game.RoundDescription.ActionToComplete;
            action.FlowerbedIndex = game.RoundDescription.FlowerbedIndexReply;
            action.StartCoordinate = game.RoundDescription.CoordinateReply;
            if (action.FlowerbedIndex > 1 || action.FlowerbedIndex < 0)
            {
                throw new Exception("Flowerbedindex is too high");
            }
            ExecutePlacePieceAction(action, game, messageManager, dofollowup);
        }

        /// <summary>
        /// A refill takes no choice: it fills the gardener's line as ExecuteRefillNurseryAction
        /// does and asks the player to plant.
        /// </summary>
        private static void CompleteRefillNurseryAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = game.RoundDescription.ActionToComplete;
            game.RoundDescription.ActionToComplete = null;
            ExecuteRefillNurseryAction(action, game, messageManager, dofollowup);
        }

        /// <summary>
        /// The reply's flowerbed index picks the filled bed to score, which then scores as
        /// ExecuteScoreFlowerbedAction does.
        /// </summary>
        private static void CompleteScoreFlowerbedAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (ScoreFlowerbedAction)game.RoundDescription.ActionToComplete;
            action.FlowerbedIndex = game.RoundDescription.FlowerbedIndexReply;
            if (action.FlowerbedIndex > 1 || action.FlowerbedIndex < 0)
            {
                throw new Exception("Flowerbedindex is too high");
            }
            ExecuteScoreFlowerbedAction(action, game, messageManager, dofollowup);
        }
    }
}
