/*
 * Tracks a piece's pose as a quarter-turn count in 0..3 plus a mirror flag, and rotates or mirrors
 * lists of shape coordinates in place to match. While the piece is flipped, turns move the count
 * the other way. The reset methods unflip first, then turn clockwise until the count reaches 0.
 */
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Controller
{
    public static class PieceController
    {
        public static void TurnClockwise(Piece piece)
        {
            // Clockwise increments with wrap, so 3 goes to 0; a flipped piece counts the other way
            // because mirroring reverses the sense of rotation.
            if (!piece.Flipped)
            {
                piece.Orientation += 1;
                if (piece.Orientation > 3)
                    piece.Orientation = 0;
            }
            else
            {
                piece.Orientation -= 1;
                if (piece.Orientation < 0)
                    piece.Orientation = 3;
            }
        }

        public static void TurnCounterClockwise(Piece piece)
        {
            if (!piece.Flipped)
            {
                piece.Orientation -= 1;
                if (piece.Orientation < 0)
                    piece.Orientation = 3;
            }
            else
            {
                piece.Orientation += 1;
                if (piece.Orientation > 3)
                    piece.Orientation = 0;
            }
        }

        public static void Flip(Piece piece)
        {
            piece.Flipped = !piece.Flipped;
        }

        public static void ResetOrientation(Piece piece)
        {
            if (piece.Flipped)
            {
                Flip(piece);
            }
            // Once unflipped, each turn increments, so a count of 1 reaches 0 in three turns (2,
            // 3, then 0).
            while(piece.Orientation!=0)
            {
                TurnClockwise(piece);
            }
        }

        public static void TurnShapeCoordinatesClockwise(List<Coordinate> ShapeCoordinates)
        {
            // Each (x, y) becomes (y, -x), e.g. (1, 0) becomes (0, -1); x is saved first because X
            // is overwritten before Y is set.
            foreach (Coordinate coord in ShapeCoordinates)
            {
                int x = coord.X;
                coord.X = coord.Y;
                coord.Y = -x;
            }
        }
        public static void TurnShapeCoordinatesCounterClockwise(List<Coordinate> ShapeCoordinates)
        {
            foreach (Coordinate coord in ShapeCoordinates)
            {
                int x = coord.X;
                coord.X = -coord.Y;
                coord.Y = x;
            }
        }

        public static void FlipShapeCoordinates(List<Coordinate> ShapeCoordinates)
        {
            // Mirrors across the Y axis, leaving Y alone: (2, 3) becomes (-2, 3).
            foreach (Coordinate coord in ShapeCoordinates)
            {
                coord.X = -coord.X;
            }
        }

        public static void ResetOrientationWithCoordinates(Piece piece, List<Coordinate> ShapeCoordinates)
        {
            // Each step applied to the piece is applied to the coordinates as well, so the shape
            // stays in step with the piece's pose.
            if (piece.Flipped)
            {
                Flip(piece);
                FlipShapeCoordinates(ShapeCoordinates);
            }
            while (piece.Orientation != 0)
            {
                TurnClockwise(piece);
                TurnShapeCoordinatesClockwise(ShapeCoordinates);
            }
        }
    }
}
