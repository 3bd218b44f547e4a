using System;
using Assets._GarvoVoLibs.Net;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using Promises;

namespace Assets.Scripts.CXGHubs
{
    /// <summary>
    /// Client side of the game's hub: each call goes to the game server as JSON, on behalf of the
    /// signed-in account, and its promise settles with the server's answer.
    /// </summary>
    public class garvoVoGameCXGHub : IGameHubBase
    {
        private const string GamePrefix = "cxg";

        private static GameServer.Server Server
        {
            get { return GameServer.Server.Instance; }
        }

        private static Guid Account
        {
            get { return zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id; }
        }

        /// <summary>
        /// Sends the moves of the turn, in order, as one signal; fails for a game the server does
        /// not hold.
        /// </summary>
        public Promise EndTurn(EndTurnSignal signal)
        {
            var def = new Deferred();
            if (Server.GetGame(signal.GameId) == null)
                def.Reject();
            else
            {
                Server.EndTurn(Account, GamePrefix, signal.GameId, JsonHelper.Serialize(signal));
                def.Resolve();
            }
            return def.Promise();
        }

        public Promise ArchiveGame(GuidSignal signal)
        {
            Server.ArchiveGame(Account, signal.Id);
            return Resolved();
        }

        public Promise Surrender(GuidSignal signal)
        {
            Server.Surrender(Account, signal.Id);
            return Resolved();
        }

        /// <summary>
        /// Fetches the server's state of a game; fails for a game the server does not hold.
        /// </summary>
        public Promise<GameReplySignal<garvoVo.Logic.CXG.Model.Game>> Game(GameSignal signal)
        {
            var def = new Deferred<GameReplySignal<garvoVo.Logic.CXG.Model.Game>>();
            var game = Server.GetGame(signal.GameId);
            if (game == null)
                def.Reject();
            else
                def.Resolve(new GameReplySignal<garvoVo.Logic.CXG.Model.Game> { GameId = signal.GameId, Game = JsonHelper.Deserialize<garvoVo.Logic.CXG.Model.Game>(game) });
            return def.Promise();
        }

        public Promise<ChatThreadReply> RequestChatThreadForGame(GuidSignal signal)
        {
            var thread = new ChatThread();
            foreach (var line in Server.GetChatThread(signal.Id))
                thread.ChatMessages.Add(new ChatMessage { Sender = line.Key, Message = line.Value });
            var def = new Deferred<ChatThreadReply>();
            def.Resolve(new ChatThreadReply { ChatThread = thread });
            return def.Promise();
        }

        private static Promise Resolved()
        {
            var def = new Deferred();
            def.Resolve();
            return def.Promise();
        }
    }
}
