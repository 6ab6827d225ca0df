/*
 * Fills a sell-confirmation popup with thumbnails of the chosen equipment and the current/max
 * counts and total cost. It warns when any shown item reaches a rarity or level threshold, and
 * turns its close, cancel and OK buttons into two events. Awake binds the child components and
 * builds five bonus icons. SetUp can run many times because it reuses thumbnail icons and resets
 * listeners. SetupBonus and ShowBonus then control the bonus rewards panel. IsOverRarity reports
 * the result of the latest SetUp.
 */
using UnityEngine.UI;
using SELLEVIK.Chopin;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.SERVANT
{
    public class CpSellItemConfirm : CpApplicationPopupUIBase
    {

        /// <summary>
        /// Rarity id at or above which the warning line is shown. The comparison is inclusive.
        /// </summary>
        [SerializeField]
        private int notice_over_rarity_;
        /// <summary>
        /// Level at or above which the warning line is shown. The comparison is inclusive.
        /// </summary>
        [SerializeField]
        private int notice_over_level_;
        [SerializeField]
        private CpItemIcon item_icon_base_;
        [SerializeField]
        private GameObject[] thumbs;
        /// <summary>
        /// One icon per thumb slot. It is created on first use and reused by later SetUp calls.
        /// </summary>
        private CpItemIcon[] item_icons;
        private List<CpEquipmentStatusInfo> selected_equips_;
        public Action<object> OnLongTapEvent;
        /// <summary>
        /// The fields are assigned nowhere in this class, so they rely on the Bind call in Awake.
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            public Text notice_text_var;
            public Text item_count_var;
            public Text item_max_count_var;
            public Text cost_var;
            public Button close_btn_var;
            public Button btn_cancel_var;
            public Button btn_ok_var;
            public Transform get_item_var;
            public Transform ItemIcon_locator;
        }

        public event Action OnClickCloseEvent;
        public event Action OnClickOKEvent;


        private Components components_ = new Components();
        private bool is_over_rarity = false;

        private void Awake()
        {
            // Bind must run before SetUp, ShowBonus or OnDestroy read any components_ field.
            components_.Bind(transform);
            // Exactly bonus_count (5) icons are made. SetupBonus indexes into this list, so its
            // index must be 0 to 4. The list is created by its field initializer, which runs
            // before Awake.
            for (int i = 0; i < bonus_count; i++)
            {
                CpItemIcon item_icon = Instantiate(item_icon_base_);
                item_icon.transform.SetParent(components_.ItemIcon_locator);
                bonus_item_icons.Add(item_icon);
            }
        }

        public void SetUp(List<CpEquipmentStatusInfo> selected_equips, int current_equip_count, int max_equip_count, int total_cost)
        {
            // The array is sized to the thumb slots the first time only. Later calls keep the
            // icons already instantiated.
            if (item_icons == null || item_icons.Length == 0) item_icons = new CpItemIcon[thumbs.Length];
            // The flag is reset so that it reflects only this call's selection.
            is_over_rarity = false;
            bool is_over_level = false;
            selected_equips_ = selected_equips;
            components_.item_count_var.text = current_equip_count.ToString();
            components_.item_max_count_var.text = max_equip_count.ToString();
            components_.cost_var.text = total_cost.ToString();

            for (var i = 0; i < thumbs.Length; i++)
            {
                if (item_icons[i] == null)
                {
                    item_icons[i] = Instantiate(item_icon_base_);
                    item_icons[i].RectTransform.SetParent(thumbs[i].transform, false);
                    // The new icon takes the slot's RectTransform size. SetSiblingIndex(0) makes
                    // it the first child, so it is drawn beneath the slot's other children.
                    item_icons[i].Width = thumbs[i].GetComponent<RectTransform>().sizeDelta.x;
                    item_icons[i].Height = thumbs[i].GetComponent<RectTransform>().sizeDelta.y;
                    item_icons[i].RectTransform.SetSiblingIndex(0);
                }
                // Only the first thumbs.Length items are shown and checked against the thresholds.
                // With 8 slots and 3 items, slots 0 to 2 show items and slots 3 to 7 are hidden.
                if (selected_equips_.Count > i)
                {
                    thumbs[i].SetActive(true);
                    SetThumb(thumbs[i], item_icons[i], selected_equips[i]);
                    if (selected_equips[i].Level.Value >= notice_over_level_) is_over_level = true;
                    if (selected_equips[i].RarityId >= notice_over_rarity_) is_over_rarity = true;
                }
                else
                {
                    thumbs[i].SetActive(false);
                }
            }
            string notice = string.Empty;
            // The rarity id is cast to the RARITY enum, so the enum's name is concatenated rather
            // than the number.
            if (is_over_rarity) notice += "レア度" + (EnumDefine.RARITY)notice_over_rarity_ + "以上のアイテムが含まれています。\n";
            if (is_over_level) notice += "レベル" + notice_over_level_ + "以上のアイテムが含まれています。\n";
            if (!string.IsNullOrEmpty(notice))
            {
                components_.notice_text_var.gameObject.SetActive(true);
                // Each warning line ends in a newline, and TrimEnd strips the last one so the text
                // has no trailing blank line.
                components_.notice_text_var.text = notice.TrimEnd();
            }
            else
            {
                components_.notice_text_var.gameObject.SetActive(false);
            }

            // Listeners are cleared before being added. Without this, each extra SetUp call would
            // raise the events once more per click.
            components_.close_btn_var.onClick.RemoveAllListeners();
            components_.btn_cancel_var.onClick.RemoveAllListeners();
            components_.btn_ok_var.onClick.RemoveAllListeners();

            components_.close_btn_var.onClick.AddListener(OnClickClose);
            components_.btn_cancel_var.onClick.AddListener(OnClickClose);
            components_.btn_ok_var.onClick.AddListener(OnClickOk);
        }

        //ボーナスアイテム受け取り
        public void SetupBonus(int index, int acid, int aid, long num)
        {
            //長押し設定
            bonus_item_icons[index].SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS, (data) => { OnLongTapEvent(data); }, new int[] { acid, aid, (int)num });
            // The long-press data is an int array of category, asset id and the count narrowed to
            // int. The label below uses the full long value.
            bonus_item_icons[index].SetActive(true);
            bonus_item_icons[index].SetItemImage((EnumDefine.ASSET_CATEGORY)acid, aid);
            bonus_item_icons[index].SetFreeText(num.ToString(), (EnumDefine.ASSET_CATEGORY)acid, false);
        }

        private const int bonus_count = 5;
        private List<CpItemIcon> bonus_item_icons = new List<CpItemIcon>(bonus_count);

        /// <summary>
        /// ボーナスのゲット表示のON/OFF
        /// </summary>
        /// <param name="flg"></param>
        public void ShowBonus(bool flg)
        {
            // Whatever flg is, every bonus icon is hidden. An icon appears again only when
            // SetupBonus activates it.
            components_.get_item_var.gameObject.SetActive(flg);
            bonus_item_icons.ForEach((item_icon) =>
            {
                item_icon.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 売却対象にレア度が高いものを含んでいるか
        /// </summary>
        public bool IsOverRarity
        {
            // Result of the most recent SetUp. It is false before the first call.
            get { return is_over_rarity; }
        }

        public int NorticeRarityId{
            // Returns the configured rarity threshold, the same value used for the warning.
            get { return notice_over_rarity_; }
        }


        /// <summary>
        /// アイテムのサムネイルを表示
        /// </summary>
        /// <param name="target"></param>
        /// <param name="item_icon"></param>
        /// <param name="equip"></param>
        private void SetThumb(GameObject target, CpItemIcon item_icon, CpEquipmentStatusInfo equip)
        {
            // Transform.Find returns null when the thumb lacks a "lv_tx/level_text" child, and
            // GetComponent would then throw.
            target.transform.Find("lv_tx/level_text").GetComponent<Text>().text = equip.Level.Value.ToString();
            item_icon.SetElement(equip.Element);
            item_icon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, equip.EquipmentData.ThumbPath);
        }

        private void OnClickOk()
        {
            if (OnClickOKEvent != null)
            {
                OnClickOKEvent();
            }
        }
        private void OnClickClose()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }

        /// <summary>
        /// The button listeners are detached before the base class's teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            components_.close_btn_var.onClick.RemoveAllListeners();
            components_.btn_cancel_var.onClick.RemoveAllListeners();
            components_.btn_ok_var.onClick.RemoveAllListeners();
            base.OnDestroy();
        }

    }
}
