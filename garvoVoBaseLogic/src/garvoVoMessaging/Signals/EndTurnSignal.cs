using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    /// <summary>
    /// Ends the turn in GameId; Signals are the moves of the turn, in the order they were made.
    /// </summary>
    [Serializable]
    public class EndTurnSignal : garvoVoBaseSignal<EndTurnSignal>
    {
        public List<IddNetSignal> Signals { get; set; }
    }
}
