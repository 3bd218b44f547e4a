/*
 * Serializable message saying the AI took over a player's seat. The constructor sets MessageType
 * to the type's full name, garvoVo.Logic.Base.garvoVoMessaging.NotifyAiTakeOverMessage.
 * MessageAsText gives a readable line.
 */
using System;

namespace garvoVo.Logic.Base.garvoVoMessaging
{
    /// <summary>
    /// The computer player took over the seat of PlayerId.
    /// </summary>
    [Serializable]
    public class NotifyAiTakeOverMessage : garvoVoMessageBase
    {
        public NotifyAiTakeOverMessage()
        {
            MessageType = typeof(NotifyAiTakeOverMessage).ToString();
        }

        public Guid PlayerId { get; set; }
        public string GamePrefix { get; set; }

        public override String MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            // The Guid is added in its default hyphenated 36-character form, so the text ends with
            // the full id.
            return "AI takes over player " + PlayerId;
        }
    }
}
