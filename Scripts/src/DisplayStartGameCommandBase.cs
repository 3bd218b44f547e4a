/*
 * Registers a new game and opens its screen as one queued command. The subclass builds the data
 * and the seats are appended to it. The game is made current before InitAIs runs. The command
 * resolves only when GameScreenOpener.Open calls back, so commands queued behind it wait for the
 * screen.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Commands;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;
using Promises;

/// <summary>
/// A new game: its data goes into GameHolder as the open game, with the seats given here, its
/// computer seats get their players, and the menu gives way to the game screen. The first turn
/// starts with the ready-to-play command.
/// </summary>
public abstract class DisplayStartGameCommandBase<TGame, TPlayer, TStatistics> : ICommand where TGame : IBaseGameBase
{
    protected bool local;
    protected GameType gameType;
    protected Guid[] aiplayers;
    protected List<PlayerIdNamePic> PlayerIdNamePics;
    protected Guid[] localplayers;
    protected Guid gameId;
    protected int turntimeminutes;
    protected IAdditionalGameData additionalGameData;

    protected DisplayStartGameCommandBase(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics, Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData)
    {
        this.local = local;
        this.gameType = gameType;
        this.aiplayers = aiplayers;
        PlayerIdNamePics = playerIdNamePics;
        this.localplayers = localplayers;
        gameId = gameid;
        this.turntimeminutes = turntimeminutes;
        this.additionalGameData = additionalGameData;
    }

    public Promise<Exception> Execute()
    {
        var def = new Deferred<Exception>();
        try
        {
            var data = CreateGameData();
            // AddRange appends to whatever CreateGameData put there; a null aiplayers or
            // localplayers throws here and rejects the command.
            data.AiPlayers.AddRange(aiplayers);
            data.LocalPlayers.AddRange(localplayers);
            // NetworkGameInfos from CreateGameData are kept; only when it is null is one made,
            // carrying additionalGameData.
            if (data.Data.NetworkGameInfos == null)
                data.Data.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = additionalGameData };

            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            // Any game already held under gameId is replaced.
            holder.Games[gameId] = data;
            holder.CurrentGameGuid = gameId;
            // The previous game's console lines are dropped before this game's commands add
            // theirs.
            zfMonoBehaviourSingleton<MessageManager>.Instance.consoleMessages.Clear();
            InitAIs(gameId);

            GameScreenOpener.Open(gameId, false, () => def.Resolve());
        }
        catch (Exception ex)
        {
            def.Reject(ex);
        }
        return def.Promise();
    }

    protected abstract GameData<TGame, TPlayer, TStatistics> CreateGameData();

    protected abstract void InitAIs(Guid gameID);

    public string MessageAsString()
    {
        return "Start game " + gameId;
    }
}
