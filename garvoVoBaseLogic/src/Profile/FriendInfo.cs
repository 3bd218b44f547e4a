using System;

namespace garvoVo.BaseLogic.Profile
{
    [Serializable]
    public class FriendInfo
    {
        /// <summary>
        /// True once the own account has accepted the friendship.
        /// </summary>
        public bool AcceptedSelf { get; set; }
    }
}
