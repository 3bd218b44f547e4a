/*
 * Decides whether an action's preconditions hold in a game. Each precondition is dispatched on its
 * Type to an evaluator. A false result throws unless the precondition is Unblocked or the caller
 * is only checking, in which case false is returned. CheckAllPreconditions stops at the first
 * false result.
 */
using System;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model.Preconditions;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;

namespace garvoVo.Logic.CXG.Controller
{
    public class PreconditionController
    {
        public static bool CheckAllPreconditions(CXGActionBase action, Game game, Player player, bool justchecking)
        {
            foreach (PreconditionBase precondition in action.Preconditions)
            {
                // With justchecking false, a failing precondition that is not Unblocked throws
                // from here instead of returning false.
                if (!EvaluatePrecondition(precondition, game, justchecking))
                    return false;
            }
            return true;
        }

        public static bool EvaluatePrecondition(PreconditionBase precondition, Game game, bool justchecking)
        {
            bool value;
            switch (precondition.Type)
            {
                case PreconditionType.CanPlacePiece:
                    value = EvaluateCanPlacePiecePrecondition(precondition, game);
                    break;
                case PreconditionType.HasCat:
                    value = EvaluateHasCatPrecondition(precondition, game);
                    break;
                // Any type without a case here throws, so a new PreconditionType needs its own
                // case added.
                default:
                    throw new Exception("Unknown Precondition:" + precondition.Type);
            }
            if (!value && !precondition.Unblocked && !justchecking)
                throw new Exception("Precondition: " + precondition.Type + " Blocked!");
            else
                return value;
        }

        private static bool EvaluateCanPlacePiecePrecondition(PreconditionBase precondition, Game game)
        {
            CanPlacePiecePrecondition preconCanPlacePiece = (CanPlacePiecePrecondition)precondition;

            // Looks up the piece by PieceId in game.AllPieces and asks
            // FlowerbedController.PlacePiece about the stored flowerbed and coordinate, passing
            // true as the last argument.
            return FlowerbedController.PlacePiece(preconCanPlacePiece.Flowerbed, game.AllPieces[preconCanPlacePiece.PieceId], preconCanPlacePiece.Coordinate, true);
        }
        
        private static bool EvaluateHasCatPrecondition(PreconditionBase precondition, Game game)
        {
            // Holds when the current player has at least one cat.
            return game.Players[game.CurrentPlayer].Cats > 0;
        }

        private static bool EvaluateHasFlowerbedPrecondition(PreconditionBase precondition, Game game)
        {
            return game.Players[game.CurrentPlayer].HasFlowerbed();
        }
    }
}
