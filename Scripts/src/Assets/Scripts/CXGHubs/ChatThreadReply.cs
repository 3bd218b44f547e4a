using System;
using System.Collections.Generic;

namespace Assets.Scripts.CXGHubs
{
    /// <summary>
    /// The server's answer to a request for a game's chat.
    /// </summary>
    public class ChatThreadReply
    {
        public ChatThread ChatThread { get; set; }
    }

    public class ChatThread
    {
        public List<ChatMessage> ChatMessages { get; set; } = new List<ChatMessage>();
    }

    public class ChatMessage
    {
        public Guid Sender { get; set; }
        public string Message { get; set; }
    }
}
