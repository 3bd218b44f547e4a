/*
 * Contract for a player: a Guid id, a name and an AI flag.
 */
using System;

namespace garvoVo.BaseLogic.BaseModel
{
    public interface IBasePlayerBase
    {
        Guid Id { get; set; }
        string Name { get; set; }
        bool IsAI { get; set; }
    }
}
