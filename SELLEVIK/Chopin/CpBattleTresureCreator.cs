/*
 * Keeps a pool of treasure box instances under this object and shows them at given points. Reserve
 * grows the pool with inactive copies of the prefab. GenerateTresureBox activates the first
 * inactive box at a point, with a material chosen by rank, and Reset hides all boxes again.
 * OnDestroy destroys each renderer's material before dropping the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Rendering;


namespace SELLEVIK.Chopin
{
    public class CpBattleTresureCreator : MonoBehaviour
    {
        [SerializeField]
        private GameObject tresure_box_;
        private List<GameObject> tresure_list_ = new List<GameObject>(4);

        [SerializeField]
        private List<Material> material_list_ = new List<Material>(4);

        public void OnDestroy() {
            Renderer[] renderers = null;
            for (int i = 0; i < tresure_list_.Count; ++i) {
                if (tresure_list_[i] == null) {
                    continue;
                }
                renderers = tresure_list_[i].GetComponentsInChildren<Renderer>(true);
                if (renderers == null) {
                    continue;
                }
                for (int j = 0; j < renderers.Length; ++j) {
                    if (renderers[j] == null) {
                        continue;
                    }
                    if (renderers[j].material == null) {
                        continue;
                    }
                    // Renderer.material returns this renderer's own material instance (Unity
                    // clones it if it was shared); destroying it releases that instance along with
                    // the boxes.
                    Destroy(renderers[j].material);
                    renderers[j].material = null;
                }
            }
            tresure_list_.Clear();
            material_list_.Clear();
            tresure_box_ = null;
        }

        public void Reserve(int num)
        {
            // The pool only grows: a size at or below the current count does nothing, and 3 boxes
            // with num 5 adds 2.
            if (tresure_list_.Count >= num)
            {
                return;
            }
            int size = num - tresure_list_.Count;
            for (int i = 0; i < size; ++i)
            {
                var item = Instantiate(tresure_box_);
                if(item == null)
                {
                    continue;
                }
                item.SetActive(false);
                item.transform.parent = transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                tresure_list_.Add(item);
            }
        }

        /// <summary>
        /// Deactivating every box returns it to the pool that GenerateTresureBox draws from.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < tresure_list_.Count; ++i)
            {
                tresure_list_[i].transform.localPosition = Vector3.zero;
                tresure_list_[i].transform.localRotation = Quaternion.identity;
                tresure_list_[i].SetActive(false);
            }
        }

        public void GenerateTresureBox(Transform point, int rank)
        {

            if (point == null)
            {
                return;
            }

            // Inactive boxes are free; when every box is active, nothing is shown.
            var target = tresure_list_.Find(x => x.activeSelf == false);
            if (target == null)
            {
                return;
            }
            // The material goes on the "TrasureBox 1" child if present, otherwise on the whole
            // box.
            var trasure_tmp = target.transform.Find("TrasureBox 1");
            if (trasure_tmp == null)
            {
                trasure_tmp = target.transform;
            }
            ChangeMaterial(trasure_tmp.gameObject, rank);

            target.transform.position = point.position;
            target.transform.rotation = point.rotation;
            target.SetActive(true);
            return;
        }

        private void ChangeMaterial(GameObject target, int rank)
        {
            // Rank 1 uses the first material. A rank outside 1..count leaves the materials as they
            // were, which can be those from an earlier use of the pooled box.
            int index = rank - 1;
            if (index < 0 || index >= material_list_.Count)
            {
                return;
            }

            var change = material_list_[index];
            var mr = target.GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < mr.Length; ++i)
            {
                mr[i].material = change;
            }
        }

    }

}
