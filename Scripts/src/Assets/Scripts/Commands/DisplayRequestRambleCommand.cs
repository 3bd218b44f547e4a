/*
 * Shows a ramble from a stored request, using only the player's id. It stops that player's AI
 * animation, then calls GameLogicController.RequestRamble on the current game data with the
 * MessageManager and a true flag. The promise comes back already resolved.
 */
using System;
using garvoVo.Logic.CXG.Model;
using Promises;
using garvoVo.Logic.CXG.Controller;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestRambleCommand : ICommand
    {
        public DisplayRequestRambleCommand(Guid playerId)
        {
            this.playerId = playerId;
        }
        /// <summary>
        /// The id is private and set only by the constructor.
        /// </summary>
        private Guid playerId { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            // The seat index from PlayerGuidsSorted picks which panel's animation stops.
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.PlayerInfos[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(playerId)].StopAIAnimation();

            GameLogicController.RequestRamble(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data, playerId, zfMonoBehaviourSingleton<MessageManager>.Instance, true);
            def.Resolve();
            return def;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
