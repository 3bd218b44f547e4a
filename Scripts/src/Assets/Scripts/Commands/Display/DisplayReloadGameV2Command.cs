/*
 * Fills in the hooks of the generic reload base for this game's Game, Player and Statistics types.
 * It rebuilds a fresh game from the stored additional data, starts it with a dummy message
 * manager, and feeds saved messages to one lazily created ReloadMessageManager bound to the game.
 * It also sets up the start animations, the AI seats and the end-game display. To show the
 * reloaded game, ResumeTurn reads the restored round state and prompts the matching interaction.
 * An ended game goes to the end phase, no pending action leads to planting, and a pending
 * scoring-cube retraction leads to the retract interactions. Any other pending action type throws.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using Promises;
using System;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayReloadGameV2Command : DisplayReloadGameV2CommandBase<Game, Player, Statistics>
    {
         /// <summary>
         /// The game arrives as object and is cast to Game in the base call, so any other type
         /// throws before the base constructor runs.
         /// </summary>
         public DisplayReloadGameV2Command(object game, bool isLocal)
            : base((Game)game, isLocal)
        {

        }
         protected override void HandleReloadMessageManagerMessage(garvoVoMessageBase action)
         {
             // The manager is created on the first message only and reused for every later one, so
             // all handled messages reach the same instance tied to this game.
             if (ReloadMessageManager == null)
                 ReloadMessageManager = new ReloadMessageManager(true) { Game = game };
             ReloadMessageManager.HandleMessage(action);
         }

         protected override Game CreateGameFromAdditionalData(Game game)
         {
             // The cast requires the stored additional data to be CXGAdditionalData; its game
             // type, id, turn time, sorted players, timeout mode and random seed are passed
             // unchanged to CreateNewGame.
             var additionaldata = (CXGAdditionalData)game.NetworkGameInfos.AdditionalGameData;
             return GameLogicController.CreateNewGame(additionaldata.GameType, additionaldata.GameId, additionaldata.TurnTimeInMinutes, additionaldata.SortedPlayerNamePairs, additionaldata.CustomGameTimeoutMode, additionaldata.RandomSeed);
         }

         protected override void StartGame(Game game)
         {
             // A new controller starts the game with CXGDummyMessageManager instead of
             // MessageManager.Instance, so messages raised by this start call do not reach the
             // shared display manager.
             new GameLogicController().StartGame(game, new CXGDummyMessageManager());
         }

         protected override void AdditionalSetup()
         {
             ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
         }

         protected override Promises.Promise AdditionalStartGameAnimations()
         {
             // The top panel switches to the in-game state first; the returned promise is the HUD
             // update's, so callers wait on that animation.
             TopPanelManager.Instance.ChangeState(GameState.InGame);
             return MainGameScreenManager.Instance.UpdateHUDInfos(true);
         }

         protected override void InitAI(int index)
         {
             // Sets up the AI for the given seat against this command's game, always passing true
             // as the third argument.
             AIHolder.Instance.InitAI(index, game, true);

         }

         protected override void DisplayReloadedGame()
         {
             // Delegates to ResumeTurn, which the whole-game reload also uses, so both paths pick
             // the next interaction the same way.
             ResumeTurn(game);
         }

         /// <summary>
         /// Also resumes a game saved whole (DisplayReloadGameCommandBase).
         /// </summary>
         internal static void ResumeTurn(Game game)
         {
             // An ended game goes straight to EndPhase and returns without offering any
             // interaction.
             if (game.MetaGameInfos.GameEnded)
             {
                 GameLogicController.EndPhase(game, MessageManager.Instance);
                 return;
             }
             // With no action left to complete, the current player is prompted for the planting
             // phase.
             if (game.RoundDescription.ActionToComplete == null)
             {
                 MessageManager.Instance.InteractionPlantingPhase(game.CurrentPlayer);
             }
             else if (game.RoundDescription.ActionToComplete.Type == ActionType.RetractScoringCube)
             {
                 // DoInOne is reset to false before either retract interaction is shown.
                 InteractionRetractScoringCubeCommand.DoInOne = false;
                 var action = (RetractScoringCubeAction)game.RoundDescription.ActionToComplete;
                 // With more than one allowed score track, the player first chooses a track; with
                 // one or none, the retraction is shown directly using the saved action's
                 // flowerpot flag and amount.
                 if (game.Players[game.CurrentPlayer].ListOfAllowedScoreTracksToRetract().Count > 1)
                 {
                     MessageManager.Instance.InteractionTrackToRetract(game.CurrentPlayer);
                 }
                 else
                     MessageManager.Instance.InteractionRetractScoringCube(game.CurrentPlayer, action.Flowerpot, action.Amount);
             }
             else
                 throw new Exception("Dont know what to do with action: " + game.RoundDescription.ActionToComplete.Type);

         }

         protected override void DisplayEndGame()
         {
             // Shows the game-over screen and then starts the "Exit" transition on the main
             // screen's menu tweener.
             GameOverScreen.Instance.GameOver();
             MainGameScreenManager.Instance.MenuTweener.StartTransition("Exit");
         }
    }
}
