/*
 * Tests the play screen and menus of a running client: panel switching, player profile cards,
 * surrendering, profile links on the end screen, the running-games list, the camera size and the
 * background cat and mouse animations. Each test builds a client, drives it through UI calls or
 * Scene.Click, and advances its simulated time with Run or RunUntil. RunUntil's result is
 * asserted, so a condition that never holds within its limit fails the test. Private serialized
 * fields are read and written through Scene.GetField and Scene.SetField.
 */
using System;
using System.Linq;
using ClientHost;
using garvoVo.Logic.CXG;
using garvoVo.Logic.CXG.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ClientTests
{
    [Collection("Client")]
    public class ScreenTests
    {
        [Fact]
        public void ViewTogglesSmallProfileAndSurrender()
        {
            var s = Client.Build(Guid.NewGuid());
            s.StartLocalGame(1, 1);
            Assert.True(s.RunUntil(() => Client.ReadyToPlant(s), 20));
            var screen = s.Screen;
            // ToMenuView is a toggle: the first call brings the menu in and sends the player info
            // out, and the second call reverses both.
            screen.ToMenuView();
            Assert.Equal("Enter", screen.MenuTweener.State);
            Assert.Equal("Exit", screen.PlayerInfoTweener.State);
            screen.ToMenuView();
            Assert.Equal(("Exit", "Enter"), (screen.MenuTweener.State, screen.PlayerInfoTweener.State));
            screen.ToGardenPath();
            Assert.Equal(("Enter", "Exit"), (screen.GardenPathTweener.State, screen.PlayerInfoTweener.State));
            screen.ToControlView();
            Assert.Equal(("Enter", "Exit"), (screen.PieceControlTweener.State, screen.GardenPathTweener.State));
            screen.ChatClicked();
            Assert.Equal("Exit", screen.ChatTweener.State);

            // A seat button is created by hand under the game screen. playerIndex is private, so
            // it is set by reflection to point at the second sorted seat, the AI.
            var seat = Scene.Add<SmallProfileClicked>(s.GameScreen.transform, "Seat1");
            Scene.SetField(seat, "playerIndex", 1);
            seat.OnClicked();
            var card = SmallProfileManager.Instance;
            Assert.Equal(("Alfred (AI)", true, true), (card.NameText.text, card.IsAI, card.AIBadge.activeSelf));
            // Index 0 is the local human, so the card now shows a non-AI profile with no friend
            // button.
            screen.ShowSmallProfile(0);
            s.Run(1);
            Assert.Equal((Scene.Game.PlayerGuidsSorted[0], false, false), (card.PlayerId, card.IsAI, card.FriendButton.activeSelf));

            var human = Scene.Game.CurrentPlayer;
            var panel = YesNoActionPanelManager.Instance;
            screen.SurrenderClicked();
            Assert.Equal("Surrender Popup", panel.Text.text);
            // Declining must leave the player in the game. Accepting then drops them out, hands
            // their seat to the AI and ends the game.
            Scene.Click(panel.NoButton);
            s.Run(1);
            Assert.False(Scene.Game.Players[human].DroppedOut);
            screen.SurrenderClicked();
            Scene.Click(panel.YesButton);
            Assert.True(s.RunUntil(() => s.GameOverShown, 10));
            Assert.True(Scene.Game.Players[human].DroppedOut && Scene.Game.Players[human].IsAI);
            Assert.True(Scene.Game.MetaGameInfos.GameEnded);
        }

        [Fact]
        public void ASecondGamesEndScreenOpensItsPlayersProfiles()
        {
            var s = Client.Build(Guid.NewGuid());
            // Two games run back to back. Before the second one, the first game's end screen is
            // quit so the menu can start a new game.
            for (int game = 0; game < 2; game++)
            {
                if (game == 1)
                {
                    Assert.True(Scene.Click((Button)Scene.GetField(s.GameOver, "QuitButton")));
                    Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf, 10));
                }
                s.StartLocalGame(1, 1);
                Assert.True(s.RunUntil(() => Client.ReadyToPlant(s), 20));
                Client.Surrender(s);
            }
            // The profile opened from the second game's end screen must belong to a player of that
            // game, matched by name.
            var row = s.GameOver.GetComponentsInChildren<EndGamePlayerInfo>()[0];
            Assert.True(Scene.Click((Button)Scene.GetField(row, "ProfileButton")));
            s.Run(1);
            Assert.Equal(((Text)Scene.GetField(row, "Name")).text, Scene.Game.Players[SmallProfileManager.Instance.PlayerId].Name);
        }

        [Fact]
        public void RunningGamesRowShowsSeatsAndMinimapsAndOpensTheGame()
        {
            var s = Client.HumanTurn();
            var game = Scene.Game;
            s.Screen.ToMainMenuClicked();
            Assert.True(s.RunUntil(() => s.Menu.gameObject.activeSelf && s.Idle, 10));
            // The cached game list is emptied before the running view opens, yet exactly one row
            // must still appear for the game just left.
            GameHolder.Instance.Games.Clear();

            s.Menu.RunningClicked();
            s.Run(0.1f);
            var row = s.Menu.RunningGamesContainer.GetChild(0);
            Assert.Equal(1, s.Menu.RunningGamesContainer.childCount);
            var seats = row.GetComponentsInChildren<RunningGamePlayer>();
            Assert.Equal(2, seats.Length);
            Assert.Equal(game.Players[game.PlayerGuidsSorted[1]].Name, ((Text)Scene.GetField(seats[1], "playerName")).text);
            Assert.Equal("AI_0", ((RawImage)Scene.GetField(seats[1], "profileImage")).texture.name);
            var bed = game.AllFlowerbeds[game.Players[game.PlayerGuidsSorted[0]].FlowerbedsIds[0]];
            var map = ((FlowerbedMinimap[])Scene.GetField(seats[0], "maps"))[0];
            // Base marks come from the side the bed shows. Each set bit of them, of placed pots
            // and of placed cats gets one marker on the minimap, and each planted piece adds one
            // more, all as direct children of the map.
            var marks = bed.Darkside ? bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB : bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB;
            Assert.Equal(BB5x5.bitcount(marks | bed.PlacedFlowerpotsBB | bed.PlacedCatsBB) + bed.PieceTuples.Count, map.GetComponentsInChildren<RectTransform>().Count(t => t != map.transform && t.parent == map.transform));

            Assert.True(Scene.Click(row.GetComponent<Button>()));
            Assert.True(s.RunUntil(() => Scene.Game != null && Scene.Game.Id == game.Id && s.Idle, 20));
            Assert.True(s.GameScreen.activeSelf);
        }

        [Fact]
        public void CameraKeepsTheBoardWidthAndTheCatAndCrittersMove()
        {
            var s = Client.Build();
            // The expected size is 14.56 scaled by 1080/1920. Since the orthographic size is half
            // the view's height, this keeps the half-width of the view at 14.56 for that aspect.
            Assert.Equal(14.56f * 1080 / 1920, Camera.main.orthographicSize, 4);

            var catGo = new GameObject("Cat");
            var cat = catGo.AddComponent<Animator>();
            // With the random wait between 1 and 2, nothing animates at 0.9, and the Animate flag
            // is set by 2.1.
            Scene.SetField(catGo.AddComponent<CatRandomAnim>(), "minTime", 1f);
            Scene.SetField(catGo.GetComponent<CatRandomAnim>(), "maxTime", 2f);
            s.Run(0.9f);
            Assert.False(cat.GetBool("Animate"));
            s.Run(1.2f);
            Assert.True(cat.GetBool("Animate"));

            s.GameScreen.SetActive(true);
            var mice = MiceAnimator.Instance;
            Func<Transform[]> critters = () => mice.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            // Mice added while the tutorial runs must not appear.
            s.Screen.InTutorial = true;
            mice.AddMice(3);
            Assert.Empty(critters());
            s.Screen.InTutorial = false;

            // Traced timeline: no critter is active at 14.9, 12 are active by 15.1, and 36 by
            // 50.1. That count still holds 15 later, so spawning stops there.
            mice.AddSixMiceDelayed();
            s.Run(14.9f);
            Assert.Empty(critters());
            s.Run(0.2f);
            Assert.Equal(12, critters().Length);
            var start = critters().Select(t => t.localPosition).ToArray();
            s.Run(5);
            Assert.Contains(critters(), t => !start.Contains(t.localPosition));
            // Moving critters stay within 20.5 of the centre on the x axis.
            Assert.All(critters(), t => Assert.InRange(Math.Abs(t.localPosition.x), 0, 20.5f));
            s.Run(30);
            Assert.Equal(36, critters().Length);
            s.Run(15);
            Assert.Equal(36, critters().Length);

            // Escape clears all active critters within 3.1.
            mice.Escape();
            s.Run(3.1f);
            Assert.Empty(critters());
        }
    }
}
