using System;

namespace garvoVo.Logic.Base.garvoVoMessaging
{
    /// <summary>
    /// A recorded move or notice of a game; MessageType holds the concrete type's name.
    /// </summary>
    [Serializable]
    public abstract class garvoVoMessageBase
    {
        public abstract String MessageType { get; set; }
        public abstract Guid GameId { get; set; }
        public abstract Guid MessageID { get; set; }

        public abstract string MessageAsText();
    }
}
