/*
 * Calls GameServer.Server.Instance directly and wraps each result in a promise that is already
 * resolved when it is returned.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.Profile;
using Promises;

namespace Assets._GarvoVoLibs.Net
{
    /// <summary>
    /// The social API of the server (friends, replays kept on the account), called for the
    /// signed-in account.
    /// </summary>
    public class SocialApi
    {
        private static Guid Account
        {
            get { return zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id; }
        }

        public Promise RemoveReplayFromAccount(RemoveReplayFromAccountSignal signal)
        {
            // The replay is removed for the signed-in account; the signal supplies only the game
            // prefix and the game id.
            GameServer.Server.Instance.RemoveReplay(Account, signal.GamePrefix, signal.GameId);
            var def = new Deferred();
            def.Resolve();
            return def.Promise();
        }

        /// <summary>
        /// Here the account is the userId argument, not the signed-in one.
        /// </summary>
        public Promise<Dictionary<Guid, FriendInfo>> Friends(Guid userId)
        {
            var friends = new Dictionary<Guid, FriendInfo>();
            // Each friend's id maps to the server's value, which is stored as AcceptedSelf; if an
            // id repeats, the last value is kept.
            foreach (var friend in GameServer.Server.Instance.GetFriends(userId))
                friends[friend.Key] = new FriendInfo { AcceptedSelf = friend.Value };
            var def = new Deferred<Dictionary<Guid, FriendInfo>>();
            def.Resolve(friends);
            return def.Promise();
        }
    }
}
