using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.BaseLogic.BaseController
{
    public static class TurnTimeHelper
    {
        /// <summary>
        /// The turn that now begins is due one full turn time from now (UTC), whether the turn
        /// passed to another player or stays with the same one.
        /// </summary>
        public static void SetNextTurnDueTime(IBaseGameBase game, Guid previousPlayer, Guid nextPlayer)
        {
            game.MetaGameInfos.NextTurnDueTime = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
        }
    }
}
