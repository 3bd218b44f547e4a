/*
 * Signal that pairs a game id with the coordinate and flowerbed index of a cat placement. It has
 * the same fields as the flowerpot and placement signals; only its type tells them apart.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Messages.Signals
{
    [Serializable()]
    public class RequestPlaceCatSignal : garvoVoBaseSignal<RequestPlaceCatSignal>
    {
        public RequestPlaceCatSignal()
        {
        }

        /// <summary>
        /// The game id goes into the inherited GameId property, and the rest into this class's own
        /// properties.
        /// </summary>
        public RequestPlaceCatSignal(Guid gameId,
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
