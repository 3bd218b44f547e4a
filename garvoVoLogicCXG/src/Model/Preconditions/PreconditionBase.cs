using System;

namespace garvoVo.Logic.CXG.Model.Preconditions
{
    /// <summary>
    /// A condition an action needs. A failed one throws unless Unblocked, which only skips the
    /// action.
    /// </summary>
    [Serializable]
    public abstract class PreconditionBase
    {
        public PreconditionType Type { get; set; }

        public bool Unblocked { get; set; }
    }
}
