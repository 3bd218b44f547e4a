/*
 * Connects the game's rule logic to the client's display, input and network layers, in both
 * directions. Calls from the logic arrive through the ICXGMessageManager methods, each wrapped in
 * a command object and passed to TryDisplay, TryInteraction or TryRequest.
 * SetSpecificGameReferences creates the static hub that GetGameHub returns. RegisterListeners
 * subscribes to incoming move messages. A move for the game on screen is forwarded to the matching
 * Display method. A move for a game in the background is applied straight to that game's data with
 * a CXGDummyMessageManager, and then the menu or the next-game view is refreshed.
 */
using Assets._GarvoVoLibs.Net.SignalRHubs;
using Assets.Scripts.CXGHubs;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.AI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using _GarvoVoLibs;
using _GarvoVoSharedScripts.MessageManagerNamespace;
using Assets.Scripts;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.Commands;

/// <summary>
/// Fills the generic client base with this game's Game, Player and Statistics types. The last type
/// argument is the class itself. It also implements the game's message-manager interface, so the
/// rule logic can pass this instance wherever it needs an ICXGMessageManager.
/// </summary>
public class MessageManager : ClientMessageManagerBase<Game, Player, Statistics, MessageManager>, garvoVo.Logic.CXG.Model.ICXGMessageManager
{
    /// <summary>
    /// Static, so every instance and GetGameHub share one hub. It is null until
    /// SetSpecificGameReferences runs, and each later run replaces it with a new hub.
    /// </summary>
    public static garvoVoGameCXGHub GameHub;
    public string GamePrefix;
    /// <summary>
    /// The body is empty, so ending a game because of due time shows nothing through this manager,
    /// whatever the arguments are.
    /// </summary>
    public override void DisplayEndGameBecauseOfDueTime(int winnerid, Guid gameid, bool priority)
    {
    }

    /// <summary>
    /// Sets the pattern for every Display method that takes a priority flag. The same command is
    /// built either way, and the flag only picks the path. For example, priority true sends the
    /// command to TryDisplay, while the default false sends it to TryInteraction. The move
    /// listeners pass args.Priority straight into this flag.
    /// </summary>
    public void DisplayRequestCompleteBoolean(Guid playerId, bool boolean, bool priority = false)
    {
        if(priority)
            TryDisplay(new DisplayRequestCompleteBooleanCommand(playerId, boolean));
        else
            TryInteraction(new DisplayRequestCompleteBooleanCommand(playerId, boolean));
    }

