/*
 * Handles a request to place a cat at a coordinate on a flowerbed. In an online game, if the
 * player is local, the signal is added to the queued server messages that are sent with the
 * end-turn signal. Moves from players who are not local, and all moves in a local game, are not
 * queued. The promise resolves before MessageManager displays the placement.
 */
using garvoVo.BaseLogic;
using garvoVo.Logic.CXG;
using garvoVo.Logic.CXG.Messages.Signals;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class RequestPlaceCatCommand : ICommand
    {
        /// <summary>
        /// The current game's id is read once, when the command is constructed.
        /// </summary>
        private RequestPlaceCatSignal signal = new RequestPlaceCatSignal { GameId = GameHolderBase<Game,Player,Statistics>.Instance.CurrentGameGuid };

        public RequestPlaceCatCommand(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            this.PlayerId = playerId;
            this.Coordinate = coordinate;
            this.signal.Coordinate = coordinate;
            this.FlowerbedIndex = flowerbedIndex;
            // The coordinate and index are kept on the command for display and also copied into
            // the signal sent to the server.
            this.signal.FlowerbedIndex = flowerbedIndex;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

		private Guid PlayerId { get; set; }
		private Coordinate Coordinate { get; set; }
		private int FlowerbedIndex { get; set; }

		public Promise<Exception> Execute()
        {
            var d = new Deferred<Exception>();

            try
            {
                var game = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();
                // The move is queued only when the game is online and the player is local.
                if (!game.IsLocal)
                {
                    if (game.LocalPlayers.Contains(this.PlayerId))
                        MessageManager._.QueuedServerMessages.Add(this.signal);
                }

                d.Resolve();

                MessageManager.Instance.DisplayRequestPlaceCat(this.PlayerId, this.Coordinate, this.FlowerbedIndex);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }
    }
}
