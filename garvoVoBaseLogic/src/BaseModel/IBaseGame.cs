/*
 * Generic contract for a game: players keyed by Guid, a PreviousState of the game's own type, and
 * a ValueCopy method.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    public interface IBaseGame<TGame, TPlayer, TStatistics> : IBaseGameBase
    {
        Dictionary<Guid, TPlayer> Players { get; set; }
        TGame PreviousState { get; set; }
        void ValueCopy(TGame gameCopy);
    }
}
