/*
 * Starts a game's first turn as one queued command, in a fixed order: subclass setup, then
 * StartGame, and only when that promise is done, StartGameAnimation. The command resolves after
 * the animation's promise is done, so the queues stay held until then.
 */
using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// All seats are ready: the game's first turn is started and the game screen shows it.
    /// </summary>
    public abstract class DisplayReadyToPlayCommandBase : ICommand
    {
        protected Guid gameId;

        protected DisplayReadyToPlayCommandBase(Guid gameid)
        {
            gameId = gameid;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                AdditionalSetup();
                StartGame().Done(() => StartGameAnimation().Done(() => def.Resolve()));
            }
            catch (Exception ex)
            {
                // Only an exception thrown by setup or by the StartGame call itself lands here.
                def.Reject(ex);
            }
            return def.Promise();
        }

        protected abstract void AdditionalSetup();

        protected abstract Promise StartGame();

        protected abstract Promise StartGameAnimation();

        public string MessageAsString()
        {
            return "Ready to play " + gameId;
        }
    }
}
