using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using garvoVo.BaseLogic.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;

namespace garvoVo.Logic.CXG.AI
{
    /// <summary>
    /// Searches the planting turn: every legal move is played on one copy of the game through an
    /// AIMessageManager, its follow-ups (scoring, refills) run up to the next planting or end-turn
    /// prompt, the position is scored with the personality's row of weights, and the move is taken
    /// back with the ActionController.Undo* methods. After a ramble or a cat the placement that
    /// follows is searched too. The other prompts use BaseAILogic's rules and lists. On a copy the
    /// planting and end-turn prompts only stop the simulation.
    /// </summary>
    public class CXGTreeSearchAI : ICXGAI, IBaseAi
    {
        // Columns of aiParams.csv
        private const int HardTouches = 0, SoftTouches = 1, HardBorders = 2, SoftBorders = 3, Singletons = 4,
            FilledCells = 5, FlowerpotLevels = 6, PlantCoverLevels = 7, Cats = 8, Beehives = 9;

        private readonly bool restrictSingles;
        private readonly int singleThreshold;
        private readonly int maxCandidates;
        private readonly int personality;
        private readonly double[] weights;
        private int budget;

        /// <summary>
        /// maxCandidates bounds the moves evaluated for one decision; personality picks the row
        /// (after the header) of the weights table embedded under paramsResourceName.
        /// </summary>
        public CXGTreeSearchAI(bool restrictSingles, int singleThreshold, int maxCandidates, string paramsResourceName, int personality)
        {
            this.restrictSingles = restrictSingles;
            this.singleThreshold = singleThreshold;
            this.maxCandidates = maxCandidates;
            this.personality = personality;
            using (var reader = new StreamReader(typeof(CXGTreeSearchAI).Assembly.GetManifestResourceStream(paramsResourceName)))
            {
                string[] rows = reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                weights = rows[personality + 1].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            }
        }

        #region Prompts

        public void AdvanceScoringCube(Game game, ICXGMessageManager messageManager, Guid playerId, bool flowerpot, int amount)
        {
            messageManager.RequestCompleteInteger(playerId, BaseAILogic.SmartScoringCubeChoice(game, playerId, flowerpot, amount, personality));
        }

        /// <summary>
        /// The track asked for is the one the round description holds (set when the track was
        /// chosen, or by the game when only one track can go back).
        /// </summary>
        public void RetractScoringCube(Game game, ICXGMessageManager messageManager, Guid playerId, bool flowerpot, int amount)
        {
            messageManager.RequestCompleteInteger(playerId, BaseAILogic.SmartRetractCubeChoice(game, playerId, game.RoundDescription.BooleanReply));
        }

        /// <summary>
        /// A driver that asks again once the track is chosen gets the cube choice instead.
        /// </summary>
        public void ChooseScoringTypeToRetract(Game game, ICXGMessageManager messageManager, Guid playerId)
        {
            if (game.RoundDescription.ReplyType == ReplyType.Integer)
            {
                RetractScoringCube(game, messageManager, playerId, game.RoundDescription.BooleanReply, 0);
                return;
            }
            messageManager.RequestCompleteBoolean(playerId, BaseAILogic.SmartScoringTypeChoice(game, playerId));
        }

        /// <summary>
        /// Scores the bed that brings the most.
        /// </summary>
        public void ChooseFlowerbedToScore(Game game, ICXGMessageManager messageManager, Guid playerId)
        {
            List<int> choices = BaseAILogic.GetAllChooseFlowerbedToScoreChoices(game, playerId);
            messageManager.RequestCompleteInteger(playerId, choices.OrderByDescending(i =>
            {
                int flowerpots = 0, plantCovers = 0;
                FlowerbedController.GetScores(game.AllFlowerbeds[game.Players[playerId].FlowerbedsIds[i]], ref flowerpots, ref plantCovers);
                return weights[FlowerpotLevels] * flowerpots + weights[PlantCoverLevels] * plantCovers;
            }).First());
        }

        public void Optional(Game game, ICXGMessageManager messageManager, Guid playerId)
        {
            messageManager.RequestCompleteBoolean(playerId, BaseAILogic.GetAllOptionalChoices(game, playerId)[0]);
        }

        public void PlaceCat(Game game, ICXGMessageManager messageManager, Guid playerId)
        {
            BaseAILogic.Move move = BestSingle(game, playerId);
            messageManager.RequestCompletePlacement(playerId, move.startCoordinate, move.flowerbedIndex);
        }

