/*
 * Supplies the game-specific steps of the generic ready-to-play flow. It hides the menu's extra
 * backgrounds when present, starts the game through GameControllerBridge with the shared
 * MessageManager, sets the first turn deadline from server time, and refreshes the HUD as the
 * start animation.
 */
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;
using UnityEngine;

public class DisplayReadyToPlayCommand : DisplayReadyToPlayCommandBase
{
    public DisplayReadyToPlayCommand(Guid gameid)
        : base(gameid)
    {

    }

    protected override Promise StartGameAnimation()
    {
       return MainGameScreenManager.Instance.UpdateHUDInfos(false);
    }

    protected override void AdditionalSetup()
    {
        // Hiding is skipped when no additional backgrounds object is assigned.
        if (((MenuManager)MenuManager.Instance).AdditionalBackgrounds != null)
            ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
    }

    protected override Promise StartGame()
    {
        Deferred def = new Deferred();
        GameControllerBridge.StartGame(GameHolder.Instance.Games[gameId].Data, MessageManager.Instance);
        // Set after StartGame returns, from server time rather than the local clock: a server time
        // T and TimeForTurn d give a due time of T + d.
        GameHolder.Instance.Games[gameId].Data.MetaGameInfos.NextTurnDueTime = ServerTimeHolder.Instance.Time + GameHolder.Instance.Games[gameId].Data.MetaGameInfos.TimeForTurn;
        def.Resolve();
        return def.Promise();
    }
   
}
