/*
 * Holds the state of the turn in progress: the current player, the action waiting to be completed,
 * the actions queued behind it, and the latest reply from the view. ReplyType selects which of the
 * typed reply fields carries that reply. ValueCopy writes all of this into an existing instance,
 * and Clear resets the turn state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.CXG.Model.Actions;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// Describes what we work on atm
    /// </summary>
    /// 
    [Serializable]
    public class ActiveRoundDescription
    {
        public Guid CurrentPlayerID { get; set; }

        public CXGActionBase ActionToComplete { get; set; }

        public List<CXGActionBase> EnqueuedActions { get; set; }

        #region Support for messages from the view
        public ReplyType ReplyType { get; set; }

        public Coordinate CoordinateReply { get; set; }

        public int[] IntegerArrayReply { get; set; }

        public int IntegerReply { get; set; }

        public int FlowerbedIndexReply { get; set; }

        public bool BooleanReply { get; set; }


        #endregion

        public ActiveRoundDescription()
        {
            // Starting with an empty list lets Clear and ValueCopy run on a new instance without a
            // null check.
            this.EnqueuedActions = new List<CXGActionBase>();
        }

        /// <summary>
        /// Copies into the given instance. The queue gets its own list that holds the same action
        /// objects, and the integer array is copied element by element, so later edits to either
        /// array stay separate.
        /// </summary>
        public void ValueCopy(ActiveRoundDescription descCopy)
        {
            descCopy.CurrentPlayerID = this.CurrentPlayerID;
            descCopy.ActionToComplete = this.ActionToComplete;
            descCopy.EnqueuedActions = new List<CXGActionBase>(this.EnqueuedActions);
            descCopy.ReplyType = this.ReplyType;
            descCopy.CoordinateReply = this.CoordinateReply;
            if(this.IntegerArrayReply != null)
            {
                descCopy.IntegerArrayReply = new int[this.IntegerArrayReply.Count()];
                for(int i = 0; i < this.IntegerArrayReply.Count(); ++i)
                {
                    descCopy.IntegerArrayReply[i] = IntegerArrayReply[i];
                }
            }
            
            descCopy.IntegerReply = this.IntegerReply;
            descCopy.FlowerbedIndexReply = this.FlowerbedIndexReply;
            descCopy.BooleanReply = this.BooleanReply;
        }

        /// <summary>
        /// Of the reply fields, only ReplyType is reset. The list is emptied in place, which leaves
        /// copies untouched because ValueCopy gave each copy its own list.
        /// </summary>
        public void Clear()
        {
            CurrentPlayerID = Guid.Empty;
            this.ActionToComplete = null;
            this.EnqueuedActions.Clear();
            ReplyType = ReplyType.None;
        }
    }
}
