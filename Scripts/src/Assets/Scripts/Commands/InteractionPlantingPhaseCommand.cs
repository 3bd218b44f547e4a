/*
 * Starts a player's planting-phase turn on screen and, for AI-controlled seats, launches the AI on
 * a thread-pool worker. The static IsOldTurn flag, set by InteractionRetractScoringCubeCommand,
 * picks one of two paths. One path only refreshes the HUD; the other first loads the player's
 * profile picture and plays the turn animation. Both resolve the promise only after the HUD update
 * completes, then hide the four player infos, clear the flag and deactivate the end-turn button.
 */
using System;
using System.Threading;
using _GarvoVoLibs;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using Promises;
using UnityEngine;

namespace Assets.Scripts.Commands
{
	public class InteractionPlantingPhaseCommand : ICommand
	{
		/// <summary>
		/// Shared across instances; each execution reads it and resets it to false.
		/// </summary>
		public static bool IsOldTurn = false;

		private Guid PlayerId { get; set; }

		public InteractionPlantingPhaseCommand(Guid playerId)
		{
			PlayerId = playerId;
		}

		public Promise<Exception> Execute()
		{
			var def = new Deferred<Exception>();
			try
			{
				DoExecute(def);
			}
			catch (Exception exception)
			{
				def.Reject(exception);
			}
			return def.Promise();
		}

		private void DoExecute(Deferred<Exception> def)
		{
			var game = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();

			// At tutorial steps 111 or 112 a local player's turn advances the tutorial, while
			// another player's turn hides the tutorial screen.
			if (MainGameScreenManager.Instance.InTutorial && game.LocalPlayers.Contains(PlayerId) && ((MainGameScreenManager.Instance.TutorialStep == 111) || (MainGameScreenManager.Instance.TutorialStep == 112)))
			{
				MainGameScreenManager.Instance.AdvanceTutorial();
			}       
			else if (MainGameScreenManager.Instance.InTutorial && ((MainGameScreenManager.Instance.TutorialStep == 111) || (MainGameScreenManager.Instance.TutorialStep == 112)))
			{
				TutorialScreenManager.Instance.Hide();
			}

			// A resumed turn skips the profile picture and turn animation but still restarts the
			// AI for AI seats.
			if (IsOldTurn)
			{
				Db.Log( "NO NEW TURN" );
				if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
				{
					var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
					MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
					
					ThreadPool.QueueUserWorkItem(o => 
					{
						try
						{
							AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.PlantingPhase(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId, false);
						}
						catch (Exception ex)
						{
							Db.LogException( ex.Message, ex );
						}
					});
				}
				// Unlike the other interaction commands, the promise waits for the HUD refresh;
				// the hide loop and flag reset below run without waiting for it.
				MainGameScreenManager.Instance.UpdateHUDInfos(false).Done(() => def.Resolve());
				
				// Hides indices 0 to 3 whatever the number of players in the game.
				for (int i = 0; i < 4; i++)
				{
					MainGameScreenManager.Instance.PlayerInfos[i].Hide();
				}
				IsOldTurn = false;
				EndTurnButton.Instance.Deactivate();
				return;					
			}
		    
			Db.Log( "NEW TURN" );
			// Everything below waits on the picture load, so the promise stays pending until both
			// it and the HUD update finish.
			ProfilePicsRepo.Instance.GetProfilePic(game.Data.Players[PlayerId].ImageUrl).Done(delegate(zfTuple<string, Texture2D> tuple)
			{
				Db.Log( "Got Pic, Do Turn Anim" );
				GameOverlaysManager.Instance.DoTurnAnimation(game.Data.Players[PlayerId].Name, tuple.Item2);

				if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
				{
					var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
					MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
					
					ThreadPool.QueueUserWorkItem(o => 
					{
						try
						{
							AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.PlantingPhase(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId, false);
						}
						catch (Exception ex)
						{
							Db.LogException( ex.Message, ex );
						}
					});
				}

				if (game.LocalPlayers.Contains(PlayerId))
				{
					MiceAnimator.Instance.AddSixMiceDelayed();
				}
				Db.Log( "Update that "+IsOldTurn );
				// IsOldTurn is read when this callback runs, not when DoExecute started, so a
				// change made in between is seen here.
				MainGameScreenManager.Instance.UpdateHUDInfos(!IsOldTurn).Done(() => def.Resolve());
				for (int i = 0; i < 4; i++)
				{
					MainGameScreenManager.Instance.PlayerInfos[i].Hide();
				}
				IsOldTurn = false;
				EndTurnButton.Instance.Deactivate();
			});
		}

		public string MessageAsString() { return string.Empty; }
	}

}
