/*
 * Shows the game-over screen and resolves at once; Execute turns a synchronous exception from that
 * call into a rejected promise.
 */
using Assets.Scripts.GameScreen;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayVictoryCommand : ICommand
    {
        public DisplayVictoryCommand(List<Guid> scoreorder)
        {
            ScoreOrder = scoreorder;
        }

        /// <summary>
        /// Player GUIDs in the score order given to the constructor.
        /// </summary>
        private List<Guid> ScoreOrder { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            // GameOver runs before Resolve, so the promise resolves only once that call has
            // returned.
            GameOverScreen.Instance.GameOver();
            def.Resolve();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
