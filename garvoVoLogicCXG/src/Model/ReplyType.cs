/*
 * Names the shapes a player's reply can take, with None meaning no value.
 */
using System;

namespace garvoVo.Logic.CXG.Model
{
    [Serializable]
    public enum ReplyType
    {
        Coordinate,
        Integer,
        IntegerArray,
        None,
        Boolean,
    }
}
