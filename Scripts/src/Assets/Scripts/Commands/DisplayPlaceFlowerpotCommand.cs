/*
 * Shows a flowerpot token being placed. Non-human or remote moves play the put-down sound and
 * animate the token on the given flowerbed, then start a HUD refresh. A local human's own
 * placement only refreshes the HUD and may enable the end-turn button. In both branches the
 * promise resolves without waiting for the HUD refresh.
 */
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class DisplayPlaceFlowerpotCommand : ICommand
    {
        private Guid PlayerId { get; set; }
        private Coordinate Coordinate { get; set; }
        private int FlowerbedIndex { get; set; }

        public DisplayPlaceFlowerpotCommand(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            PlayerId = playerId;
            Coordinate = coordinate;
            FlowerbedIndex = flowerbedIndex;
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

        private void DoExecute(Promises.Deferred<Exception> def)
        {
            var gameData = GameHolder.Instance.GetCurrentGameData();
            // The seat test is shared with the other display commands: an AI seat in a local game,
            // any local seat under AlwaysAI, or any non-local seat.
            if (gameData.IsLocal && gameData.AiPlayers.Contains(PlayerId) || AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(PlayerId) || !gameData.LocalPlayers.Contains(PlayerId))
            {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");
                // The first argument false selects the flowerpot token rather than the cat. The
                // command resolves after the token animation, not after the HUD update.
                MainGameScreenManager.Instance.FlowerBeds[FlowerbedIndex].AddToken(false, Coordinate).Done(() => {
                        MainGameScreenManager.Instance.UpdateHUDInfos(false);
                    def.Resolve();
                });
            }
            else
            {
                MainGameScreenManager.Instance.UpdateHUDInfos(false);
                // The end-turn rule is the same as for cats: Placed must be true and the current
                // player must hold at most two cats.
                if (gameData.Data.Placed && (gameData.Data.Players[gameData.Data.CurrentPlayer].Cats <= 2))
                {
                    EndTurnButton.Instance.Activate();
                }


                def.Resolve();
            }
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}
