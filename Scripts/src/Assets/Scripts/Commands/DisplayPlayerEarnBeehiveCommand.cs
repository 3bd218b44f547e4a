/*
 * Adds Amount beehives to a player through GameInfoManager. Unlike the commands that resolve at
 * once, this one resolves only when the beehive promise completes, so later commands wait for it.
 * Exceptions thrown synchronously turn into a rejected promise.
 */
using garvoVo.Logic.CXG.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerEarnBeehiveCommand : ICommand
    {
        private Guid PlayerId { get; set; }
        private int Amount { get; set; }

        public DisplayPlayerEarnBeehiveCommand(Guid playerId, int amount)
        {
            PlayerId = playerId;
            Amount = amount;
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
            GameInfoManager.Instance.AddBeehiveToPlayer(PlayerId, Amount).Done(() =>
            {
                def.Resolve();
            });
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}
