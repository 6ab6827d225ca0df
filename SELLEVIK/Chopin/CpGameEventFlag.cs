using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// The user's game event flags: one bit a flag id, held in 32-bit containers
    /// (container id = flag id / 32), as CpPostFormat_GameEventFlag posts them ("i", "v").
    /// </summary>
    public class CpGameEventFlag : CpSaveData
    {
        private const int kBitsPerContainer = 32;

        [NonSerialized]
        private Dictionary<int, uint> containers_ = new Dictionary<int, uint>();

        /// <summary>Container ids changed since the last ClearDirty.</summary>
        public List<int> DirtyList { get; private set; }

        public CpGameEventFlag()
        {
            DirtyList = new List<int>();
        }

        /// <summary>Reads "list": [{"i": container id, "v": value}, ...].</summary>
        public override void ImportFromJSON(Dictionary<string, object> json_dic)
        {
            containers_.Clear();
            DirtyList.Clear();
            object list;
            if (json_dic == null || !json_dic.TryGetValue("list", out list) || !(list is List<object>))
            {
                return;
            }
            foreach (var item in (List<object>)list)
            {
                var data = (Dictionary<string, object>)item;
                containers_[Convert.ToInt32(data["i"])] = Convert.ToUInt32(data["v"]);
            }
        }

        public bool GetFlag(int event_flag_id)
        {
            uint value;
            containers_.TryGetValue(event_flag_id / kBitsPerContainer, out value);
            return (value & (1u << (event_flag_id % kBitsPerContainer))) != 0;
        }

        public void SetFlag(int event_flag_id, bool state)
        {
            var container_id = event_flag_id / kBitsPerContainer;
            var bit = 1u << (event_flag_id % kBitsPerContainer);
            var value = GetRealValue(container_id);
            containers_[container_id] = state ? value | bit : value & ~bit;
            if (!DirtyList.Contains(container_id))
            {
                DirtyList.Add(container_id);
            }
            ToDirty();
        }

        /// <summary>The whole 32-bit value of a container.</summary>
        public uint GetRealValue(int container_id)
        {
            uint value;
            containers_.TryGetValue(container_id, out value);
            return value;
        }

        public override void ClearDirty()
        {
            base.ClearDirty();
            DirtyList.Clear();
        }
    }
}
