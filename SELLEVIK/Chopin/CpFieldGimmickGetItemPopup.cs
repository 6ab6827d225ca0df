/*
 * Popup shown when a field treasure box is picked up. SetUp(int, int) runs first, when the box is
 * hit: it picks either the thumbnail image (open timing 2) or the item icon and loads the box
 * sprite for the rarity. SetUp(SpawnReward) runs later with the reward and fills the icon. It also
 * resets the stored timing to 0 unless the reward is itself a treasure category. ShowOpenEffect
 * reads that stored timing, so it must be called after both SetUp calls. OnClick turns on the
 * close effect and raises OnClickButton.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpFieldGimmickGetItemPopup : CpApplicationPopupUIBase
    {
        private CpItemIcon item_icon_;

        [SerializeField]
        private Image image_item_thumbnail_;

        [SerializeField]
        private Animator effect_item_get_;

        [SerializeField]
        private Animator effect_open_;

        [SerializeField]
        private Animator effect_close_;

        private CpMakeItemThumbnailURI make_thumbnail_uri_;

        public System.Action OnClickButton;

        private int open_timeing_;

        /// <summary>
        /// Depth-first search of all descendants. Each child named "ItemIcon" overwrites the field,
        /// so the last one visited wins.
        /// </summary>
        private void Traverse(Transform t)
        {
            foreach (Transform c in t)
            {
                switch (c.name)
                {
                    case "ItemIcon":
                        item_icon_ = c.GetComponent<CpItemIcon>();
                        break;
                }
                Traverse(c);
            }
        }

        private void Awake()
        {
            // Only searches when the icon was not already set.
            if (item_icon_ == null)
            {
                Traverse(transform);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void SetUp(CpPhotonServerRequest.SpawnReward data)
        {
            // Hides the close effect that a previous OnClick left on.
            effect_close_.gameObject.SetActive(false);
            if (make_thumbnail_uri_ == null)
            {
                make_thumbnail_uri_ = FindObjectOfType<CpMakeItemThumbnailURI>();
            }
            if (data != null)
            {
                // Relies on Awake having found an ItemIcon child; the category and item values
                // from the reward choose the icon path.
                item_icon_.SetItemImage((EnumDefine.ASSET_CATEGORY)data.acid, CpItemIcon.GetItemImagePath((EnumDefine.ASSET_CATEGORY)data.acid, data.aid), null);
                if (data.acid != (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF)
                {
                    // With the timing reset to 0, ShowOpenEffect will show the open effect for any
                    // non-treasure reward, even if the box was set up with timing 2.
                    open_timeing_ = 0;
                }
            }
        }

        public void SetUp(int rarity, int open_timeing)
        {
            if (make_thumbnail_uri_ == null)
            {
                make_thumbnail_uri_ = FindObjectOfType<CpMakeItemThumbnailURI>();
            }
            // For example, timing 2 shows the thumbnail and hides the icon; 0 or 1 shows the icon
            // and hides the thumbnail.
            image_item_thumbnail_.gameObject.SetActive(open_timeing == 2);
            item_icon_.gameObject.SetActive(!(open_timeing == 2));
            effect_open_.gameObject.SetActive(false);
            // The loaded sprites reach the thumbnail image through OnSpriteLoadSuccess.
            LoadSprite(CpItemIcon.GetItemImagePath(EnumDefine.ASSET_CATEGORY.TREASURE_DEF, rarity), OnSpriteLoadSuccess);
            open_timeing_ = open_timeing;
        }

        public void OnClick()
        {
            effect_close_.gameObject.SetActive(true);
            if (OnClickButton != null)
            {
                OnClickButton();
            }
        }

        public void ShowOpenEffect()
        {
            if (open_timeing_ != 2)
            {
                effect_open_.gameObject.SetActive(true);
            }
        }

        public void ShowEffect()
        {
            effect_item_get_.gameObject.SetActive(true);
        }

        public void HideEffect()
        {
            effect_item_get_.gameObject.SetActive(false);
        }

        public void OnSpriteLoadSuccess(Sprite[] sprite_list)
        {
            // A null or empty list leaves the previous thumbnail sprite in place.
            if (sprite_list == null)
            {
                return;
            }
            if (sprite_list.Length > 0)
            {
                image_item_thumbnail_.sprite = sprite_list[0];
            }
        }
    }
}
