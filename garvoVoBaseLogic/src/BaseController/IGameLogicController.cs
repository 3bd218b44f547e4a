/*
 * Declares how a game server drives one game's rules, generic over the game, player and statistics
 * types. Methods that reach players take a message manager constrained to IMessageManagerBase, so
 * the rules never depend on the concrete manager type.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// What a game server needs from a game's rules: create and start a game, apply client
    /// signals, end turns, run computer seats and read standings.
    /// </summary>
    public interface IGameLogicController<TGame, TPlayer, TStatistics>
    {
        TGame CreateNewGame(CustomGameDescription gameDescription);
        /// <summary>
        /// The message manager defaults to null, so a caller may start a game without one.
        /// </summary>
        void StartGame(TGame game, IMessageManagerBase messageManager = null);
        void StartGame(TGame game, IMessageManagerBase messageManager, bool dofollowup);
        IAdditionalGameData GetAdditionalGameData(TGame game);
        Dictionary<Guid, int> GetCurrentGamePosition(TGame game);
        void SetCasualAIPlayers<TMessageManager>(TGame game, List<Guid> Ais, TMessageManager mm) where TMessageManager : IMessageManagerBase;
        /// <summary>
        /// The new() constraint lets an implementation create further message managers of the
        /// caller's type.
        /// </summary>
        void RunServerAI<TMessageManager>(TGame game, TMessageManager mm, IBaseAi ai) where TMessageManager : IMessageManagerBase, new();
        IBaseAi CreateServerAI(TGame game);
        TypeSwitch CreateServerEndTurnTypeSwitch<TMessageManager>(TGame game, Guid garvoVoAccountId, TMessageManager msgman) where TMessageManager : IMessageManagerBase;
        void ServerEndTurn<TMessageManager>(TGame game, Guid playerId, TMessageManager messageManager) where TMessageManager : IMessageManagerBase;
    }
}
