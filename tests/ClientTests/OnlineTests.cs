/*
 * Drives the client scene against an in-process Server object to test online play end to end. Each
 * test builds a fresh scene with Online.Scene, stores a game on the server with Hosted and opens
 * it through the message manager. It then either plays as Me or injects the Other player's
 * messages through RemoteTurn. Afterwards it reads the server's games, turns and polled messages
 * back to check what the client sent and how it reacted. Server.Instance is static, so it is
 * replaced before the client is built, and every game Hosted stores goes into that fresh server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using ClientHost;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.Logic.CXG.Messages.Signals;
using garvoVo.Logic.CXG.Model;
using GameServer;
using Xunit;

namespace ClientTests
{
    /// <summary>
    /// Helpers shared by the tests: a freshly signed-in scene, and a move picker that tries each
    /// candidate on a throwaway copy.
    /// </summary>
    internal static class Online
    {
        /// <summary>
        /// A scene signed in as the account, with a fresh server stand-in.
        /// </summary>
        public static Scene Scene()
        {
            // Resetting the static server before building means no game, turn or chat from an
            // earlier test reaches the new client.
            Server.Instance = new Server();
            return Client.Build(OnlineTests.Me);
        }

        /// <summary>
        /// A legal tile for the player that prompts nothing further (tried on a copy of the game).
        /// </summary>
        public static BaseAILogic.Move QuietMove(Game game, Guid player)
        {
            // Walks the AI's planting choices for the player in the order they come and returns
            // the first that passes; the extra arguments are passed as they stand.
            foreach (var m in BaseAILogic.GetAllPlantingPhaseChoices(game, player, false, 0, true))
            {
                // The JSON round trip gives an independent copy, so every candidate starts from
                // the same untouched state and the caller's game is never changed.
                var copy = JsonHelper.Deserialize<Game>(JsonHelper.Serialize(game));
                // The dummy message manager lets the trial placement run without sending anything.
                GameLogicController.RequestPlaceFlowerTile(copy, player, m.pieceId, m.orientation, m.flipped, m.startCoordinate, m.flowerbedIndex, m.nurseryCoordinate, new CXGDummyMessageManager(), true);
                // A null ActionToComplete after placing means the tile opened no follow-up prompt,
                // so a turn can end right after it; RemoteTurn relies on this to send only a
                // placement and an end turn.
                if (copy.RoundDescription.ActionToComplete == null)
                    return m;
            }
            // Reached when there are no choices or every choice leaves a follow-up prompt.
            throw new InvalidOperationException("no quiet move");
        }
    }

    /// <summary>
    /// Tests in the shared "Client" collection do not run in parallel with each other, which these
    /// need because they share static singletons such as Server.Instance.
    /// </summary>
    [Collection("Client")]
    public class OnlineTests
    {
        /// <summary>
        /// Me is the signed-in account passed to Client.Build; Other is the opponent whose moves
        /// the tests inject.
        /// </summary>
        internal static readonly Guid Me = new Guid("00000000-0000-0000-0000-00000000000a");
        private static readonly Guid Other = new Guid("00000000-0000-0000-0000-00000000000b");

        /// <summary>
        /// An online game as the server creates it: the seats in turn order, with the description
        /// (seed included) a reload rebuilds it from; the server holds it.
        /// </summary>
        private static Game Hosted(int seed, params Guid[] seats)
        {
            var id = Guid.NewGuid();
            // Seats keep the caller's order; only Me gets the name "Me", every other seat is
            // "Other", and the image URL is the guid followed by ".png".
            var players = seats.Select(p => new PlayerIdNamePic { Id = p, Name = p == Me ? "Me" : "Other", ImageUrl = p + ".png" }).ToList();
            var game = GameLogicController.CreateNewGame(GameType.Online, id, 60, players, CustomGameTimeoutMode.Disabled, seed);
            // AdditionalGameData repeats the creation arguments, including the seed, so the same
            // game can be rebuilt from this description alone.
            game.NetworkGameInfos = new NetworkGameInfos
            {
                Version = "1.0",
                AdditionalGameData = new CXGAdditionalData { GameId = id, GameType = GameType.Online, TurnTimeInMinutes = 60, SortedPlayerNamePairs = players, CustomGameTimeoutMode = CustomGameTimeoutMode.Disabled, RandomSeed = seed }
            };
            // The server keeps only the JSON string, so later PutGame calls replace that string
            // and leave the returned object as it was.
            Server.Instance.PutGame(id, JsonHelper.Serialize(game));
            return game;
        }

        /// <summary>
        /// The other player's turn as the server passes it on: a tile that prompts nothing more, then
        /// the end of the turn; the server also records it in the game.
        /// </summary>
        private static void RemoteTurn(Game hosted, Game shown)
        {
            // The move is chosen on the game the client currently holds, so it is legal for the
            // state the client will apply it to.
            var m = Online.QuietMove(shown, Other);
            // The stored game is loaded so the same actions can be appended to its last turn step,
            // keeping a later reload in step with what the client received.
            var kept = JsonHelper.Deserialize<Game>(Server.Instance.GetGame(hosted.Id));
            var messages = new garvoVoMessageBase[]
            {
                new RequestPlaceFlowerTileMessage(Other, m.pieceId, m.orientation, m.flipped, m.startCoordinate, m.flowerbedIndex, m.nurseryCoordinate) { GameId = hosted.Id },
                new RequestEndTurnMessage(Other) { GameId = hosted.Id }
            };
            foreach (var message in messages)
            {
                // Posted to Me in order, placement first, because the end turn must follow the
                // move it closes.
                Server.Instance.Post(Me, JsonHelper.Serialize(message), false);
                kept.TurnSteps.Last().Actions.Add(message);
            }
            // Writing back replaces the stored game, so reopening it later builds on the remote
            // turn.
            Server.Instance.PutGame(hosted.Id, JsonHelper.Serialize(kept));
        }

        private static void Open(Scene s, Game game)
        {
            MessageManager.Instance.RequestChangeGame(game.Id);
            // Fails the test unless, within 20, the scene shows this game's id and is idle.
            Assert.True(s.RunUntil(() => Scene.Game != null && Scene.Game.Id == game.Id && s.Idle, 20));
        }

        [Fact]
        public void OwnMovesGoOutAsOneEndTurnAndRemoteMovesArriveForTheOpenGame()
        {
            var s = Online.Scene();
            var hosted = Hosted(3, Me, Other);
            // Chat is stored before the game is opened, so it must arrive with the load and read
            // "Other: hello\n".
            Server.Instance.AddChat(hosted.Id, Other, "hello");
            Open(s, hosted);
            Assert.Equal(new[] { Me }, Scene.Data.LocalPlayers);
            Assert.Equal("Other: hello\n", GameChatManager.Instance.ChatText.text);
            s.Screen.ChatClicked();
            Assert.Equal(("Enter", true), (s.Screen.ChatTweener.State, GameChatManager.Instance.Shown));
            // With seats Me then Other, profile index 1 is Other; not being friends should hide
            // the friend button and show accept and reject.
            Server.Instance.SetFriend(Me, Other, false);
            s.Screen.ShowSmallProfile(1);
            s.Run(1);
            Assert.Equal((Other, false, true), (SmallProfileManager.Instance.PlayerId, SmallProfileManager.Instance.FriendButton.activeSelf, SmallProfileManager.Instance.AcceptRejectButtons.activeSelf));

            var human = new HumanPlayer(s);
            Assert.True(s.RunUntil(() => { human.Step(); return Server.Instance.GetTurns(hosted.Id).Count > 0; }, 30));
            // Single() proves exactly one end-turn message went out, with the placement as its
            // first bundled signal.
            var sent = JsonHelper.Deserialize<EndTurnSignal>(Server.Instance.GetTurns(hosted.Id).Single());
            Assert.Equal(hosted.Id, sent.GameId);
            Assert.IsType<RequestPlaceFlowerTileSignal>(sent.Signals.First());
            Assert.Empty(MessageManager.Instance.QueuedServerMessages);
            Assert.True(s.Settle());
            Assert.Equal(Other, Scene.Game.CurrentPlayer);

            // Pieces are counted across all flowerbeds; opening another game and returning must
            // reload the same count with Other still to move.
            int placed = Scene.Game.AllFlowerbeds.Values.Sum(b => b.PieceTuples.Count);
            Open(s, Hosted(4, Me, Other));
            Open(s, hosted);
            Assert.Equal((Other, placed), (Scene.Game.CurrentPlayer, Scene.Game.AllFlowerbeds.Values.Sum(b => b.PieceTuples.Count)));
            RemoteTurn(hosted, Scene.Game);
            Assert.True(s.RunUntil(() => Scene.Game.CurrentPlayer == Me && s.Idle, 20));
            // One remote placement adds exactly one piece, so the count becomes placed + 1.
            Assert.Equal(placed + 1, Scene.Game.AllFlowerbeds.Values.Sum(b => b.PieceTuples.Count));
            // Remote moves arrive as posted messages, so the server still holds only Me's one
            // turn.
            Assert.Single(Server.Instance.GetTurns(hosted.Id));
        }

        [Fact]
        public void AnEndTurnTheServerRefusesKeepsTheQueuedMoves()
        {
            var s = Online.Scene();
            Open(s, Hosted(3, Me, Other));
            Assert.True(s.RunUntil(() => Client.ReadyToPlant(s), 20));
            var tile = s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0);
            Assert.True(s.PlantTile(tile, Scene.Placements(tile.PieceIndex)[0]));
            s.Settle();
            // A fresh server holds no game with this id, so the end turn that follows is turned
            // down.
            Server.Instance = new Server();
            Assert.True(Scene.Click(s.EndTurnButton.GetComponent<UnityEngine.UI.Button>()));
            s.Settle();
            // The placement must stay as the only queued message so it can be sent again.
            Assert.IsType<RequestPlaceFlowerTileSignal>(MessageManager.Instance.QueuedServerMessages.Single());
        }

        [Fact]
        public void RemoteMovesUpdateABackgroundGameWhichTheNextGameButtonOpens()
        {
            var s = Online.Scene();
            // Other sits first in waiting and Me first in open, so only the waiting game has a
            // remote move to make.
            var waiting = Hosted(4, Other, Me);
            var open = Hosted(5, Me, Other);
            Open(s, waiting);
            MessageManager.Instance.RequestChangeGame(open.Id);
            Assert.True(s.RunUntil(() => Scene.Game.Id == open.Id && s.Idle, 20));
            var next = GoToNextGameManager.Instance;
            // The button stays hidden while no other game is waiting on Me.
            Assert.False(next.Button.activeSelf);

            var background = GameHolder.Instance.Games[waiting.Id].Data;
            // The remote turn is applied to the GameHolder copy while the open game stays on
            // screen.
            RemoteTurn(waiting, background);
            s.Run(0.2f);
            Assert.Equal(Me, background.CurrentPlayer);
            Assert.Equal(open.Id, Scene.Game.Id);
            Assert.True(next.Button.activeSelf);
            // The count text reads "1" for the single game now waiting on Me.
            Assert.Equal("1", next.Count.text);

            next.GoClicked();
            Assert.True(s.RunUntil(() => Scene.Game.Id == waiting.Id && s.Idle, 20));
            Assert.Equal(Me, Scene.Game.CurrentPlayer);
            // The one piece is Other's placement from the remote turn, and the game is still in
            // the planting phase.
            Assert.Equal(1, Scene.Game.AllFlowerbeds.Values.Sum(b => b.PieceTuples.Count));
            Assert.Equal(GamePhase.PlantingPhase, Scene.Game.GamePhase);

            // the other seat's takeover ends the game in the background; the open game shows nothing of it
            Server.Instance.Post(Me, JsonHelper.Serialize(new NotifyAiTakeOverMessage { GameId = open.Id, PlayerId = Other }), false);
            s.Run(1);
            Assert.True(GameHolder.Instance.Games[open.Id].Data.MetaGameInfos.GameEnded);
            Assert.False(s.GameOverShown);
            Assert.False(Scene.Game.MetaGameInfos.GameEnded);

            // a flowerpot prompt for the other seat leaves the own pot token alone
            MessageManager.Instance.InteractionPlaceFlowerpot(Scene.Game.PlayerGuidsSorted.First(p => p != Me));
            s.Run(0.5f);
            Assert.False(s.Tokens.IsPotPhase);
        }

        [Fact]
        public void ARemoteMoveWhileTheRunningGamesShowRefreshesItsRow()
        {
            var s = Online.Scene();
            var hosted = Hosted(9, Other, Me);
            Open(s, hosted);
            s.Screen.ToRunningGamesClicked();
            Assert.True(s.RunUntil(() => s.Menu.RunningPanel.activeSelf && s.Idle, 10));
            // Counts MinimapIcon children across the first running-game row's "maps" field, read
            // through reflection; it is evaluated again on every call.
            Func<int> shown = () => ((FlowerbedMinimap[])Scene.GetField(s.Menu.RunningGamesContainer.GetComponentsInChildren<RunningGamePlayer>()[0], "maps"))
                .Sum(m => m.transform.Cast<UnityEngine.Transform>().Count(t => t.GetComponent<MinimapIcon>() != null));
            Assert.Equal(0, shown());

            RemoteTurn(hosted, GameHolder.Instance.Games[hosted.Id].Data);
            s.Run(0.2f);
            // Still one row after the move: the existing row is refreshed rather than a new one
            // added.
            Assert.Equal(1, s.Menu.RunningGamesContainer.childCount);
            Assert.Equal(1, shown());

            Scene.Click(s.Menu.RunningGamesContainer.GetChild(0).GetComponentInChildren<UnityEngine.UI.Button>());
            Assert.True(s.RunUntil(() => Scene.Game != null && Scene.Game.Id == hosted.Id && s.Idle, 20));
            Assert.Equal((Me, 1), (Scene.Game.CurrentPlayer, Scene.Game.AllFlowerbeds.Values.Sum(b => b.PieceTuples.Count)));
        }

        [Fact]
        public void ASurrenderGoesToTheServerWhichHandsTheSeatToTheComputer()
        {
            var s = Online.Scene();
            var hosted = Hosted(7, Me, Other);
            Open(s, hosted);
            Client.Surrender(s);
            // The stored game marks Me as dropped out after surrendering.
            Assert.True(JsonHelper.Deserialize<Game>(Server.Instance.GetGame(hosted.Id)).Players[Me].DroppedOut);
            // Single() proves exactly one message waits for Other, and its Key holds the takeover
            // JSON naming this game and Me.
            var takeover = JsonHelper.Deserialize<NotifyAiTakeOverMessage>(Server.Instance.Poll(Other).Single().Key);
            Assert.Equal((hosted.Id, Me), (takeover.GameId, takeover.PlayerId));
        }

        [Fact]
        public void APushNotificationOpensItsGameOnceTheIntroIsSkipped()
        {
            var s = Online.Scene();
            var hosted = Hosted(6, Me, Other);
            // The intro is not yet accepting input; opening the notification must both skip it and
            // load the game.
            Assert.False(IntroManager.Instance.acceptcontinue);
            OneSignal.OpenNotification(new Dictionary<string, object> { { "Id", hosted.Id.ToString() } });
            Assert.True(s.RunUntil(() => Scene.Game != null && Scene.Game.Id == hosted.Id && s.Idle, 20));
            Assert.True(IntroManager.Instance.acceptcontinue);
            Assert.True(s.GameScreen.activeSelf);
            Assert.False(LoadingBlockerManager.Instance.Blocker.activeSelf);
        }

        [Fact]
        public void ANotificationWithoutGameOpensTheRunningGames()
        {
            var s = Online.Scene();
            s.Run(6);
            // An empty guid names no game, so the running-games panel opens instead.
            OneSignal.OpenNotification(new Dictionary<string, object> { { "Id", Guid.Empty.ToString() } });
            Assert.True(s.Menu.RunningPanel.activeSelf);
        }

        [Fact]
        public void AGameTheServerDoesNotHoldLeavesTheQueuesRunning()
        {
            var s = Online.Scene();
            var hosted = Hosted(8, Me, Other);
            // An id the server does not hold leaves Scene.Game null after a second of running.
            MessageManager.Instance.RequestChangeGame(Guid.NewGuid());
            s.Run(1);
            Assert.Null(Scene.Game);
            // A later request for a held game still loads it, showing the failed change did not
            // stall the queue.
            MessageManager.Instance.TryRequest(new RequestChangeGameCommand(hosted.Id));
            Assert.True(s.RunUntil(() => Scene.Game != null && Scene.Game.Id == hosted.Id, 20));
        }
    }
}
