/*
 * Handles a player's single-integer answer to a completion request. In an online game, if the
 * player is local, the signal is appended to the queued server messages that go out with the
 * end-turn signal. A local game queues nothing. Resolution happens before MessageManager displays
 * the answer.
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
    public class RequestCompleteIntegerCommand : ICommand
    {
        /// <summary>
        /// The game id is read from the current game when the command is constructed.
        /// </summary>
        private RequestCompleteIntegerSignal signal = new RequestCompleteIntegerSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };

        public RequestCompleteIntegerCommand(Guid playerId, Int32 integer)
        {
            this.PlayerId = playerId;
            this.Integer = integer;
            // The integer is stored twice: once for display and once in the signal sent to the
            // server.
            this.signal.Integer = integer;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

		private Guid PlayerId { get; set; }
		private Int32 Integer { get; set; }

		public Promise<Exception> Execute()
        {
            var d = new Deferred<Exception>();

            try
            {
                var game = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();
                // Both checks must pass before anything is queued: the game is online and the
                // player is local.
                if (!game.IsLocal)
                {
                    if (game.LocalPlayers.Contains(this.PlayerId))
                        MessageManager._.QueuedServerMessages.Add(this.signal);
                }

                d.Resolve();

                MessageManager.Instance.DisplayRequestCompleteInteger(this.PlayerId, this.Integer);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }
    }
}
