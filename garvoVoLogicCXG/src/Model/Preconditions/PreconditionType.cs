/*
 * Names the conditions the CXG model can check, and is serializable like ActionType.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Preconditions
{
    [Serializable]
    public enum PreconditionType
    {
        CanPlacePiece,
        HasCat,
        HasFlowerbed
    }
}
