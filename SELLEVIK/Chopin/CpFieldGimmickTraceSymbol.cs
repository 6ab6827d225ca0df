/*
 * Pooled trace symbol gimmick. Initialize places it, adds a trigger BoxCollider and stores the
 * callback. When the local player's CpFieldAIBase (IsMine) enters, it reports type 2 with its
 * Index. Unlike the treasure box it stays active and never sets open_, so it reports again on each
 * entry. Leaving the trigger clears Use, which makes it available to the factory again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpFieldGimmickTraceSymbol : MonoBehaviour, ICpFieldGimmick
    {
        public Transform Transform { get { return transform; } }

        public int SpawnPoint { get; set; }

        public int Index { get; set; }

        public int Type { get; set; }

        public bool Use { get; set; }

        public int Rarity { get; set; }

        public int OpenTimeing { get; set; }

        public object Data { get; set; }

        private System.Action<int, int, ICpFieldGimmick> callback_;

        private bool open_;

        /// <summary>
        /// Data must be a KeyValuePair&lt;int, string&gt;, and only its key is kept; the callback
        /// argument is stored and fired by the hit callback below.
        /// </summary>
        public void Initialize(int sp_spawn_id, object data, int open_timeing, int spawn_point, Vector3 pos, Quaternion rot, System.Action<int, int, ICpFieldGimmick> callback)
        {
            open_ = false;
            Use = false;
            // An unboxing cast: data that is null or of another type throws instead of converting.
            KeyValuePair<int, string> sp = (KeyValuePair<int, string>)data;
            Data = sp.Key;
            var col = this.gameObject.AddComponent<BoxCollider>();
            col.isTrigger = true;
            gameObject.SetActive(true);
            transform.position = pos;
            transform.rotation = rot;
            SpawnPoint = spawn_point;
            Index = sp_spawn_id;
            OpenTimeing = open_timeing;
            callback_ = callback;
        }

        public void Exec()
        {
        }

        /// <summary>
        /// Initialize here does not call this, unlike the treasure box.
        /// </summary>
        public void Action()
        {
            open_ = false;
            Use = true;
        }

        public void Deleate()
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            if (open_)
            {
                return;
            }
            var p = other.GetComponent<CpFieldAIBase>();
            if (p == null)
            {
                return;
            }
            // Only the locally owned character triggers the callback.
            if (p.IsMine)
            {
                if (callback_ != null)
                {
                    callback_(2, this.Index, this);
                }
            }
        }

        private void OnTriggerStay(Collider other)
        {
        }

        private void OnTriggerExit(Collider other)
        {
            Use = false;
        }
    }
}
