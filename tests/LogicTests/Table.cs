/*
 * Builds seeded games with fixed seats and drives them by sending, through a
 * RecordingMessageManager, whatever request the current situation calls for. Step reads the open
 * prompt and picks the first legal answer the AI helper lists, so repeated steps play a whole game
 * the same way for a given seed. PlayUntil repeats Step until a test's condition holds. Start must
 * come before any stepping, because it creates the manager that carries the game link and the
 * refill piece ids.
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

namespace LogicTests
{
    /// <summary>
    /// Sets up games of human seats and answers each pending prompt the way the client's screen
    /// does, through the seat's message manager.
    /// </summary>
    public static class Table
    {
        /// <summary>
        /// Seat i gets a Guid whose first field is i + 1 and the rest zero, name P plus i and
        /// picture pic plus i; seat 2 is 00000003-0000-0000-0000-000000000000. Numbering from 1
        /// keeps every id non-empty.
        /// </summary>
        public static List<PlayerIdNamePic> Seats(int count)
        {
            return Enumerable.Range(0, count).Select(i => new PlayerIdNamePic { Id = new Guid(i + 1, 0, 0, new byte[8]), Name = "P" + i, ImageUrl = "pic" + i }).ToList();
        }

        public static Game NewGame(int players, int seed)
        {
            // A local game with timeouts off; the seed fixes the deal, so equal seeds give equal
            // games.
            return GameLogicController.CreateNewGame(GameType.Local, Guid.Empty, 60, Seats(players), CustomGameTimeoutMode.Disabled, seed);
        }

        public static RecordingMessageManager Start(Game game)
        {
            // The manager is linked to the game before starting, since StartGame already sends
            // prompts through it.
            var mm = new RecordingMessageManager { Game = game };
            new GameLogicController().StartGame(game, mm);
            return mm;
        }

        public static Flowerbed Bed(Game game, Guid player, int index)
        {
            // The index is the seat's bed slot, not a bed id.
            return game.AllFlowerbeds[game.Players[player].FlowerbedsIds[index]];
        }

        /// <summary>
        /// Sends the current player's next request: the answer to the pending prompt, else the
        /// first legal tile, else the end of the turn. A garden-path refill is sent in reverse.
        /// </summary>
        public static void Step(Game game, RecordingMessageManager mm)
        {
            var p = game.CurrentPlayer;
            var pending = game.RoundDescription.ActionToComplete;
            if (pending == null)
            {
                // With no prompt open, a seat that has placed or owns no bed ends its turn; any
                // other seat plays its first planting choice.
                if (game.Placed || !game.Players[p].HasFlowerbed())
                    mm.RequestEndTurn(p);
                else
                    BaseAILogic.RequestAppropriateAction(game, BaseAILogic.GetAllPlantingPhaseChoices(game, p, false, 0, true).First(), p, mm);
                return;
            }
            switch (pending)
            {
                case AdvanceScoringCubeAction advance:
                    mm.RequestCompleteInteger(p, BaseAILogic.GetAllAdvanceScoringCubeChoices(game, p, advance.Flowerpot, advance.Amount).First());
                    break;
                case ChoseFlowerbedToScoreAction _:
                    // Always scores the bed in slot 0.
                    mm.RequestCompleteInteger(p, 0);
                    break;
                case RefillGardenPathAction _:
                    // Sends back the ids from the latest refill prompt, reversed.
                    mm.RequestCompleteIntegerArray(p, mm.PiecesToReturn.Reverse().ToArray());
                    break;
                case OptionalAction _:
                    // Optional steps are always declined.
                    mm.RequestCompleteBoolean(p, false);
                    break;
                case RetractScoringCubeAction retract:
                    // A boolean reply picks the track and an integer reply picks the cube.
                    if (game.RoundDescription.ReplyType == ReplyType.Boolean)
                        mm.RequestCompleteBoolean(p, game.Players[p].ListOfAllowedScoreTracksToRetract().First());
                    else
                        mm.RequestCompleteInteger(p, BaseAILogic.GetAllRetractScoringCubeChoices(game, p, retract.Flowerpot, retract.Amount).First());
                    break;
                default:
                    // Any other prompt is answered as a single-square placement at the first free
                    // spot.
                    var spot = BaseAILogic.GetAllPlaceSinglePieceChoices(game, p, false, 0).First();
                    mm.RequestCompletePlacement(p, spot.startCoordinate, spot.flowerbedIndex);
                    break;
            }
        }

        /// <summary>
        /// Steps until the condition holds or the game ends; the step count is bounded.
        /// </summary>
        public static bool PlayUntil(Game game, RecordingMessageManager mm, Func<bool> condition)
        {
            // Stops after 5000 steps or as soon as the game reaches its end phase.
            for (int i = 0; i < 5000 && game.GamePhase != GamePhase.EndPhase; i++)
            {
                if (condition())
                    return true;
                Step(game, mm);
            }
            // Returns the condition's value after the loop, so false means the limit or the game's
            // end came first.
            return condition();
        }
    }
}
