/*
 * Serializable container for a version string, extra game data and a list of Elo match results.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;

namespace garvoVo.BaseLogic.BaseModel
{
    [Serializable]
    public class NetworkGameInfos
    {
        public string Version { get; set; }
        public IAdditionalGameData AdditionalGameData { get; set; }
        public List<EloMatchResult> EloMatchResults { get; set; }
    }
}
