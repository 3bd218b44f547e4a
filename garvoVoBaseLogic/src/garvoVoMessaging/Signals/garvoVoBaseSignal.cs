/*
 * Abstract serializable signal base that adds a GameId on top of IddNetSignal.
 */
using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    [Serializable]
    public abstract class garvoVoBaseSignal<T> : IddNetSignal
    {
        public Guid GameId { get; set; }
    }
}
