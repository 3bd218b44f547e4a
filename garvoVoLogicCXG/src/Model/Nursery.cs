/*
 * Keeps the nursery's 4x4 grid of piece ids, a queue of piece ids, and the gardener's position,
 * turn position and counter.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// encapsulates all stuff related to the nursery
    /// </summary>
    [Serializable]
    public class Nursery
    {
        public int[,] Pieces = new int[4, 4];

        public List<int> pieceQueue = new List<int>();

        public int GardnerPos { get; set; }

        public int GardnerTurnPos { get; set; }

        public int GardnerCounter { get; set; }

        public Nursery()
        {
          
        }

        public Nursery(Nursery other)
        {
            other.ValueCopy(this);
        }

        /// <summary>
        /// Copies the grid element by element into the target's existing array and gives the target
        /// its own queue list, so later changes to one nursery leave the other unchanged.
        /// </summary>
        public void ValueCopy(Nursery nurseryCopy)
        {
            for(int i = 0; i < 4; ++i)
            {
                for(int j = 0; j < 4; ++j)
                {
                    nurseryCopy.Pieces[i,j] = this.Pieces[i,j];
                }
            }
            nurseryCopy.GardnerPos = this.GardnerPos;
            nurseryCopy.GardnerTurnPos = this.GardnerTurnPos;
            nurseryCopy.GardnerCounter = this.GardnerCounter;
            nurseryCopy.pieceQueue = new List<int>(this.pieceQueue);
        }
    }
}
