/*
 * Plays one full game in-process. Seat 0 acts as a remote client and every other seat is a
 * computer player run by the server. Run builds the game from a description, flags seats after the
 * first as AI, then loops. On the client's turns, a CXGTreeSearchAI decides moves through
 * ClientSignals, which turns each request into a signal object for the server's end-turn type
 * switch. On other turns, the server AI plays through a ServerMessageManager whose Apply flag
 * sends requests on to GameLogicController. All managers share one Game and one log writer, and
 * the loop ends when the game ends or after 1000 steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages.Signals;
using garvoVo.Logic.CXG.Model;

namespace ServerHost
{
    /// <summary>
    /// Does the game server's part for GameLogicController: seat 0 is a client whose moves arrive
    /// as signals (decided on the client by a CXGTreeSearchAI), the other seats are computer seats
    /// run with CreateServerAI/RunServerAI. Usage: ServerHost [players (2-4, default 3)].
    /// Exits 0 when the game finished.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // int.Parse throws on a non-numeric argument, and nothing here checks that the count
            // lies in 2-4.
            return Run(args.Length > 0 ? int.Parse(args[0]) : 3, Console.Out);
        }

        /// <summary>
        /// Returns 0 only if the game reached its end within the step limit, otherwise 1. All
        /// progress, moves and standings are written to log.
        /// </summary>
        public static int Run(int players, TextWriter log)
        {
            IGameLogicController<Game, Player, Statistics> controller = new GameLogicController();
            // The number of name pairs sets the number of seats. For players = 3 the names are
            // Client, Computer1 and Computer2, each with a fresh Guid and an empty image URL.
            var description = new CustomGameDescription
            {
                GameId = Guid.NewGuid(),
                GameType = GameType.Online,
                TurnTimeInMinutes = 60,
                CustomGameTimeoutMode = CustomGameTimeoutMode.Disabled,
                SortedPlayerNamePairs = Enumerable.Range(0, players)
                    .Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = i == 0 ? "Client" : "Computer" + i, ImageUrl = "" }).ToList()
            };
            Game game = controller.CreateNewGame(description);
            // The first sorted player is the client seat, and the loop below flags every other
            // seat as AI.
            Guid client = game.PlayerGuidsSorted[0];
            foreach (Guid id in game.PlayerGuidsSorted.Skip(1))
            {
                game.Players[id].IsAI = true;
            }

            // With Apply set, requests arriving here are played on the game, so the server AI's
            // moves take effect.
            var server = new ServerMessageManager { Game = game, Log = log, Apply = true };
            // Apply stays false, so requests given to this manager do nothing while its displays
            // still print. It is the manager handed to the end-turn switch and to ServerEndTurn.
            var recorder = new ServerMessageManager { Game = game, Log = log };
            TypeSwitch signals = controller.CreateServerEndTurnTypeSwitch(game, client, recorder);
            // ClientSignals forwards signals to the type switch. Its EndTurn closure runs
            // ServerEndTurn for the client seat with the recorder manager.
            var clientSide = new ClientSignals { Game = game, Log = log, Server = signals, EndTurn = () => controller.ServerEndTurn(game, client, recorder) };
            // Built once and reused for every client turn in the loop.
            var clientAI = new CXGTreeSearchAI(true, 10, 1000, "garvoVo.Logic.CXG.AI.aiParams.csv", 1);
            IBaseAi ai = controller.CreateServerAI(game);

            log.WriteLine("Game {0}: {1} players, seed {2}", game.Id, players, game.RandomSeed);
            controller.StartGame(game, server);
            // Holds the last turn key that was printed; starting at null makes the first step
            // always print a header.
            string turn = null;
            int turns = 0;
            // Each step lets whoever is current act once. The 1000-step cap stops a game that
            // never reaches its end, and that case returns 1.
            for (int step = 0; !game.MetaGameInfos.GameEnded && step < 1000; step++)
            {
                Guid current = game.CurrentPlayer;
                // Joins the current player, gardener counter and gardener position, for example
                // "guid/2/5". A new "Turn" header is printed only when one of these changes, so
                // several steps in the same state share one header and one turn number.
                string key = current + "/" + game.Nursery.GardnerCounter + "/" + game.Nursery.GardnerPos;
                if (key != turn)
                {
                    turn = key;
                    log.WriteLine("Turn {0}, round {1}: {2}", ++turns, game.Nursery.GardnerCounter, game.Players[current].Name);
                }
                if (current == client)
                {
                    // The client's moves go through clientSide, so they reach the game as signals
                    // via the type switch rather than as direct controller calls.
                    clientAI.PlantingPhase(game, clientSide, client);
                }
                else
                {
                    // Server AI requests go to the Apply manager and are played on the game
                    // directly.
                    controller.RunServerAI(game, server, ai);
                }
            }

            if (!game.MetaGameInfos.GameEnded)
            {
                log.WriteLine("Game did not finish");
                return 1;
            }
            // Looked up per ranked player below, so every key in the rank dictionary must also
            // appear here or the indexer throws.
            Dictionary<Guid, int> position = controller.GetCurrentGamePosition(game);
            log.WriteLine("Final standings ({0} client signals applied):", clientSide.Signals);
            // Ordered by descending rank value, so the highest rank value is printed first.
            foreach (KeyValuePair<Guid, int> rank in game.MetaGameInfos.PlayerIdRankDictionary.OrderByDescending(p => p.Value))
            {
                Player player = game.Players[rank.Key];
                // Flowerpot and plant cover scorers are joined with "/", for example "2/0/1".
                log.WriteLine("  rank {0}: {1,-10} score {2}  (beehives {3}, flowerpots {4}, plant covers {5}, position {6})",
                    rank.Value, player.Name, player.ScorePlayer(), player.Beehives,
                    string.Join("/", player.FlowerpotsScorers), string.Join("/", player.PlantCoversScorers), position[rank.Key]);
            }
            return 0;
        }
    }

    /// <summary>
    /// The server's message manager: displays are printed, prompts would go to the clients and are
    /// dropped here, requests are printed and, with Apply, played on the game (the AI seats' moves).
    /// </summary>
    public class ServerMessageManager : ICXGMessageManager
    {
        /// <summary>
        /// Must be set before any display that names a player, because Name reads Game.Players.
        /// </summary>
        public Game Game;
        public TextWriter Log;
        /// <summary>
        /// When false, every Request method returns without effect.
        /// </summary>
        public bool Apply;

        private string Name(Guid playerId)
        {
            return Game.Players[playerId].Name;
        }

        /// <summary>
        /// Only the piece ids are printed; coordinates and the ramble flag are ignored.
        /// </summary>
        public void DisplayRefillNursery(List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble)
        {
            Log.WriteLine("    nursery refilled with {0}", string.Join(",", newPieceIds));
        }
        public void DisplayRefillGardenPath(int[] newPiecesIds, int flowerbedindex)
        {
            Log.WriteLine("    garden path gets {0}", string.Join(",", newPiecesIds));
        }
        public void DisplayPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex)
        {
            Log.WriteLine("    {0} plants tile {1} (turned {2}{3}) at {4},{5} in bed {6}", Name(playerId), pieceId, orientation, flipped ? ", flipped" : "", startCoordinate.X, startCoordinate.Y, flowerbedIndex);
        }
        public void DisplayPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            Log.WriteLine("    {0} places a flowerpot at {1},{2} in bed {3}", Name(playerId), coordinate.X, coordinate.Y, flowerbedIndex);
        }
        public void DisplayPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            Log.WriteLine("    {0} places a cat at {1},{2} in bed {3}", Name(playerId), coordinate.X, coordinate.Y, flowerbedIndex);
        }
        public void DisplayAdvanceScoringCube(Guid playerId, bool flowerpot, int index, int amount)
        {
            Log.WriteLine("    {0} advances {1} cube {2} by {3}", Name(playerId), flowerpot ? "flowerpot" : "plant cover", index, amount);
        }
        /// <summary>
        /// No output for this event, and none for the gardener advancing, AI thinking or AI
        /// takeover.
        /// </summary>
        public void DisplayFlipAndExchangeBoard(Guid playerId, int flowerbedIndex)
        {
        }
        public void DisplayEarnCat(Guid playerId)
        {
            Log.WriteLine("    {0} earns a cat", Name(playerId));
        }
        public void DisplayPlayerEarnBeehive(Guid playerId, int amount)
        {
            Log.WriteLine("    {0} earns {1} beehives", Name(playerId), amount);
        }
        public void DisplayAdvanceGarnder(bool increaseCounter)
        {
        }
        public void DisplayDiscardFlowerBed(Guid playerId, int flowerbedIndex)
        {
            Log.WriteLine("    {0} discards bed {1}", Name(playerId), flowerbedIndex);
        }
        public void DisplayRetractScoringCube(Guid playerId, bool flowerpot, int index, int amount)
        {
            // The amount is printed negated, so an amount of -2 appears as "by 2".
            Log.WriteLine("    {0} retracts {1} cube {2} by {3}", Name(playerId), flowerpot ? "flowerpot" : "plant cover", index, -amount);
        }
        public void DisplayEarnFlowerpot(Guid playerId)
        {
            Log.WriteLine("    {0} earns a flowerpot", Name(playerId));
        }
        public void DisplaySpendCat(Guid playerId)
        {
            Log.WriteLine("    {0} spends a cat to ramble", Name(playerId));
        }
        public void DisplayChangeFlowerbeds(Guid activeplayerId, int oldbed, int newbed)
        {
            Log.WriteLine("    {0} scores bed {1} and gets bed {2}", Name(activeplayerId), oldbed, newbed);
        }
        public void DisplayVictory(List<Guid> scoreorder)
        {
            // Takes the first entry of scoreorder as the winner, so an empty list throws.
            Log.WriteLine("Game over, winner {0}", Name(scoreorder[0]));
        }
        public void DisplayAIThinking(string message)
        {
        }
        public void DisplayAITakeover(Guid playerId)
        {
        }

        /// <summary>
        /// Virtual so ClientSignals can replace applying with sending a signal. Passing this routes
        /// the displays caused by the applied move back to this same manager.
        /// </summary>
        public virtual void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
        {
            if (Apply)
                GameLogicController.RequestPlaceFlowerTile(Game, playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate, this, true);
        }
        public virtual void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            if (Apply)
                GameLogicController.RequestPlaceFlowerpot(Game, playerId, coordinate, flowerbedIndex, this, true);
        }
        public virtual void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            if (Apply)
                GameLogicController.RequestPlaceCat(Game, playerId, coordinate, flowerbedIndex, this, true);
        }
        public virtual void RequestCompleteInteger(Guid playerId, int integer)
        {
            if (Apply)
                GameLogicController.RequestCompleteInteger(Game, playerId, integer, this, true);
        }
        public virtual void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            if (Apply)
                GameLogicController.RequestCompletePlacement(Game, playerId, coordinate, flowerbedIndex, this, true);
        }
        public virtual void RequestCompleteIntegerArray(Guid playerId, int[] integerarray)
        {
            if (Apply)
                GameLogicController.RequestCompleteIntegerArray(Game, playerId, integerarray, this, true);
        }
        public virtual void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
            if (Apply)
                GameLogicController.RequestCompleteBoolean(Game, playerId, boolean, this, true);
        }
        public virtual void RequestEndTurn(Guid playerId)
        {
            if (Apply)
                GameLogicController.RequestEndTurn(Game, playerId, this, true);
        }
        public virtual void RequestRamble(Guid playerId)
        {
            if (Apply)
                GameLogicController.RequestRamble(Game, playerId, this, true);
        }

        /// <summary>
        /// Prompts meant for a human player are dropped, because no one answers them in this host.
        /// </summary>
        public void InteractionChooseFlowerbedToScore(Guid playerId)
        {
        }
        public void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount)
        {
        }
        public void InteractionRetractScoringCube(Guid playerId, bool flowerpot, int amount)
        {
        }
        public void InteractionPlayerTurn(Guid playerId, bool tracktoretract)
        {
        }
        public void InteractionPlaceCat(Guid playerId)
        {
        }
        public void InteractionPlaceFlowerpot(Guid playerId)
        {
        }
        public void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedIndex)
        {
        }
        public void InteractionOptional(Guid playerId)
        {
        }
        public void InteractionPlayerEndTurn(Guid playerId)
        {
        }
        public void InteractionPlantingPhase(Guid playerId)
        {
        }
        public void InteractionTrackToRetract(Guid playerId)
        {
        }
    }

    /// <summary>
    /// The client's side of seat 0: each request becomes the signal the client sends, handed to the
    /// server's end-turn type switch; ending the turn is the server's ServerEndTurn.
    /// </summary>
    public class ClientSignals : ServerMessageManager
    {
        /// <summary>
        /// The end-turn type switch the server created for the client seat. Each signal is
        /// dispatched through it by its runtime type.
        /// </summary>
        public TypeSwitch Server;
        /// <summary>
        /// Called instead of sending a signal when the client ends its turn.
        /// </summary>
        public Action EndTurn;
        /// <summary>
        /// Counts only signals passed to Send, so end-turn calls are not included; the total is
        /// printed with the final standings.
        /// </summary>
        public int Signals;

        /// <summary>
        /// Logs the signal's type name and counts it before dispatch, so a signal whose handling
        /// throws is still counted.
        /// </summary>
        private void Send(object signal)
        {
            Log.WriteLine("    client signal {0}", signal.GetType().Name);
            Signals++;
            Server.Switch(signal);
        }

        public override void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
        {
            // The signal carries the game id but not playerId. The player is taken from the client
            // Guid bound into the type switch when it was created.
            Send(new RequestPlaceFlowerTileSignal(Game.Id, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate));
        }
        public override void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            Send(new RequestPlaceFlowerpotSignal(Game.Id, coordinate, flowerbedIndex));
        }
        public override void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            Send(new RequestPlaceCatSignal(Game.Id, coordinate, flowerbedIndex));
        }
        public override void RequestCompleteInteger(Guid playerId, int integer)
        {
            Send(new RequestCompleteIntegerSignal(Game.Id, integer));
        }
        public override void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
            Send(new RequestCompletePlacementSignal(Game.Id, coordinate, flowerbedIndex));
        }
        public override void RequestCompleteIntegerArray(Guid playerId, int[] integerarray)
        {
            Send(new RequestCompleteIntegerArraySignal(Game.Id, integerarray));
        }
        public override void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
            Send(new RequestCompleteBooleanSignal(Game.Id, boolean));
        }
        /// <summary>
        /// Ending the turn is not sent as a signal; it runs the server's ServerEndTurn directly
        /// through the delegate.
        /// </summary>
        public override void RequestEndTurn(Guid playerId)
        {
            Log.WriteLine("    server ends the client's turn");
            EndTurn();
        }
        public override void RequestRamble(Guid playerId)
        {
            // A ramble carries no arguments beyond the game id.
            Send(new RequestRambleSignal(Game.Id));
        }
    }
}
