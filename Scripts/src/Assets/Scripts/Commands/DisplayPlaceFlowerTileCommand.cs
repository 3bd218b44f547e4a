/*
 * Shows a flower tile being placed on a flowerbed. For an AI, always-AI or remote move, it takes
 * the matching drag piece from the nursery, plays the put-down sound and places it at the given
 * start coordinate, orientation and flip state. The promise resolves once placement finishes. For
 * a local human's move, the tile is already on the board, so the promise waits only for the HUD
 * refresh.
 */
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using System;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class DisplayPlaceFlowerTileCommand: ICommand
    {
        private Guid PlayerId { get; set; }
        private int PieceId { get; set; }
        private int Orientation { get; set; }
        private bool Flipped { get; set; }
        private Coordinate StartCoordinate { get; set; }
        private int FlowerbedIndex { get; set; }

        public DisplayPlaceFlowerTileCommand(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex) {
            PlayerId = playerId;
            PieceId = pieceId;
            Orientation = orientation;
            Flipped = flipped;
            StartCoordinate = startCoordinate;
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
            // The seat test matches the other display commands. Only moves that a human did not
            // make on this device get animated here.
            if(gameData.IsLocal && gameData.AiPlayers.Contains(PlayerId) || AIHolder.Instance.AlwaysAI && gameData.LocalPlayers.Contains(PlayerId) || !gameData.LocalPlayers.Contains(PlayerId))
            {
                // Looks up the piece by PieceId through NurseryManager, so PieceId must name a
                // piece the nursery can supply.
                var piece = NurseryManager.Instance.GetDragPiece(PieceId);
                MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");
                // Orientation and Flipped are passed on unchanged, and StartCoordinate anchors the
                // piece within flowerbed FlowerbedIndex.
                MainGameScreenManager.Instance.FlowerBeds[FlowerbedIndex].AddPiece(piece, StartCoordinate, Orientation, Flipped).Done(() => {
                    def.Resolve();
                });
            }
            else
            {
                // Unlike the flowerpot and cat commands, this branch waits for the HUD refresh
                // promise before resolving.
                MainGameScreenManager.Instance.UpdateHUDInfos(false).Done(() => {
                    def.Resolve();
                });
            }
        }

        public string MessageAsString()
        {
            return String.Empty;
        }
    }
}
