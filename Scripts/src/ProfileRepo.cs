using System;
using System.Collections.Generic;
using Assets._GarvoVoLibs.Net;
using garvoVo.BaseLogic.Profile;
using Promises;

/// <summary>
/// Profiles as the server knows them: a user's friends, keyed by friend id.
/// </summary>
public class ProfileRepo : zfMonoBehaviourSingleton<ProfileRepo>
{
    public Promise<Dictionary<Guid, FriendInfo>> Friends(Guid userId)
    {
        return Net.Social.Friends(userId);
    }
}
