/*
 * Handles a player's yes/no answer to a completion request. In an online game the signal is
 * appended to the queued server messages, but only if the player is local; RequestEndTurnCommand
 * later sends that queue as one batch. A local game queues nothing. The promise resolves before
 * the answer is shown through MessageManager.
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
    public class RequestCompleteBooleanCommand : ICommand
    {
        /// <summary>
        /// GameId is taken from the current game when the command is constructed, not when it runs.
        /// </summary>
        private RequestCompleteBooleanSignal signal = new RequestCompleteBooleanSignal { GameId = GameHolderBase<Game,Player,Statistics>.Instance.CurrentGameGuid };

        public RequestCompleteBooleanCommand(Guid playerId, bool boolean)
        {
            this.PlayerId = playerId;
            this.Boolean = boolean;
            // The command keeps the value for display and copies it into the signal for the
            // server.
            this.signal.Boolean = boolean;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

		private Guid PlayerId { get; set; }
		private Boolean Boolean { get; set; }

		public Promise<Exception> Execute()
        {
            var d = new Deferred<Exception>();

            try
            {

                var game = GameHolderBase<Game,Player,Statistics>.Instance.GetCurrentGameData();
                // Moves from players who are not local are skipped, so only this client's own
                // answers are queued.
                if (!game.IsLocal)
                {
                    if (game.LocalPlayers.Contains(this.PlayerId))
                        MessageManager._.QueuedServerMessages.Add(this.signal);
                }

                d.Resolve();

                MessageManager.Instance.DisplayRequestCompleteBoolean(this.PlayerId, this.Boolean);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }
    }
}
