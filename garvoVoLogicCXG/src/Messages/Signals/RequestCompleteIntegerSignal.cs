/*
 * Signal that pairs a game id with one integer. GameId is inherited from garvoVoBaseSignal, which
 * takes this class as its type argument.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.CXG.Messages.Signals
{
    [Serializable()]
    public class RequestCompleteIntegerSignal : garvoVoBaseSignal<RequestCompleteIntegerSignal>
    {
        public RequestCompleteIntegerSignal()
        {
        }

        /// <summary>
        /// The parameterless constructor above leaves both values at their defaults.
        /// </summary>
        public RequestCompleteIntegerSignal(Guid gameId,
                                  int integer)
        {
            GameId = gameId;
            Integer = integer;
        }

        public int Integer { get; set; }
    }
}
