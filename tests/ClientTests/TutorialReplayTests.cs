/*
 * Tests the tutorial lessons, the help video entry and game replays on the client. Lessons are
 * started by reflection through TutorialMenuManager's numbered StartTutorial methods. They are
 * followed through the text shown on the tutorial panel and the step counter on the top panel. A
 * scripted player answers each lesson step, either tapping the blocker or making the move the step
 * number asks for, until the lesson closes; the menu must then grey the finished lesson. The
 * replay test builds a recorded game on the logic side and feeds it to the client as a replay
 * command.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Commands;
using ClientHost;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.Logic.CXG.Model;
using UnityEngine;
using Xunit;

namespace ClientTests
{
    [Collection("Client")]
    public class TutorialReplayTests
    {
        /// <summary>
        /// Text of the tutorial panel, which tests compare with step keys such as tut100.
        /// </summary>
        private static string TutorialText
        {
            get { return TutorialScreenManager.Instance.Content.text; }
        }

        /// <summary>
        /// Step counter on the top panel, for example 1/15 at the start of lesson 1.
        /// </summary>
        private static string Counter
        {
            get { return TopPanelManager.Instance.TutorialState.text; }
        }

        [Theory]
        [InlineData(0, "tut000", "1/12")]
        [InlineData(1, "tut100", "1/15")]
        [InlineData(2, "tut200", "1/13")]
        [InlineData(3, "tut300", "1/9")]
        public void LessonsStartAtTheirFirstStep(int lesson, string text, string counter)
        {
            var s = Client.Build();
            // Lessons are picked by method name, so lesson 2 calls StartTutorial2.
            typeof(TutorialMenuManager).GetMethod("StartTutorial" + lesson).Invoke(TutorialMenuManager.Instance, null);
            Assert.True(s.RunUntil(() => TutorialText == text, 20));
            Assert.Equal(counter, Counter);
            Assert.True(s.Screen.InTutorial);
            Assert.False(s.Menu.gameObject.activeSelf);
            var game = Scene.Game;
            var human = game.PlayerGuidsSorted[0];
            // Every lesson seats the local player first, against the AI opponent, and starts in
            // the planting phase on the human's turn.
            Assert.Equal(new[] { "Local Player", "Alfred" }, game.PlayerGuidsSorted.Select(id => game.Players[id].Name));
            Assert.Equal(GamePhase.PlantingPhase, game.GamePhase);
            if (lesson == 1)
                Assert.Equal(-1, game.Nursery.Pieces[2, 0]);
            if (lesson == 2)
            {
                // the lesson deals the fixed beds 1 to 5
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, game.AllFlowerbeds.Keys.OrderBy(k => k));
                // The human holds beds 3 and 5, and bed 3 starts with five pieces planted.
                Assert.Equal(new[] { 3, 5 }, game.Players[human].FlowerbedsIds);
                Assert.Equal(5, game.AllFlowerbeds[3].PieceTuples.Count);
            }
            Assert.Equal(human, game.CurrentPlayer);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void LessonRunsToItsCloseAndTheMenuGreysIt(int lesson)
        {
            var s = Client.Build();
            var menu = TutorialMenuManager.Instance;
            var yesNo = YesNoActionPanelManager.Instance;
            typeof(TutorialMenuManager).GetMethod("StartTutorial" + lesson).Invoke(menu, null);
            // Each lesson's first key is tut followed by the lesson number times 100 in three
            // digits, so lesson 3 waits for tut300.
            Assert.True(s.RunUntil(() => TutorialText == "tut" + (lesson * 100).ToString("000"), 20));
            var human = Client.Human;
            // A lesson counts as closed once the continue prompt appears or the menu is back.
            Func<bool> closed = () => (yesNo.Panel.activeSelf && yesNo.Text.text == "ContinueTutorial") || s.Menu.gameObject.activeSelf;
            // At most 40 actions are tried, each followed by Settle(60) before the next check.
            for (int i = 0; i < 40 && !closed(); i++)
            {
                // a shown blocker waits for a tap on the text; otherwise the step asks for a move
                if (s.Tutorial.Blocker.activeSelf)
                    s.Tutorial.Clicked();
                else
                    Act(s, s.Screen.TutorialStep);
                s.Settle(60);
            }
            Assert.True(closed(), "lesson " + lesson + " stopped at " + TutorialText);
            // Lessons 0 to 2 end at the continue prompt. The test waits until the AI's turn is
            // over, then declines, which returns to the menu. Lesson 3 is expected to reach the
            // menu by itself.
            if (lesson < 3)
            {
                Assert.True(s.RunUntil(() => Scene.Game.CurrentPlayer == human && s.Idle, 60), "Alfred never ended his turn");
                yesNo.NoClicked();
            }
            Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf && s.Menu.MainPanel.activeSelf, 10));
            // After Init, the finished lesson's image is grey (0.5) and the next one stays white.
            // This is why images holds one more entry than the last lesson index.
            menu.Init();
            var images = new[] { menu.TutorialImage0, menu.TutorialImage1, menu.TutorialImage2, menu.TutorialImage3, menu.TutorialImage4 };
            Assert.Equal(new Color(.5f, .5f, .5f), images[lesson].color);
            Assert.Equal(Color.white, images[lesson + 1].color);
        }

        /// <summary>
        /// The move a lesson step asks of the user: plant a tile, place a flowerpot or cat, end the
        /// turn, ramble, order the garden-path refill, advance a scoring cube.
        /// </summary>
        private static void Act(Scene s, int step)
        {
            var game = Scene.Game;
            switch (step)
            {
                case 9:
                    // Takes the first offered tile that has any legal placement and plants it at
                    // the first such placement.
                    var tile = s.OfferedTiles().First(t => Scene.Placements(t.PieceIndex).Count > 0);
                    s.PlantTile(tile, Scene.Placements(tile.PieceIndex)[0]);
                    break;
                case 11:
                case 111:
                case 112:
                    // If the end-turn button does not take the click, the step wants a non-cat
                    // token instead, put at the first placement listed for piece 37.
                    if (!Scene.Click(s.EndTurnButton.GetComponent<UnityEngine.UI.Button>()))
                        Token(s, false, Scene.Placements(37)[0]);
                    break;
                case 104:
                case 106:
                    // Step 106 places a cat at piece 36's first placement; step 104 places a
                    // non-cat token at piece 37's.
                    Token(s, step == 106, Scene.Placements(step == 106 ? 36 : 37)[0]);
                    break;
                case 114:
                    // Step 114 only drags a cat token. Unlike Token, it confirms nothing.
                    s.DragToken(true, -1);
                    break;
                case 202:
                    // Step 202 uses a fixed spot: bed 0, cell 4,4.
                    Token(s, false, (0, 4, 4, 0, false));
                    break;
                case 205:
                    // The ids are copied into a list first, so each click works from the pieces as
                    // they stood when the step began. The clicks are spaced 0.1 apart.
                    foreach (var piece in game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[0]].PieceTuples.Select(t => t.PieceId).ToList())
                    {
                        s.ClickPiece(0, piece);
                        s.Run(0.1f);
                    }
                    break;
                case 212:
                    // Step 212 presses the first scoring button on the current player's info
                    // panel.
                    Scene.Click(Scene.ScoringButtons(s.InfoOf(game.CurrentPlayer))[0]);
                    break;
            }
        }

        /// <summary>
        /// Drags the token to the spot's bed and cell, lets it land for 0.3, then confirms. The
        /// spot's turns and flip are not used.
        /// </summary>
        private static void Token(Scene s, bool cat, (int bed, int x, int y, int turns, bool flip) spot)
        {
            s.DragToken(cat, spot.bed, spot.x, spot.y);
            s.Run(0.3f);
            s.PieceControl.Confirm();
        }

        [Fact]
        public void LessonEndOffersTheNextLessonAndExitAsksFirst()
        {
            var s = Client.Build();
            TutorialMenuManager.Instance.StartTutorial1();
            Assert.True(s.RunUntil(() => TutorialText == "tut100", 20));
            var yesNo = YesNoActionPanelManager.Instance;

            // Setting the step straight to 115 and advancing reaches the end of lesson 1 without
            // playing it, and that end must offer the next lesson.
            s.Screen.TutorialStep = 115;
            s.Screen.AdvanceTutorial();
            Assert.True(yesNo.Panel.activeSelf);
            Assert.Equal("ContinueTutorial", yesNo.Text.text);
            yesNo.YesClicked();
            // Accepting starts lesson 2 at its first key.
            Assert.True(s.RunUntil(() => TutorialText == "tut200", 20));

            // Exit asks first. No keeps the game screen, while Yes goes back to the main menu and
            // leaves Guid.Empty as the current game.
            s.Tutorial.ExitClicked();
            Assert.Equal("EndTutorialText", yesNo.Text.text);
            yesNo.NoClicked();
            s.Run(1);
            Assert.True(s.GameScreen.activeSelf);
            s.Tutorial.ExitClicked();
            yesNo.YesClicked();
            Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf && s.Menu.MainPanel.activeSelf, 10));
            Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        }

        [Fact]
        public void HelpVideoOpensAndIsGreyedOnlyForTheRightParentalLockAnswer()
        {
            var s = Client.Build();
            var lockPanel = ParentalLockManager.Instance;
            // Console output is captured because an opened video only shows up as an OpenURL line
            // in the log. Both the output and the language are restored in finally.
            var log = new StringWriter();
            var output = Console.Out;
            Console.SetOut(log);
            try
            {
                TutorialMenuManager.Instance.StartTutorial4();
                Assert.True(lockPanel.Panel.activeSelf);
                // The lock asks for a product: every all-digit word of the question is parsed and
                // multiplied, so a question holding 6 and 7 expects 42. One more than that is a
                // wrong answer, which closes the panel without opening anything and leaves the
                // lesson image white.
                int answer = lockPanel.Question.text.Split(' ').Where(w => w.All(char.IsDigit)).Select(int.Parse).Aggregate((a, b) => a * b);
                lockPanel.Answer(answer + 1);
                Assert.False(lockPanel.Panel.activeSelf);
                Assert.DoesNotContain("OpenURL", log.ToString());
                TutorialMenuManager.Instance.Init();
                Assert.Equal(Color.white, TutorialMenuManager.Instance.TutorialImage4.color);

                TutorialMenuManager.Instance.StartTutorial4();
                // The right answer opens the video and greys its lesson image.
                lockPanel.Answer(lockPanel.Question.text.Split(' ').Where(w => w.All(char.IsDigit)).Select(int.Parse).Aggregate((a, b) => a * b));
                Assert.Contains("OpenURL: https://www.youtube.com/watch?v=X2CArqvmEqg", log.ToString());
                TutorialMenuManager.Instance.Init();
                Assert.Equal(new Color(.5f, .5f, .5f), TutorialMenuManager.Instance.TutorialImage4.color);

                // With the lock off the video opens without a question, and the link chosen
                // follows the current language.
                ParameterHolder.Instance.ParentalLockOn = false;
                I2.Loc.LocalizationManager.CurrentLanguage = "German (Germany)";
                TutorialMenuManager.Instance.StartTutorial4();
                Assert.Contains("OpenURL: https://www.youtube.com/watch?v=oV1aE126fL8&t=5s", log.ToString());
            }
            finally
            {
                Console.SetOut(output);
                I2.Loc.LocalizationManager.CurrentLanguage = "English";
            }
        }

        [Fact]
        public void ReplayShowsTheRecordedMovesThenTheEnd()
        {
            var s = Client.Build();
            // Two seats with fresh ids; each seat's name doubles as its image reference.
            var seats = new[] { "Anna", "Ben" }.Select(n => new garvoVo.BaseLogic.Social.PlayerIdNamePic { Id = Guid.NewGuid(), Name = n, ImageUrl = n }).ToList();
            var id = Guid.NewGuid();
            // The recorded game is built and started on the logic side with seed 7, so a legal
            // first move for the first seat can be computed from its actual deal.
            var recorded = GameLogicController.CreateNewGame(GameType.TEST, id, 30, seats, CustomGameTimeoutMode.Disabled, 7);
            new GameLogicController().StartGame(recorded, new CXGDummyMessageManager());
            var first = seats[0].Id;
            var move = Online.QuietMove(recorded, first);
            // The replay carries the same seed 7, so the client's rebuilt game deals the same
            // pieces and the recorded moves stay legal.
            var data = new GameReplayData { GameId = id, Version = "1.0", AdditionalGameData = new CXGAdditionalData { RandomSeed = 7 } };
            foreach (var seat in seats)
            {
                data.PlayerOrder.Add(seat.Id);
                data.PlayerDict[seat.Id] = new ReplayPlayer { Name = seat.Name, ProfilePic = seat.ImageUrl };
            }
            // One turn step holds the first seat's tile placement and its end of turn, each tagged
            // with the game id.
            data.TurnSteps.Add(new TurnStep());
            data.TurnSteps[0].Actions.Add(new RequestPlaceFlowerTileMessage(first, move.pieceId, move.orientation, move.flipped, move.startCoordinate, move.flowerbedIndex, move.nurseryCoordinate) { GameId = id });
            data.TurnSteps[0].Actions.Add(new RequestEndTurnMessage(first) { GameId = id });

            MessageManager.Instance.TryDisplay(new DisplayReplayGameCommand(data));
            // After the recorded moves the replay runs to its end screen. The tile is then in the
            // first seat's bed, the turn has passed to the second seat and the game counts as
            // ended.
            Assert.True(s.RunUntil(() => s.GameOverShown, 30));
            var game = Scene.Game;
            Assert.True(ReplayManager.Instance.gameObject.activeSelf);
            Assert.Contains(game.AllFlowerbeds[game.Players[first].FlowerbedsIds[move.flowerbedIndex]].PieceTuples, t => t.PieceId == move.pieceId);
            Assert.Equal(seats[1].Id, game.CurrentPlayer);
            Assert.True(game.MetaGameInfos.GameEnded);

            s.Screen.ToMainMenuClicked();
            // Leaving to the main menu hides the replay controls.
            Assert.False(ReplayManager.Instance.Controls.activeSelf);
        }
    }
}
