/*
 * Carries one player's array of integers as a message that ReloadMessageManager routes to
 * RequestCompleteIntegerArray. Both constructors stamp MessageType with the full type name. GameId
 * and MessageID keep their defaults until a caller assigns them.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestCompleteIntegerArrayMessage : garvoVoMessageBase
    {
        public RequestCompleteIntegerArrayMessage()
        {
            MessageType = typeof(RequestCompleteIntegerArrayMessage).ToString();
        }

        public RequestCompleteIntegerArrayMessage(Guid playerId,
                                    int[] integerarray)
        {
            MessageType = typeof(RequestCompleteIntegerArrayMessage).ToString();
            PlayerId = playerId;
            Integerarray = integerarray;
        }

        public Guid PlayerId { get; set; }
        /// <summary>
        /// Holds the array reference exactly as passed in, so later changes to the caller's array
        /// show through here, and a null argument stays null.
        /// </summary>
        public int[] Integerarray { get; set; }

        public override sealed String MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }


        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
