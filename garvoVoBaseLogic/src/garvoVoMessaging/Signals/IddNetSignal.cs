using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    /// <summary>
    /// A signal sent between client and game server about one game.
    /// </summary>
    public interface IddNetSignal
    {
        Guid GameId { get; set; }
    }
}
