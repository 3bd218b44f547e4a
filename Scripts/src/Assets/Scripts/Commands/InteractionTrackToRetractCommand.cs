/*
 * Handles the step where a player must take back a scoring cube, by one of two paths. If the
 * player is an AI in a local game, or a local player while AlwaysAI is set, it starts that
 * player's AI animation and hands the choice to the selected AI on a thread-pool thread. The
 * promise then resolves without waiting for the AI. Otherwise it sets two static flags on other
 * command classes and refreshes the HUD. For a local player it then opens the retract interaction
 * and resolves only when that finishes. Execute wraps DoExecute so that a synchronous throw
 * rejects the promise instead of escaping.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic;
using garvoVo.Logic.CXG;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.AI;
using Promises;
using System;
using System.Threading;


namespace Assets.Scripts.Commands
{
    public class InteractionTrackToRetractCommand : ICommand
    {
        public InteractionTrackToRetractCommand(Guid playerId)
        {
            PlayerId = playerId;
        }

		private Guid PlayerId { get; set; }

		public Promise<Exception> Execute()
        {
            var d = new Deferred<Exception>();
            try
            {
                DoExecute(d);
            }
            catch (Exception ex)
            {
                d.Reject(ex);
            }
            return d.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();

            if(((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI,Game>,ICXGAI,Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId))))
            { 
                // The player's index in PlayerGuidsSorted is used both to pick the HUD panel and
                // to pick the AI slot. IndexOf gives -1 for an id that is not in the list.
                var playernumber = game.Data.PlayerGuidsSorted.IndexOf(this.PlayerId);
                MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(this.PlayerId)].StartAIAnimation();

                // Game data is read again inside the work item. Any exception from the AI is
                // logged here and never reaches the promise, because the promise is resolved
                // without waiting for this work.
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    try
                    {
                        AIHolderBase<IAIObject<ICXGAI,Game>, ICXGAI,Game>.Instance.SelectedAI(playernumber).AI.ChooseScoringTypeToRetract(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId);
                    }
                    catch (Exception ex)
                    {
                        global::_GarvoVoLibs.Db.LogException(ex.Message, ex);
                    }
                });
                
                def.Resolve();
                return;
            }
            
            InteractionRetractScoringCubeCommand.DoInOne = true;
            InteractionPlantingPhaseCommand.IsOldTurn = true;

            // The HUD refresh completes before the retract interaction opens. A player who is not
            // local gets no interaction, and the promise resolves right after the refresh.
            MainGameScreenManager.Instance.UpdateHUDInfos(true).Done(() =>
            {
                if (game.LocalPlayers.Contains(PlayerId))
                {
                    MainGameScreenManager.Instance.GetPlayerInfo(PlayerId).InteractionRetractScoringCube(true, game.Data.Players[PlayerId], true).Done(
                            () =>
                            {               
                                def.Resolve();
                            }
                        );
                }
                else
                {
                    def.Resolve();
                }
            });
        }

		public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
