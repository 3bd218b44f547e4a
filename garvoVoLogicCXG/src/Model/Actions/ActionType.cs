/*
 * Lists the kinds of action the CXG model tells apart. It is marked Serializable so it can be
 * serialized with the objects that hold it.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public enum ActionType
    {
        /// <summary>
        /// None is value 0, the default for an unset field.
        /// </summary>
        None,
        Optional,
        PlacePiece,
        PlaceFlowerpot,
        PlaceCat,
        ChoseFlowerbedToScore,
        AdvanceScoringCube,
        RetractScoringCube,
        RefillGardenPath,
        RefillNursery,
        Ramble,
        ScoreFlowerbed,
        AwardBeehive,
        GardenerPhase,
        RefillPhase,
        StartTurnPhase,

        ContinueAction
    }
}
