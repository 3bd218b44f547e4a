/*
 * Drives the rules library through turns and whole games from seeded deals, checking setup, tile
 * and single-square placement, rambling, turn passing, scoring, ranking, seat handover, replay and
 * save/load. Most tests build a game with Table.NewGame, start it with Table.Start to get a
 * RecordingMessageManager, and move play on with Table.PlayUntil until the situation under test
 * appears. Moves then go through the manager's request methods, so each one passes the
 * controller's checks, and refused moves surface as exceptions whose messages are compared.
 * Assertions read both the game's fields and the text entries the manager recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using Newtonsoft.Json;
using Xunit;

namespace LogicTests
{
    public class RulesTests
    {
        /// <summary>
        /// Builds a fingerprint of a deal: every seat's bed ids in seat order, the central bed, the
        /// side each bed shows, the nursery grid and the garden path, joined by commas and slashes.
        /// Two games dealt alike give equal strings.
        /// </summary>
        private static string Deal(Game g)
        {
            return string.Join(",", g.PlayerGuidsSorted.SelectMany(p => g.Players[p].FlowerbedsIds)) + "/" + g.CentralFlowerBed + "/"
                + string.Join(",", g.AllFlowerbeds.Values.Select(b => b.Darkside)) + "/" + string.Join(",", g.Nursery.Pieces.Cast<int>()) + "/" + string.Join(",", g.GardenPath);
        }

        private static string State(Game g)
        {
            // Puts the parts of a game that play changes, plus the rank dictionary, into one JSON
            // string, so a rebuilt or reloaded game can be compared with the original in a single
            // assertion.
            return JsonConvert.SerializeObject(new { g.Players, g.AllFlowerbeds, g.GardenPath, g.Nursery, g.GamePhase, g.CentralFlowerBed, g.CurrentPlayer, g.MetaGameInfos.PlayerIdRankDictionary });
        }

        /// <summary>
        /// Each row gives a player count and the gardener's expected start position, counter and
        /// turn position for that count.
        /// </summary>
        [Theory]
        [InlineData(2, 0, 2, 0)]
        [InlineData(3, 1, 1, 18)]
        [InlineData(4, 0, 1, 0)]
        public void NewGameFromSeedDealsTheSameSetupTwice(int players, int gardnerPos, int gardnerCounter, int gardnerTurnPos)
        {
            // The same seed must deal the same setup twice, and another seed a different one.
            var game = Table.NewGame(players, 42);

            Assert.Equal(Deal(game), Deal(Table.NewGame(players, 42)));
            Assert.NotEqual(Deal(game), Deal(Table.NewGame(players, 43)));
            // Two beds per seat plus the central bed; with 3 players that is 7.
            Assert.Equal(2 * players + 1, game.AllFlowerbeds.Count);
            var dealt = game.Players.Values.SelectMany(p => p.FlowerbedsIds).Append(game.CentralFlowerBed).ToList();
            // No bed id is dealt twice across the seats and the centre.
            Assert.Equal(dealt.Count, dealt.Distinct().Count());
            Assert.All(game.Players.Values, p => Assert.Equal(2, p.Cats));
            // Each seat's first bed shows its light side and its second bed its dark side.
            Assert.All(game.Players.Values, p => Assert.Equal(new[] { false, true }, p.FlowerbedsIds.Select(id => game.AllFlowerbeds[id].Darkside)));
            // Every piece starts in the nursery or on the garden path exactly once. An empty
            // nursery cell would add a -1 and break the equality, so the nursery starts full.
            var pieces = game.Nursery.Pieces.Cast<int>().Concat(game.GardenPath).OrderBy(id => id);
            Assert.Equal(game.AllPieces.Keys.OrderBy(id => id), pieces);
            Assert.Equal(new[] { gardnerPos, gardnerCounter, gardnerTurnPos }, new[] { game.Nursery.GardnerPos, game.Nursery.GardnerCounter, game.Nursery.GardnerTurnPos });
        }

        [Fact]
        public void NewGameFromDescriptionSeatsPlayersInItsOrder()
        {
            var seats = Table.Seats(3);
            // The instance overload takes a whole game description instead of separate values.
            var game = new GameLogicController().CreateNewGame(new CustomGameDescription { GameId = Guid.NewGuid(), GameType = GameType.Online, TurnTimeInMinutes = 5, SortedPlayerNamePairs = seats, CustomGameTimeoutMode = CustomGameTimeoutMode.Disabled });

            // Seat order, first player, picture and turn time all come from the description as
            // given.
            Assert.Equal(seats.Select(s => s.Id), game.PlayerGuidsSorted);
            Assert.Equal(seats[0].Id, game.CurrentPlayer);
            Assert.Equal("pic2", game.Players[seats[2].Id].ImageUrl);
            Assert.Equal(TimeSpan.FromMinutes(5), game.MetaGameInfos.TimeForTurn);
        }

        [Fact]
        public void StartGamePromptsTheFirstPlayerToPlant()
        {
            var game = Table.NewGame(2, 5);
            var mm = Table.Start(game);

            Assert.Equal(GamePhase.PlantingPhase, game.GamePhase);
            // After start the last call is the first seat's turn prompt, with False as its retract
            // flag.
            Assert.Equal("InteractionPlayerTurn(" + game.PlayerGuidsSorted[0] + ",False)", mm.Calls.Last());
            // four tiles on the gardener's line leave no ramble
            Assert.True(game.Rambled);
            Assert.False(game.Placed);
        }

        [Fact]
        public void PlantingATilePlacesItAndRefusesAnOverlapOrOffBoardPlace()
        {
            var game = Table.NewGame(3, 11);
            var mm = Table.Start(game);
            var p = game.CurrentPlayer;
            // Takes the first tile placement the AI helper lists as legal for this seat.
            var move = BaseAILogic.GetAllPlantingPhaseChoices(game, p, false, 0, true).First(m => m.actionType == ActionType.PlacePiece);

            mm.RequestPlaceFlowerTile(p, move.pieceId, move.orientation, move.flipped, move.startCoordinate, move.flowerbedIndex, move.nurseryCoordinate);

            var bed = Table.Bed(game, p, move.flowerbedIndex);
            var piece = game.AllPieces[move.pieceId];
            // AND-ing the bed's occupied board with the piece's footprint returns the whole
            // footprint only when every square of the piece is now occupied.
            Assert.Equal(piece.currentBB(move.startCoordinate).bb, bed.OccupiedBB.bb & piece.currentBB(move.startCoordinate).bb);
            Assert.Equal(move.pieceId, bed.PieceTuples.Single().PieceId);
            // The nursery cell that held the piece is set to -1.
            Assert.Equal(-1, game.Nursery.Pieces[move.nurseryCoordinate.X, move.nurseryCoordinate.Y]);
            Assert.True(game.Placed);

            // Another tile from the gardener's line, aimed at the square the first tile already
            // covers.
            var other = NurseryController.GetPiecesFromCurrentGardnerPos(game.Nursery).First();
            var occupied = bed.OccupiedBB.bb;
            var overlap = Assert.Throws<Exception>(() => mm.RequestPlaceFlowerTile(p, other, 0, false, move.startCoordinate, move.flowerbedIndex, NurseryController.GetFlowerCoordinate(game.Nursery, other)));
            Assert.Equal("Cant place the piece", overlap.Message);
            // A start at X 5 is refused as well.
            Assert.Throws<Exception>(() => mm.RequestPlaceFlowerTile(p, other, 0, false, new Coordinate(5, 0), move.flowerbedIndex, NurseryController.GetFlowerCoordinate(game.Nursery, other)));
            // Neither refused request changes the bed.
            Assert.Equal(occupied, bed.OccupiedBB.bb);
            Assert.Single(bed.PieceTuples);
        }

        [Fact]
        public void CatsAndFlowerpotsTakeAFreeSpotAndATakenSpotIsRefused()
        {
            var game = Table.NewGame(2, 3);
            var mm = Table.Start(game);
            var p = game.CurrentPlayer;
            // First free single square the helper lists across the seat's beds.
            var spot = BaseAILogic.GetAllPlaceSinglePieceChoices(game, p, false, 0).First();
            var bed = Table.Bed(game, p, spot.flowerbedIndex);

            mm.RequestPlaceCat(p, spot.startCoordinate, spot.flowerbedIndex);

            // Seats start with 2 cats, so one placement leaves 1.
            Assert.Equal(1, game.Players[p].Cats);
            Assert.True(BB5x5.SquareOn(bed.PlacedCatsBB, spot.startCoordinate.X, spot.startCoordinate.Y));
            Assert.True(mm.Saw("DisplayPlaceCat"));
            // A square holding a cat refuses a second cat and a flowerpot, and the refusals spend
            // nothing.
            Assert.Throws<Exception>(() => mm.RequestPlaceCat(p, spot.startCoordinate, spot.flowerbedIndex));
            Assert.Throws<Exception>(() => mm.RequestPlaceFlowerpot(p, spot.startCoordinate, spot.flowerbedIndex));
            Assert.Equal(1, game.Players[p].Cats);
            Assert.Equal(0, bed.PlacedFlowerpotsCount);

            // Next free square on the same bed, used for the flowerpot.
            var potSpot = BaseAILogic.GetAllPlaceSinglePieceChoices(game, p, false, 0).First(m => m.flowerbedIndex == spot.flowerbedIndex);
            mm.RequestPlaceFlowerpot(p, potSpot.startCoordinate, potSpot.flowerbedIndex);
            Assert.Equal(1, bed.PlacedFlowerpotsCount);
            Assert.True(BB5x5.SquareOn(bed.PlacedFlowerpotsBB, potSpot.startCoordinate.X, potSpot.startCoordinate.Y));
            Assert.True(game.Placed);

            // This spends the last cat, so the next cat request fails with no cats left.
            var lastCat = BaseAILogic.GetAllPlaceSinglePieceChoices(game, p, false, 0).First();
            mm.RequestPlaceCat(p, lastCat.startCoordinate, lastCat.flowerbedIndex);
            var noCat = BaseAILogic.GetAllPlaceSinglePieceChoices(game, p, false, 0).First();
            Assert.Equal("Player has no cats", Assert.Throws<Exception>(() => mm.RequestPlaceCat(p, noCat.startCoordinate, noCat.flowerbedIndex)).Message);
        }

        [Fact]
        public void RambleSpendsACatAndRefillsTheGardenersLine()
        {
            var game = Table.NewGame(2, 9);
            var mm = Table.Start(game);
            // Plays until a seat has neither rambled nor placed, has no prompt open and holds a
            // cat, which is when a ramble is allowed.
            Assert.True(Table.PlayUntil(game, mm, () => !game.Rambled && !game.Placed && game.RoundDescription.ActionToComplete == null && game.Players[game.CurrentPlayer].Cats > 0));
            var p = game.CurrentPlayer;
            var cats = game.Players[p].Cats;
            // Empty cells on the gardener's line, and the garden-path pieces expected to fill
            // them, taken from the front of the path.
            var line = NurseryController.GetCoordinatesFromCurrentGardner(game.Nursery.GardnerPos);
            var empty = line.Where(c => game.Nursery.Pieces[c.X, c.Y] == -1).ToList();
            var comingIn = game.GardenPath.Take(empty.Count).ToList();

            mm.RequestRamble(p);

            Assert.Equal(cats - 1, game.Players[p].Cats);
            // The empty cells, in line order, take the path pieces in path order.
            Assert.Equal(comingIn, empty.Select(c => game.Nursery.Pieces[c.X, c.Y]));
            Assert.Equal("DisplayRefillNursery(" + empty.Count + ",True)", mm.Last("DisplayRefillNursery"));
            Assert.Equal(GamePhase.PlantingPhase, game.GamePhase);
            // A second ramble in the same turn is refused.
            Assert.Equal("Already rambled or placed a piece", Assert.Throws<Exception>(() => mm.RequestRamble(p)).Message);

            // The corner spots 9 and 19 reach the same diagonal from its two ends, nearest first.
            Assert.Equal(NurseryController.GetCoordinatesFromCurrentGardner(9).Select(c => (c.X, c.Y)).Reverse(),
                         NurseryController.GetCoordinatesFromCurrentGardner(19).Select(c => (c.X, c.Y)));
        }

        [Fact]
        public void EndTurnMovesTheGardenerAndPassesTheTurn()
        {
            var game = Table.NewGame(2, 8);
            var mm = Table.Start(game);
            var first = game.CurrentPlayer;
            // Ending a turn before any placement is refused.
            Assert.Equal("Player didn't place a piece", Assert.Throws<Exception>(() => mm.RequestEndTurn(first)).Message);
            // Step makes the seat's first move so that ending the turn becomes legal.
            Table.Step(game, mm);
            var position = game.Nursery.GardnerPos;

            mm.RequestEndTurn(first);

            Assert.Equal(game.PlayerGuidsSorted[1], game.CurrentPlayer);
            // The gardener moves one position, and the recorded False shows its counter was not
            // raised by this move.
            Assert.Equal(position + 1, game.Nursery.GardnerPos);
            Assert.Equal("DisplayAdvanceGarnder(False)", mm.Last("DisplayAdvanceGarnder"));
            // The seat that just passed can no longer end a turn.
            Assert.Equal("Wrong player", Assert.Throws<Exception>(() => mm.RequestEndTurn(first)).Message);
        }

        /// <summary>
        /// Player count and seed for each run.
        /// </summary>
        [Theory]
        [InlineData(2, 1)]
        [InlineData(3, 2)]
        [InlineData(4, 3)]
        public void AWholeGameRunsItsRoundsDiscardsInTheLastAndEndsWithRanks(int players, int seed)
        {
            var game = Table.NewGame(players, seed);
            var mm = Table.Start(game);
            var rounds = new HashSet<int>();
            // Add returns false for a counter value already seen, so the condition holds from the
            // second check at counter 6 on, once the last round is under way.
            Assert.True(Table.PlayUntil(game, mm, () => !rounds.Add(game.Nursery.GardnerCounter) && game.Nursery.GardnerCounter == 6));
            // Each bed slot emptied to -1 must match one discard display.
            var emptied = game.Players.Values.Sum(p => p.FlowerbedsIds.Count(id => id == -1));
            Assert.Equal(emptied, mm.Calls.Count(c => c.StartsWith("DisplayDiscardFlowerBed(")));
            // Every bed still held carries more than two tiles.
            Assert.All(game.Players.Values.SelectMany(p => p.FlowerbedsIds).Where(id => id != -1), id => Assert.True(game.AllFlowerbeds[id].PieceTuples.Count > 2));

            // A condition that never holds plays on until the game ends or the step limit is
            // reached.
            Table.PlayUntil(game, mm, () => false);

            Assert.Equal(GamePhase.EndPhase, game.GamePhase);
            Assert.True(game.MetaGameInfos.GameEnded);
            // The counters seen form one run of consecutive values ending at the final counter;
            // for example rounds 2 to 6 with a final counter of 6 give Range(2, 5).
            Assert.Equal(Enumerable.Range(game.Nursery.GardnerCounter - rounds.Count + 1, rounds.Count), rounds.OrderBy(r => r));
            var scores = mm.Victory.Select(id => game.Players[id].ScorePlayer()).ToList();
            // Victory lists seats from highest score to lowest.
            Assert.Equal(scores.OrderByDescending(s => s), scores);
            var ranks = mm.Victory.Select(id => game.MetaGameInfos.PlayerIdRankDictionary[id]).ToList();
            // The last seat has rank 0. Going up the list, a tie keeps the rank of the seat behind
            // it and any other step adds one; scores 30, 30, 12 give ranks 1, 1, 0.
            Assert.Equal(0, ranks.Last());
            for (int i = 1; i < ranks.Count; i++)
                Assert.Equal(scores[i] == scores[i - 1] ? ranks[i - 1] : ranks[i - 1] - 1, ranks[i]);
        }

        [Fact]
        public void AFilledBedIsScoredReturnedInTheChosenOrderFlippedAndSwappedWithTheCentre()
        {
            var game = Table.NewGame(2, 4);
            var mm = Table.Start(game);
            // Plays until a scored bed's pieces must be sent back to the garden path.
            Assert.True(Table.PlayUntil(game, mm, () => game.RoundDescription.ActionToComplete is RefillGardenPathAction));
            var p = game.Players[game.CurrentPlayer];
            var index = ((RefillGardenPathAction)game.RoundDescription.ActionToComplete).FlowerbedIndex;
            var scored = p.FlowerbedsIds[index];
            var central = game.CentralFlowerBed;
            var darkside = game.AllFlowerbeds[scored].Darkside;
            // The prompt offers the bed's tiles in the order they sit in its tuples.
            var returned = mm.PiecesToReturn;
            var levels = p.FlowerpotsScorers.Sum() + p.PlantCoversScorers.Sum();
            Assert.Equal(game.AllFlowerbeds[scored].PieceTuples.Select(t => t.PieceId), returned);
            // The scored bed comes before counter 6.
            Assert.True(game.Nursery.GardnerCounter < 6);

            // Step answers with the offered pieces reversed.
            Table.Step(game, mm);

            // The old central bed takes the scored bed's slot, and the scored bed moves to the
            // centre empty and turned over.
            Assert.Equal(central, p.FlowerbedsIds[index]);
            Assert.Equal(scored, game.CentralFlowerBed);
            Assert.Equal(!darkside, game.AllFlowerbeds[scored].Darkside);
            Assert.Empty(game.AllFlowerbeds[scored].PieceTuples);
            // The reversed answer ends up at the tail of the garden path in that same order.
            Assert.Equal(returned.Reverse(), game.GardenPath.Skip(game.GardenPath.Count - returned.Length));
            Assert.Equal("DisplayChangeFlowerbeds(" + scored + "," + central + ")", mm.Last("DisplayChangeFlowerbeds"));
            // Once the follow-up prompts are answered, the seat's total track level has risen.
            Assert.True(Table.PlayUntil(game, mm, () => game.RoundDescription.ActionToComplete == null));
            Assert.True(p.FlowerpotsScorers.Sum() + p.PlantCoversScorers.Sum() > levels);
        }

        /// <summary>
        /// Starts the game, sets the current seat's flowerpot or plant-cover levels, forces an
        /// advance prompt of the given amount and answers it with the given track index. The game
        /// must be fresh, since Start runs here, and the returned manager holds the callbacks to
        /// check.
        /// </summary>
        private static RecordingMessageManager Advance(Game game, bool flowerpot, int amount, int[] levels, int index)
        {
            var mm = Table.Start(game);
            var player = game.Players[game.CurrentPlayer];
            if (flowerpot) player.FlowerpotsScorers = levels; else player.PlantCoversScorers = levels;
            game.RoundDescription.ActionToComplete = new AdvanceScoringCubeAction { Flowerpot = flowerpot, Amount = amount };
            game.RoundDescription.ReplyType = ReplyType.Integer;
            mm.RequestCompleteInteger(game.CurrentPlayer, index);
            return mm;
        }

        [Fact]
        public void AdvancingACubeAwardsCatsBeehivesAndBonusPots()
        {
            var game = Table.NewGame(2, 1);
            // Pot track 0 goes from 5 by 3 to 8 and earns a cat, taking the seat from 2 cats to 3.
            var mm = Advance(game, true, 3, new[] { 5, 4, 0 }, 0);
            Assert.Equal(8, game.Players[game.CurrentPlayer].FlowerpotsScorers[0]);
            Assert.Equal(3, game.Players[game.CurrentPlayer].Cats);
            Assert.True(mm.Saw("DisplayEarnCat"));
            // a third cat must be placed at once
            Assert.IsType<PlaceCatAction>(game.RoundDescription.ActionToComplete);

            game = Table.NewGame(2, 1);
            // Plant-cover track 1 goes from 7 to 8 and earns no cat; the seat then holds 2
            // beehives and one token counts as awarded.
            mm = Advance(game, false, 1, new[] { 3, 7, 8 }, 1);
            Assert.Equal(8, game.Players[game.CurrentPlayer].PlantCoversScorers[1]);
            Assert.Equal(2, game.Players[game.CurrentPlayer].Cats);
            Assert.Equal(2, game.Players[game.CurrentPlayer].Beehives);
            Assert.Equal(1, game.BeehiveTokensAwarded);

            game = Table.NewGame(2, 1);
            game.BeehiveTokensAwarded = 1;
            // With one token already awarded, an advance of 5 from 14 is shown as 2 steps and the
            // seat holds 1 beehive.
            mm = Advance(game, true, 5, new[] { 14, 4, 4 }, 0);
            Assert.Equal("DisplayAdvanceScoringCube(True,0,2)", mm.Last("DisplayAdvanceScoringCube"));
            Assert.Equal(1, game.Players[game.CurrentPlayer].Beehives);

            game = Table.NewGame(2, 1);
            // Track 2 going from 0 by 3 earns a flowerpot, not a cat, and opens a bonus pot
            // placement.
            mm = Advance(game, true, 3, new[] { 5, 4, 0 }, 2);
            Assert.True(mm.Saw("DisplayEarnFlowerpot"));
            Assert.False(mm.Saw("DisplayEarnCat"));
            Assert.True(((PlaceFlowerpotAction)game.RoundDescription.ActionToComplete).bonusPot);

            game = Table.NewGame(2, 1);
            // An advance on a track already at 16 is refused.
            Assert.Throws<Exception>(() => Advance(game, true, 3, new[] { 16, 4, 0 }, 0));
        }

        [Fact]
        public void TheLastRoundAsksForTheTrackThenTheCubeToRetract()
        {
            var game = Table.NewGame(2, 6);
            var mm = Table.Start(game);
            // Plays until a retract prompt where both tracks may be retracted, so the seat must
            // first choose the track with a boolean.
            Assert.True(Table.PlayUntil(game, mm, () => game.RoundDescription.ActionToComplete is RetractScoringCubeAction && game.Players[game.CurrentPlayer].ListOfAllowedScoreTracksToRetract().Count == 2));
            Assert.Equal(6, game.Nursery.GardnerCounter);
            var player = game.Players[game.CurrentPlayer];
            Assert.Equal(ReplyType.Boolean, game.RoundDescription.ReplyType);
            Assert.Equal("InteractionPlayerTurn(" + player.Id + ",True)", mm.Last("InteractionPlayerTurn"));

            // True picks the flowerpot track, which is then asked to go back by 2.
            mm.RequestCompleteBoolean(player.Id, true);
            Assert.Equal("InteractionRetractScoringCube(True,2)", mm.Calls.Last());
            // A cube below 2 cannot go back by 2; this check runs only when such a cube exists.
            var low = Array.FindIndex(player.FlowerpotsScorers, l => l < 2);
            if (low >= 0)
                Assert.Equal("Must be able to move scorer down 2!", Assert.Throws<Exception>(() => mm.RequestCompleteInteger(player.Id, low)).Message);
            var index = Array.FindIndex(player.FlowerpotsScorers, l => l >= 2);
            var level = player.FlowerpotsScorers[index];
            mm.RequestCompleteInteger(player.Id, index);

            // A cube at 16 drops to 15 and any other by 2; for example 7 becomes 5.
            Assert.Equal(level == 16 ? 15 : level - 2, player.FlowerpotsScorers[index]);

            // The computer picks a track it can retract on: with every plant cover cube at 0 that is the pots.
            player.PlantCoversScorers = new[] { 0, 0, 0 };
            player.FlowerpotsScorers = new[] { 3, 3, 3 };
            Assert.True(BaseAILogic.SmartScoringTypeChoice(game, player.Id));
        }

        [Fact]
        public void SurrenderAndTakeoverHandSeatsToTheComputerAndEndAGameWithTooFewHumans()
        {
            var game = Table.NewGame(3, 4);
            var mm = Table.Start(game);
            var ids = game.PlayerGuidsSorted;

            // Surrender turns the seat into a computer seat marked as dropped out, and with two
            // humans left play goes on.
            GameLogicController.Surrender(game, ids[1], mm);
            Assert.True(game.Players[ids[1]].IsAI && game.Players[ids[1]].DroppedOut);
            Assert.Equal("DisplayAITakeover(" + ids[1] + ")", mm.Calls.Last());
            Assert.Equal(GamePhase.PlantingPhase, game.GamePhase);

            // Handing the third seat to the computer leaves one human, so the game ends at once
            // and that human comes first.
            GameLogicController.AITakeOver(game, ids[2], mm);
            Assert.Equal("ai_0", game.Players[ids[2]].ImageUrl);
            Assert.Equal(GamePhase.EndPhase, game.GamePhase);
            Assert.Equal(ids[0], mm.Victory.First());
            Assert.Equal(1, game.MetaGameInfos.PlayerIdRankDictionary[ids[0]]);

            var casual = Table.NewGame(3, 4);
            var casualMm = Table.Start(casual);
            // Computer seats set up front do not end the game; it ends once both humans have
            // surrendered.
            new GameLogicController().SetCasualAIPlayers(casual, new List<Guid> { casual.PlayerGuidsSorted[2] }, casualMm);
            Assert.True(casual.Players[casual.PlayerGuidsSorted[2]].IsAI);
            Assert.Equal(GamePhase.PlantingPhase, casual.GamePhase);
            GameLogicController.Surrender(casual, casual.PlayerGuidsSorted[0], casualMm);
            GameLogicController.Surrender(casual, casual.PlayerGuidsSorted[1], casualMm);
            Assert.Equal(GamePhase.EndPhase, casual.GamePhase);
        }

        [Fact]
        public void StandingsRankRunningScoresWithTiesSharingARank()
        {
            var game = Table.NewGame(3, 1);
            var ids = game.PlayerGuidsSorted;
            // Seat 0 scores 20 from a pot cube at 16, seat 1 shares its rank and seat 2 trails, so
            // the ranks are 1, 1, 0.
            game.Players[ids[0]].FlowerpotsScorers = new[] { 16, 0, 0 };
            game.Players[ids[1]].PlantCoversScorers = new[] { 8, 0, 0 };
            game.Players[ids[2]].Beehives = 1;
            // A seed stored in the network info must come back through the additional game data.
            game.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = new CXGAdditionalData { RandomSeed = 7 } };

            var ranks = new GameLogicController().GetCurrentGamePosition(game);

            Assert.Equal(new[] { 1, 1, 0 }, ids.Select(id => ranks[id]));
            Assert.Equal(20f, game.Players[ids[0]].Score);
            Assert.Equal(7, ((CXGAdditionalData)new GameLogicController().GetAdditionalGameData(game)).RandomSeed);
        }

        [Fact]
        public void ReloadRebuildsARecordedGameToTheSameState()
        {
            var game = Table.NewGame(3, 21);
            var mm = Table.Start(game);
            // Plays a full game while the manager records every request.
            Table.PlayUntil(game, mm, () => false);
            Assert.Equal(GamePhase.EndPhase, game.GamePhase);

            // A second game from the same seed is started and fed the recorded messages in order;
            // its state must then equal the first.
            var rebuilt = Table.NewGame(3, 21);
            var reload = new ReloadMessageManager { Game = rebuilt };
            new GameLogicController().StartGame(rebuilt, reload);
            foreach (var message in mm.Messages)
                reload.HandleMessage(message);

            Assert.Equal(State(game), State(rebuilt));
        }

        [Fact]
        public void ASavedGameLoadsBackAndDrawsTheSameRandomNumbers()
        {
            var game = Table.NewGame(2, 13);
            var mm = Table.Start(game);
            Table.PlayUntil(game, mm, () => game.Nursery.GardnerCounter == 3);
            // Auto type names let the serialiser restore the concrete type behind a member
            // declared with a base or interface type.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

            var loaded = JsonConvert.DeserializeObject<Game>(JsonConvert.SerializeObject(game, settings), settings);

            Assert.Equal(State(game), State(loaded));
            // The next random draw matches too, so the generator's state is part of the save.
            Assert.Equal(game.RandGenerator.Next(1000), loaded.RandGenerator.Next(1000));
        }
    }
}
