/*
 * Hands the optional step of a turn to the AI when the given player is AI-controlled, and
 * otherwise does nothing. Execute wraps DoExecute in a promise that rejects on a synchronous
 * exception. The AI decision itself runs on a thread-pool worker and reports back through
 * MessageManager, so the promise resolves without waiting for it.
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

namespace Assets.Scripts.Commands
{
	public class InteractionOptionalCommand : ICommand
	{
		private Guid PlayerId { get; set; }

		public InteractionOptionalCommand(Guid playerId)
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
			// AI control applies to AI seats in a local game, or to every local seat when AlwaysAI
			// is set.
			if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
			{
				var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
				MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
				
				// The worker rereads the current game data when it runs and logs any exception,
				// since nothing else observes this thread.
				ThreadPool.QueueUserWorkItem(o => 
				{
					try
					{
						AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.Optional(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId);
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
				def.Resolve();
			}
		}

		public string MessageAsString() { return string.Empty; }
	}
}