        public void PlaceFlowerpot(Game game, ICXGMessageManager messageManager, Guid playerId)
        {
            BaseAILogic.Move move = BestSingle(game, playerId);
            messageManager.RequestCompletePlacement(playerId, move.startCoordinate, move.flowerbedIndex);
        }

        /// <summary>
        /// Answers what is still pending, then plays the best searched move and goes on with the
        /// turn (plants after a ramble or a cat, ends it after a placement). When the message
        /// manager only queues the request, the game's next prompt brings the AI back.
        /// </summary>
        public void PlantingPhase(Game game, ICXGMessageManager messageManager, Guid playerId, bool nocats = false)
        {
            if (game.Copy)
            {
                ((AIMessageManager)messageManager).RequestAIStopContinuing();
                return;
            }
            if (!AnswerPending(game, messageManager, playerId))
            {
                return;
            }
            if (game.Placed || !game.Players[playerId].HasFlowerbed())
            {
                messageManager.RequestEndTurn(playerId);
                return;
            }

            List<BaseAILogic.Move> choices = BaseAILogic.GetAllPlantingPhaseChoices(game, playerId, restrictSingles, singleThreshold, nocats);
            BaseAILogic.Move best = BestMove(new Game(game), playerId, choices);
            int played = game.PlayedActionList.Count;
            bool cat = BaseAILogic.RequestAppropriateAction(game, best, playerId, messageManager);
            if (game.PlayedActionList.Count != played)
            {
                PlantingPhase(game, messageManager, playerId, nocats || cat);
            }
        }

        /// <summary>
        /// Answers what is still pending and ends the turn, so with forceend the turn ends even
        /// when optional steps remain.
        /// </summary>
        public void PlayerEndTurn(Game game, ICXGMessageManager messageManager, Guid playerId, bool forceend = false)
        {
            if (game.Copy)
            {
                ((AIMessageManager)messageManager).RequestAIStopContinuing();
                return;
            }
            if (AnswerPending(game, messageManager, playerId))
            {
                messageManager.RequestEndTurn(playerId);
            }
        }

        /// <summary>
        /// Inside a search the order does not matter and the shared random generator is left alone.
        /// </summary>
        public void RefillGardenPath(Game game, ICXGMessageManager messageManager, Guid playerId, int[] pieceIds)
        {
            messageManager.RequestCompleteIntegerArray(playerId, game.Copy ? pieceIds : BaseAILogic.GetRandomRefillGarden(pieceIds, game.RandGenerator));
        }

        public void TrackToRetract(Game game, ICXGMessageManager messageManager, Guid playerId)
        {
            ChooseScoringTypeToRetract(game, messageManager, playerId);
        }

        #endregion

        #region Search

        /// <summary>
        /// Plays each choice on copy (a copy of the game) and takes it back; copy is left as it was
        /// given. Ties keep the earlier choice.
        /// </summary>
        public BaseAILogic.Move BestMove(Game copy, Guid playerId, List<BaseAILogic.Move> choices)
        {
            var messageManager = new AIMessageManager { game = copy, Ai = this };
            budget = maxCandidates;
            return Search(copy, messageManager, playerId, choices, 0, out _);
        }

        private BaseAILogic.Move Search(Game copy, AIMessageManager messageManager, Guid playerId, List<BaseAILogic.Move> choices, int depth, out double bestValue)
        {
            BaseAILogic.Move best = choices[0];
            bestValue = double.MinValue;
            foreach (BaseAILogic.Move move in choices)
            {
                if (budget-- <= 0)
                {
                    break;
                }
                double value = Evaluate(copy, messageManager, playerId, move, depth);
                if (value > bestValue)
                {
                    bestValue = value;
                    best = move;
                }
            }
            return best;
        }

