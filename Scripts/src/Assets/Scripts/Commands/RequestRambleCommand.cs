/*
 * Handles a ramble request, which takes no arguments other than the player. In an online game, if
 * the player is local, the signal is queued for the end-turn batch. Either way the promise
 * resolves and the request is displayed.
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
    public class RequestRambleCommand : ICommand
    {
        /// <summary>
        /// The signal carries only the game id, which is read when the command is constructed.
        /// </summary>
        private RequestRambleSignal signal = new RequestRambleSignal { GameId = GameHolderBase<Game,Player,Statistics>.Instance.CurrentGameGuid };

        public RequestRambleCommand(Guid playerId)
        {
            this.PlayerId = playerId;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

		private Guid PlayerId { get; set; }

		public Promise<Exception> Execute()
        {
            var d = new Deferred<Exception>();

            try
            {
                var game = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();
                // Nothing is queued in a local game or for a player who is not local.
                if (!game.IsLocal)
                {
                    if (game.LocalPlayers.Contains(this.PlayerId))
                        MessageManager._.QueuedServerMessages.Add(this.signal);
                }

                d.Resolve();

                MessageManager.Instance.DisplayRequestRamble(this.PlayerId);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }
    }
}
