using System;
using Assets._GarvoVoSharedScripts.MessageManagerNamespace;
using Assets.Scripts.Commands;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.Base.garvoVoMessaging;
using Promises;

/// <summary>
/// Opens a game from its record: a fresh game is built from the additional data it was created
/// with, every recorded message is replayed onto it, and the rebuilt game becomes the open game.
/// A finished game shows its end screen; otherwise the current turn resumes. A loading block shown
/// while the game was fetched is lifted once the game is on screen.
/// </summary>
public abstract class DisplayReloadGameV2CommandBase<TGame, TPlayer, TStatistics> : ICommand where TGame : IBaseGameBase
{
    private readonly TGame recorded;
    private readonly bool isLocal;
    protected TGame game;

    protected ReloadMessageManagerBase<TGame> ReloadMessageManager { get; set; }

    protected DisplayReloadGameV2CommandBase(TGame game, bool isLocal)
    {
        recorded = game;
        this.isLocal = isLocal;
    }

    public Promise<Exception> Execute()
    {
        var def = new Deferred<Exception>();
        try
        {
            game = CreateGameFromAdditionalData(recorded);
            StartGame(game);
            foreach (var step in recorded.GetAllTurnSteps())
            {
                foreach (garvoVoMessageBase action in step.Actions)
                    HandleReloadMessageManagerMessage(action);
            }
            game.NetworkGameInfos = recorded.NetworkGameInfos;
            game.TurnSteps = recorded.TurnSteps;

            GameScreenOpener.Reopen<TGame, TPlayer, TStatistics>(game, isLocal, InitAI, () =>
            {
                if (LoadingBlockerManager.Instance != null)
                    LoadingBlockerManager.Instance.HideBlock();
                AdditionalSetup();
                AdditionalStartGameAnimations().Done(() =>
                {
                    if (game.MetaGameInfos.GameEnded)
                        DisplayEndGame();
                    else
                        DisplayReloadedGame();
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

    protected abstract TGame CreateGameFromAdditionalData(TGame game);

    protected abstract void StartGame(TGame game);

    protected abstract void HandleReloadMessageManagerMessage(garvoVoMessageBase action);

    protected abstract void InitAI(int index);

    protected abstract void AdditionalSetup();

    protected abstract Promise AdditionalStartGameAnimations();

    protected abstract void DisplayReloadedGame();

    protected abstract void DisplayEndGame();

    public string MessageAsString()
    {
        return "Reload game " + recorded.Id;
    }
}
