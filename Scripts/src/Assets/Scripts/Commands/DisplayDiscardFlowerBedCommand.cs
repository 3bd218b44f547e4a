/*
 * Runs a flowerbed discard animation as a command whose promise settles once the animation ends.
 * Execute creates a deferred and hands it to DoExecute, and an exception while starting the
 * animation rejects the promise instead.
 */
using Assets.Scripts.GameScreen;
using System;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Plays the discard animation for one of the player's flowerbeds.
    /// </summary>
    public class DisplayDiscardFlowerBedCommand : ICommand
    {
        private Guid PlayerId { get; set; }
        private int FlowerbedIndex { get; set; }

        public DisplayDiscardFlowerBedCommand(Guid playerId, int flowerbedIndex)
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
            // Resolve runs only in the Done callback, so callers waiting on Execute's promise
            // continue after the animation finishes, not when it starts.
            MainGameScreenManager.Instance.GetPlayerInfo(PlayerId).DiscardFlowerBed(FlowerbedIndex).Done(() =>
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
