/*
 * Serializable action with one DidRamble flag; the constructor sets its ActionType.
 */
using System;

namespace garvoVo.Logic.CXG.Model.Actions
{
    [Serializable]
    public class RambleAction : CXGActionBase
    {
        public bool DidRamble { get; set; }

        public RambleAction()
        {
            Type = ActionType.Ramble;
        }
    }
}
