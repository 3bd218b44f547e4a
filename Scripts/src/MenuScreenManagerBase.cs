using System;
using System.Collections.Generic;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.Commands;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.CXG.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu: its panels, the start of a local game, and the running-games list, which holds the
/// online games and the local games saved in the games folder.
/// </summary>
public abstract class MenuScreenManagerBase<TGame, TPlayer, TStatistics> : MenuScreenManager where TGame : IBaseGameBase
{
    public GameObject MainPanel;
    public GameObject PlayPanel;
    public GameObject RunningPanel;

    /// <summary>
    /// Row of the running-games list: a button that opens the game and one RunningGamePlayer per
    /// seat (four).
    /// </summary>
    public GameObject RunningGameRowPrefab;
    public Transform RunningGamesContainer;

    /// <summary>
    /// Seats of a local game: the human seats come first, then the computer seats, each playing at
    /// the level AIHolder.SelectedAIIndex holds for its seat.
    /// </summary>
    public int LocalHumanSeats = 1;
    public int LocalComputerSeats = 1;
    public int LocalTurnTimeInMinutes = 60;

    private const string GamesFolder = "/games";

    protected virtual void Start()
    {
        AdditionalSetup();
    }

    public override void PlayClicked()
    {
        ShowPanel(PlayPanel);
    }

    /// <summary>
    /// Restores the menu after a game; with showMain false the caller opens another panel.
    /// </summary>
    public void FullyLoaded(bool showMain)
    {
        gameObject.SetActive(true);
        AdditionalSetup();
        if (showMain)
            ShowPanel(MainPanel);
    }

    /// <summary>
    /// Starts a local game against the computer with the seats set above.
    /// </summary>
    public void LocalGameClicked()
    {
        var players = new List<PlayerIdNamePic>();
        var humans = new List<Guid>();
        var computers = new List<Guid>();
        string profileName = PlayerPrefs.GetString("ProfileName");
        if (profileName == string.Empty)
            profileName = ScriptLocalization.Get("Local Player");
        string standardImage = garvoVoIdentityManager.Instance.GamePrefix + "_STD";
        for (int seat = 0; seat < LocalHumanSeats + LocalComputerSeats; seat++)
        {
            var player = new PlayerIdNamePic { Id = Guid.NewGuid() };
            if (seat < LocalHumanSeats)
            {
                player.Name = seat == 0 ? profileName : ScriptLocalization.Get("Local Player") + " " + (seat + 1);
                player.ImageUrl = seat == 0 ? PlayerPrefs.GetString("ProfileImage", standardImage) : standardImage;
                humans.Add(player.Id);
            }
            else
            {
                int level = AIHolder.Instance.SelectedAIIndex[seat];
                player.Name = ParameterHolder.Instance.AINames[level] + " (AI)";
                player.ImageUrl = "AI_" + level;
                computers.Add(player.Id);
            }
            players.Add(player);
        }

        var gameId = Guid.NewGuid();
        var additionalGameData = CreateAdditionalGameData(false);
        LocalOrCustomGameStartedAnalytics(additionalGameData, GameType.Local);
        ToGame(new DisplayStartGameCommand(true, GameType.Local, computers.ToArray(), players, humans.ToArray(), gameId, LocalTurnTimeInMinutes, additionalGameData),
            new DisplayReadyToPlayCommand(gameId));
    }

    /// <summary>
    /// Opens a game from its record (an online game, or one a notification names).
    /// </summary>
    public override void ReloadGame(object game)
    {
        GameData<TGame, TPlayer, TStatistics> data;
        bool isLocal = GameHolderBase<TGame, TPlayer, TStatistics>.Instance.Games.TryGetValue(((TGame)game).Id, out data) && data.IsLocal;
        ToGame(new Assets.Scripts.Commands.Display.DisplayReloadGameV2Command(game, isLocal));
    }

    /// <summary>
    /// Opens a local game where it was last saved.
    /// </summary>
    public void LoadLocalGame(Guid gameId)
    {
        var game = JsonHelper.Deserialize<Game>(UnifiedIO.File.ReadText(GamesFolder + "/" + gameId + ".gam"));
        ToGame(new DisplayReloadGameCommand(game, true));
    }

    public override void RunningClicked()
    {
        ShowPanel(RunningPanel);
        LoadSavedLocalGames();
        FillRunningGames();
    }

    public override void UpdateGame(Guid gameId)
    {
        if (RunningPanel != null && RunningPanel.activeSelf)
            FillRunningGames();
    }

    /// <summary>
    /// Saved local games that have not ended join the games the client holds.
    /// </summary>
    private void LoadSavedLocalGames()
    {
        UnifiedIO.Directory.Create(GamesFolder);
        var games = GameHolderBase<Game, Player, Statistics>.Instance.Games;
        foreach (var file in UnifiedIO.Directory.GetFiles(GamesFolder))
        {
            if (!file.EndsWith(".gam"))
                continue;
            var game = JsonHelper.Deserialize<Game>(UnifiedIO.File.ReadText(file));
            if (game.MetaGameInfos.GameEnded || games.ContainsKey(game.Id))
                continue;
            var data = new GameData<Game, Player, Statistics> { Data = game, IsLocal = true };
            GameScreenOpener.SeatPlayers(data);
            games[game.Id] = data;
        }
    }

    private void FillRunningGames()
    {
        foreach (Transform row in RunningGamesContainer.Cast<Transform>().ToList())
            Destroy(row.gameObject);
        foreach (var data in GameHolderBase<Game, Player, Statistics>.Instance.Games.Values.ToList())
        {
            var game = data.Data;
            if (game.MetaGameInfos.GameEnded)
                continue;
            var row = Instantiate(RunningGameRowPrefab, RunningGamesContainer);
            var seats = row.GetComponentsInChildren<RunningGamePlayer>(true);
            for (int i = 0; i < seats.Length; i++)
            {
                seats[i].gameObject.SetActive(i < game.PlayerGuidsSorted.Count);
                if (i < game.PlayerGuidsSorted.Count)
                    seats[i].SetData(game.Players[game.PlayerGuidsSorted[i]], game);
            }
            row.GetComponentInChildren<Button>(true).onClick.AddListener(() => OpenRunningGame(data));
        }
    }

    private void OpenRunningGame(GameData<Game, Player, Statistics> data)
    {
        if (data.IsLocal)
            LoadLocalGame(data.Data.Id);
        else
            MessageManager.Instance.RequestChangeGame(data.Data.Id);
    }

    /// <summary>
    /// The theme gives way to the game music, and the commands are queued once the loading screen
    /// has come up.
    /// </summary>
    private void ToGame(params ICommand[] commands)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
        MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
        zfTransitionQueueManager.Instance.Play("ToLoadingScreen", () =>
        {
            foreach (var command in commands)
                MessageManager.Instance.TryDisplay(command);
        });
    }

    private void ShowPanel(GameObject panel)
    {
        foreach (var each in new[] { MainPanel, PlayPanel, RunningPanel })
        {
            if (each != null)
                each.SetActive(each == panel);
        }
    }

    protected abstract void AdditionalSetup();

    protected abstract IAdditionalGameData CreateAdditionalGameData(bool stripped);

    protected abstract void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType);
}
