/*
 * Links the CXG game logic to whatever shows the game and gathers player choices, extending
 * IMessageManagerBase. Its methods fall into three groups by prefix. Display methods carry the
 * details of a game event. Request methods carry a player's chosen move or answer. Interaction
 * methods name the player who must decide next, plus any limits on that decision.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.CXG.Model
{
    public interface ICXGMessageManager : IMessageManagerBase
    {
        void DisplayRefillNursery(List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble);
        void DisplayRefillGardenPath(int[] newPiecesIds, int flowerbedindex);
        void DisplayPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped,
                                           Coordinate startCoordinate, int flowerbedIndex);
        void DisplayPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex);
        void DisplayPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex);
        /// <summary>
        /// The index and amount give the position and size of the cube move; flowerpot selects the
        /// track as in ICXGAI.AdvanceScoringCube.
        /// </summary>
        void DisplayAdvanceScoringCube(Guid playerId, bool flowerpot, int index, int amount);
        void DisplayFlipAndExchangeBoard(Guid playerId, int flowerbedIndex);
        void DisplayEarnCat(Guid playerId);
        void DisplayPlayerEarnBeehive(Guid playerId, int amount);
        void DisplayAdvanceGarnder(bool increaseCounter);
        void DisplayDiscardFlowerBed(Guid playerId, int flowerbedIndex);
        void DisplayRetractScoringCube(Guid playerId, bool flowerpot, int index, int amount);
        void DisplayEarnFlowerpot(Guid playerId);
        void DisplaySpendCat(Guid playerId);
        void DisplayChangeFlowerbeds(Guid activeplayerId, int oldbed, int newbed);
        void DisplayVictory(List<Guid> scoreorder);
        void DisplayAIThinking(string message);
        /// <summary>
        /// Besides the flowerbed placement given by startCoordinate, orientation and flipped, the
        /// request carries a separate nurseryCoordinate.
        /// </summary>
        void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate,
                                           int flowerbedIndex, Coordinate nurseryCoordinate);
        void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex);
        void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex);
        /// <summary>
        /// The RequestComplete methods pair with ReplyType: Integer, IntegerArray, Boolean, and
        /// Coordinate through RequestCompletePlacement, which also carries a flowerbed index.
        /// </summary>
        void RequestCompleteInteger(Guid playerId, int integer);
        void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex);
        void RequestCompleteIntegerArray(Guid playerId, int[] integerarray);
        void RequestCompleteBoolean(Guid playerId, bool boolean);
        void RequestEndTurn(Guid playerId);
        void RequestRamble(Guid playerId);
        void InteractionChooseFlowerbedToScore(Guid playerId);
        void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount);
        void InteractionRetractScoringCube(Guid playerId, bool flowerpot, int amount);
        void InteractionPlayerTurn(Guid playerId, bool tracktoretract);
        void InteractionPlaceCat(Guid playerId);
        void InteractionPlaceFlowerpot(Guid playerId);
        /// <summary>
        /// Takes the same int[] pieceIds as ICXGAI.RefillGardenPath and adds a flowerbed index.
        /// </summary>
        void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedIndex);
        void InteractionOptional(Guid playerId);
        void InteractionPlayerEndTurn(Guid playerId);
        void DisplayAITakeover(Guid playerId);
    }
}
