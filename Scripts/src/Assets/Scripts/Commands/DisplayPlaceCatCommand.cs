/*
 * Shows a cat token being placed on a flowerbed. For a move by an AI, an always-AI local seat or a
 * remote player, it plays the cat sound and animates the token, then refreshes the HUD, and
 * resolves only after both finish. For a local human's own placement it refreshes the HUD, may
 * enable the end-turn button, and resolves at once.
 */
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayPlaceCatCommand: ICommand
    {
        private Guid PlayerId { get; set; }
        private Coordinate Coordinate { get; set; }
        private int FlowerbedIndex { get; set; }

        public DisplayPlaceCatCommand(Guid playerId, Coordinate coordinate, int flowerbedIndex) {
            PlayerId = playerId;
            Coordinate = coordinate;
            FlowerbedIndex = flowerbedIndex;
        }

        public Promises.Promise<Exception> Execute() {
            var def = new Promises.Deferred<Exception>();
            try {
                DoExecute(def);
            } catch(Exception ex) {
                def.Reject(ex);
            }
            return def.Promise();
        }

        private void DoExecute(Promises.Deferred<Exception> def) {
            var gameData = GameHolder.Instance.GetCurrentGameData();
            // Same seat test as the other display commands: an AI seat in a local game, any local
            // seat under AlwaysAI, or a seat that is not local.
            if(gameData.IsLocal && gameData.AiPlayers.Contains(PlayerId) || AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(PlayerId) || !gameData.LocalPlayers.Contains(PlayerId))
            {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("Cat");
                // The first argument true selects the cat token. Resolving inside the nested Done
                // makes the next command wait for both the token animation and the HUD update.
                MainGameScreenManager.Instance.FlowerBeds[FlowerbedIndex].AddToken(true, Coordinate).Done(() => {
                    MainGameScreenManager.Instance.UpdateHUDInfos(false).Done(() =>
                    {
                        def.Resolve();
                    });
                });

                Db.Log("Place AI Cat " + gameData.Data.Placed.ToString());

                // This runs right after the animation is started, not after it ends. While Placed
                // is false, it sets the static IsOldTurn flag on InteractionPlantingPhaseCommand.
                if (!gameData.Data.Placed)
                    InteractionPlantingPhaseCommand.IsOldTurn = true;
            }
            else
            {
                MainGameScreenManager.Instance.UpdateHUDInfos(false);
                // Reads the current player's cat count, not PlayerId's. For example, once Placed
                // is true, a count of 2 or fewer enables End Turn and 3 does not.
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
