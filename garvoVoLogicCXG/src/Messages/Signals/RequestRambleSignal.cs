/*
 * Ramble signal whose only data is the inherited GameId, set by the second constructor.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.CXG.Messages.Signals
{
    [Serializable()]
    public class RequestRambleSignal : garvoVoBaseSignal<RequestRambleSignal>
    {
        public RequestRambleSignal()
        {
        }

        public RequestRambleSignal(Guid gameId)
        {
            GameId = gameId;
        }
    }
}
