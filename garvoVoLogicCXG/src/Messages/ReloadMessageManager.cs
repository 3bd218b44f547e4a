/*
 * Dispatches incoming message objects on their runtime type to matching GameLogicController calls
 * against the Game field. The constructor builds a TypeSwitch once. HandleMessage hands each
 * object to it, and each case unpacks the message's fields into a Request method here, which
 * forwards them to the controller together with Game, this manager and a fixed true argument.
 * Because the controller receives this manager, it can call back through ICXGMessageManager. Every
 * Interaction and Display method here has an empty body, so those callbacks produce no output.
 * Game must be assigned before the first HandleMessage call.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Messages.Signals;

namespace garvoVo.Logic.CXG.Messages
{
    public class ReloadMessageManager : ICXGMessageManager
    {
        /// <summary>
        /// Built once in the constructor and reused for every HandleMessage call.
        /// </summary>
        private TypeSwitch ts;
        /// <summary>
        /// A public field that every Request method reads at call time, so replacing it points
        /// later messages at a different game. This class never assigns it itself.
        /// </summary>
        public Model.Game Game;

        public ReloadMessageManager()
        {
            // Registers eleven cases, and each lambda copies the message's properties into the
            // matching handler. Two base-library notification types are mapped as well:
            // NotifyAiTakeOverMessage goes to RequestAITakeOver, and NotifyEndTurnMessage reuses
            // RequestEndTurn, so both end-turn message types lead to the same controller call.
            ts = new TypeSwitch()
                .Case<RequestPlaceFlowerTileMessage>(step =>
                                                     RequestPlaceFlowerTile(step.PlayerId, step.PieceId, step.Orientation,
                                                                            step.Flipped, step.StartCoordinate, step.FlowerbedIndex,
                                                                            step.NurseryCoordinate))
                .Case<RequestPlaceFlowerpotMessage>(step => RequestPlaceFlowerpot(step.PlayerId, step.Coordinate, step.FlowerbedIndex))
                .Case<RequestPlaceCatMessage>(step => RequestPlaceCat(step.PlayerId, step.Coordinate, step.FlowerbedIndex))
                .Case<RequestCompleteIntegerMessage>(step => RequestCompleteInteger(step.PlayerId, step.Integer))
                .Case<RequestCompletePlacementMessage>(step => RequestCompletePlacement(step.PlayerId, step.Coordinate, step.FlowerbedIndex))
                .Case<RequestCompleteIntegerArrayMessage>(step => RequestCompleteIntegerArray(step.PlayerId, step.Integerarray))
                .Case<RequestCompleteBooleanMessage>(step => RequestCompleteBoolean(step.PlayerId, step.Boolean))
                .Case<RequestEndTurnMessage>(step => RequestEndTurn(step.PlayerId))
                .Case<RequestRambleMessage>(step => RequestRamble(step.PlayerId))
                .Case<garvoVo.Logic.Base.garvoVoMessaging.NotifyAiTakeOverMessage>(step => RequestAITakeOver(step.PlayerId))
                .Case<garvoVo.Logic.Base.garvoVoMessaging.NotifyEndTurnMessage>(step => RequestEndTurn(step.PlayerId))
                    ;
        }

        /// <summary>
        /// Private because only the NotifyAiTakeOverMessage case reaches it. Passing this manager
        /// means later controller callbacks come back to the empty methods below.
        /// </summary>
        private void RequestAITakeOver(Guid playerId)
        {
            GameLogicController.AITakeOver(Game, playerId, this);
        }

        public void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
        {
            // Fields are forwarded in message order, followed by Game, this manager and true.
            // Every forwarding method in this class passes the same trailing true.
            GameLogicController.RequestPlaceFlowerTile(Game, playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate, this, true);
        }

        public void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            GameLogicController.RequestPlaceFlowerpot(Game, playerId, coordinate, flowerbedIndex, this, true);
        }

        public void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            GameLogicController.RequestPlaceCat(Game, playerId, coordinate, flowerbedIndex, this, true);
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
            GameLogicController.RequestCompleteInteger(Game, playerId, integer, this, true);
        }

        public void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            GameLogicController.RequestCompletePlacement(Game, playerId, coordinate, flowerbedIndex, this, true);
        }

        public void RequestCompleteIntegerArray(Guid playerId, int[] integerarray)
        {
            GameLogicController.RequestCompleteIntegerArray(Game, playerId, integerarray, this, true);
        }

        public void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
            GameLogicController.RequestCompleteBoolean(Game, playerId, boolean, this, true);
        }

        /// <summary>
        /// Shared by the RequestEndTurnMessage case and the NotifyEndTurnMessage case.
        /// </summary>
        public void RequestEndTurn(Guid playerId)
        {
            GameLogicController.RequestEndTurn(Game, playerId, this, true);
        }

        public void RequestRamble(Guid playerId)
        {
            GameLogicController.RequestRamble(Game, playerId, this, true);
        }

        /// <summary>
        /// The Interaction methods fulfil ICXGMessageManager with empty bodies, so when the
        /// controller calls one during a forwarded request, control comes straight back with
        /// nothing raised.
        /// </summary>
        public void InteractionChooseFlowerbedToScore(Guid playerId)
        {
        }

        public void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount)
        {
        }

        public void InteractionRetractScoringCube(Guid playerId, bool flowerpot, int amount)
        {
        }

        public void InteractionTrackToRetract(Guid playerId)
        {
        }

        public void InteractionPlaceCat(Guid playerId)
        {
        }

        public void InteractionPlaceFlowerpot(Guid playerId)
        {
        }

        public void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedIndex)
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
        /// The Display callbacks are empty too, so nothing in this class reacts to the controller's
        /// display notifications.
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

        public void DisplayRetractScoringCube(Guid playerId, bool flowerpot, int index, int amount)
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

        public void DisplayAIThinking(string message)
        {
        }

        /// <summary>
        /// The single entry point for messages: the TypeSwitch picks a case by runtime type. Each
        /// handler calls the controller directly, so the controller call for one message finishes
        /// before this method returns and the caller can pass the next one.
        /// </summary>
        public void HandleMessage(Object concreteStreamMessage)
        {
            ts.Switch(concreteStreamMessage);
        }

        public void DisplayAITakeover(Guid playerId)
        {
        }

        /// <summary>
        /// Also empty; along with DisplayAITakeover it follows the same pattern as the interface
        /// methods above.
        /// </summary>
        public void InteractionPlayerTurn(Guid playerId, bool tracktoretract)
        {
        }
    }
}
