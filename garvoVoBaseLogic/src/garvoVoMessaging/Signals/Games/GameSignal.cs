using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Games
{
    /// <summary>
    /// Asks the server for the state of game GameId.
    /// </summary>
    [Serializable]
    public class GameSignal : garvoVoBaseSignal<GameSignal>
    {
    }
}
