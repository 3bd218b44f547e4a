/*
 * Signal for a flower tile placement, carrying the game id plus the same six placement values as
 * RequestPlaceFlowerTileMessage: piece, orientation, flip flag, start coordinate, flowerbed index
 * and nursery coordinate. GameId is inherited from garvoVoBaseSignal, which is parameterised with
 * this class.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Signals
{
    [Serializable()]
    public class RequestPlaceFlowerTileSignal : garvoVoBaseSignal<RequestPlaceFlowerTileSignal>
    {
        public RequestPlaceFlowerTileSignal()
        {
        }

        /// <summary>
        /// Each argument is copied straight into the property of the same name, without validation.
        /// </summary>
        public RequestPlaceFlowerTileSignal(Guid gameId,
                                      int pieceId,
                                      int orientation,
                                      bool flipped,
                                      Coordinate startCoordinate,
                                      int flowerbedIndex,
                                      Coordinate nurseryCoordinate)
        {
            GameId = gameId;
            PieceId = pieceId;
            Orientation = orientation;
            Flipped = flipped;
            StartCoordinate = startCoordinate;
            FlowerbedIndex = flowerbedIndex;
            NurseryCoordinate = nurseryCoordinate;
        }

        public int PieceId { get; set; }
        public int Orientation { get; set; }
        public bool Flipped { get; set; }
        public Coordinate StartCoordinate { get; set; }
        public int FlowerbedIndex { get; set; }
        /// <summary>
        /// The nursery coordinate is kept separate from StartCoordinate, just as in the matching
        /// message.
        /// </summary>
        public Coordinate NurseryCoordinate { get; set; }
    }
}
