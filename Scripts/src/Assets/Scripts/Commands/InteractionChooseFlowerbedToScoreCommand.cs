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
	/// At the end of the planting phase every player is dealt one scoring card that he has to transfer at the end of the game. 
	/// At the end of his turn, a player may take a newly dealt card. Then he decides on which flower bed to place the scoring card. This card is placed face down.
	/// The hand size limit has to be adhered to at the end of a turn (collect/discard any scoring cards).
	/// </summary>
	public class InteractionChooseFlowerbedToScoreCommand : ICommand
	{
		private Guid PlayerId { get; set; }

		public InteractionChooseFlowerbedToScoreCommand(Guid playerId)
		{
			PlayerId = playerId;
		}

		/// <summary>
		/// Any exception thrown while dispatching becomes a rejected promise, so Execute itself
		/// never throws.
		/// </summary>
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
			
			// The AI moves for an AI seat in a local game, or for any local player when AlwaysAI
			// is set. Every other player resolves with no action here.
			if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
			{
				// IndexOf returns -1 for a player missing from PlayerGuidsSorted. The PlayerInfos
				// lookup then throws, and Execute reports that as a rejection.
				var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
				MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();

				ThreadPool.QueueUserWorkItem(o => 
				{
					try
					{
						// The game data is read again on the worker thread, so the AI sees the
						// state when it runs, not when it was queued.
						AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.ChooseFlowerbedToScore(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId);
					}
					catch (Exception ex)
					{
						Db.LogException( ex.Message, ex );
					}
				});
				// Resolves without waiting for the AI, whose choice arrives later through
				// MessageManager.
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
