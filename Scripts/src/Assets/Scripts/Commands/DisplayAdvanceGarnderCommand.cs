/*
 * Wraps a display step that does nothing in the command promise pattern. Execute creates a
 * deferred, DoExecute resolves it at once, and any exception becomes a rejection, so callers
 * chained on the promise continue immediately.
 */
using garvoVo.Logic.CXG.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayAdvanceGarnderCommand : ICommand
    {
        private bool IncreaseCounter { get; set; }

        public DisplayAdvanceGarnderCommand(bool increaseCounter)
        {
            IncreaseCounter = increaseCounter;
        }

        private void DoExecute(Promises.Deferred<Exception> def)
        {
            def.Resolve();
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

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}
