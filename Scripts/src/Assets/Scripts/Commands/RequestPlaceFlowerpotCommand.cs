/*
 * Handles a request to place a flowerpot at a coordinate on a flowerbed. In an online game, if the
 * player is local, the signal is added to the queued server messages that are sent with the
 * end-turn signal. A local game queues nothing. The promise resolves before MessageManager shows
 * the placement.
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
    public class RequestPlaceFlowerpotCommand : ICommand
    {
        /// <summary>
        /// GameId is captured at construction from whichever game is current then.
        /// </summary>
        private RequestPlaceFlowerpotSignal signal = new RequestPlaceFlowerpotSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };

        public RequestPlaceFlowerpotCommand(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            this.PlayerId = playerId;
            this.Coordinate = coordinate;
            this.signal.Coordinate = coordinate;
            this.FlowerbedIndex = flowerbedIndex;
            // The coordinate and flowerbed index go both onto the command, for display, and into
            // the signal.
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
                // The move is queued only for a local player in an online game.
                if (!game.IsLocal)
                {
                    if (game.LocalPlayers.Contains(this.PlayerId))
                        MessageManager._.QueuedServerMessages.Add(this.signal);
                }

                d.Resolve();

                MessageManager.Instance.DisplayRequestPlaceFlowerpot(this.PlayerId, this.Coordinate, this.FlowerbedIndex);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }
    }
}
