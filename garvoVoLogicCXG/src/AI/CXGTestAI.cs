/*
 * Acts as a player that makes random choices. Each request method asks BaseAILogic for every legal
 * choice in the current game state, picks one uniformly with the game's shared RandGenerator, and
 * sends it back as the matching RequestComplete call on the message manager. Because the random
 * source belongs to the game, the AI keeps no state of its own. Planting is the one multi-step
 * flow: it can call itself again after a rejected move, and it ends the turn only when no action
 * is still pending.
 */
using System.Collections.Generic;
using garvoVo.BaseLogic.AI;
using garvoVo.Logic.CXG.Model;
namespace garvoVo.Logic.CXG.AI
{
    public class CXGTestAI : ICXGAI, IBaseAi
    {
        #region Non-Reaction stuff

        public void AdvanceScoringCube( Game game, ICXGMessageManager messageManager, System.Guid playerId, bool flowerpot, int amount )
        {
            // The scoring-cube methods share one pattern: the flowerpot flag and amount go
            // straight into the choice generator, and the chosen integer goes back as the answer.
            List<int> choices = BaseAILogic.GetAllAdvanceScoringCubeChoices(game, playerId, flowerpot, amount);
            // Next(n) returns an index from 0 to n-1, so any entry can be picked. If the list is
            // empty, Next(0) returns 0 and choices[0] throws.
            messageManager.RequestCompleteInteger(playerId, choices[game.RandGenerator.Next(choices.Count)]);
        }

        public void RetractScoringCube( Game game, ICXGMessageManager messageManager, System.Guid playerId, bool flowerpot, int amount )
        {
            List<int> choices = BaseAILogic.GetAllRetractScoringCubeChoices(game, playerId, flowerpot, amount);
            messageManager.RequestCompleteInteger(playerId, choices[game.RandGenerator.Next(choices.Count)]);
        }

        public void ChooseScoringTypeToRetract( Game game, ICXGMessageManager messageManager, System.Guid playerId )
        {
            // Boolean questions are answered from the listed options, not with a coin flip, so an
            // answer that is not allowed is never sent.
            List<bool> choices = BaseAILogic.GetAllScoringTypeChoices(game, playerId);
            messageManager.RequestCompleteBoolean(playerId, choices[game.RandGenerator.Next(choices.Count)]);
        }

        public void ChooseFlowerbedToScore( Game game, ICXGMessageManager messageManager, System.Guid playerId )
        {
            List<int> choices = BaseAILogic.GetAllChooseFlowerbedToScoreChoices(game, playerId);
            messageManager.RequestCompleteInteger(playerId, choices[game.RandGenerator.Next(choices.Count)]);
        }

        public void Optional( Game game, ICXGMessageManager messageManager, System.Guid playerId )
        {
            List<bool> choices = BaseAILogic.GetAllOptionalChoices(game, playerId);
            messageManager.RequestCompleteBoolean(playerId, choices[game.RandGenerator.Next(choices.Count)]);
        }

        public void PlaceCat( Game game, ICXGMessageManager messageManager, System.Guid playerId )
        {
            // The chosen Move carries both the board coordinate and the flowerbed index that the
            // placement request needs.
            List<BaseAILogic.Move> choices = BaseAILogic.GetAllPlaceSinglePieceChoices(game, playerId, false, 0);
            BaseAILogic.Move randomMove = choices[game.RandGenerator.Next(choices.Count)];
            messageManager.RequestCompletePlacement(playerId, randomMove.startCoordinate, randomMove.flowerbedIndex);
        }
        public void PlaceFlowerpot( Game game, ICXGMessageManager messageManager, System.Guid playerId )
        {
            // Flowerpots use the same choice generator and arguments as cats.
            List<BaseAILogic.Move> choices = BaseAILogic.GetAllPlaceSinglePieceChoices(game, playerId, false, 0);
            BaseAILogic.Move randomMove = choices[game.RandGenerator.Next(choices.Count)];
            messageManager.RequestCompletePlacement(playerId, randomMove.startCoordinate, randomMove.flowerbedIndex);
        }

        /// <summary>
        /// Chooses a random planting move and requests it.
        /// If the move is rejected, this is done recursively; otherwise the turn is ended once no action is left to complete.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        /// <param name="nocats">Default False, used for recursion</param>
        public void PlantingPhase( Game game, ICXGMessageManager messageManager, System.Guid playerId, bool nocats = false )
        {
            // The choice list is built again on every call, including each recursive retry after a
            // rejected move.
            List<BaseAILogic.Move> choices = BaseAILogic.GetAllPlantingPhaseChoices(game, playerId, false, 0, true);
            BaseAILogic.Move randomMove     = choices[game.RandGenerator.Next(choices.Count)];
            bool      badcat        = BaseAILogic.RequestAppropriateAction( game, randomMove, playerId, messageManager);
            if (badcat)
            { // if the cat was not placed properly (ie because it cannot go over non-cat pieces) rerun this method until a legal move is done.
                PlantingPhase( game, messageManager, playerId, true );
            }
            else if ( game.RoundDescription.ActionToComplete == null )
            { // if the cat was placed legally, wrap up the turn and end it
                messageManager.RequestEndTurn( playerId );
            }
        }

        public void PlayerEndTurn( Game game, ICXGMessageManager messageManager, System.Guid playerId, bool forceend = false )
        {
            // The turn ends at once, whatever the game state.
            messageManager.RequestEndTurn( playerId );
        }

        public void RefillGardenPath( Game game, ICXGMessageManager messageManager, System.Guid playerId, int[] pieceIds )
        {
            // The supplied piece ids are handed to BaseAILogic with the game's RandGenerator, and
            // the array it returns is sent back unchanged as the refill answer.
            int[] garden = BaseAILogic.GetRandomRefillGarden(pieceIds, game.RandGenerator);
            messageManager.RequestCompleteIntegerArray(playerId, garden);
        }

        public void TrackToRetract( Game game, ICXGMessageManager messageManager, System.Guid playerId )
        {   // simply returns a random track
            // Next(2) returns 0 or 1, so each boolean comes up about half the time.
            messageManager.RequestCompleteBoolean( playerId, game.RandGenerator.Next( 2 ) == 1 );
        }
        #endregion
    }
}
