/*
 * Plugs this game's types into the generic whole-game reload command, with no extra setup and a
 * HUD refresh as its start animation.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;
using Promises;
using UnityEngine;

public class DisplayReloadGameCommand : DisplayReloadGameCommandBase<Game, Player, Statistics>
{
    /// <summary>
    /// Casting object to Game throws for any other type.
    /// </summary>
    public DisplayReloadGameCommand(object game, bool isLocal)
        : base((Game)game, isLocal)
    {

    }

    protected override void AdditionalSetup()
    {
        
    }

    protected override Promise AdditionalStartGameAnimations()
    {
        return MainGameScreenManager.Instance.UpdateHUDInfos(false);
    }
}
