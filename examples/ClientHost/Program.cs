using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using garvoVo.Logic.CXG.Model;
using UnityEngine.UI;

namespace ClientHost
{
    /// <summary>
    /// Plays a local game, one human seat against the computer, from the menu to the game-over
    /// screen, and prints a short log. Arguments: [computer seats 1-3] [AI level 0-3] [seed].
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int computers = args.Length > 0 ? int.Parse(args[0]) : 1;
            int level = args.Length > 1 ? int.Parse(args[1]) : 0;
            int seed = args.Length > 2 ? int.Parse(args[2]) : 1;
            var log = Console.Out;
            Console.SetOut(TextWriter.Null);
            var watch = Stopwatch.StartNew();
            var scene = Scene.Build(Path.Combine(Path.GetTempPath(), "cxg-clienthost-" + Guid.NewGuid().ToString("N")));
            var human = new HumanPlayer(scene, seed) { Log = s => log.WriteLine(s) };
            scene.StartLocalGame(1, computers, level);
            if (!scene.RunUntil(() => Scene.Game != null && Scene.Game.GamePhase == GamePhase.PlantingPhase, 20))
            {
                log.WriteLine("the game did not start");
                return 1;
            }
            var game = Scene.Game;
            log.WriteLine("local game: " + string.Join(", ", game.PlayerGuidsSorted.Select(id => game.Players[id].Name)));
            Guid current = Guid.Empty;
            int turn = 0;
            scene.AfterFrame = () =>
            {
                if (game.CurrentPlayer != current && game.GamePhase == GamePhase.PlantingPhase)
                {
                    current = game.CurrentPlayer;
                    log.WriteLine("turn " + ++turn + " (HUD round " + GameInfoManager.Instance.roundText.text + "): " + game.Players[current].Name);
                }
            };
            while (!scene.GameOverShown && watch.Elapsed.TotalSeconds < 55)
            {
                if (human.Step())
                    scene.Settle();
                else
                    scene.Run(0.2f);
            }
            if (!scene.GameOverShown)
            {
                log.WriteLine("no game-over screen after " + watch.Elapsed.TotalSeconds.ToString("0") + " s; " + game.Players[game.CurrentPlayer].Name + " to move, phase " + game.GamePhase
                    + ", pending " + game.RoundDescription.ActionToComplete?.Type + ", placed " + game.Placed);
                return 1;
            }
            log.WriteLine("game over after " + turn + " turns (" + watch.Elapsed.TotalSeconds.ToString("0.0") + " s); game-over screen:");
            foreach (var row in scene.GameOver.GetComponentsInChildren<EndGamePlayerInfo>())
                log.WriteLine("  " + ((Text)Scene.GetField(row, "Name")).text + ": " + ((Text)Scene.GetField(row, "Score")).text);
            return 0;
        }
    }
}