        private double Evaluate(Game copy, AIMessageManager messageManager, Guid playerId, BaseAILogic.Move move, int depth)
        {
            int mark = copy.PlayedActionList.Count;
            double value = 0;
            messageManager.RequestAIStopContinuing();
            if (move.actionType == ActionType.Ramble)
            {
                BaseAILogic.RequestAppropriateAction(copy, move, playerId, messageManager);
            }
            else
            {
                // The cells the move covers, touched against the bed as it was
                Flowerbed bed = copy.AllFlowerbeds[copy.Players[playerId].FlowerbedsIds[move.flowerbedIndex]];
                BB5x5 before = bed.OccupiedBB;
                BaseAILogic.RequestAppropriateAction(copy, move, playerId, messageManager);
                BB5x5 after = bed.OccupiedBB;
                BB5x5 covered = after ^ before;
                bed.OccupiedBB = before;
                value += weights[HardTouches] * BaseAILogic.CountWeightedHardTouches(covered, bed)
                       + weights[SoftTouches] * BaseAILogic.CountWeightedSoftTouches(covered, bed);
                bed.OccupiedBB = after;
            }
            messageManager.RequestAIResumeContinuing();
            messageManager.ContinueGame(true);

            double rest = double.MinValue;
            if (depth == 0 && !copy.Placed && copy.GamePhase == GamePhase.PlantingPhase && copy.CurrentPlayer == playerId && copy.Players[playerId].HasFlowerbed())
            {
                Search(copy, messageManager, playerId, BaseAILogic.GetAllPlantingPhaseChoices(copy, playerId, restrictSingles, singleThreshold, true), depth + 1, out rest);
            }
            if (rest == double.MinValue)
            {
                rest = Position(copy, playerId, mark);
            }
            TakeBack(copy, messageManager, mark);
            return value + rest;
        }

        private double Position(Game copy, Guid playerId, int mark)
        {
            Player player = copy.Players[playerId];
            // A bed counts what it would score; a scored bed counts as full, a fresh (empty) bed
            // adds nothing yet.
            double value = weights[FilledCells] * 25 * copy.PlayedActionList.Skip(mark).Count(a => a.Type == ActionType.ScoreFlowerbed);
            foreach (int id in player.FlowerbedsIds)
            {
                if (id == -1 || copy.AllFlowerbeds[id].OccupiedBB.bb == 0)
                {
                    continue;
                }
                Flowerbed bed = copy.AllFlowerbeds[id];
                int flowerpots = 0, plantCovers = 0;
                FlowerbedController.GetScores(bed, ref flowerpots, ref plantCovers);
                BB5x5 filled = bed.OccupiedBB | (bed.Darkside ? bed.DarkSideBaseFlowerpotsBB | bed.DarkSideBasePlantCoversBB : bed.LightSideBaseFlowerpotsBB | bed.LightSideBasePlantCoversBB);
                value += weights[FlowerpotLevels] * flowerpots + weights[PlantCoverLevels] * plantCovers
                       + weights[HardBorders] * BaseAILogic.CountHardBorders(bed)
                       + weights[SoftBorders] * BaseAILogic.CountSoftBorders(bed)
                       + weights[Singletons] * BB5x5.NumSingletons(filled)
                       + weights[FilledCells] * BB5x5.bitcount(filled);
            }
            return value
                 + weights[FlowerpotLevels] * player.FlowerpotsScorers.Sum()
                 + weights[PlantCoverLevels] * player.PlantCoversScorers.Sum()
                 + weights[Cats] * player.Cats
                 + weights[Beehives] * player.Beehives;
        }

        /// <summary>
        /// The cat or flowerpot spot from BaseAILogic's list that touches the most.
        /// </summary>
        private BaseAILogic.Move BestSingle(Game game, Guid playerId)
        {
            List<BaseAILogic.Move> choices = BaseAILogic.GetAllPlaceSinglePieceChoices(game, playerId, restrictSingles, singleThreshold);
            if (choices.Count == 0)
            {
                choices = BaseAILogic.GetAllPlaceSinglePieceChoices(game, playerId, false, 0);
            }
            return choices.OrderByDescending(move =>
            {
                Flowerbed bed = game.AllFlowerbeds[game.Players[playerId].FlowerbedsIds[move.flowerbedIndex]];
                var cell = new BB5x5(move.startCoordinate);
                return weights[HardTouches] * BaseAILogic.CountWeightedHardTouches(cell, bed) + weights[SoftTouches] * BaseAILogic.CountWeightedSoftTouches(cell, bed);
            }).First();
        }

