/*
 * Pooled treasure box gimmick. Initialize unpacks the dictionary built by the manager's SendData,
 * places the box, adds a trigger collider, marks it in use through Action and gives every child
 * mesh the texture for its rarity. The first entry by the local player's character hides the box,
 * reports type 1 with its Index and sets open_ and clears Use. It therefore fires once until
 * Initialize runs again from the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpFieldGimmickTresureBox : MonoBehaviour, ICpFieldGimmick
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

        public void Initialize(int sp_spawn_id, object data, int open_timeing, int spawn_point, Vector3 pos, Quaternion rot, System.Action<int, int, ICpFieldGimmick> callback)
        {
            var dic = data as Dictionary<string, object>;
            // data must be a boxed int; any other type throws here.
            int ra = (int)dic["data"];
            var textures = dic["textures"] as Texture[];
            callback_ = callback;
            open_ = false;
            Use = false;
            var col = this.gameObject.AddComponent<BoxCollider>();
            col.isTrigger = true;
            Action();
            gameObject.SetActive(true);
            transform.position = pos;
            transform.rotation = rot;
            SpawnPoint = spawn_point;
            Index = sp_spawn_id;
            // Rarity is stored one lower than the raw value, but the texture index uses the raw
            // value. For example, data 2 gives Rarity 1 and textures[2].
            Rarity = ra - 1;
            OpenTimeing = open_timeing;
            // true includes renderers on inactive children.
            var renderers = GetComponentsInChildren<MeshRenderer>(true);
            for (int cnt = 0; cnt < renderers.Length; ++cnt)
            {
                // A value outside the array leaves the prefab's texture. For example, with 3
                // textures, 3 is skipped. Assigning through .material gives each renderer its own
                // material instance.
                if (ra >= 0 && ra < textures.Length)
                {
                    renderers[cnt].material.mainTexture = textures[ra];
                }
            }
        }

        public void Exec()
        {
        }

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
            if (p.IsMine)
            {
                // The box is hidden before the manager's handler runs, and open_ then blocks
                // repeat triggers.
                gameObject.SetActive(false);
                if (callback_ != null)
                {
                    callback_(1, this.Index, this);
                }
                open_ = true;
                Use = false;
            }
        }

        private void OnTriggerStay(Collider other)
        {
        }

        private void OnTriggerExit(Collider other)
        {
        }
    }
}
