/*
 * Signal that pairs a game id with a coordinate and a flowerbed index, the same data as the
 * placement message but keyed by game instead of player. GameId comes from the generic
 * garvoVoBaseSignal base.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Signals
{
    [Serializable()]
    public class RequestCompletePlacementSignal : garvoVoBaseSignal<RequestCompletePlacementSignal>
    {
        public RequestCompletePlacementSignal()
        {
        }

        /// <summary>
        /// Values are stored as given, with no range check on the flowerbed index.
        /// </summary>
        public RequestCompletePlacementSignal(Guid gameId,
                                    Coordinate coordinate,
                                    int flowerbedIndex)
        {
            GameId = gameId;
            Coordinate = coordinate;
            FlowerbedIndex = flowerbedIndex;
        }

        public Coordinate Coordinate { get; set; }
        public int FlowerbedIndex { get; set; }
    }
}
