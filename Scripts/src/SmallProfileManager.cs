using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small profile card of a player: picture, name, what kind of seat it is and the friend
/// buttons that apply.
/// </summary>
public class SmallProfileManager : zfMonoBehaviourSingleton<SmallProfileManager>
{
    public Text NameText;
    public RawImage Picture;
    public GameObject AIBadge;
    public GameObject FriendButton;
    public GameObject AcceptRejectButtons;

    public Guid PlayerId { get; private set; }
    public bool IsAI { get; private set; }
    public bool IsLocal { get; private set; }
    public bool IsOwn { get; private set; }

    public void Init(bool isAI, bool isLocal, Guid id, string name, string imageUrl, bool isOwn, bool showFriendButton, bool showAcceptRejectFriend)
    {
        PlayerId = id;
        IsAI = isAI;
        IsLocal = isLocal;
        IsOwn = isOwn;
        NameText.text = name;
        AIBadge.SetActive(isAI);
        FriendButton.SetActive(showFriendButton);
        AcceptRejectButtons.SetActive(showAcceptRejectFriend);
        zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(imageUrl).Done(tuple => Picture.texture = tuple.Item2);
    }
}
