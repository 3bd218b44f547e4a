using System;
using System.Collections.Generic;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// A flower tile. Its shape is a list of offsets around (0,0) in the base orientation. A state
    /// (Orientation o, Flipped f) is the base shape turned clockwise o times ((x, y) to (y, -x)),
    /// then mirrored (x to -x) when flipped, as PieceController turns and flips it. The bounds and
    /// boards of every state are worked out once when the shape is set and shared by copies.
    /// </summary>
    [Serializable]
    public class Piece
    {
        private List<Coordinate> coordinates;

        // [orientation, flip, x, y]: the squares the shape covers with (0,0) at (x, y), clipped to
        // the bed.
        private BB5x5[,,,] bitBoards;

        public int ID { get; set; }

        public int Flowerpots { get; set; }

        public int PlantCovers { get; set; }

        public int Orientation { get; set; }

        public bool Flipped { get; set; }

        public List<Coordinate> Coordinates
        {
            get { return coordinates; }
            set
            {
                coordinates = value;
                Init();
            }
        }

        public bool flippable { get; private set; }

        public int maxRotations { get; private set; }

        // Indexed [orientation, flip]: the range of start coordinates that keeps the whole shape
        // on the 5x5 bed.
        public int[,] MinXByOrientation { get; private set; }
        public int[,] MaxXByOrientation { get; private set; }
        public int[,] MinYByOrientation { get; private set; }
        public int[,] MaxYByOrientation { get; private set; }

        /// <summary>
        /// The base orientation, unflipped, placed at [x, y].
        /// </summary>
        public BB5x5[,] BitBoard0x0 { get; private set; }

        public Piece()
        {
        }

        public Piece(List<Coordinate> coordinates)
        {
            Coordinates = coordinates;
        }

        public Piece(Piece other)
        {
            other.ValueCopy(this);
        }

        public void ValueCopy(Piece pieceCopy)
        {
            pieceCopy.ID = this.ID;
            pieceCopy.Flowerpots = this.Flowerpots;
            pieceCopy.PlantCovers = this.PlantCovers;
            pieceCopy.Orientation = this.Orientation;
            pieceCopy.Flipped = this.Flipped;
            // The shape and everything derived from it never change, so they are shared.
            pieceCopy.coordinates = this.coordinates;
            pieceCopy.bitBoards = this.bitBoards;
            pieceCopy.flippable = this.flippable;
            pieceCopy.maxRotations = this.maxRotations;
            pieceCopy.MinXByOrientation = this.MinXByOrientation;
            pieceCopy.MaxXByOrientation = this.MaxXByOrientation;
            pieceCopy.MinYByOrientation = this.MinYByOrientation;
            pieceCopy.MaxYByOrientation = this.MaxYByOrientation;
            pieceCopy.BitBoard0x0 = this.BitBoard0x0;
        }

        public int MinX()
        {
            return MinXByOrientation[Orientation, Flipped ? 1 : 0];
        }

        public int MaxX()
        {
            return MaxXByOrientation[Orientation, Flipped ? 1 : 0];
        }

        public int MinY()
        {
            return MinYByOrientation[Orientation, Flipped ? 1 : 0];
        }

        public int MaxY()
        {
            return MaxYByOrientation[Orientation, Flipped ? 1 : 0];
        }

        /// <summary>
        /// The squares the piece covers in its current orientation with (0,0) at startCoordinate.
        /// </summary>
        public BB5x5 currentBB(Coordinate startCoordinate)
        {
            return bitBoards[Orientation, Flipped ? 1 : 0, startCoordinate.X, startCoordinate.Y];
        }

        private void Init()
        {
            MinXByOrientation = new int[4, 2];
            MaxXByOrientation = new int[4, 2];
            MinYByOrientation = new int[4, 2];
            MaxYByOrientation = new int[4, 2];
            bitBoards = new BB5x5[4, 2, 5, 5];
            BitBoard0x0 = new BB5x5[5, 5];
            var shapes = new uint[4, 2];

            for (int o = 0; o < 4; o++)
            {
                for (int f = 0; f < 2; f++)
                {
                    var offsets = Transform(o, f == 1);
                    int minDx = 0, maxDx = 0, minDy = 0, maxDy = 0;
                    foreach (var c in offsets)
                    {
                        minDx = Math.Min(minDx, c.X);
                        maxDx = Math.Max(maxDx, c.X);
                        minDy = Math.Min(minDy, c.Y);
                        maxDy = Math.Max(maxDy, c.Y);
                    }
                    MinXByOrientation[o, f] = -minDx;
                    MaxXByOrientation[o, f] = 4 - maxDx;
                    MinYByOrientation[o, f] = -minDy;
                    MaxYByOrientation[o, f] = 4 - maxDy;

                    for (int x = 0; x < 5; x++)
                    {
                        for (int y = 0; y < 5; y++)
                        {
                            uint bb = 0;
                            foreach (var c in offsets)
                            {
                                int sx = x + c.X, sy = y + c.Y;
                                if (sx >= 0 && sx < 5 && sy >= 0 && sy < 5)
                                {
                                    bb |= BB5x5.SINGLE_SQUARE[sy * 5 + sx];
                                }
                            }
                            bitBoards[o, f, x, y] = new BB5x5(bb);
                        }
                    }
                    // The shape moved to touch the lower left corner, to compare states.
                    shapes[o, f] = bitBoards[o, f, -minDx, -minDy].bb;
                }
            }

            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    BitBoard0x0[x, y] = bitBoards[0, 0, x, y];
                }
            }

            maxRotations = shapes[1, 0] == shapes[0, 0] ? 1 : (shapes[2, 0] == shapes[0, 0] ? 2 : 4);
            flippable = true;
            for (int o = 0; o < 4; o++)
            {
                if (shapes[0, 1] == shapes[o, 0])
                {
                    flippable = false;
                }
            }
        }

        private List<Coordinate> Transform(int orientation, bool flipped)
        {
            var offsets = new List<Coordinate>();
            foreach (var c in coordinates)
            {
                int x = c.X, y = c.Y;
                for (int i = 0; i < orientation; i++)
                {
                    int t = x;
                    x = y;
                    y = -t;
                }
                offsets.Add(new Coordinate(flipped ? -x : x, y));
            }
            return offsets;
        }
    }
}
