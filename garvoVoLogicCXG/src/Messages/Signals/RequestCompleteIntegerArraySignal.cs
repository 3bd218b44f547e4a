/*
 * Signal that pairs a game id with an integer array. GameId lives in garvoVoBaseSignal, which is
 * parameterised with this class.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.CXG.Messages.Signals
{
    [Serializable()]
    public class RequestCompleteIntegerArraySignal : garvoVoBaseSignal<RequestCompleteIntegerArraySignal>
    {
        public RequestCompleteIntegerArraySignal()
        {
        }

        public RequestCompleteIntegerArraySignal(Guid gameId,
                                  int[] integerarray)
        {
            GameId = gameId;
            Integerarray = integerarray;
        }

        /// <summary>
        /// Stores the caller's array reference unchanged, and null is accepted.
        /// </summary>
        public int[] Integerarray { get; set; }
    }
}
