/*
 * Carries a player's request to place a cat at a coordinate in a given flowerbed.
 * ReloadMessageManager routes it to RequestPlaceCat. Both constructors set MessageType to the full
 * type name, while GameId and MessageID keep their defaults until assigned.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestPlaceCatMessage : garvoVoMessageBase
    {
        public RequestPlaceCatMessage()
        {
            MessageType = typeof(RequestPlaceCatMessage).ToString();
        }

        /// <summary>
        /// The three values are stored as given; the coordinate and index are checked only later,
        /// if at all, by the controller.
        /// </summary>
        public RequestPlaceCatMessage(Guid playerId,
                                    Coordinate coordinate,
                                    int flowerbedIndex)
        {
            MessageType = typeof(RequestPlaceCatMessage).ToString();
            PlayerId = playerId;
            Coordinate = coordinate;
            FlowerbedIndex = flowerbedIndex;
        }

        public Guid PlayerId { get; set; }
        public Coordinate Coordinate { get; set; }
        public int FlowerbedIndex { get; set; }

        public override sealed String MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }


        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
