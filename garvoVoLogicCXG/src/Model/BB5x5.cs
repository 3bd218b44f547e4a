/*
 * Represents a 5x5 board as the low 25 bits of a uint, with square (x, y) at bit y*5+x, so row 0
 * is bits 0–4 and row 4 is bits 20–24. Operators and shift helpers return new instances and mask
 * their results back to 25 bits. The neighbour checks combine one-square shifts with edge masks,
 * so an off-board side counts as blocked. Bit counting and lowest-bit scanning widen the raw value
 * to 64 bits.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.CXG.Model
{
    [Serializable]
    public class BB5x5
    {
        //Masks of all 1s and the bottom row in a 5x5 bitboard
        public static readonly uint ALL_MASK = 33554431;
        /// <summary>
        /// Each edge mask holds one full row or column: BOTTOM_ROW is bits 0–4, TOP_ROW bits 20–24,
        /// LEFT_SIDE bits 0, 5, 10, 15 and 20, and RIGHT_SIDE bits 4, 9, 14, 19 and 24. Each NOT_
        /// mask is ALL_MASK without the named edge.
        /// </summary>
        public static readonly uint BOTTOM_ROW = 31;
        public static readonly uint TOP_ROW = 32505856;
        public static readonly uint LEFT_SIDE = 1082401;
        public static readonly uint RIGHT_SIDE = 17318416;
        public static readonly uint NOT_RIGHT = 16236015;
        public static readonly uint NOT_LEFT = 32472030;
        public static readonly uint NOT_TOP = 1048575;
        public static readonly uint NOT_BOTTOM = 33554400;

        public static readonly uint[] SINGLE_SQUARE = { 1 << 0, 1 << 1, 1 << 2, 1 << 3, 1 << 4,
                                               1 << 5, 1 << 6, 1 << 7, 1 << 8, 1 << 9,
                                               1 << 10,1 << 11,1 << 12,1 << 13,1 << 14,
                                               1 << 15,1 << 16,1 << 17,1 << 18,1 << 19,
                                               1 << 20,1 << 21,1 << 22,1 << 23,1 << 24 };

        // population count masks
        public static readonly ulong m1 = 0x5555555555555555;
        public static readonly ulong m2 = 0x3333333333333333;
        public static readonly ulong m4 = 0x0f0f0f0f0f0f0f0f;
        public static readonly ulong h01 = 0x0101010101010101;

        public static readonly int[] index64 =
        {
            0, 47,  1, 56, 48, 27,  2, 60,
            57, 49, 41, 37, 28, 16,  3, 61,
            54, 58, 35, 52, 50, 42, 21, 44,
            38, 32, 29, 23, 17, 11,  4, 62,
            46, 55, 26, 59, 40, 36, 15, 53,
            34, 51, 20, 43, 31, 22, 10, 45,
            25, 39, 14, 33, 19, 30,  9, 24,
            13, 18,  8, 12,  7,  6,  5, 63
        };

        public uint bb { get; set; }

        public BB5x5(BB5x5 other)
        {
            this.bb = other.bb;
        }
        public BB5x5(uint bitboard)
        {
            this.bb = bitboard;
        }
        public BB5x5()
        {
            this.bb = 0;
        }
        /// <summary>
        /// X and Y must each lie in 0–4; for example, (2, 3) sets bit 17.
        /// </summary>
        public BB5x5(Coordinate coordinate)
        {
            this.bb = SINGLE_SQUARE[coordinate.Y * 5 + coordinate.X];
        }
        public BB5x5(List<Coordinate> coordinates)
        {
            this.bb = 0;
            foreach (var t in coordinates)
            {
                this.bb |= SINGLE_SQUARE[t.Y * 5 + t.X];
            }

        }

        //Standard bitwise operators
        public static BB5x5 operator |(BB5x5 bb1, BB5x5 bb2)
        {
            return new BB5x5(bb1.bb | bb2.bb);
        }

        public static bool operator ==(BB5x5 bb1, BB5x5 bb2)
        {
            return bb1.bb == bb2.bb;
        }
        public static bool operator !=(BB5x5 bb1, BB5x5 bb2)
        {
            return bb1.bb != bb2.bb;
        }
        public static BB5x5 operator &(BB5x5 bb1, BB5x5 bb2)
        {
            return new BB5x5(bb1.bb & bb2.bb);
        }
        public static BB5x5 operator ^(BB5x5 bb1, BB5x5 bb2)
        {
            return new BB5x5(bb1.bb ^ bb2.bb);
        }
        public static BB5x5 operator ~(BB5x5 bb)
        {
            // Masking with ALL_MASK keeps the unused high bits clear, so the complement of an
            // empty board equals ALL_MASK and == still compares only squares.
            return new BB5x5((~(bb.bb)) & ALL_MASK);
        }

        //Bitwise shift operators
        public static BB5x5 operator <<(BB5x5 bb, int n)
        {
            // Bits pushed past square 24 are dropped by the mask. The right shift needs no mask
            // because its bits fall off below bit 0.
            return new BB5x5((bb.bb << n) & ALL_MASK);
        }
        public static BB5x5 operator >>(BB5x5 bb, int n)
        {
            return new BB5x5(bb.bb >> n);
        }

        public static BB5x5 ShiftUp(BB5x5 bb)
        {
            return bb << 5;
        }
        public static BB5x5 ShiftDown(BB5x5 bb)
        {
            return bb >> 5;
        }
        public static BB5x5 ShiftLeft(BB5x5 bb)
        {
            // Clearing column 0 first stops those bits from wrapping into column 4 of the row
            // below; ShiftRight clears column 4 for the same reason.
            return new BB5x5((bb.bb & NOT_LEFT) >> 1);
        }
        public static BB5x5 ShiftRight(BB5x5 bb)
        {
            return new BB5x5((bb.bb & NOT_RIGHT) << 1);
        }


        //Checks whether the bit at position (x,y) is 1
        public static bool SquareOn(BB5x5 bb, int x, int y)
        {
            return (bb.bb & SINGLE_SQUARE[5 * y + x]) != 0;
        }

        public static int NumSingletons(BB5x5 occupied)
        {
            return BB5x5.bitcount(BB5x5.Singletons(occupied));
        }

        /// <summary>
        /// Square s is kept when it is empty and each of its sides is occupied or off the board.
        /// ShiftDown lights s if the square above is occupied, ShiftUp if the square below is,
        /// ShiftLeft if the right neighbour is, and ShiftRight if the left neighbour is. For
        /// example, with only (1,0) and (0,1) occupied, (0,0) is a singleton.
        /// </summary>
        public static uint Singletons(BB5x5 occupied)
        {
            //Find unoccupied squares whose neighbors are all occupied or off the board
            return (~occupied.bb) & (BB5x5.ShiftDown(occupied).bb | TOP_ROW) & (BB5x5.ShiftUp(occupied).bb | BOTTOM_ROW) & (BB5x5.ShiftLeft(occupied).bb | RIGHT_SIDE) & (BB5x5.ShiftRight(occupied).bb | LEFT_SIDE);
        }

        /// <summary>
        /// Returns 0–4, counting each side of coord that is occupied in the given board or lies off
        /// the board; a corner such as (0,0) on an empty board gives 2.
        /// </summary>
        public static int NumOccupiedNeighbors(BB5x5 occupiedOrBonus, Coordinate coord)
        {
            BB5x5 temp = new BB5x5(coord);
            int num = 0;
            if (((BB5x5.ShiftDown(occupiedOrBonus).bb | TOP_ROW) & temp.bb) != 0) { num++; }//is this position a singleton - down check first
            if (((BB5x5.ShiftUp(occupiedOrBonus).bb | BOTTOM_ROW) & temp.bb) != 0) { num++; }//is this position a singleton - up check
            if (((BB5x5.ShiftRight(occupiedOrBonus).bb | LEFT_SIDE) & temp.bb) != 0) { num++; }//is this position a singleton - right check  
            if (((BB5x5.ShiftLeft(occupiedOrBonus).bb | RIGHT_SIDE) & temp.bb) != 0) { num++; }//is this position a singleton - left check
        
            return num;
        }

        public static void printBitBoard(BB5x5 bb)
        {
            // Rows run from 4 down to 0, so the top row prints first.
            for (int i = 4; i >= 0; i--)
            {
                for (int j = 0; j < 5; j++)
                {
                    if (SquareOn(bb, j, i))
                    {
                        Console.Write("1");
                    }
                    else
                    {
                        Console.Write("0");
                    }
                }
                Console.WriteLine("");
            }
            Console.WriteLine("");
        }

        public static void printLine(BB5x5 bb, int line)
        {
            for (int j = 0; j < 5; j++)
            {
                if (SquareOn(bb, j, line))
                {
                    Console.Write("1");
                }
                else
                {
                    Console.Write("0");
                }
            }

        }

        /// <summary>
        /// Finds the lowest set bit by de Bruijn multiply-and-lookup: bd ^ (bd - 1) keeps that bit
        /// and all bits below it, and the top six bits of the product select the index64 entry. For
        /// a board the result lies in 0–24, so the 63 returned for zero cannot be mistaken for a
        /// square.
        /// </summary>
        public static int bitscan(uint bb)
        {
            ulong bd = bb;

            if (bd == 0)
            {
                return 63; //This is an error condition!
            }

            const ulong debruijn64 = 0x03f79d71b4cb0a89;
            return index64[((bd ^ (bd - 1)) * debruijn64) >> 58];
        }

        public static int bitscan(BB5x5 bb)
        {
            return bitscan(bb.bb);
        }


        public static int bitcount(BB5x5 bb)
        {
            return bitcount(bb.bb);
        }

        /// <summary>
        /// Counts bits in parallel, first per pair, then per nibble, then per byte, and the
        /// multiply by h01 sums all byte counts into the top byte; for example, 11 (binary 1011)
        /// gives 3.
        /// </summary>
        public static int bitcount(uint bb)
        {
            ulong bd = bb;

            bd -= (bd >> 1) & m1;             //put count of each 2 bits into those 2 bits
            bd = (bd & m2) + ((bd >> 2) & m2);      //put count of each 4 bits into those 4 bits 
            bd = (bd + (bd >> 4)) & m4;        //put count of each 8 bits into those 8 bits 
            return (int)((bd * h01) >> 56);  //returns left 8 bits of x + (x<<8) + (x<<16) + (x<<24) + ... 
        }




    }
}
