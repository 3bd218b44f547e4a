/*
 * Serializable enum with three timeout modes for custom games.
 */
using System;

namespace garvoVo.BaseLogic.MatchMaking
{
    [Serializable]
    public enum CustomGameTimeoutMode
    {
        Disabled,
        CanBeIgnored,
        OneFinished
    }
}
