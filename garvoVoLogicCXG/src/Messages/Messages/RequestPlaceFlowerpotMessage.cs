/*
 * Carries a player's request to place a flowerpot at a coordinate in a given flowerbed.
 * ReloadMessageManager routes it to RequestPlaceFlowerpot. The payload has the same shape as
 * RequestPlaceCatMessage, and only the runtime type decides which handler runs.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestPlaceFlowerpotMessage : garvoVoMessageBase
    {
        public RequestPlaceFlowerpotMessage()
        {
            MessageType = typeof(RequestPlaceFlowerpotMessage).ToString();
        }

        public RequestPlaceFlowerpotMessage(Guid playerId,
                                    Coordinate coordinate,
                                    int flowerbedIndex)
        {
            MessageType = typeof(RequestPlaceFlowerpotMessage).ToString();
            PlayerId = playerId;
            Coordinate = coordinate;
            FlowerbedIndex = flowerbedIndex;
        }

        public Guid PlayerId { get; set; }
        public Coordinate Coordinate { get; set; }
        public int FlowerbedIndex { get; set; }

        /// <summary>
        /// The type name stored in MessageType is the only field that tells this message apart from
        /// the cat message, which carries the same data.
        /// </summary>
        public override sealed String MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }


        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
