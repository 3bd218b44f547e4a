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
    /// When a player has reordered his own garden path simulate drawing cards back to the player's hand size.	
    /// If there are not enough cards in the set aside Garden Path pile, the player reorders his garden path and returns as many cards to the pile as he has drawn.
    /// </summary>
    public class InteractionRefillGardenPathCommand : ICommand
	{
		private Guid PlayerId { get; set; }
		private int[] PieceIds { get; set; }
		private int FlowerbedIndex { get; set; }

		public InteractionRefillGardenPathCommand(Guid playerId, int[] pieceIds, int flowerbedindex)
		{
			PlayerId = playerId;
			PieceIds = pieceIds;
			FlowerbedIndex = flowerbedindex;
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
			// Step 202 advances whichever player this prompt is for.
			if (MainGameScreenManager.Instance.InTutorial && (MainGameScreenManager.Instance.TutorialStep == 202))
			{
				MainGameScreenManager.Instance.AdvanceTutorial();
			}         
						
			if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || (AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId)))
			{
				var playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
				MainGameScreenManager.Instance.PlayerInfos[game.Data.PlayerGuidsSorted.IndexOf(PlayerId)].StartAIAnimation();
				
				ThreadPool.QueueUserWorkItem(o => 
				{
					try
					{
						// The AI receives only the piece ids. FlowerbedIndex is used by the
						// local-player animation alone.
						AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>.Instance.SelectedAI(playernumber).AI.RefillGardenPath(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, MessageManager.Instance, PlayerId, PieceIds);
					}
					catch (Exception ex)
					{
						Db.LogException( ex.Message, ex );
					}
				});
				def.Resolve();
			}
			else if (game.LocalPlayers.Contains(PlayerId))
			{
				// The end-turn button stays disabled until the completed-bed animation finishes
				// and the clean-up array has been sent, so the turn cannot end in between.
				EndTurnButton.Instance.Deactivate();
				MainGameScreenManager.Instance.FlowerBedComplete(PlayerId, PieceIds, FlowerbedIndex, false).Done(() =>
				{
					MessageManager.Instance.RequestCompleteIntegerArray(PlayerId, MainGameScreenManager.Instance.GetPlayerInfo(PlayerId).GetCleanUp());
					EndTurnButton.Instance.Activate();
				});
				// Resolves before the animation ends. The request and button reactivation happen
				// later, in the callback.
				def.Resolve();
			}
			else
			{
				// Remote players need nothing here.
				def.Resolve();
			}
		}
 
		public string MessageAsString() { return string.Empty; }
	}
}
