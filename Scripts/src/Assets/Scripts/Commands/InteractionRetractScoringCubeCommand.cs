/*
 * Asks a player to pull back scoring cubes. AI seats get the AI's RetractScoringCube on a
 * thread-pool worker, with the flowerpot flag and amount; other seats go through the HUD. For
 * non-AI seats it marks the next planting-phase command as an old turn and refreshes the HUD.
 * Then, for a local player, it opens the retract interaction on that player's info panel and
 * resolves the promise only when the player finishes.
 */
using System;
using System.Threading;
using _GarvoVoLibs;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using Promises;
using Thread = System.Threading.Thread;
using UnityEngine;

namespace Assets.Scripts.Commands
{
	public class InteractionRetractScoringCubeCommand : ICommand
	{
		/// <summary>
		/// When set, the next non-AI execution clears it and resolves at once with no HUD refresh
		/// or interaction; AI executions leave it untouched.
		/// </summary>
		public static bool DoInOne = false;

		private Guid PlayerId { get; set; }
		private bool FlowerPot { get; set; }
		private int Amount { get; set; }
		
		public InteractionRetractScoringCubeCommand(Guid playerId, bool flowerpot, int amount)
		{
			PlayerId = playerId;
			FlowerPot = flowerpot;
			Amount = amount;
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
			
			if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
			{
				var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
				MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
				
				ThreadPool.QueueUserWorkItem(o => 
				{
					try
					{
						AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.RetractScoringCube(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId, FlowerPot, Amount);
					}
					catch (Exception ex)
					{
						Db.LogException( ex.Message, ex );
					}
				});
				def.Resolve();
			}
			else
			{
				if (DoInOne)
				{
					DoInOne = false;
					Debug.Log("!!!!! Do In One !!!!!");
					def.Resolve();
					return;
				}
				Debug.Log("!!!!! Go Retract !!!!!");

				// Makes the following InteractionPlantingPhaseCommand take its path without the
				// turn animation.
				InteractionPlantingPhaseCommand.IsOldTurn = true;
				MainGameScreenManager.Instance.UpdateHUDInfos(true).Done(() => 
				{
					if (game.LocalPlayers.Contains(PlayerId))
					{
						MainGameScreenManager.Instance.GetPlayerInfo(PlayerId)
						                     .InteractionRetractScoringCube(
							                     true,
							                     game.Data.Players[PlayerId],
							                     false
							                    )
						                     .Done(() => def.Resolve());
					}
					else
					{
						// A remote player's choice needs no local UI, so the promise resolves once
						// the HUD is updated.
						def.Resolve();
					}
				});

			}
		}

		public string MessageAsString() { return string.Empty; }
	}
}
