/*
 * Shows a detail popup in one of two layouts: a material-style item layout (not_equip) or an
 * equipment layout (equip) with level, limit-break, stats, resistances and an experience gauge.
 * Awake binds the child components once and routes every button, toggle and background press into
 * the public events, each gated on the popup being open and the event having a subscriber. The two
 * SetUp overloads fill the layouts, sharing one item icon that is created on first use and moved
 * into whichever area the current layout needs. Open and Close turn scrolling off while the popup
 * animates, and CompleteOpenAnimation turns it back on.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アイテムの詳細や装備画面の詳細のポップアップ
    /// </summary>
    public class CpEquipmentStatusDetailPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// Filled by Bind from the child transforms in Awake; fields marked
        /// NecessityComponent(true) are passed to the binder as required, and the rest are used by
        /// SetUp without null checks.
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            // アイテム所持枠のアイコン
            public CpItemIcon item_icon;

            public Transform not_equip;

            /// <summary>ポップアップのタイトル</summary>
            public Text item_status_title_var;

            /// <summary>ポップアップのアイテムのアイコンを表示させる場所</summary>
            public Transform item_icon_area_var;

            /// <summary>ポップアップのアイテムの名前</summary>
            public Text item_name_text_var;

            /// <summary>ポップアップのアイテムの詳細テキスト</summary>
            public Text item_detail_text_var;

            /// <summary>ポップアップを閉じるボタン</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Button item_close_btn_var;
            [TransformToClassBinder.NecessityComponent(true)]
            public Toggle toggle_item_protected_var;

            public Transform item_possession;

            /// <summary>アイテム所持枠のアイコンのテキスト</summary>
            public Text item_possession_count_text;

            public Text item_possession_count_max_text;

            public Transform equip;

            /// <summary>装備詳細ポップアップのタイトル</summary>
            public Text euqipment_status_title_var;

            /// <summary>ポップアップの装備品のアイテムの名前</summary>
            public Text popup_detail_item_name_var;

            /// <summary>ポップアップの装備品の画像</summary>
            public Transform popup_detail_item_img_var;

            /// <summary>装備のLv.の最大時のラベル</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Transform lv_max_img;

            /// <summary>Lv.の数字</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Text txt_lv_numer;

            public Text max_level_number;

            /// <summary>最大リミブレのレイアウト。最大の時に開くレイアウト</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Transform limit_max_layout;

            /// <summary>限界突破ランク</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Text txt_limit_numer;

            /// <summary>リミットブレイクのラベル</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Image il_label;

            /// <summary>武器のラベル</summary>
            public Image mw_label;

            public Transform status_container;

            /// <summary>装備品のHPのステータス</summary>
            public Text popup_detail_crnt_hp_var;

            /// <summary>装備品のSTRのステータス</summary>
            public Text popup_detail_crnt_str_var;

            /// <summary>装備品のINTのステータス</summary>
            public Text popup_detail_crnt_int_var;

            /// <summary>装備品のVITのステータス</summary>
            public Text popup_detail_crnt_vit_var;

            /// <summary>装備品のMNDのステータス</summary>
            public Text popup_detail_crnt_mnd_var;

            /// <summary>装備品のAGIのステータス</summary>
            public Text popup_detail_crnt_agi_var;

            /// <summary>装備品のHITのステータス</summary>
            public Text popup_detail_crnt_hit_var;

            /// <summary>装備品のDODGEのステータス</summary>
            public Text popup_detail_crnt_dodge_var;

            /// <summary>装備品のCRIのステータス</summary>
            public Text popup_detail_crnt_cri_var;

            /// <summary>装備品のFIRE属性のステータス</summary>
            public Text att_fire_txt_var;

            /// <summary>装備品のWIND属性のステータス</summary>
            public Text att_wind_txt_var;

            /// <summary>装備品のTHUNDER属性のステータス</summary>
            public Text att_thunder_txt_var;

            /// <summary>装備品のWATER属性のステータス</summary>
            public Text att_water_txt_var;

            /// <summary>装備品のSHINE属性のステータス</summary>
            public Text att_shine_txt_var;

            /// <summary>装備品のDARK属性のステータス</summary>
            public Text att_dark_txt_var;

            /// <summary>次のレベルまでの経験値</summary>
            public Text next_txt_at_var;

            /// <summary>経験値のゲージ部分</summary>
            public RectMask2D gage_mask_var;

            public Transform equip_detail_container;

            /// <summary>装備品の説明</summary>
            public Text equipment_detail_txt_var;

            /// <summary>ポップアップを閉じるボタン</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Button btn_close_var;

            public Transform btn_area_double;

            /// <summary>強化ボタン</summary>
            public Button btn_strengthen_var;

            [TransformToClassBinder.NecessityComponent(true)]
            public Toggle toggle_protected_var;

            /// <summary>触媒のキンドアイコン</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Image eq_kine_pos_icon_var;

            /// <summary>触媒のキンドアイコン</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Image eq_kine_job_icon_var;

            public Text maxp_tx_var;

            public Transform pl_bg;
            public Text pl_tx_var;

            /// <summary>限界突破ボタン</summary>
            [TransformToClassBinder.NecessityComponent(true)]
            public Button btn_limitbrake_var;

            public Transform euqipment_possession;
            public Text euqipment_possession_count_text;
            public Text euqipment_possession_count_max_text;

            [TransformToClassBinder.NecessityComponent(true)]
            public ScrollRect scroll_rect;
        }

        /// <summary>
        /// Readonly so the bound references stay with this one instance; item_icon is the only
        /// member assigned after Bind, lazily by the SetUp overloads.
        /// </summary>
        private readonly Components ui_ = new Components();

        /// <summary>
        /// Kept by the equipment SetUp; the rest of that method reads from both this field and its
        /// own parameter, which hold the same object at that point.
        /// </summary>
        private CpEquipmentStatusInfo equipment_status_info_;

        /// <summary>
        /// Full width of the experience gauge mask, read once from the layout the first time the
        /// equipment layout is shown; Vector2.zero means it has not been read yet.
        /// </summary>
        private Vector2 max_gage_width_ = Vector2.zero;

        /// <summary>未設定の場合</summary>
        private readonly string kQuestionMark = "?";

        /// <summary>
        /// Raised by the strengthen button only while the popup is open; subscribers decide what
        /// strengthening does.
        /// </summary>
        public event Action OnClickStrEvent;
        /// <summary>
        /// Raised by the limit-break button, which the equipment SetUp disables when the rank is
        /// already at its maximum.
        /// </summary>
        public event Action OnClickLbEvent;
        /// <summary>
        /// Raised by either close button and by a background press, so subscribers see all three
        /// paths the same way.
        /// </summary>
        public event Action OnClickCloseEvent;
        /// <summary>
        /// Carries the new isOn value of whichever protect toggle is showing in the current layout.
        /// </summary>
        public event Action<bool> OnChangeLockEvent;

        /// <summary>
        /// Bind must run before anything else here, because every line after it reads fields that
        /// Bind fills.
        /// </summary>
        private void Awake()
        {
            // BindするのはAwakeがベスト、初期化するのはStartがベスト
            ui_.Bind(transform);

            // Both layouts start hidden so nothing shows until a SetUp overload picks one.
            ui_.not_equip.gameObject.SetActive(false);
            ui_.equip.gameObject.SetActive(false);
            // The max-level notice stays hidden until ShowLvMaxAttension is called.
            ui_.maxp_tx_var.gameObject.SetActive(false);

            // The IsOpened check drops clicks that land during the close, or before the popup is
            // opened; the null check makes raising the event with no subscriber a no-op.
            ui_.item_close_btn_var
                .OnClickAsObservable()
                .Where(_ => IsOpened && OnClickCloseEvent != null)
                .Subscribe(_ => OnClickCloseEvent());
            // Protect toggle of the item layout; a value change made while the popup is closed is
            // not forwarded.
            ui_.toggle_item_protected_var
                .OnValueChangedAsObservable()
                .Where(_ => IsOpened && OnChangeLockEvent != null)
                .Subscribe(is_on => OnChangeLockEvent(is_on));
            // 右下の閉じるボタン
            ui_.btn_close_var
                .OnClickAsObservable()
                .Where(_ => IsOpened && OnClickCloseEvent != null)
                .Subscribe(_ => OnClickCloseEvent());
            // Clicks still arrive only while the button is interactable, so at maximum limit-break
            // rank none reach OnClickLbEvent.
            ui_.btn_limitbrake_var
                .OnClickAsObservable()
                .Where(_ => IsOpened && OnClickLbEvent != null)
                .Subscribe(_ => OnClickLbEvent());
            // Strengthen button of the equipment layout, wired the same way as the others.
            ui_.btn_strengthen_var
                .OnClickAsObservable()
                .Where(_ => IsOpened && OnClickStrEvent != null)
                .Subscribe(_ => OnClickStrEvent());

            // Protect toggle of the equipment layout; these listeners are cleared in OnDestroy.
            ui_.toggle_protected_var
                .OnValueChangedAsObservable()
                .Where(_ => IsOpened && OnChangeLockEvent != null)
                .Subscribe(is_on => OnChangeLockEvent(is_on));

            // Registers the background tap with the base class, with the same open and subscriber
            // checks as the close buttons.
            SetBackgroundButtonEvent(() =>
            {
                // 背景押下時、装備詳細の閉じるボタン押下時と同様の処理をする
                if (IsOpened && OnClickCloseEvent != null)
                {
                    OnClickCloseEvent();
                }
            });
        }

        /// <summary>
        /// 開く
        /// Openの開始と終了のタイミングで、ポップアップのアニメーションが動いているのでスクロール操作は不可能してある
        /// </summary>
        public override void Open()
        {
            // Disabled before base.Open so no drag can move the content while the open animation
            // plays.
            ui_.scroll_rect.enabled = false;
            base.Open();
        }

        public override void CompleteOpenAnimation()
        {
            // Scrolling is turned back on only once the base class reports the open animation as
            // done.
            base.CompleteOpenAnimation();
            ui_.scroll_rect.enabled = true;
        }

        public override void Close()
        {
            // Turned off before the close animation starts, matching Open.
            ui_.scroll_rect.enabled = false;
            base.Close();
        }

        /// <summary>
        /// 素材アイテムの詳細を表示する。
        /// </summary>
        public void SetUp(ItemStatusInfo item , long possession_count ,long possession_max_count , long available_count, string title_label)
        {
            // An empty or null title_label falls back to the text table's item-detail title.
            ui_.item_status_title_var.text = string.IsNullOrEmpty(title_label) ? TextTablePeer.GetText(TextTablePeer.KEY.ITEM_DETAIL_TITLE) : title_label;
            // Both texts are cleared first so the default branch, which sets only the name, does
            // not leave a description from an earlier call.
            ui_.item_name_text_var.text = String.Empty;
            ui_.item_detail_text_var.text = String.Empty;

            // The icon is created once and then reused by later SetUp calls. Each call moves it
            // into the area of the layout it shows.
            if (ui_.item_icon == null)
            {
                // Created without a parent here; the next line places it in the item icon area
                // with worldPositionStays false, so it takes that area's local layout.
                ui_.item_icon = CpItemIcon.Duplicate();
            }
            ui_.item_icon.RectTransform.SetParent(ui_.item_icon_area_var.transform, false);

            // 属性は存在しない
            ui_.item_icon.SetElement(EnumDefine.Element.INVALID);


            // Each case looks its row up in its own table by ItemId and takes thumbnail, name and
            // description from it; GEM, GIL and the default case pass ItemId straight to the icon
            // instead of a thumbnail path.
            switch (item.AssetCategory)
            {
                case EnumDefine.ASSET_CATEGORY.MATERIA:
                    MaterialTable.MaterialData material_data = MaterialTablePeer.GetByPk(item.ItemId);
                    ui_.item_icon.SetItemImage(item.AssetCategory, material_data.ThumbPath);
                    ui_.item_name_text_var.text = material_data.Name;
                    ui_.item_detail_text_var.text = material_data.Description;
                    break;
                case EnumDefine.ASSET_CATEGORY.JOB:
                    JobTable.JobData data = JobTablePeer.GetByPrimaryKey(item.ItemId);
                    ui_.item_icon.SetItemImage(item.AssetCategory, data.ThumbPath);
                    ui_.item_name_text_var.text = data.JobName;
                    ui_.item_detail_text_var.text = data.Description;
                    break;
                case EnumDefine.ASSET_CATEGORY.GEM:
                    ui_.item_icon.SetItemImage(item.AssetCategory, item.ItemId);
                    ui_.item_name_text_var.text = CpItemIcon.GetItemName(item.AssetCategory, item.ItemId);
                    // The detail becomes available_count followed by the item name with no
                    // separator, for example 5 and a name "N" give "5N".
                    ui_.item_detail_text_var.text = string.Format("{0}{1}", available_count, CpItemIcon.GetItemName(item.AssetCategory, item.ItemId));
                    break;
                case EnumDefine.ASSET_CATEGORY.GIL:
                    ui_.item_icon.SetItemImage(item.AssetCategory, item.ItemId);
                    ui_.item_name_text_var.text = CpItemIcon.GetItemName(item.AssetCategory, item.ItemId);
                    // Same format as the GEM case.
                    ui_.item_detail_text_var.text = string.Format("{0}{1}", available_count, CpItemIcon.GetItemName(item.AssetCategory, item.ItemId));
                    break;
                case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
                    ItemExchangeMaterialTable.ItemExchangeMaterialData exchange_data = ItemExchangeMaterialTablePeer.GetByPk(item.ItemId);
                    ui_.item_icon.SetItemImage(item.AssetCategory, exchange_data.ThumbPath);
                    ui_.item_name_text_var.text = exchange_data.Name;
                    ui_.item_detail_text_var.text = exchange_data.Description;
                    break;
                case EnumDefine.ASSET_CATEGORY.GACHA_TICKET:
                    GachaTicketTable.GachaTicketData ticket_data = GachaTicketTablePeer.GetByPk(item.ItemId);
                    ui_.item_icon.SetItemImage(item.AssetCategory, ticket_data.ThumbPath);
                    ui_.item_name_text_var.text = ticket_data.Name;
                    ui_.item_detail_text_var.text = ticket_data.Description;
                    break;
                case EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
                    RecoveryMedicineTable.RecoveryMedicineData recovery_data = RecoveryMedicineTablePeer.GetDataByPrimarykey(item.ItemId);
                    ui_.item_icon.SetItemImage(item.AssetCategory, recovery_data.ThumbPath);
                    ui_.item_name_text_var.text = recovery_data.Name;
                    ui_.item_detail_text_var.text = recovery_data.Description;
                    break;
                
                case EnumDefine.ASSET_CATEGORY.EVENT_RANKING_POINT:
                    EventPointTable.EventPointData event_ranking_data = EventPointTablePeer.GetByPk(item.ItemId);
                    ui_.item_icon.SetItemImage(item.AssetCategory, event_ranking_data.ThumbPath);
                    ui_.item_name_text_var.text = event_ranking_data.Name;
                    ui_.item_detail_text_var.text = event_ranking_data.Description;
                    break;

                case EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK:
                    FaithLimitbreakTable.FaithLimitbreakData faith_data = FaithLimitbreakTablePeer.GetData(item.ItemId);
                    ui_.item_icon.SetItemImage(item.AssetCategory, faith_data.ThumbPath);
                    ui_.item_name_text_var.text = faith_data.Name;
                    ui_.item_detail_text_var.text = faith_data.Description;
                    break;

                default:
                    // No description is set here, so the detail text stays empty.
                    ui_.item_icon.SetItemImage(item.AssetCategory, item.ItemId);
                    ui_.item_name_text_var.text = CpItemIcon.GetItemName(item.AssetCategory, item.ItemId);
                    break; 
            }

            // Raw count with no upper clamp.
            ui_.item_possession_count_text.text = possession_count.ToString();
            //上限がない場合は無制限と表示する
            ui_.item_possession_count_max_text.text = possession_max_count <= 0 || possession_max_count >= long.MaxValue ? CpDefine.NotSettingString : possession_max_count.ToString();

            // Label state is reset for the item layout so it does not keep what an earlier
            // equipment SetUp left.
            ui_.il_label.gameObject.SetActive(true);
            ui_.mw_label.gameObject.SetActive(false);

            // The item layout is shown and the equipment layout hidden, whichever one the previous
            // call used.
            ui_.not_equip.gameObject.SetActive(true);
            ui_.equip.gameObject.SetActive(false);

            // Material items have no protect toggle, so changes to it cannot be raised from this
            // layout.
            ui_.toggle_item_protected_var.gameObject.SetActive(false);
        }

        /// <summary>
        /// 装備の詳細情報を表示する。
        /// </summary>
        public void SetUp(CpEquipmentStatusInfo equipment_status_info , long possession_count , string title_label ,bool can_strengthening = false)
        {
            // Stored before anything else so later reads through equipment_status_info_ see this
            // call's data.
            equipment_status_info_ = equipment_status_info;
            // An empty or null title_label falls back to the text table's equipment-detail title.
            ui_.euqipment_status_title_var.text = string.IsNullOrEmpty(title_label) ? TextTablePeer.GetText(TextTablePeer.KEY.EQUIPMENT_DETAIL_TITLE) : title_label;

            // Equipment of kind ITEM reuses the item layout; every other kind uses the equip
            // layout below.
            if (equipment_status_info.EquipmentKind == EnumDefine.EQUIPMENT_KIND.ITEM)
            {
                
                if (ui_.item_icon == null)
                {
                    // If the icon does not exist yet it is created under the item icon area; the
                    // SetParent after it still moves it there when it was made for the other
                    // layout.
                    ui_.item_icon = CpItemIcon.Duplicate(ui_.item_icon_area_var.transform);
                }
                ui_.item_icon.RectTransform.SetParent(ui_.item_icon_area_var.transform, false);
                
                ui_.item_icon.SetElement(equipment_status_info.Element);
                ui_.item_icon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, equipment_status_info.ThumbnailPath);

                ui_.item_name_text_var.text = equipment_status_info.EquipmentData.Name;
                ui_.item_detail_text_var.text = equipment_status_info.Description;

                ui_.not_equip.gameObject.SetActive(true);
                ui_.equip.gameObject.SetActive(false);
                // The protect toggle is shown only when strengthening is allowed.
                ui_.toggle_item_protected_var.gameObject.SetActive(can_strengthening);
                // If the popup is already open and this changes the value, the assignment goes
                // through the toggle's change observable and raises OnChangeLockEvent.
                ui_.toggle_item_protected_var.isOn = equipment_status_info.IsFavorite;
                ui_.item_possession_count_text.text = possession_count.ToString();
                // The max-count text is set through NotSettingString rather than from a number.
                ui_.item_possession_count_max_text.NotSettingString();
            }
            else
            {
                // Shows the equipment layout and hides the item layout.
                ui_.not_equip.gameObject.SetActive(false);
                ui_.equip.gameObject.SetActive(true);
                
                if (ui_.item_icon == null)
                {
                    // The shared icon goes under the equipment image area, moving out of the item
                    // area if an earlier item SetUp placed it there.
                    ui_.item_icon = CpItemIcon.Duplicate(ui_.popup_detail_item_img_var);
                }
                ui_.item_icon.RectTransform.SetParent(ui_.popup_detail_item_img_var, false);

                if (max_gage_width_ == Vector2.zero)
                {
                    // Read before any gauge resize below, so it holds the full width; later calls
                    // shrink the mask's sizeDelta, which is why the full size is cached.
                    max_gage_width_ = ui_.gage_mask_var.GetComponent<RectTransform>().sizeDelta;
                }

                if (can_strengthening)
                {
                    // Strengthening shows the button area, protect toggle and limit-break button
                    // together; otherwise all three are hidden.
                    ui_.btn_area_double.gameObject.SetActive(true);
                    ui_.toggle_protected_var.gameObject.SetActive(true);
                    ui_.btn_limitbrake_var.gameObject.SetActive(true);
                    // At maximum rank the button is still shown but cannot be pressed.
                    ui_.btn_limitbrake_var.interactable = !equipment_status_info.IsLimitBrakeRankMax;
                }
                else
                {
                    ui_.btn_area_double.gameObject.SetActive(false);
                    ui_.toggle_protected_var.gameObject.SetActive(false);
                    ui_.btn_limitbrake_var.gameObject.SetActive(false);
                }

                ui_.popup_detail_item_name_var.text = equipment_status_info_.EquipmentData.Name;
                bool is_limtbrake_max = equipment_status_info_.IsLimitBrakeRankMax;
                // The max layout appears and the rank number turns deep red only at maximum rank;
                // otherwise the default color is used.
                ui_.limit_max_layout.gameObject.SetActive(is_limtbrake_max);
                ui_.txt_limit_numer.SetColor(is_limtbrake_max ? EnumDefine.TEXT_COLOR_TYPE.DEEP_RED : EnumDefine.TEXT_COLOR_TYPE.DEFAULT);
                ui_.txt_limit_numer.text = equipment_status_info_.LimitBreakRank.Value.ToString();

                // Exactly one of the two labels shows: mw_label for RARITY.MW, il_label for every
                // other rarity.
                ui_.il_label.gameObject.SetActive(equipment_status_info.RarityId != (int)EnumDefine.RARITY.MW);
                ui_.mw_label.gameObject.SetActive(equipment_status_info.RarityId == (int)EnumDefine.RARITY.MW);
                
                bool is_level_max = equipment_status_info_.IsLevelMax;
                // Level is handled like rank: at maximum level the label shows and the number
                // turns deep red.
                ui_.lv_max_img.gameObject.SetActive(is_level_max);
                
                ui_.txt_lv_numer.SetColor(is_level_max ? EnumDefine.TEXT_COLOR_TYPE.DEEP_RED : EnumDefine.TEXT_COLOR_TYPE.DEFAULT);
                ui_.txt_lv_numer.text = equipment_status_info_.Level.Value.ToString();
                
                // MaxLevel is written straight from the info object.
                ui_.max_level_number.text = equipment_status_info.MaxLevel.ToString();

                // The nine base stats are written as plain integers with no formatting.
                ui_.popup_detail_crnt_hp_var.text = equipment_status_info.Status.Hp.ToString();
                ui_.popup_detail_crnt_str_var.text = equipment_status_info.Status.Str.ToString();
                ui_.popup_detail_crnt_int_var.text = equipment_status_info.Status.Int.ToString();
                ui_.popup_detail_crnt_vit_var.text = equipment_status_info.Status.Vit.ToString();
                ui_.popup_detail_crnt_mnd_var.text = equipment_status_info.Status.Mnd.ToString();
                ui_.popup_detail_crnt_agi_var.text = equipment_status_info.Status.Agi.ToString();
                ui_.popup_detail_crnt_hit_var.text = equipment_status_info.Status.Hit.ToString();
                ui_.popup_detail_crnt_dodge_var.text = equipment_status_info.Status.Dodge.ToString();
                ui_.popup_detail_crnt_cri_var.text = equipment_status_info.Status.Cri.ToString();

                ui_.equipment_detail_txt_var.text = equipment_status_info.Description;

                // Weapons and protectors show the stat block and parameter level, and show their
                // description only when IsSpecial; other kinds always show the description and
                // hide both the stats and the parameter level.
                if (equipment_status_info.EquipmentKind == EnumDefine.EQUIPMENT_KIND.WEAPON || equipment_status_info.EquipmentKind == EnumDefine.EQUIPMENT_KIND.PROTECTOR)
                {
                    ui_.status_container.gameObject.SetActive(true);

                    // パラメータレベル

                    ui_.pl_bg.gameObject.SetActive(true);
                    // MW rarity shows "-" in place of the parameter level.
                    ui_.pl_tx_var.text = equipment_status_info.RarityId != (int)EnumDefine.RARITY.MW ? string.Format("{0}",equipment_status_info_.EquipmentData.ParameterLevel): "-";
                    
                    ui_.equip_detail_container.gameObject.SetActive(equipment_status_info.IsSpecial);
                }
                else
                {
                    ui_.equip_detail_container.gameObject.SetActive(true);
                    ui_.status_container.gameObject.SetActive(false);
                    ui_.pl_bg.gameObject.SetActive(false);
                }

                // 触媒種類の枠
                SetKindIcon(equipment_status_info);

                // ゲージ部分の表示計算
                int own_level_exp = equipment_status_info.GetExpByLevel(equipment_status_info.Level.Value);
                // Experience needed to reach the next level, taken from the same curve as the
                // current level.
                int next_level_exp = equipment_status_info.GetExpByLevel(equipment_status_info.Level.Value + 1);
                // Progress inside the current level; for example with own 100, next 250 and Exp
                // 160 this gives 60, and remain_level_exp gives 90.
                int needs_level_exp = equipment_status_info.Exp.Value - own_level_exp;
                int remain_level_exp = next_level_exp - equipment_status_info.Exp.Value;

                // Set for every level; at max level it is replaced below.
                ui_.next_txt_at_var.text = remain_level_exp.ToString();

                // Only x is changed, so the mask keeps the height it has in the layout.
                Vector2 current_gage = ui_.gage_mask_var.GetComponent<RectTransform>().sizeDelta;

                if (equipment_status_info.IsLevelMax)
                {
                    // At max level the gauge is full and the next-level text is replaced through
                    // NotSettingString.
                    current_gage.x = max_gage_width_.x;
                    ui_.next_txt_at_var.NotSettingString();
                }
                else
                {
                    // Scales the cached full width by progress over level span; with the numbers
                    // above, 60 / 150 = 0.4, so a 200 wide gauge becomes 80.
                    current_gage.x = max_gage_width_.x * (needs_level_exp / ((float)next_level_exp - (float)own_level_exp));
                }

                // Assigned back because sizeDelta returns a copy of the struct, and changing
                // current_gage alone does not resize the mask.
                ui_.gage_mask_var.GetComponent<RectTransform>().sizeDelta = current_gage;

                // Set after the buttons are shown; as with the item toggle, this raises
                // OnChangeLockEvent only if the popup is open and the value changes.
                ui_.toggle_protected_var.isOn = equipment_status_info.IsFavorite;

                // With no element, all six resistance texts show kQuestionMark rather than
                // numbers.
                if (equipment_status_info.Element == EnumDefine.Element.INVALID)
                {
                    // 属性がみつからなかったら「?」を表示する
                    ui_.att_fire_txt_var.text = kQuestionMark;
                    ui_.att_wind_txt_var.text = kQuestionMark;
                    ui_.att_thunder_txt_var.text = kQuestionMark;
                    ui_.att_water_txt_var.text = kQuestionMark;
                    ui_.att_shine_txt_var.text = kQuestionMark;
                    ui_.att_dark_txt_var.text = kQuestionMark;
                }
                else
                {
                    ui_.att_fire_txt_var.text = equipment_status_info.Status.ResistFire.ToString();
                    ui_.att_wind_txt_var.text = equipment_status_info.Status.ResistWind.ToString();
                    ui_.att_thunder_txt_var.text = equipment_status_info.Status.ResistThunder.ToString();
                    // The water text is filled from ResistIce and the shine text from ResistLight.
                    ui_.att_water_txt_var.text = equipment_status_info.Status.ResistIce.ToString();
                    ui_.att_shine_txt_var.text = equipment_status_info.Status.ResistLight.ToString();
                    ui_.att_dark_txt_var.text = equipment_status_info.Status.ResistDark.ToString();
                }

                // Applied after the layout choice so the icon shows this equipment's element and
                // thumbnail.
                ui_.item_icon.SetElement(equipment_status_info.Element);
                ui_.item_icon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, equipment_status_info.ThumbnailPath);
                
                // Possession count is written as given; the max text goes through NotSettingString
                // like the item branch.
                ui_.euqipment_possession_count_text.text = possession_count.ToString();
                ui_.euqipment_possession_count_max_text.NotSettingString();
            }
        }

        /// <summary>
        /// 職業とポジションのアイコンを表示。
        /// </summary>
        private void SetKindIcon(CpEquipmentStatusInfo equipment_status_info)
        {
            // Sprite names are built from the install group and the numeric position kind, for
            // example group 3 gives "equipment_kind_job_3".
            ui_.eq_kine_job_icon_var.sprite = GetSpriteManager().GetSprite(string.Format("equipment_kind_job_{0}", equipment_status_info.EquipmentData.EquipmentInstallGroup));
            ui_.eq_kine_pos_icon_var.sprite = GetSpriteManager().GetSprite(string.Format("equipment_kind_position_{0}", (int)equipment_status_info.EquipmentKindPos));
        }

        /// <summary>
        /// Reveals the max-level notice that Awake hid; nothing in this popup hides it again.
        /// </summary>
        public void ShowLvMaxAttension()
        {
            ui_.maxp_tx_var.gameObject.SetActive(true);
        }

        protected override void OnDestroy()
        {
            // Only the equipment protect toggle's listeners are cleared here, before the base
            // class finishes destruction.
            ui_.toggle_protected_var.onValueChanged.RemoveAllListeners();
            base.OnDestroy();
        }
    }
}
