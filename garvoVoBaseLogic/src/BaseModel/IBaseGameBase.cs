using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// The game state as the shared layer sees it, without the game's own player type.
    /// </summary>
    public interface IBaseGameBase
    {
        Guid Id { get; set; }
        Guid TIdPre { get; set; }
        Guid TIdPost { get; set; }
        MetaGameInfos MetaGameInfos { get; set; }
        NetworkGameInfos NetworkGameInfos { get; set; }
        List<TurnStep> TurnSteps { get; set; }
        Guid CurrentPlayer { get; set; }
        Guid PlayerOneID { get; set; }
        Guid PlayerTwoID { get; set; }
        List<Guid> PlayerGuidsSorted { get; set; }
        void StripGameForSending();
        List<TurnStep> GetAllTurnSteps();
        Dictionary<Guid, IBasePlayerBase> BasePlayersDict();
    }
}
