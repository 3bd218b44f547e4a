/*
 * Ends a player's turn. In an online game it wraps every queued server message in a new
 * EndTurnSignal, clears the queue and sends the signal through GameHub.EndTurn. The promise
 * resolves on success. On failure the messages are put back at the front of the queue and the
 * promise is rejected. A local game resolves at once. In both cases the end of turn is displayed
 * without waiting for the server to answer.
 */
using garvoVo.BaseLogic;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.CXG;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class RequestEndTurnCommand : ICommand
    {
        private EndTurnSignal signal = new EndTurnSignal { GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid };

        public RequestEndTurnCommand(Guid playerId)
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
            var def = new Deferred<Exception>();
            try
            {
                if (!GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().IsLocal)
                {
                    // The signal is rebuilt here. The new List copies the queue, so clearing the
                    // queue afterwards does not empty the signal's list.
                    this.signal = new EndTurnSignal()
                    {
                        GameId = GameHolderBase<Game, Player, Statistics>.Instance.CurrentGameGuid,
                        Signals = new List<IddNetSignal>(MessageManager._.QueuedServerMessages)
                    };

                    // The queue is cleared before the server answers. If the send fails, these
                    // moves are put back in front of the queue.
                    MessageManager._.QueuedServerMessages.Clear();

                    MessageManager.GameHub.EndTurn(this.signal).Done(() =>
                    {
                        def.Resolve();
                    }).Fail(() =>
                    {
                        // Inserting at index 0 brings the moves back in their original order,
                        // ahead of any message queued after this turn was sent.
                        MessageManager._.QueuedServerMessages.InsertRange(0, this.signal.Signals);
                        def.Reject();
                    });
                }
                else
                {
                    def.Resolve();
                }
                // The end-turn display runs as soon as the send has started, whether or not it
                // later succeeds.
                MessageManager.Instance.DisplayRequestEndTurn(this.PlayerId);
            }
            catch(Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
