/*
 * Holds the active player's id and the old and new flowerbed indices. Execute returns a promise
 * that DoExecute resolves at once, so nothing is animated. An exception thrown on the way is
 * returned as a rejected promise rather than thrown to the caller.
 */
using garvoVo.Logic.CXG.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayChangeFlowerbedsCommand : ICommand
    {
        private Guid ActiveplayerId { get; set; }
        private int Oldbed { get; set; }
        private int Newbed { get; set; }

        public DisplayChangeFlowerbedsCommand(Guid activeplayerId, int oldbed, int newbed)
        {
            ActiveplayerId = activeplayerId;
            Oldbed = oldbed;
            Newbed = newbed;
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
