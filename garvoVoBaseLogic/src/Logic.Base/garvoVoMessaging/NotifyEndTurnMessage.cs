using System;

namespace garvoVo.Logic.Base.garvoVoMessaging
{
    /// <summary>
    /// The turn of PlayerId was ended (by the player or by the server).
    /// </summary>
    [Serializable]
    public class NotifyEndTurnMessage : garvoVoMessageBase
    {
        public NotifyEndTurnMessage()
        {
            MessageType = typeof(NotifyEndTurnMessage).ToString();
        }

        public Guid PlayerId { get; set; }

        public override String MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            return "End of turn of player " + PlayerId;
        }
    }
}
