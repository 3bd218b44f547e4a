/*
 * Handles a request to place a flower tile. The move is described by piece id, orientation, a
 * flipped flag, a start coordinate, a flowerbed index and a nursery coordinate. In an online game,
 * if the player is local, the signal is appended to the queued server messages, which
 * RequestEndTurnCommand sends in one batch. A local game queues nothing. The promise resolves, and
 * then all six values are passed to MessageManager for display.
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
    public class RequestPlaceFlowerTileCommand : ICommand
    {
        /// <summary>
        /// GameId comes from the game that is current when the command is constructed, not when it
        /// executes.
        /// </summary>
        private RequestPlaceFlowerTileSignal signal = new RequestPlaceFlowerTileSignal { GameId = GameHolderBase<Game,Player,Statistics>.Instance.CurrentGameGuid };

        public RequestPlaceFlowerTileCommand(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
        {
            this.PlayerId = playerId;
            this.PieceId = pieceId;
            this.signal.PieceId = pieceId;
            this.Orientation = orientation;
            this.signal.Orientation = orientation;
            this.Flipped = flipped;
            this.signal.Flipped = flipped;
            this.StartCoordinate = startCoordinate;
            this.signal.StartCoordinate = startCoordinate;
            this.FlowerbedIndex = flowerbedIndex;
            this.signal.FlowerbedIndex = flowerbedIndex;
            this.NurseryCoordinate = nurseryCoordinate;
            // Every value is stored twice: on the command for display, and on the signal for the
            // server. A value added to one must also be added to the other.
            this.signal.NurseryCoordinate = nurseryCoordinate;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

		private Guid PlayerId { get; set; }
		private int PieceId { get; set; }
		private int Orientation { get; set; }
		private bool Flipped { get; set; }
		private Coordinate StartCoordinate { get; set; }
		private int FlowerbedIndex { get; set; }
		private Coordinate NurseryCoordinate { get; set; }

		public Promise<Exception> Execute()
        {
            var d = new Deferred<Exception>();

            try
            {
                var game = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();
                // Only local players in an online game have their moves queued for the server.
                if (!game.IsLocal)
                {
                    if (game.LocalPlayers.Contains(this.PlayerId))
                        MessageManager._.QueuedServerMessages.Add(this.signal);
                }

                // Resolution happens before the display call. A throw from the display call goes
                // to the catch, which then rejects after the promise has already resolved.
                d.Resolve();

                MessageManager.Instance.DisplayRequestPlaceFlowerTile(this.PlayerId, this.PieceId, this.Orientation, this.Flipped, this.StartCoordinate, this.FlowerbedIndex, this.NurseryCoordinate);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }
    }
}
