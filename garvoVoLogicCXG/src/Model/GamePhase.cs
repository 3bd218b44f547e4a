using System;
using garvoVo.Logic.CXG.Model.Actions;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// Serializable, so renaming or reordering members can break game state that was stored
    /// earlier.
    /// </summary>
    [Serializable]
    public enum GamePhase
    {
        /// <summary>
        /// Doesn't do anything
        /// </summary>
        EndPhase,
        /// <summary>
        /// Retract tracks
        /// </summary>
        StartTurnPhase,
        /// <summary>
        /// Refill the nursery and garden paths
        /// </summary>
        RefillPhase,
        /// <summary>
        /// Place flower pot or CXG piece
        /// </summary>
        PlantingPhase,
        /// <summary>
        /// Choose shape or does advance gardener
        /// </summary>
        GardnerPhase
    }
}
