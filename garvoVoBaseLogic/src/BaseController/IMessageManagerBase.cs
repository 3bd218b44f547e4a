using System;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// The part of a message manager the shared layer knows about: prompting a player for a turn.
    /// </summary>
    public interface IMessageManagerBase
    {
        void InteractionPlantingPhase(Guid playerId);
        void InteractionTrackToRetract(Guid playerId);
    }
}
