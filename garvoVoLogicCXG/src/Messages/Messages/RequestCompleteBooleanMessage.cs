/*
 * Carries one player's boolean answer as a message that ReloadMessageManager routes to
 * RequestCompleteBoolean. Both constructors stamp MessageType with the class's namespace-qualified
 * type name. GameId and MessageID are not set here and stay at their defaults until a caller
 * assigns them.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestCompleteBooleanMessage : garvoVoMessageBase
    {
        public RequestCompleteBooleanMessage()
        {
            MessageType = typeof(RequestCompleteBooleanMessage).ToString();
        }

        public RequestCompleteBooleanMessage(Guid playerId,
                                    bool boolean)
        {
            MessageType = typeof(RequestCompleteBooleanMessage).ToString();
            PlayerId = playerId;
            Boolean = boolean;
        }

        public Guid PlayerId { get; set; }
        public bool Boolean { get; set; }

        /// <summary>
        /// These sealed overrides give this class its own storage for the base properties and stop
        /// any subclass from overriding them again.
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
