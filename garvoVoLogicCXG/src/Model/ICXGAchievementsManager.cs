/*
 * Unlocks named CXG achievements for a user identified by Guid, with one unlock method per
 * achievement.
 */
using System;

namespace garvoVo.Logic.CXG.Model
{
    public interface ICXGAchievementsManager
    {
        void UnlockNoob(Guid userid);
        void UnlockDavidGoliath(Guid userid);
        void UnlockGoldenRake(Guid userid);
        void UnlockCatHerder(Guid userid);
        void UnlockGreenThumb(Guid userid);
    }
}
