/*
 * Builds a local replay of a recorded game for the generic replay command. CreateGameData starts a
 * new test game from the recorded player order, names, pictures, game id and random seed. The game
 * has no AI or local players and carries the recorded version. It then appends an AI-takeover
 * notification for each player to the last recorded turn step. The start animation shows the
 * replay manager and refreshes the HUD.
 */
using Promises;
using System;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Controller;
using System.Collections.Generic;

/// <summary>
/// Display replay command.
/// </summary>
public class DisplayReplayGameCommand : DisplayReplayGameCommandBase<Game, Player, Statistics>
{
    public DisplayReplayGameCommand(GameReplayData data)
        : base(data)
    {
    }

    protected override Promise AdditionalStartGameAnimations()
    {
        ReplayManager.Instance.gameObject.SetActive(true);
        return MainGameScreenManager.Instance.UpdateHUDInfos(false);
    }

    protected override GameData<Game, Player, Statistics> CreateGameData()
    {
        List<PlayerIdNamePic> sorted = new List<PlayerIdNamePic>();
        // The recorded player order fixes the seating; each id is looked up in PlayerDict for its
        // name and picture.
        foreach (Guid id in data.PlayerOrder)
        {
            sorted.Add(new PlayerIdNamePic { Id = id, ImageUrl = data.PlayerDict[id].ProfilePic, Name=data.PlayerDict[id].Name });
        }
        GameData<garvoVo.Logic.CXG.Model.Game, garvoVo.Logic.CXG.Model.Player, garvoVo.Logic.CXG.Model.Statistics> gameData = new GameData<garvoVo.Logic.CXG.Model.Game, garvoVo.Logic.CXG.Model.Player, garvoVo.Logic.CXG.Model.Statistics>()
        {
            Data = GameLogicController.CreateNewGame(GameType.TEST, data.GameId, 30, sorted, CustomGameTimeoutMode.Disabled, ((CXGAdditionalData)data.AdditionalGameData).RandomSeed),
            IsLocal = true,
            AiPlayers = new List<Guid>(),
            LocalPlayers = new List<Guid>()
        };
        // Replaces the network info from CreateNewGame with one holding only the recorded version.
        gameData.Data.NetworkGameInfos = new NetworkGameInfos { Version = data.Version };

        foreach (Guid id in data.PlayerOrder)
        {
            // Changes the shared replay data: each call appends one message per player to the last
            // turn step, so a second call adds them again, and an empty TurnSteps list makes the
            // index -1.
            data.TurnSteps[data.TurnSteps.Count - 1].Actions.Add(new garvoVo.Logic.Base.garvoVoMessaging.NotifyAiTakeOverMessage { GameId = data.GameId, GamePrefix = "cxg", PlayerId = id });
        }
        return gameData;
    }
}
