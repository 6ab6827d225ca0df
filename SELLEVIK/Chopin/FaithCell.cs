/*
 * Drives a clickable cell that shows one faith's icon and level and reports taps and long presses
 * to its owner. Awake binds the child parts, routes the Button's click to OnClick and blanks the
 * cell. Setup blanks it again and then fills it from a FaithInfo. Select, ActiveEquip and
 * ActiveBlackImage toggle the frame, the badge and the black overlay independently of Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using EnumDefine = SELLEVIK.Chopin.EnumDefine;
using System;

namespace SELLEVIK.Chopin
{
    public class FaithCell : MonoBehaviour
    {
        private CpItemIcon faith_icon_;
        /// <summary>
        /// Both callbacks receive this cell's own GameObject, so a listener can tell which cell
        /// fired.
        /// </summary>
        public Action<GameObject> OnFaithCellClick;
        public Action<GameObject> OnFaithCellLongPress;

        private class Components : ITransformToClassBinder
        {
            public Transform faith_image;
            public Transform lv;
            public Text tx_lv;
            public Image frame;
            public Image lc_badge_var;
            public Image black_image;
        }
        private Components componets_;

        private FaithInfo faith_info_;

        private void Awake()
        {
            componets_ = new Components();
            componets_.Bind(transform);

            var btn = GetComponent<Button>();
            // Listeners added by script earlier are dropped first, so OnClick is attached only
            // once on this Button.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(this.OnClick);
            Clear();
        }

        public void Setup(FaithInfo faith_info)
        {
            Clear();

            // The info is stored even when it is null, so GetFaithInfo then returns null and the
            // cell stays blank.
            this.faith_info_ = faith_info;
            if (this.faith_info_ == null)
            {
                return;
            }

            // A FaithId of 0 is treated as an empty cell: the info is kept, but nothing is shown.
            if (this.faith_info_.FaithId != 0)
            {
                componets_.lv.gameObject.SetActive(true);
                componets_.faith_image.gameObject.SetActive(true);
                // The icon is created once per cell and reused on later Setup calls. SetParent
                // with false keeps its local layout values instead of its world position.
                if (faith_icon_ == null)
                {
                    faith_icon_ = CpItemIcon.Duplicate();
                    faith_icon_.RectTransform.SetParent(componets_.faith_image, false);
                }

                faith_icon_.SetItemImage(EnumDefine.ASSET_CATEGORY.FAITH, faith_info_.FaithId);

                componets_.tx_lv.text = faith_info.Level.ToString();
            }
        }

        /// <summary>
        /// computetのみの外部とのインターフェース
        /// </summary>
        /// <returns></returns>
        public FaithInfo GetFaithInfo()
        {
            return faith_info_;
        }

        public void ActiveBlackImage(bool active)
        {
            componets_.black_image.gameObject.SetActive(active);
        }

        public void Select(bool select)
        {
            componets_.frame.gameObject.SetActive(select);
        }

        public void ActiveEquip(bool equip)
        {
            componets_.lc_badge_var.gameObject.SetActive(equip);
        }

        public void OnClick()
        {
            OnFaithCellClick?.Invoke(gameObject);
        }
        public void OnLongPress(UnityEngine.Object ob)
        {
            // Forwards the cell's GameObject, not the object passed in.
            OnFaithCellLongPress?.Invoke(gameObject);
        }

        /// <summary>
        /// black_image is left as it is; only ActiveBlackImage changes it.
        /// </summary>
        public void Clear()
        {
            componets_.lv.gameObject.SetActive(false);
            componets_.faith_image.gameObject.SetActive(false);
            componets_.frame.gameObject.SetActive(false);
            componets_.lc_badge_var.gameObject.SetActive(false);
        }
    }
}
