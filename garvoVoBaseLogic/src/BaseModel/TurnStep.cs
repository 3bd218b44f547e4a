using System;
using System.Collections.Generic;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// The messages recorded for one turn, in the order they were played.
    /// </summary>
    [Serializable]
    public class TurnStep
    {
        public TurnStep()
        {
            Actions = new List<garvoVoMessageBase>();
        }

        public List<garvoVoMessageBase> Actions { get; set; }
    }
}
