using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// A seat: two bed slots (-1 marks an empty slot), and two scorer tracks of three cubes each,
    /// flowerpots (0 to 16) and plant covers (0 to 8).
    /// </summary>
    [Serializable]
    public class Player : IBasePlayerBase
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        public int[] FlowerbedsIds { get; set; }

        public int[] FlowerpotsScorers { get; set; }

        public int[] PlantCoversScorers { get; set; }

        public int Cats { get; set; }

        public int Beehives { get; set; }

        public float Score { get; set; }

        public bool IsAI { get; set; }

        public bool DroppedOut { get; set; }

        public Statistics Stats { get; set; }

        public Player()
        {
            FlowerbedsIds = new int[2];
            FlowerpotsScorers = new int[3];
            PlantCoversScorers = new int[3];
        }

        public Player(Player other)
        {
            other.ValueCopy(this);
        }

        public void ValueCopy(Player playerCopy)
        {
            playerCopy.Id = this.Id;
            playerCopy.Name = this.Name;
            playerCopy.ImageUrl = this.ImageUrl;
            playerCopy.FlowerbedsIds = (int[])this.FlowerbedsIds.Clone();
            playerCopy.FlowerpotsScorers = (int[])this.FlowerpotsScorers.Clone();
            playerCopy.PlantCoversScorers = (int[])this.PlantCoversScorers.Clone();
            playerCopy.Cats = this.Cats;
            playerCopy.Beehives = this.Beehives;
            playerCopy.Score = this.Score;
            playerCopy.IsAI = this.IsAI;
            playerCopy.DroppedOut = this.DroppedOut;
            playerCopy.Stats = this.Stats == null ? null : new Statistics(this.Stats);
        }

        public bool HasFlowerbed()
        {
            return FlowerbedsIds[0] != -1 || FlowerbedsIds[1] != -1;
        }

        /// <summary>
        /// True when all three cubes of the track are at its top (16 for flowerpots, 8 for plant
        /// covers).
        /// </summary>
        public bool allScorersMaxed(bool flowerpot)
        {
            var track = flowerpot ? FlowerpotsScorers : PlantCoversScorers;
            var top = flowerpot ? 16 : 8;
            foreach (var level in track)
            {
                if (level < top)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The tracks a cube can be retracted on (true = flowerpots, false = plant covers): a
        /// flowerpot cube must stand at 2 or more, a plant cover cube at 1 or more.
        /// </summary>
        public List<bool> ListOfAllowedScoreTracksToRetract()
        {
            var list = new List<bool>();
            if (FlowerpotsScorers[0] > 1 || FlowerpotsScorers[1] > 1 || FlowerpotsScorers[2] > 1)
            {
                list.Add(true);
            }
            if (PlantCoversScorers[0] > 0 || PlantCoversScorers[1] > 0 || PlantCoversScorers[2] > 0)
            {
                list.Add(false);
            }
            return list;
        }

        /// <summary>
        /// Final points, also stored in Score: a flowerpot cube counts its level (20 at the top of
        /// 16), a plant cover cube twice its level (20 at the top of 8), and each beehive 1.1 (a
        /// point, plus a tenth that ranks more beehives first on equal totals). A dropped-out
        /// player ranks last with -1, as the game-over screen ranks them.
        /// </summary>
        public float ScorePlayer()
        {
            float points = Beehives * 1.1f;
            for (int i = 0; i < 3; i++)
            {
                points += FlowerpotsScorers[i] == 16 ? 20 : FlowerpotsScorers[i];
                points += PlantCoversScorers[i] == 8 ? 20 : 2 * PlantCoversScorers[i];
            }
            Score = points;
            return DroppedOut ? -1 : points;
        }
    }
}
