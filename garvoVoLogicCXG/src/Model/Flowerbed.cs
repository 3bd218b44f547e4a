/*
 * Holds one flowerbed's state as 5x5 bitboards: occupied squares, placed cats and flowerpots, and
 * the base flowerpot and plant-cover positions for each side. It also keeps placement counters and
 * the list of placed piece tuples, and ValueCopy copies all of it into another instance.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.CXG.Model
{
    [Serializable]
    public class Flowerbed
    {
        public int Id { get; set; }

        public bool Darkside { get; set; }

        public BB5x5 OccupiedBB { get; set; }

        //Note these below give what was in the dealt bank at setup, while actual track position is driven off placed
        public BB5x5 DarkSideBaseFlowerpotsBB { get; set; }
        public BB5x5 DarkSideBasePlantCoversBB { get; set; }

        public BB5x5 LightSideBaseFlowerpotsBB { get; set; }
        public BB5x5 LightSideBasePlantCoversBB { get; set; }

        public BB5x5 PlacedCatsBB { get; set; }
        public BB5x5 PlacedFlowerpotsBB { get; set; }

        public int PlacedFlowerpotsCount { get; set; }
        public int PlacedPlantCoversCount { get; set; }
        

        /// <summary>
        /// Initialised inline, so a bed built by the parameterless constructor starts with an empty
        /// list.
        /// </summary>
        public List<PieceCoordinateTuple> PieceTuples = new List<PieceCoordinateTuple>();

        public Flowerbed()
        {
        }

        public Flowerbed(Flowerbed other)
        {
            other.ValueCopy(this);
        }

        /// <summary>
        /// The bitboard properties are assigned directly, so source and copy share the same BB5x5
        /// objects. Change a bed by assigning a new board, as the BB5x5 operators produce, rather
        /// than by setting bb on a shared one. The tuple list itself is new.
        /// </summary>
        public void ValueCopy(Flowerbed bedCopy)
        {
            bedCopy.Id = this.Id;
            bedCopy.Darkside = this.Darkside;
            bedCopy.OccupiedBB = this.OccupiedBB;
            bedCopy.PieceTuples = new List<PieceCoordinateTuple>(this.PieceTuples);
            bedCopy.DarkSideBaseFlowerpotsBB = this.DarkSideBaseFlowerpotsBB;
            bedCopy.DarkSideBasePlantCoversBB = this.DarkSideBasePlantCoversBB;
            bedCopy.LightSideBaseFlowerpotsBB = this.LightSideBaseFlowerpotsBB;
            bedCopy.LightSideBasePlantCoversBB = this.LightSideBasePlantCoversBB;
            bedCopy.PlacedCatsBB = this.PlacedCatsBB;
            bedCopy.PlacedFlowerpotsBB = this.PlacedFlowerpotsBB;
            bedCopy.PlacedFlowerpotsCount = this.PlacedFlowerpotsCount;
            bedCopy.PlacedPlantCoversCount = this.PlacedPlantCoversCount;
        }
    }
}
