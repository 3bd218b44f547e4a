/*
 * Carries only a player id for a ramble request, which ReloadMessageManager forwards to
 * RequestRamble. Both constructors set MessageType to the full type name.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestRambleMessage : garvoVoMessageBase
    {
        public RequestRambleMessage()
        {
            MessageType = typeof(RequestRambleMessage).ToString();
        }

        /// <summary>
        /// Takes no other payload, so apart from MessageType this request is identical in content
        /// to an end-turn request.
        /// </summary>
        public RequestRambleMessage(Guid playerId)
        {
            MessageType = typeof(RequestRambleMessage).ToString();
            PlayerId = playerId;
        }

        public Guid PlayerId { get; set; }

        public override sealed String MessageType { get; set; }
        public override sealed Guid GameId { get; set; }
        public override sealed Guid MessageID { get; set; }


        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }
    }
}
