using System;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// A square on a bed or nursery, or a shape offset; a class so lists of offsets can be turned
    /// in place.
    /// </summary>
    [Serializable]
    public class Coordinate
    {
        public int X { get; set; }

        public int Y { get; set; }

        public Coordinate()
        {
        }

        public Coordinate(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
