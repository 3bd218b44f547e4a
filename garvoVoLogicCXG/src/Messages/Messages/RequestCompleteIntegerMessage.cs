/*
 * Carries one player's integer answer as a message that ReloadMessageManager routes to
 * RequestCompleteInteger. Both constructors set MessageType, but neither sets GameId or MessageID.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestCompleteIntegerMessage : garvoVoMessageBase
    {
        public RequestCompleteIntegerMessage()
        {
            // Type.ToString yields the namespace-qualified name, here
            // garvoVo.Logic.CXG.Messages.Messages.RequestCompleteIntegerMessage, so the string
            // differs per class even though the same property is used by every message.
            MessageType = typeof(RequestCompleteIntegerMessage).ToString();
        }

        public RequestCompleteIntegerMessage(Guid playerId,
                                    int integer)
        {
            MessageType = typeof(RequestCompleteIntegerMessage).ToString();
            PlayerId = playerId;
            Integer = integer;
        }

        public Guid PlayerId { get; set; }
        public int Integer { get; set; }

        public override sealed String MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }


        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
