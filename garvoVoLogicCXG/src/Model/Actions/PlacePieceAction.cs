/*
 * Serializable action describing a piece placement: piece id, orientation and flip, start
 * coordinate, flowerbed index, nursery coordinate and the RambledPrior flag. The constructor sets
 * its ActionType to PlacePiece.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class PlacePieceAction : CXGActionBase
    {
        public int PieceId { get; set; }

        /// <summary>
        /// Clockwise turns from the base orientation, applied before the flip.
        /// </summary>
        public int Orientation { get; set; }

        public bool Flipped { get; set; }

        public Coordinate StartCoordinate { get; set; }

        public int FlowerbedIndex { get; set; }

        public Coordinate NurseryCoordinate { get; set; }

        public bool RambledPrior { get; set; }

        public PlacePieceAction()
        {
            Type = ActionType.PlacePiece;
        }
    }
}
