/*
 * Implements the rules library's message-manager interface for tests. Every display and
 * interaction callback becomes a text entry in Calls, and every request goes straight into
 * GameLogicController. Record writes each call as name(arg,arg,...), with a Coordinate as X:Y and
 * anything else through Convert.ToString, so tests compare calls as plain strings through Saw and
 * Last. Each Request method first appends the matching message object to Messages and only then
 * runs the controller call. Game must be set before any request is sent, since every forwarded
 * call reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.Logic.CXG.Model;

namespace LogicTests
{
    /// <summary>
    /// Message manager for the tests, standing in a human seat: keeps every call the rules library
    /// makes, as the method name followed by its arguments, and sends each request to the game
    /// as the client does, keeping it as the message a reload replays.
    /// </summary>
    public class RecordingMessageManager : ICXGMessageManager
    {
        /// <summary>
        /// Callbacks in arrival order. Requests are never recorded here, only in Messages, so this
        /// list shows how the library reacted and not what the test sent.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Request messages in the order sent. A replay can feed them back, in that order, to a
        /// fresh game started from the same seed.
        /// </summary>
        public readonly List<garvoVoMessageBase> Messages = new List<garvoVoMessageBase>();
        /// <summary>
        /// Score order from the latest DisplayVictory call; null until that call arrives.
        /// </summary>
        public List<Guid> Victory;
        /// <summary>
        /// Piece ids from the latest InteractionRefillGardenPath prompt, kept so an answer can send
        /// the same pieces back in a chosen order.
        /// </summary>
        public int[] PiecesToReturn;
        /// <summary>
        /// The game every request is forwarded to. The manager passes itself to the controller, so
        /// the controller's callbacks for that request land back in this object.
        /// </summary>
        public Game Game;

        /// <summary>
        /// For example, Record("DisplayPlaceCat", a coordinate with X 2 and Y 3, 1) adds
        /// DisplayPlaceCat(2:3,1), and a call with no arguments adds Name().
        /// </summary>
        private void Record(string name, params object[] args)
        {
            Calls.Add(name + "(" + string.Join(",", args.Select(a => a is Coordinate c ? c.X + ":" + c.Y : Convert.ToString(a))) + ")");
        }

        /// <summary>
        /// The message is stored before the request runs, so a request that throws still leaves its
        /// message in Messages.
        /// </summary>
        private void Send(garvoVoMessageBase message, Action request)
        {
            Messages.Add(message);
            request();
        }

        /// <summary>
        /// Matching on the name plus the opening parenthesis keeps a name that merely begins a
        /// longer call name from counting as that call.
        /// </summary>
        public bool Saw(string name) { return Calls.Any(c => c.StartsWith(name + "(")); }
        /// <summary>
        /// Latest matching entry, or null when the callback never came.
        /// </summary>
        public string Last(string name) { return Calls.LastOrDefault(c => c.StartsWith(name + "(")); }

        /// <summary>
        /// Only the number of new pieces and the ramble flag are kept; the coordinates are dropped.
        /// </summary>
        public void DisplayRefillNursery(List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble) { Record("DisplayRefillNursery", newPieceIds.Count, ramble); }
        /// <summary>
        /// Piece ids are joined with | so the whole array stays one comma-separated argument of the
        /// entry.
        /// </summary>
        public void DisplayRefillGardenPath(int[] newPiecesIds, int flowerbedindex) { Record("DisplayRefillGardenPath", string.Join("|", newPiecesIds), flowerbedindex); }
        /// <summary>
        /// Display entries leave out the player id, while most interaction entries below keep it.
        /// </summary>
        public void DisplayPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex) { Record("DisplayPlaceFlowerTile", pieceId, orientation, flipped, startCoordinate, flowerbedIndex); }
        public void DisplayPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex) { Record("DisplayPlaceFlowerpot", coordinate, flowerbedIndex); }
        public void DisplayPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex) { Record("DisplayPlaceCat", coordinate, flowerbedIndex); }
        public void DisplayAdvanceScoringCube(Guid playerId, bool flowerpot, int index, int amount) { Record("DisplayAdvanceScoringCube", flowerpot, index, amount); }
        public void DisplayFlipAndExchangeBoard(Guid playerId, int flowerbedIndex) { Record("DisplayFlipAndExchangeBoard", flowerbedIndex); }
        public void DisplayEarnCat(Guid playerId) { Record("DisplayEarnCat"); }
        public void DisplayPlayerEarnBeehive(Guid playerId, int amount) { Record("DisplayPlayerEarnBeehive", amount); }
        public void DisplayAdvanceGarnder(bool increaseCounter) { Record("DisplayAdvanceGarnder", increaseCounter); }
        public void DisplayDiscardFlowerBed(Guid playerId, int flowerbedIndex) { Record("DisplayDiscardFlowerBed", flowerbedIndex); }
        public void DisplayRetractScoringCube(Guid playerId, bool flowerpot, int index, int amount) { Record("DisplayRetractScoringCube", flowerpot, index, amount); }
        public void DisplayEarnFlowerpot(Guid playerId) { Record("DisplayEarnFlowerpot"); }
        public void DisplaySpendCat(Guid playerId) { Record("DisplaySpendCat"); }
        public void DisplayChangeFlowerbeds(Guid activeplayerId, int oldbed, int newbed) { Record("DisplayChangeFlowerbeds", oldbed, newbed); }
        /// <summary>
        /// The score order itself is kept for rank checks; the entry holds only its length.
        /// </summary>
        public void DisplayVictory(List<Guid> scoreorder) { Victory = scoreorder; Record("DisplayVictory", scoreorder.Count); }
        /// <summary>
        /// Thinking messages are dropped so they never show up in Calls.
        /// </summary>
        public void DisplayAIThinking(string message) { }
        public void DisplayAITakeover(Guid playerId) { Record("DisplayAITakeover", playerId); }
        /// <summary>
        /// Each request builds the message the client would send, then calls the matching
        /// controller method with the game, this manager and true as its last argument.
        /// </summary>
        public void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate) { Send(new RequestPlaceFlowerTileMessage(playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate), () => GameLogicController.RequestPlaceFlowerTile(Game, playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate, this, true)); }
        public void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex) { Send(new RequestPlaceFlowerpotMessage(playerId, coordinate, flowerbedIndex), () => GameLogicController.RequestPlaceFlowerpot(Game, playerId, coordinate, flowerbedIndex, this, true)); }
        public void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex) { Send(new RequestPlaceCatMessage(playerId, coordinate, flowerbedIndex), () => GameLogicController.RequestPlaceCat(Game, playerId, coordinate, flowerbedIndex, this, true)); }
        public void RequestCompleteInteger(Guid playerId, int integer) { Send(new RequestCompleteIntegerMessage(playerId, integer), () => GameLogicController.RequestCompleteInteger(Game, playerId, integer, this, true)); }
        public void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex) { Send(new RequestCompletePlacementMessage(playerId, coordinate, flowerbedIndex), () => GameLogicController.RequestCompletePlacement(Game, playerId, coordinate, flowerbedIndex, this, true)); }
        public void RequestCompleteIntegerArray(Guid playerId, int[] integerarray) { Send(new RequestCompleteIntegerArrayMessage(playerId, integerarray), () => GameLogicController.RequestCompleteIntegerArray(Game, playerId, integerarray, this, true)); }
        public void RequestCompleteBoolean(Guid playerId, bool boolean) { Send(new RequestCompleteBooleanMessage(playerId, boolean), () => GameLogicController.RequestCompleteBoolean(Game, playerId, boolean, this, true)); }
        public void RequestEndTurn(Guid playerId) { Send(new RequestEndTurnMessage(playerId), () => GameLogicController.RequestEndTurn(Game, playerId, this, true)); }
        public void RequestRamble(Guid playerId) { Send(new RequestRambleMessage(playerId), () => GameLogicController.RequestRamble(Game, playerId, this, true)); }
        /// <summary>
        /// Interaction prompts record the player id so tests can tell whose prompt it is, for
        /// example InteractionPlayerTurn(id,False).
        /// </summary>
        public void InteractionChooseFlowerbedToScore(Guid playerId) { Record("InteractionChooseFlowerbedToScore", playerId); }
        public void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount) { Record("InteractionAdvanceScoringCube", flowerpot, amount); }
        public void InteractionRetractScoringCube(Guid playerId, bool flowerpot, int amount) { Record("InteractionRetractScoringCube", flowerpot, amount); }
        public void InteractionPlayerTurn(Guid playerId, bool tracktoretract) { Record("InteractionPlayerTurn", playerId, tracktoretract); }
        public void InteractionPlaceCat(Guid playerId) { Record("InteractionPlaceCat", playerId); }
        public void InteractionPlaceFlowerpot(Guid playerId) { Record("InteractionPlaceFlowerpot", playerId); }
        /// <summary>
        /// The ids are stored before recording, so Table.Step can answer this prompt with the same
        /// pieces reversed.
        /// </summary>
        public void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedIndex) { PiecesToReturn = pieceIds; Record("InteractionRefillGardenPath", string.Join("|", pieceIds), flowerbedIndex); }
        public void InteractionOptional(Guid playerId) { Record("InteractionOptional", playerId); }
        public void InteractionPlayerEndTurn(Guid playerId) { Record("InteractionPlayerEndTurn", playerId); }
        public void InteractionPlantingPhase(Guid playerId) { Record("InteractionPlantingPhase", playerId); }
        public void InteractionTrackToRetract(Guid playerId) { Record("InteractionTrackToRetract", playerId); }
    }
}
