/*
 * Sets up new games, feeds player and AI requests into the action pipeline, and ranks players when
 * a game ends. CreateNewGame builds the whole starting state from a seeded random generator, and
 * StartGame runs the first StartTurnPhaseAction. The Request methods check the phase, the current
 * player and the pending reply type. They store the reply on game.RoundDescription and then hand
 * control to ActionController. All of them share one mutable Game, mainly its RoundDescription.
 * Server-side signals and AI moves go through these same Request methods, and EndPhase or an AI
 * takeover sets the ended flag that later requests check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using garvoVo.Logic.CXG.Messages.Signals;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.CXG.AI;

namespace garvoVo.Logic.CXG.Controller
{
    /// <summary>
    /// Game Controller for the game
    /// </summary>
    public class GameLogicController : IGameLogicController<Game, Player, Statistics>
    {
        /// <summary>
        /// Unpacks the description and delegates to the static overload, which derives a time-based
        /// random seed.
        /// </summary>
        public Game CreateNewGame(CustomGameDescription gameDescription)
        {
            return CreateNewGame(gameDescription.GameType, gameDescription.GameId, gameDescription.TurnTimeInMinutes, gameDescription.SortedPlayerNamePairs, gameDescription.CustomGameTimeoutMode);
        }

        /// <summary>
        /// Start the game
        /// </summary>
        /// <param name="game">game data</param>
        public void StartGame(Game game, IMessageManagerBase messageManager = null)
        {
            // A missing message manager is replaced by a CXGDummyMessageManager, so the
            // three-argument overload always gets a non-null manager and runs with follow-up
            // actions enabled.
            if (messageManager == null)
            {
                messageManager = new CXGDummyMessageManager();
            }
            StartGame(game, messageManager, true);
        }

        public void StartGame(Game game, IMessageManagerBase messageManager, bool dofollowup)
        {
            // The manager is cast to ICXGMessageManager, so a manager of another type throws here.
            // The due time is set after the start action has run, so it is based on whatever
            // CurrentPlayer holds at that point.
            ActionController.CheckAndExecuteAction(new StartTurnPhaseAction(), game, (ICXGMessageManager)messageManager, dofollowup);
            TurnTimeHelper.SetNextTurnDueTime(game, game.CurrentPlayer, game.CurrentPlayer);
        }

        public IAdditionalGameData GetAdditionalGameData(Game game)
        {
            // The direct cast throws if AdditionalGameData holds another type. Only RandomSeed is
            // copied into the fresh object that is returned; no other field of the stored data is
            // carried over.
            CXGAdditionalData gameData = (CXGAdditionalData)game.NetworkGameInfos.AdditionalGameData;
            return new CXGAdditionalData() { RandomSeed = gameData.RandomSeed };
        }

        public Dictionary<Guid, int> GetCurrentGamePosition(Game game)
        {
            // Computes provisional scores and overwrites player.Score as a side effect. Each
            // beehive is worth 1.1. Each flowerpot scorer adds its value, plus 4 more when it is
            // exactly 16. Each plant cover scorer adds twice its value, plus 4 more when it is
            // exactly 8. Example: 3 beehives, flowerpot scorers {16, 5} and plant cover scorer {8}
            // give 3.3 + 16 + 4 + 5 + 16 + 4 = 48.3.
            Dictionary<Guid, float> pointsDict = new Dictionary<Guid, float>();
            foreach (Player player in game.Players.Values)
            {
                player.Score = player.Beehives *1.1f;
                foreach (var tileScorer in player.FlowerpotsScorers) 
                {
                    player.Score += tileScorer;
                    if (tileScorer == 16)
                    {
                        player.Score += 4;
                    }
                }
                foreach (var tileScorer in player.PlantCoversScorers) 
                {
                    player.Score += 2*tileScorer;
                    if (tileScorer == 8)
                    {
                        player.Score += 4;
                    }
                }
                pointsDict[player.Id] = player.Score;
            }

            // The comparison swaps the pair order, so the list is sorted by score from highest to
            // lowest.
            List<KeyValuePair<Guid, float>> sortedList = pointsDict.ToList();
            sortedList.Sort(
                (pair1, pair2) => pair2.Value.CompareTo(pair1.Value)
            );

            List<Guid> sortedPlayers = new List<Guid>();
            foreach (KeyValuePair<Guid, float> pair in sortedList)
            {
                sortedPlayers.Add(pair.Key);
            }

            // Reversing gives lowest-first order, which CalculateEloPosition needs because it
            // starts its rank counter at the first entry and raises it only when scores go up.
            return CalculateEloPosition(sortedList.Reverse<KeyValuePair<Guid, float>>().ToList());
        }

        /// <summary>
        /// Each listed player is handed to AITakeOver in turn. Once one takeover ends the game, the
        /// rest return early because GameEnded is already set.
        /// </summary>
        public void SetCasualAIPlayers<TMessageManager>(Game game, List<Guid> Ais, TMessageManager mm) where TMessageManager : IMessageManagerBase {
            foreach (Guid guid in Ais) {
                AITakeOver(game, guid, (ICXGMessageManager)mm);
            }
        }

        public static Game CreateNewGame(GameType gameType, Guid gameId, int turnTimeInMinutes, List<PlayerIdNamePic> sortedPlayerNamePairs, CustomGameTimeoutMode customGameTimeoutMode)
        {
            // The seed is the number of milliseconds since local midnight, so it stays between 0
            // and 86,399,999 and fits in an int. For example, 01:00:00.250 gives 3,600,250. Two
            // games created in the same millisecond of a day get the same seed.
            var randomSeed = (int)((DateTime.Now.Ticks - DateTime.Today.Ticks) / TimeSpan.TicksPerMillisecond);
            return CreateNewGame(gameType, gameId, turnTimeInMinutes, sortedPlayerNamePairs, customGameTimeoutMode, randomSeed);
        }

        public static Game CreateNewGame(GameType gameType, Guid gameId, int turnTimeInMinutes, List<PlayerIdNamePic> sortedPlayerNamePairs, CustomGameTimeoutMode customGameTimeoutMode, int randomSeed)
        {
            // Every random draw made in this method (bed generation, bed assignment and the piece
            // shuffle) comes from RandGenerator, which is seeded with randomSeed. The seed is also
            // stored on the game.
            var retgame = new Game
            {
                CurrentPlayer = Guid.Empty,
                Id = gameId, 
                MetaGameInfos = new MetaGameInfos
                { 
                    GameType = gameType, 
                    TimeForTurn = TimeSpan.FromMinutes(turnTimeInMinutes) ,
                    GameStartDate = DateTime.UtcNow
                },
                RandGenerator = new CoreClrRandom(randomSeed),
                TurnSteps = new List<TurnStep>(),
                Players = new Dictionary<Guid, Player>(),
                PlayerGuidsSorted = new List<Guid>(),
                PlayerOrder = new List<Guid>(),
                Nursery = new Nursery(),
                RoundDescription = new ActiveRoundDescription(),
                PlayedActionList = new List<CXGActionBase>(),
                Copy = false,
                RandomSeed = randomSeed,
            };
            // The first due time is one turn length after creation. StartGame sets it again
            // through TurnTimeHelper.
            retgame.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + retgame.MetaGameInfos.TimeForTurn;
            retgame.TurnSteps.Add(new TurnStep());
            

            // Players are added in the order of the input list. PlayerGuidsSorted keeps that
            // order, and it decides who moves first and how GetNextPlayer and GetPriorPlayer step
            // around the table. A duplicate id overwrites the dictionary entry but appears twice
            // in PlayerGuidsSorted.
            foreach (var entry in sortedPlayerNamePairs)
            {
                retgame.Players[entry.Id] = PlayerController.CreatePlayer(entry.Name, entry.Id);
                retgame.Players[entry.Id].ImageUrl = entry.ImageUrl;
                retgame.PlayerGuidsSorted.Add(entry.Id);
            }

            retgame.GamePhase= GamePhase.StartTurnPhase;

            retgame.AllPieces = GameComponentsCreator.CreateAllPieces();
            // Two beds per player plus one central bed, so 3 players get 7 beds.
            retgame.AllFlowerbeds = GameComponentsCreator.CreateFlowerbeds(sortedPlayerNamePairs.Count * 2 + 1, retgame.RandGenerator);

            // The first listed player starts. An empty player list throws here.
            retgame.CurrentPlayer = retgame.PlayerGuidsSorted[0];

            // Beds are drawn without replacement: a random index is picked from the remaining ids
            // and removed at once, so no bed goes to two owners. Each player's first bed is
            // initialized with false and the second with true.
            var flowerbedIds = retgame.AllFlowerbeds.Keys.ToList();
            int randomindex;
            int flowerbedId = 0;

            foreach (var entry in retgame.Players)
            {
                // Every player starts with 2 cats.
                entry.Value.Cats = 2;
                randomindex = retgame.RandGenerator.Next(flowerbedIds.Count);
                flowerbedId = flowerbedIds[randomindex];
                flowerbedIds.RemoveAt(randomindex);
                FlowerbedController.InitializeFlowerbed(retgame.AllFlowerbeds[flowerbedId],false);
                entry.Value.FlowerbedsIds[0] = flowerbedId;

                randomindex = retgame.RandGenerator.Next(flowerbedIds.Count);
                flowerbedId = flowerbedIds[randomindex];
                flowerbedIds.RemoveAt(randomindex);
                FlowerbedController.InitializeFlowerbed(retgame.AllFlowerbeds[flowerbedId], true);
                entry.Value.FlowerbedsIds[1] = flowerbedId;
            }
            // After the loop exactly one bed id remains, and it becomes the central flowerbed.
            flowerbedId = flowerbedIds[0];
            // The central bed is initialized with false, the same flag as each player's first bed.
            FlowerbedController.InitializeFlowerbed(retgame.AllFlowerbeds[flowerbedId], false);
            retgame.CentralFlowerBed = flowerbedId;
            
            // Shuffles the piece ids by ordering them on random keys drawn from the game's
            // generator. The first 16 fill the 4x4 nursery and the rest become the garden path in
            // shuffled order. Fewer than 16 pieces would throw inside the loop.
            var pieces = retgame.AllPieces.Keys.OrderBy(a => retgame.RandGenerator.Next()).ToList();
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                {
                    // Always taking index 0 and then removing it fills the nursery row by row,
                    // from [0,0] through [3,3].
                    retgame.Nursery.Pieces[y, x] = pieces[0];
                    pieces.RemoveAt(0);
                }
            retgame.GardenPath = new List<int>(pieces);

            // The starting gardener values depend on the player count. Counts of 0 to 2 share one
            // setup. A count of 3 uses position 1, counter 1 and turn position 18. A count of 4
            // uses position 0 and counter 1. More than 4 players keeps the Nursery defaults.
            switch (retgame.Players.Count)
            {
                case 0:
                case 1:
                case 2:
                    retgame.Nursery.GardnerPos = 0;
                    retgame.Nursery.GardnerCounter = 2;
                    retgame.Nursery.GardnerTurnPos = 0;
                    break;
                case 3:
                    retgame.Nursery.GardnerPos = 1;
                    retgame.Nursery.GardnerCounter = 1;
                    retgame.Nursery.GardnerTurnPos = 18;
                    break;
                case 4:
                    retgame.Nursery.GardnerPos = 0;
                    retgame.Nursery.GardnerCounter = 1;
                    retgame.Nursery.GardnerTurnPos = 0;
                    break;
                default:
                    break;
            }

            return retgame;
        }

        /// <summary>
        /// Request an integer request to store in the request
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <param name="integer">the integer to complete the action</param>
        public static void RequestCompleteInteger(Game game, Guid playerId, int integer, ICXGMessageManager messageManager, bool dofollowup)
        {
            // All the Complete methods follow the same guard pattern. Input after the game has
            // ended is ignored silently, while a wrong player, no pending action or an unexpected
            // reply type throws before any state changes.
            if (game.GamePhase == GamePhase.EndPhase)
                return;

            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete == null)
                throw new Exception("RequestCompleteInteger: No action to complete");
            if (game.RoundDescription.ReplyType != ReplyType.Integer)
                throw new Exception("Not expecting Integer reply but " + game.RoundDescription.ReplyType);

            // The reply must be stored before CompleteAction, because it is passed only through
            // RoundDescription and not as an argument.
            game.RoundDescription.IntegerReply = integer;
            ActionController.CompleteAction(game, messageManager, dofollowup);
        }

        /// <summary>
        /// Request an IntegerArray request to store in the request
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <param name="integerarray">the Integerarray to complete the action</param>
        public static void RequestCompleteIntegerArray(Game game, Guid playerId, int[] integerarray, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;

            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete == null)
                throw new Exception("RequestCompleteIntegerArray: No action to complete");
            if (game.RoundDescription.ReplyType != ReplyType.IntegerArray)
                throw new Exception("Not expecting IntegerArray reply but " + game.RoundDescription.ReplyType);

            // The array is stored by reference, so changing it afterwards also changes the stored
            // reply.
            game.RoundDescription.IntegerArrayReply = integerarray;

            ActionController.CompleteAction(game, messageManager, dofollowup);
        }

        /// <summary>
        /// Request a Placement to store in the request
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <param name="coordinate">the coordinate to complete the action</param>
        /// <param name="flowerbedIndex">the flowerbedIndex to complete the action</param>
        public static void RequestCompletePlacement(Game game, Guid playerId, Coordinate coordinate, int flowerbedIndex, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;

            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete == null)
                throw new Exception("RequestCompletePlacement: No action to complete");
            if (game.RoundDescription.ReplyType != ReplyType.Coordinate)
                throw new Exception("Not expecting Coordinate reply but " + game.RoundDescription.ReplyType);

            // A placement reply needs both the coordinate and the bed index, and both are written
            // before completion.
            game.RoundDescription.CoordinateReply = coordinate;
            game.RoundDescription.FlowerbedIndexReply = flowerbedIndex;

            ActionController.CompleteAction(game, messageManager, dofollowup);
        }

        /// <summary>
        /// Request EndTurn
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        public static void RequestEndTurn(Game game, Guid playerId, ICXGMessageManager messageManager, bool dofollowup)
        {
            if(game.GamePhase == GamePhase.EndPhase)
                return;

            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");
            // A turn may end without a placement only when the current player has no flowerbed
            // left. The turn also cannot end while an action is still waiting for a reply.
            if (!game.Placed && game.Players[game.CurrentPlayer].HasFlowerbed())
                throw new Exception("Player didn't place a piece");
            if (game.RoundDescription.ActionToComplete != null)
                throw new Exception("game.RoundDescription.ActionToComplete == null in RequestEndTurn");

            // The ContinueAction is only queued here. It is processed when dofollowup is true and
            // DoFollowupAction drives the queue. With false, it stays in EnqueuedActions.
            game.RoundDescription.EnqueuedActions.Add(new ContinueAction() { playerAction = true });
            
            //if this is the first call of an external request, start the action queue
            if (dofollowup)
            {
                ActionController.DoFollowupAction(
                    new OptionalAction(),
                    game,
                    messageManager,
                    dofollowup);
            }
        }

        /// <summary>
        /// Request a PlaceCat
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <param name="coordinate">the Coordinate of the place</param>
        /// <param name="flowerbedIndex">the flower bed index to place the cat on</param>
        public static void RequestPlaceCat(Game game, Guid playerId, Coordinate coordinate, int flowerbedIndex, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;

            // Unlike the Complete methods, no ReplyType is checked. Any pending ActionToComplete
            // is replaced by a new PlaceCatAction, which then receives the coordinate and bed
            // index as its reply.
            if (game.GamePhase != GamePhase.PlantingPhase) throw new Exception("Game is not in PlantingPhase but in " + game.GamePhase);
            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");
            
            game.RoundDescription.ActionToComplete = new PlaceCatAction();
            
            game.RoundDescription.CoordinateReply = coordinate;
            game.RoundDescription.FlowerbedIndexReply = flowerbedIndex;

            ActionController.CompleteAction(game, messageManager, dofollowup);
        }

        /// <summary>
        /// Request a PlaceFlowerpot
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <param name="coordinate">the Coordinate of the place</param>
        /// <param name="flowerbedIndex">the flower bed index to place the Flowerpot on</param>
        public static void RequestPlaceFlowerpot(Game game, Guid playerId, Coordinate coordinate, int flowerbedIndex, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;

            if (game.GamePhase != GamePhase.PlantingPhase) throw new Exception("Game is not in PlantingPhase but in " + game.GamePhase);
            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");

            // A pending PlaceFlowerpot action is reused, so its state carries into completion. Any
            // other pending action, or none, is replaced by a new PlaceFlowerpotAction.
            if (game.RoundDescription.ActionToComplete == null || game.RoundDescription.ActionToComplete.Type != ActionType.PlaceFlowerpot)
                game.RoundDescription.ActionToComplete = new PlaceFlowerpotAction();
            game.RoundDescription.CoordinateReply = coordinate;
            game.RoundDescription.FlowerbedIndexReply = flowerbedIndex;

            ActionController.CompleteAction(game, messageManager, dofollowup);
        }

        /// <summary>
        /// Request a PlaceFlowerTile
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <param name="pieceId">the pice id to place</param>
        /// <param name="orientation">Orientation, how the pice shall put on the flower bed or number of clockwise rotations from gardenview to nursery</param>
        /// <param name="flipped">if the pice is flipped</param>
        /// <param name="startCoordinate">the start Coordinate of the place</param>
        /// <param name="flowerbedIndex">the flower bed index to place the piece on</param>
        /// <param name="nurseryCoordinate">the nursery position</param>
        public static void RequestPlaceFlowerTile(Game game, Guid playerId, int pieceId,int orientation,bool flipped, Coordinate startCoordinate, int flowerbedIndex,Coordinate nurseryCoordinate, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;

            if (game.GamePhase != GamePhase.PlantingPhase) throw new Exception("Game is not in PlantingPhase but in " + game.GamePhase);
            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");

            // The placement travels as a fully built PlacePieceAction through
            // CheckAndExecuteAction. No reply fields on RoundDescription are involved.
            ActionController.CheckAndExecuteAction(new PlacePieceAction()
            {
                PieceId = pieceId,
                Orientation = orientation,
                Flipped = flipped,
                StartCoordinate = startCoordinate,
                FlowerbedIndex = flowerbedIndex,
                NurseryCoordinate = nurseryCoordinate
            },
                game, 
                messageManager, 
                dofollowup);
        }

        /// <summary>
        /// returns the next player after the player ist the list of PlayerOrder
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <returns>next player</returns>
        public static Guid GetNextPlayer(Game game, Guid playerId)
        {
            // Wraps around the seating order. With [A, B, C], the player after C gets index 3,
            // which equals Count and becomes 0, so A is returned. An id that is not in the list
            // gives -1 + 1 = 0 and returns the first player.
            int index = game.PlayerGuidsSorted.IndexOf(playerId)+1;
            if (index == game.PlayerGuidsSorted.Count) index = 0;
            return game.PlayerGuidsSorted[index];
        }

        
        /// <summary>
        /// returns the player before the player in the list of PlayerOrder
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <returns>prior player</returns>
        public static Guid GetPriorPlayer(Game game, Guid playerId)
        {
            // Wraps backwards. With [A, B, C], the player before A gets index -1 and becomes C. An
            // id that is not in the list gives -2, which also becomes the last player.
            int index = game.PlayerGuidsSorted.IndexOf(playerId) - 1;
            if (index < 0) index = game.PlayerGuidsSorted.Count - 1;
            return game.PlayerGuidsSorted[index];
        }

        /// <summary>
        /// Request an Boolean request from the client
        /// </summary>
        /// <param name="game">game instance</param>
        /// <param name="playerId">player id</param>
        /// <param name="boolean">the boolean to complete the action</param>
        public static void RequestCompleteBoolean(Game game, Guid playerId, Boolean boolean, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;
            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete == null)
                throw new Exception("RequestCompleteBoolean: No action to complete");
            if (game.RoundDescription.ReplyType != ReplyType.Boolean)
                throw new Exception("Not expecting Boolean reply but " + game.RoundDescription.ReplyType);

            // Stored before CompleteAction for the same reason as the other replies: the pending
            // action is completed right after, with no argument carrying the value.
            game.RoundDescription.BooleanReply = boolean;
            ActionController.CompleteAction(game, messageManager, dofollowup);
        }

        /// <summary>
        /// A ramble needs the planting phase and the current player. It then runs as a new
        /// RambleAction through CheckAndExecuteAction.
        /// </summary>
        public static void RequestRamble(Game game, Guid playerId, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;

            if (game.GamePhase != GamePhase.PlantingPhase) throw new Exception("Game is not in PlantingPhase but in " + game.GamePhase);
            if (game.CurrentPlayer != playerId)
                throw new Exception("Wrong player");

            ActionController.CheckAndExecuteAction(
                new RambleAction(),
                game, 
                messageManager, 
                dofollowup);

        }

        /// <summary>
        /// The surrendering player becomes an AI and is marked dropped out. The game ends only when
        /// no human player remains; otherwise the takeover is shown. Unlike AITakeOver, this method
        /// does not check GameEnded, and an unknown id throws KeyNotFoundException.
        /// </summary>
        public static void Surrender(Game data,Guid surrenderid,  ICXGMessageManager messageManager) {
            data.Players[surrenderid].IsAI = true;
            data.Players[surrenderid].DroppedOut = true;

            bool only_ai = true;
            foreach (var pair in data.Players) {
                if(!pair.Value.IsAI) {
                    only_ai = false;
                    break;
                }
            }

            if(only_ai) {
                EndPhase(data, messageManager);
                return;
            }
            messageManager.DisplayAITakeover(surrenderid);
        }

        public static void EndPhase(Game game, ICXGMessageManager messageManager)
        {
            // The phase and the ended flag are set first, so every Request method ignores input
            // from here on. Final scores come from ScorePlayer, not from the provisional formula
            // in GetCurrentGamePosition.
            game.GamePhase = GamePhase.EndPhase;
            game.MetaGameInfos.GameEnded = true;
            Dictionary<Guid, float> pointsDict = new Dictionary<Guid, float>();
            foreach (Player player in game.Players.Values)
            {
                pointsDict[player.Id] = player.ScorePlayer();
            }

            List<KeyValuePair<Guid, float>> sortedList = pointsDict.ToList();
            sortedList.Sort(
                (pair1, pair2) => pair2.Value.CompareTo(pair1.Value)
            );

            List<Guid> sortedPlayers = new List<Guid>();
            foreach (KeyValuePair<Guid, float> pair in sortedList)
            {
                sortedPlayers.Add(pair.Key);
            }

            // DisplayVictory receives the player ids best-first, while the stored ranks are built
            // from the lowest-first list.
            messageManager.DisplayVictory(sortedPlayers);
            game.MetaGameInfos.PlayerIdRankDictionary = CalculateEloPosition(sortedList.Reverse<KeyValuePair<Guid, float>>().ToList());
        }

        /// <summary>
        /// Builds dense ranks from a lowest-first list. The counter starts at 0 for the first entry
        /// and grows by one each time a score is strictly higher than the one before, so ties share
        /// a rank and a higher number means a better finish. Example: [A:10, B:10, C:15, D:20]
        /// gives A=0, B=0, C=1, D=2. An empty list throws at First().
        /// </summary>
        private static Dictionary<Guid, int> CalculateEloPosition(List<KeyValuePair<Guid, float>> points)
        {
            Dictionary<Guid, int> eloDict = new Dictionary<Guid, int>();

            int count = 0;
            float currentPoints = points.First().Value;
            foreach(var pair in points)
            {
                if(pair.Value > currentPoints)
                {
                    count++;
                }
                currentPoints = pair.Value;
                eloDict[pair.Key] = count;
            }
            return eloDict;
        }

        public static void AITakeOver(Game game, Guid userId, ICXGMessageManager mm)
        {
            // Has no effect on a game that has already ended. Otherwise the player is marked as an
            // AI, dropped out, and given the "ai_0" image.
            if (game.MetaGameInfos.GameEnded) { return; }
            game.Players[userId].IsAI = true;
            game.Players[userId].DroppedOut = true;
            game.Players[userId].ImageUrl = "ai_0";

            // The game ends once fewer than two non-AI players remain. Example: with 3 humans, one
            // takeover leaves 2 and play continues; a second takeover leaves 1 and EndPhase runs.
            int count = game.Players.Values.Count(player => !player.IsAI);

            if (count < 2) {
                EndPhase(game, mm);
                return;
            }
        }

        public static void RequestStopAIContinuing(Game game)
        {
            // StopContinuing may only be set on a game whose Copy flag is true. Games built by
            // CreateNewGame start with Copy set to false, so calling this on them throws.
            if (!game.Copy)
            {
                throw new Exception("Can't request stop on real game");
            }
            game.StopContinuing = true;
        }

        public static void RequestResumeAIContinuing(Game game)
        {
            // Same guard as the stop request: only a copy may be resumed.
            if (!game.Copy)
            {
                throw new Exception("Can't request resume on real game");
            }
            game.StopContinuing = false;
        }

        /// <summary>
        /// Returns true when no player has a flowerbed, and also when the game has no players.
        /// </summary>
        public static bool AllPlayersHaveNoFlowerbeds(Game game)
        {
            foreach (KeyValuePair<Guid, Player> item in game.Players)
            {
                if(item.Value.HasFlowerbed())
                {
                    return false;
                }
            }
            return true;
        }

        public void RunServerAI<TMessageManager>(Game game, TMessageManager mm, IBaseAi ai) where TMessageManager : IMessageManagerBase, new()
        {
            // The AI must be a CXGTreeSearchAI, or the cast throws.
            CXGTreeSearchAI server_ai = (CXGTreeSearchAI)ai;

            ICXGMessageManager mmc = (ICXGMessageManager)mm;
            // A pending RetractScoringCube action takes priority. The number of allowed score
            // tracks then decides the move: with exactly 1, the cube is retracted using the
            // action's Flowerpot and Amount; with 2, the AI chooses the scoring type; with any
            // other count, nothing is done.
            if (game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type == ActionType.RetractScoringCube)
            {
                RetractScoringCubeAction retractScoringCubeAction = game.RoundDescription.ActionToComplete as RetractScoringCubeAction;

                int counter = game.Players[game.CurrentPlayer].ListOfAllowedScoreTracksToRetract().Count();
                switch (counter)
                {
                    case 1:
                        server_ai.RetractScoringCube(game, mmc, game.CurrentPlayer, retractScoringCubeAction.Flowerpot, retractScoringCubeAction.Amount);
                        break;
                    case 2:
                        server_ai.ChooseScoringTypeToRetract(game, mmc, game.CurrentPlayer);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With no retraction pending, the AI ends the turn if a piece has already been
                // placed, and otherwise plays its planting phase.
                if (game.Placed) 
                {
                    server_ai.PlayerEndTurn(game, mmc, game.CurrentPlayer, true);
                }
                else
                {
                    server_ai.PlantingPhase(game, mmc, game.CurrentPlayer, false);
                }
            }
            
        }

        public IBaseAi CreateServerAI(Game game)
        {
            // A new CXGTreeSearchAI is built on each call, with fixed constructor arguments and
            // the name of a .csv parameter source.
            return new CXGTreeSearchAI(true, 10, 1000, "garvoVo.Logic.CXG.AI.aiParams.csv", 0);
        }

        public TypeSwitch CreateServerEndTurnTypeSwitch<TMessageManager>(Game game, Guid garvoVoAccountId, TMessageManager msgman) where TMessageManager : IMessageManagerBase
        {
            // Each signal type is sent to the matching static Request method with follow-up
            // enabled. The same values are then forwarded through the message manager method of
            // the same name. If the Request method throws, the forward is skipped, so it is never
            // sent for input the state rejected.
            var mm = (ICXGMessageManager)msgman;
            return new TypeSwitch()
                .Case<RequestCompleteBooleanSignal>(step =>
                {
                    RequestCompleteBoolean(game, garvoVoAccountId, step.Boolean, mm, true);
                    mm.RequestCompleteBoolean(garvoVoAccountId, step.Boolean);
                })
                .Case<RequestCompleteIntegerArraySignal>(step =>
                {
                    RequestCompleteIntegerArray(game, garvoVoAccountId, step.Integerarray, mm, true);
                    mm.RequestCompleteIntegerArray(garvoVoAccountId, step.Integerarray);
                })
                .Case<RequestCompleteIntegerSignal>(step =>
                {
                    RequestCompleteInteger(game, garvoVoAccountId, step.Integer, mm, true);
                    mm.RequestCompleteInteger(garvoVoAccountId, step.Integer);
                })
                .Case<RequestCompletePlacementSignal>(step =>
                {
                    RequestCompletePlacement(game, garvoVoAccountId, step.Coordinate, step.FlowerbedIndex, mm, true);
                    mm.RequestCompletePlacement(garvoVoAccountId, step.Coordinate, step.FlowerbedIndex);
                })
                .Case<RequestPlaceCatSignal>(step =>
                {
                    RequestPlaceCat(game, garvoVoAccountId, step.Coordinate, step.FlowerbedIndex, mm, true);
                    mm.RequestPlaceCat(garvoVoAccountId, step.Coordinate, step.FlowerbedIndex);
                })
                .Case<RequestPlaceFlowerTileSignal>(step =>
                {
                    RequestPlaceFlowerTile(game, garvoVoAccountId, step.PieceId, step.Orientation, step.Flipped, step.StartCoordinate, step.FlowerbedIndex, step.NurseryCoordinate, mm, true);
                    mm.RequestPlaceFlowerTile(garvoVoAccountId, step.PieceId, step.Orientation, step.Flipped, step.StartCoordinate, step.FlowerbedIndex, step.NurseryCoordinate);
                })
                .Case<RequestPlaceFlowerpotSignal>(step =>
                {
                    RequestPlaceFlowerpot(game, garvoVoAccountId, step.Coordinate, step.FlowerbedIndex, mm, true);
                    mm.RequestPlaceFlowerpot(garvoVoAccountId, step.Coordinate, step.FlowerbedIndex);
                })
                .Case<RequestRambleSignal>(step =>
                {
                    RequestRamble(game, garvoVoAccountId, mm, true);
                    mm.RequestRamble(garvoVoAccountId);
                });
        }
        

        public void ServerEndTurn<TMessageManager>(Game game, Guid playerId, TMessageManager messageManager) where TMessageManager : IMessageManagerBase
        {
            // Ends the given player's turn with follow-up enabled, so all of RequestEndTurn's
            // checks and the queued ContinueAction apply.
            RequestEndTurn(game, playerId, (ICXGMessageManager)messageManager, true);
        }
    }
}
