/*
 * Builds the fixed game components: a dictionary of 36 pieces keyed 0 to 35, and a dictionary of
 * flowerbeds chosen from the ids 1 to 9. Each piece is a list of cell offsets plus flowerpot and
 * plant-cover counts. Each flowerbed carries four BB5x5 layouts built from 5x5 coordinates:
 * flowerpots and plant covers, on a light side and a dark side. CreateFlowerbeds first decides
 * which ids survive, either at random or as the lowest ones, then calls CreateFlowerbed once per
 * surviving id. The class holds no fields, so calls are independent and each one returns newly
 * constructed objects.
 */
using System.Collections.Generic;
using garvoVo.Logic.CXG.Model;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.CXG.Controller
{
    /// <summary>
    /// Both public methods build their results from literals in code, so changing a piece shape or
    /// a flowerbed layout means editing the tables below directly.
    /// </summary>
    public static class GameComponentsCreator
    {
        /// <summary>
        /// Creates all 36 playable pieces
        /// </summary>
        public static Dictionary<int, Piece> CreateAllPieces()
        {
            // Keys are written one by one with the indexer, so reusing a key would silently
            // replace the earlier piece instead of throwing, and the count would drop below 36.
            var allPieces = new Dictionary<int, Piece>();

            // Piece 0
            allPieces[0] = new Piece(new List<Coordinate> { new Coordinate(0, 0) }) { Flowerpots = 0, PlantCovers = 1 };

            // Piece 1
            allPieces[1] = new Piece(new List<Coordinate> { new Coordinate(0, 0) }) { Flowerpots = 0, PlantCovers = 1 };

            // Piece 2
            allPieces[2] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1) }) { Flowerpots = 1, PlantCovers = 0 };

            // Piece 3
            allPieces[3] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1) }) { Flowerpots = 1, PlantCovers = 0 };

            // Piece 4
            allPieces[4] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 5
            allPieces[5] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 6
            allPieces[6] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 7
            allPieces[7] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 8
            allPieces[8] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 9
            allPieces[9] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 10
            allPieces[10] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 11
            allPieces[11] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(0, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 12
            allPieces[12] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0), new Coordinate(1, 1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 13
            allPieces[13] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0), new Coordinate(1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 14
            allPieces[14] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0), new Coordinate(1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 15
            allPieces[15] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0), new Coordinate(-1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 16
            allPieces[16] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 0), new Coordinate(-1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 17
            allPieces[17] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 18
            allPieces[18] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 19
            allPieces[19] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(1, 0), new Coordinate(0, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 20
            allPieces[20] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(1, 0), new Coordinate(1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 21
            allPieces[21] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(0, -1), new Coordinate(1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 22
            allPieces[22] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, 1), new Coordinate(-1, 0), new Coordinate(-1, 1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 23
            allPieces[23] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, -1), new Coordinate(0, 1), new Coordinate(-1, 1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 24
            allPieces[24] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(-1, 0), new Coordinate(0, 1), new Coordinate(0, -1) }) { Flowerpots = 1, PlantCovers = 0 };

            // Piece 25
            allPieces[25] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, 1), new Coordinate(-1, 0), new Coordinate(-1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 26
            allPieces[26] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, -1), new Coordinate(0, 1), new Coordinate(-1, 0) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 27
            allPieces[27] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(0, 1), new Coordinate(0, -1), new Coordinate(1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 28
            allPieces[28] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, -1), new Coordinate(0, 1), new Coordinate(-1, 0), new Coordinate(-1, 1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 29
            allPieces[29] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(0, -1), new Coordinate(1, -1), new Coordinate(0, 1), new Coordinate(0, 2) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 30
            allPieces[30] = new Piece(new List<Coordinate> { new Coordinate(0, -1), new Coordinate(1, -1), new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(1, 1), new Coordinate(1, 2) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 31
            allPieces[31] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, 1), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(0, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 32
            allPieces[32] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(-1, 0), new Coordinate(0, 1), new Coordinate(-1, 1), new Coordinate(-1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 33
            allPieces[33] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(1, 1), new Coordinate(0, -1), new Coordinate(-1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 34
            allPieces[34] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, 1), new Coordinate(-1, 1), new Coordinate(-1, 0), new Coordinate(-1, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Piece 35
            allPieces[35] = new Piece(new List<Coordinate> { new Coordinate(0, 0), new Coordinate(0, 1), new Coordinate(0, 2), new Coordinate(1, 2), new Coordinate(1, 0), new Coordinate(0, -1) }) { Flowerpots = 0, PlantCovers = 0 };

            // Each Piece's ID is copied from its dictionary key after construction, because the
            // constructor only receives cells. This keeps ID and key equal, so a new piece needs
            // only a new key. Setting a property on a value does not modify the dictionary, so the
            // enumeration is allowed.
            foreach (var pair in allPieces)
            {
                pair.Value.ID = pair.Key;
            }

            // The caller owns the returned dictionary, and no reference to it is kept here.
            return allPieces;
        }
        /// <summary>
        /// Creates specified number of flowerbeds. If a CoreClrRandom is specified, it will pick random 
        /// flowerbeds between 1 and 9 until requested amount is taken. If that is not set, then flowerbeds 
        /// will be picked as no 1, 2, 3.. upto requested amount.
        /// </summary>
        public static Dictionary<int, Flowerbed> CreateFlowerbeds(int amount, CoreClrRandom random)
        {
            // The candidate ids start in ascending order, and both branches below only remove
            // entries, so the survivors stay ascending.
            var flowerbedIds = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            // The number of ids to discard. For example, amount 4 gives 5 removals. If amount is
            // above 9, the value is negative, neither loop runs, and all nine flowerbeds are
            // returned. If amount is negative, both branches end up calling RemoveAt with an index
            // that is out of range, and List throws.
            var removeCount = 9 - amount;

            // A non-null random selects a random subset, while null gives the deterministic
            // first-N selection described in the summary.
            if (random != null)
            {
                // Runs exactly removeCount times, and the list shrinks by one each time. For
                // amount 7, two ids are dropped and seven remain.
                for (var i = 0; i < removeCount; i++)
                {
                    // The bound passed to Next is the current count, not 9, so it follows the
                    // shrinking list. The chosen position is removed, and later items shift down
                    // one place.
                    flowerbedIds.RemoveAt(random.Next(flowerbedIds.Count));
                }
            }
            else
            {
                // Walks backwards from the last index down to index amount, so removing an entry
                // never shifts the indices still to be visited. For amount 3, indices 8 through 3
                // are removed, which leaves ids 1, 2 and 3.
                for (var i = flowerbedIds.Count - 1; i >= amount; i--)
                {
                    flowerbedIds.RemoveAt(i);
                }
            }
            // Keys are the flowerbed ids themselves, not positions 0..n-1, so a random selection
            // can give keys such as 2, 5 and 9.
            var outcome = new Dictionary<int, Flowerbed>();
            foreach (var item in flowerbedIds)
            {
                // Each surviving id gets its own freshly built Flowerbed, so the returned
                // flowerbeds share no layout objects.
                outcome[item] = CreateFlowerbed(item);
            }
            return outcome;
        }

        /// <summary>
        /// Sets the id and then fills the four layout properties from a hardcoded table for that
        /// id. Its only caller passes ids from 1 to 9. Any other id matches no case, and the
        /// flowerbed comes back with only Id set, while the layouts keep whatever the Flowerbed
        /// constructor gave them.
        /// </summary>
        private static Flowerbed CreateFlowerbed(int id)
        {
            var flowerbed = new Flowerbed();
            flowerbed.Id = id; //  id from 1 to 9

            // All coordinates in every case lie between 0 and 4 on both axes, which matches the
            // 5x5 layout type. The light side always has four flowerpot cells and two plant-cover
            // cells, while the dark-side counts differ from case to case.
            switch (flowerbed.Id)
            {
                case 1:
                    // Case 1, light side: four flowerpot cells, two of them adjacent in row 0 at
                    // (1,0) and (2,0).
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,0),
                        new Coordinate(2,0),
                        new Coordinate(0,4),
                        new Coordinate(3,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,2),
                        new Coordinate(4,1)
                    });
                    // Case 1, dark side: three flowerpot cells and three plant-cover cells. Cell
                    // (4,1) is a plant cover on the light side and a flowerpot here, so each
                    // side's layouts are independent of the other side.
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,1),
                        new Coordinate(4,1),
                        new Coordinate(2,4)
                    });
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,1),
                        new Coordinate(0,3),
                        new Coordinate(3,3)
                    });
                    break;
                // Case 2 repeats cell (4,4) as a flowerpot on both sides, and its dark side has
                // only two flowerpot cells, both in column 4.
                case 2:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,0),
                        new Coordinate(2,0),
                        new Coordinate(1,1),
                        new Coordinate(4,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,1),
                        new Coordinate(4,2)
                    });
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(4,2),
                        new Coordinate(4,4)
                    });
                    // Case 2, dark side: all three plant covers share the first coordinate 4, as
                    // do both dark flowerpots, so every special cell on this side has the same
                    // first coordinate.
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(4,0),
                        new Coordinate(4,1),
                        new Coordinate(4,3)
                    });
                    break;
                // Case 3 uses (2,0) as a plant cover on both the light and the dark side.
                case 3:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(4,0),
                        new Coordinate(4,1),
                        new Coordinate(0,4),
                        new Coordinate(3,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,0),
                        new Coordinate(1,2)
                    });
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(0,0),
                        new Coordinate(0,1),
                        new Coordinate(3,4)
                    });
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,0),
                        new Coordinate(3,2),
                        new Coordinate(1,3)
                    });
                    break;
                // Case 4, dark side: two flowerpot cells and three plant-cover cells, the same
                // counts as case 2 but at different positions.
                case 4:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,0),
                        new Coordinate(3,0),
                        new Coordinate(2,1),
                        new Coordinate(4,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,3),
                        new Coordinate(3,4)
                    });
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(0,0),
                        new Coordinate(0,3)
                    });
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(4,1),
                        new Coordinate(0,4),
                        new Coordinate(4,4)
                    });
                    break;
                // Case 5 has the most dark-side flowerpots (eight) and no dark-side plant covers.
                case 5:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(0,3),
                        new Coordinate(0,4),
                        new Coordinate(1,4),
                        new Coordinate(4,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,1),
                        new Coordinate(3,2)
                    });
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,0),
                        new Coordinate(3,0),
                        new Coordinate(1,1),
                        new Coordinate(0,3),
                        new Coordinate(4,3),
                        new Coordinate(0,4),
                        new Coordinate(3,4),
                        new Coordinate(4,4),

                    });
                    // The only layout built from the integer 0 rather than a coordinate list.
                    // Every other case passes at least one coordinate for this property.
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(0);
                    break;
                // Case 6, dark side: six flowerpot cells, three of them filling (2,4), (3,4) and
                // (4,4), plus a single plant cover.
                case 6:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,0),
                        new Coordinate(3,3),
                        new Coordinate(3,4),
                        new Coordinate(4,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(3,1),
                        new Coordinate(0,2)
                    });
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(0,0),
                        new Coordinate(2,0),
                        new Coordinate(4,1),
                        new Coordinate(2,4),
                        new Coordinate(3,4),
                        new Coordinate(4,4)
                    });
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,2)
                    });
                    break;
                // Case 7, light side: three of the four flowerpot cells share the first coordinate
                // 0, from (0,1) to (0,3).
                case 7:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(3,0),
                        new Coordinate(0,1),
                        new Coordinate(0,2),
                        new Coordinate(0,3)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(4,2),
                        new Coordinate(2,3)
                    });
                    // Case 7, dark side: seven flowerpot cells and one plant cover at (2,2), which
                    // is the centre of the 5x5 grid.
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(0,0),
                        new Coordinate(3,0),
                        new Coordinate(1,1),
                        new Coordinate(3,2),
                        new Coordinate(1,3),
                        new Coordinate(3,4),
                        new Coordinate(4,4)
                    });
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,2)
                    });
                    break;
                // Case 8, dark side: five flowerpot cells and two plant covers. Cell (2,0) is a
                // plant cover on the light side and a flowerpot on the dark side.
                case 8:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(3,0),
                        new Coordinate(0,1),
                        new Coordinate(0,4),
                        new Coordinate(4,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,0),
                        new Coordinate(3,3)
                    });
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(0,0),
                        new Coordinate(2,0),
                        new Coordinate(3,1),
                        new Coordinate(4,3),
                        new Coordinate(0,4)
                    });
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(1,2),
                        new Coordinate(2,3)
                    });
                    break;
                // Case 9 has the fewest dark-side flowerpots (one, at (3,3)) and the most
                // dark-side plant covers (four).
                case 9:
                    flowerbed.LightSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(4,0),
                        new Coordinate(4,2),
                        new Coordinate(0,3),
                        new Coordinate(0,4)
                    });
                    flowerbed.LightSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,1),
                        new Coordinate(4,3)
                    });
                    flowerbed.DarkSideBaseFlowerpotsBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(3,3)
                    });
                    // Cell (4,3) is a plant cover on both sides of flowerbed 9.
                    flowerbed.DarkSideBasePlantCoversBB = new BB5x5(new List<Coordinate>
                    {
                        new Coordinate(2,0),
                        new Coordinate(0,2),
                        new Coordinate(4,3),
                        new Coordinate(0,4)
                    });
                    break;
            }
            // Returns the populated flowerbed. An id outside 1 to 9 falls through the switch and
            // still reaches this line.
            return flowerbed;
        }
    }
}
