/*
 * Plays field UI animations on request from the network. AddCommand unpacks a numeric command code
 * and calls the handler registered for it in action_list_, ignoring codes that have no handler.
 * Each handler fires the "open" trigger on one animator of the scene's CpFieldInfoItem.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_UIRequest : CpBattleCommandContainer.CommandBase
    {
        /// <summary>
        /// Codes sent in command_: ScoreStart is 1, and ScoreEnd follows as 2.
        /// </summary>
        public enum Event
        {
            ScoreStart = 1,
            ScoreEnd,
        }

        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        public class SendData
        {
            public int command_ = 0;
        }

        CpFieldInfoItem field_info_item_ = null;

        /// <summary>
        /// Maps event codes to handlers and is filled in the constructor. A code of 2 runs
        /// ScoreEnd, while 0 or 3 finds no entry and does nothing.
        /// </summary>
        Dictionary<int, Action> action_list_ = new Dictionary<int, Action>();

        public CpBattleCommand_UIRequest(CpBattleLuaSystem system)
            : base(system)
        {
            action_list_.Add((int)Event.ScoreStart, ScoreStart);
            action_list_.Add((int)Event.ScoreEnd, ScoreEnd);
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            if (!action_list_.ContainsKey(data.command_))
            {
                return;
            }
            action_list_[data.command_].Invoke();
        }

        private void ScoreStart()
        {
            CpFieldInfoItem info_item = GetFieldInfoItem();
            if (info_item == null)
            {
                return;
            }
            if (info_item.EventStartAnimator == null)
            {
                return;
            }
            // A missing info item or animator makes the request a no-op rather than an error.
            info_item.EventStartAnimator.SetTrigger("open");
        }

        private void ScoreEnd()
        {
            CpFieldInfoItem info_item = GetFieldInfoItem();
            if (info_item == null)
            {
                return;
            }
            if (info_item.EventEndAnimator == null)
            {
                return;
            }
            info_item.EventEndAnimator.SetTrigger("open");
        }

        /// <summary>
        /// Caches the field info item after the first successful search. While none exists, the
        /// search runs again on each call, because a null result is never treated as cached.
        /// </summary>
        private CpFieldInfoItem GetFieldInfoItem()
        {
            if (field_info_item_ != null)
            {
                return field_info_item_;
            }
            field_info_item_ = UnityEngine.Object.FindObjectOfType<CpFieldInfoItem>();
            return field_info_item_;
        }
    }
}
