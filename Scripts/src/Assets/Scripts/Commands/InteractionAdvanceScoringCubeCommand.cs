/*
 * Carries out a scoring-cube advance for one player and resolves its promise when the matching
 * on-screen step finishes. During the tutorial at step 205 it first advances the tutorial. If the
 * player is driven by the AI, it starts that player's AI animation and runs the AI's
 * AdvanceScoringCube on a pool thread. A local player then gets the interactive scoring step with
 * the end-turn button disabled, while every other player gets the remote scoring display.
 */
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;
using _GarvoVoLibs;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG;
using System.Threading;

namespace Assets.Scripts.Commands
{
    public class InteractionAdvanceScoringCubeCommand : ICommand
    {
        public InteractionAdvanceScoringCubeCommand(Guid playerId, bool flowerpot, int amount)
        {
            PlayerId = playerId;
            Flowerpot = flowerpot;
            Amount = amount;
        }

        private Guid PlayerId { get; set; }
        private bool Flowerpot { get; set; }
        private int Amount { get; set; }

        /// <summary>
        /// Exceptions thrown synchronously by DoExecute reject the promise; failures inside later
        /// callbacks do not reach this catch.
        /// </summary>
        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try {
                DoExecute(def);
            } catch (Exception e) {
                def.Reject(e);
            } finally {
                
            }
            return def.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }

        private void DoExecute(global::Promises.Deferred<global::System.Exception> def)
        {
            var gameData = GameHolder._.GetCurrentGameData();
            if (MainGameScreenManager.Instance.InTutorial)
            {
                // The tutorial is advanced only at step 205; other steps pass through unchanged.
                if(MainGameScreenManager.Instance.TutorialStep == 205)
                {
                    MainGameScreenManager.Instance.AdvanceTutorial();
                }
            }
            // The AI runs when the game is local and the player is listed as an AI, or when
            // AlwaysAI is set and the player is local. In the second case the player also takes
            // the local branch below, so the AI work and the interactive step run together.
            if ((gameData.IsLocal && gameData.AiPlayers.Contains(PlayerId)) || (AIHolder._.AlwaysAI && gameData.LocalPlayers.Contains(PlayerId)))
            {
                int playernumber = gameData.Data.PlayerGuidsSorted.IndexOf(PlayerId);

                // PlayerInfos is indexed by the player's position in PlayerGuidsSorted.
                MainGameScreenManager.Instance.PlayerInfos[gameData.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();

                // The worker reads the current game when it runs, not the gameData captured
                // above. Its exceptions are only logged, and def does not wait for it.
                ThreadPool.QueueUserWorkItem((o) => {
                    try {
                        AIHolder._.SelectedAI(playernumber).AI.AdvanceScoringCube(GameHolder._.GetCurrentGameData().Data, MessageManager.Instance, PlayerId, Flowerpot, Amount);
                    }
                    catch (System.Exception ex) {
                        global::_GarvoVoLibs.Db.LogException(ex.Message, ex);
                    }
                });
            }
            if (gameData.LocalPlayers.Contains(PlayerId))
            {
                // The end-turn button is disabled before the interactive step starts, and def
                // resolves only when that step completes.
                EndTurnButton.Instance.Deactivate();
                MainGameScreenManager.Instance.PlayerInfos[gameData.Data.PlayerGuidsSorted.IndexOf(PlayerId)].InteractionAdvanceScoringCube(Flowerpot, Amount, gameData.Data.Players[PlayerId])
                    .Done(() =>
                        {
                            def.Resolve();
                        });
            }
            else
            {
                // Players who are not local get the remote scoring display, and def resolves when
                // it completes.
                MainGameScreenManager.Instance.PlayerInfos[gameData.Data.PlayerGuidsSorted.IndexOf(PlayerId)]
                    .SetupRemoteScoring(gameData.Data.Players[PlayerId])
                    .Done(() => {
                        def.Resolve();
                    });
            }
        }
    }
}
