/*
 * Drives one equipment entry in a selection list. SetUp stores a status object and three flags,
 * then fills the item icon, the selection frame, the grayout overlay and the text fields from that
 * status. Awake must bind the child UI references into components_ before any of this runs,
 * because every view method reads them. SetUp runs IconViewChange (through SetSelectedIndex and
 * directly) before CheckAndGrayOut, so CheckAndGrayOut leaves the final state of the overlay and
 * the explanation text. Long presses are reported through LongTapCallback from a handler component
 * that is added on the first SetUp.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpSelectEquipColumn : MonoBehaviour
    {
        //------------------------ Variables

        bool is_selectable_;
        /// <summary>
        /// Holds the child UI references that Awake fills through UnityExtensionMethod.Bind. Every
        /// field except icon_jem and frame is used below without a null check, so those others must
        /// be bound.
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            /// <summary>サムネ</summary>
            public UnityEngine.UI.Image thumb;
            /// <summary>選択不可文言</summary>
            public UnityEngine.UI.Text alert_txt_var;
            /// <summary>金枠フレーム</summary>
            public UnityEngine.UI.Image frame;
            /// <summary>選択可不可グレーアウト</summary>
            public UnityEngine.UI.Image btn_ov;
            /// <summary>説明文</summary>
            public UnityEngine.UI.Text txt_explain_gray_var;
            /// <summary>MAXアイコン</summary>
            public Transform tximg_max_var;
            /// <summary>レベル文言</summary>
            public UnityEngine.UI.Text level_var;
            /// <summary>最大レベル数字</summary>
            public UnityEngine.UI.Text max_level_number;
            /// <summary> 武器名テキスト</summary>
            public UnityEngine.UI.Text eq_name_var;
            /// <summary>アイラベル</summary>
            public UnityEngine.UI.Image il_label;
            /// <summary>MWラベル</summary>
            public UnityEngine.UI.Image mw_label;
            /// <summary>IL/MW数値テキスト</summary>
            public UnityEngine.UI.Text il_var;


            /// <summary>限界突破数文言</summary>
            public UnityEngine.UI.Text limit_break_tx_var;
            /// <summary>限界突破MAXアイコン</summary>
            public Transform limit_break_max_var;

            /// <summary> 宝石アイコン</summary>
            public UnityEngine.UI.Image icon_jem;
            /// <summary>特殊アイコン</summary>
            public Transform eq_special_var;

        }
        private Components components_ = new Components();


        /// <summary>装備ステータス</summary>
        public CpEquipmentStatusInfo EquipStatus { get { return status_; } }

        /// <summary>
        /// Binding in Awake gives SetUp, SetupView and CheckAndGrayOut their references before a
        /// caller can use the column.
        /// </summary>
        private void Awake()
        {
            // ITransformToClassBinder
            UnityExtensionMethod.Bind(components_, transform);
        }
        /// <summary>
        /// Null until the first SetUp. IconViewChange checks for null, while SetupView and
        /// CheckAndGrayOut assume it is set.
        /// </summary>
        protected CpEquipmentStatusInfo status_;
        /// <summary>
        /// Created once by SetUp and kept, so later SetUp calls reuse the same handler instead of
        /// stacking components on the GameObject.
        /// </summary>
        private CpApplicationUIBase.LongPressHandler long_tap_;

        public System.Action<CpSelectEquipColumn> TapCallback;
        public System.Action<CpSelectEquipColumn> LongTapCallback;
        public System.Action<CpSelectEquipColumn> SelectCallback;

        /// <summary>
        /// Backing field for both ItemIcon and ItemICon. The column owns this icon and destroys it
        /// when a new icon is assigned.
        /// </summary>
        protected CpItemIcon item_icon_;

        /// <summary>
        /// Stored by SetUp and read by CheckAndGrayOut and IconViewChange to decide the grayout and
        /// the explanation text.
        /// </summary>
        protected bool favorite_grayout_;
        protected bool cannot_limitbreak_grayout_;
        /// <summary>
        /// Load request for this column's sprite; CancelLoadSprite flags it canceled and clears it.
        /// </summary>
        public CpApplicationUIBase.LoadSpriteQueInfo LoadSpriteInfo;

        public void SetUp(CpEquipmentStatusInfo status, bool is_selectable, bool favorite_grayout, bool cannot_limitbreak_grayout)
        {
            // The flags and status must be stored before SetSelectedIndex, because its
            // IconViewChange call reads status_ and favorite_grayout_. With status_ still null on
            // the first call, the icon update would be skipped.
            favorite_grayout_ = favorite_grayout;
            cannot_limitbreak_grayout_ = cannot_limitbreak_grayout;
            status_ = status;
            is_selectable_ = is_selectable;
            SetSelectedIndex(status.SelectedIndex);
            if (long_tap_ == null)
            {
                long_tap_ = base.gameObject.AddComponent<CpApplicationUIBase.LongPressHandler>();
                // Registers OnLongTapEvent with a 0.5 threshold, the same value the table cell
                // uses for kLongTapJudgeTime.
                long_tap_.SetUp(new System.Action<UnityEngine.GameObject>(OnLongTapEvent), 0.5f);
            }

            if (components_.icon_jem != null) { components_.icon_jem.gameObject.SetActive(status.IsSpecialRoute); }

            // ItemICon is read without a null check, so an icon must be assigned first; the table
            // cell's SetUp does this before Layout reaches here.
            ItemICon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, status.ThumbnailPath);

            ItemICon.SetElement(status.Element);

            IconViewChange();

            // CheckAndGrayOut runs after IconViewChange, so it decides the final grayout overlay
            // and explanation text.
            CheckAndGrayOut();

            SetupView();
        }

        private void DefaultView()
        {
            components_.level_var.NotSettingString();
            components_.max_level_number.NotSettingString();
            components_.eq_name_var.NotSettingString();

        }
        /// <summary>
        /// Reads status_ without a null check, so it must follow SetUp.
        /// </summary>
        public void SetupView()
        {
            components_.eq_name_var.text = status_.EquipmentData.Name;


            // At max level the level text turns yellow and the MAX icon shows; otherwise the text
            // is white and the icon is hidden.
            bool is_max = status_.IsLevelMax;
            components_.level_var.SetColor(is_max ? EnumDefine.TEXT_COLOR_TYPE.CRM_YELLOW : EnumDefine.TEXT_COLOR_TYPE.WHITE);

            components_.level_var.text = status_.Level.Value.ToString();
            components_.max_level_number.text = status_.MaxLevel.ToString();
            components_.tximg_max_var.gameObject.SetActive(is_max);

            // IL/MW設定
            components_.il_var.text = status_.RarityId != (int)EnumDefine.RARITY.MW ? status_.EquipmentData.parameter_level_.ToString() : "-";
            // Exactly one of the two labels is visible. The MW rarity shows the MW label with "-"
            // as the value, and any other rarity shows the IL label with the equipment's
            // parameter_level_.
            components_.il_label.gameObject.SetActive(!(status_.RarityId == (int)EnumDefine.RARITY.MW));
            components_.mw_label.gameObject.SetActive(status_.RarityId == (int)EnumDefine.RARITY.MW);


            // 限界突破設定
            bool is_break_rank_max = status_.IsLimitBrakeRankMax;
            // Follows the same pattern as the level: yellow text and the MAX icon when the
            // limit-break rank is at its maximum, white and hidden otherwise.
            components_.limit_break_tx_var.SetColor(is_break_rank_max ?
                EnumDefine.TEXT_COLOR_TYPE.CRM_YELLOW :
                EnumDefine.TEXT_COLOR_TYPE.WHITE);

            components_.limit_break_tx_var.text = status_.LimitBreakRank.Value.ToString();
            components_.limit_break_max_var.gameObject.SetActive(is_break_rank_max);
            components_.eq_special_var.gameObject.SetActive(status_.IsSpecial);

        }

        /// <summary>お気に入りグレーフラグ</summary>
        public bool FavoriteGrayOut { get { return favorite_grayout_; } }
        /// <summary>限界突破不可能グレーフラグ</summary>
        public bool CanNotLimitbreakGrayOut { get { return cannot_limitbreak_grayout_; } }

        /// <summary>素材として選べるかチェックしグレーアウト設定</summary>
        public virtual void CheckAndGrayOut()
        {
            // Each call starts from no grayout and a hidden explanation and re-evaluates from
            // there, so a column set up again for other equipment does not keep its old state.
            GrayoutColumn(false);
            components_.txt_explain_gray_var.gameObject.SetActive(false);
            // お気に入りグレーアウトの時はセットできない
            if (favorite_grayout_ && !status_.CanSelectMaterial)
            {
                // Example: favorite_grayout_ true with CanSelectMaterial false grays the column
                // and shows the explanation. The limit-break case below grays the column without
                // any text, and either case alone is enough to gray it.
                GrayoutColumn(true);
                components_.txt_explain_gray_var.gameObject.SetActive(true);
            }
            // 限界突破不可能な武器の場合はセットできない
            if (cannot_limitbreak_grayout_ && (!status_.HaveMaterialsForLimitbreak))
            {
                GrayoutColumn(true);
            }
            // The alert text is hidden on every call; nothing in this class turns it on.
            components_.alert_txt_var.gameObject.SetActive(false);
        }
        /// <summary>選択順番をセットし選択状態にする</summary>
        public void SetSelectedIndex(int index)
        {
            // SelectNumIcon receives the raw index, including negative values.
            if (ItemIcon != null)
            {
                ItemIcon.SelectNumIcon(index);
            }
            if (components_.frame != null)
            {
                // An index of 0 or more counts as selected, so -1 turns the frame off and 0 turns
                // it on.
                Selected(index >= 0);
            }

            // 装備中表示
            IconViewChange();

        }

        /// <summary>枠を選択状態にする</summary>
        public void Selected(bool selected)
        {
            if (components_.frame != null)
            {
                components_.frame.gameObject.SetActive(selected);
            }
        }
        /// <summary>装備中フラグを設定</summary>
        private void IconViewChange()
        {
            // Does nothing until both a status and an icon exist.
            if (status_ != null && ItemIcon != null)
            {
                CpItemIcon.EQUIP_TYPE equip = CpItemIcon.EQUIP_TYPE.NON;
                // The checks run in priority order and only the first true flag counts. Equipment
                // that is both equipped and in the closet therefore shows NORMAL.
                if (status_.IsEquiped)
                {
                    equip = CpItemIcon.EQUIP_TYPE.NORMAL;
                }
                else if (status_.IsInAuxiliary)
                {
                    equip = CpItemIcon.EQUIP_TYPE.SUB;
                }
                else if (status_.IsInAvatar)
                {
                    equip = CpItemIcon.EQUIP_TYPE.AVATAR;
                }
                else if (status_.IsInCloset)
                {
                    equip = CpItemIcon.EQUIP_TYPE.CLOSET;
                }
                else
                {
                    equip = CpItemIcon.EQUIP_TYPE.NON;
                }

                ItemIcon.EquipedIcon(equip);

                // The lock icon mirrors IsFavorite.
                ItemIcon.LockIcon(status_.IsFavorite);

                // お気に入りグレーアウトの場合説明文入れる
                if (favorite_grayout_ && !status_.CanSelectMaterial)
                {
                    // This only ever turns the explanation on; CheckAndGrayOut is what clears it.
                    components_.txt_explain_gray_var.gameObject.SetActive(true);
                }
            }
        }
        /// <summary>ItemIconを設定</summary>
        public CpItemIcon ItemIcon
        {
            get { return item_icon_; }
            // Destroys the previous icon's GameObject before taking the new one, so the column
            // holds a single icon at a time.
            set
            {
                if (item_icon_ != null)
                {
                    Destroy(item_icon_.gameObject);
                    item_icon_ = null;
                }
                item_icon_ = value;
                // SetParent with worldPositionStays false keeps the icon's local layout under the
                // thumbnail. The width and height are then copied from the thumbnail's sizeDelta.
                item_icon_.RectTransform.SetParent(components_.thumb.gameObject.transform, false);
                item_icon_.Width = components_.thumb.GetComponent<RectTransform>().sizeDelta.x;
                item_icon_.Height = components_.thumb.GetComponent<RectTransform>().sizeDelta.y;
                // Sibling index 0 draws the icon first, behind the thumbnail's other children.
                item_icon_.RectTransform.SetSiblingIndex(0);
            }
        }
        /// <summary>長タップイベント</summary>
        private void OnLongTapEvent(GameObject target)
        {
            // Passes this column, not the tapped GameObject, to the listener.
            if (LongTapCallback != null) LongTapCallback(this);
        }
        /// <summary>アイコン</summary>
        public CpItemIcon ItemICon { get { return item_icon_; } }

        /// <summary>Shows the thumbnail hidden while it loaded.</summary>
        public void ViewDelay()
        {
            // Needs an icon assigned, because item_icon_ is read without a null check.
            item_icon_.ItemImageActive(true);
        }

        /// <summary>リソース読み込みをキャンセルする</summary>
        public void CancelLoadSprite()
        {
            if (LoadSpriteInfo != null)
            {
                // Setting canceled on the shared request object and dropping the reference makes a
                // second call do nothing.
                LoadSpriteInfo.canceled = true;
                LoadSpriteInfo = null;
            }
        }
        /// <summary>
        /// Mirrors whether btn_ov is active; GrayoutColumn is the only place that changes either
        /// one.
        /// </summary>
        private bool _gray = false;
        /// <summary>グレーアウト表示中かどうか</summary>
        public bool IsGray { get { return _gray; } }

        /// <summary>グレーアウトON/OFF</summary>
        public void GrayoutColumn(bool grayout)
        {
            _gray = grayout;
            components_.btn_ov.gameObject.SetActive(_gray);
        }

        /// <summary>選択可能かどうか</summary>
        public bool IsSelectable { get { return is_selectable_; } }
    }
}
