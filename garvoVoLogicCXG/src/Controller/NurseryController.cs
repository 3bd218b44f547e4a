/*
 * Links a gardener position on the 4 by 4 nursery grid to the cells and piece ids it reaches, and
 * finds where a given piece sits. GetPiecesFromCurrentGardnerPos turns the nursery's GardnerPos
 * into four coordinates with GetCoordinatesFromCurrentGardner, then reads the ids in those cells
 * and drops the -1 empty markers. GetFlowerCoordinate works the other way, scanning the grid for
 * one id. The class keeps no state of its own; every lookup reads only the Nursery passed in.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Controller
{
    public static class NurseryController
    {
        /// <summary>
        /// Returns piece ids reachable from the gardener, in the gardener's reach order; cells
        /// holding -1 are empty and skipped, so the list may have fewer than four ids or be empty.
        /// </summary>
        public static List<int> GetPiecesFromCurrentGardnerPos(Nursery nursery)
        {
            List<int> pieces = new List<int>();
            // An out-of-range GardnerPos throws here, before any cell is read.
            List<Coordinate> gCoord = GetCoordinatesFromCurrentGardner(nursery.GardnerPos);
            foreach (Coordinate coord in gCoord)
            {
                // Skipping empty cells keeps the rest in reach order; for example, position 4 with
                // (2,2) empty yields the ids at (3,3), (1,1) and (0,0), in that order.
                if (nursery.Pieces[coord.X, coord.Y] != -1)
                    pieces.Add(nursery.Pieces[coord.X, coord.Y]);
            }

            // A new list is built on every call, so changing it does not touch the nursery.
            return pieces;
        }

        /// <summary>
        /// Maps a gardener position 0 to 19 to the four grid cells it reaches, listed in order from
        /// the cell nearest the gardener outward. Any other position throws.
        /// </summary>
        public static List<Coordinate> GetCoordinatesFromCurrentGardner(int GardnerPos)
        {
            // Every valid case adds exactly four coordinates, and the default throws, so callers
            // never receive a partial list.
            List<Coordinate> coords = new List<Coordinate>();

            // Positions 0 to 9 and 10 to 19 cover the same lines read from opposite ends; for
            // example 0 walks column 0 from Y 3 down to 0 while 13 walks it from 0 up to 3.
            switch (GardnerPos)
            {
                // Cases 0 to 3 walk columns 0 to 3, each from Y 3 down to Y 0.
                case 0:
                    coords.Add(new Coordinate(0, 3));
                    coords.Add(new Coordinate(0, 2));
                    coords.Add(new Coordinate(0, 1));
                    coords.Add(new Coordinate(0, 0));
                    break;
                case 1:
                    coords.Add(new Coordinate(1, 3));
                    coords.Add(new Coordinate(1, 2));
                    coords.Add(new Coordinate(1, 1));
                    coords.Add(new Coordinate(1, 0));
                    break;
                case 2:
                    coords.Add(new Coordinate(2, 3));
                    coords.Add(new Coordinate(2, 2));
                    coords.Add(new Coordinate(2, 1));
                    coords.Add(new Coordinate(2, 0));
                    break;
                case 3:
                    coords.Add(new Coordinate(3, 3));
                    coords.Add(new Coordinate(3, 2));
                    coords.Add(new Coordinate(3, 1));
                    coords.Add(new Coordinate(3, 0));
                    break;
                // Case 4 is the main diagonal walked from (3,3) to (0,0); case 14 walks the same
                // cells in reverse.
                case 4:
                    coords.Add(new Coordinate(3, 3));
                    coords.Add(new Coordinate(2, 2));
                    coords.Add(new Coordinate(1, 1));
                    coords.Add(new Coordinate(0, 0));
                    break;
                // Cases 5 to 8 walk rows Y 3, 2, 1 and 0, each from X 3 down to X 0; cases 18, 17,
                // 16 and 15 read the same rows from X 0 upward.
                case 5:
                    coords.Add(new Coordinate(3, 3));
                    coords.Add(new Coordinate(2, 3));
                    coords.Add(new Coordinate(1, 3));
                    coords.Add(new Coordinate(0, 3));
                    break;
                case 6:
                    coords.Add(new Coordinate(3, 2));
                    coords.Add(new Coordinate(2, 2));
                    coords.Add(new Coordinate(1, 2));
                    coords.Add(new Coordinate(0, 2));
                    break;
                case 7:
                    coords.Add(new Coordinate(3, 1));
                    coords.Add(new Coordinate(2, 1));
                    coords.Add(new Coordinate(1, 1));
                    coords.Add(new Coordinate(0, 1));
                    break;
                case 8:
                    coords.Add(new Coordinate(3, 0));
                    coords.Add(new Coordinate(2, 0));
                    coords.Add(new Coordinate(1, 0));
                    coords.Add(new Coordinate(0, 0));
                    break;
                // Case 9 is the other diagonal, from (3,0) to (0,3), where X falls as Y rises;
                // case 19 reverses it.
                case 9:
                    coords.Add(new Coordinate(3, 0));
                    coords.Add(new Coordinate(2, 1));
                    coords.Add(new Coordinate(1, 2));
                    coords.Add(new Coordinate(0, 3));
                    break;
                //top to bottom
                case 10:
                    // Cases 10 to 13 cover columns 3, 2, 1 and 0 in that order, the reverse of
                    // cases 3 to 0, so position 10 mirrors position 3.
                    coords.Add(new Coordinate(3, 0));
                    coords.Add(new Coordinate(3, 1));
                    coords.Add(new Coordinate(3, 2));
                    coords.Add(new Coordinate(3, 3));
                    break;
                case 11:
                    coords.Add(new Coordinate(2, 0));
                    coords.Add(new Coordinate(2, 1));
                    coords.Add(new Coordinate(2, 2));
                    coords.Add(new Coordinate(2, 3));
                    break;
                case 12:
                    coords.Add(new Coordinate(1, 0));
                    coords.Add(new Coordinate(1, 1));
                    coords.Add(new Coordinate(1, 2));
                    coords.Add(new Coordinate(1, 3));
                    break;
                case 13:
                    coords.Add(new Coordinate(0, 0));
                    coords.Add(new Coordinate(0, 1));
                    coords.Add(new Coordinate(0, 2));
                    coords.Add(new Coordinate(0, 3));
                    break;
                // This reverses case 4, so the first cell reached is (0,0) instead of (3,3).
                case 14:
                    coords.Add(new Coordinate(0, 0));
                    coords.Add(new Coordinate(1, 1));
                    coords.Add(new Coordinate(2, 2));
                    coords.Add(new Coordinate(3, 3));
                    break;
                // Cases 15 to 18 cover rows Y 0 to 3, starting at X 0; position 15 mirrors
                // position 8.
                case 15:
                    coords.Add(new Coordinate(0, 0));
                    coords.Add(new Coordinate(1, 0));
                    coords.Add(new Coordinate(2, 0));
                    coords.Add(new Coordinate(3, 0));
                    break;
                case 16:
                    coords.Add(new Coordinate(0, 1));
                    coords.Add(new Coordinate(1, 1));
                    coords.Add(new Coordinate(2, 1));
                    coords.Add(new Coordinate(3, 1));
                    break;
                case 17:
                    coords.Add(new Coordinate(0, 2));
                    coords.Add(new Coordinate(1, 2));
                    coords.Add(new Coordinate(2, 2));
                    coords.Add(new Coordinate(3, 2));
                    break;
                case 18:
                    coords.Add(new Coordinate(0, 3));
                    coords.Add(new Coordinate(1, 3));
                    coords.Add(new Coordinate(2, 3));
                    coords.Add(new Coordinate(3, 3));
                    break;
                case 19:
                    // This reverses case 9, starting from (0,3).
                    coords.Add(new Coordinate(0, 3));
                    coords.Add(new Coordinate(1, 2));
                    coords.Add(new Coordinate(2, 1));
                    coords.Add(new Coordinate(3, 0));
                    break;
                default:
                    // Any position below 0 or above 19 lands here, including negatives.
                    throw new Exception("Gardner should not be at pos " + GardnerPos);
            }

            return coords;
        }

        /// <summary>
        /// Scans the 4 by 4 grid row by row and returns the first cell holding the id; throws if
        /// the piece is not in the nursery.
        /// </summary>
        public static Coordinate GetFlowerCoordinate(Nursery nursery, int pieceId)
        {
            // The outer index is the first array dimension and becomes X, and the inner one
            // becomes Y, matching how the cells are read as Pieces[coord.X, coord.Y] above.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // If an id occurs more than once, the first match in scan order wins, for
                    // example (0,3) before (1,0); passing -1 returns the first empty cell.
                    if (nursery.Pieces[i, j] == pieceId)
                    {
                        return new Coordinate(i, j);
                    }
                }
            }

            // This is reached only after all 16 cells have been checked with no match.
            throw new Exception("Piece not found");
        }
    }
}
