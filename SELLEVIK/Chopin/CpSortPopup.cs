/*
 * Runs a sort popup where the user picks one sort key and one ascending or descending order,
 * editing the CpSortAndFilterInfo it is given, with a separate filter popup opened on demand.
 * SetUp must run before anything else: it snapshots the incoming info for Reset, registers every
 * toggle through InitializeToggle, and then calls BuildView to show the current choice. Toggle
 * clicks come back through the nested CpSortPopupToggleEvent component into OnChangeToggleValue,
 * which stores the new key or order and redraws. BuildView changes toggles with events muted, so
 * redrawing never re-enters the handler. OK only plays a sound and raises OnOkClickEvent, and the
 * caller reads the result from FilterInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ソートポップアップ.
	/// </summary>
	public class CpSortPopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// トグルのタイプ.
		/// </summary>
		public enum TOGGLE_TYPE
		{
			/// <summary>
			/// Sort-key toggles: InitializeToggle puts these into sort_group, and each maps to one
			/// SORT_TYPE.
			/// </summary>
			SORT = 0,
			/// <summary>
			/// Ascending/descending toggles: InitializeToggle puts these into order_group, and each
			/// maps to one ORDER_TYPE.
			/// </summary>
			ORDER = 1,
		}

		/// <summary>
		/// フィルターポップアップ.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField] private CpFilterPopup filter_popup_base_;
		/// <summary>
		/// フィルターボタン.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField] private Button filter_btn_var;
		
		/// <summary>
		/// ソート.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField]
		private ToggleGroup sort_content_var;	
		/// <summary>
		/// Each sort-key toggle below is paired with exactly one SORT_TYPE, both in BuildView's
		/// switch and in OnChangeToggleValue's if-chain, so adding a key means editing both.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_level_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_new_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_rarity_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_type_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_skill_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_hp_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_butsuko_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_mako_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_butsubo_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_mabo_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_syunbin_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_meicyu_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_kaihi_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_kaishin_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_fire_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_wind_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_lightning_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_ice_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_light_var;
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_toggle_dark_var;

		/// <summary>
		/// 昇降ソート.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField]
		private ToggleGroup sort_updown_var;
		/// <summary>
		/// Maps to ORDER_TYPE.DESC.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_updown_toggle_down_var;
		/// <summary>
		/// Maps to ORDER_TYPE.ASC.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField]
		private Toggle sort_updown_toggle_up_var;

		/// <summary>
		/// OKボタン.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField]
		private Button btn_ok_var;

		/// <summary>
		/// リセットボタン.
		/// </summary>
		[Tooltip("TIPS_STRING")][SerializeField]
		private Button btn_reset_var;

		/// <summary>
		/// Rebuilt empty in each SetUp call; BuildView turns every member off before switching the
		/// selected one on.
		/// </summary>
		List<Toggle> sort_group;
		/// <summary>
		/// Order toggles, rebuilt empty in each SetUp call and handled by BuildView the same way as
		/// sort_group.
		/// </summary>
		List<Toggle> order_group;

		/// <summary>
		/// Instance cloned from filter_popup_base_ on the first filter click by CreateFilterPopup;
		/// it stays null until then and is destroyed in OnDestroy.
		/// </summary>
		CpFilterPopup filter_popup_;

		/// <summary>
		/// Settings being edited; Reset replaces it with a clone of before_info_, and closing the
		/// filter popup replaces it with that popup's FilterInfo.
		/// </summary>
		CpSortAndFilterInfo filter_info_;
		/// <summary>
		/// Snapshot taken at SetUp; OnClickReset restores from it with another Clone instead of
		/// sharing it.
		/// </summary>
		CpSortAndFilterInfo before_info_;

		/// <summary>
		/// 決定ボタンを押した時のイベント.
		/// </summary>
		public event System.Action OnOkClickEvent;
		
		/// <summary>
		/// 決定ボタンを押したときの効果音メソッド.
		/// </summary>
		public System.Action OkSoundFunc;

		/// <summary>
		/// キャンセルボタンを押したときの効果音メソッド.
		/// </summary>
		public System.Action CancelSoundFunc;

		#region プロパティ
		/// <summary>
		/// フィルター情報.
		/// </summary>
		public CpSortAndFilterInfo FilterInfo { get { return filter_info_; } }
		#endregion


		/// <summary>
		/// 初期化.
		/// </summary>
		void Awake()
		{
		}

		void Update()
		{
		}
	
		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="filter">絞込み情報.</param>
		/// <param name="okSoundFunc">OKボタンを押したときの効果音メソッド.</param>
		/// <param name="cancelSoundFunc">キャンセルボタンを押したときの効果音メソッド.</param>
		public void SetUp(CpSortAndFilterInfo filter, System.Action okSoundFunc, System.Action cancelSoundFunc)
		{
			// The clone is taken before any toggle can edit filter_info_, so Reset returns to the
			// state the popup opened with.
			before_info_ = filter.Clone();
			filter_info_ = filter;
			// Fresh lists on every SetUp, so toggles from an earlier call are not carried over.
			sort_group = new List<Toggle>();
			order_group = new List<Toggle>();
			OkSoundFunc = okSoundFunc;
			CancelSoundFunc = cancelSoundFunc;

			// ソートトグル.
			InitializeToggle(sort_toggle_level_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_new_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_rarity_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_type_var, TOGGLE_TYPE.SORT);

			// 昇降ソートトグル.
			InitializeToggle(sort_updown_toggle_down_var, TOGGLE_TYPE.ORDER);
			InitializeToggle(sort_updown_toggle_up_var, TOGGLE_TYPE.ORDER);

			// 性能ランク.
			InitializeToggle(sort_toggle_skill_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_hp_var, TOGGLE_TYPE.SORT);
			
			// 物理・魔法.
			InitializeToggle(sort_toggle_butsuko_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_mako_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_butsubo_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_mabo_var, TOGGLE_TYPE.SORT);

			// 速命器心.
			InitializeToggle(sort_toggle_syunbin_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_meicyu_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_kaihi_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_kaishin_var, TOGGLE_TYPE.SORT);

			// 属性.
			InitializeToggle(sort_toggle_fire_var, TOGGLE_TYPE.SORT);

			InitializeToggle(sort_toggle_wind_var, TOGGLE_TYPE.SORT);

			InitializeToggle(sort_toggle_lightning_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_ice_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_light_var, TOGGLE_TYPE.SORT);
			InitializeToggle(sort_toggle_dark_var, TOGGLE_TYPE.SORT);

			// Must come after all InitializeToggle calls, because BuildView walks both lists and
			// needs the CpSortPopupToggleEvent that InitializeToggle adds to each toggle.
			BuildView(filter_info_);
			
			// アーティファクトフィルター.
			filter_btn_var.onClick.RemoveAllListeners();
			// Clearing first means that calling SetUp again leaves one handler per button instead
			// of stacking them; the same applies to the reset and OK buttons below.
			filter_btn_var.onClick.AddListener(OnClickFilter);

			// リセットボタン.
			btn_reset_var.onClick.RemoveAllListeners();
			btn_reset_var.onClick.AddListener(OnClickReset);

			btn_ok_var.onClick.RemoveAllListeners ();
			btn_ok_var.onClick.AddListener (OnClickOk);
		}

		/// <summary>
		/// ソートのトグル初期化.
		/// </summary>
		void InitializeToggle(Toggle t, TOGGLE_TYPE toggle_type)
		{
			// An unassigned toggle is left out of both lists. BuildView still dereferences
			// whichever toggle matches the current SortType or OrderType, so that one must be
			// assigned.
			if (null == t)
			{
				return;
			}
			// Reuses a component already on the toggle. The component's SetUp, which hooks
			// onValueChanged, only runs when the component is added here, so repeated calls attach
			// the listener once.
			CpSortPopupToggleEvent event_var = t.gameObject.GetComponent<CpSortPopupToggleEvent>();
			if (null == event_var)
			{
				event_var = t.gameObject.AddComponent<CpSortPopupToggleEvent>();
				event_var.SetUp();
			}
			// Removing before adding keeps exactly one subscription of this handler, however many
			// times SetUp runs.
			event_var.OnChange -= OnChangeToggleValue;
			event_var.OnChange += OnChangeToggleValue;
		
			// データ更新
			if (toggle_type == TOGGLE_TYPE.SORT)
			{
				// Contains prevents the same toggle from being listed twice.
				if (!sort_group.Contains(t))
				{
					sort_group.Add(t);
				}
			}
			else if (toggle_type == TOGGLE_TYPE.ORDER)
			{
				if (!order_group.Contains(t))
				{
					order_group.Add(t);
				}
			}
		}
		/// <summary>
		/// 絞込み情報を画面に反映.
		/// </summary>
		/// <param name="filter">絞込み情報.</param>
		private void BuildView(CpSortAndFilterInfo filter)
		{
			// ソート.
			foreach (Toggle t in sort_group)
			{
				// SetOn's default can_send_event is false, so turning toggles off here does not
				// call OnChangeToggleValue.
				t.gameObject.GetComponent<CpSortPopupToggleEvent>().SetOn(false);
				t.interactable = true;
			}
			// The chosen toggle is switched on and made non-interactable, so clicking it cannot
			// turn it off; the key only changes when another toggle is picked. For example,
			// SortType HP leaves the hp toggle on and locked and every other key off and
			// clickable. With no default case, a SortType not listed leaves every key off.
			switch (filter.SortType)
			{
			case CpSortAndFilterInfo.SORT_TYPE.LEVEL:
				sort_toggle_level_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_level_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.NEW:
				sort_toggle_new_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_new_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.RARITY:
				sort_toggle_rarity_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_rarity_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.TYPE:
				sort_toggle_type_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_type_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.SKILL:
				sort_toggle_skill_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_skill_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.HP:
				sort_toggle_hp_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_hp_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.STR:
				sort_toggle_butsuko_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_butsuko_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.INT:
				sort_toggle_mako_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_mako_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.VIT:
				sort_toggle_butsubo_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_butsubo_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.MND:
				sort_toggle_mabo_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_mabo_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.AGI:
				sort_toggle_syunbin_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_syunbin_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.HIT:
				sort_toggle_meicyu_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_meicyu_var.interactable = false;
				break;
				case CpSortAndFilterInfo.SORT_TYPE.DODGE:
				sort_toggle_kaihi_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_kaihi_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.CRI:
				sort_toggle_kaishin_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_kaishin_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.FIRE:
				sort_toggle_fire_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_fire_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.WIND:
				sort_toggle_wind_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_wind_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.THUNDER:
				sort_toggle_lightning_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_lightning_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.ICE:
				sort_toggle_ice_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_ice_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.LIGHT:
				sort_toggle_light_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_light_var.interactable = false;
				break;
			case CpSortAndFilterInfo.SORT_TYPE.DARK:
				sort_toggle_dark_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_toggle_dark_var.interactable = false;
				break;
			}

			// 昇降ソート.
			foreach (Toggle t in order_group)
			{
				t.gameObject.GetComponent<CpSortPopupToggleEvent>().SetOn(false);
				t.interactable = true;
			}
			// Same rule for order: ASC locks the up toggle on and DESC locks the down toggle on,
			// and any other value leaves both off.
			switch (filter.OrderType)
			{
			case CpSortAndFilterInfo.ORDER_TYPE.ASC:
				sort_updown_toggle_up_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_updown_toggle_up_var.interactable = false;
				break;
			case CpSortAndFilterInfo.ORDER_TYPE.DESC:
				sort_updown_toggle_down_var.GetComponent<CpSortPopupToggleEvent>().SetOn(true);
				sort_updown_toggle_down_var.interactable = false;
				break;
			}

		}
		
		/// <summary>
		/// リセットボタンを押したときの処理.
		/// </summary>
		void OnClickReset()
		{
			// Throws away every edit made since SetUp, including values taken over from the filter
			// popup, and redraws.
			filter_info_ = before_info_.Clone();
			BuildView(filter_info_);
		}
		
		/// <summary>
		/// 決定ボタンを押したときの処理.
		/// </summary>
		void OnClickOk()
		{
			// Does not close the popup or copy any data; subscribers read FilterInfo themselves.
			if (null != OkSoundFunc)
			{
				OkSoundFunc();
			}
			if (null != OnOkClickEvent)
			{
				OnOkClickEvent();
			}
		}
		
		/// <summary>
		/// Null until the filter button has been pressed once.
		/// </summary>
		public CpFilterPopup FilterPopup {get {return filter_popup_;}}

		/// <summary>
		/// アーティファクトフィルターボタンを押したときの処理.
		/// </summary>
		private void OnClickFilter()
		{
			if (null != OkSoundFunc)
			{
				OkSoundFunc();
			}
			// The same instance is reused on later clicks. Handlers are added on each open and
			// removed again in both the OK and cancel handlers, so they do not pile up as long as
			// the popup is closed through one of those two.
			CreateFilterPopup();
			filter_popup_.SetUp(filter_info_, OkSoundFunc, CancelSoundFunc);
			filter_popup_.OnOkClickEvent += OnClickOkFilterPopup;
			filter_popup_.OnCancelClickEvent += OnClickCancelFilterPopup;
			filter_popup_.Open();
		}
		
		/// <summary>
		/// フィルターポップアップの決定ボタンを押したときの処理.
		/// </summary>
		private void OnClickOkFilterPopup()
		{
			if (null != OkSoundFunc)
			{
				OkSoundFunc();
			}
			filter_popup_.OnOkClickEvent -= OnClickOkFilterPopup;
			filter_popup_.OnCancelClickEvent -= OnClickCancelFilterPopup;
			// Takes the filter popup's info as the current settings; it was seeded from
			// filter_info_ in OnClickFilter.
			filter_info_ = filter_popup_.FilterInfo;
			filter_popup_.Close();
		}
		
		/// <summary>
		/// フィルターポップアップのキャンセルボタンを押したときの処理.
		/// </summary>
		public void OnClickCancelFilterPopup()
		{
			// This overload takes no arguments and is the one subscribed to OnCancelClickEvent; it
			// passes a null callback to Close.
			OnClickCancelFilterPopup(null);
		}
		/// <summary>
		/// フィルターポップアップのキャンセルボタンを押したときの処理.
		/// </summary>
		public void OnClickCancelFilterPopup(System.Action callback)
		{
			if (null != CancelSoundFunc)
			{
				CancelSoundFunc();
			}
		
			// Handlers come off before ResetFilter, so anything that call triggers does not reach
			// this popup.
			filter_popup_.OnOkClickEvent -= OnClickOkFilterPopup;
			filter_popup_.OnCancelClickEvent -= OnClickCancelFilterPopup;
			filter_popup_.ResetFilter();
			// After ResetFilter, the popup's FilterInfo becomes the current settings, as in the OK
			// path.
			filter_info_ = filter_popup_.FilterInfo;
			// The optional callback is handed on to the filter popup's Close.
			filter_popup_.Close(callback);
		}
		
		/// <summary>
		/// フィルターポップアップ生成.
		/// </summary>
		private void CreateFilterPopup()
		{
			// Created only once. It is parented to this popup's parent with worldPositionStays
			// false, so it uses its local layout values, and Closed() runs before OnClickFilter
			// calls SetUp and Open.
			if (null == filter_popup_)
			{
				filter_popup_ = Instantiate(filter_popup_base_);
				filter_popup_.GetComponent<RectTransform>().SetParent(transform.parent, false);
				filter_popup_.Closed();
			}
		}

		/// <summary>
		/// ソートボタンの表示変更.
		/// </summary>
		private void OnChangeToggleValue(Toggle target)
		{
			// Only a toggle turning on plays the sound; a toggle turning off changes nothing and
			// is not redrawn.
			if (target.isOn)
			{
				if (null != OkSoundFunc)
				{
					OkSoundFunc();
				}
			}
			// ソート.
			if (target == sort_toggle_level_var && target.isOn) // Lv順.
			{
				// The first matching branch wins, and every branch also requires isOn, so an
				// off-event for any toggle falls through without writing.
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.LEVEL;
			}
			else if (target == sort_toggle_new_var && target.isOn) // 新しく入手順.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.NEW;
			}
			else if (target == sort_toggle_rarity_var && target.isOn) // レアリティ順.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.RARITY;
			}
			else if (target == sort_toggle_type_var && target.isOn) // タイプ
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.TYPE;
			}

			else if (target == sort_toggle_skill_var && target.isOn) // 奥義.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.SKILL;
			}
			else if (target == sort_toggle_hp_var && target.isOn) // HP.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.HP;
			}
			else if (target == sort_toggle_butsuko_var && target.isOn) // 物攻.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.STR;
			}
			else if (target == sort_toggle_mako_var && target.isOn) // 魔攻.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.INT;
			}
			else if (target == sort_toggle_butsubo_var && target.isOn) // 物防.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.VIT;
			}
			else if (target == sort_toggle_mabo_var && target.isOn) // 魔防.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.MND;
			}
			else if (target == sort_toggle_syunbin_var && target.isOn) // 速.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.AGI;
			}
			else if (target == sort_toggle_meicyu_var && target.isOn) // 命.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.HIT;
			}
			else if (target == sort_toggle_kaihi_var && target.isOn) // 器.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.DODGE;
			}
			else if (target == sort_toggle_kaishin_var && target.isOn) // 心.
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.CRI;
			}
			else if (target == sort_toggle_fire_var && target.isOn)
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.FIRE;
			}
			else if (target == sort_toggle_wind_var && target.isOn)
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.WIND;
			}
			else if (target == sort_toggle_lightning_var && target.isOn)
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.THUNDER;
			}
			else if (target == sort_toggle_ice_var && target.isOn)
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.ICE;
			}
			else if (target == sort_toggle_light_var && target.isOn)
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.LIGHT;
			}
			else if (target == sort_toggle_dark_var && target.isOn)
			{
				filter_info_.SortType = CpSortAndFilterInfo.SORT_TYPE.DARK;
			}
			// 昇降ソート.
			else if (target == sort_updown_toggle_down_var && target.isOn) // 降順.
			{
				// The order toggles share this chain, so a toggle writes either SortType or
				// OrderType, never both.
				filter_info_.OrderType = CpSortAndFilterInfo.ORDER_TYPE.DESC;
			}
			else if (target == sort_updown_toggle_up_var && target.isOn) // 昇順.
			{
				filter_info_.OrderType = CpSortAndFilterInfo.ORDER_TYPE.ASC;
			}

			// Example: clicking HP arrives with isOn true, sets SortType to HP, and BuildView then
			// turns the other keys off with events muted and locks HP, so this handler is not
			// called again.
			if (target.isOn)
			{
				BuildView(filter_info_);
			}
		}

		/// <summary>
		/// The filter popup hangs under this popup's parent rather than under this object, so it is
		/// destroyed explicitly here.
		/// </summary>
		void OnDestroy()
		{
			// アーティファクトフィルター.
			filter_btn_var.onClick.RemoveAllListeners();
			btn_reset_var.onClick.RemoveAllListeners();
			btn_ok_var.onClick.RemoveAllListeners();
			if (null != filter_popup_)
			{
				Destroy(filter_popup_.gameObject);
				filter_popup_ = null;
			}
		}

		/// <summary>
		/// Only forwards to the base class.
		/// </summary>
		public override void Open()
		{
			base.Open();
		}
		
		/// <summary>
		/// Only forwards to the base class.
		/// </summary>
		public override void Close()
		{
			base.Close();
		}

		/// <summary>
		/// InitializeToggle adds this to each toggle. It turns the toggle's onValueChanged into
		/// OnChange(toggle), unless CanSendEvent is false.
		/// </summary>
		public class CpSortPopupToggleEvent : MonoBehaviour
		{
			public event System.Action<Toggle> OnChange;
			
			private Toggle toggle_;
			
			/// <summary>
			/// Gate checked in OnChangeVal; SetOn lowers it for a moment so that changes made by
			/// code stay silent.
			/// </summary>
			public bool CanSendEvent = true;
			
			public void SetUp()
			{
				toggle_ = GetComponent<Toggle>();
				// Must run before isOn or SetOn are used, since toggle_ is only assigned here.
				toggle_.onValueChanged.AddListener(OnChangeVal);
			}
			
			private void OnChangeVal(bool val)
			{
				if (null != OnChange && CanSendEvent)
				{
					OnChange(toggle_);
				}
			}
			
			public bool isOn
			{
				get
				{
					return toggle_.isOn;
				}
				set
				{
					toggle_.isOn = value;
				}
			}
			
			/// <summary>
			/// Saves CanSendEvent, replaces it with can_send_event (false by default), sets the
			/// value and puts the saved flag back. This works because Unity's Toggle raises
			/// onValueChanged synchronously inside the isOn setter, and raises nothing when the
			/// value does not change.
			/// </summary>
			public void SetOn(bool is_on, bool can_send_event = false)
			{
				bool before_can_send_event = CanSendEvent;
				CanSendEvent = can_send_event;
				isOn = is_on;
				CanSendEvent = before_can_send_event;
			}
			
			void OnDestroy()
			{
				// Detaches the listener added in SetUp.
				toggle_.onValueChanged.RemoveListener(OnChangeVal);
			}
		}
	}
}
