using System;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using Promises;

namespace Assets.Scripts.Commands.Requests
{
    /// <summary>
    /// Fetches a game from the server and opens it in place of the one on screen; a game the
    /// server does not hold fails the command, so the queues go on.
    /// </summary>
    public abstract class RequestChangeGameCommandBase : ICommand
    {
        protected Guid gameId;

        protected RequestChangeGameCommandBase(Guid gameid)
        {
            gameId = gameid;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            MessageManager.GameHub.Game(new GameSignal { GameId = gameId }).Done(reply =>
            {
                try
                {
                    AdditionalGameSetupStep(reply.Game);
                    MenuScreenManager.Instance.ReloadGame(reply.Game);
                    def.Resolve();
                }
                catch (Exception ex)
                {
                    def.Reject(ex);
                }
            }).Fail(() => def.Reject(new Exception("The server does not hold game " + gameId)));
            return def.Promise();
        }

        protected abstract void AdditionalGameSetupStep(IBaseGameBase game);

        public string MessageAsString()
        {
            return "Change game " + gameId;
        }
    }
}
