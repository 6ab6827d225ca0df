/*
 * Shows one limit-break item icon with a count, a selection frame, and forwards taps to an owner.
 * Setup binds the child components and obtains the icon once, then reuses both on later calls.
 * Select shows or hides the frame. A tap on the icon raises OnClickCallback with the cell's
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using EnumDefine = SELLEVIK.Chopin.EnumDefine;

namespace SELLEVIK.Chopin
{
    public class FaithLimitBreakItemCell : MonoBehaviour
    {
        private class Components : ITransformToClassBinder
        {
            public Transform itemicon;
            public Image frame;
        }
        private Components components_;
        private CpItemIcon itemicon_;
        private int item_id_;
        private bool is_selected_;
        /// <summary>
        /// Listeners get this cell's GameObject rather than the item id, and can read the id
        /// through GetItemId.
        /// </summary>
        public Action<GameObject> OnClickCallback;

        /// <summary>
        /// Binding on first Setup means Select called earlier only records the state.
        /// </summary>
        public void Setup(int item_id, long count)
        {
            if (components_ == null)
            {
                components_ = new Components();
                components_.Bind(transform);
            }

            item_id_ = item_id;

            if (itemicon_ == null)
            {
                // The icon is kept after the first call, so later Setup calls reuse it.
                itemicon_ = CpItemIcon.Duplicate();
            }

            itemicon_.SetItemImage(EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK, item_id_);
            itemicon_.SetFreeText(count.ToString());
            // The icon is reparented on each call; passing false keeps its local layout.
            itemicon_.RectTransform.SetParent(components_.itemicon, false);

            itemicon_.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP, OnClick);
            // Each Setup starts deselected.
            Select(false);
        }

        public void Select(bool select)
        {
            is_selected_ = select;
            if (components_ != null)
            {
                components_.frame.gameObject.SetActive(is_selected_);
            }
        }


        public void OnClick(object ob)
        {
            // The icon's argument is ignored, and nothing happens when no callback is assigned.
            OnClickCallback?.Invoke(gameObject);
        }

        public int GetItemId()
        {
            return item_id_;
        }
    }
}
