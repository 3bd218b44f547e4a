using System;

namespace garvoVo.Logic.CXG.Model.Preconditions
{
    /// <summary>
    /// Holds when the piece fits on the bed at the coordinate in its current orientation.
    /// </summary>
    [Serializable]
    public class CanPlacePiecePrecondition : PreconditionBase
    {
        public int PieceId { get; set; }

        public Flowerbed Flowerbed { get; set; }

        public Coordinate Coordinate { get; set; }

        public CanPlacePiecePrecondition()
        {
            Type = PreconditionType.CanPlacePiece;
        }
    }
}
