using System;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// with this you can use additional data for the instancing of the game.
    /// </summary>
    [Serializable]
    public class CXGAdditionalData : CustomGameDescription, IAdditionalGameData
    {
        /// <summary>
        /// Seed passed along when the game is set up.
        /// </summary>
        public int RandomSeed { get; set; }
    }
}
