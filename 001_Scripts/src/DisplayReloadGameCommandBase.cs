using System;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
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
            var data = new GameData<TGame, TPlayer, TStatistics> { Data = game, IsLocal = isLocal };
            GameScreenOpener.SeatPlayers(data);
            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            holder.Games[game.Id] = data;
            holder.CurrentGameGuid = game.Id;
            GameScreenOpener.InitAISeats(game, data.AiPlayers, seat => AIHolder.Instance.InitAI(seat, (Game)(object)game, true));

            MainGameScreenManager.Instance.Reloading = true;
            GameScreenOpener.Open(game.Id, true, () =>
            {
                MainGameScreenManager.Instance.Reloading = false;
                AdditonalSetup();
                AdditionalStartGameAnimations().Done(() =>
                {
                    ResumeTurn((Game)(object)game);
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

    /// <summary>
    /// A saved game stopped at the start of a turn, or at a pending retract of the last round.
    /// </summary>
    private static void ResumeTurn(Game g)
    {
        if (g.MetaGameInfos.GameEnded)
        {
            GameLogicController.EndPhase(g, MessageManager.Instance);
        }
        else if (g.RoundDescription.ActionToComplete == null)
        {
            MessageManager.Instance.InteractionPlantingPhase(g.CurrentPlayer);
        }
        else if (g.RoundDescription.ActionToComplete.Type == ActionType.RetractScoringCube)
        {
            InteractionRetractScoringCubeCommand.DoInOne = false;
            var action = (RetractScoringCubeAction)g.RoundDescription.ActionToComplete;
            if (g.Players[g.CurrentPlayer].ListOfAllowedScoreTracksToRetract().Count > 1)
                MessageManager.Instance.InteractionTrackToRetract(g.CurrentPlayer);
            else
                MessageManager.Instance.InteractionRetractScoringCube(g.CurrentPlayer, action.Flowerpot, action.Amount);
        }
        else
            throw new Exception("Dont know what to do with action: " + g.RoundDescription.ActionToComplete.Type);
    }

    protected abstract void AdditonalSetup();

    protected abstract Promise AdditionalStartGameAnimations();

    public string MessageAsString()
    {
        return "Reload game " + game.Id;
    }
}
