/*
 * Tests the computer players and the game logic's take-back on a headless game with no client.
 * NewGame seats only AI players. The tests then run whole games synchronously through
 * SyncMessageManager or AIMessageManager, so StartGame returns with the game already finished.
 * State renders every field a take-back must restore into one string. The undo tests compare that
 * string before a step and after CXGTreeSearchAI.TakeBack rewinds PlayedActionList to a mark.
 * UndoChecker wraps a search AI and tries each step on a copy before the real game moves on, while
 * SyncMessageManager applies each request at once and checks tiles against the nursery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using Xunit;

namespace LogicTests
{
    public class AITests
    {
        /// <summary>
        /// Only personality varies between tests; it picks the row of weights read from the
        /// embedded csv named in the call, and the other arguments stay fixed.
        /// </summary>
        private static CXGTreeSearchAI SearchAI(int personality)
        {
            return new CXGTreeSearchAI(true, 10, 1000, "garvoVo.Logic.CXG.AI.aiParams.csv", personality);
        }

        private static Game NewGame(int players, int seed)
        {
            // Seats are named P0, P1 and so on with fresh ids. The seed fixes the deal, and every
            // seat is switched to AI so that all prompts go to the AI.
            var seats = Enumerable.Range(0, players).Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "P" + i }).ToList();
            Game game = GameLogicController.CreateNewGame(GameType.Local, Guid.NewGuid(), 60, seats, CustomGameTimeoutMode.Disabled, seed);
            foreach (Player player in game.Players.Values)
            {
                player.IsAI = true;
            }
            return game;
        }

        /// <summary>
        /// Everything Undo must give back (not the statistics and the reply registers).
        /// </summary>
        private static string State(Game g)
        {
            // The first line holds the phase, turn flags, awards and the central bed. The second
            // holds the garden path and the nursery with the gardener. The third holds the queued
            // actions, the pending one and how many actions were played.
            var s = new List<string>
            {
                g.GamePhase + " " + g.CurrentPlayer + " " + g.Placed + g.Rambled + " " + g.BeehiveTokensAwarded + " " + g.CentralFlowerBed + " " + g.MetaGameInfos.GameEnded,
                string.Join(",", g.GardenPath), string.Join(",", g.Nursery.Pieces.Cast<int>()) + " " + g.Nursery.GardnerPos + "/" + g.Nursery.GardnerCounter,
                string.Join(",", g.RoundDescription.EnqueuedActions.Select(a => a.Type)) + " " + g.RoundDescription.ActionToComplete?.Type + " " + g.PlayedActionList.Count
            };
            // Per player in sorted order: cats, beehives, then bed ids and both scoring tracks
            // joined into one list.
            s.AddRange(g.PlayerGuidsSorted.Select(id => g.Players[id]).Select(p => p.Cats + " " + p.Beehives + " " + string.Join(",", p.FlowerbedsIds.Concat(p.FlowerpotsScorers).Concat(p.PlantCoversScorers))));
            foreach (Flowerbed b in g.AllFlowerbeds.Values)
            {
                // Per bed: side, occupancy, cat and pot masks and counts, and each planted piece's
                // placement. The piece's own current orientation and flip are listed next to the
                // placement, so a take-back that restores one but not the other shows up.
                s.Add(b.Darkside + " " + b.OccupiedBB.bb + " " + b.PlacedCatsBB.bb + " " + b.PlacedFlowerpotsBB.bb + " " + b.PlacedFlowerpotsCount + " " + b.PlacedPlantCoversCount + " "
                      + string.Join(";", b.PieceTuples.Select(t => t.PieceId + ":" + t.Orientation + t.Flipped + t.Coordinate.X + t.Coordinate.Y + ":" + g.AllPieces[t.PieceId].Orientation + g.AllPieces[t.PieceId].Flipped)));
            }
            return string.Join("\n", s);
        }

        [Theory]
        [InlineData(2, 11)]
        [InlineData(3, 12)]
        [InlineData(4, 13)]
        public void ComputerPlayersFinishWholeGames(int players, int seed)
        {
            var controller = new GameLogicController();
            // Each AI plays the same seeded game through the synchronous manager. The game must
            // end, rank every player and have at least four nursery tiles per player.
            foreach (ICXGAI ai in new ICXGAI[] { new CXGTestAI(), SearchAI(0) })
            {
                Game game = NewGame(players, seed);
                var mm = new SyncMessageManager { Game = game, Ai = ai };
                controller.StartGame(game, mm);
                Assert.True(game.MetaGameInfos.GameEnded);
                Assert.Equal(players, game.MetaGameInfos.PlayerIdRankDictionary.Count);
                Assert.True(mm.Tiles >= 4 * players);
            }
            // A third run goes through AIMessageManager with personality 1, so that manager also
            // plays a full game.
            Game searched = NewGame(players, seed);
            controller.StartGame(searched, new AIMessageManager { game = searched, Ai = SearchAI(1) });
            Assert.True(searched.MetaGameInfos.GameEnded);
        }

        [Fact]
        public void TakingBackEachStepRestoresTheGame()
        {
            // A four-player game played by the search AI, with every planting move and end of turn
            // tried on a copy first.
            var checker = new UndoChecker(SearchAI(0));
            Game game = NewGame(4, 8);
            new GameLogicController().StartGame(game, new SyncMessageManager { Game = game, Ai = checker });
            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.Empty(checker.Mismatches);
            // Except leaves the listed types that were never taken back, so this holds only if the
            // game exercised each of them at least once.
            Assert.Empty(new[] { ActionType.PlacePiece, ActionType.PlaceCat, ActionType.PlaceFlowerpot, ActionType.Ramble, ActionType.RefillNursery, ActionType.ScoreFlowerbed,
                ActionType.RefillGardenPath, ActionType.AdvanceScoringCube, ActionType.AwardBeehive, ActionType.ContinueAction, ActionType.GardenerPhase,
                ActionType.StartTurnPhase, ActionType.RefillPhase, ActionType.RetractScoringCube }.Except(checker.Undone));

            // An accepted optional step runs before what is queued; taking it back leaves the queue as it was.
            game = NewGame(2, 3);
            new GameLogicController().StartGame(game, new CXGDummyMessageManager());
            var queued = new RambleAction();
            game.RoundDescription.EnqueuedActions.Add(queued);
            var optional = new OptionalAction { Action = new PlaceCatAction() };
            game.RoundDescription.ActionToComplete = optional;
            game.RoundDescription.ReplyType = ReplyType.Boolean;
            // The ramble is queued and the optional cat is set as a pending boolean prompt by
            // hand, then accepted for the current player.
            GameLogicController.RequestCompleteBoolean(game, game.CurrentPlayer, true, new CXGDummyMessageManager(), false);
            ActionController.UndoOptionalAction(game, new CXGDummyMessageManager(), optional);
            Assert.Equal(new CXGActionBase[] { queued }, game.RoundDescription.EnqueuedActions);
        }

        [Fact]
        public void SearchFollowsItsWeightsRowAndLeavesTheCopyAsGiven()
        {
            Game game = NewGame(2, 4);
            new GameLogicController().StartGame(game, new CXGDummyMessageManager());
            string before = State(game);
            // Every planting choice is listed once, so both searches pick from the same list.
            List<BaseAILogic.Move> choices = BaseAILogic.GetAllPlantingPhaseChoices(game, game.CurrentPlayer, true, 10);
            var copy = new Game(game);
            // The search gets a copy, and afterwards neither that copy nor the game may differ, so
            // the search must leave any game it explores as it found it.
            BaseAILogic.Move first = SearchAI(0).BestMove(copy, game.CurrentPlayer, choices);
            Assert.Equal(before, State(copy));
            Assert.Equal(before, State(game));
            // Personality 2 must choose a different move from personality 0 on the same copy and
            // choices. The moves are compared on type, piece, orientation, flip, bed and start
            // cell.
            BaseAILogic.Move other = SearchAI(2).BestMove(copy, game.CurrentPlayer, choices);
            Assert.NotEqual((first.actionType, first.pieceId, first.orientation, first.flipped, first.flowerbedIndex, first.startCoordinate.X, first.startCoordinate.Y),
                            (other.actionType, other.pieceId, other.orientation, other.flipped, other.flowerbedIndex, other.startCoordinate.X, other.startCoordinate.Y));
        }

        [Fact]
        public void ServerHostPlaysAGameWithAClientSeatAndComputerSeats()
        {
            var log = new System.IO.StringWriter();
            // The server program plays a whole game for the argument 3 and returns 0. Its log must
            // show a client tile request, the server ending the client's turn, a computer seat
            // planting and the final standings.
            Assert.Equal(0, ServerHost.Program.Run(3, log));
            string output = log.ToString();
            Assert.Contains("client signal RequestPlaceFlowerTileSignal", output);
            Assert.Contains("server ends the client's turn", output);
            Assert.Contains("Computer2 plants tile", output);
            Assert.Contains("Final standings", output);
        }

        [Fact]
        public void TakingBackACubeMoveThatEarnsTheBonusPotAndAQueuedCatRestoresTheWholeGame()
        {
            Game game = NewGame(2, 1);
            new GameLogicController().StartGame(game, new CXGDummyMessageManager());
            Player player = game.Players[game.CurrentPlayer];
            // The current player gets 2 cats and a pot track at 16, with a queued advance of 7 on
            // the pot track. With Placed set, continuing the game plays that advance first.
            player.FlowerpotsScorers = new[] { 16, 16, 0 };
            player.Cats = 2;
            game.Placed = true;
            game.RoundDescription.EnqueuedActions.Add(new AdvanceScoringCubeAction { Flowerpot = true, Amount = 7 });
            // Works on a copy, so the original's PlayedActionList count marks where the copy's new
            // actions begin.
            var copy = new Game(game);
            string before = State(copy);
            var mm = new AIMessageManager { game = copy, Ai = SearchAI(0) };

            mm.ContinueGame(true);
            // The advance is followed by a flowerpot placement and then a cat placement, which are
            // the first three actions after the mark.
            Assert.Equal(new[] { ActionType.AdvanceScoringCube, ActionType.PlaceFlowerpot, ActionType.PlaceCat },
                copy.PlayedActionList.Skip(game.PlayedActionList.Count).Select(a => a.Type).Take(3));
            // Rewinds every action after the mark; the copy must then match its state from before
            // the advance.
            CXGTreeSearchAI.TakeBack(copy, mm, game.PlayedActionList.Count);

            Assert.Equal(before, State(copy));

            // The seat's own search meets that move when one tile fills a bed that scores seven pots.
            game = NewGame(2, 1);
            new GameLogicController().StartGame(game, new CXGDummyMessageManager());
            player = game.Players[game.CurrentPlayer];
            player.FlowerpotsScorers = new[] { 16, 16, 0 };
            player.Cats = 2;
            Flowerbed bed = game.AllFlowerbeds[player.FlowerbedsIds[0]];
            BaseAILogic.Move filling = BaseAILogic.GetAllPlantingPhaseChoices(game, player.Id, true, 10, true).First(m => m.actionType == ActionType.PlacePiece && m.flowerbedIndex == 0);
            Piece piece = game.AllPieces[filling.pieceId];
            piece.Orientation = filling.orientation;
            piece.Flipped = filling.flipped;
            // Every cell is marked occupied except the chosen tile's footprint and the light
            // side's base pot and cover cells, so that one tile fills the bed.
            bed.OccupiedBB = new BB5x5(BB5x5.ALL_MASK & ~(piece.currentBB(filling.startCoordinate) | bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB).bb);
            bed.PlacedFlowerpotsCount = 7;
            // Not placed and no retract prompt, so the turn goes to the AI's planting phase. While
            // exploring it meets the same cube move, and it must still end by placing a tile.
            new SyncMessageManager { Game = game, Ai = SearchAI(0) }.InteractionPlayerTurn(player.Id, false);
            Assert.True(game.Placed);
        }

        /// <summary>
        /// Before each planting move and each end of turn, plays the step on a copy up to the next
        /// prompt, takes it back and compares.
        /// </summary>
        private class UndoChecker : CXGTestAI, ICXGAI
        {
            /// <summary>
            /// Search AI that makes the real choices; this class only adds the checks.
            /// </summary>
            private readonly CXGTreeSearchAI ai;
            /// <summary>
            /// One entry per failed take-back: the action types played, then the state before and
            /// after, separated by ---.
            /// </summary>
            public readonly List<string> Mismatches = new List<string>();
            /// <summary>
            /// Every action type that some checked step played and then took back.
            /// </summary>
            public readonly HashSet<ActionType> Undone = new HashSet<ActionType>();

            public UndoChecker(CXGTreeSearchAI ai)
            {
                this.ai = ai;
            }

            private void Check(Game game, Guid playerId, Action<Game, AIMessageManager> step)
            {
                // Each check plays on a fresh copy with its own AIMessageManager, so the real game
                // never sees the trial step, which runs until the next prompt.
                var copy = new Game(game);
                var mm = new AIMessageManager { game = copy, Ai = ai };
                string before = State(copy);
                int mark = copy.PlayedActionList.Count;
                step(copy, mm);
                // The types are recorded before TakeBack, because rewinding removes them from
                // PlayedActionList.
                Undone.UnionWith(copy.PlayedActionList.Skip(mark).Select(a => a.Type));
                string steps = string.Join(",", copy.PlayedActionList.Skip(mark).Select(a => a.Type));
                CXGTreeSearchAI.TakeBack(copy, mm, mark);
                if (State(copy) != before)
                {
                    Mismatches.Add(steps + "\n" + before + "\n---\n" + State(copy));
                }
            }

            /// <summary>
            /// These new methods, together with ICXGAI repeated in the base list, re-implement the
            /// interface, so calls through ICXGAI reach them instead of CXGTestAI's; members not
            /// redeclared still run CXGTestAI's. Only a fresh planting prompt is checked: one move
            /// of each action type plus the search's best move found on a copy. Then the search
            /// plays the real move.
            /// </summary>
            public new void PlantingPhase(Game game, ICXGMessageManager messageManager, Guid playerId, bool nocats = false)
            {
                if (!game.Placed && game.RoundDescription.ActionToComplete == null && game.Players[playerId].HasFlowerbed())
                {
                    List<BaseAILogic.Move> choices = BaseAILogic.GetAllPlantingPhaseChoices(game, playerId, true, 10, nocats);
                    foreach (BaseAILogic.Move move in choices.GroupBy(m => m.actionType).Select(m => m.First()).Append(ai.BestMove(new Game(game), playerId, choices)))
                    {
                        Check(game, playerId, (copy, mm) => BaseAILogic.RequestAppropriateAction(copy, move, playerId, mm));
                    }
                }
                ai.PlantingPhase(game, messageManager, playerId, nocats);
            }

            /// <summary>
            /// End of turn is checked only when no action waits for completion.
            /// </summary>
            public new void PlayerEndTurn(Game game, ICXGMessageManager messageManager, Guid playerId, bool forceend = false)
            {
                if (game.RoundDescription.ActionToComplete == null)
                {
                    Check(game, playerId, (copy, mm) => mm.RequestEndTurn(playerId));
                }
                ai.PlayerEndTurn(game, messageManager, playerId, forceend);
            }

            /// <summary>
            /// The remaining prompts go straight to the search AI without any check.
            /// </summary>
            public new void AdvanceScoringCube(Game game, ICXGMessageManager messageManager, Guid playerId, bool flowerpot, int amount)
            {
                ai.AdvanceScoringCube(game, messageManager, playerId, flowerpot, amount);
            }

            public new void RetractScoringCube(Game game, ICXGMessageManager messageManager, Guid playerId, bool flowerpot, int amount)
            {
                ai.RetractScoringCube(game, messageManager, playerId, flowerpot, amount);
            }

            public new void ChooseScoringTypeToRetract(Game game, ICXGMessageManager messageManager, Guid playerId)
            {
                ai.ChooseScoringTypeToRetract(game, messageManager, playerId);
            }

            public new void PlaceCat(Game game, ICXGMessageManager messageManager, Guid playerId)
            {
                ai.PlaceCat(game, messageManager, playerId);
            }

            public new void PlaceFlowerpot(Game game, ICXGMessageManager messageManager, Guid playerId)
            {
                ai.PlaceFlowerpot(game, messageManager, playerId);
            }

            public new void RefillGardenPath(Game game, ICXGMessageManager messageManager, Guid playerId, int[] pieceIds)
            {
                ai.RefillGardenPath(game, messageManager, playerId, pieceIds);
            }
        }

        /// <summary>
        /// Plays every request on the game at once and hands every prompt straight to the AI, as
        /// AIMessageManager does for any ICXGAI; checks that each tile comes from the gardener's row.
        /// </summary>
        private class SyncMessageManager : CXGDummyMessageManager, ICXGMessageManager
        {
            /// <summary>
            /// The game this manager drives, the AI that answers its prompts, and the count of
            /// tiles placed outside the end phase.
            /// </summary>
            public Game Game;
            public ICXGAI Ai;
            public int Tiles;

            /// <summary>
            /// As in UndoChecker, these new members re-implement ICXGMessageManager, so logic
            /// calling through the interface reaches them rather than CXGDummyMessageManager's.
            /// </summary>
            public new void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
            {
                if (Game.GamePhase != GamePhase.EndPhase)
                {
                    // Outside the end phase, a tile must be among those the gardener's position
                    // offers and must lie at the given nursery cell.
                    Assert.Contains(pieceId, NurseryController.GetPiecesFromCurrentGardnerPos(Game.Nursery));
                    Assert.Equal(pieceId, Game.Nursery.Pieces[nurseryCoordinate.X, nurseryCoordinate.Y]);
                    Tiles++;
                }
                // Passing this routes every follow-up prompt back here, so a whole game unwinds
                // inside one StartGame call.
                GameLogicController.RequestPlaceFlowerTile(Game, playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate, this, true);
            }
            public new void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex) => GameLogicController.RequestPlaceFlowerpot(Game, playerId, coordinate, flowerbedIndex, this, true);
            public new void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex) => GameLogicController.RequestPlaceCat(Game, playerId, coordinate, flowerbedIndex, this, true);
            public new void RequestCompleteInteger(Guid playerId, int integer) => GameLogicController.RequestCompleteInteger(Game, playerId, integer, this, true);
            public new void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex) => GameLogicController.RequestCompletePlacement(Game, playerId, coordinate, flowerbedIndex, this, true);
            public new void RequestCompleteIntegerArray(Guid playerId, int[] integerarray) => GameLogicController.RequestCompleteIntegerArray(Game, playerId, integerarray, this, true);
            public new void RequestCompleteBoolean(Guid playerId, bool boolean) => GameLogicController.RequestCompleteBoolean(Game, playerId, boolean, this, true);
            public new void RequestEndTurn(Guid playerId) => GameLogicController.RequestEndTurn(Game, playerId, this, true);
            public new void RequestRamble(Guid playerId) => GameLogicController.RequestRamble(Game, playerId, this, true);
            public new void InteractionChooseFlowerbedToScore(Guid playerId) => Ai.ChooseFlowerbedToScore(Game, this, playerId);
            public new void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount) => Ai.AdvanceScoringCube(Game, this, playerId, flowerpot, amount);
            public new void InteractionRetractScoringCube(Guid playerId, bool flowerpot, int amount) => Ai.RetractScoringCube(Game, this, playerId, flowerpot, amount);
            /// <summary>
            /// A retract prompt asks which track to retract. Otherwise a player who has placed is
            /// asked to end the turn, and one who has not is asked to plant.
            /// </summary>
            public new void InteractionPlayerTurn(Guid playerId, bool tracktoretract)
            {
                if (tracktoretract)
                    Ai.ChooseScoringTypeToRetract(Game, this, playerId);
                else if (Game.Placed)
                    Ai.PlayerEndTurn(Game, this, playerId, false);
                else
                    Ai.PlantingPhase(Game, this, playerId, false);
            }
            public new void InteractionPlaceCat(Guid playerId) => Ai.PlaceCat(Game, this, playerId);
            public new void InteractionPlaceFlowerpot(Guid playerId) => Ai.PlaceFlowerpot(Game, this, playerId);
            /// <summary>
            /// The bed index is dropped; the AI gets only the piece ids.
            /// </summary>
            public new void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedIndex) => Ai.RefillGardenPath(Game, this, playerId, pieceIds);
            public new void InteractionOptional(Guid playerId) => Ai.Optional(Game, this, playerId);
            public new void InteractionPlayerEndTurn(Guid playerId) => Ai.PlayerEndTurn(Game, this, playerId, false);
        }
    }
}
