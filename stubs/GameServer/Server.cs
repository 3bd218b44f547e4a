// Stand-in for the maker's online game server behind the client's hub calls (EndTurn, Game,
// Surrender, RequestChatThreadForGame, ArchiveGame), its social API (RemoveReplayFromAccount,
// friends) and its message feed to the clients. In-process: it keeps what it is sent, as the JSON
// the client sends, and answers from it; it runs no game rules.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace GameServer
{
    public class Server
    {
        public static Server Instance { get; set; } = new Server();

        private readonly Dictionary<Guid, string> games = new Dictionary<Guid, string>();
        private readonly Dictionary<Guid, List<string>> turns = new Dictionary<Guid, List<string>>();
        private readonly Dictionary<Guid, List<KeyValuePair<Guid, string>>> chats = new Dictionary<Guid, List<KeyValuePair<Guid, string>>>();
        private readonly Dictionary<Guid, HashSet<Guid>> archived = new Dictionary<Guid, HashSet<Guid>>();
        private readonly Dictionary<Guid, HashSet<string>> replays = new Dictionary<Guid, HashSet<string>>();
        private readonly Dictionary<Guid, Dictionary<Guid, bool>> friends = new Dictionary<Guid, Dictionary<Guid, bool>>();
        private readonly Dictionary<Guid, List<KeyValuePair<string, bool>>> inbox = new Dictionary<Guid, List<KeyValuePair<string, bool>>>();

        /// <summary>
        /// Stores the state of a game; Game answers with the last state stored.
        /// </summary>
        public void PutGame(Guid gameId, string game)
        {
            games[gameId] = game;
        }

        /// <summary>
        /// Null for a game the server does not hold.
        /// </summary>
        public string GetGame(Guid gameId)
        {
            string game;
            games.TryGetValue(gameId, out game);
            return game;
        }

        /// <summary>
        /// Records a turn an account ended; the game's replay is then kept on that account. The
        /// turn joins the game's recorded messages: each signal as the game's message of the same
        /// name (Message for Signal) from the account's seat, then the end of the turn.
        /// </summary>
        public void EndTurn(Guid accountId, string gamePrefix, Guid gameId, string turn)
        {
            Get(turns, gameId).Add(turn);
            Get(replays, accountId).Add(ReplayKey(gamePrefix, gameId));
            var game = JsonNode.Parse(games[gameId]);
            foreach (var signal in JsonNode.Parse(turn)["Signals"].AsArray())
            {
                var message = Message(((string)signal["$type"]).Replace("Signal", "Message"), gameId, accountId);
                foreach (var field in signal.AsObject())
                {
                    if (!message.ContainsKey(field.Key))
                        message[field.Key] = field.Value?.DeepClone();
                }
                Record(game, message);
            }
            Record(game, Message(typeof(NotifyEndTurnMessage), gameId, accountId));
            games[gameId] = game.ToJsonString();
        }

        /// <summary>
        /// An account gives up its seat: the game marks it dropped out and records the computer's
        /// takeover, which every seat is sent.
        /// </summary>
        public void Surrender(Guid accountId, Guid gameId)
        {
            var game = JsonNode.Parse(games[gameId]);
            game["Players"][accountId.ToString()]["DroppedOut"] = true;
            var takeover = Message(typeof(NotifyAiTakeOverMessage), gameId, accountId);
            Record(game, takeover);
            games[gameId] = game.ToJsonString();
            foreach (var seat in game["PlayerGuidsSorted"].AsArray())
                Post((Guid)seat, takeover.ToJsonString(), false);
        }

        public List<string> GetTurns(Guid gameId)
        {
            return new List<string>(Get(turns, gameId));
        }

        public void AddChat(Guid gameId, Guid sender, string message)
        {
            Get(chats, gameId).Add(new KeyValuePair<Guid, string>(sender, message));
        }

        public List<KeyValuePair<Guid, string>> GetChatThread(Guid gameId)
        {
            return new List<KeyValuePair<Guid, string>>(Get(chats, gameId));
        }

        public void ArchiveGame(Guid accountId, Guid gameId)
        {
            Get(archived, accountId).Add(gameId);
        }

        public bool IsArchived(Guid accountId, Guid gameId)
        {
            return Get(archived, accountId).Contains(gameId);
        }

        public bool HasReplay(Guid accountId, string gamePrefix, Guid gameId)
        {
            return Get(replays, accountId).Contains(ReplayKey(gamePrefix, gameId));
        }

        public void RemoveReplay(Guid accountId, string gamePrefix, Guid gameId)
        {
            Get(replays, accountId).Remove(ReplayKey(gamePrefix, gameId));
        }

        /// <summary>
        /// acceptedSelf: whether the account has accepted the friendship itself.
        /// </summary>
        public void SetFriend(Guid accountId, Guid friendId, bool acceptedSelf)
        {
            Get(friends, accountId)[friendId] = acceptedSelf;
        }

        public Dictionary<Guid, bool> GetFriends(Guid accountId)
        {
            return new Dictionary<Guid, bool>(Get(friends, accountId));
        }

        /// <summary>
        /// Queues a message (JSON) for an account; priority messages are shown at once.
        /// </summary>
        public void Post(Guid accountId, string message, bool priority)
        {
            Get(inbox, accountId).Add(new KeyValuePair<string, bool>(message, priority));
        }

        /// <summary>
        /// Hands out and forgets the messages queued for an account, oldest first.
        /// </summary>
        public List<KeyValuePair<string, bool>> Poll(Guid accountId)
        {
            var queued = Get(inbox, accountId);
            var messages = new List<KeyValuePair<string, bool>>(queued);
            queued.Clear();
            return messages;
        }

        /// <summary>
        /// A message as the clients read it: $type for the game's record, MessageType for the feed.
        /// </summary>
        private static JsonObject Message(string type, Guid gameId, Guid playerId)
        {
            return new JsonObject { ["$type"] = type, ["MessageType"] = type.Split(',')[0], ["GameId"] = gameId, ["PlayerId"] = playerId };
        }

        private static JsonObject Message(Type type, Guid gameId, Guid playerId)
        {
            return Message(type.FullName + ", " + type.Assembly.GetName().Name, gameId, playerId);
        }

        /// <summary>
        /// Adds a message to the game's last recorded turn step.
        /// </summary>
        private static void Record(JsonNode game, JsonObject message)
        {
            var steps = game["TurnSteps"].AsArray();
            steps[steps.Count - 1]["Actions"].AsArray().Add(message);
        }

        private static string ReplayKey(string gamePrefix, Guid gameId)
        {
            return gamePrefix + ":" + gameId;
        }

        private static TValue Get<TValue>(Dictionary<Guid, TValue> store, Guid key) where TValue : new()
        {
            TValue value;
            if (!store.TryGetValue(key, out value))
            {
                value = new TValue();
                store[key] = value;
            }
            return value;
        }
    }
}
