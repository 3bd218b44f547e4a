/*
 * Keeps the earning player's id, and Execute hands back a promise that DoExecute resolves straight
 * away. If an exception is thrown, the returned promise is rejected instead.
 */
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayEarnFlowerpotCommand : ICommand
    {
        private Guid PlayerId { get; set; }

        public DisplayEarnFlowerpotCommand(Guid playerId)
        {
            PlayerId = playerId;
        }

        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }

        private void DoExecute(Promises.Deferred<Exception> def)
        {
            def.Resolve();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}
