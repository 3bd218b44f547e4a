/*
 * Drives the in-game screen for a game with up to four player slots and two shown flowerbeds. It
 * rebuilds the HUD from the current game held by the game holder singleton, animates turn changes
 * and flowerbed scoring, and switches between the player-info, control, menu, garden-path and chat
 * panels. It also steps through four scripted tutorials. At each new turn UpdateHUDInfos stores a
 * snapshot in LastStadium; SaveLocalGame writes that snapshot to disk for local games, and
 * RevertToLastStadium restores it for undo. The blockTransition flag, raised during scoring, keeps
 * the player-info and garden-path views from cutting into the scoring animation, and EndGame tears
 * the screen down and returns to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.BaseLogic;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using I2.Loc;
using _GarvoVoLibs;
using UnityEngine;
using UnityEngine.UI;
using Plane = UnityEngine.Plane;


namespace Assets.Scripts.GameScreen {
    /// <summary>
    /// Scene singleton that other scripts reach through zfMonoBehaviourSingleton. Public fields
    /// such as FlowerBeds, PlayerInfos, FlowerBedContainer, Undo and the tweeners are never
    /// assigned in this class and are read without null checks, so they have to be set on the scene
    /// object.
    /// </summary>
    internal class MainGameScreenManager : zfMonoBehaviourSingleton<MainGameScreenManager> {

        /// <summary>
        /// Horizontal plane at y = 0, built in Start from three points.
        /// </summary>
        public Plane GroundPlane;
        /// <summary>
        /// While true, SaveLocalGame writes nothing and SurrenderClicked goes straight to the main
        /// menu instead of asking to surrender.
        /// </summary>
        public bool Reloading { get; set; }
        public bool SkipAnimations { get; set; }
        /// <summary>
        /// Set on every InitGameScreen call; while true, SaveLocalGame and RevertToLastStadium do
        /// nothing.
        /// </summary>
        public bool InTutorial { get; set; }
        /// <summary>
        /// Current tutorial page read by AdvanceTutorial; valid values are 0–12, 100–115, 200–213
        /// and 300–309, and any other value makes AdvanceTutorial do nothing beyond disabling the
        /// tutorial animations.
        /// </summary>
        public int TutorialStep { get; set; }
        /// <summary>
        /// Raised for the duration of the new-turn flowerbed animation in UpdateHUDInfos and
        /// lowered when that animation finishes.
        /// </summary>
        public bool BlockDragDrop { get; set; }
        /// <summary>
        /// The two flowerbed views of the current player; index 0 and 1 match the first and second
        /// entry of that player's FlowerbedsIds.
        /// </summary>
        public FlowerBedGO[] FlowerBeds;
        /// <summary>
        /// Four HUD slots, indexed in the same order as the game's PlayerGuidsSorted; slots past
        /// the player count are deactivated.
        /// </summary>
        public PlayerInfo[] PlayerInfos;
        /// <summary>
        /// Parent of the flowerbed views; its local x is 17 when moved aside and 0 when in view.
        /// </summary>
        public Transform FlowerBedContainer;

        public zfUGUITweener MenuTweener;
        public zfUGUITweener PlayerInfoTweener;
        public zfUGUITweener PieceControlTweener;
        public zfUGUITweener GardenPathTweener;

        /// <summary>
        /// True from the start of FlowerBedComplete until some caller invokes ScoringDone; this
        /// class only sets and reports it.
        /// </summary>
        bool scoringPhase = false;
        /// <summary>
        /// Raised while a completed flowerbed is being scored so that ToPlayerInfoView and
        /// ToGardenPath return early; lowered when the scoring animation ends or on undo.
        /// </summary>
        bool blockTransition = false;

        /// <summary>
        /// Snapshot of the game taken at the start of each turn. It is the state that SaveLocalGame
        /// writes and that RevertToLastStadium puts back, so undo and a reloaded local game both
        /// resume at the start of the turn.
        /// </summary>
        public Game LastStadium;


        /// <summary>
        /// Enabled by UpdateHUDInfos only when the player to move is local and not AI-controlled.
        /// </summary>
        public Button Undo;

        /// <summary>
        /// chatShown and menuShown track which of the toggling panels is open so ChatClicked and
        /// ToMenuView know whether to open or close.
        /// </summary>
        bool chatShown = false;
        public zfUGUITweener ChatTweener;
        bool menuShown = false;
        /// <summary>
        /// Guards RevertToLastStadium against a second run while the loading-screen transition of
        /// the first is still pending.
        /// </summary>
        bool reverting = false;

        public void Start() {
            // Unity's three-point plane takes its normal from the cross product of (b - a) and (c
            // - a): (5, 0, 5) × (10, 0, 0) = (0, 50, 0), which normalizes to (0, 1, 0), so this is
            // the ground y = 0 with its normal pointing up.
            GroundPlane = new Plane(new Vector3(-5f, 0f, 0f), new Vector3(0f, 0f, 5f), new Vector3(5f, 0f, 0f));
        }

        // PUBLIC

        public Promises.Promise InitGameScreen(bool reloading, bool tutorial, Guid gameId) {
            // The deferred is resolved before the chat history request below completes, so the
            // returned promise does not wait for chat messages to load.
            var def = new Promises.Deferred();
            InTutorial = tutorial;
            // Tutorial games keep the tutorial overlay; any other game hides it.
            if (!tutorial) {
                zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
            }
            zfMonoBehaviourSingleton<OptionsManager>._.SetSpeed(-1);
            ToPlayerInfoView();
            // Parks the flowerbeds at x = 17, the same spot the first new-turn tween in
            // UpdateHUDInfos moves to, so the next new turn starts from where that tween ends and
            // then slides them in to x = 0.
            FlowerBedContainer.localPosition = new Vector3(17f, 0f, 0f);
            zfMonoBehaviourSingleton<ReplayManager>.Instance.gameObject.SetActive(value: false);
            def.Resolve();

            zfMonoBehaviourSingleton<GoToNextGameManager>.Instance.UpdateData();

            // Online games get a chat set up for the first local player; local games skip chat
            // entirely.
            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

            if (gameData.IsLocal == false) {
                if (gameData.LocalPlayers.Count > 0) {
                    // The chat is given the player's position in PlayerGuidsSorted, the same index
                    // used for the HUD slots, so messages and player infos line up by index.
                    int playerIndex = gameData.Data.PlayerGuidsSorted.IndexOf(gameData.LocalPlayers[0]);
                    zfMonoBehaviourSingleton<GameChatManager>.Instance.Setup(gameData.Data.Players[gameData.LocalPlayers[0]].Name,
                        gameData.Data.Id, playerIndex, true, gameData.LocalPlayers[0]);
                }
                // The existing chat is cleared before the server thread is requested, so
                // reinitializing the screen, for instance after undo, does not show messages
                // twice.
                zfMonoBehaviourSingleton<GameChatManager>.Instance.Clear();
                // Each message in the returned thread is added with its sender's name and slot
                // index and without the highlight animation, since these are old messages rather
                // than new arrivals.
                MessageManager.GameHub.RequestChatThreadForGame(new garvoVo.BaseLogic.garvoVoMessaging.Signals.GuidSignal(gameData.Data.Id)).Done(signal => {
                    foreach (var message in signal.ChatThread.ChatMessages) {
                        var player = gameData.Data.Players[message.Sender];
                        var playerIndex = gameData.Data.PlayerGuidsSorted.IndexOf(player.Id);

                        zfMonoBehaviourSingleton<GameChatManager>.Instance.AddChat(message.Message, playerIndex, player.Name, addHighlightAnimation: false);
                    }
                });
            }

            return def.Promise();
        }

        /// <summary>
        /// Refreshes all HUD parts from the current game. With newTurn false the flowerbeds, tokens
        /// and nursery are updated at once and the promise resolves immediately; with newTurn true
        /// the change is animated and the promise resolves only after both flowerbed tweens finish.
        /// </summary>
        public Promises.Promise UpdateHUDInfos(bool newTurn = false) {
            var def = new Promises.Deferred();

            Debug.Log("------ UPDATE HUD ------" + newTurn);
            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
            zfMonoBehaviourSingleton<GardenPathManager>.Instance.UpdateContent();
            zfMonoBehaviourSingleton<GameInfoManager>.instance.UpdateContent();
            // Four fixed HUD slots: with three players, slots 0–2 are shown and updated and slot 3
            // is hidden. Each shown slot is told whether its player is the one to move.
            for (int i = 0; i < 4; i++) {
                if (game.Players.Count > i) {
                    PlayerInfos[i].gameObject.SetActive(value: true);
                    PlayerInfos[i].UpdateInfo(game.Players[game.PlayerGuidsSorted[i]], game.CurrentPlayer == game.PlayerGuidsSorted[i]);
                }
                else {
                    PlayerInfos[i].gameObject.SetActive(value: false);
                }
            }

            // Undo is offered only when the player to move is both a local player and not an AI
            // player, so AI turns and remote turns cannot be reverted from here.
            Undo.interactable = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().LocalPlayers.Contains(game.CurrentPlayer) &&
                !zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().AiPlayers.Contains(game.CurrentPlayer);
            var player = game.Players[game.CurrentPlayer];

            // A new turn builds a new Game from the current one and keeps it in LastStadium, then
            // blocks drag and drop while the flowerbeds slide out to x = 17, swap to the new
            // player's beds, and slide back to x = 0.
            if (newTurn) {
                Db.Log("---------- NEW TURN -----------");
                LastStadium = new Game(game);
                BlockDragDrop = true;
                zfMonoBehaviourSingleton<NurseryManager>.Instance.AdvanceGardner(game.Nursery);
                // First tween: move the flowerbeds aside; its completion handler swaps their data
                // while they are out of view and starts the return tween.
                var goConfig = new GoTweenConfig().localPosition(new Vector3(17f, 0f, 0f), false).setEaseType(GoEaseType.ExpoInOut).onComplete(delegate (AbstractGoTween a) {
                    // A player with fewer than two flowerbed ids leaves the remaining view with
                    // its previous data.
                    for (int k = 0; k < 2; k++) {
                        if (player.FlowerbedsIds.Length > k) {
                            FlowerBeds[k].UpdateData(GetFlowerBed(player.FlowerbedsIds[k]));
                        }
                    }
                    // Second tween: bring the flowerbeds back; only when it completes are tokens
                    // and nursery refreshed, drag and drop unblocked and the promise resolved.
                    var goConfig2 = new GoTweenConfig().localPosition(new Vector3(0f, 0f, 0f), false).setEaseType(GoEaseType.ExpoInOut).onComplete(delegate (AbstractGoTween b) {
                        zfMonoBehaviourSingleton<TokenManager>.instance.UpdateTokens(game);
                        zfMonoBehaviourSingleton<NurseryManager>.Instance.UpdateData(game.Nursery);
                        BlockDragDrop = false;
                        def.Resolve();
                    });
                    MonoBehaviourSingleton<SoundManager>.Instance.Play("ZoomOut");
                    Go.to(FlowerBedContainer, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, goConfig2);
                });
                MonoBehaviourSingleton<SoundManager>.Instance.Play("ZoomIn");
                Go.to(FlowerBedContainer, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, goConfig);
                // The end-turn button is deactivated at once, while the tweens are still running.
                zfMonoBehaviourSingleton<EndTurnButton>.Instance.Deactivate();
            }
            else {
                // Same per-bed update as in the tween handler, without animation.
                for (int j = 0; j < 2; j++) {
                    if (player.FlowerbedsIds.Length > j) {
                        FlowerBeds[j].UpdateData(GetFlowerBed(player.FlowerbedsIds[j]));
                    }
                }
                zfMonoBehaviourSingleton<TokenManager>.instance.UpdateTokens(game);
                zfMonoBehaviourSingleton<NurseryManager>.Instance.UpdateData(game.Nursery);
                def.Resolve();
            }

            return def.Promise();
        }

        /// <summary>
        /// Looks up a flowerbed by its id in the game's AllFlowerbeds and returns null when the id
        /// is absent, so callers receive null rather than a missing-key exception.
        /// </summary>
        private Flowerbed GetFlowerBed(int index) {
            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
            if (game.AllFlowerbeds.ContainsKey(index)) {
                return game.AllFlowerbeds[index];
            }
            return null;
        }

        /// <summary>
        /// Plays the scoring sequence for a completed flowerbed. flowerBedIndex is 0 or 1 and picks
        /// both the view in FlowerBeds and the id in the player's FlowerbedsIds. The returned
        /// promise resolves only after the bed is prepared, the player's info has cleaned up the
        /// pieces, and one more GUIMovementDuration has passed.
        /// </summary>
        public Promises.Promise FlowerBedComplete(Guid playerId, int[] pieceIds, int flowerBedIndex, bool isRemote = false) {
            Debug.Log("---- HOOOOOOOLD ---- " + isRemote);
            // scoringPhase stays true after this promise resolves; it is cleared only by
            // ScoringDone.
            scoringPhase = true;
            Promises.Deferred def = new Promises.Deferred();

            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
            var player = game.Players[playerId];
            FlowerBedGO myFlowerBed = FlowerBeds[flowerBedIndex];

            zfMonoBehaviourSingleton<EndTurnButton>.instance.Deactivate();

            // Finds the HUD slot of the scoring player; if the id is not among the first four
            // sorted players, slot 0 is used.
            int playerIndex = 0;
            for (int i = 0; i < 4; i++) {
                if (game.Players.Count > i && game.PlayerGuidsSorted[i] == playerId) {
                    playerIndex = i;
                }
            }

            // Once the flowerbed view has prepared for cleanup, transitions are locked, the garden
            // path is shown and every player's sub-info is hidden for the rest of the sequence.
            myFlowerBed.PrepareForCleanUp(GetFlowerBed(player.FlowerbedsIds[flowerBedIndex]), PlayerInfos[playerIndex], isRemote).Done(delegate {
                blockTransition = true;
                GardenPathTweener.StartTransition("Enter");
                // The path end is added only after one GUIMovementDuration, giving the garden
                // path's Enter transition time to run first.
                Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, delegate {
                    zfMonoBehaviourSingleton<GardenPathManager>.instance.AddPathEnd();
                });
                for (int j = 0; j < 4; j++) {
                    if (game.Players.Count > j) {
                        PlayerInfos[j].HideSubInfo();
                    }
                }

                // After the player info finishes its cleanup, one more GUIMovementDuration passes
                // before the lock is released, sub-infos return, the garden path leaves and the
                // promise resolves.
                PlayerInfos[playerIndex].CleanUp(pieceIds, flowerBedIndex).Done(delegate {
                    Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, delegate {
                        for (int k = 0; k < 4; k++) {
                            if (game.Players.Count > k) {
                                blockTransition = false;
                                PlayerInfos[k].ShowSubInfo();
                                GardenPathTweener.StartTransition("Exit");
                            }
                        }

                        Debug.Log("---- Scoring Done ---- " + isRemote);
                        def.Resolve();
                    });
                });
                // For remote moves the flowerbed view also removes the pieces itself, started
                // right after the player-info cleanup begins rather than after it ends.
                if (isRemote) {
                    myFlowerBed.CleanupPieces(pieceIds, PlayerInfos[playerIndex]);
                }
            });

            return def.Promise();
        }

        /// <summary>
        /// Ends the scoring phase that FlowerBedComplete started.
        /// </summary>
        public void ScoringDone() {
            scoringPhase = false;
        }

        public bool GetIsScoringPhase() {
            return scoringPhase;
        }

        /// <summary>
        /// Returns the HUD slot of a player by position in PlayerGuidsSorted; an id not found among
        /// the first four players falls back to slot 0 rather than failing.
        /// </summary>
        public PlayerInfo GetPlayerInfo(Guid playerId) {
            var index = 0;

            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
            for (int i = 0; i < 4; i++) {
                if (game.Players.Count > i && game.PlayerGuidsSorted[i] == playerId) {
                    index = i;
                }
            }

            return PlayerInfos[index];
        }

        /// <summary>
        /// Returns the first of the two flowerbed views (checked 0 then 1) that holds any of the
        /// given pieces, or -1 after logging an error when neither does.
        /// </summary>
        private int GetFlowerBed(int[] pieceIds) {
            for (int i = 0; i < 2; i++) {
                for (int j = 0; j < pieceIds.Length; j++) {
                    if (FlowerBeds[i].HasPiece(pieceIds[j])) {
                        return i;
                    }
                }
            }
            Debug.LogError("Couldn'T find any flowerbed for those pieces!");
            return -1;
        }

        /// <summary>
        /// Finds which of the player's flowerbeds the pieces belong to by comparing only the first
        /// piece of each bed against the list. Example: bed 0 starts with piece 7 and pieceIds is
        /// {3, 7}, so j = 0 misses, j = 1 matches and 0 is returned. On failure it logs both
        /// checked ids and the list, then returns -1.
        /// </summary>
        private int GetFlowerBed(Guid playerId, int[] pieceIds) {
            var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
            var player = game.Players[playerId];

            // Slots 0 and 1 hold the first piece id of each bed; slot 2 collects the searched ids
            // for the error message.
            var checkstr = new string[3] { string.Empty, string.Empty, string.Empty };
            
            for (int i = 0; i < 2; i++) {
                // A bed is checked only if the player has that id, the id resolves to a flowerbed,
                // and the flowerbed has at least one piece.
                if (player.FlowerbedsIds.Length > i && GetFlowerBed(player.FlowerbedsIds[i]) != null && GetFlowerBed(player.FlowerbedsIds[i]).PieceTuples.Count > 0) {
                    var piece = GetFlowerBed(player.FlowerbedsIds[i]).PieceTuples[0];
                    checkstr[i] = "CheckID: " + piece.PieceId;
                    for (int j = 0; j < pieceIds.Length; j++) {
                        // The searched ids are collected only during the pass over bed 0, so if
                        // bed 0 is skipped the error message shows an empty list.
                        if (i == 0) {
                            checkstr[2] += pieceIds[j] + ", ";
                        }

                        if (pieceIds[j] == piece.PieceId) {
                            return i;
                        }
                    }
                }
            }
            Debug.LogError("Couldn't find " + checkstr[0] + " or " + checkstr[1] + " in " + checkstr[2]);
            Debug.LogError("Couldn't find board for " + playerId + " and his " + pieceIds.Length + " pieces");
            return -1;
        }

        /// <summary>
        /// Leaves the game screen: saves a local game, removes any objects under the movement
        /// layer, then, behind the loading-screen transition, clears sound, AI, queued
        /// achievements, the current game id and message queues. toRunning chooses between
        /// returning to the menu and opening the running-games list.
        /// </summary>
        public void EndGame(bool toRunning) {
            // Both the current game data and its Data are checked before saving, so EndGame can
            // run with no game loaded.
            if(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() != null && 
                zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data != null) {
                var game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
                if (game != null && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[game.Id].IsLocal) {
                    SaveLocalGame();
                }
            }
            
            zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Hide();

            // The children are first copied into a list, so the destroy loop runs over a fixed set
            // rather than over the live transform.
            List<GameObject> gameObjects = new List<GameObject>();
            foreach (Transform gameObj in zfMonoBehaviourSingleton<MovementLayerManager>._.transform) {
                gameObjects.Add(gameObj.gameObject);
            }
            foreach (var gameObject in gameObjects) {
                Destroy(gameObject);
            }
            
            // The cleanup waits for the loading-screen transition so it happens while the screen
            // is covered.
            zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", delegate {
                MonoBehaviourSingleton<SoundManager>.Instance.StopAllSounds();
                zfMonoBehaviourSingleton<AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>>._.ClearAIInstances();
                zfMonoBehaviourSingleton<AchievementsManager>.Instance.UnlockQueuedAchievements(true, true);
                // Clearing the current game id also stops OnApplicationFocus from saving after the
                // game has ended.
                zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid = Guid.Empty;
                zfMonoBehaviourSingleton<MessageManager>._.EmptyQueues();
                // Both branches stop game music and show the menu's additional backgrounds; they
                // differ only in the argument to FullyLoaded and in whether the running-games list
                // is opened afterwards.
                if (!toRunning) {
                    MonoBehaviourSingleton<SoundManager>.Instance.StopPlayingGameMusic();
                    ((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance).AdditionalBackgrounds.SetActive(true);
                    zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSideBars", delegate {
                        zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.FullyLoaded(true);
                    });
                }
                else {
                    MonoBehaviourSingleton<SoundManager>.Instance.StopPlayingGameMusic();
                    ((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance).AdditionalBackgrounds.SetActive(true);
                    zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitSideBars", delegate {
                        zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.FullyLoaded(false);
                        zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.RunningClicked();
                    });
                }
            });
        }

        /// <summary>
        /// Toggles the chat panel for online games; with no current game or a local one it does
        /// nothing, not even the click sound.
        /// </summary>
        public void ChatClicked() {
            if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() == null
                || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().IsLocal) {
                return;
            }
            
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");

            // Opening chat hides every other panel and clears menuShown, so the next ToMenuView
            // opens the menu rather than closing it.
            if (!chatShown) {
                ChatTweener.StartTransition("Enter");
                MenuTweener.StartTransition("Exit");
                PlayerInfoTweener.StartTransition("Exit");
                PieceControlTweener.StartTransition("Exit");
                GardenPathTweener.StartTransition("Exit");
                chatShown = true;
                menuShown = false;
                zfMonoBehaviourSingleton<GameChatManager>._.HideAnims();
                zfMonoBehaviourSingleton<GameChatManager>._.Shown = true;
            }
            else {
                ChatTweener.StartTransition("Exit");
                PlayerInfoTweener.StartTransition("Enter");
                chatShown = false;
                zfMonoBehaviourSingleton<GameChatManager>._.Shown = false;
            }
        }

        /// <summary>
        /// Writes LastStadium as JSON to /games/&lt;game id&gt;.gam. Nothing is written with no
        /// snapshot, no current game, an online game, a tutorial, or while reloading; any exception
        /// is logged and swallowed, so a failed save never reaches the caller.
        /// </summary>
        public void SaveLocalGame() {
            try {
                if (LastStadium == null || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() == null || !zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().IsLocal || InTutorial || Reloading) {
                    return;
                }

                // Copy is cleared on the snapshot before serializing, so the stored JSON carries
                // Copy = false.
                LastStadium.Copy = false;
                var json = Assets._GarvoVoLibs.Net.JsonHelper.Serialize(LastStadium);

                var dir = "/games";
                // The directory is created before each write, so the first save works when /games
                // does not exist yet.
                UnifiedIO.Directory.Create(dir);
                UnifiedIO.File.WriteText(dir + "/" + LastStadium.Id + ".gam", json);

            }
            catch (Exception e) {
                Db.LogException("Saving failed: ", e);
            }
        }

        /// <summary>
        /// Both menu buttons pause any replay and ask the message manager to go back to the menu;
        /// the flag selects the running-games list (true) or the main menu (false).
        /// </summary>
        public void ToRunningGamesClicked() {
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            zfMonoBehaviourSingleton<ReplayManager>.Instance.Pause();
            zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(true);
        }

        public void ToMainMenuClicked() {
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
            zfMonoBehaviourSingleton<ReplayManager>.Instance.Pause();
            // Only the main-menu path also hides the replay controls.
            zfMonoBehaviourSingleton<ReplayManager>.Instance.ToggleControls(false);
            zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(false);
        }

        /// <summary>
        /// While reloading, surrendering just leaves to the main menu; otherwise a yes/no popup
        /// asks first and the "no" choice does nothing.
        /// </summary>
        public void SurrenderClicked() {
            if (Reloading) {
                ToMainMenuClicked();
                return;
            }
            zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("Surrender Popup"), delegate {
                Guid playerGuid = Guid.Empty;
                var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
                // Local game without AI (several humans on one device): the player to move
                // surrenders. Local game with AI: the first local player surrenders.
                if (gameData.IsLocal) {
                    if (gameData.AiPlayers.Count == 0) {
                        playerGuid = gameData.Data.CurrentPlayer;
                    }
                    else {
                        playerGuid = gameData.LocalPlayers[0];
                    }
                } else if (gameData.LocalPlayers.Count > 0) {
                    playerGuid = gameData.LocalPlayers[0];
                }
                else {
                    Db.Log("Dont know who is surrendering");
                    return;
                }

                zfMonoBehaviourSingleton<MessageManager>.Instance.RequestSurrenderAction(playerGuid, zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid);
            }, delegate {
            });
        }

        /// <summary>
        /// Advances the tutorial by one page. Each Show call receives the current step, the closing
        /// step of its range, two flags, the first step of the range and a screen anchor.
        /// TutorialStep++ passes the current value and then increments it, so step 5 shows page 5
        /// and leaves TutorialStep at 6.
        /// </summary>
        public void AdvanceTutorial() {
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.DisableAnims();
            switch (TutorialStep) {
                case 0:
                    // First tutorial: pages 0 to 11, with 12 as its closing step.
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, false, 0, "BottomLeft");
                    break;
                case 1:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, true, 0, "BottomRight");
                    break;
                case 2:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, false, 0, "BottomLeft");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowPlantingFieldsAnimation();
                    break;
                case 3:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, true, 0, "BottomRight");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowPlantingFieldObjectsAnimation();
                    break;
                case 4:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, false, 0, "BottomLeft");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowNurseryAnimation();
                    break;
                case 5:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, true, 0, "BottomRight");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowGardnerAnimation();
                    break;
                case 6:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, false, 0, "BottomLeft");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowNurseryPlantsAnimation();
                    break;
                case 7:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, true, 0, "BottomRight");
                    break;
                case 8:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, false, false, 0, "BottomLeft");
                    break;
                case 9:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, true, 0, "BottomRight");
                    break;
                case 10:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, false, false, 0, "BottomLeft");
                    break;
                case 11:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 12, true, true, 0, "BottomRight");
                    break;//TUTORIAL ONE ENDS HERE
                // The last step of each range records the lesson as finished for the tutorial
                // menu. The first three then offer to continue with the next tutorial or return
                // to the menu. The fourth range goes straight to the menu.
                case 12:
                    // The closing step does not increment TutorialStep, so calling AdvanceTutorial
                    // again repeats the flag write and reopens the popup.
                    PlayerPrefs.SetInt("Tutorial0", 1);
                    zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("ContinueTutorial"),
                        delegate {
                            zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayStartTutorial(1);
                        }, ToMainMenuClicked);
                    break;
                case 100:
                    // Second tutorial: pages 100 to 114, closing at 115, with anchors varying
                    // between the four corners.
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, false, 100, "BottomLeft");
                    break;
                case 101:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, true, 100, "TopRight");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowCatTokenAnimation();
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowFlowerPotTokenAnimation();
                    break;
                case 102:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, false, 100, "TopLeft");
                    break;
                case 103:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, false, true, 100, "TopRight");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowFlowerPotTokenAnimation();
                    break;
                case 104:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, false, 100, "BottomLeft");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowCatTokenAnimation();
                    break;
                case 105:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, false, true, 100, "TopRight");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowCatTokenAnimation();
                    break;
                case 106:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, false, 100, "BottomLeft");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowNurseryFuturePlantsAnimation();
                    break;
                case 107:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, true, 100, "BottomRight");
                    break;
                case 108:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, false, 100, "TopLeft");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowWheelBarrowTokenAnimation();
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowWheelBarrowPreviewAnimation();
                    break;
                case 109:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, true, 100, "BottomRight");
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowWheelBarrowPreviewAnimation();
                    break;
                case 110:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, false, false, 100, "BottomLeft");
                    break;
                case 111:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, false, true, 100, "TopRight");
                    break;
                case 112:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, false, 100, "BottomLeft");
                    break;
                case 113:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, false, true, 100, "TopRight");
                    break;
                case 114:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 115, true, false, 100, "BottomLeft");
                    break;
                case 115:
                    PlayerPrefs.SetInt("Tutorial1", 1);
                    zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("ContinueTutorial"),
                        delegate {
                            zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayStartTutorial(2);
                        }, ToMainMenuClicked);
                    break;
                case 200:
                    // Third tutorial: pages 200 to 212, closing at 213; page 201 uses the "Bottom"
                    // anchor.
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, false, 200, "BottomLeft");
                    break;
                case 201:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, false, true, 200, "Bottom");
                    break;
                case 202:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, false, 200, "BottomLeft");
                    break;
                case 203:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, true, 200, "BottomRight");
                    break;
                case 204:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, false, false, 200, "BottomLeft");
                    break;
                case 205:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, false, 200, "BottomLeft");
                    break;
                case 206:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, true, 200, "BottomRight");
                    break;
                case 207:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, false, 200, "BottomLeft");
                    break;
                case 208:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, true, 200, "BottomRight");
                    break;
                case 209:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, false, 200, "TopLeft");
                    break;
                case 210:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, true, 200, "BottomRight");
                    break;
                case 211:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, false, false, 200, "TopLeft");
                    break;
                case 212:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 213, true, true, 200, "BottomRight");
                    break;
                case 213:
                    PlayerPrefs.SetInt("Tutorial2", 1);
                    zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("ContinueTutorial"),
                        delegate {
                            zfMonoBehaviourSingleton<MessageManager>.Instance.DisplayStartTutorial(3);
                        }, ToMainMenuClicked);
                    break;
                case 300:
                    // Fourth tutorial: pages 300 to 308, closing at 309, alternating between
                    // bottom-left and bottom-right.
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, false, 300, "BottomLeft");
                    break;
                case 301:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, true, 300, "BottomRight");
                    break;
                case 302:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, false, 300, "BottomLeft");
                    break;
                case 303:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, true, 300, "BottomRight");
                    break;
                case 304:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, false, 300, "BottomLeft");
                    break;
                case 305:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, true, 300, "BottomRight");
                    break;
                case 306:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, false, 300, "BottomLeft");
                    break;
                case 307:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, true, 300, "BottomRight");
                    break;
                case 308:
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Show(TutorialStep++, 309, true, false, 300, "BottomLeft");
                    break;
                case 309:
                    PlayerPrefs.SetInt("Tutorial3", 1);
                    ToMainMenuClicked();
                    break;
            }
        }

        // GUI

        public void ToPlayerInfoView() {
            // Shows the player-info panel and hides all others; it does nothing while scoring
            // holds blockTransition. It is also what the menu toggle and chat close fall back to.
            if (blockTransition)
                return;
            menuShown = false;
            PlayerInfoTweener.StartTransition("Enter");
            PieceControlTweener.StartTransition("Exit");
            MenuTweener.StartTransition("Exit");
            GardenPathTweener.StartTransition("Exit");
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Toggle");
            ChatTweener.StartTransition("Exit");
            chatShown = false;
        }

        /// <summary>
        /// Shows the piece-control panel; unlike the player-info and garden-path views, it is not
        /// blocked by blockTransition.
        /// </summary>
        public void ToControlView() {
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Toggle");
            PlayerInfoTweener.StartTransition("Exit");
            PieceControlTweener.StartTransition("Enter");
            MenuTweener.StartTransition("Exit");
            GardenPathTweener.StartTransition("Exit");
            ChatTweener.StartTransition("Exit");
            chatShown = false;
            menuShown = false;
        }

        /// <summary>
        /// Toggles the menu: the first call shows it, a second call goes back to the player-info
        /// view, which in turn does nothing while blockTransition is set.
        /// </summary>
        public void ToMenuView() {
            if (!menuShown) {
                PlayerInfoTweener.StartTransition("Exit");
                PieceControlTweener.StartTransition("Exit");
                MenuTweener.StartTransition("Enter");
                GardenPathTweener.StartTransition("Exit");
                MonoBehaviourSingleton<SoundManager>.Instance.Play("Toggle");
                ChatTweener.StartTransition("Exit");
                menuShown = true;
                chatShown = false;
            }
            else {
                ToPlayerInfoView();
            }
        }

        /// <summary>
        /// Shows the garden path unless scoring holds blockTransition.
        /// </summary>
        public void ToGardenPath() {
            if (blockTransition)
                return;
            PlayerInfoTweener.StartTransition("Exit");
            PieceControlTweener.StartTransition("Exit");
            MenuTweener.StartTransition("Exit");
            GardenPathTweener.StartTransition("Enter");
            MonoBehaviourSingleton<SoundManager>.Instance.Play("Toggle");
            ChatTweener.StartTransition("Exit");
            chatShown = false;
            menuShown = false;
        }
        /// <summary>
        /// Also exposed in the Unity editor's context menu for this component.
        /// </summary>
        [ContextMenu("RevertToLastStadium")]
        public void RevertToLastStadium() {
            // Undo does nothing in tutorials or while a revert is already running.
            if (reverting || InTutorial)
                return;

            reverting = true;
            // The restore runs behind the loading-screen transition: panels and points are reset,
            // queued server messages are dropped so they do not apply on top of the restored
            // state, and the snapshot is put back as the current game's data.
            zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ToLoadingScreen", delegate {
                blockTransition = false;
                ToPlayerInfoView();
                foreach (var playerInfo in PlayerInfos) {
                    playerInfo.ShowSubInfo();
                    playerInfo.ResetPoints();
                }
                zfMonoBehaviourSingleton<MessageManager>._.QueuedServerMessages.Clear();

                LastStadium.Copy = false;
                // The snapshot object itself becomes the game data and LastStadium keeps pointing
                // to it.
                zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.Games[LastStadium.Id].Data = LastStadium;
                // Reinitializing the screen also reloads the chat for online games.
                InitGameScreen(false, false, LastStadium.Id);

                zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("PlayStart");
                // Undo can resume only from the planting phase or a pending RetractScoringCube
                // action. Any other pending action throws, after reverting is reset so that later
                // undos still run.
                if (LastStadium.RoundDescription.ActionToComplete == null) {
                    zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionPlantingPhase(LastStadium.CurrentPlayer);
                }
                else if (LastStadium.RoundDescription.ActionToComplete.Type == ActionType.RetractScoringCube) {
                    // Reset before the retract interaction is requested again.
                    Assets.Scripts.Commands.InteractionRetractScoringCubeCommand.DoInOne = false;

                    var action = (RetractScoringCubeAction)LastStadium.RoundDescription.ActionToComplete;
                    // With more than one allowed score track the player first picks a track; with
                    // one or none the retract is requested directly with the stored flowerpot and
                    // amount.
                    if (LastStadium.Players[LastStadium.CurrentPlayer].ListOfAllowedScoreTracksToRetract().Count > 1) {
                        zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionTrackToRetract(LastStadium.CurrentPlayer);
                    }
                    else {
                        zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionRetractScoringCube(LastStadium.CurrentPlayer, action.Flowerpot, action.Amount);
                    }
                }
                else {
                    reverting = false;
                    throw new Exception("Dont know what to do with action: " + LastStadium.RoundDescription.ActionToComplete.Type);
                }

                reverting = false;
            });
        }
        /// <summary>
        /// Saves on quit whenever a snapshot exists; SaveLocalGame still skips online games,
        /// tutorials and reloads.
        /// </summary>
        void OnApplicationQuit() {
            if (LastStadium != null) {
                SaveLocalGame();
            }
        }

        void OnApplicationFocus(bool focusStatus) {
            Db.Log("Focus changed. Focusstatus: " + focusStatus);
            // Losing focus during a game (current game id not empty) triggers a save, so a local
            // game can resume from the start of its turn.
            if (!focusStatus && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance != null && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid != Guid.Empty) {
                SaveLocalGame();
            }
        }

        /// <summary>
        /// Opens the small profile for the player in HUD slot playerindex. Online games first load
        /// the account's friend list to decide which friend buttons to show; local games open it
        /// straight away with the AI flag and no friend buttons.
        /// </summary>
        public void ShowSmallProfile(int playerindex) {
            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
            Guid playerid = gameData.Data.PlayerGuidsSorted[playerindex];
            var player = gameData.Data.Players[playerid];
            bool isown = gameData.LocalPlayers.Contains(playerid);
            if (gameData.Data.MetaGameInfos.GameType != garvoVo.BaseLogic.BaseModel.GameType.Local) {
                var userid = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id;
                zfMonoBehaviourSingleton<ProfileRepo>.Instance.Friends(userid).Done((infos) => {
                    garvoVo.BaseLogic.Profile.FriendInfo info;
                    // TryGetValue leaves info null when the player is not in the friend list.
                    infos.TryGetValue(player.Id, out info);
                    // The add-friend button is offered only for someone not in the friend list and
                    // not the viewing user.
                    var showfriendbutton = info == null && player.Id != zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.myID;

                    // Accept/reject is offered only for an existing entry this user has not yet
                    // accepted.
                    var showAcceptRejectFriend = !showfriendbutton && (info != null && !info.AcceptedSelf);

                    zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile", () => {
                        zfMonoBehaviourSingleton<SmallProfileManager>.Instance.Init(false, false, player.Id, player.Name, player.ImageUrl, isown, showfriendbutton, showAcceptRejectFriend);
                    });
                });
            } else {
                // Local profiles are always marked as own and get neither friend button.
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile", () => {
                    zfMonoBehaviourSingleton<SmallProfileManager>.Instance.Init(gameData.AiPlayers.Contains(playerid), true, player.Id, player.Name, player.ImageUrl, true, false, false);
                });
            }
        }
    }
}
