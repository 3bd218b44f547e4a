/*
 * Adds the game-specific parts to the shared start-game command. CreateGameData builds a new Game
 * through GameLogicController and wraps it in a GameData. InitAIs later reads that game back from
 * the holder by id and starts one AI per entry in its AiPlayers list.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Commands;
using garvoVo.BaseLogic.Social;

public class DisplayStartGameCommand : DisplayStartGameCommandBase<Game, Player, Statistics>
{
    public DisplayStartGameCommand(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics, Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData) : base(local, gameType, aiplayers, playerIdNamePics, localplayers, gameid, turntimeminutes, additionalGameData)
    {
        
    }

    protected override GameData<Game, Player, Statistics> CreateGameData()
    {
        var game = GameLogicController.CreateNewGame(gameType, gameId, turntimeminutes, PlayerIdNamePics, CustomGameTimeoutMode.CanBeIgnored);
        // Both player lists start empty here; the constructor's aiplayers and localplayers are not
        // copied into them by this method.
        return new GameData<Game, Player, Statistics>() { Data = game, IsLocal = local, AiPlayers = new List<Guid>(), LocalPlayers = new List<Guid>()};
    }

    protected override void InitAIs(Guid gameID)
    {
        // The game must already be registered in Games under gameID, or this lookup fails.
        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.Games[gameID];
        foreach (var guid in gameData.AiPlayers)
        {
            // Each AI is bound to its seat, found as the guid's index in PlayerGuidsSorted, and is
            // given the shared game data with a true flag.
            zfMonoBehaviourSingleton<AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>>._.InitAI(gameData.Data.PlayerGuidsSorted.IndexOf(guid), gameData.Data, true);
        }
    }
}