    /// <summary>
    /// Same priority routing as the boolean version, carrying one integer.
    /// </summary>
    public void DisplayRequestCompleteInteger(Guid playerId, int integer, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestCompleteIntegerCommand(playerId, integer));
        else
            TryInteraction(new DisplayRequestCompleteIntegerCommand(playerId, integer));
    }

    /// <summary>
    /// The array reference goes into the command as given, so changing it afterwards may show up in
    /// the queued command.
    /// </summary>
    public void DisplayRequestCompleteIntegerArray(Guid playerId, int[] integerarray, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestCompleteIntegerArrayCommand(playerId, integerarray));
        else
            TryInteraction(new DisplayRequestCompleteIntegerArrayCommand(playerId, integerarray));
    }

    /// <summary>
    /// Same routing, carrying the coordinate and the flowerbed index the placement refers to.
    /// </summary>
    public void DisplayRequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestCompletePlacementCommand(playerId, coordinate, flowerbedIndex));
        else
            TryInteraction(new DisplayRequestCompletePlacementCommand(playerId, coordinate, flowerbedIndex));
    }

    /// <summary>
    /// Has no payload besides the player, because ending a turn carries no choice.
    /// </summary>
    public void DisplayRequestEndTurn(Guid playerId, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestEndTurnCommand(playerId));
        else
            TryInteraction(new DisplayRequestEndTurnCommand(playerId));
    }

    public void DisplayRequestRamble(Guid playerId, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestRambleCommand(playerId));
        else
            TryInteraction(new DisplayRequestRambleCommand(playerId));
    }

    /// <summary>
    /// Takes no priority flag, so a tutorial start always goes through TryDisplay.
    /// </summary>
    public void DisplayStartTutorial(int tutindex)
    {
        TryDisplay(new DisplayStartTutorialCommand(tutindex));
    }

    public void DisplayRequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestPlaceCatCommand(playerId, coordinate, flowerbedIndex));
        else
            TryInteraction(new DisplayRequestPlaceCatCommand(playerId, coordinate, flowerbedIndex));
    }

    public void DisplayRequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestPlaceFlowerpotCommand(playerId, coordinate, flowerbedIndex));
        else
            TryInteraction(new DisplayRequestPlaceFlowerpotCommand(playerId, coordinate, flowerbedIndex));
    }

    /// <summary>
    /// Passes all seven move values through unchanged, in the same order the listener reads them
    /// from RequestPlaceFlowerTileMessage. Adding a field means changing the message, this method
    /// and the command together.
    /// </summary>
    public void DisplayRequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate, bool priority = false)
    {
        if (priority)
            TryDisplay(new DisplayRequestPlaceFlowerTileCommand(playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate));
        else
            TryInteraction(new DisplayRequestPlaceFlowerTileCommand(playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate));
    }

    /// <summary>
    /// Receives the players as an ordered list of ids, and the command gets that list as it is.
    /// </summary>
    public void DisplayVictory(List<Guid> scoreorder)
    {
        TryDisplay(new DisplayVictoryCommand(scoreorder));
    }

    /// <summary>
    /// Although named Interaction, this goes to TryDisplay and not TryInteraction, like every other
    /// Interaction method here.
    /// </summary>
    public void InteractionRetractScoringCube(Guid playerId, bool flowerpot, int amount)
    {
        TryDisplay(new InteractionRetractScoringCubeCommand(playerId, flowerpot, amount));
    }

    public void InteractionTrackToRetract(Guid playerId)
    {
        TryDisplay(new InteractionTrackToRetractCommand(playerId));
    }

    /// <summary>
    /// The message is ignored, so any text the AI reports while thinking is dropped on this client.
    /// </summary>
    public void DisplayAIThinking(string message)
    {
    }

    /// <summary>
    /// The order of steps matters here. The hub has to exist in GameHub before SetConnection
    /// receives it, and before any later GetGameHub call, or callers would get null.
    /// </summary>
    protected override void SetSpecificGameReferences()
    {
        // The assembly holding Piece is passed to SetConnection with the prefix, giving the
        // connection the game's own logic assembly to work from.
        Assembly CXGassembly = typeof(Piece).Assembly;
        // Uses the same literal as the connection prefix on the next lines, so changing one means
        // changing both.
        garvoVoIdentityManager.Instance.SetGamePrefix("cxg");
        MessageManager.GameHub = new garvoVoGameCXGHub();
        // SetConnection is given the same static hub object, so the connection and GetGameHub
        // refer to one instance.
        SRManager._.SetConnection<garvoVoGameCXGHub>(CXGassembly , "cxg",  MessageManager.GameHub);

        //messagemanager can now fetch these things for his hierarchy
        Assets._GarvoVoSharedScripts.Helpers.BaseManagerHolder.OnlinePlayManager = OnlinePlayManagerBase<Game, Player, Statistics>.Instance;
        // These holders are filled from the generic base instances, so shared code can reach them
        // without knowing the game's type arguments.
        Assets._GarvoVoSharedScripts.Helpers.BaseManagerHolder.GameHolder = GameHolderBase<Game, Player, Statistics>.Instance;

    }

    /// <summary>
    /// Registers one listener per incoming move type, plus one for AI takeover. Each move listener
    /// has the same three-way branch: log an unknown game, apply a background game's move directly,
    /// or forward the open game's move to a Display method.
    /// </summary>
    protected override void RegisterListeners()
    {
        // If no game is open, CurrentGameGuid is Guid.Empty. Then every known game counts as
        // background, and its moves are applied immediately rather than displayed.
        LPManager._.AddListener(typeof(RequestCompleteBooleanMessage), (sender, args) =>
        {
            // The cast uses as, so the listener relies on being registered only for this exact
            // message type.
            var message = (args.Message as RequestCompleteBooleanMessage);
            // A move for a game id missing from Games is logged and otherwise dropped, and no game
            // data changes.
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                // A background game gets the move applied to its stored Data, because nothing on
                // screen will play it out.
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    // The dummy manager absorbs every display call the logic makes for this game,
                    // so nothing animates for a game the player is not viewing. The trailing true
                    // is passed the same way by every move listener.
                    GameLogicController.RequestCompleteBoolean(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, message.Boolean, new CXGDummyMessageManager(), true);

                    // On the menu, with no game open, only this game's entry is refreshed. While
                    // another game is open, GoToNextGameManager updates its data instead.
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                            
                }
                else
                {
                    // For the open game the logic is not run here. The move goes to the Display
                    // method with the message's priority, and the game state changes through that
                    // path.
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestCompleteBoolean(message.PlayerId, message.Boolean, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch as the boolean listener, carrying a single integer choice.
        LPManager._.AddListener(typeof(RequestCompleteIntegerMessage), (sender, args) =>
        {
            var message = (args.Message as RequestCompleteIntegerMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestCompleteInteger(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, message.Integer, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestCompleteInteger(message.PlayerId, message.Integer, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch. The array is read from message.Integerarray and passed both to the logic
        // and to the display.
        LPManager._.AddListener(typeof(RequestCompleteIntegerArrayMessage), (sender, args) =>
        {
            var message = (args.Message as RequestCompleteIntegerArrayMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestCompleteIntegerArray(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, message.Integerarray, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestCompleteIntegerArray(message.PlayerId, message.Integerarray, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch, passing the coordinate and the flowerbed index.
        LPManager._.AddListener(typeof(RequestCompletePlacementMessage), (sender, args) =>
        {
            var message = (args.Message as RequestCompletePlacementMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestCompletePlacement(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, message.Coordinate, message.FlowerbedIndex, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestCompletePlacement(message.PlayerId, message.Coordinate, message.FlowerbedIndex, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch. Ending a turn sends only the player id.
        LPManager._.AddListener(typeof(RequestEndTurnMessage), (sender, args) =>
        {
            var message = (args.Message as RequestEndTurnMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestEndTurn(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestEndTurn(message.PlayerId, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch for placing a cat. Its arguments match the flowerpot listener, but it calls
        // different logic and display methods.
        LPManager._.AddListener(typeof(RequestPlaceCatMessage), (sender, args) =>
        {
            var message = (args.Message as RequestPlaceCatMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestPlaceCat(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, message.Coordinate, message.FlowerbedIndex, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestPlaceCat(message.PlayerId, message.Coordinate, message.FlowerbedIndex, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch for placing a flowerpot, with the coordinate and the flowerbed index.
        LPManager._.AddListener(typeof(RequestPlaceFlowerpotMessage), (sender, args) =>
        {
            var message = (args.Message as RequestPlaceFlowerpotMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestPlaceFlowerpot(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, message.Coordinate, message.FlowerbedIndex, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestPlaceFlowerpot(message.PlayerId, message.Coordinate, message.FlowerbedIndex, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch, with the longest argument list. The order of pieceId, orientation, flipped,
        // startCoordinate, flowerbedIndex and nurseryCoordinate must match
        // GameLogicController.RequestPlaceFlowerTile.
        LPManager._.AddListener(typeof(RequestPlaceFlowerTileMessage), (sender, args) =>
        {
            var message = (args.Message as RequestPlaceFlowerTileMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestPlaceFlowerTile(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, message.PieceId, message.Orientation, message.Flipped, message.StartCoordinate, message.FlowerbedIndex, message.NurseryCoordinate, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestPlaceFlowerTile(message.PlayerId, message.PieceId, message.Orientation, message.Flipped, message.StartCoordinate, message.FlowerbedIndex, message.NurseryCoordinate, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Same branch. A ramble carries only the player id.
        LPManager._.AddListener(typeof(RequestRambleMessage), (sender, args) =>
        {
            var message = (args.Message as RequestRambleMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                if (message.GameId != GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid)
                {
                    GameLogicController.RequestRamble(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, new CXGDummyMessageManager(), true);

                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == Guid.Empty)
                    {
                        MenuScreenManager.Instance.UpdateGame(message.GameId);
                    }
                    else
                        GoToNextGameManager._.UpdateData();
                }
                else
                {
                    if (GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid == message.GameId)
                        DisplayRequestRamble(message.PlayerId, args.Priority);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });

        // Unlike the move listeners, an AI takeover is applied whether or not the game is open. Only
        // the open game passes this manager, so the display calls the logic makes for it land
        // here; a game in the background gets the dummy, as the move listeners do.
        LPManager._.AddListener(typeof(NotifyAiTakeOverMessage), (sender, args) =>
        {
            var message = (args.Message as NotifyAiTakeOverMessage);
            if (GameHolderBase<Game, Player, Statistics>._.Games.ContainsKey(message.GameId))
            {
                ICXGMessageManager messageManager = message.GameId == GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid ? this : new CXGDummyMessageManager();
                GameLogicController.AITakeOver(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, message.PlayerId, messageManager);

                // After the takeover is applied, a player who is local on this client also has the
                // phase ended, using the same manager chosen above. A remote player gets only the
                // takeover.
                if (GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].LocalPlayers.Contains(message.PlayerId))
                {
                    GameLogicController.EndPhase(GameHolderBase<Game, Player, Statistics>._.Games[message.GameId].Data, messageManager);
                }
            }
            else
                Db.Log("Message Received for game that does not exist on client");
        });
    }

    /// <summary>
    /// Acts on the current game's data, whatever game the call came from. A local player has the
    /// phase ended through this manager. Any other player gets an AI started at their position in
    /// the sorted player list.
    /// </summary>
    public void DisplayAITakeover(Guid playerId)
    {
        // Relies on a current game being open. Only data returned by GetCurrentGameData is used.
        GameData<Game, Player, Statistics> gdata = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();

        if (gdata.LocalPlayers.Contains(playerId))
        {
            GameLogicController.EndPhase(gdata.Data, this);
        }
        else
        {
            // The AI is started by position, not by id. For example, a player third in
            // PlayerGuidsSorted gives index 2, so that list's order must match what InitAI
            // expects.
            int index = gdata.Data.PlayerGuidsSorted.IndexOf(playerId);
            // The final true is passed as given to InitAI, together with the current game's data.
            AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>._.InitAI(index, gdata.Data, true);
        }
    }

    /// <summary>
    /// Returns the static hub set in SetSpecificGameReferences. The return type is the base
    /// interface, so callers see only IGameHubBase.
    /// </summary>
    public override IGameHubBase GetGameHub()
    {
        return GameHub;
    }

    /// <summary>
    /// Sets the pattern for every Request method. The player's choice is wrapped in a command and
    /// handed to TryRequest, with no priority flag and no local change to game data here. The
    /// incoming listeners above handle the matching message types.
    /// </summary>
    public void RequestCompleteBoolean(Guid playerId, bool boolean)
    {
        TryRequest(new RequestCompleteBooleanCommand(playerId,  boolean));
    }

    public void RequestCompleteInteger(Guid playerId, int integer)
    {
        TryRequest(new RequestCompleteIntegerCommand(playerId, integer));
    }

    public void RequestCompleteIntegerArray(Guid playerId, int[] integerarray)
    {
        TryRequest(new RequestCompleteIntegerArrayCommand(playerId, integerarray));
    }

    public void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex)
    {
        TryRequest(new RequestCompletePlacementCommand(playerId, coordinate, flowerbedIndex));
    }

    public void RequestEndTurn(Guid playerId)
    {
        TryRequest(new RequestEndTurnCommand(playerId));
    }

    public void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
    {
        TryRequest(new RequestPlaceCatCommand(playerId, coordinate, flowerbedIndex));
    }

    public void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
    {
        TryRequest(new RequestPlaceFlowerpotCommand(playerId, coordinate, flowerbedIndex));
    }

    /// <summary>
    /// Builds the request in the same argument order as the matching Display and listener methods,
    /// so all three have to change together.
    /// </summary>
    public void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
    {
        TryRequest(new RequestPlaceFlowerTileCommand(playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate));
    }

    public void RequestRamble(Guid playerId)
    {
        TryRequest(new RequestRambleCommand( playerId));
    }

    /// <summary>
    /// Carries both an index-free amount and the flowerpot flag. The Display version below also
    /// takes an index.
    /// </summary>
    public void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount)
    {
        TryDisplay(new InteractionAdvanceScoringCubeCommand(playerId, flowerpot, amount));
    }

    public void InteractionChooseFlowerbedToScore(Guid playerId)
    {
        TryDisplay(new InteractionChooseFlowerbedToScoreCommand(playerId));
    }

    public void InteractionOptional(Guid playerId)
    {
        TryDisplay(new InteractionOptionalCommand(playerId));
    }

    public void InteractionPlaceCat(Guid playerId)
    {
        TryDisplay(new InteractionPlaceCatCommand(playerId));
    }

    public void InteractionPlaceFlowerpot(Guid playerId)
    {
        TryDisplay(new InteractionPlaceFlowerpotCommand(playerId));
    }

    public void InteractionPlantingPhase(Guid playerId)
    {
        TryDisplay(new InteractionPlantingPhaseCommand(playerId));
    }

    public void InteractionPlayerEndTurn(Guid playerId)
    {
        TryDisplay(new InteractionPlayerEndTurnCommand(playerId));
    }

    /// <summary>
    /// Takes the list of piece ids together with the flowerbed index. The Display version below
    /// leaves out the player.
    /// </summary>
    public void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedindex)
    {
        TryDisplay(new InteractionRefillGardenPathCommand(playerId, pieceIds, flowerbedindex));
    }

    /// <summary>
    /// Has no player argument. The flag passes straight through to the command.
    /// </summary>
    public void DisplayAdvanceGarnder(bool increaseCounter)
    {
        TryDisplay(new DisplayAdvanceGarnderCommand(increaseCounter));
    }

    /// <summary>
    /// Unlike the Interaction version, this includes an index beside the amount, and both go into
    /// the command unchanged.
    /// </summary>
    public void DisplayAdvanceScoringCube(Guid playerId, bool flowerpot, int index, int amount)
    {
        TryDisplay(new DisplayAdvanceScoringCubeCommand(playerId, flowerpot, index, amount));
    }

    /// <summary>
    /// Carries both the old and the new flowerbed index, so the display can show the change between
    /// them.
    /// </summary>
    public void DisplayChangeFlowerbeds(Guid activeplayerId, int oldbed, int newbed)
    {
        TryDisplay(new DisplayChangeFlowerbedsCommand(activeplayerId, oldbed, newbed));
    }

    public void DisplayDiscardFlowerBed(Guid playerId, int flowerbedIndex)
    {
        TryDisplay(new DisplayDiscardFlowerBedCommand(playerId, flowerbedIndex));

    }

    public void DisplayEarnCat(Guid playerId)
    {
        TryDisplay(new DisplayEarnCatCommand(playerId));

    }

    public void DisplayEarnFlowerpot(Guid playerId)
    {
        TryDisplay(new DisplayEarnFlowerpotCommand(playerId));

    }

    public void DisplayFlipAndExchangeBoard(Guid playerId, int flowerbedIndex)
    {
        TryDisplay(new DisplayFlipAndExchangeBoardCommand(playerId, flowerbedIndex));

    }

    public void DisplayPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
    {
        TryDisplay(new DisplayPlaceCatCommand(playerId, coordinate, flowerbedIndex));

    }

    public void DisplayPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
    {
        TryDisplay(new DisplayPlaceFlowerpotCommand(playerId, coordinate, flowerbedIndex));

    }

    public void DisplayPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex)
    {
        TryDisplay(new DisplayPlaceFlowerTileCommand(playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex));

    }   

    public void DisplayPlayerEarnBeehive(Guid playerId, int amount)
    {
        TryDisplay(new DisplayPlayerEarnBeehiveCommand(playerId, amount));

    }

    public void DisplayRefillGardenPath(int[] newPiecesIds, int flowerbedindex)
    {
        TryDisplay(new DisplayRefillGardenPathCommand(newPiecesIds, flowerbedindex));

    }

    /// <summary>
    /// Both lists and the ramble flag go into one command as given. The code does not check that
    /// the two lists have the same length.
    /// </summary>
    public void DisplayRefillNursery(List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble)
    {
        TryDisplay(new DisplayRefillNurseryCommand(newPieceCoordinates, newPieceIds, ramble));
    }

    public void DisplayRetractScoringCube(Guid playerId, bool flowerpot, int index, int amount)
    {
        TryDisplay(new DisplayRetractScoringCubeCommand(playerId, flowerpot, index, amount));

    }

    public void DisplaySpendCat(Guid playerId)
    {
        TryDisplay(new DisplaySpendCatCommand(playerId));
    }

    /// <summary>
    /// Only the flag decides the path. For example, true goes to InteractionTrackToRetract and
    /// false goes to InteractionPlantingPhase, and both end in TryDisplay.
    /// </summary>
    public void InteractionPlayerTurn(Guid playerId, bool tracktoretract)
    {
        if (tracktoretract)
        {
            InteractionTrackToRetract(playerId);
        }
        else
        {
            InteractionPlantingPhase(playerId);
        }
    }


}
