using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// with this you can use additional data for the instancing of the game.
    /// </summary>
    [Serializable]
    public class CXGAdditionalData : IAdditionalGameData
    {
        /// <summary>
        /// Seed passed along when the game is set up.
        /// </summary>
        public int RandomSeed { get; set; }
    }
}
