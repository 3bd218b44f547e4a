/*
 * Shows one scoring-cube advance on the game screen. If the move came from an AI, from an
 * always-AI local seat or from a remote player, the cube on that player's info panel is animated,
 * and the promise resolves when the animation ends. If a local human made the move, the display is
 * already current: only the HUD is refreshed and the promise resolves at once.
 */
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayAdvanceScoringCubeCommand : ICommand
    {
        private Guid PlayerId { get; set; }
        private bool Flowerpot { get; set; }
        private int Index { get; set; }
        private int Amount { get; set; }

        public DisplayAdvanceScoringCubeCommand(Guid playerId, bool flowerpot, int index, int amount)
        {
            PlayerId = playerId;
            Flowerpot = flowerpot;
            Index = index;
            Amount = amount;
        }

        private void DoExecute(Promises.Deferred<Exception> def)
        {
            // During the tutorial, a cube advance counts as a tutorial step, but a flowerpot
            // advance does not.
            if(MainGameScreenManager.Instance.InTutorial && !Flowerpot)
                MainGameScreenManager.Instance.AdvanceTutorial();
            
            var gameData = GameHolder.Instance.GetCurrentGameData();
            // && binds tighter than ||. The test is true for an AI seat in a local game, for any
            // local seat while AlwaysAI is set, and for any seat that is not local.
            if (gameData.IsLocal && gameData.AiPlayers.Contains(PlayerId) || AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(PlayerId) || !gameData.LocalPlayers.Contains(PlayerId))
            {
                // Finds the player's seat among at most four sorted ids. With three players and
                // PlayerId at PlayerGuidsSorted[2], index becomes 2. The Count check stops the
                // lookup from reading past the seated players, and an id that is not found leaves
                // index at 0.
                int index = 0;
                for (var i = 0; i < 4; i++)
                {
                    if (gameData.Data.Players.Count > i && gameData.Data.PlayerGuidsSorted[i] == PlayerId)
                    {
                        index = i;
                    }
                }
                MainGameScreenManager.Instance.PlayerInfos[index].AdvanceRemoteCube(Index, Amount, Flowerpot).Done(() =>
                {
                    def.Resolve();
                });
            }
            else
            {
                // The HUD is left alone during the scoring phase.
                if(!MainGameScreenManager.Instance.GetIsScoringPhase())
                    MainGameScreenManager.Instance.UpdateHUDInfos(false);
                def.Resolve();
            }
        }

        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}
