using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat of the open online game: its lines in order, shown in the chat text. A line arriving
/// while the chat is hidden lights the unread marker until the chat is opened.
/// </summary>
public class GameChatManager : zfMonoBehaviourSingleton<GameChatManager>
{
    public class ChatLine
    {
        public string Message;
        public int PlayerIndex;
        public string Name;
    }

    public Text ChatText;
    public GameObject UnreadMarker;

    public List<ChatLine> Lines = new List<ChatLine>();

    public Guid GameId { get; private set; }
    public string OwnName { get; private set; }
    public int OwnPlayerIndex { get; private set; }
    public Guid LocalPlayer { get; private set; }
    public bool CanWrite { get; private set; }
    public bool Shown { get; set; }

    public void Setup(string name, Guid gameId, int playerIndex, bool canWrite, Guid localPlayer)
    {
        OwnName = name;
        GameId = gameId;
        OwnPlayerIndex = playerIndex;
        CanWrite = canWrite;
        LocalPlayer = localPlayer;
    }

    public void Clear()
    {
        Lines.Clear();
        ChatText.text = string.Empty;
        HideAnims();
    }

    public void AddChat(string message, int playerIndex, string name, bool addHighlightAnimation = true)
    {
        Lines.Add(new ChatLine { Message = message, PlayerIndex = playerIndex, Name = name });
        ChatText.text += name + ": " + message + "\n";
        if (addHighlightAnimation && !Shown)
            UnreadMarker.SetActive(true);
    }

    public void HideAnims()
    {
        UnreadMarker.SetActive(false);
    }
}
