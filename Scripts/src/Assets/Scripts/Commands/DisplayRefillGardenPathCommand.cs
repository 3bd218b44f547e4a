/*
 * Animates a completed flowerbed and its refill with new pieces, but only when the current player
 * is not a human playing on this device; otherwise it resolves at once. Execute wraps DoExecute so
 * a synchronous exception rejects the returned promise.
 */
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using Promises;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class DisplayRefillGardenPathCommand : ICommand
    {
        public DisplayRefillGardenPathCommand(int[] newPiecesIds, int flowerbedindex)
        {
            NewPiecesIds = newPiecesIds;
            FlowerbedIndex = flowerbedindex;
        }

        private int[] NewPiecesIds { get; set; }
        private int FlowerbedIndex { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {

            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            // Animation plays if the current player is a local AI, if AlwaysAI is on and the
            // player is local, or if the player is not local. Example: a local human with AlwaysAI
            // off fails all three tests and the command resolves immediately.
            if ((gameData.IsLocal && gameData.AiPlayers.Contains(gameData.Data.CurrentPlayer)) || (AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer)) || !gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer))
            {
                // The promise resolves only when FlowerBedComplete's animation completes; if it
                // never completes, the command stays pending.
                MainGameScreenManager.Instance.FlowerBedComplete(gameData.Data.CurrentPlayer, NewPiecesIds, FlowerbedIndex, true)
                    .Done(() => { def.Resolve(); });
            }
            else
                def.Resolve();

        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
