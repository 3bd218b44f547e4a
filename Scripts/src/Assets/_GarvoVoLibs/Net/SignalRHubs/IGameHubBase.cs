using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using Promises;

namespace Assets._GarvoVoLibs.Net.SignalRHubs
{
    /// <summary>
    /// The client side of a game's hub on the server: the calls every game type has.
    /// </summary>
    public interface IGameHubBase
    {
        Promise EndTurn(EndTurnSignal signal);

        Promise ArchiveGame(GuidSignal signal);

        /// <summary>
        /// The signed-in account gives up its seat in the game (signal.Id).
        /// </summary>
        Promise Surrender(GuidSignal signal);
    }
}
