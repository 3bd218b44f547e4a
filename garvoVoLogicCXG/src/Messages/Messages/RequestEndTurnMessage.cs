/*
 * Carries only the id of the player ending a turn. ReloadMessageManager sends it to
 * RequestEndTurn, the same handler it uses for the base library's NotifyEndTurnMessage.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.CXG.Messages.Messages
{
    [Serializable()]
    public class RequestEndTurnMessage : garvoVoMessageBase
    {
        public RequestEndTurnMessage()
        {
            MessageType = typeof(RequestEndTurnMessage).ToString();
        }

        public RequestEndTurnMessage(Guid playerId)
        {
            MessageType = typeof(RequestEndTurnMessage).ToString();
            PlayerId = playerId;
        }

        /// <summary>
        /// This player id is the whole payload beyond the inherited base properties.
        /// </summary>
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
