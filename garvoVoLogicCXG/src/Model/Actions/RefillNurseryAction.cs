using System;
using System.Collections.Generic;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class RefillNurseryAction : CXGActionBase
    {
        /// <summary>
        /// True when a cat was spent to refill.
        /// </summary>
        public bool Ramble { get; set; }

        /// <summary>
        /// The pieces taken from the garden path, in order, with the nursery slot each went to.
        /// </summary>
        public List<PieceCoordinateTuple> PlacedPieces { get; set; }

        public RefillNurseryAction()
        {
            Type = ActionType.RefillNursery;
        }
    }
}
