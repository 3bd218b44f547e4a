/*
 * Carries a player's chosen coordinate and flowerbed index as a message that ReloadMessageManager
 * unpacks into RequestCompletePlacement. Both constructors set MessageType to the full type name.
 * GameId and MessageID are left for the caller to fill in.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestCompletePlacementMessage : garvoVoMessageBase
    {
        public RequestCompletePlacementMessage()
        {
            MessageType = typeof(RequestCompletePlacementMessage).ToString();
        }

        /// <summary>
        /// Arguments are stored unchanged and unchecked, so any flowerbed index, including a
        /// negative one, is accepted here and passed on as is.
        /// </summary>
        public RequestCompletePlacementMessage(Guid playerId,
                                    Coordinate coordinate,
                                    int flowerbedIndex)
        {
            MessageType = typeof(RequestCompletePlacementMessage).ToString();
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
