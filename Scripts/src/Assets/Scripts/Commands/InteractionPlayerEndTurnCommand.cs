/*
 * Ends the turn of an AI-controlled player by running the AI's end-turn decision on a thread-pool
 * worker; for human or remote players it resolves at once and does nothing. The returned promise
 * only tracks the dispatch: it rejects on a synchronous exception and resolves straight after
 * queuing the work, while the AI's result goes through MessageManager.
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
    public class InteractionPlayerEndTurnCommand : ICommand
	{
		private Guid PlayerId { get; set; }

		public InteractionPlayerEndTurnCommand(Guid playerId)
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
			if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
			{
				// The player's index in PlayerGuidsSorted selects both the AI instance and the
				// PlayerInfos entry whose animation starts.
				var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
				MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
				
				ThreadPool.QueueUserWorkItem(o => 
				{
					try
					{
						AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.PlayerEndTurn(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId, true);
					}
					catch (Exception ex)
					{
						// Worker exceptions cannot reach the promise, which is already resolved,
						// so they are only logged.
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
