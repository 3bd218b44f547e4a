/*
 * Shows a flower tile placement from a stored request. It first stops the acting player's AI
 * animation on the game screen, then passes the saved placement values to
 * GameLogicController.RequestPlaceFlowerTile, along with the current game data and the
 * MessageManager. The promise it returns is already resolved, so callers carry on straight away.
 * Any exception from the lookups or the request is thrown out of Execute and does not reject the
 * promise.
 */
using System;
using garvoVo.Logic.CXG.Model;
using Promises;
using garvoVo.Logic.CXG.Controller;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestPlaceFlowerTileCommand : ICommand
    {
        /// <summary>
        /// Stores the placement exactly as given. The values are only read when Execute passes them
        /// on.
        /// </summary>
        public DisplayRequestPlaceFlowerTileCommand(Guid playerId, int pieceId, int orientation, bool flipped,
            Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
        {
            PlayerId = playerId;
            PieceId = pieceId;
            Orientation = orientation;
            Flipped = flipped;
            StartCoordinate = startCoordinate;
            FlowerbedIndex = flowerbedIndex;
            NurseryCoordinate = nurseryCoordinate;
        }
        public Guid PlayerId { get; set; }
        public int PieceId { get; set; }
        public int Orientation { get; set; }
        public bool Flipped { get; set; }
        public Coordinate StartCoordinate { get; set; }
        public int FlowerbedIndex { get; set; }
        public Coordinate NurseryCoordinate { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();

            // The panel index is the player's seat in PlayerGuidsSorted. For an id not in the
            // list, IndexOf gives -1, and that value is used as the index.
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.PlayerInfos[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(PlayerId)].StopAIAnimation();

            // The current game data is fetched from the holder again here, not reused from the
            // line above.
            GameLogicController.RequestPlaceFlowerTile(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data, PlayerId, PieceId, Orientation, Flipped, StartCoordinate, FlowerbedIndex, NurseryCoordinate, zfMonoBehaviourSingleton<MessageManager>.Instance, true);

            def.Resolve();
            return def;
        }

        public string MessageAsString()
        {
            // This command gives no message text.
            return string.Empty;
        }
    }
}
