using System;
using System.Threading;
using _GarvoVoLibs;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using Promises;
using Thread = System.Threading.Thread;

namespace Assets.Scripts.Commands
{
	/// <summary>
	/// Every player starts with one face-up flower pot (shorthand: '<Place Flowerpot>') which he can place on at most one of his flower beds. 
	/// Once a flower pot has been placed it cannot be moved.
	/// </summary>
	public class InteractionPlaceFlowerpotCommand : ICommand
	{
		private Guid PlayerId { get; set; }

		public InteractionPlaceFlowerpotCommand(Guid playerId)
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
			// Refreshed before branching, so the HUD updates for AI and human players alike.
			MainGameScreenManager.Instance.UpdateHUDInfos(false);
			
			if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
			{
				// Captured before queuing, so the worker does not look the index up again.
				var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
				MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
				
				ThreadPool.QueueUserWorkItem(o => 
				{
					try
					{
						AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.PlaceFlowerpot(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId);
					}
					catch (Exception ex)
					{
						// The promise has already resolved, so this failure is logged only.
						Db.LogException( ex.Message, ex );
					}	
				});
				def.Resolve();
			}
			else
			{
				// As in the cat command, only a local human enters the extra pot phase.
				if (game.LocalPlayers.Contains(PlayerId))
				{
					TokenManager.Instance.ExtraPotPhase();
				}
				def.Resolve();
			}
		}

		public string MessageAsString() { return string.Empty; }
	}
}
