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
	/// Every player starts with one face-up cat pawn (shorthand: '<Place Cat>') which he can place on at most one of his flower bed. 
	/// Once a cat has been placed it cannot be moved. It can only stay where it was placed or be removed when its player claims victory at the end of the game.
	/// </summary>
	public class InteractionPlaceCatCommand : ICommand
	{
		private Guid PlayerId { get; set; }

		public InteractionPlaceCatCommand(Guid playerId)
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
			// The HUD is refreshed for every player before branching, whether the AI moves or not.
			MainGameScreenManager.Instance.UpdateHUDInfos(false);
			
			if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
			{
				// Captured here so the worker thread uses the seat index computed at dispatch.
				var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
				MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
				
				ThreadPool.QueueUserWorkItem(o => 
				{
					try
					{
						AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.PlaceCat(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId);
					}
					catch (Exception ex)
					{
						// The command has already resolved, so an AI failure is only logged and
						// never rejects the promise.
						Db.LogException( ex.Message, ex );
					}
				});
				def.Resolve();
			}
			else
			{
				// Only a local human enters the extra cat phase. A remote player's prompt resolves
				// with no UI.
				if (game.LocalPlayers.Contains(PlayerId))
				{
					TokenManager.Instance.ExtraCatPhase();
				}
				def.Resolve();
			}
		}

		public string MessageAsString() { return string.Empty; }
	}
}
