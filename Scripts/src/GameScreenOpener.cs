using System;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;

/// <summary>
/// Steps the start, reload and replay commands share.
/// </summary>
internal static class GameScreenOpener
{
    /// <summary>
    /// The menu gives way to the game screen, built for the open game; shown runs once the
    /// "PlayStart" transition has finished.
    /// </summary>
    public static void Open(Guid gameId, bool reloading, Action shown)
    {
        MenuScreenManager.Instance.gameObject.SetActive(false);
        MainGameScreenManager.Instance.gameObject.SetActive(true);
        MainGameScreenManager.Instance.InitGameScreen(reloading, false, gameId).Done(() =>
        {
            zfTransitionQueueManager.Instance.Play("PlayStart", shown);
        });
    }

    /// <summary>
    /// A game loaded whole becomes the open game: its seats are taken from the game, its computer
    /// seats get their players, and the game screen opens in reloading mode; shown runs once it
    /// shows.
    /// </summary>
    public static void Reopen<TGame, TPlayer, TStatistics>(TGame game, bool isLocal, Action<int> initAI, Action shown) where TGame : IBaseGameBase
    {
        var data = new GameData<TGame, TPlayer, TStatistics> { Data = game, IsLocal = isLocal };
        SeatPlayers(data);
        var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
        holder.Games[game.Id] = data;
        holder.CurrentGameGuid = game.Id;
        InitAISeats(game, data.AiPlayers, initAI);

        MainGameScreenManager.Instance.Reloading = true;
        Open(game.Id, true, () =>
        {
            MainGameScreenManager.Instance.Reloading = false;
            shown();
        });
    }

    /// <summary>
    /// Seats of a game loaded whole: in a local game the computer seats are the players marked
    /// IsAI and every other seat plays on this device; in an online game only the account's own
    /// seat does.
    /// </summary>
    public static void SeatPlayers<TGame, TPlayer, TStatistics>(GameData<TGame, TPlayer, TStatistics> data) where TGame : IBaseGameBase
    {
        data.AiPlayers.Clear();
        data.LocalPlayers.Clear();
        var players = data.Data.BasePlayersDict();
        foreach (var id in data.Data.PlayerGuidsSorted)
        {
            if (data.IsLocal)
            {
                if (players[id].IsAI)
                    data.AiPlayers.Add(id);
                else
                    data.LocalPlayers.Add(id);
            }
            else if (id == zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id)
            {
                data.LocalPlayers.Add(id);
            }
        }
    }

    /// <summary>
    /// A computer seat named "Beatrix (AI)" gets the AI level of Beatrix in AINames back before its
    /// player is set up.
    /// </summary>
    private static void InitAISeats(IBaseGameBase game, List<Guid> aiPlayers, Action<int> initAI)
    {
        var players = game.BasePlayersDict();
        foreach (var id in aiPlayers)
        {
            int seat = game.PlayerGuidsSorted.IndexOf(id);
            int level = Array.IndexOf(ParameterHolder.Instance.AINames, ParameterHolder.TrimAIName(players[id].Name));
            if (level >= 0)
                AIHolder.Instance.SelectedAIIndex[seat] = level;
            initAI(seat);
        }
    }
}
