/*
 * Handles a player's answer to a completion request as an array of integers. In an online game, if
 * the player is local, the signal is added to the queued server messages that
 * RequestEndTurnCommand sends as one batch. A local game sends nothing. The promise resolves, and
 * then the answer is displayed.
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
    public class RequestCompleteIntegerArrayCommand : ICommand
    {
        /// <summary>
        /// GameId is fixed when the command is constructed, from whichever game is current at that
        /// moment.
        /// </summary>
        private RequestCompleteIntegerArraySignal signal = new RequestCompleteIntegerArraySignal { GameId = GameHolderBase<Game,Player,Statistics>.Instance.CurrentGameGuid };

        public RequestCompleteIntegerArrayCommand(Guid playerId, Int32[] integerarray)
        {
            this.PlayerId = playerId;
            this.Integerarray = integerarray;
            // The property and the signal hold the same array instance, so any later change to
            // that array by the caller shows up in both.
            this.signal.Integerarray = integerarray;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

		private Guid PlayerId { get; set; }
		private Int32[] Integerarray { get; set; }

		public Promise<Exception> Execute()
        {
            var d = new Deferred<Exception>();

            try
            {
                var game = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();
                // Nothing is queued for a local game or for a player who is not local.
                if (!game.IsLocal)
                {
                    if (game.LocalPlayers.Contains(this.PlayerId))
                        MessageManager._.QueuedServerMessages.Add(this.signal);
                }

                d.Resolve();

                MessageManager.Instance.DisplayRequestCompleteIntegerArray(this.PlayerId, this.Integerarray);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }
    }
}
