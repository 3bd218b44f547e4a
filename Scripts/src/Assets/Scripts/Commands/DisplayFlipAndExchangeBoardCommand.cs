/*
 * Records a player id and a flowerbed index, yet displays nothing: Execute's promise is resolved
 * by DoExecute as soon as it is created. A thrown exception reaches the caller only as a rejected
 * promise, not as a throw.
 */
using garvoVo.Logic.CXG.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayFlipAndExchangeBoardCommand : ICommand
    {
        private Guid PlayerId { get; set; }
        private int FlowerbedIndex { get; set; }

        public DisplayFlipAndExchangeBoardCommand(Guid playerId, int flowerbedIndex)
        {
            PlayerId = playerId;
            FlowerbedIndex = flowerbedIndex;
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
