/*
 * Handles a spent cat with no display work: DoExecute only resolves the deferred, so Execute
 * returns a promise that is already resolved.
 */
using Assets.Scripts.GameScreen;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplaySpendCatCommand : ICommand 
    {
        public DisplaySpendCatCommand(Guid playerId)
        {
            PlayerId = playerId;
        }

        private Guid PlayerId { get; set; }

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

        /// <summary>
        /// Keeps the Execute/DoExecute shape of the other display commands, so the try/catch can
        /// only reject if Resolve itself throws.
        /// </summary>
        private void DoExecute(Deferred<Exception> def)
        {
            def.Resolve();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
