/*
 * Replays a recorded game as one command. The built game data replaces any game held under
 * data.GameId and becomes current, then the screen opens and the rules start the game. After the
 * opening animations the record is queued. The command resolves right after queuing, so anything
 * it queued through TryInteraction runs only once this command has settled.
 */
using System;
using Assets.Scripts.Bridges;
using Assets.Scripts.Commands;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.Logic.CXG.Model;
using Promises;

/// <summary>
/// Plays a recorded game back on the game screen: the game is set up from the record's seats and
/// seed, started, and every recorded message is queued as if it arrived from the server, so each
/// move is applied and shown in recorded order.
/// </summary>
public abstract class DisplayReplayGameCommandBase<TGame, TPlayer, TStatistics> : ICommand where TGame : IBaseGameBase
{
    protected GameReplayData data;

    protected DisplayReplayGameCommandBase(GameReplayData data)
    {
        this.data = data;
    }

    public Promise<Exception> Execute()
    {
        var def = new Deferred<Exception>();
        try
        {
            var gameData = CreateGameData();
            var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
            holder.Games[data.GameId] = gameData;
            holder.CurrentGameGuid = data.GameId;
            // A TGame other than the rules' Game fails this cast, which rejects the command.
            var game = (Game)(object)gameData.Data;

            GameScreenOpener.Open(data.GameId, false, () =>
            {
                // The game starts inside Open's callback, once the screen is open, and before any
                // recorded move is queued.
                GameControllerBridge.StartGame(game, MessageManager.Instance);
                AdditionalStartGameAnimations().Done(() =>
                {
                    QueueRecord(game);
                    def.Resolve();
                });
            });
        }
        catch (Exception ex)
        {
            def.Reject(ex);
        }
        return def.Promise();
    }

    private void QueueRecord(Game game)
    {
        var mm = MessageManager.Instance;
        // Each recorded message class is matched to its display call, and a NotifyEndTurnMessage
        // is shown like a RequestEndTurnMessage, through DisplayRequestEndTurn. An AI takeover is
        // the one case queued straight as an interaction command, running AITakeOver on this game.
        var ts = new TypeSwitch()
            .Case<RequestPlaceFlowerTileMessage>(m => mm.DisplayRequestPlaceFlowerTile(m.PlayerId, m.PieceId, m.Orientation, m.Flipped, m.StartCoordinate, m.FlowerbedIndex, m.NurseryCoordinate))
            .Case<RequestPlaceFlowerpotMessage>(m => mm.DisplayRequestPlaceFlowerpot(m.PlayerId, m.Coordinate, m.FlowerbedIndex))
            .Case<RequestPlaceCatMessage>(m => mm.DisplayRequestPlaceCat(m.PlayerId, m.Coordinate, m.FlowerbedIndex))
            .Case<RequestCompleteIntegerMessage>(m => mm.DisplayRequestCompleteInteger(m.PlayerId, m.Integer))
            .Case<RequestCompletePlacementMessage>(m => mm.DisplayRequestCompletePlacement(m.PlayerId, m.Coordinate, m.FlowerbedIndex))
            .Case<RequestCompleteIntegerArrayMessage>(m => mm.DisplayRequestCompleteIntegerArray(m.PlayerId, m.Integerarray))
            .Case<RequestCompleteBooleanMessage>(m => mm.DisplayRequestCompleteBoolean(m.PlayerId, m.Boolean))
            .Case<RequestEndTurnMessage>(m => mm.DisplayRequestEndTurn(m.PlayerId))
            .Case<RequestRambleMessage>(m => mm.DisplayRequestRamble(m.PlayerId))
            .Case<NotifyEndTurnMessage>(m => mm.DisplayRequestEndTurn(m.PlayerId))
            .Case<NotifyAiTakeOverMessage>(m => mm.TryInteraction(new ActionCommand("AI takes over " + m.PlayerId, () => GameLogicController.AITakeOver(game, m.PlayerId, mm))));
        // Steps and their actions are walked in recorded order, which is the order the moves get
        // queued; the loop casts each action to garvoVoMessageBase.
        foreach (var step in data.TurnSteps)
        {
            foreach (garvoVoMessageBase message in step.Actions)
                ts.Switch(message);
        }
    }

    protected abstract GameData<TGame, TPlayer, TStatistics> CreateGameData();

    protected abstract Promise AdditionalStartGameAnimations();

    public string MessageAsString()
    {
        return "Replay game " + data.GameId;
    }
}
