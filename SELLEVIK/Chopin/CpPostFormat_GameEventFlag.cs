/*
 * Holds event flag values, one entry per container id, in a list that FlagInfoList exposes
 * directly. UpdateFlagState adds an entry for an unseen id or overwrites the value of the existing
 * one.
 */
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    public class CpPostFormat_GameEventFlag
    {
        public class EventFlagInfo
        {
            [CpSerializeField(10, "i")]
            public int container_id_;
            [CpSerializeField(20, "v")]
            public uint value_;

            public EventFlagInfo()
            {
            }

            /// <summary>
            /// The parameterless constructor above is kept alongside this one, and the two fields
            /// carry CpSerializeField attributes for serialization.
            /// </summary>
            public EventFlagInfo(int id, uint value)
            {
                container_id_ = id;
                value_ = value;
            }
        }

        //---------------------------------------------
        // メンバ
        //---------------------------------------------

        private List<EventFlagInfo> flag_info_;

        //---------------------------------------------
        // メソッド実装
        //---------------------------------------------

        public CpPostFormat_GameEventFlag()
        {
            flag_info_ = new List<EventFlagInfo>();
        }

        public void UpdateFlagState(int id, uint value)
        {
            // Where is lazy, so Count and First each run the filter again over the list.
            var result = flag_info_.Where(x => x.container_id_ == id);
            switch (result.Count())
            {
                case 0:
                    flag_info_.Add(new EventFlagInfo(id, value));
                    break;
                case 1:
                    result.First().value_ = value;
                    break;
                // With more than one match nothing is changed. This method adds only when no match
                // exists, so duplicates can only come in through the list returned by
                // FlagInfoList.
                default:
                    break;
            }
        }

        // プロパティ
        public List<EventFlagInfo> FlagInfoList { get { return flag_info_; } }
    }
}
