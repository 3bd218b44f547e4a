using System;
using System.Linq;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;

namespace ClientHost
{
    /// <summary>
    /// Plays the human seats through the screen: each Step looks at what the screen offers the
    /// current local player and makes one move with the calls a click or drag ends in.
    /// </summary>
    public class HumanPlayer
    {
        private readonly Scene scene;
        private readonly Random random;

        public Action<string> Log = s => { };

        public HumanPlayer(Scene scene, int seed = 1)
        {
            this.scene = scene;
            random = new Random(seed);
        }

        /// <summary>
        /// Makes one move if it is a local player's turn and the screen waits for it; returns whether
        /// it did.
        /// </summary>
        public bool Step()
        {
            var data = Scene.Data;
            if (data == null || scene.GameOverShown || !scene.Idle)
                return false;
            var game = data.Data;
            var me = game.CurrentPlayer;
            if (!data.LocalPlayers.Contains(me) || data.AiPlayers.Contains(me) || game.GamePhase == GamePhase.EndPhase)
                return false;
            var action = game.RoundDescription.ActionToComplete;
            var buttons = Scene.ScoringButtons(scene.InfoOf(me));
            if (buttons.Count > 0)
            {
                var b = buttons[random.Next(buttons.Count)];
                Log("  scoring: " + b.name);
                return Scene.Click(b);
            }
            if (action != null && action.Type == ActionType.RefillGardenPath)
                return RefillPath(game);
            if (action == null && !game.Placed && game.GamePhase == GamePhase.PlantingPhase)
                return Plant(game);
            if (action != null && (action.Type == ActionType.PlaceCat || action.Type == ActionType.PlaceFlowerpot))
                return PlaceToken(action.Type == ActionType.PlaceCat);
            if (action == null && game.Placed && scene.EndTurnButton.Active)
            {
                Log("  end turn");
                return Scene.Click(scene.EndTurnButton.GetComponent<UnityEngine.UI.Button>());
            }
            return false;
        }

        private bool Plant(Game game)
        {
            var options = scene.OfferedTiles().Select(t => (tile: t, places: Scene.Placements(t.PieceIndex))).Where(o => o.places.Count > 0).ToList();
            if (options.Count == 0)
            {
                if (game.Players[game.CurrentPlayer].Cats > 0 && !game.Rambled && game.GardenPath.Count > 0 && scene.DragToken(true, -1))
                {
                    Log("  ramble");
                    return true;
                }
                return PlaceToken(false);
            }
            var pick = options[random.Next(options.Count)];
            var place = pick.places[random.Next(pick.places.Count)];
            Log("  plant tile " + pick.tile.PieceIndex + " on bed " + place.bed + " at " + place.x + "," + place.y + " turns " + place.turns + (place.flip ? " flipped" : ""));
            return scene.PlantTile(pick.tile, place);
        }

        private bool PlaceToken(bool cat)
        {
            var places = Scene.Placements(cat ? 36 : 37);
            if (places.Count == 0)
                return false;
            var p = places[random.Next(places.Count)];
            Log("  place " + (cat ? "cat" : "flowerpot") + " on bed " + p.bed + " at " + p.x + "," + p.y);
            if (!scene.DragToken(cat, p.bed, p.x, p.y))
                return false;
            scene.Run(0.2f);
            scene.PieceControl.Confirm();
            return true;
        }

        private bool RefillPath(Game game)
        {
            for (int bed = 0; bed < 2; bed++)
            {
                int id = game.Players[game.CurrentPlayer].FlowerbedsIds[bed];
                if (!game.AllFlowerbeds.ContainsKey(id))
                    continue;
                var pieces = game.AllFlowerbeds[id].PieceTuples.Select(t => t.PieceId).OrderBy(_ => random.Next()).ToList();
                bool clicked = false;
                foreach (var piece in pieces)
                {
                    if (scene.ClickPiece(bed, piece))
                    {
                        clicked = true;
                        scene.Run(0.1f);
                    }
                }
                if (clicked)
                {
                    Log("  garden path refill order " + string.Join(",", pieces));
                    return true;
                }
            }
            return false;
        }
    }
}
