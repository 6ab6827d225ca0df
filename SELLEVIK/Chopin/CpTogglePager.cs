/*
 * A row of page-indicator toggles instantiated from a prefab under this RectTransform and spaced
 * evenly around its centre. Awake creates the list, so it must run before Setup. Setup grows or
 * shrinks the pool to the requested count, repositions every toggle and turns all of them off, and
 * ActiveToggle then switches one on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpTogglePager : MonoBehaviour
    {
        //=============================================
        // フィールド（プライベート）
        //=============================================

        [SerializeField]
        protected GameObject toggle_prefab_;

        protected RectTransform self_transform_;
        protected List<Toggle> list_toggles_;

        //=============================================
        // メソッド（パブリック）
        //=============================================

        public void Setup(int toggle_count, float padding = 30.0f)
        {
            // Surplus toggles are removed from the front of the list, while Unity's Destroy
            // removes the objects only at the end of the frame.
            while (list_toggles_.Count > toggle_count)
            {
                GameObject target = list_toggles_[0].gameObject;
                list_toggles_.RemoveAt(0);
                Destroy(target);
            }

            for (int i = list_toggles_.Count; i < toggle_count; i++)
            {
                GameObject target_object = Instantiate(toggle_prefab_);
                list_toggles_.Add(target_object.GetComponent<Toggle>());

                RectTransform target_transform = target_object.GetComponent<RectTransform>();
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position under the new parent.
                target_transform.SetParent(self_transform_, false);
            }

            Vector3 temp = Vector3.zero;

            // Centres the row. With 4 toggles and padding 30, x starts at 15 - 60 = -45, giving
            // -45, -15, 15, 45. With 3 toggles it starts at -30, giving -30, 0, 30.
            if (toggle_count % 2 == 0)
                temp.x = padding * 0.5f;

            temp.x -= padding * (toggle_count >> 1);

            foreach (Toggle obj in list_toggles_)
            {
                RectTransform rect = obj.gameObject.GetComponent<RectTransform>();
                rect.anchoredPosition = temp;
                temp.x += padding;
                obj.gameObject.SetActive(true);
                // Every toggle is left off, so the caller needs ActiveToggle to mark the current
                // page.
                obj.isOn = false;
            }
        }

        public void ActiveToggle(int index)
        {
            // The index must be between 0 and the count given to Setup minus 1; the other toggles
            // are not switched off here.
            list_toggles_[index].isOn = true;
        }

        public void OnTappedToggle(bool state)
        {
        }

        //=============================================
        // メソッド（プライベート）
        //=============================================

        void Awake()
        {
            self_transform_ = GetComponent<RectTransform>();
            list_toggles_ = new List<Toggle>();
        }
    }
}
