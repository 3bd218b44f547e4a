/*
 * Signal that pairs a game id with one boolean. GameId comes from the generic garvoVoBaseSignal
 * base, which takes this class as its type argument.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.CXG.Messages.Signals
{
    [Serializable()]
    public class RequestCompleteBooleanSignal : garvoVoBaseSignal<RequestCompleteBooleanSignal>
    {
        public RequestCompleteBooleanSignal()
        {
        }

        /// <summary>
        /// Unlike the matching message, this takes a game id rather than a player id.
        /// </summary>
        public RequestCompleteBooleanSignal(Guid gameId,
                                  bool boolean)
        {
            GameId = gameId;
            Boolean = boolean;
        }

        public bool Boolean { get; set; }
    }
}
