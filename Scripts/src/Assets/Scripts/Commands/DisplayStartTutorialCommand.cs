/*
 * Sets up a local single-player game against one AI opponent and opens the game screen at one of
 * four tutorial starting points chosen by an index, returning a promise that resolves once the
 * tutorial has been advanced. Execute clears the console messages, switches the top panel to the
 * in-game state and sends index 0 to 3 to its builder; any other index neither resolves nor
 * rejects the promise. Each builder makes fresh Guids for the game and both players, stores the
 * game in GameHolder as the current game, sets up the AI and swaps the menu for the game screen.
 * After InitGameScreen finishes and the "PlayStart" transition plays, it sets TutorialStep to 0,
 * 100, 200 or 300, stamps the next turn's due time, calls AdvanceTutorial and resolves. The
 * builders differ in whether StartGame runs before the screen is set up or inside the transition
 * callback, and in which board state they preset.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG;
using Promises;
using UnityEngine;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.GameScreen;


namespace Assets.Scripts.Commands
{
    public class DisplayStartTutorialCommand:ICommand
    {
        /// <summary>
        /// Selects the starting point: 0 is the intro, 1 to 3 are checkpoints.
        /// </summary>
        private int tutindex;

        public DisplayStartTutorialCommand(int tutindex)
        {
            this.tutindex = tutindex;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            zfMonoBehaviourSingleton<MessageManager>._.consoleMessages.Clear();
            zfMonoBehaviourSingleton<TopPanelManager>.Instance.ChangeState(GameState.InGame);
            try {
				// Separate ifs, but the values differ, so at most one builder runs.
				if (tutindex == 0)
				{
					StartIntroTut(def);
				}
				if (tutindex == 1)
				{
					StartFromCheckPoint1(def);
				}
				if (tutindex == 2)
				{
					StartFromCheckPoint2(def);
				}
				if (tutindex == 3)
				{
					StartFromCheckPoint3(def);
				}
            } catch(Exception ex) {
                // Only exceptions thrown while a builder runs synchronously land here; code inside
                // the Done and Play callbacks runs later, outside this try.
                def.Reject(ex);
            } finally {
            }
            return def.Promise();
        }


        /// <summary>
        /// Builds the intro from scratch: StartGame runs only inside the transition callback, after
        /// the game screen is set up, and the tutorial begins at step 0.
        /// </summary>
        private void StartIntroTut(global::Promises.Deferred<global::System.Exception> def)
        {
            Guid gameid = Guid.NewGuid();
            Guid player = Guid.NewGuid();
            Guid playerAI = Guid.NewGuid();

            // PlayerPrefs.GetString returns an empty string when the key is missing, so this check
            // covers both an unset and a blank profile name.
            string nameOfHumanPlayer = PlayerPrefs.GetString ("ProfileName");
            if (nameOfHumanPlayer == string.Empty)
            {
                nameOfHumanPlayer = I2.Loc.ScriptLocalization.Get("Local Player");
            }
            // The human is listed first and the AI second; seat order used elsewhere comes from
            // PlayerGuidsSorted, not from this list.
            var listPlayersName = new List<PlayerIdNamePic>()
            {
                new PlayerIdNamePic() { Id = player, Name = nameOfHumanPlayer},
                new PlayerIdNamePic() { Id = playerAI, Name = "Alfred"}
            };
            // The turn time is 15 * 60000 = 900000, passed as turnTimeInMinutes, so each turn is
            // allowed 900000 minutes (625 days).
            GameHolder._.Games [gameid] = new GameData<Game, Player, Statistics>()
            {
                Data = GameLogicController.CreateNewGame(garvoVo.BaseLogic.BaseModel.GameType.Single, gameid, 15 * 60000, listPlayersName, CustomGameTimeoutMode.OneFinished),
                IsLocal = true,
                AiPlayers = new List<Guid>(),
                LocalPlayers = new List<Guid>()
            };

            // Slot 2 - 1 = 1 gets AI selection 0.
            AIHolder._.SelectedAIIndex[2 - 1] = 0;
            GameHolder._.Games [gameid].LocalPlayers.Add (player);
            GameHolder._.Games [gameid].AiPlayers.Add (playerAI);
            var g = GameHolder._.Games [gameid].Data;
            // The AI is set up with its index in PlayerGuidsSorted, not its position in
            // listPlayersName.
            AIHolder._.InitAI(g.PlayerGuidsSorted.IndexOf(playerAI), g, true);
            // The human moves first.
            g.CurrentPlayer = player;
            // NetworkGameInfos is filled only if CreateNewGame left it null, and then records the
            // current bundle version.
            if (GameHolder._.Games [gameid].Data.NetworkGameInfos == null) {
                GameHolder._.Games [gameid].Data.NetworkGameInfos = new garvoVo.BaseLogic.BaseModel.NetworkGameInfos () {
                    Version = LPManager._.CurrentBundleVersion,
                };
            }
            // Makes this the current game in GameHolder before the screen is set up from gameid.
            GameHolder._.CurrentGameGuid = gameid;
            g.Players [playerAI].ImageUrl = "AI_0";
            // If no profile image is stored, the image becomes GamePrefix + "_STD".
            g.Players [player].ImageUrl = PlayerPrefs.GetString ("ProfileImage", garvoVoIdentityManager._.GamePrefix + "_STD");


            // The menu is hidden and the game screen object enabled before InitGameScreen is
            // called on it.
            MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);

            ((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(false);
            MainGameScreenManager.Instance.gameObject.SetActive(true);

            // Three stages chained: screen setup, then the "PlayStart" transition, then starting
            // the game and the tutorial.
            MainGameScreenManager.Instance.InitGameScreen (false, true /* singleGame*/, gameid).Done(() => {
                    zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("PlayStart", () => {
                        new GameLogicController().StartGame(g, MessageManager.Instance);
						MainGameScreenManager.Instance.TutorialStep = 0;
                        // The due time is server time plus TimeForTurn, counted from when the
                        // transition ends rather than from when the command ran.
                        g.MetaGameInfos.NextTurnDueTime = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time + g.MetaGameInfos.TimeForTurn;
						// Called after TutorialStep is set, so it advances from that step.
						MainGameScreenManager._.AdvanceTutorial();
                        // The returned promise resolves only here, after the transition has
                        // played.
                        def.Resolve();
					});
                });
        }

        /// <summary>
        /// Unlike the intro, StartGame is called synchronously before InitGameScreen, so the
        /// nursery edits below are made to an already started game before the screen is set up.
        /// </summary>
        private void StartFromCheckPoint1(global::Promises.Deferred<global::System.Exception> def)
		{
			Guid gameid = Guid.NewGuid();
			Guid player = Guid.NewGuid();
			Guid playerAI = Guid.NewGuid();

			string nameOfHumanPlayer = PlayerPrefs.GetString ("ProfileName");
			if (nameOfHumanPlayer == string.Empty)
			{
				nameOfHumanPlayer = I2.Loc.ScriptLocalization.Get("Local Player");
			}
			var listPlayersName = new List<PlayerIdNamePic>()
			{
			new PlayerIdNamePic() { Id = player, Name = nameOfHumanPlayer},
			new PlayerIdNamePic() { Id = playerAI, Name = "Alfred"}
			};
			GameHolder._.Games [gameid] = new GameData<Game, Player, Statistics>()
			{
				Data = GameLogicController.CreateNewGame(garvoVo.BaseLogic.BaseModel.GameType.Single, gameid, 15 * 60000, listPlayersName, CustomGameTimeoutMode.OneFinished),
				IsLocal = true,
				AiPlayers = new List<Guid>(),
				LocalPlayers = new List<Guid>()
			};

			AIHolder._.SelectedAIIndex[2 - 1] = 0;
			GameHolder._.Games [gameid].LocalPlayers.Add (player);
			GameHolder._.Games [gameid].AiPlayers.Add (playerAI);
			var g = GameHolder._.Games [gameid].Data;
			AIHolder._.InitAI(g.PlayerGuidsSorted.IndexOf(playerAI), g, true);
			g.CurrentPlayer = player;
			if (GameHolder._.Games [gameid].Data.NetworkGameInfos == null) {
				GameHolder._.Games [gameid].Data.NetworkGameInfos = new garvoVo.BaseLogic.BaseModel.NetworkGameInfos () {
					Version = LPManager._.CurrentBundleVersion,
				};
			}
			GameHolder._.CurrentGameGuid = gameid;
			g.Players [playerAI].ImageUrl = "AI_0";
			g.Players [player].ImageUrl = PlayerPrefs.GetString ("ProfileImage", garvoVoIdentityManager._.GamePrefix + "_STD");

			MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);

			((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(false);
			MainGameScreenManager.Instance.gameObject.SetActive(true);

			new GameLogicController().StartGame(g, MessageManager.Instance);

			// Five nursery cells are set to -1: row 1 column 3 and columns 0 to 3 of row 2.
			g.Nursery.Pieces[1,3] = -1;
			g.Nursery.Pieces[2,0] = -1;
			g.Nursery.Pieces[2,1] = -1;
			g.Nursery.Pieces[2,2] = -1;
			g.Nursery.Pieces[2,3] = -1;

			MainGameScreenManager.Instance.InitGameScreen (false, true /* singleGame*/, gameid).Done(() => {
				zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("PlayStart", () => {
                    // Checkpoint 1 begins at step 100.
                    MainGameScreenManager.Instance.TutorialStep = 100;
					g.MetaGameInfos.NextTurnDueTime = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time + g.MetaGameInfos.TimeForTurn;
					MainGameScreenManager._.AdvanceTutorial();
					def.Resolve();
				});
			});
		}
        /// <summary>
        /// Like checkpoint 1, StartGame runs before the screen is set up; afterwards the flowerbeds
        /// and some pieces are preset.
        /// </summary>
        private void StartFromCheckPoint2(global::Promises.Deferred<global::System.Exception> def)
		{
			Guid gameid = Guid.NewGuid();
			Guid player = Guid.NewGuid();
			Guid playerAI = Guid.NewGuid();

			string nameOfHumanPlayer = PlayerPrefs.GetString ("ProfileName");
			if (nameOfHumanPlayer == string.Empty)
			{
				nameOfHumanPlayer = I2.Loc.ScriptLocalization.Get("Local Player");
			}
			var listPlayersName = new List<PlayerIdNamePic>()
			{
			new PlayerIdNamePic() { Id = player, Name = nameOfHumanPlayer},
			new PlayerIdNamePic() { Id = playerAI, Name = "Alfred"}
			};
			GameHolder._.Games [gameid] = new GameData<Game, Player, Statistics>()
			{
				Data = GameLogicController.CreateNewGame(garvoVo.BaseLogic.BaseModel.GameType.Single, gameid, 15 * 60000, listPlayersName, CustomGameTimeoutMode.OneFinished),
				IsLocal = true,
				AiPlayers = new List<Guid>(),
				LocalPlayers = new List<Guid>()
			};

			AIHolder._.SelectedAIIndex[2 - 1] = 0;
			GameHolder._.Games [gameid].LocalPlayers.Add (player);
			GameHolder._.Games [gameid].AiPlayers.Add (playerAI);
			var g = GameHolder._.Games [gameid].Data;
			AIHolder._.InitAI(g.PlayerGuidsSorted.IndexOf(playerAI), g, true);
			g.CurrentPlayer = player;
			if (GameHolder._.Games [gameid].Data.NetworkGameInfos == null) {
				GameHolder._.Games [gameid].Data.NetworkGameInfos = new garvoVo.BaseLogic.BaseModel.NetworkGameInfos () {
					Version = LPManager._.CurrentBundleVersion,
				};
			}
			GameHolder._.CurrentGameGuid = gameid;
			g.Players [playerAI].ImageUrl = "AI_0";
			g.Players [player].ImageUrl = PlayerPrefs.GetString ("ProfileImage", garvoVoIdentityManager._.GamePrefix + "_STD");

			MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);

			((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(false);
			MainGameScreenManager.Instance.gameObject.SetActive(true);

			new GameLogicController().StartGame(g, MessageManager.Instance);

			// Replaces g.AllFlowerbeds after StartGame. The human is given beds 3 and 5, the AI
			// beds 1 and 2, and bed 4 is central; each player's second bed is initialised with
			// true, every other bed with false.
			g.AllFlowerbeds = GameComponentsCreator.CreateFlowerbeds(5, null);	
			g.Players[player].FlowerbedsIds[0] = 3;
			FlowerbedController.InitializeFlowerbed(g.AllFlowerbeds[3], false);
			g.Players[player].FlowerbedsIds[1] = 5;
			FlowerbedController.InitializeFlowerbed(g.AllFlowerbeds[5], true);
			g.Players[playerAI].FlowerbedsIds[0] = 1;
			FlowerbedController.InitializeFlowerbed(g.AllFlowerbeds[1], false);
			g.Players[playerAI].FlowerbedsIds[1] = 2;
			FlowerbedController.InitializeFlowerbed(g.AllFlowerbeds[2], true);
			g.CentralFlowerBed = 4;
			FlowerbedController.InitializeFlowerbed(g.AllFlowerbeds[4],false);

			////then add pieces
			g.AllFlowerbeds[3].Darkside = false;
			// Five pieces are placed on bed 3, the human's first bed, after its Darkside is set to
			// false.
			FlowerbedController.PlacePiece(g.AllFlowerbeds[3], g.AllPieces[33], new Coordinate(2, 2),false);
			// Piece 13 is flipped before it is placed.
			PieceController.Flip(g.AllPieces[13]);
			FlowerbedController.PlacePiece(g.AllFlowerbeds[3], g.AllPieces[13], new Coordinate(1, 3),false);
			FlowerbedController.PlacePiece(g.AllFlowerbeds[3], g.AllPieces[5], new Coordinate(3, 1),false);
			FlowerbedController.PlacePiece(g.AllFlowerbeds[3], g.AllPieces[10], new Coordinate(0, 0),false);
			FlowerbedController.PlacePiece(g.AllFlowerbeds[3], g.AllPieces[4], new Coordinate(4, 2),false);


			MainGameScreenManager.Instance.InitGameScreen (false, true /* singleGame*/, gameid).Done(() => {
				zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("PlayStart", () => {
                    // Checkpoint 2 begins at step 200.
                    MainGameScreenManager.Instance.TutorialStep = 200;
					g.MetaGameInfos.NextTurnDueTime = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time + g.MetaGameInfos.TimeForTurn;
					MainGameScreenManager._.AdvanceTutorial();
					def.Resolve();
				});
			});
		}

        /// <summary>
        /// Like the intro, StartGame runs inside the transition callback and no board state is
        /// preset; the tutorial begins at step 300.
        /// </summary>
        private void StartFromCheckPoint3(global::Promises.Deferred<global::System.Exception> def)
		{
			Guid gameid = Guid.NewGuid();
			Guid player = Guid.NewGuid();
			Guid playerAI = Guid.NewGuid();

			string nameOfHumanPlayer = PlayerPrefs.GetString ("ProfileName");
			if (nameOfHumanPlayer == string.Empty)
			{
				nameOfHumanPlayer = I2.Loc.ScriptLocalization.Get("Local Player");
			}
			var listPlayersName = new List<PlayerIdNamePic>()
			{
				new PlayerIdNamePic() { Id = player, Name = nameOfHumanPlayer},
				new PlayerIdNamePic() { Id = playerAI, Name = "Alfred"}
			};
			GameHolder._.Games [gameid] = new GameData<Game, Player, Statistics>()
			{
				Data = GameLogicController.CreateNewGame(garvoVo.BaseLogic.BaseModel.GameType.Single, gameid, 15 * 60000, listPlayersName, CustomGameTimeoutMode.OneFinished),
				IsLocal = true,
				AiPlayers = new List<Guid>(),
				LocalPlayers = new List<Guid>()
			};

			AIHolder._.SelectedAIIndex[2 - 1] = 0;
			GameHolder._.Games [gameid].LocalPlayers.Add (player);
			GameHolder._.Games [gameid].AiPlayers.Add (playerAI);
			var g = GameHolder._.Games [gameid].Data;
			AIHolder._.InitAI(g.PlayerGuidsSorted.IndexOf(playerAI), g, true);
			g.CurrentPlayer = player;
			if (GameHolder._.Games [gameid].Data.NetworkGameInfos == null) {
				GameHolder._.Games [gameid].Data.NetworkGameInfos = new garvoVo.BaseLogic.BaseModel.NetworkGameInfos () {
					Version = LPManager._.CurrentBundleVersion,
				};
			}
			GameHolder._.CurrentGameGuid = gameid;
			g.Players [playerAI].ImageUrl = "AI_0";
			g.Players [player].ImageUrl = PlayerPrefs.GetString ("ProfileImage", garvoVoIdentityManager._.GamePrefix + "_STD");

			MenuScreenManagerBase<Game, Player, Statistics>.Instance.gameObject.SetActive(false);

			((MenuManager)MenuScreenManagerBase<Game, Player, Statistics>.Instance).AdditionalBackgrounds.SetActive(false);
			MainGameScreenManager.Instance.gameObject.SetActive(true);

			MainGameScreenManager.Instance.InitGameScreen (false, true /* singleGame*/, gameid).Done(() => {
				zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("PlayStart", () => {
					new GameLogicController().StartGame(g, MessageManager.Instance);
                    MainGameScreenManager.Instance.TutorialStep = 300;
					g.MetaGameInfos.NextTurnDueTime = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time + g.MetaGameInfos.TimeForTurn;
					MainGameScreenManager._.AdvanceTutorial();
					def.Resolve();
				});
			});
		}
        /// <summary>
        /// Returns an empty string.
        /// </summary>
        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
