using System;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Display;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.CXG.Model;
using Promises;

/// <summary>
/// Opens a game saved whole (a local game from the games folder) where it stopped: the game
/// becomes the open game, its computer seats get their players back, and the turn that was
/// saved resumes.
/// </summary>
public abstract class DisplayReloadGameCommandBase<TGame, TPlayer, TStatistics> : ICommand where TGame : IBaseGameBase
{
    protected TGame game;
    protected bool isLocal;

    protected DisplayReloadGameCommandBase(TGame game, bool isLocal)
    {
        this.game = game;
        this.isLocal = isLocal;
    }

    public Promise<Exception> Execute()
    {
        var def = new Deferred<Exception>();
        try
        {
            GameScreenOpener.Reopen<TGame, TPlayer, TStatistics>(game, isLocal, seat => AIHolder.Instance.InitAI(seat, (Game)(object)game, true), () =>
            {
                AdditionalSetup();
                AdditionalStartGameAnimations().Done(() =>
                {
                    DisplayReloadGameV2Command.ResumeTurn((Game)(object)game);
                    def.Resolve();
                });
            });
        }
        catch (Exception ex)
        {
            def.Reject(ex);
        }
        return def.Promise();
    }

    protected abstract void AdditionalSetup();

    protected abstract Promise AdditionalStartGameAnimations();

    public string MessageAsString()
    {
        return "Reload game " + game.Id;
    }
}
