/*
 * Keeps a 5x5 flowerbed as bitboards for one side, dark or light. Placing a piece checks bounds
 * and overlap, ORs its squares into the occupied mask and logs a tuple, and undo reverses the most
 * recent placement. That side's base flowerpot and plant cover masks take part in the fill check,
 * scoring and covered-square queries. The logged tuples later give the piece IDs to hand back.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Controller
{
    public static class FlowerbedController
    {
        public static void InitializeFlowerbed(Flowerbed flowerbed, bool darkside)
        {
            flowerbed.OccupiedBB = new BB5x5();
            flowerbed.PlacedCatsBB = new BB5x5();
            flowerbed.PlacedFlowerpotsBB = new BB5x5();
            
            flowerbed.PieceTuples.Clear();

            flowerbed.PlacedFlowerpotsCount = 0;
            flowerbed.PlacedPlantCoversCount = 0;
            
            flowerbed.Darkside = darkside;
        }

        public static bool CheckIfFlowerbedIsFilled(Flowerbed flowerbed)
        {
            // Base squares of the active side count as filled even with no piece on them, so the
            // bed is full once occupied and base squares together cover the whole mask.
            if(flowerbed.Darkside)
                return (flowerbed.OccupiedBB | flowerbed.DarkSideBasePlantCoversBB | flowerbed.DarkSideBaseFlowerpotsBB).bb == BB5x5.ALL_MASK;
            return (flowerbed.OccupiedBB | flowerbed.LightSideBasePlantCoversBB | flowerbed.LightSideBaseFlowerpotsBB).bb == BB5x5.ALL_MASK;
        }

        public static void GetScores(Flowerbed flowerbed, ref int flowerpotscore, ref int plantcoverscore)
        {
            flowerpotscore = flowerbed.PlacedFlowerpotsCount;
            plantcoverscore = flowerbed.PlacedPlantCoversCount;
            
            // Adds base squares of the active side that no piece covers; for example, four base
            // flowerpot squares with one covered add 3 to the placed flowerpot count.
            if(flowerbed.Darkside)
            {
                flowerpotscore += BB5x5.bitcount(~flowerbed.OccupiedBB & flowerbed.DarkSideBaseFlowerpotsBB);
                plantcoverscore += BB5x5.bitcount(~flowerbed.OccupiedBB & flowerbed.DarkSideBasePlantCoversBB);
            }
            else
            {
                flowerpotscore += BB5x5.bitcount(~flowerbed.OccupiedBB & flowerbed.LightSideBaseFlowerpotsBB);
                plantcoverscore += BB5x5.bitcount(~flowerbed.OccupiedBB & flowerbed.LightSideBasePlantCoversBB);  
            }
        }

        public static bool CanPlaceSinglePiece(Flowerbed flowerbed, Coordinate chosencoordinate)
        {
            return !BB5x5.SquareOn(flowerbed.OccupiedBB, chosencoordinate.X, chosencoordinate.Y);
        }

        public static bool PlacePiece(Flowerbed flowerbed, Piece piece, Coordinate startCoordinate, bool testonly=false)
        {
            // Only this off-board start throws; any other failed placement returns false or throws
            // further down.
            if(startCoordinate.X >= 5 || startCoordinate.Y >= 5 || startCoordinate.X < 0 || startCoordinate.Y < 0)
                throw new Exception("Start coordinate of piece is outside of board");

            bool outcome = true;

            // The piece's own Min/Max limits keep its whole shape on the board, and a start
            // outside them is a failure, not an exception, so test-only callers can probe freely.
            if (startCoordinate.X > piece.MaxX() || startCoordinate.X < piece.MinX() || startCoordinate.Y > piece.MaxY() || startCoordinate.Y < piece.MinY())
                outcome = false;
            else
                outcome = (flowerbed.OccupiedBB & piece.currentBB(startCoordinate)).bb == 0;

            // Returns before any state changes, so a test-only call leaves the flowerbed
            // untouched.
            if (testonly)
                return outcome;

            if (outcome == false)
            {
                // Both boards are printed before throwing so the clash can be seen on the console.
                BB5x5.printBitBoard(flowerbed.OccupiedBB);
                Console.WriteLine("");
                BB5x5.printBitBoard(piece.currentBB(startCoordinate));
                Console.WriteLine("");
                throw new Exception("Cant place the piece");
            }

            flowerbed.OccupiedBB = flowerbed.OccupiedBB | piece.currentBB(startCoordinate);
            // Flipped and Orientation are copied at placement time, so later changes to the piece
            // do not alter the record.
            flowerbed.PieceTuples.Add(new PieceCoordinateTuple{ Coordinate=startCoordinate, Flipped=piece.Flipped, Orientation=piece.Orientation, PieceId=piece.ID });
            return true;
        }

        public static List<Coordinate> GetCoveredCoordinates(Flowerbed flowerbed, Piece piece, Coordinate startCoordinate)
        {
            List<Coordinate> returnvalue = new List<Coordinate>();

            BB5x5 coveredsquaresbb;
            // Only base squares under the footprint are returned, and OccupiedBB is not read, so
            // this works before or after placing.
            if (flowerbed.Darkside)
                coveredsquaresbb = (flowerbed.DarkSideBaseFlowerpotsBB | flowerbed.DarkSideBasePlantCoversBB) & piece.currentBB(startCoordinate);
            else
                coveredsquaresbb = (flowerbed.LightSideBasePlantCoversBB | flowerbed.LightSideBaseFlowerpotsBB) & piece.currentBB(startCoordinate);

            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    if (BB5x5.SquareOn(coveredsquaresbb, x, y))
                        returnvalue.Add(new Coordinate(x, y));
                }
            }

            return returnvalue;
        }

        public static void UndoPlacePiece(Flowerbed flowerbed, Piece piece, Coordinate startCoordinate)
        {
            // Every square of the footprint must already be set; only then does XOR clear exactly
            // those bits.
            if((flowerbed.OccupiedBB & piece.currentBB(startCoordinate)).bb != piece.currentBB(startCoordinate).bb)
                throw new Exception("Undoing piece not matching");

            flowerbed.OccupiedBB = flowerbed.OccupiedBB ^ piece.currentBB(startCoordinate);

            // Drops the last tuple rather than searching for this piece, so undos must come in
            // reverse order of placement.
            flowerbed.PieceTuples.RemoveAt(flowerbed.PieceTuples.Count - 1);
        }

        public static List<int> GetPiecesToReturn(Flowerbed flowerbed)
        {
            List<int> returnvalue = new List<int>();
            // IDs come out in placement order.
            foreach(PieceCoordinateTuple pct in flowerbed.PieceTuples)
                returnvalue.Add(pct.PieceId);

            return returnvalue;
        }
    }
}
