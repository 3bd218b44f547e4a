/*
 * Signal carrying one Guid, which its constructor sets; GameId comes from the base signal class.
 */
using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    [Serializable]
    public class GuidSignal : garvoVoBaseSignal<GuidSignal>
    {
        public GuidSignal(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; set; }
    }
}
