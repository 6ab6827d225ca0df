/*
 * Popup that lets the user edit a sort-and-filter object through fourteen toggles, grouped as
 * weapon equip state, protector equip state, attribute and material kind. SetUp keeps a cloned
 * snapshot of the incoming filter, attaches a CpSortPopup.CpSortPopupToggleEvent to each toggle
 * and draws the view. Every toggle change then edits filter_info_ in place, chosen by the toggle's
 * GameObject name, and redraws all toggles from it. The reset button runs OnClickCancel, which
 * restores the snapshot, redraws and raises OnCancelClickEvent. OK only raises OnOkClickEvent, and
 * the caller reads the edited filter from FilterInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin{
    public class CpFilterPopup : CpApplicationPopupUIBase {
        #region 外部公開定数

        #endregion

        #region 公開変数

        #endregion

        #region 外部公開メソッド

        /// <summary>
        /// Must run before the popup is used, because the toggle handlers, the first drawing and
        /// both button listeners are all set here. The snapshot is a Clone, so edits to the live
        /// filter leave it untouched. filter_info_ holds the caller's own object, so toggle edits
        /// land directly in it until ResetFilter swaps in a fresh clone. okSoundFunc is played on
        /// every toggle change.
        /// </summary>
        public void SetUp( CpSortAndFilterInfo filter, System.Action okSoundFunc, System.Action cancelSoundFunc) {

            before_info_ = filter.Clone();
            filter_info_ = filter;

            OkSoundFunc = okSoundFunc;

            // Toggles are wired before BuildView because BuildView reads the
            // CpSortPopupToggleEvent component, which InitializeToggle adds when it is missing.
            InitializeToggle(w_ok_toggle);
            InitializeToggle(w_no_toggle);
            InitializeToggle(p_ok_toggle);
            InitializeToggle(p_no_toggle);

            InitializeToggle(fire_toggle);
            InitializeToggle(thunder_toggle);
            InitializeToggle(wind_toggle);
            InitializeToggle(ice_toggle);
            InitializeToggle(shine_toggle);
            InitializeToggle(dark_toggle);
            InitializeToggle(non_toggle);

            InitializeToggle(skill_toggle);
            InitializeToggle(exp_toggle);
            InitializeToggle(plus_toggle);

            BuildView(filter_info_);

            // Listeners are cleared before adding, so calling SetUp again on a reused popup leaves
            // one handler per button instead of stacking them. The reset button is bound to
            // OnClickCancel, so it restores the snapshot and also raises OnCancelClickEvent.
            btn_reset_var.onClick.RemoveAllListeners();
            btn_reset_var.onClick.AddListener(OnClickCancel);

            btn_ok_var.onClick.RemoveAllListeners();
            btn_ok_var.onClick.AddListener(OnClickOk);
        }
        #endregion
    
        #region ユーザーが設定できるパラメータ

        #region 保存先

        #endregion

        #region ボタン
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button btn_ok_var;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button btn_reset_var;

        #endregion

        #region トグル
        /// <summary>
        /// Each toggle's GameObject name must equal one of the strings OnChangeToggleValue compares
        /// against: W_OK, W_NO, P_OK, P_NO, FIRE, THUNDER, WIND, ICE, SHINE, DARK, NON, SKILL, EXP
        /// or PLUS. BuildView also expects each toggle to have a child at Background/black.
        /// </summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle w_ok_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle w_no_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle p_ok_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle p_no_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle fire_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle thunder_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle wind_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle ice_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle shine_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle dark_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle non_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle skill_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle exp_toggle;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Toggle plus_toggle;

        #endregion
       
        #endregion

        /// <summary>
        /// Live filter that the toggles edit and FilterInfo returns. At first it is the same object
        /// passed to SetUp, and each ResetFilter replaces it with a new clone.
        /// </summary>
        private CpSortAndFilterInfo filter_info_;
        /// <summary>
        /// Snapshot taken in SetUp. It is only ever cloned, never edited, so every reset returns to
        /// the same state.
        /// </summary>
        private CpSortAndFilterInfo before_info_;
        /// <summary>
        /// Sound callback played on each toggle change and by OnClickReset. It may be null, and
        /// every call site checks for that.
        /// </summary>
        private System.Action OkSoundFunc;

        #region プロパティ

        public event Action OnOkClickEvent;
        public event Action OnCancelClickEvent;
        /// <summary>
        /// Callers should read the result here rather than keep the object they passed to SetUp,
        /// since after a reset this is a different instance.
        /// </summary>
        public CpSortAndFilterInfo FilterInfo{get{return filter_info_;}}
        #endregion

        #region Unityイベント
        private void Awake() {
           
        }

        private void Update() {
        }
        #endregion

        #region 内部メソッド
        /// <summary>
        /// A null toggle is skipped. The event component is added at most once per toggle
        /// GameObject, and its SetUp runs only when it is freshly added. The handler is removed
        /// before it is added, so repeated SetUp calls never subscribe it twice.
        /// </summary>
        private void InitializeToggle(Toggle t) {
            if (t == null) { return; }
            CpSortPopup.CpSortPopupToggleEvent e = t.gameObject.GetComponent<CpSortPopup.CpSortPopupToggleEvent>();
            if (e == null) {
                e = t.gameObject.AddComponent<CpSortPopup.CpSortPopupToggleEvent>();
                e.SetUp();
            }

            e.OnChange -= OnChangeToggleValue;
            e.OnChange += OnChangeToggleValue;

        }
        /// <summary>
        /// Redraws every toggle from the filter. Each toggle is set on when its value is in the
        /// matching list: WeaponFilters, ProtectorFilters, AttributeFilters or MaterialFilters. The
        /// overlays are set after all SetOn calls and read each toggle's isOn, so a toggle that
        /// ends up off is drawn with its Background/black child active. Weapon and protector
        /// toggles share EQUIP_FILTER_TYPE values but look in separate lists.
        /// </summary>
        private void BuildView(CpSortAndFilterInfo filter) {
            w_ok_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.WeaponFilters.Contains(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CAN_EQUIP),false);
            w_no_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.WeaponFilters.Contains(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CANNOT_EQUIP),false);
            p_ok_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.ProtectorFilters.Contains(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CAN_EQUIP), false);
            p_no_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.ProtectorFilters.Contains(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CANNOT_EQUIP), false);
            fire_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.AttributeFilters.Contains(EnumDefine.ATTRIBUTE.FIRE),false);
            thunder_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.AttributeFilters.Contains(EnumDefine.ATTRIBUTE.THUNDER),false);
            wind_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.AttributeFilters.Contains(EnumDefine.ATTRIBUTE.WIND),false);
            ice_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.AttributeFilters.Contains(EnumDefine.ATTRIBUTE.ICE),false);
            shine_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.AttributeFilters.Contains(EnumDefine.ATTRIBUTE.SHINE),false);
            dark_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.AttributeFilters.Contains(EnumDefine.ATTRIBUTE.DARK),false);
            non_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.AttributeFilters.Contains(EnumDefine.ATTRIBUTE.NON),false);
            skill_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.MaterialFilters.Contains(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_SKILLUP),false);
            exp_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.MaterialFilters.Contains(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_STRENGTHEN),false);
            plus_toggle.GetComponent<CpSortPopup.CpSortPopupToggleEvent>().SetOn(filter.MaterialFilters.Contains(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_PLUS),false);
            w_ok_toggle.transform.FindChild("Background/black").gameObject.SetActive( !w_ok_toggle.isOn );
            w_no_toggle.transform.FindChild("Background/black").gameObject.SetActive( !w_no_toggle.isOn );
            p_ok_toggle.transform.FindChild("Background/black").gameObject.SetActive( !p_ok_toggle.isOn );
            p_no_toggle.transform.FindChild("Background/black").gameObject.SetActive( !p_no_toggle.isOn );
            fire_toggle.transform.FindChild("Background/black").gameObject.SetActive( !fire_toggle.isOn );
            thunder_toggle.transform.FindChild("Background/black").gameObject.SetActive( !thunder_toggle.isOn );
            wind_toggle.transform.FindChild("Background/black").gameObject.SetActive( !wind_toggle.isOn );
            ice_toggle.transform.FindChild("Background/black").gameObject.SetActive( !ice_toggle.isOn );
            shine_toggle.transform.FindChild("Background/black").gameObject.SetActive( !shine_toggle.isOn );
            dark_toggle.transform.FindChild("Background/black").gameObject.SetActive( !dark_toggle.isOn );
            non_toggle.transform.FindChild("Background/black").gameObject.SetActive( !non_toggle.isOn);
            skill_toggle.transform.FindChild("Background/black").gameObject.SetActive( !skill_toggle.isOn);
            exp_toggle.transform.FindChild("Background/black").gameObject.SetActive( !exp_toggle.isOn);
            plus_toggle.transform.FindChild("Background/black").gameObject.SetActive( !plus_toggle.isOn);
        }

        /// <summary>
        /// Plays the OK sound and then restores the snapshot. Unlike OnClickCancel, it raises no
        /// event.
        /// </summary>
        private void OnClickReset() {
            if (OkSoundFunc != null) {
                OkSoundFunc();
            }
            ResetFilter();
        }

        /// <summary>
        /// Raises OnOkClickEvent only. The edits are already in filter_info_, so nothing is copied
        /// or committed here.
        /// </summary>
        private void OnClickOk() {
            if(OnOkClickEvent != null) {
                OnOkClickEvent();
            }
        }

        /// <summary>
        /// The snapshot is restored before OnCancelClickEvent is raised, so handlers already see
        /// FilterInfo reverted.
        /// </summary>
        private void OnClickCancel() {
            ResetFilter();

            if (OnCancelClickEvent != null) {
                OnCancelClickEvent();
            }
        }

        /// <summary>
        /// Clones again rather than assigning before_info_ directly, so later toggle edits can
        /// never alter the snapshot and a second reset still returns to it. This is public, so a
        /// caller can revert without going through a button.
        /// </summary>
        public void ResetFilter() {
            filter_info_ = before_info_.Clone();
            BuildView(filter_info_);
        }

        /// <summary>
        /// Dispatches on the toggled GameObject's name, adding the matching value to its list when
        /// the toggle is on and removing it when it is off. For example, turning on the toggle
        /// named ICE calls AddAttributeFilter(ICE), and turning it off calls
        /// RemoveAttributeFilter(ICE). A name that matches none of the branches changes nothing,
        /// but still plays the sound and redraws.
        /// </summary>
        private void OnChangeToggleValue(Toggle target) {
            if (OkSoundFunc != null) {
                OkSoundFunc();
            }
            if(target.gameObject.name == "W_OK") {
                if (target.isOn) {
                    filter_info_.AddWeaponFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CAN_EQUIP);
                } else {
                    filter_info_.RemoveWeaponFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CAN_EQUIP);
                }
            } else if (target.gameObject.name == "W_NO") {
                if (target.isOn) {
                    filter_info_.AddWeaponFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CANNOT_EQUIP);
                } else {
                    filter_info_.RemoveWeaponFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CANNOT_EQUIP);
                }
            } else if (target.gameObject.name == "P_OK") {
                if (target.isOn) {
                    filter_info_.AddProtectorFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CAN_EQUIP);
                } else {
                    filter_info_.RemoveProtectorFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CAN_EQUIP);
                }
            } else if (target.gameObject.name == "P_NO") {
                if (target.isOn) {
                    filter_info_.AddProtectorFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CANNOT_EQUIP);
                } else {
                    filter_info_.RemoveProtectorFilter(CpSortAndFilterInfo.EQUIP_FILTER_TYPE.CANNOT_EQUIP);
                }
            } else if (target.gameObject.name == "FIRE") {
                if (target.isOn) {
                    filter_info_.AddAttributeFilter(EnumDefine.ATTRIBUTE.FIRE);
                } else {
                    filter_info_.RemoveAttributeFilter(EnumDefine.ATTRIBUTE.FIRE);
                }
            } else if (target.gameObject.name == "THUNDER") {
                if (target.isOn) {
                    filter_info_.AddAttributeFilter(EnumDefine.ATTRIBUTE.THUNDER);
                } else {
                    filter_info_.RemoveAttributeFilter(EnumDefine.ATTRIBUTE.THUNDER);
                }
            } else if (target.gameObject.name == "WIND") {
                if (target.isOn) {
                    filter_info_.AddAttributeFilter(EnumDefine.ATTRIBUTE.WIND);
                } else {
                    filter_info_.RemoveAttributeFilter(EnumDefine.ATTRIBUTE.WIND);
                }
            } else if (target.gameObject.name == "ICE") {
                if (target.isOn) {
                    filter_info_.AddAttributeFilter(EnumDefine.ATTRIBUTE.ICE);
                } else {
                    filter_info_.RemoveAttributeFilter(EnumDefine.ATTRIBUTE.ICE);
                }
            } else if (target.gameObject.name == "SHINE") {
                if (target.isOn) {
                    filter_info_.AddAttributeFilter(EnumDefine.ATTRIBUTE.SHINE);
                } else {
                    filter_info_.RemoveAttributeFilter(EnumDefine.ATTRIBUTE.SHINE);
                }
            } else if (target.gameObject.name == "DARK") {
                if (target.isOn) {
                    filter_info_.AddAttributeFilter(EnumDefine.ATTRIBUTE.DARK);
                } else {
                    filter_info_.RemoveAttributeFilter(EnumDefine.ATTRIBUTE.DARK);
                }
            } else if (target.gameObject.name == "NON") {
                if (target.isOn) {
                    filter_info_.AddAttributeFilter(EnumDefine.ATTRIBUTE.NON);
                } else {
                    filter_info_.RemoveAttributeFilter(EnumDefine.ATTRIBUTE.NON);
                }
            } else if(target.gameObject.name =="SKILL") {
                if(target.isOn) {
                    filter_info_.AddMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_SKILLUP);
                }else {
                    filter_info_.RemoveMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_SKILLUP);
                }
            }else if (target.gameObject.name == "EXP") {
                if (target.isOn) {
                    filter_info_.AddMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_STRENGTHEN);
                } else {
                    filter_info_.RemoveMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_STRENGTHEN);
                }
            } else if (target.gameObject.name == "PLUS") {
                if (target.isOn) {
                    filter_info_.AddMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_PLUS);
                } else {
                    filter_info_.RemoveMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_PLUS);
                }
            }

            // Redrawing from the filter after each change keeps every toggle and overlay in line
            // with filter_info_, not only the one that was clicked.
            BuildView(filter_info_);
        }
        #endregion

        /// <summary>
        /// Clears the button listeners that SetUp added.
        /// </summary>
        private void OnDestroy() {
            btn_reset_var.onClick.RemoveAllListeners();
            btn_ok_var.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Open and Close add nothing to the base class behaviour.
        /// </summary>
        public override void Open() {
            base.Open();
        }

        public override void Close() {
            base.Close();
            
        }
    }
}
