/*
 * Drives one ability button in the battle UI by passing each call on to a fixed set of serialized
 * parts: the name and use-count label, recast gauge, TP cost text, icon, button data, cursor,
 * frame and input component. Awake adds the parts to a shared list. Init, SetEnable, Reset and
 * OnDestroy are then sent to every part in that list through the base class's virtual hooks, which
 * do nothing unless a part overrides them. The other setters call one or a few parts directly.
 * Init has to come after Awake, because before Awake the list is empty and the sent calls reach no
 * part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 能力ボタン
/// </summary>
namespace SELLEVIK.Chopin
{
    public class CpBattleAbilityButton : MonoBehaviour
    {
        /// <summary>
        /// Exposed unchanged through SelectedRoot; this class never reads or changes it itself.
        /// </summary>
        [SerializeField]
        Transform selected_root_;

        /// <summary>
        /// The name label is the only part that needs a per-frame tick, which Update gives it to
        /// run its name/count swap timer.
        /// </summary>
        [SerializeField]
        AbilityNameLabel name_label_ = new AbilityNameLabel();

        [SerializeField]
        AbilityReCastGauge recast_gauge_ = new AbilityReCastGauge();

        [SerializeField]
        AbilityTpText tp_text_ = new AbilityTpText();

        [SerializeField]
        AbilityButtonIcon button_icon_ = new AbilityButtonIcon();

        /// <summary>
        /// Holds the index, ability and level that CpBattleAbilitySheet uses to find this button;
        /// GetData hands out this same instance.
        /// </summary>
        [SerializeField]
        AbilityButtonData data_ = new AbilityButtonData();

        [SerializeField]
        AbilityButtonCursor cursor_ = new AbilityButtonCursor();

        [SerializeField]
        AbilityButtonFrame frame_ = new AbilityButtonFrame();

        [SerializeField]
        AbilityButtonEvent event_ = new AbilityButtonEvent();



        /// <summary>
        /// Filled once in Awake in a fixed order, and the broadcast methods walk it in that order,
        /// so the name label is told first and the input component last.
        /// </summary>
        List<IAbilityButton> component_list_ = new List<IAbilityButton>();

        //選択中のOnを呼び出したい時
        public Transform SelectedRoot { get { return selected_root_; } }

        /// <summary>
        /// Passed unchanged to every part's Init, and each part reads only the fields it needs: the
        /// frame reads index_sprite_, the icon reads item_type_ and item_id_, and the TP text reads
        /// use_tp_.
        /// </summary>
        [System.Serializable]
        public class InitArgs
        {
            /// <summary>
            /// Copied into the data part's Index and into the GameObject name; if the caller leaves
            /// it unset, the button is named AbilityButton_-1.
            /// </summary>
            public int index_ = -1;
            /// <summary>
            /// A null ability makes the name label hide both its texts and ignore later count and
            /// visibility calls until a later Init passes an ability.
            /// </summary>
            public AbilityTable.AbilityData ability_;
            public AbilityStatusTable.AbilityStatusData status_;
            public Sprite icon_sprite_;
            public Sprite index_sprite_;
            /// <summary>
            /// A cost of zero or less hides the TP text rather than showing 0.
            /// </summary>
            public double use_tp_;
            /// <summary>
            /// Cast to EnumDefine.ASSET_CATEGORY and used together with item_id_ to choose the icon
            /// image.
            /// </summary>
            public int item_type_;
            public int item_id_;
        }

        /// <summary>
        /// A part that is not added here never receives Init, SetEnable, Reset or OnDestroy, even
        /// though it is still reachable through the direct setters.
        /// </summary>
        void Awake()
        {
            component_list_.Add(name_label_);
            component_list_.Add(recast_gauge_);
            component_list_.Add(tp_text_);
            component_list_.Add(button_icon_);
            component_list_.Add(data_);
            component_list_.Add(cursor_);
            component_list_.Add(frame_);
            component_list_.Add(event_);
        }

        /// <summary>
        /// Lets each part drop its scene references; the icon and frame also clear their images
        /// first through their own Reset.
        /// </summary>
        void OnDestroy()
        {
            for (int i = 0; i < component_list_.Count; ++i)
            {
                component_list_[i].OnDestroy();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(InitArgs args)
        {
            // Renames the GameObject so buttons can be told apart in the hierarchy, e.g. index 2
            // gives AbilityButton_2.
            name = string.Format("AbilityButton_{0}", args.index_);
            for (int i = 0; i < component_list_.Count; ++i)
            {
                component_list_[i].Init(args);
            }
        }

        /// <summary>
        /// Only the name label is ticked; its timer swaps the name and count texts every
        /// kChangeInterval seconds.
        /// </summary>
        void Update()
        {
            if (name_label_ != null)
            {
                name_label_.Update(Time.deltaTime);
            }
        }

        /// <summary>
        /// ボタンの状態
        /// </summary>
        public void SetEnable(CpBattleCommandButtonEnable enable_data)
        {

            // Every part receives the same state object: the recast gauge reads ReCastRate, the
            // icon reads ButtonMode and IsLock, and the data part stores ButtonMode.
            for (int i = 0; i < component_list_.Count; ++i)
            {
                component_list_[i].SetEnable(enable_data);
            }
        }

        /// <summary>
        /// 使用Tpを設定
        /// </summary>
        public void SetTp(double tp)
        {
            if (tp_text_ != null)
            {
                tp_text_.SetTp(tp);
            }
        }

        ///<summary>
        ///フレームの色設定
        ///</summary>
        public void SetFrameColor(Color c)
        {
            if (frame_ != null)
            {
                frame_.SetColor(c);
            }
        }

        /// <summary>
        /// 使用回数を設定
        /// </summary>
        public void SetUseCount(int used, int max)
        {
            // Goes only to the name label, which ignores it if Init received no ability.
            if (name_label_ != null)
            {
                name_label_.SetCount(used, max);
            }
        }

        /// <summary>
        /// Only stores the level in the data part; nothing in this class displays it.
        /// </summary>
        public void SetLevel(int level)
        {
            if (data_ != null)
            {
                data_.Level = level;
            }
        }

        /// <summary>
        /// 能力ボタンのデータを取得
        /// </summary>
        public AbilityButtonData GetData()
        {
            // Returns the live part rather than a snapshot, so the caller sees later Init and
            // SetEnable changes.
            return data_;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Only the icon and frame override Reset, clearing the item image and the index
            // sprite; the other parts keep their state.
            for (int i = 0; i < component_list_.Count; ++i)
            {
                component_list_[i].Reset();
            }
        }

        public void CursorUIEnable(bool flg)
        {
            if (cursor_ != null)
            {
                cursor_.CursorUIEnable(flg);
            }
        }

        /// <summary>
        /// When flg is false, this hides the label and TP roots, disables the button component and
        /// shows the disable overlay. The label and TP text stay hidden whatever flg is while they
        /// are in their none_draw_ state.
        /// </summary>
        public void SetBackObjectEnable(bool flg)
        {
            if (name_label_ != null)
            {
                name_label_.TextEnable(flg);
            }

            if (tp_text_ != null)
            {
                tp_text_.TextEnable(flg);
            }

            if (button_icon_ != null)
            {
                button_icon_.SetDisableImage(!flg);
            }

            if (event_ != null)
            {
                event_.SetButtonUIEnable(flg);
            }
        }

        /// <summary>
        /// Replaces the index sprite set by Init; Reset clears it again.
        /// </summary>
        public void SetIndexSprite(Sprite new_sprite)
        {
            frame_.SetIndexSprite(new_sprite);
        }

        /// <summary>
        /// 能力ボタン部品
        /// </summary>
        public class IAbilityButton
        {
            /// <summary>
            /// All four hooks are empty, so each part overrides only the ones it needs while the
            /// button can still call every hook on every part.
            /// </summary>
            public virtual void Init(InitArgs args)
            {
            }

            public virtual void OnDestroy()
            {
            }

            public virtual void SetEnable(CpBattleCommandButtonEnable data)
            {
            }

            public virtual void Reset() { }

        }

        [System.Serializable]
        public class AbilityNameLabel : IAbilityButton
        {
            [SerializeField]
            GameObject root_;

            [SerializeField]
            Text ability_name_;

            [SerializeField]
            Text ability_count_;

            /// <summary>
            /// Set only by SetCount when max is at least 1; until then Change does nothing, so only
            /// the name stays visible.
            /// </summary>
            bool is_valid_ = false;

            /// <summary>
            /// Seconds between swaps; it is loaded into interval_ by Init and again after each
            /// swap.
            /// </summary>
            [SerializeField]
            float kChangeInterval = 3.0f;

            float interval_ = 0.0f;

            /// <summary>
            /// For example, used 2 and max 3 give 2/3回.
            /// </summary>
            static readonly string kCountFormat = "{0}/{1}回";

            bool none_draw_ = false;

            #region properties
            /// <summary>
            /// Let other code replace the Text references wired in the Inspector.
            /// </summary>
            public Text AbilityName { set { ability_name_ = value; } }

            public Text AbilityCount { set { ability_count_ = value; } }
            #endregion properties

            public override void OnDestroy()
            {
                ability_name_ = null;
                ability_count_ = null;
            }

            /// <summary>
            /// 初期化
            /// </summary>
            public override void Init(CpBattleAbilityButton.InitArgs args)
            {
                if (args.ability_ == null)
                {
                    // Keeps SetCount and TextEnable switched off until a later Init with an
                    // ability.
                    none_draw_ = true;
                    if (ability_name_ != null)
                    {
                        ability_name_.gameObject.SetActive(false);
                    }
                    if (ability_count_ != null)
                    {
                        ability_count_.gameObject.SetActive(false);
                    }
                    return;
                }
                none_draw_ = false;
                // Restarts the timer so the name shows for a full interval before the first swap.
                interval_ = kChangeInterval;
                if (ability_name_ != null)
                {
                    ability_name_.text = args.ability_.Name;
                    ability_name_.gameObject.SetActive(true);
                }
                if (ability_count_ != null)
                {
                    // The count starts hidden while the name shows, so each later toggle in Change
                    // keeps them taking turns.
                    ability_count_.gameObject.SetActive(false);
                }
            }

            public void SetCount(int used, int max)
            {
                if (none_draw_)
                {
                    return;
                }
                // A max of 0 or less clears is_valid_, which stops the swap in Change, but the
                // count text below is still written.
                is_valid_ = false;
                if (max >= 1)
                {
                    is_valid_ = true;
                }

                Color c = Color.white;
                // Red once the uses are spent, e.g. 3 used of 3; with max 0, any used value of 0
                // or more is also red.
                if (used >= max)
                {
                    c = Color.red;
                }
                if (ability_count_ != null)
                {
                    ability_count_.text = string.Format(kCountFormat, used, max);
                    ability_count_.color = c;
                }

            }

            public void Update(float deltaTime)
            {
                // The timer runs even when swapping is off, and it restarts either way, so after
                // SetCount enables swapping the first swap comes within one interval.
                interval_ -= deltaTime;
                if (interval_ <= 0.0f)
                {
                    Change();
                    interval_ = kChangeInterval;
                }
            }

            void Change()
            {
                if (!is_valid_)
                {
                    return;
                }

                if (ability_name_ != null)
                {
                    // Each text's own active flag is flipped, so with the default 3 seconds the
                    // name shows for 0–3 s, the count for 3–6 s, and so on.
                    ability_name_.gameObject.SetActive(!ability_name_.gameObject.activeSelf);
                }

                if (ability_count_ != null)
                {
                    ability_count_.gameObject.SetActive(!ability_count_.gameObject.activeSelf);
                }
            }

            /// <summary>
            /// Toggles only the shared root, not the two texts, so which text was showing survives
            /// a hide and show.
            /// </summary>
            public void TextEnable(bool flg)
            {
                if (none_draw_)
                {
                    flg = false;
                }

                if (root_ != null)
                {
                    root_.SetActive(flg);
                }
            }
        }

        [System.Serializable]
        public class AbilityReCastGauge : IAbilityButton
        {
            [SerializeField]
            Image recast_image_;

            /// <summary>
            /// The fill follows ReCastRate directly, e.g. 0.25 fills a quarter of the gauge.
            /// </summary>
            public override void SetEnable(CpBattleCommandButtonEnable data)
            {
                if (recast_image_ != null)
                {
                    recast_image_.fillAmount = data.ReCastRate;
                }
            }

            public override void OnDestroy()
            {
                recast_image_ = null;
            }

        }

        [System.Serializable]
        public class AbilityTpText : IAbilityButton
        {
            [SerializeField]
            GameObject root_;

            [SerializeField]
            Text tp_;

            bool none_draw_ = false;

            /// <summary>
            /// Shows or hides the cost right away from InitArgs.use_tp_; a later SetTp can replace
            /// it.
            /// </summary>
            public override void Init(InitArgs args)
            {
                SetTp(args.use_tp_);
            }

            /// <summary>
            /// Tpを設定
            /// </summary>
            public void SetTp(double tp)
            {
                // Any positive cost is shown as its ToString text, e.g. 15 shows 15.
                if (tp > 0.0f)
                {
                    none_draw_ = false;
                    tp_.text = tp.ToString();
                    tp_.gameObject.SetActive(true);
                    if (root_ != null)
                    {
                        root_.SetActive(true);
                    }
                }
                else
                {
                    // A zero cost sets none_draw_, so TextEnable keeps hiding it until a later
                    // positive SetTp.
                    none_draw_ = true;
                    tp_.gameObject.SetActive(false);
                    if (root_ != null)
                    {
                        root_.SetActive(false);
                    }
                }
            }

            public override void OnDestroy()
            {
                root_ = null;
                tp_ = null;
            }

            /// <summary>
            /// Toggles only the root; a zero cost stays hidden even when flg is true.
            /// </summary>
            public void TextEnable(bool flg)
            {
                if (none_draw_)
                {
                    flg = false;
                }

                if (root_ != null)
                {
                    root_.SetActive(flg);
                }
            }
        }

        [System.Serializable]
        public class AbilityButtonIcon : IAbilityButton
        {
            [SerializeField]
            CpItemIcon ability_image_;

            [SerializeField]
            GameObject ability_lock_image_;

            [SerializeField]
            GameObject disable_image_;

            /// <summary>
            /// Loads the icon for the item type and id, and clears any lock mark left over from an
            /// earlier Init.
            /// </summary>
            public override void Init(InitArgs args)
            {
                if (ability_image_ != null)
                {
                    ability_image_.SetItemImage((EnumDefine.ASSET_CATEGORY)args.item_type_,args.item_id_);
                }

                if(ability_lock_image_ != null)
                {
                    ability_lock_image_.SetActive(false);
                }
            }

            public override void OnDestroy()
            {
                // Clears the image before dropping the reference, because Reset does nothing once
                // ability_image_ is null.
                Reset();
                ability_image_ = null;
                ability_lock_image_ = null;
            }

            public override void SetEnable(CpBattleCommandButtonEnable data)
            {
                // Any mode other than Active turns the icon gray. The lock mark follows IsLock,
                // which the two-argument CpBattleCommandButtonEnable constructor sets only for
                // Seal.
                var active = (data.ButtonMode == CpBattleUICommandControl.ButtonMode.Active);

                if (ability_image_ != null)
                {
                    ability_image_.Color = active ? Color.white : Color.gray;
                }

                if(ability_lock_image_ != null)
                {
                    ability_lock_image_.SetActive(data.IsLock);
                }
            }

            /// <summary>
            /// The overlay shows when flg is true; SetBackObjectEnable passes the opposite of its
            /// own flag.
            /// </summary>
            public void SetDisableImage(bool flg)
            {
                if (disable_image_ != null)
                {
                    disable_image_.SetActive(flg);
                }
            }

            public override void Reset()
            {
                if (ability_image_ != null)
                {
                    ability_image_.ResetItemImage();
                }
            }
        }

        /// <summary>
        ///  アビリティボタンが持つデータ
        /// </summary>
        [System.Serializable]
        public class AbilityButtonData : IAbilityButton
        {


            /// <summary>
            /// Has no SerializeField, so Unity does not serialize it and it is set only by Init at
            /// runtime.
            /// </summary>
            AbilityTable.AbilityData ability_data_;

            [SerializeField]
            CpBattleUICommandControl.ButtonMode mode_;

            /// <summary>
            /// CpBattleAbilitySheet matches buttons on this value, and GetButtonMaxIndex takes the
            /// largest one.
            /// </summary>
            [SerializeField]
            int index_ = -1;

            /// <summary>
            /// Stays -1 until SetLevel is called.
            /// </summary>
            [SerializeField]
            int level_ = -1;

            public int Level
            {
                get
                {
                    return level_;
                }
                set
                {
                    level_ = value;
                }
            }

            public override void Init(InitArgs args)
            {
                index_ = args.index_;
                ability_data_ = args.ability_;
            }

            public override void OnDestroy()
            {
                ability_data_ = null;
            }

            public override void SetEnable(CpBattleCommandButtonEnable data)
            {
                // Keeps the last mode so callers can read ButtonMode later without the enable
                // object.
                mode_ = data.ButtonMode;
            }

            public int Index { get { return index_; } }

            public AbilityTable.AbilityData AbilityData { get { return ability_data_; } }

            public CpBattleUICommandControl.ButtonMode ButtonMode { get { return mode_; } }

        }

        [System.Serializable]
        public class AbilityButtonCursor : IAbilityButton
        {
            [SerializeField]
            GameObject cursor_;

            /// <summary>
            /// The cursor has no Init or Reset, so its visibility carries over through Init and
            /// Reset.
            /// </summary>
            public void CursorUIEnable(bool flg)
            {
               
                if (cursor_ != null)
                {
                    cursor_.SetActive(flg);
                }
            }

            public override void OnDestroy()
            {
                cursor_ = null;
            }
        }


        [System.Serializable]
        public class AbilityButtonFrame : IAbilityButton
        {
            [SerializeField]
            Image frame_;

            [SerializeField]
            Image index_;

            /// <summary>
            /// Sets overrideSprite and leaves the Image's own sprite untouched; Reset sets it back
            /// to null so the Image shows its own sprite again.
            /// </summary>
            public override void Init(InitArgs args)
            {
                if (index_ != null)
                {
                    index_.overrideSprite = args.index_sprite_;
                }
            }

            public void SetColor(Color c)
            {
                if(frame_!= null)
                {
                    frame_.color = c;
                }
            }

            public void SetIndexSprite(Sprite new_sprite)
            {
                if(index_!=null)
                {
                    index_.overrideSprite = new_sprite;
                }
            }

            public override void OnDestroy()
            {
                // Resets before dropping the references, because Reset needs index_ to clear the
                // sprite.
                Reset();
                frame_ = null;
                index_ = null;
            }

            public override void Reset()
            {
                if (index_ != null)
                {
                    index_.overrideSprite = null;
                }
            }
        }

        [System.Serializable]
        public class AbilityButtonEvent : IAbilityButton
        {
            [SerializeField]
            CpBattleButtonUI button_ui_;

            /// <summary>
            /// Toggles only the component's enabled flag and leaves its GameObject active; this
            /// part overrides no hooks, so Init, SetEnable and Reset leave it alone.
            /// </summary>
            public void SetButtonUIEnable(bool flg)
            {
                if (button_ui_ == null)
                {
                    return;
                }
                button_ui_.enabled = flg;
            }
        }


    }
}
