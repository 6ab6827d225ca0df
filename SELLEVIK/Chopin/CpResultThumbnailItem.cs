/*
 * Drives one reward thumbnail on a result screen. On Awake it walks the child hierarchy once to
 * find its parts by GameObject name, then hides the new badge, the open-effect animator and the
 * stamp counter. Callers then fill the thumbnail through the setters, most of which forward to the
 * CpItemIcon found under the name ItemIcon. StartTreasureBoxAnimation fires the animator's Open
 * trigger and raises is_animation_. Update polls that flag each frame; once the base layer reaches
 * its End state, it clears the flag and runs the stored callback once. Setters for optional parts
 * return early when that part was not found.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpResultThumbnailItem : SELLEVIK.Chopin.Graphic.ICpUIBase
    {
        private CpItemIcon item_icon_;
        private Image new_icon_;
        private Image box_image_var;
        private Animator treasure_box_animation_;
        private Text stamp_num_text_;
        private Image clear_stamp_img_;

        /// <summary>
        /// Set by StartTreasureBoxAnimation and run by Update when the End state is reached; a new
        /// start replaces any callback still waiting.
        /// </summary>
        private Action end_animation_callback_;
        /// <summary>
        /// True only between StartTreasureBoxAnimation and the frame in which Update sees the End
        /// state. Because it is only raised after the animator was found and triggered,
        /// IsEndAnimation is never polled before then.
        /// </summary>
        private bool is_animation_;

        private void Awake()
        {
            // These fields are filled only by the name search, so the search runs while the icon
            // is still unset. A part whose name is absent stays null, and its setter then does
            // nothing.
            if (item_icon_ == null) { Traverse(transform); }

            if (new_icon_ != null) { new_icon_.gameObject.SetActive(false); }
            if (treasure_box_animation_ != null) { treasure_box_animation_.gameObject.SetActive(false); }
            // The stamp text's parent is hidden rather than the text itself, so the whole counter
            // frame stays out of view until SetStampNum receives a positive number.
            if (stamp_num_text_ != null) { stamp_num_text_.transform.parent.gameObject.SetActive(false); }
        }

        private void Update()
        {
            if (is_animation_)
            {
                // アニメーションが終了したかどうか.
                if (IsEndAnimation())
                {
                    // The flag is cleared before the callback runs. A callback that starts a new
                    // animation therefore raises the flag again, instead of having it wiped
                    // afterwards.
                    is_animation_ = false;

                    if (end_animation_callback_ != null)
                    {
                        // アニメーション終了、コールバック呼び出し.
                        end_animation_callback_();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search over all descendants, checking each child's name before descending
        /// into it. When two descendants share a name, the one visited last overwrites the field.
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
                    case "item_new_icon":
                        new_icon_ = c.GetComponent<Image>();
                        break;
                    case "box_image_var":
                        box_image_var = c.GetComponent<Image>();
                        break;
                    case "effect_open":
                        treasure_box_animation_ = c.GetComponent<Animator>();
                        break;
                    case "no_text":
                        stamp_num_text_ = c.GetComponent<Text>();
                        break;
                    case "clear_stamp_img":
                        clear_stamp_img_ = c.GetComponent<Image>();
                        break;
                }

                Traverse(c);
            }
        }

        /// <summary>
        /// 宝箱開封のアニメーション完了したかどうかのチェック.
        /// </summary>
        public bool IsEndAnimation()
        {
            // Compares the layer-0 state's full path hash with the hash of Base Layer.End. The
            // controller must have a state named End on its base layer, or this never returns true
            // and the end callback never runs.
            if (treasure_box_animation_.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.End"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// アセットカテゴリとアセットIDからアイテムイメージをセットします
        /// </summary>
        public void SetItemImage(EnumDefine.ASSET_CATEGORY asset_category, int asset_id, Action load_complete_callback = null)
        {
            item_icon_.SetItemImage(asset_category, asset_id, load_complete_callback);
        }

        /// <summary>
        /// アセットカテゴリとサムネイルパスからアイテムイメージをセットします
        /// </summary>
        public void SetItemImage(EnumDefine.ASSET_CATEGORY asset_category, string thumb_path, Action load_complete_callback = null)
        {
            item_icon_.SetItemImage(asset_category, thumb_path, load_complete_callback);
        }

        /// <summary>
        /// 属性を表示する
        /// </summary>
        public void SetElement(EnumDefine.Element element)
        {
            item_icon_.SetElement(element);
        }

        /// <summary>
        /// アイテムの数を表示する
        /// </summary>
        public void SetItemCount(EnumDefine.ASSET_CATEGORY asset_category, long item_count)
        {
            // Zero or negative counts return without touching the text, so whatever count was
            // shown before stays.
            if (item_count <= 0)
            {
                return;
            }

            // Equipment shows the count with the multiple-unit icon, so a count of 3 becomes text
            // "3" with TEXT_UNIT_ICON.MULTIPLE. Other categories pass the category itself to
            // SetFreeText.
            if (asset_category == EnumDefine.ASSET_CATEGORY.EQUIP)
            {
                SetItemCount(CpItemIcon.TEXT_UNIT_ICON.MULTIPLE, item_count);
            }
            else
            {
                item_icon_.SetFreeText(item_count.ToString(), asset_category, false);
            }
        }

        /// <summary>
        /// アイテムの数を表示する
        /// </summary>
        public void SetItemCount(CpItemIcon.TEXT_UNIT_ICON unit_icon, long item_count)
        {
            if (item_count <= 0)
            {
                return;
            }

            item_icon_.SetFreeText(item_count.ToString(), unit_icon, false);
        }

        /// <summary>
        /// 宝箱のイメージをセットする
        /// </summary>
        public void SetTreasureBoxImage(EnumDefine.ASSET_CATEGORY asset_category, int asset_id)
        {
            if (box_image_var == null)
            {
                return;
            }

            // Only the two treasure categories get a box image here; any other category leaves the
            // box image as it was.
            if (asset_category != EnumDefine.ASSET_CATEGORY.TREASURE_DEF && asset_category != EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY)
            {
                return;
            }

            // The image is passed null before the asynchronous load starts, and the failure
            // handler below is empty, so after a failed load the image stays in that state.
            UnityExtensionMethod.ChangeImage(box_image_var, null);
            string path = CpItemIcon.GetItemImagePath(asset_category, asset_id);
            item_icon_.GetResourceManager().LoadAsync<Material>(
                path, null,
                (resource, user_data) =>
                {
                    // On success the sprite is switched to the one named by
                    // CpDefine.AssetMaskName, and the loaded resource, cast to Material, is
                    // applied on top of it.
                    box_image_var.sprite = item_icon_.GetSpriteManager().GetSprite(CpDefine.AssetMaskName);
                    UnityExtensionMethod.ChangeImage(box_image_var, resource as Material);
                },
                (uri, user_data) =>
                {
                }
            );
        }

        /// <summary>
        /// アイテムの新規フラグ表示
        /// </summary>
        public void SetNewItemIcon(bool is_new)
        {
            if (new_icon_ == null)
            {
                return;
            }

            new_icon_.gameObject.SetActive(is_new);
        }

        /// <summary>
        /// スタンプの数を表示する
        /// </summary>
        public void SetStampNum(int num)
        {
            if (stamp_num_text_ == null)
            {
                return;
            }

            // Positive counts show the frame and write the number. Zero or below hide the frame
            // and leave the old text in place.
            if (num > 0)
            {
                stamp_num_text_.transform.parent.gameObject.SetActive(true);
                stamp_num_text_.text = num.ToString();
            }
            else
            {
                stamp_num_text_.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// スタンプのクリア状態を表示する
        /// </summary>
        public void SetStampClearIcon(bool is_clear, string image_path)
        {
            if (clear_stamp_img_ == null)
            {
                return;
            }

            // Visibility follows is_clear, but the sprite is loaded either way, so a hidden mark
            // already holds the loaded image when it is shown later. Only the first sprite of the
            // loaded set is used.
            clear_stamp_img_.gameObject.SetActive(is_clear);
            item_icon_.LoadSprite(image_path,
               (sprites) =>
               {
                   clear_stamp_img_.sprite = sprites[0];
               });
        }

        /// <summary>
        /// 宝箱開封のアニメーションを開始.
        /// </summary>
        /// <param name="end_animation_callback">アニメーション終了後のコールバック.</param>
        public void StartTreasureBoxAnimation(Action end_animation_callback = null)
        {
            if (treasure_box_animation_ == null)
            {
                return;
            }

            // The object is activated before the trigger is set, since Awake hid it; Update then
            // starts polling from the following frames.
            treasure_box_animation_.gameObject.SetActive(true);
            treasure_box_animation_.SetTrigger("Open");
            is_animation_ = true;
            end_animation_callback_ = end_animation_callback;
        }

        /// <summary>
        /// タップボタン押下時に実行する
        /// </summary>
        public void SetButtonClickAction(Action<object> callback=null, object data=null)
        {
            // Only the tap action type is registered; callback and data are handed to CpItemIcon
            // as given, including null.
            item_icon_.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP, callback, data);
        }
    }
}
