using System;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// A piece as placed on a bed: its start coordinate, orientation and flip.
    /// </summary>
    [Serializable]
    public class PieceCoordinateTuple
    {
        public int PieceId { get; set; }

        public Coordinate Coordinate { get; set; }

        public int Orientation { get; set; }

        public bool Flipped { get; set; }
    }
}
