using System;
using System.Collections.Generic;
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

            var piece = game.AllPieces[action.PieceId];
            PieceController.ResetOrientation(piece);
            for (var i = 0; i < action.Orientation; i++)
            {
                PieceController.TurnClockwise(piece);
            }
            if (action.Flipped)
            {
                PieceController.Flip(piece);
            }
            var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex]];
            FlowerbedController.PlacePiece(flowerbed, piece, action.StartCoordinate);

            action.RambledPrior = game.Rambled;
            game.PlayedActionList.Add(action);
            game.Rambled = true;
            game.Placed = true;
            game.Nursery.Pieces[action.NurseryCoordinate.X, action.NurseryCoordinate.Y] = -1;
            flowerbed.PlacedFlowerpotsCount += piece.Flowerpots;
            flowerbed.PlacedPlantCoversCount += piece.PlantCovers;

            messageManager.DisplayPlaceFlowerTile(game.Players[game.CurrentPlayer].Id, action.PieceId, action.Orientation,
                action.Flipped, action.StartCoordinate, action.FlowerbedIndex);

            if (FlowerbedController.CheckIfFlowerbedIsFilled(flowerbed))
            {
                // Added at the end, where UndoPlacePieceAction looks for it.
                game.RoundDescription.EnqueuedActions.Add(new ScoreFlowerbedAction() { FlowerbedIndex = action.FlowerbedIndex });
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// A refill takes no choice: the empty slots on the gardener's line are filled in its reach
        /// order from the front of the garden path, each recorded for UndoRefillNurseryAction, and
        /// the player is asked to plant, as ExecuteRefillNurseryAction does.
        /// </summary>
        private static void CompleteRefillNurseryAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (RefillNurseryAction)game.RoundDescription.ActionToComplete;
            var coords = NurseryController.GetCoordinatesFromCurrentGardner(game.Nursery.GardnerPos);

            var placedPieces = new List<int>();
            action.PlacedPieces = new List<PieceCoordinateTuple>();
            foreach (var coord in coords)
            {
                if ((game.Nursery.Pieces[coord.X, coord.Y] == -1) && (game.GardenPath.Count > 0))
                {
                    var pieceId = game.GardenPath[0];
                    game.GardenPath.RemoveAt(0);
                    game.Nursery.Pieces[coord.X, coord.Y] = pieceId;
                    PieceController.ResetOrientation(game.AllPieces[pieceId]);
                    placedPieces.Add(pieceId);
                    action.PlacedPieces.Add(new PieceCoordinateTuple() { PieceId = pieceId, Coordinate = new Coordinate(coord.X, coord.Y) });
                }
            }

            game.PlayedActionList.Add(action);
            messageManager.DisplayRefillNursery(coords, placedPieces, action.Ramble);
            game.RoundDescription.ActionToComplete = null;
            game.GamePhase = GamePhase.PlantingPhase;
            messageManager.InteractionPlayerTurn(game.CurrentPlayer, false);
        }

        /// <summary>
        /// The reply's flowerbed index picks the filled bed to score. It then scores as
        /// ExecuteScoreFlowerbedAction does: the bed is returned to the garden path first, then a
        /// cube advances on each track that scored and is not maxed.
        /// </summary>
        private static void CompleteScoreFlowerbedAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (ScoreFlowerbedAction)game.RoundDescription.ActionToComplete;
            action.FlowerbedIndex = game.RoundDescription.FlowerbedIndexReply;
            if (action.FlowerbedIndex > 1 || action.FlowerbedIndex < 0)
            {
                throw new Exception("Flowerbedindex is too high");
            }
            game.PlayedActionList.Add(action);

            var player = game.Players[game.CurrentPlayer];
            var flowerbed = game.AllFlowerbeds[player.FlowerbedsIds[action.FlowerbedIndex]];
            if (!FlowerbedController.CheckIfFlowerbedIsFilled(flowerbed))
            {
                throw new Exception("Chosen flowerbed is not filled");
            }

            player.Stats.CompletedFlowerbeds++;
            int scorerAmount = 0, flowerpotAmount = 0;
            FlowerbedController.GetScores(flowerbed, ref scorerAmount, ref flowerpotAmount);
            // At the front, where UndoScoreFlowerbedAction drops it.
            game.RoundDescription.EnqueuedActions.Insert(0,
                new RefillGardenPathAction() { FlowerbedIndex = action.FlowerbedIndex });

            if ((scorerAmount > 0) && (!player.allScorersMaxed(true)))
            {
                game.RoundDescription.EnqueuedActions.Add(new AdvanceScoringCubeAction()
                {
                    Amount = scorerAmount,
                    Flowerpot = true
                });
            }
            if ((flowerpotAmount > 0) && (!player.allScorersMaxed(false)))
            {
                game.RoundDescription.EnqueuedActions.Add(new AdvanceScoringCubeAction()
                {
                    Amount = flowerpotAmount,
                    Flowerpot = false
                });
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }
    }
}
