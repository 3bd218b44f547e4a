/*
 * Implements ICXGMessageManager with every method body left empty. Game logic that reports display
 * updates, forwards player requests or prompts for interaction can run against this object, and
 * nothing is shown, sent or recorded. No method here returns a value, reads its arguments or
 * changes any state, so calls may come in any order and any number of times.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// this is a dummy messagemanager
    /// </summary>
    public class CXGDummyMessageManager : ICXGMessageManager
    {

        #region Display

        /// <summary>
        /// Refill, placement, scoring-cube, flip, earn, spend, discard, gardener and victory
        /// notifications are all ignored. None of their arguments is checked, so a null list or an
        /// out-of-range index passes without error.
        /// </summary>
        public void DisplayRefillNursery(List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble)
        {
        }

        public void DisplayRefillGardenPath(int[] newPiecesIds, int flowerbedindex)
        {
        }

        public void DisplayPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex)
        {
        }

        public void DisplayPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
        }

        public void DisplayPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
        }

        public void DisplayAdvanceScoringCube(Guid playerId, bool flowerpot, int index, int amount)
        {
        }

        public void DisplayRetractScoringCube(Guid playerId, bool flowerpot, int index, int amount)
        {
        }

        /// <summary>
        /// Sits among the display methods but, like every other method here, has no effect.
        /// </summary>
        public void InteractionTrackToRetract(Guid playerId)
        {
        }

        public void DisplayFlipAndExchangeBoard(Guid playerId, int flowerbedIndex)
        {
        }

        public void DisplayEarnCat(Guid playerId)
        {
        }

        public void DisplayPlayerEarnBeehive(Guid playerId, int amount)
        {
        }

        public void DisplayAdvanceGarnder(bool increaseCounter)
        {
        }

        public void DisplayDiscardFlowerBed(Guid playerId, int flowerbedIndex)
        {
        }

        public void DisplayEarnFlowerpot(Guid playerId)
        {
        }

        public void DisplaySpendCat(Guid playerId)
        {
        }

        public void DisplayChangeFlowerbeds(Guid activeplayerId, int oldbed, int newbed)
        {
        }

        public void DisplayVictory(List<Guid> scoreorder)
        {
        }
        #endregion


        /// <summary>
        /// Requests made through this object are dropped: no move is applied and no reply is
        /// produced here for a caller waiting on one.
        /// </summary>
        public void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
        {
        }

        public void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
        }

        public void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
        }

        public void RequestDiscardCatOrFlowerpot(Guid playerId, bool cat)
        {
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
        }

        public void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
        }

        public void RequestCompleteIntegerArray(Guid playerId, int[] integerarray)
        {
        }

        public void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
        }

        public void RequestEndTurn(Guid playerId)
        {
        }

        /// <summary>
        /// End-turn and ramble requests likewise change nothing.
        /// </summary>
        public void RequestRamble(Guid playerId)
        {
        }
        #region Interaction


        /// <summary>
        /// Prompts are ignored, so no choice of flowerbed, scoring cube, cat, flowerpot, refill or
        /// optional step is asked of the player through this object.
        /// </summary>
        public void InteractionChooseFlowerbedToScore(Guid playerId)
        {
        }

        public void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount)
        {
        }

        public void InteractionRetractScoringCube(Guid playerID, bool flowerpot, int amount)
        {
        }

        public void InteractionPlaceCat(Guid playerId)
        {
        }

        public void InteractionPlaceFlowerpot(Guid playerId)
        {
        }

        public void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedindex)
        {
        }

        public void InteractionPlantingPhase(Guid playerId)
        {
        }

        public void InteractionOptional(Guid playerId)
        {
        }

        public void InteractionPlayerEndTurn(Guid playerId)
        {
        }

        /// <summary>
        /// AI status messages and takeover notices are discarded as well.
        /// </summary>
        public void DisplayAIThinking(string message)
        {
        }

        public void DisplayAITakeover(Guid playerId)
        {
        }

        /// <summary>
        /// The track-to-retract flag is ignored like every other argument.
        /// </summary>
        public void InteractionPlayerTurn(Guid playerId, bool tracktoretract)
        {
        }
        #endregion
    }
}
