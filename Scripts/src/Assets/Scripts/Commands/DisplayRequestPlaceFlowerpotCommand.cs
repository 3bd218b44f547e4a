/*
 * Shows a flowerpot placement from a stored request. It stops the acting player's AI animation,
 * then sends the coordinate and flowerbed index to GameLogicController.RequestPlaceFlowerpot on
 * the current game data, with the MessageManager and a true flag. The returned promise is resolved
 * before Execute returns, and exceptions escape directly.
 */
using System;
using garvoVo.Logic.CXG.Model;
using Promises;
using garvoVo.Logic.CXG.Controller;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestPlaceFlowerpotCommand : ICommand
    {
        public DisplayRequestPlaceFlowerpotCommand(Guid playerId,
            Coordinate coordinate, int flowerbedindex)
        {
            PlayerId = playerId;
            Coordinate = coordinate;
            FlowerbedIndex = flowerbedindex;
        }
        public Guid PlayerId { get; set; }
        public Coordinate Coordinate { get; set; }
        public int FlowerbedIndex { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();

            // The player's panel is found by the player's index in PlayerGuidsSorted, so that list
            // and PlayerInfos must share one seat order.
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.PlayerInfos[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(PlayerId)].StopAIAnimation();

            GameLogicController.RequestPlaceFlowerpot(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data, PlayerId, Coordinate, FlowerbedIndex,
                zfMonoBehaviourSingleton<MessageManager>.Instance, true);

            // Resolving right away means nothing waits for the request to finish.
            def.Resolve();
            return def;
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
