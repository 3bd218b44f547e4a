/*
 * Signal naming a replay by game prefix and game id; the constructor sets both, keeping the id in
 * the base class's GameId.
 */
using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    [Serializable]
    public class RemoveReplayFromAccountSignal : garvoVoBaseSignal<RemoveReplayFromAccountSignal>
    {
        public RemoveReplayFromAccountSignal(string gamePrefix, Guid gameId)
        {
            GamePrefix = gamePrefix;
            GameId = gameId;
        }

        public string GamePrefix { get; set; }
    }
}
