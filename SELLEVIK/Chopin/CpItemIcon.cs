/*
 * Drives one item-icon UI element: it caches child images and texts found by path under its
 * transform, hides the optional overlays on Awake, and has setters that show the item image,
 * element badge, equip badge, lock, selection number, free text with a unit icon, and tap or
 * long-press actions. Item images come either from a category and id through the static
 * GetItemImagePath, or from a ready path. Non-job images load asynchronously as a material over a
 * mask sprite, and current_image_path_ is the shared state used to drop stale loads. The setters
 * re-find their child when the cached reference is null. New instances come from calling
 * LoadPrefab once and then Duplicate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Only one per GameObject, since every instance caches the same child paths and uses the same
    /// Button component on its object.
    /// </summary>
    [DisallowMultipleComponent]
    public class CpItemIcon : CpApplicationUIBase
    {
        /// <summary>
        /// Read by SetButtonAction. NONE switches the Button off, LONG_PRESS goes through a
        /// LongPressHandler, and any other value, such as TAP, subscribes to the Button click.
        /// </summary>
        public enum BUTTON_ACTION_TYPE
        {
            NONE = 0,
            TAP,
            LONG_PRESS,
        }

        /// <summary>
        /// NON hides the equip badge in EquipedIcon, and every other value has a sprite in
        /// EquipedIconSpriteNameDic. Counting on from NON = 0, LEFT_WEAPON falls on 10, so the
        /// explicit 11 to 14 continue without a gap.
        /// </summary>
        public enum EQUIP_TYPE
        {
            NON = 0,
            NORMAL,
            SUB,
            AVATAR,
            CLOSET,

            HEAD,
            ARMOR,
            GAUNTLET,
            BOOTS,
            MAIN_WEAPON,
            LEFT_WEAPON,
            SUB_WEAPON1 = 11,
            SUB_WEAPON2 = 12,
            SUB_WEAPON3 = 13,
            SUB_WEAPON4 = 14,
        }

        /// <summary>
        /// Picks which unit image SetFreeText shows beside the text; NONE shows none of them.
        /// </summary>
        public enum TEXT_UNIT_ICON
        {
            NONE = 0,
            MULTIPLE,
            EXP,
            LEVEL,
        }

        /// <summary>
        /// Both getter and setter run GetDefaultSize first, so the sizes seen at first access
        /// become the baseline. The setter scales the element badge by the same ratio as the icon.
        /// For example, with a default icon width of 100, a default badge width of 30, and Width
        /// set to 150, the badge becomes 30 * (150 / 100) = 45.
        /// </summary>
        public float Width
        {
            get
            {
                GetDefaultSize();
                return RectTransform.sizeDelta.x;
            }
            set
            {
                GetDefaultSize();
                var target_size = RectTransform.sizeDelta;
                target_size.x = value;
                var attr_icon_target_size = element_icon_.GetComponent<RectTransform>().sizeDelta;
                attr_icon_target_size.x = attr_icon_default_size.x * (value / icon_default_size.x);
                RectTransform.sizeDelta = target_size;
                element_icon_.GetComponent<RectTransform>().sizeDelta = attr_icon_target_size;
            }
        }

        /// <summary>
        /// Works like Width on the y axis. Only the badge's height is scaled here, so its width
        /// keeps whatever Width last gave it.
        /// </summary>
        public float Height
        {
            get
            {
                GetDefaultSize();
                return RectTransform.sizeDelta.y;
            }
            set
            {
                GetDefaultSize();
                var target_size = RectTransform.sizeDelta;
                target_size.y = value;
                var attr_icon_target_size = element_icon_.GetComponent<RectTransform>().sizeDelta;
                attr_icon_target_size.y = attr_icon_default_size.y * (value / icon_default_size.y);
                RectTransform.sizeDelta = target_size;
                element_icon_.GetComponent<RectTransform>().sizeDelta = attr_icon_target_size;
            }
        }

        /// <summary>
        /// The setter tints both the item image and the element badge. The getter returns the
        /// stored value, which starts as white and is not read back from either Image.
        /// </summary>
        public Color Color
        {
            get
            {
                return this.icon_color_;
            }
            set
            {
                this.icon_color_ = value;
                this.item_image_.color = this.icon_color_;
                this.element_icon_.color = this.icon_color_;
            }
        }

        /// <summary>
        /// Calls GetComponent on each access instead of caching the result.
        /// </summary>
        public RectTransform RectTransform { get { return GetComponent<RectTransform>(); } }

        #region private field declarations.
        /// <summary>
        /// Static, so one prefab is shared by every icon. It is set only by LoadPrefab and read by
        /// Duplicate.
        /// </summary>
        private static CpItemIcon ItemIconPrefab { get; set; }

        private Color icon_color_ = Color.white;

        /// <summary>
        /// Each *_name_ string is a child path relative to this transform and is passed to TryFind;
        /// a slash steps into a nested child. The matching field holds the component found there.
        /// </summary>
        private readonly string lock_icon_name_ = "lock_icon_var";
        private Image lock_icon_ = null;      

        private readonly string equiped_icon_name_ = "equiped_icon_var";
        private Image equiped_icon_ = null;

        private readonly string txt_count_name_ = "selected_num_var/txt_count_var";
        private Text txt_count_ = null;

        private readonly string item_image_name_ = "item_image_var";
        private Image item_image_ = null;

        private readonly string element_icon_name_ = "attribute_icon_var";
        private Image element_icon_ = null;

        private readonly string free_text_name_ = "free_text_area/free_text";
        private Text free_text_ = null;

        private readonly string ellipsis_name_ = "free_text_area/txplus";
        private Transform ellipsis_ = null;

        private readonly string unit_icon_name_ = "free_text_area/tximg_x_var";
        private Image unit_icon_ = null;

        private readonly string level_unit_icon_name_ = "free_text_area/tximg_lv_var";
        private Image level_unit_icon_ = null;

        private readonly string exp_unit_icon_name_ = "free_text_area/getexp_label_var";
        private Image exp_unit_icon_ = null;

        /// <summary>
        /// Fetched or added lazily by SetButtonAction. It is destroyed in OnDestroy together with
        /// button_.
        /// </summary>
        private LongPressHandler long_tap_handler_ = null;
        private Button button_ = null;

        /// <summary>
        /// Zero means not yet captured. GetDefaultSize fills each of these on the first Width or
        /// Height access.
        /// </summary>
        private Vector2 icon_default_size = Vector2.zero;
        private Vector2 attr_icon_default_size = Vector2.zero;

        /// <summary>
        /// Holds the current click subscription, so SetButtonAction can dispose it before
        /// subscribing again and keep a single tap callback.
        /// </summary>
        private IDisposable disposable_OnClick_ = null;
        #endregion

        #region public static fields.
        /// <summary>
        /// Maps an element to the sprite name for the element badge. It is read through
        /// GetElementIconSpriteName, which returns an empty string for elements not listed, INVALID
        /// among them.
        /// </summary>
        public static Dictionary<EnumDefine.Element, string> ElementIconSpriteNameDic = new Dictionary<EnumDefine.Element, string>()
        {
            { EnumDefine.Element.NON, "attribute1" },
            { EnumDefine.Element.FIRE, "attribute2" },
            { EnumDefine.Element.ICE, "attribute3" },
            { EnumDefine.Element.WIND, "attribute4" },
            { EnumDefine.Element.THUNDER, "attribute5" },
            { EnumDefine.Element.SHINE, "attribute6" },
            { EnumDefine.Element.DARK, "attribute7" },
        };
        
        /// <summary>
        /// Badge sprite name for each equip slot. EquipedIcon looks the name up and fetches the
        /// sprite from the sprite manager.
        /// </summary>
        private static Dictionary<EQUIP_TYPE, string> EquipedIconSpriteNameDic = new Dictionary<EQUIP_TYPE, string>()
        {
            { EQUIP_TYPE.NORMAL, "eq_badge_e" },
            { EQUIP_TYPE.SUB, "eq_badge_e2" },
            { EQUIP_TYPE.AVATAR, "eq_badge_e3" },
            { EQUIP_TYPE.CLOSET, "eq_badge_e4" },
            { EQUIP_TYPE.HEAD, "eq_badge_head" },
            { EQUIP_TYPE.ARMOR, "eq_badge_body" },
            { EQUIP_TYPE.GAUNTLET, "eq_badge_arm" },
            { EQUIP_TYPE.BOOTS, "eq_badge_foot" },
            { EQUIP_TYPE.MAIN_WEAPON, "eq_badge_hand_r" },
            { EQUIP_TYPE.LEFT_WEAPON, "eq_badge_hand_l" },
            { EQUIP_TYPE.SUB_WEAPON1, "eq_badge_sub1" },
            { EQUIP_TYPE.SUB_WEAPON2, "eq_badge_sub2" },
            { EQUIP_TYPE.SUB_WEAPON3, "eq_badge_sub3" },
            { EQUIP_TYPE.SUB_WEAPON4, "eq_badge_sub4" },
        };

        /// <summary>
        /// Paths for categories whose image does not depend on a table row. The TREASURE_LOTTERY
        /// entry holds a {0} placeholder that GetItemImagePath fills with 1 or 3.
        /// </summary>
        private static Dictionary<EnumDefine.ASSET_CATEGORY, string> FixedIconPathDic = new Dictionary<EnumDefine.ASSET_CATEGORY, string>()
        {
            {EnumDefine.ASSET_CATEGORY.GEM, "AssetBundle://tutorial_mainthumb/Package/Tutorial/Sprite/MainThumb/thumb_gem.mat"},
            {EnumDefine.ASSET_CATEGORY.GIL, "AssetBundle://tutorial_mainthumb/Package/Tutorial/Sprite/MainThumb/thumb_gil.mat"},
            {EnumDefine.ASSET_CATEGORY.MERIT_POINT, "AssetBundle://2017-ver200_mainthumb/Package/2017-ver200/Sprite/MainThumb/thumb_mp.mat"},
            {EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY, "AssetBundle://tutorial_mainthumb/Package/Tutorial/Sprite/MainThumb/thumb_treasure_{0}.mat"},
            {EnumDefine.ASSET_CATEGORY.TREASURE_DEF, "AssetBundle://tutorial_mainthumb/Package/Tutorial/Sprite/MainThumb/thumb_treasure_2.mat"},
        };

        /// <summary>
        /// Name that GetItemName returns when the id check fails, or when a category leaves the
        /// name unset.
        /// </summary>
        private static string item_none_name_ = "-";
        #endregion
        
        #region private field methods.
        /// <summary>
        /// Caches each child once, then hides every optional overlay and disables the Button. A
        /// fresh icon therefore shows only its item image and is not clickable until a SetButton*
        /// method turns the Button back on. The hide steps below use the cached fields directly, so
        /// those children must exist under the prefab.
        /// </summary>
        private void Awake()
        {
            if (this.lock_icon_ == null)
                this.transform.TryFind(this.lock_icon_name_, (obj) => this.lock_icon_ = obj.GetComponent<Image>());
            if (this.equiped_icon_ == null)
                this.transform.TryFind(this.equiped_icon_name_, (obj) => this.equiped_icon_ = obj.GetComponent<Image>());
            if (this.txt_count_ == null)
                this.transform.TryFind(this.txt_count_name_, (obj) => this.txt_count_ = obj.GetComponent<Text>());
            if (this.item_image_ == null)
                this.transform.TryFind(this.item_image_name_, (obj) => this.item_image_ = obj.GetComponent<Image>());
            if (this.element_icon_ == null)
                this.transform.TryFind(this.element_icon_name_, (obj) => this.element_icon_ = obj.GetComponent<Image>());
            if (this.free_text_ == null)
                this.transform.TryFind(this.free_text_name_, (obj) => this.free_text_ = obj.GetComponent<Text>());
            if (this.ellipsis_ == null)
                this.transform.TryFind(this.ellipsis_name_, (obj) => this.ellipsis_ = obj.GetComponent<Transform>());
            if (this.unit_icon_ == null)
                this.transform.TryFind(this.unit_icon_name_, (obj) => this.unit_icon_ = obj.GetComponent<Image>());
            if (this.level_unit_icon_ == null)
                this.transform.TryFind(this.level_unit_icon_name_, (obj) => this.level_unit_icon_ = obj.GetComponent<Image>());
            if (this.exp_unit_icon_ == null)
                this.transform.TryFind(this.exp_unit_icon_name_, (obj) => this.exp_unit_icon_ = obj.GetComponent<Image>());
            if (this.button_ == null)
                this.button_ = this.gameObject.GetComponent<Button>();

            this.button_.enabled = false;
            this.element_icon_.gameObject.SetActive(false);
            this.equiped_icon_.gameObject.SetActive(false);
            this.lock_icon_.gameObject.SetActive(false);
            // The count text and free text are hidden through their parent objects. Everything
            // under free_text_area, including the ellipsis and the three unit icons, goes with it.
            this.txt_count_.transform.parent.gameObject.SetActive(false);
            this.free_text_.transform.parent.gameObject.SetActive(false);
            this.unit_icon_.gameObject.SetActive(false);
            this.exp_unit_icon_.gameObject.SetActive(false);
            this.level_unit_icon_.gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the Button and any LongPressHandler this icon used. Both are components on this
        /// same GameObject.
        /// </summary>
        protected override void OnDestroy()
        {
            if (this.long_tap_handler_ != null)
                Destroy(this.long_tap_handler_);
            if (this.button_ != null)
                Destroy(this.button_);
        }

        /// <summary>
        /// Sprite name that ResetItemImage puts back to show an empty image.
        /// </summary>
        private string initial_image_base_name_ = "invisible";
        
        /// <summary>
        /// Path of the image last requested, or empty after a reset. The load success callback
        /// compares against it to drop results for an older request.
        /// </summary>
        private string current_image_path_ = string.Empty;
        #endregion

        

        #region public field methods.
        /// <summary>
        /// ロックアイコンの表示切替.
        /// </summary>
        /// <param name="locked"></param>
        public void LockIcon(bool locked)
        {
            // ロックアイコン未セット.
            if (this.lock_icon_ == null)
                this.transform.TryFind(this.lock_icon_name_, (obj) => this.lock_icon_ = obj.GetComponent<Image>());
            // Only toggles visibility; the lock sprite itself comes from the prefab.
            this.lock_icon_.gameObject.SetActive(locked);
        }

        /// <summary>
        /// Called with no argument, it shows the NORMAL badge. NON hides the badge. Other types set
        /// the mapped sprite and show it. If a value is missing from the table, the badge is still
        /// shown with whatever sprite it had.
        /// </summary>
        public void EquipedIcon(EQUIP_TYPE equip_type = EQUIP_TYPE.NORMAL)
        {
            // 装備アイコン未セット.
            if (this.equiped_icon_ == null)
                this.transform.TryFind(this.equiped_icon_name_, (obj) => this.equiped_icon_ = obj.GetComponent<Image>());

            if (equip_type == EQUIP_TYPE.NON)
            {
                this.equiped_icon_.gameObject.SetActive(false);
                return;
            }

            string sprite_name = string.Empty;
            if (EquipedIconSpriteNameDic.TryGetValue(equip_type, out sprite_name) == true)
                this.equiped_icon_.sprite = this.GetSpriteManager().GetSprite(sprite_name);

            this.equiped_icon_.gameObject.SetActive(true);
        }

        /// <summary>
        /// 番号アイコンの表示切替.
        /// </summary>
        /// <param name="index"></param>
        public void SelectNumIcon(int index)
        {
            // 番号テキスト未セット.
            if (this.txt_count_ == null)
                this.transform.TryFind(this.txt_count_name_, (obj) => this.txt_count_ = obj.GetComponent<Text>());

            // A negative index hides the number. Otherwise the number is shown one-based, so index
            // 0 reads "1" and index 4 reads "5".
            if (index < 0)
            {
                this.txt_count_.transform.parent.gameObject.SetActive(false);
                return;
            }
            this.txt_count_.transform.parent.gameObject.SetActive(true);
            this.txt_count_.text = (index + 1).ToString();
        }

        /// <summary>
        /// アイテムイメージアイコンの表示切替.
        /// </summary>
        /// <param name="active"></param>
        public void ItemImageActive(bool active)
        {
            // アイテムイメージ未セット.
            if (this.item_image_ == null)
                this.transform.TryFind(this.item_image_name_, (obj) => this.item_image_ = obj.GetComponent<Image>());
            // Shows or hides the image object only. The sprite, material and current_image_path_
            // are kept.
            this.item_image_.gameObject.SetActive(active);
        }

        /// <summary>
        /// アイテムイメージセット.
        /// </summary>
        /// <param name="asset_category">資産カテゴリ.</param>
        /// <param name="asset_id">資産ID.</param>
        /// <param name="load_complete_callback">ロード完了コールバック.</param>
        public void SetItemImage(EnumDefine.ASSET_CATEGORY asset_category, int asset_id = 0, Action load_complete_callback = null)
        {
            // Resolves the path from category and id first. An empty result, such as id 0 for most
            // categories or USER_EXP and JOB_EXP, makes the string overload clear the image and
            // call the callback at once.
            this.SetItemImage(asset_category, GetItemImagePath(asset_category, asset_id), load_complete_callback);
        }
        /// <summary>
        /// アイテムイメージセット.
        /// </summary>
        /// <param name="asset_category"></param>
        /// <param name="image_path">イメージパス.</param>
        /// <param name="load_complete_callback">ロード完了コールバック.</param>
        public void SetItemImage(EnumDefine.ASSET_CATEGORY asset_category, string image_path, Action load_complete_callback = null)
        {
            // Default mask. The success callback replaces it for COMMAND_ABILITY and FAITH.
            string asset_mask_name = CpDefine.AssetMaskName;

            // アイテムイメージ未セット.
            if (this.item_image_ == null)
                this.transform.TryFind(this.item_image_name_, (obj) => this.item_image_ = obj.GetComponent<Image>());

            // A null callback becomes a no-op, so every exit below can call it without a null
            // check.
            load_complete_callback = load_complete_callback ?? CpChopinGameUtility.DummyFunction;

            // Clears sprite, material and current_image_path_ first. An empty path therefore
            // leaves a blank icon, not the previous item.
            this.ResetItemImage();
            // With nothing to load, completion is reported right away.
            if (string.IsNullOrEmpty(image_path)) { load_complete_callback(); return; }
                
            // アイコンの指定がある場合.
            if (this.current_image_path_ == image_path) { load_complete_callback(); return; }

            // Job pictures come back as a list of sprites and only the first is used. The
            // completion callback is invoked once the sprite is set.
            if (asset_category == EnumDefine.ASSET_CATEGORY.JOB )
            {
                // ジョブアイコンはコンバインした1枚の画像を切り分けて使用する.
                this.LoadSprite(image_path, (sprites) =>
                {
                    this.item_image_.sprite = sprites[0];
                    load_complete_callback();
                });
            }
            else
            {
                // image_path is passed both as the key and as user_data, so the success callback
                // can tell which request it belongs to.
                this.GetResourceManager().LoadAsync<Material>(image_path, image_path,
                    // ロード成功.
                    (resource, user_data) =>
                    {
                        // Drops a result whose path no longer matches current_image_path_. For
                        // example, path A is requested, then path B, and A finishes last. No
                        // completion callback runs for the dropped result. An empty current path
                        // lets the result through.
                        if (!string.IsNullOrEmpty(this.current_image_path_) && this.current_image_path_ != user_data.ToString()) return;

                        if (asset_category == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY)
                            asset_mask_name = CpDefine.CommandAbilityMaskName;

                        else if (asset_category == EnumDefine.ASSET_CATEGORY.FAITH)
                            asset_mask_name = CpDefine.FaithMaskName;

                        // The image ends up as the chosen mask sprite plus the loaded material
                        // handed to ChangeImage; ResetItemImage undoes both.
                        this.item_image_.sprite = this.GetSpriteManager().GetSprite(asset_mask_name);
                        this.item_image_.ChangeImage(resource as Material);
                        load_complete_callback();
                    },
                    // ロード失敗.
                    (uri, user_data) =>
                    {
                        // A failed load still reports completion, and the image stays as
                        // ResetItemImage left it.
                        load_complete_callback();
                    });
            }
            // Recorded after the load has been started; the success callback reads it when the
            // load finishes.
            this.current_image_path_ = image_path;
        }

        /// <summary>Shows a sprite already loaded as the item image.</summary>
        public void SetItemImage(Sprite sprite)
        {
            if (this.item_image_ == null)
                this.transform.TryFind(this.item_image_name_, (obj) => this.item_image_ = obj.GetComponent<Image>());
            // Sets only the sprite. Any material and current_image_path_ from an earlier
            // path-based load are left as they are.
            this.item_image_.sprite = sprite;
        }

        public void SetAttribute(EnumDefine.ATTRIBUTE attribute)
        {
            // The cast goes by numeric value, so each ATTRIBUTE is shown as the Element with the
            // same underlying number.
            this.SetElement((EnumDefine.Element)attribute);
        }

        /// <summary>
        /// アイテムイメージリセット.
        /// </summary>
        public void ResetItemImage()
        {
            if (this.item_image_ == null)
                this.transform.TryFind(this.item_image_name_, (obj) => this.item_image_ = obj.GetComponent<Image>());

            // Without a sprite manager the sprite is left as it is, but the material and path are
            // still cleared.
            if (this.GetSpriteManager() != null)
                this.item_image_.sprite = this.GetSpriteManager().GetSprite(this.initial_image_base_name_);

            this.item_image_.ChangeImage((Material)null);
            this.current_image_path_ = string.Empty;
        }

        /// <summary>
        /// 属性アイコンセット.
        /// </summary>
        /// <param name="element"></param>
        public void SetElement(EnumDefine.Element element)
        {
            // 属性アイコン未セット.
            if (this.element_icon_ == null)
                this.transform.TryFind(this.element_icon_name_, (obj) => this.element_icon_ = obj.GetComponent<Image>());

            // Hides the badge first, so INVALID, or an element with no sprite name, ends with no
            // badge. Only a found name shows it; for example, FIRE gives "attribute2" and the
            // badge appears.
            this.ResetElement();
            if (element == EnumDefine.Element.INVALID) return;

            string sprite_base_name = GetElementIconSpriteName(element);
            if (string.IsNullOrEmpty(sprite_base_name) == false)
            {
                this.element_icon_.gameObject.SetActive(true);
                this.element_icon_.sprite = this.GetSpriteManager().GetSprite(sprite_base_name);
            }
        }

        /// <summary>
        /// 属性アイコンリセット.
        /// </summary>
        public void ResetElement()
        {
            // 属性アイコン未セット.
            if (this.element_icon_ == null)
                this.transform.TryFind(this.element_icon_name_, (obj) => this.element_icon_ = obj.GetComponent<Image>());
            this.element_icon_.gameObject.SetActive(false);
        }

        /// <summary>
        /// 表示物以外リセット.
        /// </summary>
        public void Reset()
        {
            // Clears only the item image and element badge. Lock, equip badge, number, free text
            // and button setup stay as they are. Unity also calls a public Reset in the editor
            // when the component is added or reset.
            this.ResetItemImage();
            this.ResetElement();
        }

        /// <summary>
        /// フリーテキスト表示.
        /// </summary>
        /// <param name="text"></param>
        public void SetFreeText(string text, EnumDefine.ASSET_CATEGORY asset_category, bool long_text = false)
        {
            // Maps the category to a unit icon: INVALID gets none, EQUIP gets the level icon, both
            // ability kinds get the exp icon, and any other category gets the multiple icon. For
            // example, GIL with "500" shows 500 next to the multiple icon.
            switch (asset_category)
            {
                case EnumDefine.ASSET_CATEGORY.INVALID: this.SetFreeText(text, TEXT_UNIT_ICON.NONE, long_text); break;
                case EnumDefine.ASSET_CATEGORY.EQUIP: this.SetFreeText(text, TEXT_UNIT_ICON.LEVEL, long_text); break;
                case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
                case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY: this.SetFreeText(text, TEXT_UNIT_ICON.EXP, long_text); break;
                default: this.SetFreeText(text, TEXT_UNIT_ICON.MULTIPLE, long_text); break;
            }
        }

        public void SetFreeText(string text)
        {
            // Plain text with no unit icon and no shortening.
            this.SetFreeText(text, TEXT_UNIT_ICON.NONE, false);
        }

        /// <summary>
        /// テキスト表示.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="unit_icon"></param>
        /// <param name="long_text"></param>
        public void SetFreeText(string text, TEXT_UNIT_ICON unit_icon, bool long_text = false)
        {
            // フリーテキスト未セット.
            if (this.free_text_ == null)
                this.transform.TryFind(this.free_text_name_, (obj) => this.free_text_ = obj.GetComponent<Text>());

            if (this.ellipsis_ == null)
                this.transform.TryFind(this.ellipsis_name_, (obj) => this.ellipsis_ = obj.GetComponent<Transform>());

            if (this.unit_icon_ == null)
                this.transform.TryFind(this.unit_icon_name_, (obj) => this.unit_icon_ = obj.GetComponent<Image>());

            if (this.level_unit_icon_ == null)
                this.transform.TryFind(this.level_unit_icon_name_, (obj) => this.level_unit_icon_ = obj.GetComponent<Image>());

            // 経験値単位アイコン未セット.
            if (this.exp_unit_icon_ == null)
                this.transform.TryFind(this.exp_unit_icon_name_, (obj) => this.exp_unit_icon_ = obj.GetComponent<Image>());

            // Null or empty text hides the whole free-text area and returns before the unit icons
            // are touched.
            if (string.IsNullOrEmpty(text))
            {
                this.free_text_.transform.parent.gameObject.SetActive(false);
                return;
            }
            this.free_text_.transform.parent.gameObject.SetActive(true);
            if (long_text == false)
            {
                this.ellipsis_.gameObject.SetActive(false);
                this.free_text_.text = text;
            }
            else
            {
                // Long text keeps at most 10 characters and breaks after the fifth. "ABCDEFGHIJKL"
                // shows the ellipsis and becomes "ABCDE", a newline, then "FGHIJ". "ABCDEFG" shows
                // no ellipsis and becomes "ABCDE", a newline, then "FG". "ABCD" is left unchanged.
                this.ellipsis_.gameObject.SetActive(text.Length > 10);
                if (text.Length > 10) { text = text.Remove(10); }
                if (text.Length > 5) { text = text.Insert(5, Environment.NewLine); }
                this.free_text_.text = text;
            }

            // All three unit icons are hidden first, so switching units leaves only one visible.
            this.unit_icon_.gameObject.SetActive(false);
            this.exp_unit_icon_.gameObject.SetActive(false);
            this.level_unit_icon_.gameObject.SetActive(false);

            if (unit_icon == TEXT_UNIT_ICON.NONE) return;

            // NONE already returned above, so only the three visible kinds need cases.
            switch (unit_icon)
            {
                case TEXT_UNIT_ICON.LEVEL: this.level_unit_icon_.gameObject.SetActive(true); break;
                case TEXT_UNIT_ICON.EXP: this.exp_unit_icon_.gameObject.SetActive(true); break;
                case TEXT_UNIT_ICON.MULTIPLE:  this.unit_icon_.gameObject.SetActive(true); break;
            }
        }

        /// <summary>
        /// ボタン有効/無効セット.
        /// </summary>
        /// <param name="is_interactable"></param>
        public void SetButtonInteractable(bool is_interactable)
        {
            if (this.button_ == null)
                this.button_ = this.gameObject.GetComponent<Button>();

            // Turns the Button component on, since Awake left it off, even when is_interactable is
            // false.
            this.button_.enabled = true;

            this.button_.interactable = is_interactable;
        }

        /// <summary>
        /// ボタン遷移のオン・オフ.
        /// </summary>
        /// <param name="is_button_transition"></param>
        public void SetButtonTransition(bool is_button_transition)
        {
            if (this.button_ == null)
                this.button_ = this.gameObject.GetComponent<Button>();

            // Also turns the Button on, like the other SetButton* methods. Animation uses the
            // Button's animator transitions, and None gives no visual change on press.
            this.button_.enabled = true;

            // ボタン遷移のオンオフセット.
            this.button_.transition = is_button_transition ? Selectable.Transition.Animation : Selectable.Transition.None;
        }

        /// <summary>
        /// ボタンアクション有効/無効セット.
        /// </summary>
        /// <param name="action_type"></param>
        /// <param name="callback"></param>
        /// <param name="data"></param>
        public void SetButtonAction(BUTTON_ACTION_TYPE action_type, Action<object> callback = null, object data = null)
        {
            if (this.button_ == null)
                this.button_ = this.gameObject.GetComponent<Button>();

            this.button_.enabled = true;

            // NONE switches the Button off again and returns. The existing click subscription and
            // long-press handler are left in place.
            if (action_type == BUTTON_ACTION_TYPE.NONE)
            {
                this.button_.enabled = false;
                return;
            }

            if (action_type == BUTTON_ACTION_TYPE.LONG_PRESS)
            {
                // 長押し.
                // 長押しがセットされていなければセット.
                if (this.long_tap_handler_ == null)
                {
                    // Reuses a LongPressHandler already on the object before adding one, so
                    // repeated calls never add a second handler.
                    this.long_tap_handler_ = this.gameObject.GetComponent<LongPressHandler>();
                    if (this.long_tap_handler_ == null) this.long_tap_handler_ = this.gameObject.AddComponent<LongPressHandler>();
                }

                // callback and data are captured now, and 0.5f is passed as the second argument. A
                // null callback makes the press do nothing.
                this.long_tap_handler_.SetUp((target) => { if (callback != null) callback(data); }, 0.5f);
            }
            else
            {
                // Disposing first keeps only the latest tap callback. Without this, each call
                // would add another subscription and one click would run them all.
                if (this.disposable_OnClick_ != null) this.disposable_OnClick_.Dispose();
            
                this.disposable_OnClick_ = this.button_.OnClickAsObservable()
                    .Subscribe((_) => { if (callback != null) callback(data); });
            }
        }
        #endregion

        #region public static field methods.
        /// <summary>
        /// アイテムイメージパスの取得.
        /// </summary>
        /// <param name="asset_category"></param>
        /// <param name="asset_id"></param>
        /// <returns></returns>
        public static string GetItemImagePath(EnumDefine.ASSET_CATEGORY asset_category, int asset_id = 0)
        {
            // アイコンパスをセット.
            string image_path = string.Empty;

            // アイテム以外で指定がなかったら出力しない.
            if (asset_category != EnumDefine.ASSET_CATEGORY.GEM
                && asset_category != EnumDefine.ASSET_CATEGORY.GIL
                && asset_category != EnumDefine.ASSET_CATEGORY.MERIT_POINT
                && asset_category != EnumDefine.ASSET_CATEGORY.TREASURE_DEF
                && asset_id == 0)
            {
                // Every category except GEM, GIL, MERIT_POINT and TREASURE_DEF needs a row id.
                // With id 0 it logs a warning and returns the empty path.
                Debug.LogWarningFormat("資産カテゴリID「{0}」は資産IDを指定してください.", asset_category);
                return image_path;
            }

            // Table categories read ThumbPath from the row for asset_id. Categories with no case,
            // plus USER_EXP and JOB_EXP, return an empty string; for these, a path can be handed
            // to the string overload of SetItemImage instead.
            switch (asset_category)
            {
                case EnumDefine.ASSET_CATEGORY.GEM: image_path = FixedIconPathDic[asset_category]; break;
                case EnumDefine.ASSET_CATEGORY.GIL: image_path = FixedIconPathDic[asset_category]; break;
                case EnumDefine.ASSET_CATEGORY.EQUIP: image_path = EquipmentTablePeer.GetByPk(asset_id).ThumbPath; break;
                case EnumDefine.ASSET_CATEGORY.MATERIA: image_path = MaterialTablePeer.GetByPk(asset_id).ThumbPath; break;
                // asset_id 1 fills the placeholder with 1, and any other non-zero id gives 3. Id 0
                // never reaches this point, because the check above rejects it.
                case EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY: image_path = string.Format(FixedIconPathDic[asset_category], (asset_id == 1) ? 1 : 3); break;
                case EnumDefine.ASSET_CATEGORY.TREASURE_DEF: image_path = FixedIconPathDic[asset_category]; break;
                case EnumDefine.ASSET_CATEGORY.JOB: image_path = JobTablePeer.GetByPrimaryKey(asset_id).ThumbPath; break;
                case EnumDefine.ASSET_CATEGORY.USER_EXP: /* 外から指定 */ break;
                case EnumDefine.ASSET_CATEGORY.JOB_EXP: /* 外から指定 */ break;
                case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE: image_path = ItemExchangeMaterialTablePeer.GetByPk(asset_id).ThumbPath; break; ;
				case EnumDefine.ASSET_CATEGORY.GACHA_TICKET: 
					image_path = GachaTicketTablePeer.GetByPk(asset_id).ThumbPath; 
					break;
				case EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
					image_path = RecoveryMedicineTablePeer.GetDataByPrimarykey(asset_id).ThumbPath;
					break;
                case EnumDefine.ASSET_CATEGORY.MERIT_POINT: image_path = FixedIconPathDic[asset_category]; break;
                case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
                case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY: image_path = AbilityTablePeer.GetAbilityData(asset_id, asset_category).ThumbPath; break;
                case EnumDefine.ASSET_CATEGORY.EVENT_RANKING_POINT: image_path = EventPointTablePeer.GetByPk(asset_id).ThumbPath; break;
                case EnumDefine.ASSET_CATEGORY.FAITH: image_path = FaithTablePeer.GetData(asset_id).ThumbPath; break;
                case EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK: image_path = FaithLimitbreakTablePeer.GetData(asset_id).ThumbPath; break;
            }
            return image_path;
        }

        /// <summary>
        /// Uses the same id check and category switch as GetItemImagePath but returns a display
        /// name. It starts as "-", which is kept for id 0, for both treasure categories and for
        /// categories with no case. GEM, GIL, MERIT_POINT and the two exp categories take fixed
        /// names from the text table.
        /// </summary>
        public static string GetItemName(EnumDefine.ASSET_CATEGORY asset_category, int asset_id = 0)
        {
            // アイコンパスをセット.
            string item_name = item_none_name_;

            // アイテム以外で指定がなかったら出力しない.
            if (asset_category != EnumDefine.ASSET_CATEGORY.GEM
                && asset_category != EnumDefine.ASSET_CATEGORY.GIL
                && asset_category != EnumDefine.ASSET_CATEGORY.MERIT_POINT
                && asset_category != EnumDefine.ASSET_CATEGORY.TREASURE_DEF
                && asset_id == 0)
            {
                Debug.LogWarningFormat("資産カテゴリID「{0}」は資産IDを指定してください.", asset_category);
                return item_name;
            }

            switch (asset_category)
            {
                case EnumDefine.ASSET_CATEGORY.GEM: item_name = TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_40001); break;
                case EnumDefine.ASSET_CATEGORY.GIL: item_name = TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_40000); break;
                case EnumDefine.ASSET_CATEGORY.EQUIP: item_name = EquipmentTablePeer.GetByPk(asset_id).Name; break;
                case EnumDefine.ASSET_CATEGORY.MATERIA: item_name = MaterialTablePeer.GetByPk(asset_id).Name; break;
                case EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY: /* 抽選宝箱 */break;
                case EnumDefine.ASSET_CATEGORY.TREASURE_DEF: /* 宝箱 */ break;
                case EnumDefine.ASSET_CATEGORY.JOB: item_name = JobTablePeer.GetByPrimaryKey(asset_id).JobName; break; 
                case EnumDefine.ASSET_CATEGORY.USER_EXP: item_name = TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_40028); break;
                case EnumDefine.ASSET_CATEGORY.JOB_EXP: item_name = TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_40029); break;
                case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE: item_name = ItemExchangeMaterialTablePeer.GetByPk(asset_id).Name; break; ;
                case EnumDefine.ASSET_CATEGORY.GACHA_TICKET:
                    item_name = GachaTicketTablePeer.GetByPk(asset_id).Name;
                    break;
                case EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
                    item_name = RecoveryMedicineTablePeer.GetDataByPrimarykey(asset_id).Name;
                    break;
                case EnumDefine.ASSET_CATEGORY.MERIT_POINT: item_name = TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_40030); break;
                case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY: item_name = AbilityTablePeer.GetAbilityData(asset_id, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY).Name; break;
                case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY: item_name = AbilityTablePeer.GetAbilityData(asset_id, EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY).Name; break;
                case EnumDefine.ASSET_CATEGORY.EVENT_RANKING_POINT: item_name = EventPointTablePeer.GetByPk(asset_id).Name; break;
                // The faith row's name is inserted into a template from the text table.
                case EnumDefine.ASSET_CATEGORY.FAITH: item_name = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.FAITH_ITEM_NAME), FaithTablePeer.GetData(asset_id).Name);/* 名づけ */ break;
                case EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK: item_name = FaithLimitbreakTablePeer.GetData(asset_id).Name; break;
            }
            return item_name;
        }

        /// <summary>
        /// 属性アイコン名取得.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetElementIconSpriteName(EnumDefine.Element element)
        {
            string value;
            if (ElementIconSpriteNameDic.TryGetValue(element, out value))
                return value;

            // Empty means no sprite, which SetElement treats as "hide the badge".
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Stores each default size only while the stored value is still zero, so the first
        /// non-zero reading wins. A size that really is zero is read again on every call.
        /// </summary>
        private void GetDefaultSize()
        {
            if (this.attr_icon_default_size == Vector2.zero)
                this.attr_icon_default_size = this.element_icon_.GetComponent<RectTransform>().sizeDelta;

            if (this.icon_default_size == Vector2.zero)
                this.icon_default_size = this.GetComponent<RectTransform>().sizeDelta;
        }

        public static CpItemIcon Duplicate()
        {
            // Returns null until LoadPrefab has run. Otherwise each call makes a new, unparented
            // instance of the prefab.
            if (ItemIconPrefab == null) return null;

            return Instantiate<CpItemIcon>(CpItemIcon.ItemIconPrefab);
        }

        public static CpItemIcon Duplicate(Transform attach_target)
        {
            if (ItemIconPrefab == null) return null;

            var obj = Duplicate();
            // worldPositionStays is false, so the copy keeps the prefab's local layout inside
            // attach_target instead of keeping its world position.
            obj.transform.SetParent(attach_target, false);

            return obj;
        }

        public static void LoadPrefab()
        {
            // Loads from Resources only once. Later calls return early and keep the first prefab.
            if (ItemIconPrefab != null) return;
            CpItemIcon.ItemIconPrefab = Resources.Load<CpItemIcon>("UI/Common/ItemIcon");
        }
    }
}
