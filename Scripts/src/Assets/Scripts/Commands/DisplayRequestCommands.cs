/*
 * Six commands forward a player's decision to the matching GameLogicController request on the
 * current game: a boolean, an integer array, an integer, a placement, an end of turn or a cat
 * placement. Each first stops the AI animation on that player's panel, found by the player's
 * position in PlayerGuidsSorted. It then calls the request with MessageManager.Instance and true
 * and returns a deferred that is already resolved. An exception from either call escapes Execute
 * instead of rejecting the promise.
 */
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Sends a yes/no answer for the pending action of the given player.
    /// </summary>
    public class DisplayRequestCompleteBooleanCommand : ICommand 
    {
         public DisplayRequestCompleteBooleanCommand(Guid playerId, bool boolean) {
            this.playerId = playerId;
            this.boolean = boolean;
        }

        private Guid playerId { get; set; }
        private bool boolean { get; set; }

        public Promise<Exception> Execute() {
            Deferred<Exception> def = new Deferred<Exception>();
            // The player's index in PlayerGuidsSorted picks the panel, e.g. the second sorted GUID
            // selects PlayerInfos[1]; an id not in the list yields -1 as the index.
            MainGameScreenManager.Instance.PlayerInfos[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(playerId)].StopAIAnimation();
            // Runs the request synchronously and only then resolves the deferred.
            GameLogicController.RequestCompleteBoolean(GameHolder.Instance.GetCurrentGameData().Data, playerId, boolean, MessageManager.Instance, true);
            def.Resolve();
            // The deferred itself is returned where a Promise<Exception> is expected, which
            // compiles only because Deferred<Exception> converts to that type.
            return def;
        }

        public string MessageAsString() {
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Sends an array of integers as the answer to the given player's pending action; the array is
    /// passed on as is.
    /// </summary>
    public class DisplayRequestCompleteIntegerArrayCommand : ICommand 
    {
        public DisplayRequestCompleteIntegerArrayCommand(Guid playerId, int[] integerarray) {
            this.playerId = playerId;
            this.integerarray = integerarray;
        }

        private Guid playerId { get; set; }
        private int[] integerarray { get; set; }

        public Promise<Exception> Execute() {
            Deferred<Exception> def = new Deferred<Exception>();

            MainGameScreenManager.Instance.PlayerInfos[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(playerId)].StopAIAnimation();
            // Same order as the other requests: stop the AI animation, send the request, then
            // resolve.
            GameLogicController.RequestCompleteIntegerArray(GameHolder.Instance.GetCurrentGameData().Data, playerId, integerarray, MessageManager.Instance, true);
            def.Resolve();
            return def;
            
        }

        public string MessageAsString() {
            return string.Empty;
        }
    }

    /// <summary>
    /// Sends a single integer as the answer to the given player's pending action.
    /// </summary>
    public class DisplayRequestCompleteIntegerCommand : ICommand 
    {
        public DisplayRequestCompleteIntegerCommand(Guid playerId, int integer) {
            this.playerId = playerId;
            this.integer = integer;
        }

        private Guid playerId { get; set; }
        private int integer { get; set; }

        public Promise<Exception> Execute() {
            Deferred<Exception> def = new Deferred<Exception>();

            MainGameScreenManager.Instance.PlayerInfos[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(playerId)].StopAIAnimation();
            // The request goes through MessageManager.Instance, so its results are shown by the
            // shared display manager.
            GameLogicController.RequestCompleteInteger(GameHolder.Instance.GetCurrentGameData().Data, playerId, integer, MessageManager.Instance, true);
            def.Resolve();
            return def;
            
        }

        public string MessageAsString() {
            return string.Empty;
        }
    }

    /// <summary>
    /// Sends a board coordinate plus a flowerbed index as the given player's placement.
    /// </summary>
    public class DisplayRequestCompletePlacementCommand : ICommand 
    {
        public DisplayRequestCompletePlacementCommand(Guid playerId, Coordinate coordinate, int flowerbedIndex) {
            this.playerId = playerId;
            this.coordinate = coordinate;
            this.flowerbedIndex = flowerbedIndex;
        }
        private Guid playerId { get; set; }
    	private Coordinate coordinate { get; set; }
        private int flowerbedIndex { get; set; }

        public Promise<Exception> Execute() {
            Deferred<Exception> def = new Deferred<Exception>();
            MainGameScreenManager.Instance.PlayerInfos[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(playerId)].StopAIAnimation();
            // Coordinate and flowerbed index are forwarded unchanged; this command does not check
            // them.
            GameLogicController.RequestCompletePlacement(GameHolder.Instance.GetCurrentGameData().Data, playerId, coordinate, flowerbedIndex, MessageManager.Instance, true);
            def.Resolve();
            return def;
        }

        public string MessageAsString() {
            return string.Empty;
        }
    }

    /// <summary>
    /// Ends the given player's turn, stopping that player's AI animation first, unlike
    /// DisplayEndTurnCommand.
    /// </summary>
    public class DisplayRequestEndTurnCommand : ICommand {
        public DisplayRequestEndTurnCommand(Guid playerId) {
            this.playerId = playerId;
        }
        private Guid playerId { get; set; }

        public Promise<Exception> Execute() {
            Deferred<Exception> def = new Deferred<Exception>();
            MainGameScreenManager.Instance.PlayerInfos[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(playerId)].StopAIAnimation();
            // Same RequestEndTurn call as DisplayEndTurnCommand, made after the panel animation is
            // stopped.
            GameLogicController.RequestEndTurn(GameHolder.Instance.GetCurrentGameData().Data, playerId, MessageManager.Instance, true);
            def.Resolve();
            return def;
        }

        public string MessageAsString() {
            return string.Empty;
        }
    }

    /// <summary>
    /// Places a cat at a coordinate in a flowerbed for the given player.
    /// </summary>
    public class DisplayRequestPlaceCatCommand : ICommand
    {
        public DisplayRequestPlaceCatCommand(Guid playerId, Coordinate coordinate, int flowerbedindex)
        {
            PlayerId = playerId;
            Coordinate = coordinate;
            FlowerbedIndex = flowerbedindex;
        }

        /// <summary>
        /// Unlike the other request commands, these are public settable properties, so callers can
        /// change them after construction and before Execute.
        /// </summary>
        public Guid PlayerId { get; set; }
        public Coordinate Coordinate { get; set; }
        public int FlowerbedIndex { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            MainGameScreenManager.Instance.PlayerInfos[GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(PlayerId)].StopAIAnimation();
            // Reads the properties at call time, so any change made after construction is what
            // gets sent.
            GameLogicController.RequestPlaceCat(GameHolder.Instance.GetCurrentGameData().Data, PlayerId, Coordinate, FlowerbedIndex, MessageManager.Instance, true);
            def.Resolve();
            return def;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
