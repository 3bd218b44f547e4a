/*
 * Carries every value that describes placing one flower tile: the piece, its orientation and flip,
 * the start coordinate, the target flowerbed and a nursery coordinate. ReloadMessageManager passes
 * all of these to GameLogicController.RequestPlaceFlowerTile. Like the other request messages, it
 * sets MessageType in both constructors and leaves GameId and MessageID for the caller to set.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestPlaceFlowerTileMessage : garvoVoMessageBase
    {
        public RequestPlaceFlowerTileMessage ()
        {
            MessageType = typeof(RequestPlaceFlowerTileMessage).ToString();
        }

        /// <summary>
        /// Each argument is copied straight into the matching property without any checks. The
        /// manager then reads these properties by name, so changing the parameter order here does
        /// not change what reaches the controller.
        /// </summary>
        public RequestPlaceFlowerTileMessage (Guid playerId,
                                    int pieceId,
                                    int orientation,
                                    bool flipped,
                                    Coordinate startCoordinate,
                                    int flowerbedIndex,
                                    Coordinate nurseryCoordinate)
        {
            MessageType = typeof(RequestPlaceFlowerTileMessage).ToString();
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
        /// <summary>
        /// This second coordinate is separate from StartCoordinate and is passed to the controller
        /// as the last field of the request.
        /// </summary>
        public Coordinate NurseryCoordinate { get; set; }

        public override sealed String MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }


        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
