using System;
using System.IO;
using System.Linq;
using ClientHost;
using garvoVo.Logic.CXG.Model;
using Xunit;

namespace ClientTests
{
    /// <summary>
    /// Every client test runs in this collection, one at a time: the engine stand-in and the
    /// singletons are static.
    /// </summary>
    [CollectionDefinition("Client", DisableParallelization = true)]
    public class ClientCollection
    {
    }

    public static class Client
    {
        /// <summary>
        /// A fresh scene with its own data folder.
        /// </summary>
        public static Scene Build(Guid? account = null)
        {
            return Scene.Build(Path.Combine(Path.GetTempPath(), "cxg-clienttests", Guid.NewGuid().ToString("N")), account);
        }

        /// <summary>
        /// A local game from the menu, run until a human seat may plant.
        /// </summary>
        public static Scene HumanTurn(int computers = 1)
        {
            var s = Build();
            s.StartLocalGame(1, computers);
            Assert.True(s.RunUntil(() => ReadyToPlant(s), 60), "no planting turn for the human");
            return s;
        }

        public static bool ReadyToPlant(Scene s)
        {
            var data = Scene.Data;
            if (data == null || !s.Idle || data.AiPlayers.Contains(data.Data.CurrentPlayer))
                return false;
            var g = data.Data;
            return g.GamePhase == GamePhase.PlantingPhase && !g.Placed && g.RoundDescription.ActionToComplete == null && !s.Screen.BlockDragDrop && s.OfferedTiles().Count > 0;
        }

        /// <summary>
        /// The human gives up through the screen's surrender popup; the game-over screen follows.
        /// </summary>
        public static void Surrender(Scene s)
        {
            s.Screen.SurrenderClicked();
            Assert.True(Scene.Click(YesNoActionPanelManager.Instance.YesButton));
            Assert.True(s.RunUntil(() => s.GameOverShown, 10));
        }

        public static Guid Human
        {
            get { return Scene.Data.LocalPlayers[0]; }
        }
    }
}