        /// <summary>
        /// Takes back, newest first, every action played after the first playedCount ones.
        /// </summary>
        public static void TakeBack(Game game, AIMessageManager messageManager, int playedCount)
        {
            while (game.PlayedActionList.Count > playedCount)
            {
                CXGActionBase action = game.PlayedActionList[game.PlayedActionList.Count - 1];
                game.PlayedActionList.RemoveAt(game.PlayedActionList.Count - 1);
                switch (action.Type)
                {
                    case ActionType.PlacePiece:
                        ActionController.UndoPlacePieceAction(game, messageManager, (PlacePieceAction)action);
                        break;
                    case ActionType.PlaceCat:
                        ActionController.UndoPlaceCatAction(game, messageManager, (PlaceCatAction)action);
                        break;
                    case ActionType.PlaceFlowerpot:
                        ActionController.UndoPlaceFlowerpotAction(game, messageManager, (PlaceFlowerpotAction)action);
                        break;
                    case ActionType.Ramble:
                        ActionController.UndoRambleAction(game, messageManager, (RambleAction)action);
                        break;
                    case ActionType.RefillNursery:
                        ActionController.UndoRefillNurseryAction(game, messageManager, (RefillNurseryAction)action);
                        break;
                    case ActionType.ScoreFlowerbed:
                        ActionController.UndoScoreFlowerbedAction(game, messageManager, (ScoreFlowerbedAction)action);
                        break;
                    case ActionType.RefillGardenPath:
                        ActionController.UndoRefillGardenPathAction(game, messageManager, (RefillGardenPathAction)action, false);
                        break;
                    case ActionType.AdvanceScoringCube:
                        ActionController.UndoAdvanceScoringCubeAction(game, messageManager, (AdvanceScoringCubeAction)action, false);
                        break;
                    case ActionType.AwardBeehive:
                        ActionController.UndoAwardBeehiveAction(game, messageManager, (AwardBeehiveAction)action);
                        break;
                    case ActionType.ChoseFlowerbedToScore:
                        ActionController.UndoChoseFlowerbedToScoreAction(game, messageManager, (ChoseFlowerbedToScoreAction)action);
                        break;
                    case ActionType.Optional:
                        ActionController.UndoOptionalAction(game, messageManager, (OptionalAction)action);
                        break;
                    case ActionType.ContinueAction:
                        ActionController.UndoContinueAction(game, messageManager, (ContinueAction)action);
                        break;
                    case ActionType.GardenerPhase:
                        ActionController.UndoGardenerPhaseAction(game, messageManager, (GardenerPhaseAction)action);
                        break;
                    case ActionType.StartTurnPhase:
                        ActionController.UndoStartTurnPhaseAction(game, messageManager, (StartTurnPhaseAction)action);
                        break;
                    case ActionType.RefillPhase:
                        ActionController.UndoRefillPhaseAction(game, messageManager, (RefillPhaseAction)action);
                        break;
                    case ActionType.RetractScoringCube:
                        ActionController.UndoRetractScoringCubeAction(game, messageManager, (RetractScoringCubeAction)action, false);
                        break;
                    default:
                        throw new Exception("No undo for " + action.Type);
                }
            }
        }

        /// <summary>
        /// Answers the prompts left pending for the player (a driver that does not pass prompts on
        /// leaves them there). Returns whether it is still the player's turn with nothing pending;
        /// false also when an answer is only queued by the message manager.
        /// </summary>
        private bool AnswerPending(Game game, ICXGMessageManager messageManager, Guid playerId)
        {
            ActiveRoundDescription round = game.RoundDescription;
            while (game.GamePhase != GamePhase.EndPhase && game.CurrentPlayer == playerId && round.ActionToComplete != null)
            {
                CXGActionBase pending = round.ActionToComplete;
                ReplyType reply = round.ReplyType;
                switch (pending.Type)
                {
                    case ActionType.RetractScoringCube:
                        ChooseScoringTypeToRetract(game, messageManager, playerId);
                        break;
                    case ActionType.AdvanceScoringCube:
                        AdvanceScoringCube(game, messageManager, playerId, ((AdvanceScoringCubeAction)pending).Flowerpot, ((AdvanceScoringCubeAction)pending).Amount);
                        break;
                    case ActionType.RefillGardenPath:
                        Flowerbed bed = game.AllFlowerbeds[game.Players[playerId].FlowerbedsIds[((RefillGardenPathAction)pending).FlowerbedIndex]];
                        RefillGardenPath(game, messageManager, playerId, FlowerbedController.GetPiecesToReturn(bed).ToArray());
                        break;
                    case ActionType.ChoseFlowerbedToScore:
                        ChooseFlowerbedToScore(game, messageManager, playerId);
                        break;
                    case ActionType.PlaceCat:
                        PlaceCat(game, messageManager, playerId);
                        break;
                    case ActionType.PlaceFlowerpot:
                        PlaceFlowerpot(game, messageManager, playerId);
                        break;
                    default:
                        Optional(game, messageManager, playerId);
                        break;
                }
                if (round.ActionToComplete == pending && round.ReplyType == reply)
                {
                    return false;
                }
            }
            return game.GamePhase != GamePhase.EndPhase && game.CurrentPlayer == playerId;
        }

        #endregion
    }
}
