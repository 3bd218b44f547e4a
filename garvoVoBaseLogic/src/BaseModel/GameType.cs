/*
 * Serializable enum naming the kind of game a match is.
 */
using System;

namespace garvoVo.BaseLogic.BaseModel
{
    [Serializable]
    public enum GameType
    {
        Local,
        Online,
        Single,
        TEST
    }
}
