/*
 * Runs a turn-based game as a queue of action objects held in
 * game.RoundDescription.EnqueuedActions. CheckAndExecuteAction dispatches an action by type.
 * Actions that need a player's choice store themselves in RoundDescription.ActionToComplete, set a
 * ReplyType and prompt through the message manager; CompleteAction later reads the reply fields
 * and finishes them. DoFollowupAction pops the head of the queue and executes it, so with
 * dofollowup set the calls chain recursively until an action waits for input or the queue runs
 * dry. Executed actions are appended to PlayedActionList together with the state they replaced, so
 * the matching Undo method can restore the board and strip the queue entries that the forward step
 * added. Phases cycle from StartTurnPhase to RefillPhase to PlantingPhase to GardnerPhase and
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using garvoVo.Logic.CXG.Model.Preconditions;
namespace garvoVo.Logic.CXG.Controller
{
    public partial class ActionController
    {
        #region AdvanceScoringCubeAction

        /// <summary>
        /// Finishes an advance once the player has picked which of three scorers to move. The
        /// flowerpot track tops out at 16 and the plant-cover track at 8. Reaching the top can
        /// queue a beehive award. A scorer leaving zero so that none of the three is zero can queue
        /// a bonus flowerpot. Crossing the cat threshold (7 on flowerpots, 4 on plant covers)
        /// grants a cat, and a third cat queues a PlaceCatAction. These are appended in the order
        /// beehive, flowerpot, cat, which is the order UndoAdvanceScoringCubeAction pops back off
        /// the tail in reverse.
        /// </summary>
        private static void CompleteAdvanceScoringCubeAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {

            var action = (AdvanceScoringCubeAction)game.RoundDescription.ActionToComplete;

            // The reply must be 0, 1 or 2. CatAwarded is reset so that a reused action object
            // cannot carry a stale flag into the undo, which takes a cat away only when this flag
            // is set.
            action.ChosenIndex = game.RoundDescription.IntegerReply;
            action.CatAwarded = action.BeehiveAwarded = false;
            if (action.ChosenIndex > 2 || action.ChosenIndex < 0)
            {
                throw new Exception("Chosenindex is illegal");
            }

            if (action.Flowerpot)
            {
                // The old level is stored on the action because UndoAdvanceScoringCubeAction
                // writes it back directly rather than subtracting Amount, which would be wrong
                // after clamping.
                action.OldScorerLevel = game.Players[game.CurrentPlayer].FlowerpotsScorers[action.ChosenIndex];
                if (action.OldScorerLevel == 16)
                {
                    throw new Exception("Can't move a scorer that has already reached the top!");
                }
                // Both flags are captured before the move. On this track a player without a
                // flowerbed can neither earn a cat nor a bonus pot.
                bool belowCatThreshold = action.OldScorerLevel < 7 && game.Players[game.CurrentPlayer].HasFlowerbed();
                bool wasZero = action.OldScorerLevel == 0 && game.Players[game.CurrentPlayer].HasFlowerbed();
                var newLevel = action.OldScorerLevel + action.Amount;
                // Overshoot is clamped. For example, level 13 with Amount 5 gives 18, which is
                // stored as 16, and the display is told the cube moved 3.
                if (newLevel >= 16)
                {
                    newLevel = 16;
                    // A beehive is queued only for a player holding none and only while fewer than
                    // two tokens have been handed out in the whole game.
                    if ((game.Players[game.CurrentPlayer].Beehives == 0) && (game.BeehiveTokensAwarded < 2))
                    {
                        game.RoundDescription.EnqueuedActions.Add(new AwardBeehiveAction());
                    }
                }
                game.Players[game.CurrentPlayer].FlowerpotsScorers[action.ChosenIndex] = newLevel;
                messageManager.DisplayAdvanceScoringCube(game.Players[game.CurrentPlayer].Id, true, action.ChosenIndex,
                    newLevel - action.OldScorerLevel);


                // Only the move that takes a scorer off zero can complete the set. The loop then
                // confirms that no scorer on this track is still at zero.
                if (wasZero)
                {
                    // check if zero -> number of scorers
                    bool allGoodToEarnNewFlowerpot = true;
                    for (int i = 0; i < 3; i++)
                    {
                        if (game.Players[game.CurrentPlayer].FlowerpotsScorers[i] == 0)
                        {
                            allGoodToEarnNewFlowerpot = false;
                            break;
                        }
                    }
                    if (allGoodToEarnNewFlowerpot)
                    {
                        if (game.Players[game.CurrentPlayer].HasFlowerbed())
                        {
                            messageManager.DisplayEarnFlowerpot(game.Players[game.CurrentPlayer].Id);
                            game.RoundDescription.EnqueuedActions.Add(new PlaceFlowerpotAction() { bonusPot = true });
                        }
                    }
                }

                // A cat is earned once per crossing. For example, going from 6 to 7 or from 5 to 9
                // grants one, while going from 7 to 10 grants none because the old level was not
                // below 7.
                if (belowCatThreshold && newLevel > 6 && game.Players[game.CurrentPlayer].HasFlowerbed())
                {
                    // award cat
                    game.Players[game.CurrentPlayer].Cats++;
                    game.Players[game.CurrentPlayer].Stats.GatheredCats++;
                    action.CatAwarded = true;
                    messageManager.DisplayEarnCat(game.Players[game.CurrentPlayer].Id);
                    // Holding three or more cats forces a placement. The PlaceCatAction is
                    // appended last, so it is the first entry the undo removes.
                    if (game.Players[game.CurrentPlayer].Cats > 2)
                    {
                        game.RoundDescription.EnqueuedActions.Add(new PlaceCatAction());
                    }
                }
            }
            else
            {
                // This branch mirrors the flowerpot branch on the plant-cover track, with a top of
                // 8 and a cat threshold at 4. Here the threshold and zero flags ignore flowerbeds,
                // but the cat and bonus-pot checks below still require one.
                action.OldScorerLevel = game.Players[game.CurrentPlayer].PlantCoversScorers[action.ChosenIndex];
                if (action.OldScorerLevel == 8)
                {
                    throw new Exception("Can't move a scorer that has already reached the top!");
                }
                bool belowCatThreshold = action.OldScorerLevel < 4;
                bool wasZero = action.OldScorerLevel == 0;
                var newLevel = action.OldScorerLevel + action.Amount;
                // For example, level 6 with Amount 3 becomes 9, is clamped to 8 and is shown as a
                // move of 2.
                if (newLevel >= 8)
                {
                    newLevel = 8;
                    if ((game.Players[game.CurrentPlayer].Beehives == 0) && (game.BeehiveTokensAwarded < 2))
                    {
                        game.RoundDescription.EnqueuedActions.Add(new AwardBeehiveAction());
                    }
                }
                game.Players[game.CurrentPlayer].PlantCoversScorers[action.ChosenIndex] = newLevel;
                messageManager.DisplayAdvanceScoringCube(game.Players[game.CurrentPlayer].Id, false, action.ChosenIndex,
                    newLevel - action.OldScorerLevel);

                if (wasZero)
                {
                    // check if zero -> number of scorers
                    bool allGoodToEarnNewFlowerpot = true;
                    for (int i = 0; i < 3; i++)
                    {
                        if (game.Players[game.CurrentPlayer].PlantCoversScorers[i] == 0)
                        {
                            allGoodToEarnNewFlowerpot = false;
                            break;
                        }
                    }
                    if (allGoodToEarnNewFlowerpot)
                    {
                        if (game.Players[game.CurrentPlayer].HasFlowerbed())
                        {
                            messageManager.DisplayEarnFlowerpot(game.Players[game.CurrentPlayer].Id);
                            game.RoundDescription.EnqueuedActions.Add(new PlaceFlowerpotAction() { bonusPot = true });
                        }
                    }
                }

                // For example, going from 3 to 4 grants a cat, while starting at 4 or more does
                // not.
                if (belowCatThreshold && newLevel > 3 && game.Players[game.CurrentPlayer].HasFlowerbed())
                {
                    // award cat
                    game.Players[game.CurrentPlayer].Cats++;
                    game.Players[game.CurrentPlayer].Stats.GatheredCats++;
                    action.CatAwarded = true;
                    messageManager.DisplayEarnCat(game.Players[game.CurrentPlayer].Id);

                    if (game.Players[game.CurrentPlayer].Cats > 2)
                    {
                        game.RoundDescription.EnqueuedActions.Add(new PlaceCatAction());
                    }
                }
            }


            // The action is recorded after its effects, and DoFollowupAction then pops whatever
            // was queued above.
            game.PlayedActionList.Add(action);

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        #endregion

        #region GardenerPhaseAction

        /// <summary>
        /// Ends a player's planting turn. It passes the turn to the next player and moves the
        /// gardener one step around a 20-position ring. When the gardener comes back to
        /// GardnerTurnPos, GardnerCounter goes up; reaching 6 starts the final lap, and arriving
        /// there again with the counter already at 6 ends the game. The old counter and position
        /// are stored on the action for UndoGardenerPhaseAction.
        /// </summary>
        private static void ExecuteGardenerPhaseAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (GardenerPhaseAction)action;

            //change current player
            //change gardener position
            //pop FIFO queue

            var previousPlayer = game.CurrentPlayer;

            game.CurrentPlayer = GameLogicController.GetNextPlayer(game, game.CurrentPlayer);

            // The next turn deadline is computed from both the player who just finished and the
            // new current player.
            BaseLogic.BaseController.TurnTimeHelper.SetNextTurnDueTime(game,previousPlayer,game.CurrentPlayer);

            myaction.oldGardnerCounter = game.Nursery.GardnerCounter;
            myaction.oldGardnerPos = game.Nursery.GardnerPos;

            game.Nursery.GardnerPos++;
            // With fewer than four players, positions 4, 9, 14 and 19 are skipped. For example, 3
            // goes to 4 and then on to 5, while 18 goes to 19, then to 20, and is wrapped to 0 by
            // the check below.
            if (game.Players.Count < 4)
            {
                if ((game.Nursery.GardnerPos == 4) || (game.Nursery.GardnerPos == 9) || (game.Nursery.GardnerPos == 14) || (game.Nursery.GardnerPos == 19))
                {
                    game.Nursery.GardnerPos++;
                }
            }
            if (game.Nursery.GardnerPos == 20)
            {
                game.Nursery.GardnerPos = 0;
            }
            var advanceGardner = false;
            // The turn counter only moves when the gardener lands exactly on its turn position.
            // Every other step just continues with the next turn.
            if (game.Nursery.GardnerPos == game.Nursery.GardnerTurnPos)
            {
                if (game.Nursery.GardnerCounter < 6)
                {

                    //advance gardener width
                    game.Nursery.GardnerCounter++;
                    advanceGardner = true;
                    if (game.Nursery.GardnerCounter == 6)
                    {
                        // Entering the final lap removes every flowerbed that holds two or fewer
                        // pieces. The removed ids are listed in player-then-slot order, and
                        // UndoGardenerPhaseAction refills the -1 slots in that same iteration
                        // order.
                        myaction.ClearedFlowerbeds = new List<int>();
                        // discard flowerbeds with two or less pieces
                        foreach (var player in game.Players)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                if (game.AllFlowerbeds[player.Value.FlowerbedsIds[i]].PieceTuples.Count() <= 2)
                                {
                                    // destroy this flowerbed
                                    myaction.ClearedFlowerbeds.Add(player.Value.FlowerbedsIds[i]);
                                    // A value of -1 marks an empty flowerbed slot. HasFlowerbed
                                    // and the undo both rely on this.
                                    player.Value.FlowerbedsIds[i] = -1;
                                    messageManager.DisplayDiscardFlowerBed(player.Key, i);
                                }
                            }
                        }
                        // If the discard left nobody with a flowerbed, the game ends at once and
                        // no StartTurnPhaseAction is queued. UndoGardenerPhaseAction tells this
                        // case apart through MetaGameInfos.GameEnded.
                        if (GameLogicController.AllPlayersHaveNoFlowerbeds(game))
                        {
                            // end game
                            game.PlayedActionList.Add(myaction);
                            GameLogicController.EndPhase(game, messageManager);
                            return;
                        }
                    }
                }
                else
                {
                    // The gardener completed its turn lap with the counter already at 6, so the
                    // game ends. Nothing may still be queued at this point.
                    game.PlayedActionList.Add(myaction);
                    // end game
                    if (game.RoundDescription.EnqueuedActions.Count > 0)
                    {
                        throw new Exception("Shouldn't have any actions");
                    }
                    GameLogicController.EndPhase(game, messageManager);
                    return;
                }
            }

            // In the normal path StartTurnPhaseAction is appended to the tail, which is the entry
            // UndoGardenerPhaseAction removes.
            messageManager.DisplayAdvanceGarnder(advanceGardner);
            game.GamePhase = GamePhase.StartTurnPhase;
            game.RoundDescription.EnqueuedActions.Add(new StartTurnPhaseAction());

            game.PlayedActionList.Add(myaction);

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }
        #endregion

        #region ContinueAction

        /// <summary>
        /// Decides what happens after planting. An automatic continue (playerAction false) after a
        /// piece was placed, on a copy or for an AI with a flowerbed, only prompts for the end of
        /// the turn. A player's own continue, or a player without a flowerbed, moves on to
        /// GardnerPhase. In phases other than planting and refill the action is only recorded.
        /// </summary>
        private static void ExecuteContinueAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            // When StopContinuing is set the action does nothing and is not recorded.
            // DoFollowupAction checks the same flag.
            if (game.StopContinuing)
            {
                return;
            }

            var myaction = (ContinueAction)action;

            switch (game.GamePhase)
            {
                case GamePhase.RefillPhase:
                    {
                        throw new Exception("Shouldn't come here");
                    }
                case GamePhase.PlantingPhase:
                    {

                        //planting phase ended with turn action by human
                        if ((!myaction.playerAction) && (game.Placed))
                        {
                            if (game.Copy || game.Players[game.CurrentPlayer].IsAI)
                            {
                                // player finished placing piece -> wait for button player end turn press
                                if (game.Players[game.CurrentPlayer].HasFlowerbed())
                                {
                                    messageManager.InteractionPlayerTurn(game.Players[game.CurrentPlayer].Id, false);
                                    break;
                                }
                            }
                        }

                        // A player without a flowerbed cannot plant anything, so their turn moves
                        // straight to the gardener step.
                        if (myaction.playerAction || !(game.Players[game.CurrentPlayer].HasFlowerbed()))
                        {
                            game.GamePhase = GamePhase.GardnerPhase;
                            game.RoundDescription.EnqueuedActions.Add(new GardenerPhaseAction());
                        }
                        else
                        {
                            messageManager.InteractionPlayerTurn(game.Players[game.CurrentPlayer].Id, false);
                        }
                        break;
                    }
            }


            // The action is recorded whenever it gets this far, including the prompt-only paths.
            // UndoContinueAction only removes a trailing GardenerPhaseAction if one was queued.
            game.PlayedActionList.Add(myaction);

            if (dofollowup)
            {
                DoFollowupAction(myaction, game, messageManager, dofollowup);
            }
        }
        #endregion

        #region StartTurnPhaseAction

        /// <summary>
        /// Opens a turn. Outside the final lap it just queues RefillPhaseAction. In the final lap,
        /// a player with a flowerbed first gets a RetractScoringCubeAction queued ahead of the
        /// refill, and a player without one skips refilling: the game ends if nobody has a
        /// flowerbed, otherwise their turn is marked as placed and a ContinueAction passes it on.
        /// </summary>
        private static void ExecuteStartTurnPhaseAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {

            var myaction = (StartTurnPhaseAction)action;

            if (game.GamePhase != GamePhase.StartTurnPhase)
            {
                throw new Exception("Game is not in StartTurnPhase but in " + game.GamePhase);
            }

            var currentPlayer = game.Players[game.CurrentPlayer];
            if (game.Nursery.GardnerCounter == 6)
            {
                if (!(currentPlayer.HasFlowerbed()))
                {
                    if (GameLogicController.AllPlayersHaveNoFlowerbeds(game))
                    // player only get the chance to hand in flowerbeds with one or less piece
                    {
                        // end game
                        game.PlayedActionList.Add(myaction);
                        GameLogicController.EndPhase(game, messageManager);
                        return;
                    }
                    game.GamePhase = GamePhase.PlantingPhase;
                    game.PlayedActionList.Add(myaction);
                    // Setting Placed makes DoFollowupAction and ExecuteContinueAction treat this
                    // turn as already played, so the turn ends without a planting prompt.
                    game.Placed = true;
                    game.RoundDescription.EnqueuedActions.Add(new ContinueAction());
                    if (dofollowup)
                    {
                        DoFollowupAction(action, game, messageManager, dofollowup);
                    }
                    return;
                }
                // RetractScoringCubeAction is appended before RefillPhaseAction, and
                // UndoStartTurnPhaseAction removes them from the tail in the reverse order.
                game.RoundDescription.EnqueuedActions.Add(new RetractScoringCubeAction());
            }
            game.GamePhase = GamePhase.RefillPhase;
            game.RoundDescription.EnqueuedActions.Add(new RefillPhaseAction());

            game.PlayedActionList.Add(myaction);

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        #endregion

        #region RefillPhaseAction

        /// <summary>
        /// Starts the refill step. It saves and clears the Rambled and Placed flags for the new
        /// turn. If the nursery row at the gardener holds at least two pieces, or the garden path
        /// is empty, planting begins right away and the method returns without a follow-up, waiting
        /// for the player. Otherwise it queues a RefillNurseryAction.
        /// </summary>
        private static void ExecuteRefillPhaseAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var refillAction = (RefillPhaseAction)action;
            if (game.GamePhase != GamePhase.RefillPhase)
            {
                throw new Exception("Game is not in RefillPhase but in " + game.GamePhase);
            }

            refillAction.oldRambled = game.Rambled;
            refillAction.oldPlaced = game.Placed;
            game.Rambled = false;
            game.Placed = false;
            List<int> piecesOnNurseryPath = NurseryController.GetPiecesFromCurrentGardnerPos(game.Nursery);
            // For example, with 0 or 1 pieces left in the row and pieces on the path, the row is
            // refilled first. With 2 or 3 pieces the player plants straight away and may still
            // ramble.
            if ((piecesOnNurseryPath.Count > 1) || (game.GardenPath.Count == 0))// at least two pieces in nursery to refill
            {
                // A full row of four sets Rambled, and ExecuteRambleAction throws while that flag
                // is set, so a full row cannot be rambled.
                if (piecesOnNurseryPath.Count == 4)
                {
                    game.Rambled = true;
                }
                //player can now ramble if he has cats
                game.GamePhase = GamePhase.PlantingPhase;
                game.PlayedActionList.Add(refillAction);
                messageManager.InteractionPlayerTurn(game.CurrentPlayer, false);
                return;


            }
            else if (game.GardenPath.Count > 0)
            {
                game.RoundDescription.EnqueuedActions.Add(new RefillNurseryAction() { Ramble = false });
            }


            game.PlayedActionList.Add(refillAction);

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }
        #endregion

        /// <summary>
        /// Parks the advance until the player picks a scorer. No follow-up runs here;
        /// CompleteAction with an Integer reply resumes through CompleteAdvanceScoringCubeAction.
        /// </summary>
        private static void ExecuteAdvanceScoringCubeAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (AdvanceScoringCubeAction)action;
            game.RoundDescription.ActionToComplete = action;
            game.RoundDescription.ReplyType = ReplyType.Integer;
            messageManager.InteractionAdvanceScoringCube(game.Players[game.CurrentPlayer].Id, myaction.Flowerpot,
                myaction.Amount);
        }

        /// <summary>
        /// Gives the current player a beehive worth 2 minus the number already awarded. The first
        /// player to receive one gets 2, the second gets 1, and after two awards no further beehive
        /// can be given. The action is recorded before the eligibility check.
        /// </summary>
        private static void CompleteAwardBeehiveAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (AwardBeehiveAction)game.RoundDescription.ActionToComplete;

            game.PlayedActionList.Add(action);
            if ((game.Players[game.CurrentPlayer].Beehives > 0) || (game.BeehiveTokensAwarded == 2))
            {
                throw new Exception("Can't award beehive");
            }
            game.Players[game.CurrentPlayer].Beehives = 2 - game.BeehiveTokensAwarded;
            game.BeehiveTokensAwarded++;
            messageManager.DisplayPlayerEarnBeehive(game.Players[game.CurrentPlayer].Id, game.Players[game.CurrentPlayer].Beehives);

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Works like CompleteAwardBeehiveAction without a prompt. An ineligible player is skipped
        /// silently, in which case nothing is added to PlayedActionList, and the chain continues
        /// either way.
        /// </summary>
        private static void ExecuteAwardBeehiveAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            if ((game.Players[game.CurrentPlayer].Beehives == 0) && (game.BeehiveTokensAwarded < 2))
            {
                game.PlayedActionList.Add(action);
                game.Players[game.CurrentPlayer].Beehives = 2 - game.BeehiveTokensAwarded;
                game.BeehiveTokensAwarded++;
                messageManager.DisplayPlayerEarnBeehive(game.Players[game.CurrentPlayer].Id, game.Players[game.CurrentPlayer].Beehives);
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }

        }

        /// <summary>
        /// Turns the player's chosen flowerbed index into a ScoreFlowerbedAction appended to the
        /// tail. UndoChoseFlowerbedToScoreAction expects to find it there and remove it.
        /// </summary>
        private static void CompleteChoseFlowerbedToScoreAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (ChoseFlowerbedToScoreAction)game.RoundDescription.ActionToComplete;
            action.ChosenIndex = game.RoundDescription.IntegerReply;

            game.PlayedActionList.Add(action);
            // execute scoring ans handling
            if (action.ChosenIndex > 1)
            {
                throw new Exception("Chosenindex higher than allowed");
            }
            game.RoundDescription.EnqueuedActions.Add(new ScoreFlowerbedAction() { FlowerbedIndex = action.ChosenIndex });

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Parks the choice with an Integer reply. The flowerbed index arrives later in
        /// IntegerReply.
        /// </summary>
        private static void ExecuteChoseFlowerbedToScoreAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (ChoseFlowerbedToScoreAction)action;
            game.RoundDescription.ActionToComplete = myaction;
            game.RoundDescription.ReplyType = ReplyType.Integer;
            messageManager.InteractionChooseFlowerbedToScore(game.Players[game.CurrentPlayer].Id);
        }

        /// <summary>
        /// Drives the action chain. It clears ActionToComplete, appends the action's
        /// FollowUpActions, then pops and runs the head of the queue, and that action calls back
        /// here when it finishes without needing input. With an empty queue outside EndPhase, it
        /// clears RoundDescription and either queues an automatic ContinueAction (on a copy, or for
        /// an AI when dofollowup is false) or prompts the AI player.
        /// </summary>
        public static void DoFollowupAction(CXGActionBase action, Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (game.StopContinuing)
            {
                return;
            }

            // Clearing this stops a finished action from being completed a second time through
            // CompleteAction.
            game.RoundDescription.ActionToComplete = null;

            if (action.FollowUpActions != null && action.FollowUpActions.Count > 0)
            {
                foreach (var followUpAction in action.FollowUpActions)
                {
                    game.RoundDescription.EnqueuedActions.Add(followUpAction);
                }
            }
            // Players may still be missing while the game is being set up, and then the chain
            // stops here with the follow-ups already queued.
            if (game.Players[game.CurrentPlayer] == null)
            {
                // gam not yet initialized and players missing
                return;
            }

            if (game.RoundDescription.EnqueuedActions.Count > 0)
            {
                var nextAction = game.RoundDescription.EnqueuedActions.First();
                // Actions leave from the head of the queue, which is why urgent steps elsewhere
                // are inserted at index 0 and deferred ones are appended.
                game.RoundDescription.EnqueuedActions.RemoveAt(0);

                // set the flag if this is a copy -> we need it to only execute all actions on the copy
                nextAction.wasEnqueued = game.Copy;

                CheckAndExecuteAction(nextAction, game, messageManager, dofollowup);
                return;
            }
            else if (game.GamePhase != GamePhase.EndPhase)
            {

                game.RoundDescription.Clear();

                // On a copy the chain keeps running until the ContinueAction's own checks stop it,
                // so an AI simulation plays a whole turn without prompts.
                if (game.Copy || (game.Players[game.CurrentPlayer].IsAI && !dofollowup))
                {
                    game.RoundDescription.EnqueuedActions.Add(new ContinueAction() { playerAction = false });
                    DoFollowupAction(action, game, messageManager, dofollowup);
                    return;
                }
                // A real AI turn, or one forced by AlwaysAIBridge.AlwaysAI, is prompted to end its
                // turn if a piece was placed and to play a turn otherwise. Human players receive
                // no prompt here.
                if (game.Players[game.CurrentPlayer].IsAI || BaseLogic.AI.AlwaysAIBridge.AlwaysAI)
                {
                    if (game.Placed)
                    {
                        messageManager.InteractionPlayerEndTurn(game.CurrentPlayer);
                    }
                    else
                    {
                        messageManager.InteractionPlayerTurn(game.CurrentPlayer, false);
                    }
                }

            }


        }

        /// <summary>
        /// Reads the yes or no reply. An accepted option inserts its wrapped action at the head so
        /// it runs next, and UndoOptionalAction removes that same object by reference.
        /// </summary>
        private static void CompleteOptionalAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (OptionalAction)game.RoundDescription.ActionToComplete;
            action.accepted = game.RoundDescription.BooleanReply;
            game.PlayedActionList.Add(action);
            if (action.accepted)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action.Action);
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Parks the option with a Boolean reply.
        /// </summary>
        private static void ExecuteOptionalAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (OptionalAction)action;
            game.RoundDescription.ActionToComplete = myaction;
            game.RoundDescription.ReplyType = ReplyType.Boolean;
            messageManager.InteractionOptional(game.Players[game.CurrentPlayer].Id);


        }

        /// <summary>
        /// Places a cat on a free cell of the chosen flowerbed. The index must be 0 or 1, the
        /// player must hold a cat, and the cell must pass CanPlaceSinglePiece. The cell's bit is
        /// set in both OccupiedBB and PlacedCatsBB; because the cell was free, UndoPlaceCatAction
        /// can clear it again with XOR.
        /// </summary>
        private static void CompletePlaceCatAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (PlaceCatAction)game.RoundDescription.ActionToComplete;

            action.ChosenFlowerbedIndex = game.RoundDescription.FlowerbedIndexReply;
            action.ChosenCoordinate = game.RoundDescription.CoordinateReply;
            game.PlayedActionList.Add(action);
            // execute scoring ans handling
            if (action.ChosenFlowerbedIndex > 1 || action.ChosenFlowerbedIndex < 0)
            {
                throw new Exception("Flowerbedindex is too high");
            }
            if (game.Players[game.CurrentPlayer].Cats <= 0)
            {
                throw new Exception("Player has no cats");
            }


            var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[action.ChosenFlowerbedIndex]];

            if (!FlowerbedController.CanPlaceSinglePiece(flowerbed, action.ChosenCoordinate))
            {
                throw new Exception("Can't place the cat because the spot is already taken");
            }

            action.oldRambled = game.Rambled;
            // Placing a cat counts as the turn's ramble-or-place step, so a later ramble is
            // refused. The old value is kept for the undo.
            game.Rambled = true;
            var bb = new BB5x5(action.ChosenCoordinate);
            flowerbed.OccupiedBB = flowerbed.OccupiedBB | bb;
            flowerbed.PlacedCatsBB = flowerbed.PlacedCatsBB | bb;
            game.Players[game.CurrentPlayer].Cats--;
            messageManager.DisplayPlaceCat(game.Players[game.CurrentPlayer].Id, action.ChosenCoordinate, action.ChosenFlowerbedIndex);
            game.Players[game.CurrentPlayer].Stats.PlacedCats++;

            // A filled flowerbed is scored before anything else already queued, so
            // ScoreFlowerbedAction goes to the head. UndoPlaceCatAction therefore looks for it at
            // the head.
            if (FlowerbedController.CheckIfFlowerbedIsFilled(flowerbed))
            {
                game.RoundDescription.EnqueuedActions.Insert(0, new ScoreFlowerbedAction() { FlowerbedIndex = action.ChosenFlowerbedIndex });
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Asks for a cat position if the player has a flowerbed. Without one, the cat is discarded
        /// and the action is recorded with ChosenFlowerbedIndex -1, which UndoPlaceCatAction reads
        /// as having no board change.
        /// </summary>
        private static void ExecutePlaceCatAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (PlaceCatAction)action;

            if (game.Players[game.CurrentPlayer].HasFlowerbed())
            {
                game.RoundDescription.ActionToComplete = myaction;
                game.RoundDescription.ReplyType = ReplyType.Coordinate;
                messageManager.InteractionPlaceCat(game.Players[game.CurrentPlayer].Id);
            }
            else// player may rambled but could not place a cat on any flowerbed (because he has none)
            {
                myaction.ChosenFlowerbedIndex = -1;
                game.Players[game.CurrentPlayer].Cats--;
                game.PlayedActionList.Add(myaction);
                if (dofollowup)
                {
                    DoFollowupAction(action, game, messageManager, dofollowup);
                }
            }
        }

        /// <summary>
        /// Places a single flowerpot the same way CompletePlaceCatAction places a cat, and also
        /// raises the pot counters. A bonus pot from the scoring track leaves Rambled and Placed
        /// untouched, so it does not use up the player's placement for the turn.
        /// </summary>
        private static void CompletePlaceFlowerpotAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (PlaceFlowerpotAction)game.RoundDescription.ActionToComplete;

            action.ChosenFlowerbedIndex = game.RoundDescription.FlowerbedIndexReply;
            action.ChosenCoordinate = game.RoundDescription.CoordinateReply;
            game.PlayedActionList.Add(action);
            // execute scoring ans handling
            if (action.ChosenFlowerbedIndex > 1 || action.ChosenFlowerbedIndex < 0)
            {
                throw new Exception("Flowerbedindex is too high");
            }
            var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[action.ChosenFlowerbedIndex]];

            if (!FlowerbedController.CanPlaceSinglePiece(flowerbed, action.ChosenCoordinate))
            {
                throw new Exception("Can't place the cat because the spot is already taken");
            }
            action.oldRambled = game.Rambled;
            if (!action.bonusPot)
            {
                game.Rambled = true;
                game.Placed = true;
            }
            var bb = new BB5x5(action.ChosenCoordinate);
            flowerbed.OccupiedBB = flowerbed.OccupiedBB | bb;
            flowerbed.PlacedFlowerpotsBB = flowerbed.PlacedFlowerpotsBB | bb;
            flowerbed.PlacedFlowerpotsCount++;
            game.Players[game.CurrentPlayer].Stats.PlacedPots++;
            messageManager.DisplayPlaceFlowerpot(game.Players[game.CurrentPlayer].Id, action.ChosenCoordinate, action.ChosenFlowerbedIndex);

            // As with cats, a filled flowerbed jumps the queue, and UndoPlaceFlowerpotAction
            // removes the score from the head.
            if (FlowerbedController.CheckIfFlowerbedIsFilled(flowerbed))
            {
                game.RoundDescription.EnqueuedActions.Insert(0, new ScoreFlowerbedAction() { FlowerbedIndex = action.ChosenFlowerbedIndex });
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Without a flowerbed the pot is skipped and nothing is recorded, so no undo entry exists
        /// for it.
        /// </summary>
        private static void ExecutePlaceFlowerpotAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (PlaceFlowerpotAction)action;
            if (game.Players[game.CurrentPlayer].HasFlowerbed())
            {
                game.RoundDescription.ActionToComplete = myaction;
                game.RoundDescription.ReplyType = ReplyType.Coordinate;
                messageManager.InteractionPlaceFlowerpot(game.Players[game.CurrentPlayer].Id);
            }
            else if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }

        }

        /// <summary>
        /// Places a nursery piece onto one of the current player's flowerbeds. The queue must be
        /// empty, except that a lone pending ContinueAction is dropped. Orientation is rebuilt from
        /// scratch: the piece is reset, turned clockwise Orientation times and then flipped, so
        /// Orientation 3 with Flipped set means three turns followed by one flip. The piece's
        /// nursery cell is emptied, and a filled flowerbed queues its scoring at the tail.
        /// </summary>
        private static void ExecutePlacePieceAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            if (game.RoundDescription.EnqueuedActions.Count > 0)
            {
                if ((game.RoundDescription.EnqueuedActions.Count == 1) &&
                    (game.RoundDescription.EnqueuedActions[0].Type == ActionType.ContinueAction))
                {
                    game.RoundDescription.EnqueuedActions.Clear();
                }
                else
                {
                    throw new Exception("Nothing should be pending");
                }
            }


            var myaction = (PlacePieceAction)action;
            var piece = game.AllPieces[myaction.PieceId];

            // Resetting first makes the result depend only on the action's fields, not on how the
            // piece was left before. UndoPlacePieceAction checks that the piece still has exactly
            // these values.
            PieceController.ResetOrientation(piece);

            for (var i = 0; i < myaction.Orientation; i++)
            {
                PieceController.TurnClockwise(piece);
            }
            if (myaction.Flipped)
            {
                PieceController.Flip(piece);
            }
            var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[myaction.FlowerbedIndex]];
            FlowerbedController.PlacePiece(flowerbed, piece, myaction.StartCoordinate);

            // The prior Rambled value is stored so the undo can restore it, because placing a
            // piece always sets Rambled.
            myaction.RambledPrior = game.Rambled;

            game.PlayedActionList.Add(myaction);
            game.Rambled = true;
            game.Placed = true;
            game.Nursery.Pieces[myaction.NurseryCoordinate.X, myaction.NurseryCoordinate.Y] = -1;

            flowerbed.PlacedFlowerpotsCount += piece.Flowerpots;
            flowerbed.PlacedPlantCoversCount += piece.PlantCovers;

            messageManager.DisplayPlaceFlowerTile(game.Players[game.CurrentPlayer].Id, myaction.PieceId, myaction.Orientation,
                myaction.Flipped, myaction.StartCoordinate, myaction.FlowerbedIndex);

            if (FlowerbedController.CheckIfFlowerbedIsFilled(flowerbed))
            {
                // Unlike cat and pot placement, this appends to the tail, and UndoPlacePieceAction
                // removes a trailing ScoreFlowerbedAction to match.
                game.RoundDescription.EnqueuedActions.Add(new ScoreFlowerbedAction() { FlowerbedIndex = myaction.FlowerbedIndex });
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Reads whether the player chose to ramble. A yes spends a cat and queues a rambling
        /// RefillNurseryAction. A no goes back to planting with a fresh prompt.
        /// </summary>
        private static void CompleteRambleAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            var action = (RambleAction)game.RoundDescription.ActionToComplete;
            action.DidRamble = game.RoundDescription.BooleanReply;
            game.PlayedActionList.Add(action);
            if (action.DidRamble)
            {
                if (game.Players[game.CurrentPlayer].Cats <= 0)
                {
                    throw new Exception("Player has no more cats to ramble!");
                }
                game.Players[game.CurrentPlayer].Cats--;
                messageManager.DisplaySpendCat(game.Players[game.CurrentPlayer].Id);
                game.RoundDescription.EnqueuedActions.Add(new RefillNurseryAction() { Ramble = true });
            }
            else
            {
                game.GamePhase = GamePhase.PlantingPhase;
                messageManager.InteractionPlayerTurn(game.CurrentPlayer, false);
            }

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Rambles without asking. The action is recorded and DidRamble is set before the checks,
        /// and it throws if the player already rambled or placed this turn or has no cat left.
        /// </summary>
        private static void ExecuteRambleAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (RambleAction)action;
            myaction.DidRamble = true;
            game.PlayedActionList.Add(myaction);
            if (game.Rambled)
            {
                throw new Exception("Already rambled or placed a piece");
            }
            if (game.Players[game.CurrentPlayer].Cats <= 0)
            {
                throw new Exception("Player has no more cats to ramble!");
            }
            game.Players[game.CurrentPlayer].Cats--;
            game.Rambled = true;
            messageManager.DisplaySpendCat(game.Players[game.CurrentPlayer].Id);
            game.RoundDescription.EnqueuedActions.Add(new RefillNurseryAction() { Ramble = true });

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Exchanges a scored flowerbed and returns its pieces to the garden path. The flowerbed's
        /// full state is first copied into fullFlowerbedArchive for undo. Before the final lap the
        /// flowerbed is reset onto its other side and swapped with the central flowerbed: the
        /// player receives the central one and the old one becomes central. In the final lap the
        /// slot is simply emptied.
        /// </summary>
        private static void CompleteRefillGardenPathAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {

            var action = (RefillGardenPathAction)game.RoundDescription.ActionToComplete;
            action.FlowerbedIndex = game.RoundDescription.FlowerbedIndexReply;
            action.FlowerbedId = game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex];
            var flowerbed = game.AllFlowerbeds[action.FlowerbedId];

            // The archive is allocated once and then overwritten by ValueCopy, so replaying the
            // same action object reuses it.
            if (action.fullFlowerbedArchive == null)
            {
                action.fullFlowerbedArchive = new Flowerbed();
            }

            flowerbed.ValueCopy(action.fullFlowerbedArchive);

            game.PlayedActionList.Add(action);
            var formerFlowerbedId = flowerbed.Id;
            var newFlowerbedId = game.CentralFlowerBed;


            if (game.Nursery.GardnerCounter < 6)
            {
                FlowerbedController.InitializeFlowerbed(flowerbed, !flowerbed.Darkside);
                game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex] = newFlowerbedId;
                game.CentralFlowerBed = formerFlowerbedId;
            }
            else
            {
                // The chained assignment sets both the slot and newFlowerbedId to -1, so the
                // display is told the player received no flowerbed.
                game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex] = newFlowerbedId=-1;
            }
            messageManager.DisplayChangeFlowerbeds(game.Players[game.CurrentPlayer].Id, formerFlowerbedId,
                newFlowerbedId);
            // The player's chosen order of returned pieces is appended to the end of the path.
            // UndoRefillGardenPathAction removes as many entries as the archive has piece tuples,
            // so the reply is expected to hold exactly those pieces.
            game.GardenPath.AddRange(game.RoundDescription.IntegerArrayReply);
            messageManager.DisplayRefillGardenPath(game.RoundDescription.IntegerArrayReply, action.FlowerbedIndex);

            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Works out which pieces the filled flowerbed returns and asks the player to order them,
        /// with an IntegerArray reply.
        /// </summary>
        private static void ExecuteRefillGardenPathAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (RefillGardenPathAction)action;

            var pieces = FlowerbedController.GetPiecesToReturn(
                game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[myaction.FlowerbedIndex]]);

            game.RoundDescription.ActionToComplete = myaction;
            game.RoundDescription.ReplyType = ReplyType.IntegerArray;
            messageManager.InteractionRefillGardenPath(game.Players[game.CurrentPlayer].Id, pieces.ToArray(), myaction.FlowerbedIndex);
        }

        /// <summary>
        /// Fills the empty cells (value -1) at the gardener's coordinates from the front of the
        /// garden path, in coordinate order, and stops filling once the path is empty. For example,
        /// with two of the cells empty and a path of [7, 3, 9], those cells receive 7 and 3 and the
        /// path becomes [9]. It ends with a planting prompt and no follow-up, so the chain stops
        /// here.
        /// </summary>
        private static void ExecuteRefillNurseryAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var refillAction = (RefillNurseryAction)action;
            var coords = NurseryController.GetCoordinatesFromCurrentGardner(game.Nursery.GardnerPos);

            var placedPieces = new List<int>();
            refillAction.PlacedPieces = new List<PieceCoordinateTuple>();
            for (int coordIndex = 0; coordIndex < coords.Count; coordIndex++)
            {
                if ((game.Nursery.Pieces[coords[coordIndex].X, coords[coordIndex].Y] == -1) &&
                    (game.GardenPath.Count > 0))
                {
                    game.Nursery.Pieces[coords[coordIndex].X, coords[coordIndex].Y] =
                        game.GardenPath[0];
                    placedPieces.Add(game.GardenPath[0]);
                    PieceController.ResetOrientation(game.AllPieces[game.GardenPath[0]]);
                    // Each placement is recorded with its cell so UndoRefillNurseryAction can put
                    // the pieces back on the path in their original order.
                    refillAction.PlacedPieces.Add(new PieceCoordinateTuple() { PieceId = game.GardenPath[0],Coordinate = new Coordinate() { X = coords[coordIndex].X,Y = coords[coordIndex].Y } });
                    game.GardenPath.RemoveAt(0);
                }
            }

            game.PlayedActionList.Add(action);
            messageManager.DisplayRefillNursery(coords, placedPieces, refillAction.Ramble);
            game.GamePhase = GamePhase.PlantingPhase;
            messageManager.InteractionPlayerTurn(game.CurrentPlayer, false);
        }

        /// <summary>
        /// Finishes a retraction in one or two stages. An IntegerReply of -1 means both tracks were
        /// possible: the Boolean reply has just picked the track, so the method prompts again for a
        /// scorer index and returns without recording anything. Otherwise it moves the chosen
        /// scorer down, by 2 on the flowerpot track and by 1 on the plant-cover track.
        /// </summary>
        private static void CompleteRetractScoringCubeAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {


            var action = (RetractScoringCubeAction)game.RoundDescription.ActionToComplete;
            action.Flowerpot = game.RoundDescription.BooleanReply;
            if (game.RoundDescription.IntegerReply == -1)
            {
                game.RoundDescription.ReplyType = ReplyType.Integer;
                messageManager.InteractionRetractScoringCube(game.Players[game.CurrentPlayer].Id, action.Flowerpot, action.Amount);

            }
            else
            {



                action.ChosenIndex = game.RoundDescription.IntegerReply;
                game.PlayedActionList.Add(action);
                if (action.ChosenIndex > 2 || action.ChosenIndex < 0)
                {
                    throw new Exception("Chosenindex is illegal");
                }
                if (action.Flowerpot)
                {
                    var level = game.Players[game.CurrentPlayer].FlowerpotsScorers[action.ChosenIndex];
                    if (level < 2)
                    {
                        throw new Exception("Must be able to move scorer down 2!");
                    }
                    if (action.Amount != 2)
                    {
                        throw new Exception("Flowerpots must be moved 2");
                    }
                    // A flowerpot scorer at the top drops only to 15; any other level drops by 2.
                    // For example, 16 becomes 15 and 9 becomes 7, and the display receives the
                    // negative difference.
                    var newLevel = level == 16 ? 15 : level - action.Amount;
                    game.Players[game.CurrentPlayer].FlowerpotsScorers[action.ChosenIndex] = newLevel;
                    messageManager.DisplayRetractScoringCube(game.Players[game.CurrentPlayer].Id, true, action.ChosenIndex,
                        newLevel - level);
                }
                else
                {
                    var level = game.Players[game.CurrentPlayer].PlantCoversScorers[action.ChosenIndex];
                    if (level < 1)
                    {
                        throw new Exception("Must be able to move scorer down 1!");
                    }
                    if (action.Amount != 1)
                    {
                        throw new Exception("Plant covers must be moved 1");
                    }
                    // For example, a plant-cover level of 5 becomes 4.
                    var newLevel = level - action.Amount;
                    game.Players[game.CurrentPlayer].PlantCoversScorers[action.ChosenIndex] = newLevel;
                    messageManager.DisplayRetractScoringCube(game.Players[game.CurrentPlayer].Id, false,
                        action.ChosenIndex, newLevel - level);

                }



                if (dofollowup)
                {
                    DoFollowupAction(action, game, messageManager, dofollowup);
                }
            }
        }

        /// <summary>
        /// Works out which tracks can be retracted. With one choice it presets that track in
        /// BooleanReply and on the action and asks only for the index. With two choices it marks
        /// IntegerReply as -1 and asks for a Boolean track choice first. With none, the retraction
        /// is skipped without being recorded and the chain continues.
        /// </summary>
        private static void ExecuteRetractScoringCubeAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var retractAction = (RetractScoringCubeAction)action;
            game.RoundDescription.ActionToComplete = action;

            var list = game.Players[game.CurrentPlayer].ListOfAllowedScoreTracksToRetract();
            var allowedOptions = list.Count();

            if (allowedOptions == 1)
            {
                game.RoundDescription.ReplyType = ReplyType.Integer;
                game.RoundDescription.BooleanReply = list[0];
                retractAction.Flowerpot = list[0];

                {
                    messageManager.InteractionRetractScoringCube(game.Players[game.CurrentPlayer].Id, retractAction.Flowerpot, retractAction.Amount);
                }
                return;
            }
            else if (allowedOptions == 2)
            {
                // This -1 tells CompleteRetractScoringCubeAction and UndoRetractScoringCubeAction
                // that the track choice stage comes first.
                game.RoundDescription.IntegerReply = -1;
                game.RoundDescription.ReplyType = ReplyType.Boolean;

                messageManager.InteractionPlayerTurn(game.Players[game.CurrentPlayer].Id, true);
                return;
            }
            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Scores a filled flowerbed. The RefillGardenPathAction is inserted at the head so the
        /// flowerbed is exchanged next, and FlowerbedIndexReply is preset with the same index.
        /// Score advances are appended to the tail, one for each track whose amount is positive, so
        /// they run after everything already queued.
        /// </summary>
        private static void ExecuteScoreFlowerbedAction(CXGActionBase action, Game game, ICXGMessageManager messageManager,
            bool dofollowup)
        {
            var myaction = (ScoreFlowerbedAction)action;
            game.PlayedActionList.Add(myaction);

            var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[myaction.FlowerbedIndex]];
            if (!FlowerbedController.CheckIfFlowerbedIsFilled(flowerbed))
            {
                throw new Exception("Chosen flowerbed is not filled");
            }

            game.Players[game.CurrentPlayer].Stats.CompletedFlowerbeds++;
            int flowerpotAmount = 0, plantCoverAmount = 0;
            FlowerbedController.GetScores(flowerbed, ref flowerpotAmount, ref plantCoverAmount);
            game.RoundDescription.EnqueuedActions.Insert(0,
                new RefillGardenPathAction() { FlowerbedIndex = myaction.FlowerbedIndex });
            game.RoundDescription.FlowerbedIndexReply = myaction.FlowerbedIndex;

            // A track whose scorers are all at the top gets no action.
            if ((flowerpotAmount > 0) && (!game.Players[game.CurrentPlayer].allScorersMaxed(true)))
            {
                game.RoundDescription.EnqueuedActions.Add(new AdvanceScoringCubeAction()
                {
                    Amount = flowerpotAmount,
                    Flowerpot = true
                });
            }
            if ((plantCoverAmount > 0) && (!game.Players[game.CurrentPlayer].allScorersMaxed(false)))
            {
                game.RoundDescription.EnqueuedActions.Add(new AdvanceScoringCubeAction()
                {
                    Amount = plantCoverAmount,
                    Flowerpot = false
                });
            }


            if (dofollowup)
            {
                DoFollowupAction(action, game, messageManager, dofollowup);
            }
        }

        /// <summary>
        /// Reverses a scorer advance. dontReEnqueue lets the caller stop the action from going back
        /// onto the queue. Entries queued by the forward step are popped from the tail in reverse
        /// order: the PlaceCatAction (only if a cat was awarded), then a bonus
        /// PlaceFlowerpotAction, then an AwardBeehiveAction, each removed only if it is the current
        /// tail. The scorer is then set back to its stored old level.
        /// </summary>
        public static void UndoAdvanceScoringCubeAction(Game game, ICXGMessageManager messageManager,
            AdvanceScoringCubeAction action,bool dontReEnqueue)
        {
            if (action.wasEnqueued&&!dontReEnqueue)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            if (action.CatAwarded)
            {
                game.Players[game.CurrentPlayer].Cats--;
                if ((game.RoundDescription.EnqueuedActions.Count > 0) &&
                    (game.RoundDescription.EnqueuedActions.Last().Type == ActionType.PlaceCat))
                {
                    game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
                }
            }
            // Undoes the bonus PlaceFlowerpotAction that was added when all three scorers left
            // zero. It was queued before the PlaceCatAction, so it is the tail once that is gone.
            if ((game.RoundDescription.EnqueuedActions.Count > 0) &&
                (game.RoundDescription.EnqueuedActions.Last().Type == ActionType.PlaceFlowerpot))
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);

            }
            if ((game.RoundDescription.EnqueuedActions.Count > 0) &&
                (game.RoundDescription.EnqueuedActions.Last().Type == ActionType.AwardBeehive))
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
            }

            if (action.Flowerpot)
            {
                game.Players[game.CurrentPlayer].FlowerpotsScorers[action.ChosenIndex] = action.OldScorerLevel;
            }
            else
            {
                game.Players[game.CurrentPlayer].PlantCoversScorers[action.ChosenIndex] = action.OldScorerLevel;
            }

        }
        /// <summary>
        /// Reverses a beehive award by setting the player's beehives to 0 and lowering the global
        /// award count by one. It throws if the player has no beehive.
        /// </summary>
        public static void UndoAwardBeehiveAction(Game game, AIMessageManager messageManager, AwardBeehiveAction action)
        {
            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            if (game.Players[game.CurrentPlayer].Beehives == 0)
            {
                throw new Exception("No beehive to undo!");
            }
            game.Players[game.CurrentPlayer].Beehives = 0;
            game.BeehiveTokensAwarded--;

        }

        /// <summary>
        /// Removes the ScoreFlowerbedAction that the choice appended. It throws if a different
        /// action type is at the tail.
        /// </summary>
        public static void UndoChoseFlowerbedToScoreAction(Game game, ICXGMessageManager messageManager,
            ChoseFlowerbedToScoreAction action)
        {
            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }
            if ((game.RoundDescription.EnqueuedActions.Count > 0) &&
                (game.RoundDescription.EnqueuedActions.Last().Type != ActionType.ScoreFlowerbed))
            {
                throw new Exception("Wrong action type in queue");
            }
            game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
        }

        /// <summary>
        /// Reverses a gardener step. If the game ended with the gardener on its turn position, no
        /// StartTurnPhaseAction was queued; otherwise that action is expected at the tail and
        /// removed. The counter, position and current player are restored, and cleared flowerbeds
        /// go back into the -1 slots in player-then-slot order, the same order used when they were
        /// cleared.
        /// </summary>
        public static void UndoGardenerPhaseAction(Game game, ICXGMessageManager messageManager, GardenerPhaseAction action)
        {
            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            if ((game.MetaGameInfos.GameEnded) && (game.Nursery.GardnerPos == game.Nursery.GardnerTurnPos))
            {
                game.MetaGameInfos.GameEnded = false;
            }
            else
            {
                game.MetaGameInfos.GameEnded = false;
                if (game.RoundDescription.EnqueuedActions.Last().Type != ActionType.StartTurnPhase)
                {
                    throw new Exception("wrong action type in queue");
                }
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);


            }


            game.GamePhase = GamePhase.GardnerPhase;
            game.Nursery.GardnerCounter = action.oldGardnerCounter;
            game.Nursery.GardnerPos = action.oldGardnerPos;
            // The current player is stepped back with GetPriorPlayer, reversing the GetNextPlayer
            // call in the forward step.
            game.CurrentPlayer = GameLogicController.GetPriorPlayer(game, game.Players[game.CurrentPlayer].Id);
            if ((action.ClearedFlowerbeds != null) && (action.ClearedFlowerbeds.Count > 0))
            {
                foreach (var player in game.Players)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if (player.Value.FlowerbedsIds[i] == -1)
                        {
                            player.Value.FlowerbedsIds[i] = action.ClearedFlowerbeds[0];
                            action.ClearedFlowerbeds.RemoveAt(0);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Removes the wrapped action by reference if the option had been accepted.
        /// </summary>
        public static void UndoOptionalAction(Game game, ICXGMessageManager messageManager,
            OptionalAction action)
        {
            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }
            if (action.accepted)
            {
                game.RoundDescription.EnqueuedActions.Remove(action.Action);
            }

        }

        /// <summary>
        /// Reverses a cat placement. The head ScoreFlowerbedAction, if any, is removed before the
        /// action re-queues itself, because re-queuing first would push the score out of the head.
        /// XOR clears the bit that the placement set. The cat is returned in either case, including
        /// the no-flowerbed case.
        /// </summary>
        public static void UndoPlaceCatAction(Game game, ICXGMessageManager messageManager,
           PlaceCatAction action)
        {
            if ((game.RoundDescription.EnqueuedActions.Count > 0) &&
                (game.RoundDescription.EnqueuedActions.First().Type == ActionType.ScoreFlowerbed))
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(0);
            }

            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }
            if (action.ChosenFlowerbedIndex > -1)
            {
                var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[action.ChosenFlowerbedIndex]];
                game.Rambled = action.oldRambled;
                var bb = new BB5x5(action.ChosenCoordinate);
                flowerbed.OccupiedBB = flowerbed.OccupiedBB ^ bb;
                flowerbed.PlacedCatsBB = flowerbed.PlacedCatsBB ^ bb;
            }
            // else didn't place a piece (player had no flowerbed)
            game.Players[game.CurrentPlayer].Cats++;

        }

        /// <summary>
        /// Mirrors UndoPlaceCatAction for a flowerpot. Placed is cleared only for a non-bonus pot,
        /// since a bonus pot never set it, and the pot count goes back down by one.
        /// </summary>
        public static void UndoPlaceFlowerpotAction(Game game, ICXGMessageManager messageManager,
           PlaceFlowerpotAction action)
        {
            if ((game.RoundDescription.EnqueuedActions.Count > 0) &&
                (game.RoundDescription.EnqueuedActions.First().Type == ActionType.ScoreFlowerbed))
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(0);
            }

            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[action.ChosenFlowerbedIndex]];
            game.Rambled = action.oldRambled;
            if (!action.bonusPot)
            {
                game.Placed = false;
            }
            var bb = new BB5x5(action.ChosenCoordinate);
            flowerbed.OccupiedBB = flowerbed.OccupiedBB ^ bb;
            flowerbed.PlacedFlowerpotsBB = flowerbed.PlacedFlowerpotsBB ^ bb;
            flowerbed.PlacedFlowerpotsCount--;
        }

        /// <summary>
        /// Reverses a piece placement. The trailing ScoreFlowerbedAction is removed, the piece is
        /// lifted off and reset to its base orientation, the flags are restored, and the piece goes
        /// back into its nursery cell. The check on the piece's orientation and flip guards against
        /// undoing a placement whose piece was moved since.
        /// </summary>
        public static void UndoPlacePieceAction(Game game, ICXGMessageManager messageManager,
            PlacePieceAction action)
        {
            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            if ((game.RoundDescription.EnqueuedActions.Count > 0) &&
                (game.RoundDescription.EnqueuedActions.Last().Type == ActionType.ScoreFlowerbed))
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
            }

            var piece = game.AllPieces[action.PieceId];
            if ((piece.Orientation != action.Orientation) || (piece.Flipped != action.Flipped))
            {
                throw new Exception("Piece has changed since placement!");
            }

            var flowerbed = game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex]];
            FlowerbedController.UndoPlacePiece(flowerbed, piece, action.StartCoordinate);
            PieceController.ResetOrientation(piece);
            game.Rambled = action.RambledPrior;
            game.Placed = false;
            game.Nursery.Pieces[action.NurseryCoordinate.X, action.NurseryCoordinate.Y] = piece.ID;
            flowerbed.PlacedFlowerpotsCount -= piece.Flowerpots;
            flowerbed.PlacedPlantCoversCount -= piece.PlantCovers;
        }

        /// <summary>
        /// Reverses a ramble. If a cat was spent, it is returned, the queued RefillNurseryAction is
        /// removed from the tail and planting resumes. A declined ramble returns the game to
        /// RefillPhase.
        /// </summary>
        public static void UndoRambleAction(Game game, AIMessageManager messageManager,
           RambleAction action)
        {
            game.Rambled = false;
            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }
            if (action.DidRamble)
            {
                game.Players[game.CurrentPlayer].Cats++;
                if (game.RoundDescription.EnqueuedActions.Last().Type != ActionType.RefillNursery)
                {
                    throw new Exception("Wrong type of action at end");
                }
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
                game.GamePhase = GamePhase.PlantingPhase;

            }
            else
            {
                game.GamePhase = GamePhase.RefillPhase;
            }
        }

        /// <summary>
        /// Reverses a flowerbed exchange. The returned pieces are removed from the path end. Before
        /// the final lap, the flowerbed the player received must still be empty; it is handed back
        /// as central, and the archive is copied into the player's original flowerbed. Piece
        /// orientations are restored from the archive in both cases. The restored flowerbed must
        /// come out filled.
        /// </summary>
        public static void UndoRefillGardenPathAction(Game game, ICXGMessageManager messageManager,
          RefillGardenPathAction action,bool dontReEnqueue)
        {
            if (action.wasEnqueued&&!dontReEnqueue)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            var pieceCount = action.fullFlowerbedArchive.PieceTuples.Count();

            game.GardenPath.RemoveRange(game.GardenPath.Count - pieceCount, pieceCount);

            if (game.Nursery.GardnerCounter < 6)
            {
                if (game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex]].OccupiedBB.bb != 0)
                {
                    throw new Exception("Returning flowerbed that's not empty");
                }
                game.CentralFlowerBed = game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex];
            }
            game.Players[game.CurrentPlayer].FlowerbedsIds[action.FlowerbedIndex] = action.FlowerbedId;
            var flowerbed = game.AllFlowerbeds[action.FlowerbedId];

            foreach (var tuple in action.fullFlowerbedArchive.PieceTuples)
            {
                game.AllPieces[tuple.PieceId].Orientation = tuple.Orientation;
                game.AllPieces[tuple.PieceId].Flipped = tuple.Flipped;
            }

            // In the final lap the flowerbed itself was never reset, only unlinked, so it still
            // holds its pieces and needs no copy.
            if (game.Nursery.GardnerCounter < 6)
            {
                action.fullFlowerbedArchive.ValueCopy(flowerbed);
            }
            if (!FlowerbedController.CheckIfFlowerbedIsFilled(flowerbed))
            {
                throw new Exception("Flowerbed is not filled");
            }
        }

        /// <summary>
        /// Reverses a nursery refill. It walks the placed pieces backwards and inserts each at the
        /// path head, so the order returns: pieces 7 then 3 are re-inserted as 3 then 7, giving a
        /// path that starts [7, 3]. Their cells become -1 again, the list is emptied, and the phase
        /// returns to RefillPhase.
        /// </summary>
        public static void UndoRefillNurseryAction(Game game, ICXGMessageManager messageManager,
          RefillNurseryAction action)
        {
            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            for (int i = action.PlacedPieces.Count - 1; i >= 0; i--)
            {
                game.GardenPath.Insert(0, action.PlacedPieces[i].PieceId);
                game.Nursery.Pieces[action.PlacedPieces[i].Coordinate.X,action.PlacedPieces[i].Coordinate.Y] = -1;
                action.PlacedPieces.RemoveAt(i);
            }

            

            game.GamePhase = GamePhase.RefillPhase;


        }

        /// <summary>
        /// Removes the trailing GardenerPhaseAction that a player's continue queued and returns the
        /// game to planting. This action is never put back onto the queue.
        /// </summary>
        public static void UndoContinueAction(Game game, ICXGMessageManager messageManager,
         ContinueAction action)
        {

            if (game.RoundDescription.EnqueuedActions.Count > 0 &&
                game.RoundDescription.EnqueuedActions.Last().Type == ActionType.GardenerPhase)
            {
                //planting phase was reverted before full ending (cleared flowerbeds at end of game)
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
                game.GamePhase = GamePhase.PlantingPhase;
            }
        }

        /// <summary>
        /// Removes the queued RefillPhaseAction and then the RetractScoringCubeAction, the reverse
        /// of the order in which they were appended, and returns to StartTurnPhase.
        /// </summary>
        public static void UndoStartTurnPhaseAction(Game game, ICXGMessageManager messageManager,
            StartTurnPhaseAction action)
        {

            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            if (game.RoundDescription.EnqueuedActions.Count > 0 &&
                game.RoundDescription.EnqueuedActions.Last().Type == ActionType.RefillPhase)
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
            }
            if (game.RoundDescription.EnqueuedActions.Count > 0 &&
                game.RoundDescription.EnqueuedActions.Last().Type == ActionType.RetractScoringCube)
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
            }
            game.GamePhase = GamePhase.StartTurnPhase;

        }

        /// <summary>
        /// Removes a queued RefillNurseryAction and restores the Rambled and Placed flags that the
        /// refill step had cleared.
        /// </summary>
        public static void UndoRefillPhaseAction(Game game, ICXGMessageManager messageManager,
            RefillPhaseAction action)
        {

            if (action.wasEnqueued)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            if (game.RoundDescription.EnqueuedActions.Count > 0 &&
                game.RoundDescription.EnqueuedActions.Last().Type == ActionType.RefillNursery)
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
            }
            game.GamePhase = GamePhase.RefillPhase;
            game.Rambled = action.oldRambled;
            game.Placed = action.oldPlaced;
            
        }

        /// <summary>
        /// Reverses a retraction. If only the track choice stage had happened (IntegerReply -1), it
        /// just restores the Boolean reply type. Otherwise it adds the amount back, clamping the
        /// flowerpot track at 16, so a scorer taken from 16 to 15 comes back as 15 + 2 = 17, which
        /// is stored as 16.
        /// </summary>
        public static void UndoRetractScoringCubeAction(Game game, AIMessageManager messageManager,
                   RetractScoringCubeAction action, bool dontReEnqueue)
        {
            if (action.wasEnqueued && !dontReEnqueue)
            {
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }

            if (game.RoundDescription.IntegerReply == -1)
            {
                game.RoundDescription.ReplyType = ReplyType.Boolean;
                return;

            }
            else
            {
                if (action.Flowerpot)
                {
                    var level = game.Players[game.CurrentPlayer].FlowerpotsScorers[action.ChosenIndex] + action.Amount;
                    if (level > 16)
                    {
                        level = 16;
                    }
                    game.Players[game.CurrentPlayer].FlowerpotsScorers[action.ChosenIndex] = level;
                }
                else
                {
                    var newLevel = game.Players[game.CurrentPlayer].PlantCoversScorers[action.ChosenIndex] + action.Amount;
                    game.Players[game.CurrentPlayer].PlantCoversScorers[action.ChosenIndex] = newLevel;

                }
            }
        }

        /// <summary>
        /// The head of the queue is taken to be the RefillGardenPathAction this scoring inserted,
        /// and it is dropped before the action re-queues itself. Every trailing
        /// AdvanceScoringCubeAction is then stripped.
        /// </summary>
        public static void UndoScoreFlowerbedAction(Game game, ICXGMessageManager messageManager,
            ScoreFlowerbedAction action)
        {

            game.RoundDescription.EnqueuedActions.RemoveAt(0);
            {
                if (action.wasEnqueued)
                {
                    game.RoundDescription.EnqueuedActions.Insert(0, action);
                }
            }
            while (game.RoundDescription.EnqueuedActions.Last().Type == ActionType.AdvanceScoringCube)
            {
                game.RoundDescription.EnqueuedActions.RemoveAt(game.RoundDescription.EnqueuedActions.Count - 1);
            }

        }

        /// <summary>
        /// Runs an action only if all of its preconditions hold. A failed precondition skips the
        /// action. With dofollowup set, the chain continues with a fresh OptionalAction in its
        /// place, so the skipped action's own FollowUpActions are not queued. Unknown types throw.
        /// </summary>
        public static void CheckAndExecuteAction(CXGActionBase action, Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            if (action.Preconditions != null && action.Preconditions.Count > 0)
            {
                foreach (var precondition in action.Preconditions)
                {
                    if (!PreconditionController.EvaluatePrecondition(precondition, game, false))
                    {
                        if (dofollowup)
                        {
                            DoFollowupAction(new OptionalAction(), game, messageManager, dofollowup);

                        }
                        return;
                    }
                }

            }


            switch (action.Type)
            {
                case ActionType.Optional:
                    ExecuteOptionalAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.PlacePiece:
                    ExecutePlacePieceAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.PlaceFlowerpot:
                    ExecutePlaceFlowerpotAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.PlaceCat:
                    ExecutePlaceCatAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.ChoseFlowerbedToScore:
                    ExecuteChoseFlowerbedToScoreAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.AdvanceScoringCube:
                    ExecuteAdvanceScoringCubeAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.RetractScoringCube:
                    ExecuteRetractScoringCubeAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.RefillGardenPath:
                    ExecuteRefillGardenPathAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.RefillNursery:
                    ExecuteRefillNurseryAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.Ramble:
                    ExecuteRambleAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.ScoreFlowerbed:
                    ExecuteScoreFlowerbedAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.AwardBeehive:
                    ExecuteAwardBeehiveAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.GardenerPhase:
                    ExecuteGardenerPhaseAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.RefillPhase:
                    ExecuteRefillPhaseAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.StartTurnPhase:
                    ExecuteStartTurnPhaseAction(action, game, messageManager, dofollowup);
                    break;
                case ActionType.ContinueAction:
                    ExecuteContinueAction(action, game, messageManager, dofollowup);
                    break;
                default:
                    throw new Exception("Action of type " + action.Type + " not implemented.");

            }
        }
        /// <summary>
        /// Resumes the action stored in ActionToComplete once its reply fields are filled in. It
        /// must be called only while an action is stored there, since DoFollowupAction clears the
        /// field to null. Types without a case throw.
        /// </summary>
        public static void CompleteAction(Game game, ICXGMessageManager messageManager, bool dofollowup)
        {
            switch (game.RoundDescription.ActionToComplete.Type)
            {
                case ActionType.Optional:
                    CompleteOptionalAction(game, messageManager, dofollowup);
                    break;
                case ActionType.PlacePiece:
                    CompletePlacePieceAction(game, messageManager, dofollowup);
                    break;
                case ActionType.PlaceFlowerpot:
                    CompletePlaceFlowerpotAction(game, messageManager, dofollowup);
                    break;
                case ActionType.PlaceCat:
                    CompletePlaceCatAction(game, messageManager, dofollowup);
                    break;
                case ActionType.ChoseFlowerbedToScore:
                    CompleteChoseFlowerbedToScoreAction(game, messageManager, dofollowup);
                    break;
                case ActionType.AdvanceScoringCube:
                    CompleteAdvanceScoringCubeAction(game, messageManager, dofollowup);
                    break;
                case ActionType.RetractScoringCube:
                    CompleteRetractScoringCubeAction(game, messageManager, dofollowup);
                    break;
                case ActionType.RefillGardenPath:
                    CompleteRefillGardenPathAction(game, messageManager, dofollowup);
                    break;
                case ActionType.RefillNursery:
                    CompleteRefillNurseryAction(game, messageManager, dofollowup);
                    break;
                case ActionType.Ramble:
                    CompleteRambleAction(game, messageManager, dofollowup);
                    break;
                case ActionType.ScoreFlowerbed:
                    CompleteScoreFlowerbedAction(game, messageManager, dofollowup);
                    break;
                case ActionType.AwardBeehive:
                    CompleteAwardBeehiveAction(game, messageManager, dofollowup);
                    break;
                default:
                    throw new Exception("Action of type " + game.RoundDescription.ActionToComplete +
                                        " not implemented.");


            }
        }


    }
}
