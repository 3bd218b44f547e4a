using System;
using System.Collections.Generic;
using System.Linq;
using ClientHost;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ClientTests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel. These tests need that because they
    /// share static state such as Scene.Game, GameHolder.Instance and the engine host.
    /// </summary>
    [Collection("Client")]
    public class LocalGameTests
    {
        [Fact]
        public void LocalGameStartsFromTheMenuWithItsHud()
        {
            var s = Client.Build();
            s.StartLocalGame(1, 2);
            // The HUD checks below rely on the game having reached its planting phase with the
            // client idle; a limit of 30 is given for getting there.
            Assert.True(s.RunUntil(() => Scene.Game != null && Scene.Game.GamePhase == GamePhase.PlantingPhase && s.Idle, 30));
            var data = Scene.Data;
            Assert.True(data.IsLocal);
            Assert.Equal(3, data.Data.Players.Count);
            Assert.Single(data.LocalPlayers);
            Assert.Equal(2, data.AiPlayers.Count);
            Assert.All(data.AiPlayers, id => Assert.True(data.Data.Players[id].IsAI));
            Assert.False(s.Menu.gameObject.activeSelf);
            Assert.True(s.GameScreen.activeSelf);
            // Three players fill the first three of the four info rows, and the fourth row stays
            // hidden.
            Assert.Equal(new[] { true, true, true, false }, s.Screen.PlayerInfos.Select(p => p.gameObject.activeSelf));
            Assert.EndsWith("/ 6", GameInfoManager.Instance.roundText.text);
            // The path content has one child more than the garden path has tiles, hence the minus
            // one: 10 path tiles mean 11 children.
            Assert.Equal(data.Data.GardenPath.Count, GardenPathManager.Instance.PathContent.childCount - 1);
            Assert.Equal(data.Data.Players[data.Data.CurrentPlayer].Cats.ToString(), s.Tokens.catCounterText.text);
            // Counts only pieces below index 36; 36 and 37 are the indices this class drops as the
            // cat and the pot tokens.
            Assert.Equal(16, s.Nursery.GetComponentsInChildren<TileGO>().Count(t => t.PieceIndex < 36));
        }

        [Fact]
        public void ComputerTurnsArePlayedByTheAiAndShown()
        {
            var s = Client.Build();
            s.StartLocalGame(0, 2);
            var overlays = new HashSet<string>();
            bool thinking = false;
            int shownTiles = 0;
            // Sampled after every frame rather than once at the end, so states that are later
            // hidden again still count. It records each turn overlay's name, whether any AI row's
            // animator was animating, and the largest tile count seen on the flower beds.
            s.AfterFrame = () =>
            {
                if (GameOverlaysManager.Instance.TurnOverlay.activeSelf)
                    overlays.Add(GameOverlaysManager.Instance.PlayerName.text);
                thinking |= s.Screen.PlayerInfos.Any(p => ((Animator)Scene.GetField(p, "aiAnimator")).GetBool("Animating"));
                shownTiles = Math.Max(shownTiles, s.Screen.FlowerBeds.Sum(b => b.GetComponentsInChildren<TileGO>().Count(t => t.PieceIndex < 36)));
            };
            // Stops once every player has at least one piece in their flower beds, that is, once
            // every player has planted a tile.
            Assert.True(s.RunUntil(() => Scene.Game != null && Scene.Game.Players.Values.All(p => p.FlowerbedsIds.Sum(id => Scene.Game.AllFlowerbeds[id].PieceTuples.Count) > 0), 60));
            Assert.Equal(new[] { "Alfred (AI)" }, overlays);
            Assert.True(thinking);
            Assert.True(shownTiles > 0);
        }

        [Fact]
        public void HumanRamblesPlantsATurnedTilePlacesTokensAndEndsTheTurn()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            var me = Client.Human;
            // Starting with two cats makes the final count one either way: the ramble spends one
            // and is then reset, and placing the cat spends one.
            game.Players[me].Cats = 2;
            var before = s.OfferedTiles().Select(t => t.PieceIndex).ToList();
            // A ramble is tried only when fewer than four pieces remain at the gardener's nursery
            // position and the garden path is not empty; it is requested by dropping the cat token
            // on bed -1.
            if (NurseryController.GetPiecesFromCurrentGardnerPos(game.Nursery).Count < 4 && game.GardenPath.Count > 0)
            {
                Assert.True(s.DragToken(true, -1));
                s.Settle();
                Assert.True(game.Rambled);
                Assert.Equal(1, game.Players[me].Cats);
                Assert.NotEqual(before, s.OfferedTiles().Select(t => t.PieceIndex).ToList());
                // Puts back the cats and the Rambled flag, so the planting below proceeds as if no
                // ramble had happened.
                game.Players[me].Cats = 2;
                game.Rambled = false;
            }
            // Picks the first offered placement that needs at least one turn and a flip, so the
            // planted action must carry the orientation through.
            var (tile, place) = s.OfferedTiles().SelectMany(t => Scene.Placements(t.PieceIndex).Where(p => p.turns > 0 && p.flip).Select(p => (t, p))).First();
            Assert.True(s.PlantTile(tile, place));
            s.Settle();
            var planted = game.PlayedActionList.OfType<PlacePieceAction>().Last();
            // Compares id, flip and start cell as one tuple, so a mismatch reports all four values
            // together.
            Assert.Equal((tile.PieceIndex, true, place.x, place.y), (planted.PieceId, planted.Flipped, planted.StartCoordinate.X, planted.StartCoordinate.Y));
            Assert.True(game.Placed);
            Assert.True(s.EndTurnButton.Active);

            var cat = Scene.Placements(36).First();
            Assert.True(s.DragToken(true, cat.bed, cat.x, cat.y));
            s.PieceControl.Confirm();
            s.Settle();
            // cat.bed is the player's own bed index (0 or 1) and is mapped to the game's flowerbed
            // id through FlowerbedsIds.
            var bed = game.AllFlowerbeds[game.Players[me].FlowerbedsIds[cat.bed]];
            Assert.True(BB5x5.SquareOn(bed.PlacedCatsBB, cat.x, cat.y));
            Assert.Equal(1, game.Players[me].Cats);

            // After ending the turn, play passes on, and the test waits up to 60 for the human to
            // be ready to plant again before placing the pot.
            Assert.True(Scene.Click(s.EndTurnButton.GetComponent<Button>()));
            s.Settle();
            Assert.True(s.RunUntil(() => Client.ReadyToPlant(s), 60));
            var pot = Scene.Placements(37).First();
            Assert.True(s.DragToken(false, pot.bed, pot.x, pot.y));
            s.PieceControl.Confirm();
            s.Settle();
            Assert.True(BB5x5.SquareOn(game.AllFlowerbeds[game.Players[me].FlowerbedsIds[pot.bed]].PlacedFlowerpotsBB, pot.x, pot.y));
            Assert.True(game.Placed);
        }

        [Fact]
        public void HumanScoresOrdersTheRefillAndRetracts()
        {
            var s = Client.Build();
            s.StartLocalGame(1, 1);
            var human = new HumanPlayer(s, 3);
            int refills = 0, advances = 0, retracts = 0;
            Assert.True(s.RunUntil(() => Scene.Game != null, 10));
            var game = Scene.Game;
            var me = Client.Human;
            while (!s.GameOverShown)
            {
                // Each pass waits for game over or for the human's idle turn. The failure message
                // names the phase and the pending action type, to show where the game stalled.
                Assert.True(s.RunUntil(() => s.GameOverShown || (s.Idle && game.CurrentPlayer == me), 600), game.GamePhase + " " + game.RoundDescription.ActionToComplete?.Type);
                var action = game.RoundDescription.ActionToComplete;
                var buttons = Scene.ScoringButtons(s.InfoOf(me));
                var clickable = s.Screen.FlowerBeds.Select(b => b.GetComponentsInChildren<PuzzlePieceClickHandler>().Length).ToList();
                // Only the first refill that has clickable bed pieces is ordered by hand; later
                // refills fall through to the other branches.
                if (action != null && action.Type == ActionType.RefillGardenPath && clickable.Max() > 0 && refills == 0)
                {
                    // Uses bed 0 if it has clickable pieces, else bed 1. The pieces are clicked in
                    // reverse of their order in the bed, and the path must then end with them in
                    // click order: bed pieces 4, 9, 12 are clicked as 12, 9, 4, and the path's
                    // last three become 12, 9, 4.
                    int bed = clickable[0] > 0 ? 0 : 1;
                    var order = game.AllFlowerbeds[game.Players[me].FlowerbedsIds[bed]].PieceTuples.Select(t => t.PieceId).Reverse().ToList();
                    // A token drag must be refused while the refill is pending.
                    Assert.False(s.DragToken(true, -1));
                    Assert.All(order, p => Assert.True(s.ClickPiece(bed, p)));
                    s.Settle();
                    Assert.Equal(order, game.GardenPath.Skip(game.GardenPath.Count - order.Count));
                    refills++;
                }
                else if (buttons.Count > 0 && action != null)
                {
                    var player = game.Players[me];
                    // Score markers are summed before and after the click. A retract must lower
                    // the total, and any other scoring action must raise it.
                    int before = player.FlowerpotsScorers.Sum() + player.PlantCoversScorers.Sum();
                    bool retract = action.Type == ActionType.RetractScoringCube;
                    Assert.True(Scene.Click(buttons[0]));
                    s.Settle();
                    int after = player.FlowerpotsScorers.Sum() + player.PlantCoversScorers.Sum();
                    Assert.True(retract ? after < before : after > before, action.Type + " " + buttons[0].name);
                    // retracts++ == 0 is true only for the first retract, so only that one is
                    // undone; later retracts are simply counted.
                    if (retract && retracts++ == 0)
                    {
                        // undo goes back to the start of the turn, where the retract is pending again
                        Assert.True(Scene.Click(s.Screen.Undo));
                        // Undo must give a new game instance that is idle and offers scoring
                        // buttons again; the test then switches to that instance.
                        Assert.True(s.RunUntil(() => Scene.Game != game && s.Idle && Scene.ScoringButtons(s.InfoOf(me)).Count > 0, 20));
                        game = Scene.Game;
                        Assert.IsType<RetractScoringCubeAction>(game.RoundDescription.ActionToComplete);
                        Assert.Equal(before, game.Players[me].FlowerpotsScorers.Sum() + game.Players[me].PlantCoversScorers.Sum());
                    }
                    else if (!retract)
                        advances++;
                }
                else if (human.Step())
                    s.Settle();
                else
                    s.Run(0.2f);
            }
            Assert.True(s.GameOverShown);
            Assert.Equal(1, refills);
            Assert.True(advances > 0);
            Assert.True(retracts > 0);
        }

        [Fact]
        public void GameOverScreenRanksPlayersThenRateAndQuit()
        {
            var s = Client.Build();
            s.StartLocalGame(1, 2);
            var human = new HumanPlayer(s, 2);
            // Settles after every step the human helper takes, until the end screen appears or the
            // limit of 3000 is reached.
            Assert.True(s.RunUntil(() => { if (human.Step()) s.Settle(); return s.GameOverShown; }, 3000));
            var game = Scene.Game;
            var rows = s.GameOver.GetComponentsInChildren<EndGamePlayerInfo>();
            Assert.Equal(3, rows.Length);
            // Ranks by score plus a tenth per beehive, so beehives only break ties while a player
            // has fewer than ten: 20 points with 3 beehives (20.3) ranks above 20 with 2 (20.2)
            // but below 21.
            var expected = game.Players.Values.OrderByDescending(p => p.ScorePlayer() + p.Beehives * 0.1f).Select(p => p.Name);
            Assert.Equal(expected, rows.Select(r => ((Text)Scene.GetField(r, "Name")).text));
            var rate = (Button)Scene.GetField(s.GameOver, "RateButton");
            Assert.True(Scene.Click(rate));
            // Rating is expected to store 3 under ShowRate and hide its own button.
            Assert.Equal(3, PlayerPrefs.GetInt("ShowRate"));
            Assert.False(rate.gameObject.activeSelf);
            Assert.True(Scene.Click((Button)Scene.GetField(s.GameOver, "QuitButton")));
            Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf && s.Menu.MainPanel.activeSelf, 10));
            // Quitting must drop the game from the holder and clear the current game id.
            Assert.False(GameHolder.Instance.Games.ContainsKey(game.Id));
            Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        }

        [Fact]
        public void ALocalGameQuitFromItsEndScreenIsNotListedAfterARestart()
        {
            var s = Client.HumanTurn();
            // Leaves to the menu, reopens the single running game and surrenders it. After the
            // game is quit, the engine is shut down and the scene is rebuilt from the same data
            // path, and the running list must then be empty.
            s.Screen.ToMainMenuClicked();
            Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf, 10));
            s.Menu.RunningClicked();
            Assert.True(Scene.Click(s.Menu.RunningGamesContainer.GetComponentsInChildren<Button>().Single()));
            Assert.True(s.RunUntil(() => Client.ReadyToPlant(s), 30));
            Client.Surrender(s);
            Assert.True(Scene.Click((Button)Scene.GetField(s.GameOver, "QuitButton")));
            Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf && s.Menu.MainPanel.activeSelf, 10));
            EngineHost.Quit();
            s = Scene.Build(Application.persistentDataPath);
            s.Menu.RunningClicked();
            Assert.Empty(s.Menu.RunningGamesContainer.GetComponentsInChildren<Button>());
        }

        [Fact]
        public void UndoRestoresTheStartOfTheTurn()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            // Clones the nursery grid, since the live array is changed by planting and undo is
            // checked against its values at the start of the turn.
            var nursery = (int[,])game.Nursery.Pieces.Clone();
            var tile = s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0);
            Assert.True(s.PlantTile(tile, Scene.Placements(tile.PieceIndex)[0]));
            s.Settle();
            Assert.True(Scene.Game.Placed);
            Assert.True(Scene.Click(s.Screen.Undo));
            Assert.True(s.RunUntil(() => Client.ReadyToPlant(s), 20));
            var restored = Scene.Game;
            // Undo must give a new game instance, so the checks from here on use restored.
            Assert.NotSame(game, restored);
            Assert.False(restored.Placed);
            Assert.Equal(nursery, restored.Nursery.Pieces);
            Assert.Contains(tile.PieceIndex, s.OfferedTiles().Select(t => t.PieceIndex));
            // Planting on the restored game shows that it accepts input again.
            Assert.True(s.PlantTile(s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0), Scene.Placements(s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0).PieceIndex)[0]));
            s.Settle();
            Assert.True(restored.Placed);
        }

        [Fact]
        public void TileBreakingAPotIsSentWhereConfirmedWhenACatFollowsAndBedAnimationsSettleOnceDone()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            var me = Client.Human;
            game.Players[me].Cats = 2;
            var cats = Scene.Placements(36);
            // Searches offered tiles other than indices 0 and 1 for a placement where
            // GetCoveredCoordinates is not empty, and records the tile's bitboard there. Each
            // orientation is set on the game's own piece by resetting it, flipping it if needed
            // and turning it clockwise.
            var (tile, place, cells) = s.OfferedTiles().Where(t => t.PieceIndex > 1).SelectMany(t => Scene.Placements(t.PieceIndex).Select(p =>
            {
                var piece = game.AllPieces[t.PieceIndex];
                var (o, f) = (piece.Orientation, piece.Flipped);
                PieceController.ResetOrientation(piece);
                if (p.flip)
                    PieceController.Flip(piece);
                for (int k = 0; k < p.turns; k++)
                    PieceController.TurnClockwise(piece);
                var at = new Coordinate { X = p.x, Y = p.y };
                var bed = game.AllFlowerbeds[game.Players[me].FlowerbedsIds[p.bed]];
                var covered = FlowerbedController.GetCoveredCoordinates(bed, piece, at).Count > 0 ? piece.currentBB(at) : new BB5x5(0);
                (piece.Orientation, piece.Flipped) = (o, f);
                return (t, p, covered);
            })).First(o => o.covered.bb != 0);
            // The cat goes on another bed or outside the tile's cells, so that both can be
            // confirmed together with one Confirm.
            var cat = cats.First(c => c.bed != place.bed || !BB5x5.SquareOn(cells, c.x, c.y));

            Assert.True(s.PlantTile(tile, place));
            Assert.True(s.DragToken(true, cat.bed, cat.x, cat.y));
            s.PieceControl.Confirm();
            s.Settle();
            var planted = game.PlayedActionList.OfType<PlacePieceAction>().Last();
            Assert.Equal((tile.PieceIndex, place.bed, place.x, place.y), (planted.PieceId, planted.FlowerbedIndex, planted.StartCoordinate.X, planted.StartCoordinate.Y));
            Assert.True(BB5x5.SquareOn(game.AllFlowerbeds[game.Players[me].FlowerbedsIds[cat.bed]].PlacedCatsBB, cat.x, cat.y));

            // the bed's removal of a piece settles once the piece has left and been counted
            var info = s.InfoOf(me);
            info.CleanUp(new[] { tile.PieceIndex }, place.bed);
            bool counted = false;
            // counted becomes true only if, when the cleanup finishes, the info's first cleaned
            // piece is the tile.
            s.Screen.FlowerBeds[place.bed].CleanupPieces(new[] { tile.PieceIndex }, info).Done(() => counted = info.GetCleanUp()[0] == tile.PieceIndex);
            Assert.True(s.RunUntil(() => counted, 5));

            // a discarded bed's display settles once its minimap animation has run
            bool discarded = false;
            new Assets.Scripts.Commands.DisplayDiscardFlowerBedCommand(me, 0).Execute().Done(e => discarded = true);
            // Completion must not fire during Execute; it is expected only after frames have run.
            Assert.False(discarded);
            Assert.True(s.RunUntil(() => discarded, 5));
        }

        [Fact]
        public void LocalGameIsSavedAndReloadedFromTheRunningList()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            var turn = (game.CurrentPlayer, game.PlayedActionList.Count);
            var nursery = (int[,])game.Nursery.Pieces.Clone();
            s.Screen.ToMainMenuClicked();
            Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf, 10));
            Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/games/" + game.Id + ".gam"));
            // Empties the holder's games before listing them, so the running row cannot come from
            // the game still held in memory.
            GameHolder.Instance.Games.Clear();
            s.Menu.RunningClicked();
            var row = s.Menu.RunningGamesContainer.GetComponentsInChildren<Button>().Single();
            // The row's first player name must be that of the first entry of PlayerGuidsSorted.
            Assert.Equal(game.Players[game.PlayerGuidsSorted[0]].Name, ((Text)Scene.GetField(row.GetComponentsInChildren<RunningGamePlayer>()[0], "playerName")).text);
            Assert.True(Scene.Click(row));
            Assert.True(s.RunUntil(() => Client.ReadyToPlant(s), 30));
            var reloaded = Scene.Game;
            Assert.NotSame(game, reloaded);
            // The reloaded game must have the same player to move and the same number of played
            // actions.
            Assert.Equal(turn, (reloaded.CurrentPlayer, reloaded.PlayedActionList.Count));
            Assert.Equal(nursery, reloaded.Nursery.Pieces);
            Assert.Equal(new[] { Client.Human }, Scene.Data.LocalPlayers);
            var tile = s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0);
            Assert.True(s.PlantTile(tile, Scene.Placements(tile.PieceIndex)[0]));
            s.Settle();
            Assert.True(reloaded.Placed);
        }

        // A recorded game is rebuilt from its messages (DisplayReloadGameV2Command).
        [Fact]
        public void RecordedGameIsRebuiltFromItsMessages()
        {
            var players = Enumerable.Range(0, 2).Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "P" + i }).ToList();
            // Two players, P0 and P1, with seed 7; the same values go into both CreateNewGame and
            // the recorded setup data.
            var setup = new CXGAdditionalData { GameType = GameType.Online, GameId = Guid.NewGuid(), TurnTimeInMinutes = 60, SortedPlayerNamePairs = players, CustomGameTimeoutMode = CustomGameTimeoutMode.CanBeIgnored, RandomSeed = 7 };
            var recorded = GameLogicController.CreateNewGame(setup.GameType, setup.GameId, 60, players, setup.CustomGameTimeoutMode, 7);
            // Plays the game in the logic alone with dummy message managers, so the recorded game
            // is already one turn ahead.
            new GameLogicController().StartGame(recorded, new CXGDummyMessageManager());
            var first = recorded.CurrentPlayer;
            var move = BaseAILogic.GetAllPlantingPhaseChoices(recorded, first, false, 0, true).First(m => m.actionType == ActionType.PlacePiece);
            GameLogicController.RequestPlaceFlowerTile(recorded, first, move.pieceId, move.orientation, move.flipped, move.startCoordinate, move.flowerbedIndex, move.nurseryCoordinate, new CXGDummyMessageManager(), true);
            GameLogicController.RequestEndTurn(recorded, first, new CXGDummyMessageManager(), true);
            recorded.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = setup };
            // Records messages that mirror the placement and the end of turn applied above, so
            // rebuilding from them should reach the same state.
            recorded.TurnSteps = new List<TurnStep> { new TurnStep { Actions = { new RequestPlaceFlowerTileMessage(first, move.pieceId, move.orientation, move.flipped, move.startCoordinate, move.flowerbedIndex, move.nurseryCoordinate), new RequestEndTurnMessage(first) } } };

            // The client is built for the player now to move, who must end up as the only local
            // player.
            var s = Client.Build(recorded.CurrentPlayer);
            s.Menu.ReloadGame(recorded);
            // Waits until the screen has finished reloading, not just until a game exists.
            Assert.True(s.RunUntil(() => Scene.Game != null && s.Idle && !s.Screen.Reloading, 30));
            s.Settle();
            var game = Scene.Game;
            Assert.NotSame(recorded, game);
            Assert.Equal(recorded.CurrentPlayer, game.CurrentPlayer);
            Assert.Equal(new[] { recorded.CurrentPlayer }, Scene.Data.LocalPlayers);
            Assert.Contains(game.AllFlowerbeds[game.Players[first].FlowerbedsIds[move.flowerbedIndex]].PieceTuples, t => t.PieceId == move.pieceId);
            Assert.True(Client.ReadyToPlant(s));
        }

        // A recorded game that has ended reloads straight to its end screen.
        [Fact]
        public void RecordedFinishedGameReloadsToItsEndScreen()
        {
            var players = Enumerable.Range(0, 2).Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "P" + i }).ToList();
            var setup = new CXGAdditionalData { GameType = GameType.Online, GameId = Guid.NewGuid(), TurnTimeInMinutes = 60, SortedPlayerNamePairs = players, CustomGameTimeoutMode = CustomGameTimeoutMode.CanBeIgnored, RandomSeed = 5 };
            var recorded = GameLogicController.CreateNewGame(setup.GameType, setup.GameId, 60, players, setup.CustomGameTimeoutMode, 5);
            recorded.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = setup };
            // The only recorded step is a take-over notice for the second player. The test expects
            // the reloaded game to reach its end screen and report itself ended.
            recorded.TurnSteps = new List<TurnStep> { new TurnStep { Actions = { new garvoVo.Logic.Base.garvoVoMessaging.NotifyAiTakeOverMessage { PlayerId = players[1].Id } } } };

            var s = Client.Build(players[0].Id);
            s.Menu.ReloadGame(recorded);

            Assert.True(s.RunUntil(() => s.GameOverShown, 30));
            Assert.True(Scene.Game.MetaGameInfos.GameEnded);
        }

        [Fact]
        public void IllegalDropCannotBeConfirmed()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            // All 50 cells of two 5x5 beds: i gives bed i / 25, x (i % 25) / 5 and y i % 5, so i =
            // 37 gives bed 1, x 2, y 2.
            var spots = Enumerable.Range(0, 50).Select(i => (bed: i / 25, x: i % 25 / 5, y: i % 5)).ToList();
            // Takes the first offered tile and cell where the tile, unturned and unflipped, has no
            // legal placement.
            var (tile, spot) = s.OfferedTiles()
                .SelectMany(t => spots.Except(Scene.Placements(t.PieceIndex).Where(p => p.turns == 0 && !p.flip).Select(p => (p.bed, p.x, p.y))).Select(p => (t, p)))
                .First();
            Assert.True(s.DragTile(tile, spot.bed, spot.x, spot.y));
            s.Run(0.6f);
            // After the drop has been given 0.6 to settle, confirming must be unavailable, and a
            // Confirm call must change nothing.
            Assert.False(s.PieceControl.CanConfirm);
            s.PieceControl.Confirm();
            s.Settle();
            Assert.False(game.Placed);
            Assert.DoesNotContain(game.PlayedActionList, a => a is PlacePieceAction);
        }

        [Fact]
        public void TileDroppedWhereItFitsNowhereIsTurnedAndConfirmedWhereItLies()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            var spots = Enumerable.Range(0, 50).Select(i => (bed: i / 25, x: i % 25 / 5, y: i % 5)).ToList();
            // Looks for a cell p where the tile fits unturned and also fits after one turn without
            // a flip, and a cell q where it fits in no orientation. q is excluded when the middle
            // of its bed is p itself, so a tile left at p would fail the final check.
            var (tile, fit, nowhere) = s.OfferedTiles().Select(t => (t, places: Scene.Placements(t.PieceIndex)))
                .SelectMany(o => o.places.Where(p => p.turns == 0 && !p.flip && o.places.Contains((p.bed, p.x, p.y, 1, false)))
                    .SelectMany(p => spots.Where(q => !o.places.Any(r => (r.bed, r.x, r.y) == q) && (q.bed, 2, 2) != (p.bed, p.x, p.y)).Select(q => (o.t, p, q))))
                .First();
            Assert.True(s.DragTile(tile, fit.bed, fit.x, fit.y));
            s.Run(0.6f);
            Assert.True(s.DragTile(tile, nowhere.bed, nowhere.x, nowhere.y));
            s.Run(0.6f);
            // not confirmable where it fits nowhere
            s.PieceControl.Confirm();
            s.PieceControl.Right();
            s.Run(0.6f);
            s.PieceControl.Confirm();
            s.Settle();
            // the tile lies at the middle spot of the bed it was dropped on
            Assert.All(game.PlayedActionList.OfType<PlacePieceAction>(), a => Assert.Equal((nowhere.bed, 2, 2), (a.FlowerbedIndex, a.StartCoordinate.X, a.StartCoordinate.Y)));
        }

        [Fact]
        public void TokenDroppedOffTheBoardReturnsAndTheNextTokenDragWorks()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            // Bed -1 drops the pot token off the boards; after a second of run time, the next
            // token drag must still work.
            Assert.True(s.DragToken(false, -1));
            s.Run(1f);
            var pot = Scene.Placements(37).First();
            Assert.True(s.DragToken(false, pot.bed, pot.x, pot.y));
            s.PieceControl.Confirm();
            s.Settle();
            Assert.True(BB5x5.SquareOn(game.AllFlowerbeds[game.Players[Client.Human].FlowerbedsIds[pot.bed]].PlacedFlowerpotsBB, pot.x, pot.y));
        }

        [Fact]
        public void TokensAreRefusedWithoutCatsAndAfterPlanting()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            // With no cats the cat drag must be refused, and after planting the pot drag must be
            // refused as well.
            game.Players[Client.Human].Cats = 0;
            var cat = Scene.Placements(36).First();
            Assert.False(s.DragToken(true, cat.bed, cat.x, cat.y));
            var tile = s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0);
            Assert.True(s.PlantTile(tile, Scene.Placements(tile.PieceIndex)[0]));
            s.Settle();
            var pot = Scene.Placements(37).First();
            Assert.False(s.DragToken(false, pot.bed, pot.x, pot.y));
        }

        [Fact]
        public void UndoIsOfferedOnlyOnTheHumansTurn()
        {
            var s = Client.HumanTurn();
            Assert.True(s.Screen.Undo.interactable);
            var tile = s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0);
            Assert.True(s.PlantTile(tile, Scene.Placements(tile.PieceIndex)[0]));
            s.Settle();
            Assert.True(Scene.Click(s.EndTurnButton.GetComponent<Button>()));
            // Waits until an AI player is to move and its row's animator is animating, then
            // expects Undo to be disabled and a click on it to be refused.
            Assert.True(s.RunUntil(() => Scene.Data.AiPlayers.Contains(Scene.Game.CurrentPlayer) && s.Screen.PlayerInfos.Any(p => ((Animator)Scene.GetField(p, "aiAnimator")).GetBool("Animating")), 20));
            Assert.False(s.Screen.Undo.interactable);
            Assert.False(Scene.Click(s.Screen.Undo));
        }
    }
}
