/*
 * Runs the equipment strengthening scene as a state machine whose states are the nested classes,
 * wired together by InitStateTableImpl_. Control starts in Initialize, fetches the bonus list,
 * then loops between base selection, material selection and a confirm screen. From the confirm
 * screen it passes through three warning checks before Execute sends the request and Result plays
 * the animation. The outer class holds the state the nested states share: the chosen base
 * equipment, the selected and previously selected material lists, the cached price, experience and
 * level figures, the sort settings and the lazily created UI instances. Each state subscribes its
 * UI handlers on entry and removes them on exit, so only one state reacts to a given panel at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpStrengtheningSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		// チュートリアルキー
		private static string TUTORIAL_KEY = "TUTORIAL_STRENGTH_000";

		/// <summary>
		/// Popup body shown by ExecuteCheckRarityMaterialAlert when GetRarityAlertString finds a
		/// material at or above material_alert_rarity. The three tables below are indexed by
		/// RarityId - 1, so they cover RarityId 1 to 8; any other RarityId throws
		/// IndexOutOfRangeException in the price and experience formulas.
		/// </summary>
		public const string ALERT_STRING = "素材にしたものは失ってしまいます\n本当によろしいですか？";

		// 強化費用の基本値(レアリティ別)
		private static readonly int[] price_tier_base = new int[] { 100, 300, 500, 600, 700, 800, 10000, 10000 };
		// 強化費用のレベル毎の増加値(レアリティ別)
		private static readonly int[] price_tier_increase = new int[] { 30, 50, 100, 100, 100, 100, 1000, 1000 };
		// 素材の基本経験値(レアリティ別)
		private static readonly int[] coefficient_tier = new int[] { 50, 150, 3750, 7500, 15000, 1500000, 10, 10 };

		/// <summary>
		/// Each *_base_ field holds a prefab assigned in the inspector. The matching field without
		/// the _base suffix holds the instance cloned from it at run time, and states create that
		/// instance only while it is still null.
		/// </summary>
		[SerializeField]
		private CpStrengtheningSelectBaseEquip	base_select_base_;  // 装備部
		[SerializeField]
		private CpStrengtheningConfirm			confirm_base_;      // 確認部
		[SerializeField]
		private CpStrengtheningSelectMaterials	select_materials_base_; // 素材選択部
		[SerializeField]
		private CpStrengtheningEffectSkip		effect_skip_base_;  // エフェクトスキップ部
		[SerializeField]	                    
		private CpStrengtheningResult			result_ui_base_;    // リザルト部
		[SerializeField]	                    
		private CpStrengtheningLevelUpGauge		gauge_ui_base_;     // ゲージアップ部

		// 基礎装備を選ぶリストクラス
		private CpStrengtheningSelectBaseEquip	base_select_;
		
		// ソート方法１
		private SortAndFilterInfo	sort_info_1_;
		// ソート方法２
		private SortAndFilterInfo	sort_info_2_;
		
		// どのソート方法を採用するか
		private int					selected_sort_num_;

		private CpStrengtheningConfirm			confirm_;

		private CpStrengtheningSelectMaterials	select_materials_;

		private CpStrengtheningEffectSkip		effect_skip_;

		private CpStrengtheningResult			result_ui_;

		private CpStrengtheningLevelUpGauge		gauge_ui_;

		/// <summary>
		/// Equipment being strengthened. It is set by SelectEquip, replaced by the server result in
		/// Execute and cleared by Result's base-change path.
		/// </summary>
		private CpEquipmentStatusInfo base_equip_;          // ベース装備
		public CpEquipmentStatusInfo InitBaseEquip {
			get { return init_base_equip_; }
			set { init_base_equip_ = value; }
		}
		/// <summary>
		/// Equipment passed in through the scene start parameter. When it is non-null, SelectEquip
		/// skips the list and goes straight to Confirm, then resets it to null so later visits to
		/// SelectEquip show the list again.
		/// </summary>
		private CpEquipmentStatusInfo init_base_equip_;     // 初期化で利用する基礎装備
		public string BackSceneName {
			get { return back_scene_name_; }
			set { back_scene_name_ = value; }
		}
		/// <summary>
		/// Scene to return to, read by BackSelectEquip. A null or empty value keeps control inside
		/// this scene. Initialize sets it from the start parameter, and SelectEquip clears it
		/// whenever the list is shown.
		/// </summary>
		private string back_scene_name_;	// 戻り先のシーン名

		public CpEquipmentStatusInfo	BaseEquip {
			get		{ return base_equip_; }
			set		{ base_equip_ = value; }
		}
		
		public CpEquipmentStatusInfo	BeforeBaseEquip {
			get		{ return before_base_equip_; }
			set		{ before_base_equip_ = value; }
		}

		/// <summary>
		/// Clone of BaseEquip taken in Execute before the request is sent. Result compares it with
		/// the updated BaseEquip to show the before and after values and gauge positions.
		/// </summary>
		private CpEquipmentStatusInfo before_base_equip_;	// 変化前のベース装備
		
		public string AutoSelectErrorStr {
			get		{ return auto_select_error_str_; }
			set		{ auto_select_error_str_ = value; }
		}

		/// <summary>
		/// Holds one of the two CpDefine auto-select messages. AutoSelectError compares it with
		/// both constants to decide which popup to show.
		/// </summary>
		private string auto_select_error_str_;

		public CpStrengtheningLevelUpGauge		GaugeUIBase		{ get { return gauge_ui_base_; } }
		
		public CpStrengtheningLevelUpGauge		GaugeUI {
			get		{ return gauge_ui_; }
			set		{ gauge_ui_ = value; }
		}
		
		public CpStrengtheningResult		ResultUIBase		{ get { return result_ui_base_; } }
		
		public CpStrengtheningResult		ResultUI {
			get		{ return result_ui_; }
			set		{ result_ui_ = value; }
		}
		
		public CpStrengtheningSelectMaterials SelectMaterialsUIBase	{ get { return select_materials_base_; } }
		
		public CpStrengtheningSelectMaterials SelectMaterialsUI {
			get		{ return select_materials_; }
			set		{ select_materials_ = value; }
		}
		
		public CpStrengtheningConfirm ConfirmBase {
			get		{ return confirm_base_; }
		}
		
		public CpStrengtheningConfirm ConfirmUI {
			get		{ return confirm_; }
			set		{ confirm_ = value; }
		}
		
		public CpStrengtheningEffectSkip EffectSkipUIBase {
			get		{ return effect_skip_base_; }
		}
		
		public CpStrengtheningEffectSkip EffectSkipUI {
			get		{ return effect_skip_; }
			set		{ effect_skip_ = value; }
		}
		
		public CpStrengtheningSelectBaseEquip SelectBaseEquipBase {
			get		{ return base_select_base_; }
		}
		
		public CpStrengtheningSelectBaseEquip SelectBaseEquip {
			get		{ return base_select_; }
			set		{ base_select_ = value; }
		}
		
		// 共通ポップアップ(Ok&Cansel)
		[SerializeField]
		private CpCommonPopS2Btn				common_popup_base_;
		
		private CpCommonPopS2Btn				common_popup_;

		// 成功エフェクト
		[SerializeField]
		private GameObject success_effect_base_;
		
		private GameObject success_effect_;

		// 大成功エフェクト
		[SerializeField]
		private GameObject success_ex_effect_base_;
		
		private GameObject success_ex_effect_;

		// アラートが表示される素材のレアリティ
		private EnumDefine.RARITY material_alert_rarity = EnumDefine.RARITY.A;

		//--------------------
		// Public Methods
		//--------------------

		// 抽選結果
		public int LotteryResult {
			get		{ return lottery_result_; }
			set		{ lottery_result_ = value; }
		}

		/// <summary>
		/// Value taken from the server response's bonus field, or 0 in the tutorial. In Result, 1
		/// shows the success effect and 2 shows the great-success effect after the gauge closes.
		/// </summary>
		private int lottery_result_;

		public CpCommonPopS2Btn CommonPopupBase {
			get		{ return common_popup_base_; }
		}

		public CpCommonPopS2Btn CommonPopup {
			get		{ return common_popup_; }
			set		{ common_popup_ = value; }
		}
		
		public GameObject SuccessEffectBase {
			get		{ return success_effect_base_; }
		}
		
		public GameObject SuccessEffect {
			get		{ return success_effect_; }
			set		{ success_effect_ = value; }
		}

		public GameObject SuccessExEffectBase {
			get		{ return success_ex_effect_base_; }
		}
		
		public GameObject SuccessExEffect {
			get		{ return success_ex_effect_; }
			set		{ success_ex_effect_ = value; }
		}
		
		// 前の画面から eventname で返ってきた時に以下に戻る
		private string back_event_name_for_sort = "FINISHED";

		// ソート方法１
		public SortAndFilterInfo SortInfo1 {
			// Loads the setting lazily from local data on first read. Later reads return the
			// cached object, so code that changes its members in place (such as the
			// ascending/descending toggle) changes the cached instance without going through the
			// setter.
			get 
			{
				if (sort_info_1_ == null) {
					sort_info_1_ = GetGameMain().LocalData.SortSt1;
				}
				return sort_info_1_; 
			}
			// Updates the cache and the local data together and writes local data straight away.
			// SortPopup assigns here when the sort scene reports success.
			set 
			{
				sort_info_1_ = value;
				GetGameMain().LocalData.SortSt1 = value;
				GetGameMain().SaveLocalData();
			}
		}
		
		// ソート方法２
		public SortAndFilterInfo SortInfo2 {
			get 
			{
				if (sort_info_2_ == null) {
					sort_info_2_ = GetGameMain().LocalData.SortSt2;
				}
				return sort_info_2_; 
			}
			set 
			{
				sort_info_2_ = value;
				GetGameMain().LocalData.SortSt2 = value;
				GetGameMain().SaveLocalData();
			}
		}
		
		// どのソート方法を採用するか
		public int SelectedSort {
			// Set to (int)StateEvent.GOTO_SELECT_BASE (1) from base selection or to
			// (int)StateEvent.GOTO_SELECT_MATERIALS (2) from material selection. SortPopup treats
			// 1 as SortInfo1 and any other value as SortInfo2.
			get		{ return selected_sort_num_; }
			set		{ selected_sort_num_ = value; }
		}

		// 選択素材リスト選択部
		private List<CpEquipmentStatusInfo>	selected_materials;

		/// <summary>
		/// Created on first read so that callers never see null. The setter can replace it with the
		/// UI's own list, after which both names refer to the same list object.
		/// </summary>
		public List<CpEquipmentStatusInfo>	SelectedMaterials {
			get		{
				if( null == selected_materials ){
					selected_materials = new List<CpEquipmentStatusInfo>();
				}
				return selected_materials;
			}
			set		{ selected_materials = value; }
		}

		/// <summary>
		/// Clears both selection lists and marks every entry in them as unselected (SelectedIndex
		/// -1). It then resets the cached price and experience to 0 and the predicted level to the
		/// base's current level, or to 0 when no base is chosen. SelectEquip, Result, the Clear
		/// button and OnDestroy all call it.
		/// </summary>
		public void AllUnSelectMaterials() {
			foreach (var m in SelectedMaterials) {
				m.SelectedIndex = -1;
			}
			SelectedMaterials.Clear();
			
			foreach (var m in BeforeSelectedMaterials) {
				m.SelectedIndex = -1;
			}
			BeforeSelectedMaterials.Clear();

			str_price_ = 0;
			if (base_equip_ != null) {
				str_get_lv_ = base_equip_.Level.Value;
			} else {
				str_get_lv_ = 0;
			}
			str_get_exp_ = 0;
		}
		
		// 以前に選ばれていた素材リスト(戻った場合のみ有効)
		private List<CpEquipmentStatusInfo>	before_selected_materials;

		/// <summary>
		/// Snapshot taken when Confirm opens material selection. If the user backs out of material
		/// selection, Confirm restores SelectedMaterials and each entry's SelectedIndex from it. A
		/// confirmed choice (OK or auto-select) clears it instead.
		/// </summary>
		public List<CpEquipmentStatusInfo>	BeforeSelectedMaterials {
			get		{
				if( null == before_selected_materials ){
					before_selected_materials = new List<CpEquipmentStatusInfo>();
				}
				return before_selected_materials;
			}
			set		{ before_selected_materials = value; }
		}
		
		/// <summary>
		/// Either "FINISHED" or "GOTO_BACK". SortPopup compares it as a string to decide whether
		/// the sort scene returns to base selection or to material selection.
		/// </summary>
		public string		BackEventNameForSort {
			get		{ return back_event_name_for_sort; }
			set		{ back_event_name_for_sort = value; }
		}

		// 強化される装備のモデル
		private CpModel		selected_model_;

		public CpModel		SelectedModel {
			get		{ return selected_model_; }
			set		{ selected_model_ = value; }
		}
		
		// チュートリアル用の素材
		private CpEquipmentStatusInfo tutorial_material;

		/// <summary>
		/// Temporary material created by SelectMaterials during the tutorial and added to the
		/// equipment container. TutorialExecStrengthen removes it again and sets this back to null.
		/// </summary>
		public CpEquipmentStatusInfo TutorialMaterial {
			get		{ return tutorial_material; }
			set		{ tutorial_material = value; }
		}

		//--------------------
		// Override methods
		//--------------------
		public override bool SetupEnvironment () {
			return base.SetupEnvironment();
		}
		
		// 価格
		private int str_price_;
		/// <summary>
		/// Cached result of the last CalcResult or AllUnSelectMaterials call. It is read-only here,
		/// so callers must run CalcResult first to get a value for the current selection.
		/// </summary>
		public int StrPrice {
			get { return str_price_; }
		}
		
		// 獲得経験値
		private int str_get_exp_;
		public int StrExp {
			get { return str_get_exp_; }
		}
		
		// 獲得レベル
		private int str_get_lv_;
		/// <summary>
		/// Predicted level after strengthening. CalcResult reads it from a clone of the base after
		/// adding the experience gain to that clone.
		/// </summary>
		public int StrLv {
			get { return str_get_lv_; }
		}

		// 計算結果を更新
		public void CalcResult(CpEquipmentStatusInfo base_equip, List<CpEquipmentStatusInfo> materials) {
			// Price, gain and level are computed from the same base and materials, in that order.
			// The experience is added to the clone returned by Clone rather than to base_equip
			// itself, and the level is then read from the clone.
			str_price_ = CalcStrengtheningPrice( base_equip, materials );
			str_get_exp_ = CalcGetExp(base_equip, materials);
			CpEquipmentStatusInfo copied_base = base_equip.Clone();
			copied_base.Exp.Value += str_get_exp_;
			str_get_lv_ = copied_base.Level.Value;
		}

		// 獲得経験値を計算
		public int CalcGetExp(CpEquipmentStatusInfo base_equip, List<CpEquipmentStatusInfo> materials) {
			// Sums GetAdditiveExp over every material, so an empty list yields 0. For example, two
			// same-element rarity-2 materials each holding 1000 experience give 525 + 525 = 1050.
			int ret  = 0;
			foreach( CpEquipmentStatusInfo material in materials ){
				ret += GetAdditiveExp(base_equip, material);
			}
			return ret;
		}
		
		// アビリティ強化確率を計算
		private List<AbilityLevelUpRate> CalcSkillUpRate(CpEquipmentStatusInfo base_equip, List<CpEquipmentStatusInfo> materials) {
			return new List<AbilityLevelUpRate>();
		}
		
		// LuaUtility経由でLua内に引数を渡すと次回に渡された時に上書きされないため、この関数で初期化する
		private void ClearLuaArgment() {
			for (int i = 0; i < 16; i++) {
				arguments_[i] = null;
			}
		}

		// 強化費用を計算
		private static int CalcStrengtheningPrice(CpEquipmentStatusInfo base_equip, List<CpEquipmentStatusInfo> materials) {
			// Cost grows with the base's rarity and level and is multiplied by the material count,
			// so an empty list costs 0. Example: base RarityId 3 at level 5 gives tier 2, and (500
			// + 100 × 4) × 2 materials = 1800.
			int ret = 0;
			int tier = base_equip.RarityId - 1;
			ret = (price_tier_base[tier] + price_tier_increase[tier] * (base_equip.Level.Value - 1)) * materials.Count;
			return ret;
		}

		// 素材一つあたりの獲得経験値を計算(同属性なら1.5倍)
		private static int GetAdditiveExp(CpEquipmentStatusInfo base_equip, CpEquipmentStatusInfo material) {
			// Uses the material's rarity (not the base's) to pick the base value and adds 20% of
			// the material's own experience. Example: RarityId 2 with Exp 1000 of the same element
			// as the base gives (150 + 200) × 1.5 = 525. The result is truncated to int.
			int ret = 0;
			int tier = material.RarityId - 1;
			double rate = 1d;
			// The bonus applies only when the material has a real element (not INVALID) equal to
			// the base's element, so two INVALID elements never count as a match.
			if (material.Element != EnumDefine.Element.INVALID && base_equip.Element == material.Element) {
				rate *= 1.5;
			}
			ret = (int)((coefficient_tier[tier] + material.Exp.Value * 0.2) * rate);
			return ret;
		}

		// 素材がボーナスの対象か
		private bool CheckStatusInfo(CpEquipmentStatusInfo info, FusionSellBonusItemList e) {
			// A bonus entry matches only if every test passes: same rarity, the spent_type matches
			// the special-route flag (1 when set, 0 otherwise), neither EquipmentType nor
			// EquipmentKind is 3, fusion_sell_type is 1 or 2, and equipment_type is 0 (any) or
			// equal to the material's type.
			if (e.rarity_id != info.EquipmentData.RarityId) {
				return false;
			}
			if (e.spent_type != (info.IsSpecialRoute ? 1 : 0)) {
				return false;
			}
			if (info.EquipmentData.EquipmentType == 3) {
				return false;
			}
			if (info.EquipmentData.EquipmentKind == 3) {
				return false;
			}
			if (e.fusion_sell_type != 1 && e.fusion_sell_type != 2) {
				return false;
			}
			if (e.equipment_type != 0 && e.equipment_type != info.EquipmentData.EquipmentType) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Per-ability chance value paired with an enable flag. GetAlertString treats a Rate above
		/// 100 as able to exceed the maximum, and any Enable entry as a possible ability rise.
		/// </summary>
		public class AbilityLevelUpRate {
			// 確率(0-100)
			private float	rate_;
			// SetAutoSelect()用
			private bool enable_ = true;

			public AbilityLevelUpRate(float rate, bool enable) {
				rate_ = rate;
				enable_ = enable;
			}

			public float Rate {
				get { return rate_; }
			}
			
			public bool Enable {
				get { return enable_; }
			}
		}

		/// <summary>
		/// 通常合成・ボーナスアイテム合成
		/// </summary>
		public enum Sellype
		{
			//通常
			Default = 1,
			//合成
			Composition = 2,
			//売却
			Sell = 2,
		}
		
		/// <summary>
		/// Filled from the server by ApiGetBonusList, which the transition table runs before
		/// SelectEquip. CheckBonusItem calls FindAll on it directly, so it must be set before any
		/// confirm screen is built.
		/// </summary>
		public List<FusionSellBonusItemList> SellBonusItemList { get; set;}

		/// <summary>
		/// Collects every bonus entry that matches any selected material and merges entries sharing
		/// the same acid and aid by adding their num. Example: two materials each matching an entry
		/// with num 2 yield one BonusItem with num 4. Returns true only when at least one bonus was
		/// found, and the out list is always assigned, possibly empty.
		/// </summary>
		public bool CheckBonusItem(List<CpEquipmentStatusInfo> equipment_status_info , out List<BonusItem> bonus_item)
		{
			var bonus_list = new List<BonusItem>();
			
			//素材リストに登録されているリストを全てチェック
			foreach (var info in equipment_status_info)
			{
				// One material can match several entries, and one entry can match several
				// materials, so the same entry may be counted more than once.
				var list = SellBonusItemList.FindAll(e => CheckStatusInfo(info,e));
				
				//ボーナスに該当する素材情報を表示
				list.ForEach(e => 
				{
					BonusItem bonusItem = new BonusItem();
					
					bonusItem.acid = e.acid;
					bonusItem.aid = e.aid;
					bonusItem.num = e.num;
					
					// The linear search keeps bonus_list free of duplicate (acid, aid) pairs, so
					// at most one element is increased. The new BonusItem is added only when
					// nothing was merged.
					bool isAdd = false;
					for (int i = 0 ; i < bonus_list.Count; i++) 
					{
						if (bonus_list[i].acid == e.acid && bonus_list[i].aid == e.aid)
						{
							bonus_list[i].num += e.num;
							isAdd = true;
						}
					}	
					
					if (!isAdd)
					{
						bonus_list.Add(bonusItem);
					}
				});
			}
			
			bonus_item = bonus_list;
			
			return bonus_item.Count > 0;
		}
    
		/// <summary>
		/// Bonus totals passed to ConfirmUI.SetupBonus one by one, in the order they were first
		/// found.
		/// </summary>
		public class BonusItem
		{
			public int acid;
			public int aid;
			public long num;
		}

		#region State定義
		/// <summary>
		/// Main flow: Initialize, then ApiGetBonusList, then SelectEquip, then Confirm. From
		/// Confirm: ExecuteCheckMaxParam, ExecuteCheckInCloset, ExecuteCheckRarityMaterialAlert,
		/// Execute and finally Result. Each check returns to Confirm on Finished (cancel). The raw
		/// event -100, which is not a StateEvent member, is the back action: from Confirm it goes
		/// to BackSelectEquip, from SelectMaterials to Confirm, and from SelectEquip to ExitScene.
		/// </summary>
		protected override void InitStateTableImpl_ () {
			//----------------
			// 装備品を選択
			//----------------
			state_machine_.AddTransition<Initialize, ApiGetBonusList>((int)StateEvent.Finished);
			state_machine_.AddTransition<ApiGetBonusList, SelectEquip>((int)StateEvent.Finished);
			state_machine_.AddTransition<SelectEquip, Tutorial>((int)StateEvent.GOTO_TUTORIAL);
			state_machine_.AddTransition<Tutorial, SelectEquip>((int)StateEvent.Finished);
			// HELPボタン->ヘルプページへ->選択画面に戻る
			state_machine_.AddTransition<SelectEquip, Help>((int)StateEvent.HELP);
			state_machine_.AddTransition<Help, SelectEquip>((int)StateEvent.Finished);

			// ソートポップアップへ->選択画面に戻る
			state_machine_.AddTransition<SelectEquip, SortPopup>((int)StateEvent.GOTO_SORT_POPUP);

			// 確認画面へ(基礎装備選択後)
			state_machine_.AddTransition<SelectEquip, Confirm>((int)StateEvent.GOTO_CONFIRM);		
			
			// 確認画面 - 選択画面へ戻る
			state_machine_.AddTransition<Confirm, BackSelectEquip>(-100);
			// BackSelectEquip sends GOTO_SELECT_BASE only when there is no scene to return to, so
			// this edge keeps the user inside the scene.
			state_machine_.AddTransition<BackSelectEquip, SelectEquip>((int)StateEvent.GOTO_SELECT_BASE);
			state_machine_.AddTransition<Confirm, SelectEquip>((int)StateEvent.GOTO_SELECT_BASE);
			// The three checks always run in this fixed order, each forwarding to the next with
			// its own event. Cancelling any popup sends Finished back to Confirm.
			state_machine_.AddTransition<Confirm, ExecuteCheckMaxParam>((int)StateEvent.GOTO_EXEC_CHECKMAXPARAM);
			state_machine_.AddTransition<ExecuteCheckMaxParam, ExecuteCheckInCloset>((int)StateEvent.GOTO_EXEC_CHECKINCLOSET);
			state_machine_.AddTransition<ExecuteCheckInCloset, ExecuteCheckRarityMaterialAlert>((int)StateEvent.GOTO_EXEC_CHECKRARITYMATERIAL);
			state_machine_.AddTransition<ExecuteCheckRarityMaterialAlert, Execute>((int)StateEvent.GOTO_EXEC);
			state_machine_.AddTransition<ExecuteCheckMaxParam, Confirm>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExecuteCheckInCloset, Confirm>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExecuteCheckRarityMaterialAlert, Confirm>((int)StateEvent.Finished);
			
			//----------------
			// 素材を選択
			//----------------
			// 確認画面へ
			state_machine_.AddTransition<Confirm, SelectMaterials>((int)StateEvent.GOTO_SELECT_MATERIALS);
			
			// ソートポップアップへ
			state_machine_.AddTransition<SelectMaterials, SortPopup>((int)StateEvent.GOTO_SORT_POPUP);
			
			// オートセレクトエラーポップアップへ
			state_machine_.AddTransition<SelectMaterials, AutoSelectError>((int)StateEvent.AUTOSELECT_ERROR);

			// オートセレクトエラーポップアップからオートセレクト設定へ遷移
			state_machine_.AddTransition<AutoSelectError, SettingAutoSelect>((int)StateEvent.SETTING_AUTOSELECT);

			// オートセレクトエラーポップアップから素材選択画面へ戻る
			state_machine_.AddTransition<AutoSelectError, SelectMaterials>((int)StateEvent.Finished);

			// 素材選択を完了し、確認画面へ
			state_machine_.AddTransition<SelectMaterials, Confirm>((int)StateEvent.GOTO_CONFIRM);
			
			// 素材選択から確認画面へ遷移
			state_machine_.AddTransition<SelectMaterials, Confirm>(-100);
			
			// ソートポップアップ - 素材選択画面へ戻る
			state_machine_.AddTransition<SortPopup, SelectEquip>((int)StateEvent.Finished);
			// SortPopup sends Finished (to SelectEquip) or GOTO_BACK (to SelectMaterials)
			// depending on BackEventNameForSort, so both edges are needed for the popup to return
			// to whichever list opened it.
			state_machine_.AddTransition<SortPopup, SelectMaterials>((int)StateEvent.GOTO_BACK);

			// オートセレクト設定画面 - 素材選択画面へ戻る
			state_machine_.AddTransition<SettingAutoSelect, SelectMaterials>((int)StateEvent.Finished);
			
			//----------------
			// 強化実行
			//----------------
			// 確認画面から強化実行
			state_machine_.AddTransition<Execute, Result>((int)StateEvent.Finished);
			
			//----------------
			// 強化結果
			//----------------
			// 結果画面 - 基礎装備変更
			state_machine_.AddTransition<Result, BackSelectEquip>((int)StateEvent.Finished);
			
			// 結果画面 - 確認画面(素材装備変更)
			state_machine_.AddTransition<Result, Confirm>((int)StateEvent.GOTO_CONFIRM);

			// 装備選択 - InitializeCleanUpに向かう
			state_machine_.AddTransition<SelectEquip, ExitScene>(-100);

			// チュートリアル時は、StatusUpdateを省略し結果に遷移する
			if (!GetGameMain().UserInfo.IsFinishedTutorial) {
				// Only added while the tutorial is unfinished. It lets the tutorial tap handler in
				// SelectMaterials jump straight to Execute, skipping Confirm and the three checks.
				state_machine_.AddTransition<SelectMaterials, Execute>((int)StateEvent.GOTO_EXEC);
			}

			// Initialize is the entry point. It waits for the sound loads before sending Finished.
			state_machine_.SetStartState<Initialize>();
		}
		

		// アラートを表示すべきレアリティが設定されているか
		private string GetRarityAlertString(List<CpEquipmentStatusInfo> materials) {
			// Returns ALERT_STRING as soon as one material's RarityId is at least
			// material_alert_rarity, otherwise an empty string, which the caller reads as no
			// popup. An empty material list gives no popup.
			bool exist_alert_rarity_	= false;
			foreach( CpEquipmentStatusInfo material in materials ){
				if (material.RarityId >= (int)material_alert_rarity) {
					exist_alert_rarity_	= true;
					break;
				}
			}
			if (exist_alert_rarity_) {
				return ALERT_STRING;
			}

			return string.Empty;
		}

		// アラートを表示すべき状態にあたるか
		private string GetAlertString(CpEquipmentStatusInfo equip, List<CpEquipmentStatusInfo> materials)
		{
			// Builds the text for ExecuteCheckMaxParam. A null or empty result means the check
			// passes without a popup.
			string ret						= null;
			bool at_level_max_ 				= false;
			bool show_skill_up_level_ 		= true;

			// 既にレベル最大
			if (equip.IsLevelMax){
				at_level_max_				= true;
			}
			
			// 既にスキル強化済みなので表示不要
			int failed_skill_up_matrial_count_ = 0;
			if ( failed_skill_up_matrial_count_ == 0){
				show_skill_up_level_		= false;
			}

			// アビリティ
			List<AbilityLevelUpRate> ability_level_up_rate = CalcSkillUpRate(equip, materials);
			bool can_up_over_max_ability_level_ = false;
			bool enable_skill_up_ = false;
			if (ability_level_up_rate != null)
			{
				for (int i = 0; i < ability_level_up_rate.Count; i++) 
				{
					if (ability_level_up_rate[i].Rate > 100f)
					{
						can_up_over_max_ability_level_	= true;
					}
					
					if (ability_level_up_rate[i].Enable)
					{
						enable_skill_up_ = true;
					}
				}
			}

			// アビリティ強化による上昇可能値がすべてMAXのため表示不要
			if (!enable_skill_up_) {
				show_skill_up_level_		= false;
			}

			List<string> over_max_params	= new List<string>();
			if (at_level_max_) {
				over_max_params.Add("レベル");
			}
			
			if (show_skill_up_level_) {
				over_max_params.Add("アビリティレベル");
			}
			
			if (over_max_params.Count > 0)
			{
				// The text-table entry is a format string whose placeholder receives the parameter
				// names joined with the separator text. Names are added only for the conditions
				// set above.
				ret = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.EQUIPMENT_STRENGTHEN_23010), string.Join(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10010), over_max_params.ToArray()));
			}
			else
			{
				ret = null;
			}

			// This note is appended after the main text, separated by a blank line when the main
			// text exists. If it is the only content, ret is null and the format simply omits it.
			if (can_up_over_max_ability_level_) 
			{
				if (!string.IsNullOrEmpty(ret))
				{
					ret = string.Format("{0}\n\n", ret);
				}
				ret = string.Format("{0}{1}\n", ret, TextTablePeer.GetText(TextTablePeer.KEY.EQUIPMENT_STRENGTHEN_23011));
			}

			return ret;
		}
		#endregion StateDefinitions

		/// <summary>
		/// Depth value returned to the base class when the canvas is set up.
		/// </summary>
		protected override float GetCanvasDepth () {
			return 5.0f;
		}

		/// <summary>
		/// Clears the selection flags on every material still listed and destroys the two effect
		/// instances before the base class tears the scene down. Effects are created in Result and
		/// otherwise persist for the scene's lifetime.
		/// </summary>
		protected override void OnDestroy () {
			AllUnSelectMaterials();
			if (SuccessEffect != null) {
				GameObject.Destroy(SuccessEffect);
				SuccessEffect = null;
			}
			if (SuccessExEffect != null) {
				GameObject.Destroy(SuccessExEffect);
				SuccessExEffect = null;
			}
			base.OnDestroy();
		}

		#region State表示サンプル
		// 初期化
		protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpStrengtheningSceneFsm	scene;

			/// <summary>
			/// Prepares the environment with the footer disabled and the canvas hidden. It builds
			/// the title panel and the two list panels closed, reads the start parameter, then
			/// starts loading the sounds. Control moves on only from CompleteSeLoad.
			/// </summary>
			public override void Enter () {
				scene = Owner as CpStrengtheningSceneFsm;
				// 環境セットアップ
				scene.SetupEnvironment();
				scene.GetFooter().AllButtonEnable = false;
				scene.Canvas.CanvasEnable = false;
				scene.InstantiateTitlePanel();
				scene.SceneTitleBinderScript.Closed();
				
				// 基礎装備選択に必要なUI
				if (scene.SelectBaseEquip == null) {
					scene.SelectBaseEquip = GameObject.Instantiate(scene.SelectBaseEquipBase.gameObject).GetComponent<CpStrengtheningSelectBaseEquip>();
					scene.Canvas.AddUI(scene.SelectBaseEquip.gameObject);
					scene.SelectBaseEquip.Closed();
				}

				// 素材選択に必要なUI
				if (scene.SelectMaterialsUI == null) {
					scene.SelectMaterialsUI = GameObject.Instantiate(scene.SelectMaterialsUIBase.gameObject).GetComponent<CpStrengtheningSelectMaterials>();
					scene.Canvas.AddUI(scene.SelectMaterialsUI.gameObject);
					scene.SelectMaterialsUI.Closed();
				}

				// 初期選択装備データが渡された場合は格納
				if (Owner.StartParameter != null) {
					// A non-null start parameter is expected to be the blacksmith menu's
					// SceneParam. Its equip becomes InitBaseEquip, and its back_scene_name decides
					// where BackSelectEquip leaves to.
					var start_parameter_ = (CpBlacksmithMenuSceneFsm.SceneParam)Owner.StartParameter;
					scene.InitBaseEquip = start_parameter_.equip;
					scene.BackSceneName = start_parameter_.back_scene_name;
				} else {
					scene.BackSceneName = null;
				}

				// 遷移音ロード
				var load_path_list = new Queue<string>();
				// Five strengthening sounds are queued. The last one is the sound OnLevelUpEvent
				// plays during the gauge animation.
				load_path_list.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId1));
				load_path_list.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId2));
				load_path_list.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId3));
				load_path_list.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId4));
				load_path_list.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kStrengtheningSoundId5_1));
				scene.LoadAudio(load_path_list, CompleteSeLoad);
				
				Camera main_camera = Camera.main;
				scene.SetupUICamera(ref main_camera);
			}

			/// <summary>
			/// Sends Finished to advance to ApiGetBonusList and shows the canvas only after the
			/// sounds have loaded.
			/// </summary>
			private void CompleteSeLoad() {
				Fsm.SendEvent((int)StateEvent.Finished);
				scene.Canvas.CanvasEnable = true;
			}
			
			public override void Exit () {
			}
		}

		protected class ApiGetBonusList : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter() 
			{
				DoRequest();
			}
		
			/// <summary>
			/// The request callback is empty, so the request carries no fields. On response it
			/// stores the bonus list and advances to SelectEquip.
			/// </summary>
			private void DoRequest() {
				var scene = (this.Owner as CpStrengtheningSceneFsm);
				GenericClient<ExpendBonusListRequest, ExpendBonusListResponse>.DoRequest(
					(ExpendBonusListRequest request)=>{
						return;	
					},
					(ExpendBonusListResponse response)=>{

						scene.SellBonusItemList = response.fusionSellBonusItemList;
						Fsm.SendEvent((int)StateEvent.Finished);
						return;
					},true
				);
			}
		}

		
		
		// 基礎装備を選ぶ画面
		protected class SelectEquip : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private	CpStrengtheningSceneFsm	scene;

			public override void Enter ()
			{
				scene = Owner as CpStrengtheningSceneFsm;
				
				// Entering base selection always discards any chosen materials. Returning here
				// from Confirm, Result or the sort popup therefore starts material selection from
				// scratch.
				scene.AllUnSelectMaterials();
				// タイトル変更
				scene.ChangeTitlePanel("ベース選択");

				// 確認画面表示中だったら削除
				if (scene.ConfirmUI != null &&
				    scene.ConfirmUI.OpenedFlg)
				{
					// Reached through Confirm's GOTO_SELECT_BASE edge. The confirm panel would
					// otherwise stay visible over the list.
					scene.ConfirmUI.Close();
				}
				
				// 基礎装備選択に必要なUI
				if (scene.SelectBaseEquip == null) {
					scene.SelectBaseEquip = GameObject.Instantiate(scene.SelectBaseEquipBase.gameObject).GetComponent<CpStrengtheningSelectBaseEquip>();
					scene.Canvas.AddUI(scene.SelectBaseEquip.gameObject);
					scene.SelectBaseEquip.Closed();
				}
				
				// 装備リストのセットアップ
				UpdateList();

				scene.BackEventNameForSort = "FINISHED";
				
				if (scene.GetGameMain().BlacksmithEffectModel != null)
				{
					// A zero-second Wait defers the animator calls to a later callback rather than
					// running them during Enter.
					scene.Wait(0.0f, () => {
						scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("Idle");
						scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("SelectMenu");
						scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("Equip_Idle");
					});
				}

				if (!scene.SceneTitleBinderScript.IsOpened) {
					scene.SceneTitleBinderScript.Open();
				}
				
				// Clears any highlighted entry, because OnChoicedEquip uses the current selection
				// to tell a first tap from a confirming second tap.
				scene.SelectBaseEquip.Select(null);
				
				// 初期装備データが渡された場合は選択装備リストのオープンをスキップし、そのまま遷移させる
				if (scene.InitBaseEquip != null) {
					// フッターのボタンが非活性のままになったままになるので修正
					scene.GetFooter().AllButtonEnable = true;
					// This branch never opens the list or calls AddEvent; it goes directly to
					// Confirm with the passed equipment. The list is closed without animation
					// (close false).
					scene.GetHeader().SetInputGuard(false);
					scene.SelectBaseEquip.Closed();
					ExecuteChoicedEquip(scene.InitBaseEquip, false);
					// Cleared so that a later return to this state shows the list instead of
					// jumping to Confirm again.
					scene.InitBaseEquip = null;
				} else {
					scene.BackSceneName = null;
					
					// Handlers are attached only after the fade-in completes. If the tutorial flag
					// is unset, the state moves to Tutorial instead and handlers are added on the
					// next entry.
					scene.Wait(0.0f, () => {
						if (!scene.SelectBaseEquip.IsOpened) {
							scene.SelectBaseEquip.Open();
						}
					});
					
					scene.FadeIn(()=>{
						if (!CpGameEventFlagAccessor.GetFlag(CpStrengtheningSceneFsm.TUTORIAL_KEY)) {
							Fsm.SendEvent((int)StateEvent.GOTO_TUTORIAL);
						} else {
							scene.GetFooter().AllButtonEnable = true;
							scene.GetHeader().SetInputGuard(false);
							AddEvent();
						}
					});
				}
			}

			/// <summary>
			/// Sorts and filters with SortInfo1, applies SetUpEquipType, then keeps only WEAPON and
			/// PROTECTOR kinds before passing the list and the current and maximum equipment counts
			/// to the panel.
			/// </summary>
			private void UpdateList(){
				// ソート&フィルター
				var equipment_list = ExecSortAndFilter(scene.GetGameMain().UserInfo.EquipmentContainer.List);

				// 装備可能な部位（武器or防具：装備フィルターとは異なる）を除外
				scene.SetUpEquipType (ref equipment_list);

				// ソート方法を表示
				scene.SelectBaseEquip.SetSortType(scene.SortInfo1.SortType);
				// 並び方向を表示
				scene.SelectBaseEquip.SetOrderType(scene.SortInfo1.OrderType);

				var _equipment_list = equipment_list.Where(x => x.EquipmentKind == EnumDefine.EQUIPMENT_KIND.WEAPON || x.EquipmentKind == EnumDefine.EQUIPMENT_KIND.PROTECTOR);

				scene.SelectBaseEquip.SetUp(_equipment_list.ToList(), scene.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount, scene.GetGameMain().UserInfo.MaxEquipmentCount);
			}
			
			/// <summary>
			/// SortAndFilterUtil works on key records, so each returned key is mapped back to its
			/// equipment by UserEquipmentId with List.Find. Find yields null if no item has that
			/// id. The output follows the sorted key order.
			/// </summary>
			public List<CpEquipmentStatusInfo> ExecSortAndFilter(List<CpEquipmentStatusInfo> equipment_list)
			{
				// ソート&フィルター
				var list = SortAndFilterUtil.ExecSortAndFilter(scene.SortInfo1, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(equipment_list, scene.GetGameMain().UserInfo));
				
				List<CpEquipmentStatusInfo> sorted_list = new List<CpEquipmentStatusInfo>();
				list.ForEach(key_info =>
				             {
					sorted_list.Add(equipment_list.Find(item_info => item_info.UserEquipmentId == key_info.UniqueId));
				});
				
				return sorted_list;
			}
			
			
			/// <summary>
			/// The first tap on an entry only selects it; a second tap on the already selected
			/// entry commits it as the base. Both taps play the same OK sound.
			/// </summary>
			private void OnChoicedEquip(CpEquipmentStatusInfo status) {
				// 選択解除経路は無し
				if (scene.SelectBaseEquip.CurrentSelected(status))
				{
					scene.PlaySE(CpSoundEnum.kOkSoundId);
					ExecuteChoicedEquip(status);
				}
				else
				{
					scene.PlaySE(CpSoundEnum.kOkSoundId);
					scene.SelectBaseEquip.Select(status);
				}
			}
			
			/// <summary>
			/// Stores the base and sends GOTO_CONFIRM. Confirm then computes the price and bonuses
			/// for it.
			/// </summary>
			private void ExecuteChoicedEquip(CpEquipmentStatusInfo status, bool close = true) {
				scene.BaseEquip = status;
				if (close) {
					scene.SelectBaseEquip.Close();
				}
				
				Fsm.SendEvent((int)StateEvent.GOTO_CONFIRM);
			}
			
			// 装備デバイス長押しで呼ばれる
			private void OnLongTapCell(CpEquipmentStatusInfo status) {
				// 装備文字列の長押し
				if (!CpMyEquipmentSceneFsm.Opened) {
					// Handlers are detached while the detail view is open so taps on the hidden
					// list are ignored. ClosedDetailUI re-attaches them.
					ClearEvent();
					scene.ShowEquipmentDetail(status, ClosedDetailUI, false);
				}
			}
			
			private void OnChangePanelEvent() {}

			private void ClosedDetailUI() {
				scene.SelectBaseEquip.ReLayout();
				AddEvent();
			}
			
			private void OnClickSort() {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				// Value 1 tells SortPopup to edit SortInfo1.
				scene.SelectedSort = (int)StateEvent.GOTO_SELECT_BASE;
				Fsm.SendEvent((int)StateEvent.GOTO_SORT_POPUP);
			}
			
			private void OnClickUpdown(){
				scene.PlaySE(CpSoundEnum.kTapSoundId);
				// Flips between ASC and DESC on the cached SortInfo1 object and rebuilds the list
				// straight away with the new direction.
				scene.SortInfo1.OrderType = (scene.SortInfo1.OrderType == SortAndFilterInfo.ORDER_TYPE.ASC)
					? SortAndFilterInfo.ORDER_TYPE.DESC
					: SortAndFilterInfo.ORDER_TYPE.ASC;
				UpdateList();
			}
			
			private void OnClickBackScene() {
				scene.SelectBaseEquip.Close();
				// Sends -100, which from SelectEquip leads to ExitScene.
				Fsm.SendEvent(-100);
			}
			
			private void OnClickHelp() {
				Fsm.SendEvent((int)StateEvent.HELP);
			}
			
			/// <summary>
			/// Pairs with ClearEvent. Every handler added here must be removed there, or repeated
			/// entries would fire each handler several times.
			/// </summary>
			private void AddEvent() {
				scene.SetOnPressBackKeyCallback(OnClickBackScene);
				
				scene.SelectBaseEquip.ChoicedEvent 	+= OnChoicedEquip;
				scene.SelectBaseEquip.SortBtnEvent 	+= OnClickSort;
				scene.SelectBaseEquip.UpdownBtnEvent 	+= OnClickUpdown;
				scene.SelectBaseEquip.OnLongTapEvent 	+= OnLongTapCell;
				scene.SelectBaseEquip.OnChangePanelEvent += OnChangePanelEvent;
				scene.SelectBaseEquip.HelpEvent += OnClickHelp;
			}
			
			/// <summary>
			/// Tolerates a null SelectBaseEquip but always clears the back-key callback.
			/// </summary>
			private void ClearEvent() {
				if (scene.SelectBaseEquip != null) {
					scene.SelectBaseEquip.ChoicedEvent 	-= OnChoicedEquip;
					scene.SelectBaseEquip.SortBtnEvent 	-= OnClickSort;
					scene.SelectBaseEquip.UpdownBtnEvent 	-= OnClickUpdown;
					scene.SelectBaseEquip.OnLongTapEvent 	-= OnLongTapCell;
					scene.SelectBaseEquip.OnChangePanelEvent -= OnChangePanelEvent;
					scene.SelectBaseEquip.HelpEvent -= OnClickHelp;
				}
				scene.SetOnPressBackKeyCallback(null);
			}

			public override void Exit () {
				ClearEvent();
			}
		}
		
		// 素材を選ぶ画面
		protected class SelectMaterials : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private	CpStrengtheningSceneFsm	scene;
			/// <summary>
			/// Set by CheckCost whenever a candidate list costs more than the user's gil. After
			/// auto-select fails, it decides which error message is shown.
			/// </summary>
			private bool					no_gil_;
			/// <summary>
			/// Entry whose detail view was opened by a long tap. ClosedDetailUI checks whether it
			/// became a favourite meanwhile.
			/// </summary>
			private CpEquipmentStatusInfo	long_tapped_status_;
			
			public override void Enter ()
			{
				scene = Owner as CpStrengtheningSceneFsm;

				// タイトル変更
				scene.ChangeTitlePanel("素材選択");

				// 素材選択に必要なUI
				if (scene.SelectMaterialsUI == null) {
					scene.SelectMaterialsUI = GameObject.Instantiate(scene.SelectMaterialsUIBase.gameObject).GetComponent<CpStrengtheningSelectMaterials>();
					scene.Canvas.AddUI(scene.SelectMaterialsUI.gameObject);
					scene.SelectMaterialsUI.Closed();
				}
				
				// 装備リストのセットアップ
				UpdateList();

				// アビリティ継承数が変わった場合に表示されているアビリティレベルの色を変えるために行っている
				List<AbilityLevelUpRate> ability_level_up_rate = scene.CalcSkillUpRate(scene.BaseEquip, scene.SelectMaterialsUI.SelectedMaterials);
				// Refreshes the ability rates for the materials the UI already shows as selected.
				// Re-entry after a sort or after the auto-select popup keeps the earlier
				// selection.
				scene.SelectMaterialsUI.SetSkillUpRate(ability_level_up_rate);
				
				// Clearing before adding ensures each handler is attached once, even though Exit
				// also clears.
				ClearEvent();
				AddEvent();
			
				// Tells SortPopup to send GOTO_BACK, which returns here rather than to base
				// selection.
				scene.BackEventNameForSort = "GOTO_BACK";

				if (!scene.SelectMaterialsUI.IsOpened) {
					scene.SelectMaterialsUI.Open();
				}

				if (scene.GetGameMain().BlacksmithEffectModel != null) {
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("Idle");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("SelectMenu");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("Equip_Idle");
				}
				
				// チュートリアル時は素材選択のガイドを表示
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					// During the tutorial a guide page is pushed whose completion callback moves
					// the mask to the next guide page.
					scene.PushScene ("TutorialMask", new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_22_2, true, () => {
							var fsm = GameObject.FindObjectOfType<CpTutorialMaskFsm>();
							fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_24_1, true, null, true), true);
						}, true));
				}

				scene.FadeIn(null);
			}

			/// <summary>
			/// Uses SortInfo2, so the material list keeps a sort order separate from the base list.
			/// </summary>
			private void UpdateList() {
				// ソート&フィルター
				List<CpEquipmentStatusInfo> equipment_list = null;
				equipment_list = ExecSortAndFilter(scene.GetGameMain().UserInfo.EquipmentContainer.List);

				// チュートリアル時はアイテムを装備リストから除外する
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					// In the tutorial, ITEM-kind entries are dropped and a temporary material is
					// prepended so the guided tap always hits the first cell.
					equipment_list.RemoveAll(delegate(CpEquipmentStatusInfo equipment) {
						return equipment.EquipmentKind == EnumDefine.EQUIPMENT_KIND.ITEM;
					});

					// 素材に表示するアイテムを生成
					// 固定値に意味は持たせていない
					scene.TutorialMaterial = new CpEquipmentStatusInfo(100, 4157, EnumDefine.Element.WIND);
					// The temporary material is also registered in the user's equipment container.
					// TutorialExecStrengthen removes it after the simulated strengthening.
					scene.GetGameMain().UserInfo.EquipmentContainer.AddEquipment(scene.TutorialMaterial);

					// 先頭に表示するように
					equipment_list.Insert(0, scene.TutorialMaterial);
				}

				// 装備可能な部位（武器or防具：装備フィルターとは異なる）を除外
				scene.SetUpEquipType (ref equipment_list);

				// ソート方法を表示
				scene.SelectMaterialsUI.SetSortType(scene.SortInfo2.SortType);
				// The UI and the scene share one list object here, so later changes made by the UI
				// show up in scene.SelectedMaterials.
				scene.SelectMaterialsUI.SelectedMaterials = scene.SelectedMaterials;
				// CalcResultMethod is handed over as the callback the panel uses to request a
				// recalculation. The last argument is true only while the base's Exp is below its
				// MaxExp.
				scene.SelectMaterialsUI.SetUp(equipment_list, scene.BaseEquip, scene.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount, scene.GetGameMain().UserInfo.MaxEquipmentCount, CalcResultMethod, scene.GetGameMain().UserInfo, (scene.BaseEquip.Exp.Value < scene.BaseEquip.MaxExp));
			}
			
			public List<CpEquipmentStatusInfo> ExecSortAndFilter(List<CpEquipmentStatusInfo> equipment_list)
			{
				// ソート&フィルター
				var list = SortAndFilterUtil.ExecSortAndFilter(scene.SortInfo2, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(equipment_list, scene.GetGameMain().UserInfo));
				
				List<CpEquipmentStatusInfo> sorted_list = new List<CpEquipmentStatusInfo>();
				list.ForEach(key_info =>
				             {
					sorted_list.Add(equipment_list.Find(item_info => item_info.UserEquipmentId == key_info.UniqueId));
				});
				
				return sorted_list;
			}

			private void OnClickAutoSelectEvent() {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				
				// 以前の選択履歴を解除
				foreach (CpEquipmentStatusInfo n in scene.SelectedMaterials) {
					// The previous selection is discarded before auto-select runs, so the result
					// replaces it rather than adding to it.
					n.SelectedIndex = -1;
				}
				scene.SelectedMaterials.Clear();
				
				no_gil_ = false;
				// CheckCost is passed as the budget test and sets no_gil_ whenever a candidate
				// list is too expensive.
				var auto_selected = scene.GetGameMain().LocalData.AutoSelectInfo.AutoSelectMaterial(scene, scene.BaseEquip, scene.SelectMaterialsUI.EquipmentList, 10, CheckCost);

				// A non-empty result is applied and confirmed at once, going straight to Confirm.
				// The snapshot is cleared so Confirm does not restore the old choice.
				if (auto_selected.Count > 0) {
					scene.SelectMaterialsUI.SelectMaterials(auto_selected);
					scene.SelectedMaterials = scene.SelectMaterialsUI.SelectedMaterials;
					scene.BeforeSelectedMaterials.Clear();
					scene.SelectMaterialsUI.Close();
					Fsm.SendEvent((int)StateEvent.GOTO_CONFIRM);
				} else {
					// An empty result caused by the budget shows the no-gil message; otherwise the
					// generic message is shown.
					if (!no_gil_) {
						scene.AutoSelectErrorStr	= CpDefine.AutSelectErrMsg;
					} else {
						scene.AutoSelectErrorStr	= CpDefine.AutSelectNoGilErrMsg;
					}
					scene.SendEvent((int)StateEvent.AUTOSELECT_ERROR);
				}
			}

			// 強化するごとのコストチェック
			bool CheckCost(CpEquipmentStatusInfo base_equip, List<CpEquipmentStatusInfo> materials) {
				// Accepts a list only when its full price fits in the current gil. Example: with
				// 250 gil and a rarity-1, level-1 base at 100 per material, two materials (200)
				// pass and three (300) fail, setting no_gil_.
				var gil = scene.GetGameMain().UserInfo.UserGil.Value;
				var price = CpStrengtheningSceneFsm.CalcStrengtheningPrice(base_equip, materials);
				if (price <= gil) {
					return true;
				} else {
					no_gil_ = true;
					return false;

				}
			}

			private void OnClickSort() {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				// Saves the current UI selection into the scene before leaving, so it is still
				// there when the sort popup returns.
				scene.SelectedMaterials = scene.SelectMaterialsUI.SelectedMaterials;
				// Value 2 makes SortPopup edit SortInfo2.
				scene.SelectedSort = (int)StateEvent.GOTO_SELECT_MATERIALS;
				Fsm.SendEvent((int)StateEvent.GOTO_SORT_POPUP);
			}
			
			private void OnClickUpdown(){
				scene.PlaySE(CpSoundEnum.kTapSoundId);

				// Changes the cached SortInfo2 object in place and rebuilds the list.
				scene.SortInfo2.OrderType = (scene.SortInfo2.OrderType == SortAndFilterInfo.ORDER_TYPE.ASC)
											? SortAndFilterInfo.ORDER_TYPE.DESC
											: SortAndFilterInfo.ORDER_TYPE.ASC;
				UpdateList();
			}
			
			private void OnClickReset() {
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				// Sets the panel's selection back to its initial state.
				scene.SelectMaterialsUI.ResetSelect();
			}
			
			private void OnClickOk() {
				// Clearing the snapshot makes Confirm keep the new selection instead of restoring
				// the old one. The panel is closed before GOTO_CONFIRM, so Confirm does not take
				// the restore branch.
				scene.BeforeSelectedMaterials.Clear();
				
				scene.SelectMaterialsUI.Close();
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				Fsm.SendEvent((int)StateEvent.GOTO_CONFIRM);
			}

			// 装備デバイス長押しで呼ばれる
			private void OnLongTapCell(CpEquipmentStatusInfo status) {
				// Long taps are ignored in the tutorial so the detail view cannot interrupt the
				// guided steps.
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					return; // チュートリアル時、長押し処理が走らないようにします
				}

				// 装備文字列の長押し
				if (!CpMyEquipmentSceneFsm.Opened) {
					ClearEvent();
					long_tapped_status_ = status;
					scene.ShowEquipmentDetail(status, ClosedDetailUI, false);
				}
			}
			
			private void ClosedDetailUI() {
				// A material marked as favourite in the detail view is dropped from the selection
				// and unflagged. The list is then relaid out and the totals recalculated.
				if (long_tapped_status_.IsFavorite) {
					if (scene.SelectMaterialsUI.SelectedMaterials.Contains(long_tapped_status_)) {
						long_tapped_status_.SelectedIndex = -1;
						scene.SelectMaterialsUI.SelectedMaterials.Remove(long_tapped_status_);
					}
					long_tapped_status_ = null;
				}

				scene.SelectMaterialsUI.ReLayout();
				scene.SelectMaterialsUI.CalcResult();

				ClearEvent();
				AddEvent();
			}

			// チュートリアル時、装備デバイスをタップ
			private void OnTapCell(CpEquipmentStatusInfo eq) {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				// Only the tutorial reacts to plain taps here. The guide's completion callback
				// records progress, pops the mask and sends GOTO_EXEC on the tutorial-only edge.
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					// 装備をタップ時
					var fsm = GameObject.FindObjectOfType<CpTutorialMaskFsm>();
					if (fsm != null) {
						fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.PAGE_19_2, true,() => {
							scene.TutorialProgressFsm.Request(TutorialProgress.Strengthening2);
							scene.PopScene();
							scene.SelectMaterialsUI.Close();
							Fsm.SendEvent((int)StateEvent.GOTO_EXEC);
						}, true), true);
					}
				}
			}
			
			private void OnClickBackScene() {
				Fsm.SendEvent(-100);
			}

			/// <summary>
			/// Called by the panel whenever its selection changes. It updates the cached price,
			/// experience and level and pushes price, experience and ability rates back to the
			/// panel.
			/// </summary>
			private void CalcResultMethod() {
				scene.CalcResult(scene.BaseEquip, scene.SelectMaterialsUI.SelectedMaterials);
				scene.SelectMaterialsUI.SetCalcResult(scene.StrPrice, scene.StrExp);
				List<AbilityLevelUpRate> ability_level_up_rate = scene.CalcSkillUpRate(scene.BaseEquip, scene.SelectMaterialsUI.SelectedMaterials);
				scene.SelectMaterialsUI.SetSkillUpRate(ability_level_up_rate);
				
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					// In the tutorial the rates are replaced by one enabled entry whose value
					// comes from the constant table.
					scene.SelectMaterialsUI.SetSkillUpRate(new List<AbilityLevelUpRate>() { new AbilityLevelUpRate(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.EQUIPMENT_STRENGTHEN_100), true) } );
				}
			}
			
			/// <summary>
			/// The auto-select button is wired here too, so it is live only while this state is
			/// active.
			/// </summary>
			private void AddEvent() {
				scene.SetOnPressBackKeyCallback(OnClickBackScene);
				scene.SelectMaterialsUI.SortBtnEvent 	+= OnClickSort;
				scene.SelectMaterialsUI.UpdownBtnEvent 	+= OnClickUpdown;
				scene.SelectMaterialsUI.ResetBtnEvent 	+= OnClickReset;
				scene.SelectMaterialsUI.OkBtnEvent 		+= OnClickOk;
				scene.SelectMaterialsUI.OnLongTapEvent 	+= OnLongTapCell;
				scene.SelectMaterialsUI.OnTapEvent		+= OnTapCell;
				
				scene.SelectMaterialsUI.OnClickAutoSelectEvent += OnClickAutoSelectEvent;
			}
			
			/// <summary>
			/// Removes every handler AddEvent attaches. Enter calls this before AddEvent so a
			/// handler never ends up attached twice.
			/// </summary>
			private void ClearEvent() {
				scene.SetOnPressBackKeyCallback(null);
				scene.SelectMaterialsUI.SortBtnEvent 	-= OnClickSort;
				scene.SelectMaterialsUI.UpdownBtnEvent 	-= OnClickUpdown;
				scene.SelectMaterialsUI.ResetBtnEvent 	-= OnClickReset;
				scene.SelectMaterialsUI.OkBtnEvent 		-= OnClickOk;
				scene.SelectMaterialsUI.OnLongTapEvent 	-= OnLongTapCell;
				scene.SelectMaterialsUI.OnTapEvent		-= OnTapCell;
				
				scene.SelectMaterialsUI.OnClickAutoSelectEvent -= OnClickAutoSelectEvent;
			}

			public override void Exit () {
				ClearEvent();
			}
		}

		// 確認画面
		protected class Confirm : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpStrengtheningSceneFsm	scene;
			
			public override void Enter () {
				// Reached from base selection, material selection (OK, auto-select or back), the
				// check states' cancel and Result's continue. It always recalculates from
				// SelectedMaterials before showing the panel.
				scene = Owner as CpStrengtheningSceneFsm;

				// タイトル変更
				scene.ChangeTitlePanel("強化合成確認");
				
				// 素材選択に戻れるようにした場合、素材選択UIに残っている情報をクリアする
				if (scene.SelectMaterialsUI != null && 
				    scene.SelectMaterialsUI.OpenedFlg)
				{
					// Runs when material selection was left with back (-100), while the panel
					// still reports open. The UI's selection is discarded and the snapshot's
					// entries get their saved SelectedIndex back.
					foreach (CpEquipmentStatusInfo n in scene.SelectMaterialsUI.SelectedMaterials) {
						n.SelectedIndex = -1;
					}
					scene.SelectMaterialsUI.SelectedMaterials.Clear();
					foreach (CpEquipmentStatusInfo n in scene.BeforeSelectedMaterials) {
						n.SelectedIndex = n.BeforeSelectedIndex;
						n.BeforeSelectedIndex = -1;
					}
					// SelectedMaterials now refers to the snapshot list itself. Its
					// BeforeSelectedIndex values were reset to -1 above.
					scene.SelectedMaterials = scene.BeforeSelectedMaterials;
					scene.SelectMaterialsUI.Close();
					scene.PlaySE(CpSoundEnum.kCancelSoundId);
				}
				
				// The confirm panel is created on first entry only and reused afterwards.
				if (scene.ConfirmUI == null) {
					scene.ConfirmUI = GameObject.Instantiate(scene.ConfirmBase.gameObject).GetComponent<CpStrengtheningConfirm>();
					scene.Canvas.AddUI(scene.ConfirmUI.gameObject);
					scene.ConfirmUI.Closed();
				}

				// 選択装備リストの中にお気に入り装備がある場合は選択解除
				for (var i = scene.SelectedMaterials.Count - 1; i >= 0; --i) {
					// Walks backwards so RemoveAt does not shift entries that have not been
					// checked yet. Favourite items can never reach the request as materials.
					if (scene.SelectedMaterials[i].IsFavorite) {
						scene.SelectedMaterials[i].SelectedIndex = -1;
						scene.SelectedMaterials.RemoveAt(i);
					}
				}

				// 計算結果をセット（抽選結果は、別規格でも利用する）
				scene.CalcResult(scene.BaseEquip, scene.SelectedMaterials);

				// Bonuses are recomputed on every entry, so the list always matches the current
				// material selection.
				List<CpStrengtheningSceneFsm.BonusItem> bonusItems;

				if (scene.CheckBonusItem(scene.SelectedMaterials, out bonusItems))
				{
					scene.ConfirmUI.ShowBonus(true);
					
					for (int i = 0; i < bonusItems.Count; i++)
					{
						// Slots are filled in the order CheckBonusItem found the bonuses, starting
						// at index 0.
						scene.ConfirmUI.SetupBonus(i,bonusItems[i].acid, bonusItems[i].aid, bonusItems[i].num);
					}
				}
				else
				{
					scene.ConfirmUI.ShowBonus(false);
				}

				// セットアップ
				scene.ConfirmUI.SetUp(scene.BaseEquip, scene.SelectedMaterials, 
				                      scene.GetGameMain().UserInfo, 
				                      scene.StrPrice, scene.StrExp, scene.StrLv);
				scene.ConfirmUI.SetSkillUpChance(scene.CalcSkillUpRate(scene.BaseEquip, scene.SelectedMaterials));
				
				AddEvent();
				
				if (!scene.ConfirmUI.IsOpened) {
					scene.ConfirmUI.Open();
				}
				
				if (scene.GetGameMain().BlacksmithEffectModel != null) {
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("Idle");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("SelectMenu");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("Equip_Idle");
				}
				
				// Sets the main camera to clear depth only, on every entry.
				Camera.main.clearFlags = CameraClearFlags.Depth;
				
				scene.FadeIn(null);

				// A tutorial guide page is pushed over the confirm screen.
				// HandleOnClickSelectEvent pops it when the user moves on.
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					scene.PushScene ("TutorialMask", new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.PAGE_18_1, true, null, true)); 
				}
			}
			
			private void OnPressBackKey() {
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				Fsm.SendEvent(-100);
			}


			private void HandleOnLongTapEquipIconEvent(CpEquipmentStatusInfo obj)
			{
				// Handlers are detached while the detail view is open and re-attached in
				// OnCloseEquipmentDetail.
				if (!CpMyEquipmentSceneFsm.Opened)
				{
					ClearEvent();
					
					scene.ShowEquipmentDetail(obj, OnCloseEquipmentDetail, false);
				}
			}
			
			/// <summary>
			/// The detail view may have marked a material as favourite. Such entries are removed,
			/// and the rest are renumbered before the totals and the panel are rebuilt.
			/// </summary>
			private void OnCloseEquipmentDetail()
			{
				//素材装備が削除されているか確認し、削除されていたらリストから取り除く
				CpEquipmentStatusInfo status;
				bool containsDelete = false;

				// Counts down from Count so removing the current entry leaves the ones still to
				// check in place.
				for (int i = scene.SelectedMaterials.Count; i > 0; i--)
				{
					status = scene.SelectedMaterials[i - 1];
					
					if (status.IsFavorite)
					{
						scene.SelectedMaterials.Remove(status);
						status.SelectedIndex = -1;
						containsDelete = true;
					}
				}

				// 削除されていた場合の表示調整
				if (containsDelete)
				{
					// Keeps the previous relative order but closes the gaps. Example: indexes 0,
					// 2, 3 after removing 1 become 0, 1, 2. OrderBy sorts the whole sequence
					// before yielding the first item, so changing SelectedIndex inside the loop
					// does not reorder it.
					var sortedList = scene.SelectedMaterials.OrderBy(n => n.SelectedIndex);
					var i = 0;
					foreach (var n in sortedList) 
					{
						n.SelectedIndex = i;
						i++;
					}
				}
				
				// 削除されていない場合もそのまま最終計算結果を表示する
				//計算結果をセット（抽選結果は、別規格でも利用する）
				scene.CalcResult(scene.BaseEquip, scene.SelectedMaterials);
				
				// セットアップ
				scene.ConfirmUI.SetUp(scene.BaseEquip, scene.SelectedMaterials, 
				                      scene.GetGameMain().UserInfo, 
				                      scene.StrPrice, scene.StrExp, scene.StrLv);
				scene.ConfirmUI.SetSkillUpChance(scene.CalcSkillUpRate(scene.BaseEquip, scene.SelectedMaterials));
				
				AddEvent();
			}

			
			// ベース装備サムネがタップされた
			private void HandleOnClickBaseThumImageEvent() 
			{
				// Closes the panel before GOTO_SELECT_BASE. SelectEquip also discards the
				// materials on entry.
				scene.ConfirmUI.Close();
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				// 選択装備画面へ
				Fsm.SendEvent((int)StateEvent.GOTO_SELECT_BASE);
			}
			
			// 実行ボタン 
			private void HandleOnClickOkEvent() {
				// Starts the chain of three checks; no request is sent yet.
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				// 実行画面へ
				Fsm.SendEvent((int)StateEvent.GOTO_EXEC_CHECKMAXPARAM);
			}
			
			// クリアボタン
			private void HandleOnClickClearEvent() {
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				// Clears both selection lists, then rebuilds the panel from the reset price,
				// experience and level values.
				scene.AllUnSelectMaterials();
				scene.ConfirmUI.SetUp(scene.BaseEquip, scene.SelectedMaterials, 
				                      scene.GetGameMain().UserInfo, 
				                      scene.StrPrice, scene.StrExp, scene.StrLv);
				scene.ConfirmUI.SetSkillUpChance(scene.CalcSkillUpRate(scene.BaseEquip, scene.SelectedMaterials));
			}
			
			// 素材選択ボタン
			private void HandleOnClickSelectEvent() {
				// Pops the tutorial guide pushed on entry, because material selection pushes its
				// own.
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					scene.PopScene();
				}

				// Copies the list and records each entry's SelectedIndex so that backing out of
				// material selection can restore exactly this selection.
				scene.BeforeSelectedMaterials = new List<CpEquipmentStatusInfo>(scene.SelectedMaterials);
				
				foreach (CpEquipmentStatusInfo n in scene.BeforeSelectedMaterials) {
					n.BeforeSelectedIndex = n.SelectedIndex;
				}
				
				scene.ConfirmUI.Close();
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				// 素材選択画面へ
				Fsm.SendEvent((int)StateEvent.GOTO_SELECT_MATERIALS);
			}
			
			// 基礎装備選択後呼出
			private void OnChoicedEquip(CpEquipmentStatusInfo status) {}
			
			// ソートボタン
			private void OnClickSort() {
			}
			
			// 戻る
			private void OnClickBackScene() {
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				Fsm.SendEvent(-100);
			}
			
			private void AddEvent() {
				scene.ConfirmUI.OnClickOkEvent 	+= HandleOnClickOkEvent;
				scene.ConfirmUI.OnClickSelectEvent += HandleOnClickSelectEvent;
				scene.ConfirmUI.OnClickClearEvent += HandleOnClickClearEvent;
				scene.ConfirmUI.OnClickBaseThumImageEvent += HandleOnClickBaseThumImageEvent;
				scene.ConfirmUI.OnLongTapEquipIconEvent += HandleOnLongTapEquipIconEvent;
				
				scene.SetOnPressBackKeyCallback(OnPressBackKey);

				// Assigned with = rather than +=, so it replaces any previous long-tap handler.
				// ClearEvent does not remove it. The data is read as an int array of category,
				// then two ids for the asset detail view.
				scene.ConfirmUI.OnLongTapEvent = (data) => {
					var param = (int[])data;
					scene.ShowAssetDetail((EnumDefine.ASSET_CATEGORY)param[0], param[1], param[2]);
				};
			}
			
			private void ClearEvent() {
				scene.ConfirmUI.OnClickOkEvent 	-= HandleOnClickOkEvent;
				scene.ConfirmUI.OnClickSelectEvent -= HandleOnClickSelectEvent;
				scene.ConfirmUI.OnClickClearEvent -= HandleOnClickClearEvent;
				scene.ConfirmUI.OnClickBaseThumImageEvent -= HandleOnClickBaseThumImageEvent;
				scene.ConfirmUI.OnLongTapEquipIconEvent -= HandleOnLongTapEquipIconEvent;
				
				scene.SetOnPressBackKeyCallback(null);
			}
			
			public override void Exit () {
				ClearEvent();
			}
		}
		
		// アラートを表示すべきレアリティが使用された際にアラートを差し込む画面
		protected class ExecuteCheckRarityMaterialAlert : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Last of the three checks before Execute. The popup is created on demand and
			/// destroyed in Exit.
			/// </summary>
			private CpStrengtheningSceneFsm	scene;
			private CpCommonPopS2Btn		alert_pop;
			
			public override void Enter () {
				scene = Owner as CpStrengtheningSceneFsm;

				CheckRarityMaterialAlert();
			}

			private void CheckRarityMaterialAlert() {
				// An empty string skips the popup and forwards straight to Execute.
				string alert_string = scene.GetRarityAlertString(scene.SelectedMaterials);
				if (!string.IsNullOrEmpty(alert_string)) {
					if (alert_pop == null) {
						alert_pop = GameObject.Instantiate(scene.CommonPopupBase);
						scene.AddForeGroundCanvas(alert_pop);
						alert_pop.Closed 		();
					}
					
					alert_pop.SetUp("合成の再確認", alert_string, "合成する", "キャンセル", false);
					// Removing before adding keeps each handler attached exactly once if this code
					// runs again on the same popup.
					alert_pop.OnClickOkEvent -= OnClickOkAlertPopup;
					alert_pop.OnClickOkEvent += OnClickOkAlertPopup;
					alert_pop.OnClickCancelEvent -= OnClickClosePopup;
					alert_pop.OnClickCancelEvent += OnClickClosePopup;
					// Swaps the positions of the two buttons on this confirmation popup.
					alert_pop.BtnReverse = true;
					alert_pop.Open();
					// The back key acts as Cancel while the popup is open.
					scene.SetOnPressBackKeyCallback(OnClickClosePopup);
				} else {
					Next();
				}
			}

			/// <summary>
			/// Unhooks both buttons before the close animation so a second tap cannot send another
			/// event. Next runs only after the popup has closed.
			/// </summary>
			private void OnClickOkAlertPopup() {
				scene.SetOnPressBackKeyCallback(null);
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				alert_pop.OnClickOkEvent -= OnClickOkAlertPopup;
				alert_pop.OnClickCancelEvent -= OnClickClosePopup;
				alert_pop.Close(()=> {
					Next();
				});
			}

			private void OnClickClosePopup() {
				// Guarded by IsOpened so a back-key press after the popup started closing does
				// nothing.
				if (alert_pop != null && alert_pop.IsOpened) {
					scene.SetOnPressBackKeyCallback(null);
					scene.PlaySE(CpSoundEnum.kCancelSoundId);
					alert_pop.Close(()=>{
						Back();
					});
				}
			}
			
			/// <summary>
			/// Proceeds to Execute.
			/// </summary>
			private void Next() {
				Fsm.SendEvent((int)StateEvent.GOTO_EXEC);
			}
			
			private void Back() {
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// Leaving the state by any route clears the back key and destroys the popup, so the
			/// next visit builds a fresh one.
			/// </summary>
			public override void Exit () {
				scene.SetOnPressBackKeyCallback(null);
				if (alert_pop != null) {
					alert_pop.OnClickOkEvent -= OnClickOkAlertPopup;
					alert_pop.OnClickCancelEvent -= OnClickClosePopup;
					GameObject.Destroy(alert_pop.gameObject);
					alert_pop = null;
				}
			}
		}
				
		// キャラクター所持上限チェック及び所持上限数超過時ポップアップを連携する画面
		protected class ExecuteCheckInCloset : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Second check. It warns when any selected material has IsInCloset set, using the same
			/// popup pattern as the other checks.
			/// </summary>
			private CpStrengtheningSceneFsm	scene;
			private CpCommonPopS2Btn		alert_pop;
			
			public override void Enter () {
				scene = Owner as CpStrengtheningSceneFsm;
				
				CheckInCloset();
			}

			// 外すものにキャラが装備されている場合に警告ポップアップを表示
			private void CheckInCloset() {
				// Stops at the first matching material, since one is enough to show the warning.
				bool is_closet = false;
				foreach (CpEquipmentStatusInfo n in scene.SelectedMaterials) {
					if (n.IsInCloset) {
						is_closet = true;
						break;
					}
				}
				
				if (is_closet) {
					string alert_string = CpDefine.IsInClosetErrMsg;
					if (alert_pop == null) {
						alert_pop = GameObject.Instantiate(scene.CommonPopupBase);
						scene.AddForeGroundCanvas(alert_pop);
						alert_pop.gameObject.name = "InClosetAlert";
						alert_pop.Closed 		();
					}
					
					alert_pop.SetUp("注意", alert_string, "ＯＫ", "キャンセル", false);
					alert_pop.OnClickOkEvent -= OnClickOkAlertPopup;
					alert_pop.OnClickOkEvent += OnClickOkAlertPopup;
					alert_pop.OnClickCancelEvent -= OnClickClosePopup;
					alert_pop.OnClickCancelEvent += OnClickClosePopup;
					alert_pop.Open();
					scene.SetOnPressBackKeyCallback(OnClickClosePopup);
				} else {
					Next();
				}
			}

			private void OnClickOkAlertPopup() {
				scene.SetOnPressBackKeyCallback(null);
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				alert_pop.OnClickOkEvent -= OnClickOkAlertPopup;
				alert_pop.OnClickCancelEvent -= OnClickClosePopup;
				alert_pop.Close(()=> {
					Next();
				});
			}

			private void OnClickClosePopup() {
				if (alert_pop != null && alert_pop.IsOpened) {
					scene.SetOnPressBackKeyCallback(null);
					scene.PlaySE(CpSoundEnum.kCancelSoundId);
					alert_pop.Close(()=>{
						Back();
					});
				}
			}
			
			private void Next() {
				Fsm.SendEvent((int)StateEvent.GOTO_EXEC_CHECKRARITYMATERIAL);
			}
			
			private void Back() {
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit () {
				scene.SetOnPressBackKeyCallback(null);
				if (alert_pop != null) {
					alert_pop.OnClickOkEvent -= OnClickOkAlertPopup;
					alert_pop.OnClickCancelEvent -= OnClickClosePopup;
					GameObject.Destroy(alert_pop.gameObject);
					alert_pop = null;
				}
			}
		}
		
		// ステータスMAXチェック及びMAX時ポップアップを連携する画面
		protected class ExecuteCheckMaxParam : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// First check after Confirm. It asks GetAlertString whether the strengthening would
			/// affect parameters already at their maximum.
			/// </summary>
			private CpStrengtheningSceneFsm	scene;
			private CpCommonPopS2Btn		alert_pop;
			
			public override void Enter () {
				scene = Owner as CpStrengtheningSceneFsm;
				
				CheckMaxParamAlert();
			}

			// アラートを表示すべん状態にあたる場合はアラートを表示する
			private void CheckMaxParamAlert() {
				// A null or empty string forwards to ExecuteCheckInCloset without a popup.
				string alert_string = scene.GetAlertString(scene.BaseEquip, scene.SelectedMaterials);
				if (!string.IsNullOrEmpty(alert_string)) {
					if (alert_pop == null) {
						alert_pop = GameObject.Instantiate(scene.CommonPopupBase);
						scene.AddForeGroundCanvas(alert_pop);
						alert_pop.Closed 		();
					}
					
					alert_pop.SetUp("注意", alert_string, "ＯＫ", "キャンセル", false);
					alert_pop.OnClickOkEvent -= OnClickOkMaxParamAlertPopup;
					alert_pop.OnClickOkEvent += OnClickOkMaxParamAlertPopup;
					alert_pop.OnClickCancelEvent -= OnClickClosePopup;
					alert_pop.OnClickCancelEvent += OnClickClosePopup;
					alert_pop.Open();
					scene.SetOnPressBackKeyCallback(OnClickClosePopup);
				} else {
					Next();
				}
			}

			private void OnClickOkMaxParamAlertPopup() {
				scene.SetOnPressBackKeyCallback(null);
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				alert_pop.OnClickOkEvent -= OnClickOkMaxParamAlertPopup;
				alert_pop.OnClickCancelEvent -= OnClickClosePopup;
				alert_pop.Close(()=> {
					Next();
				});
			}

			private void OnClickClosePopup() {
				if (alert_pop != null && alert_pop.IsOpened) {
					scene.SetOnPressBackKeyCallback(null);
					scene.PlaySE(CpSoundEnum.kCancelSoundId);
					alert_pop.Close(()=>{
						Back();
					});
				}
			}
			
			/// <summary>
			/// Moves to the closet check; the rarity check comes after that.
			/// </summary>
			private void Next() {
				Fsm.SendEvent((int)StateEvent.GOTO_EXEC_CHECKINCLOSET);
			}
			
			private void Back() {
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit () {
				scene.SetOnPressBackKeyCallback(null);
				if (alert_pop != null) {
					alert_pop.OnClickOkEvent -= OnClickOkMaxParamAlertPopup;
					alert_pop.OnClickCancelEvent -= OnClickClosePopup;
					GameObject.Destroy(alert_pop.gameObject);
					alert_pop = null;
				}
			}
		}

		//--------------------
		// セーブ・実行
		//--------------------
		protected class Execute : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Sends the strengthening request, or simulates it in the tutorial, then sends
			/// Finished to move to Result.
			/// </summary>
			private CpStrengtheningSceneFsm	scene;
			private CpCommonPopS1Btn		common_dialog;

			private CpExecuteStrengtheningClient client_;

			/// <summary>
			/// Ids sent in the last request. After success they are used to remove the materials
			/// from every closet.
			/// </summary>
			private List<ulong> material_user_equipment_id_list_;

			public override void Enter () {
				scene = Owner as CpStrengtheningSceneFsm;
				
				// 通信用のポップアップが空なら生成する
				if (common_dialog == null) {
					// The network error dialog is created once per state instance and reused for
					// retries.
					common_dialog        = GameObject.Instantiate(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(common_dialog);
					common_dialog.Closed();
				}
				
				if (scene.ConfirmUI.IsOpened) {
					scene.ConfirmUI.Close();
				}

				// Taken before the request so Result can compare old and new values.
				scene.BeforeBaseEquip = scene.BaseEquip.Clone();

				// The tutorial does not contact the server; the effects are applied locally and
				// Result starts straight away.
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					TutorialExecStrengthen();
					Fsm.SendEvent((int)StateEvent.Finished);
				} else {
					if (client_ == null) {
						client_ = new CpExecuteStrengtheningClient();
					}
					
					StrengtheningRequest();
				}
			}

			/// <summary>
			/// The id list is rebuilt from SelectedMaterials on every call, so a retry sends the
			/// current selection.
			/// </summary>
			private void StrengtheningRequest() {
				material_user_equipment_id_list_ = new List<ulong>();
				foreach (CpEquipmentStatusInfo n in scene.SelectedMaterials) {
					material_user_equipment_id_list_.Add(n.UserEquipmentId);
				}

				// The loading overlay stays up until OnCompleteRequest hides it, whatever the
				// outcome.
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				client_.DoRequest(
					scene.BaseEquip.UserEquipmentId,
					material_user_equipment_id_list_,
					OnCompleteRequest
				);
			}

			// 強化完了
			private void OnCompleteRequest(ExecuteStrengtheningResponse res) {
				scene.GetCommonLoading().Hide();
				// A null response or a non-zero result code shows the error dialog. Its OK button
				// resends the request, and no state change happens until a request succeeds.
				if (res == null || res.result != 0) {
					common_dialog.SetUp(scene.GetNetworkErrMsg(), "ＯＫ");
					common_dialog.OnClickOkEvent += HandleOnClickOkRetryEvent;
					common_dialog.Open();
					return;
				}

				//ベース装備を更新
				scene.BaseEquip = (new CpEquipmentStatusInfo()).ImportReflection(res.equipment);

				// ユーザーデータを更新
				scene.GetGameMain().UserInfo.EquipmentContainer.AddEquipment(scene.BaseEquip);
				// Base equipment, gil and lottery result all come from the server response, not
				// from the locally predicted StrPrice or StrExp.
				scene.GetGameMain().UserInfo.UserGil.Value = res.gil;
				
				// 抽選結果保存
				scene.LotteryResult = res.bonus;

				// 素材装備をクローゼット及びユーザーデータから削除
				foreach (ulong user_equipment_id in material_user_equipment_id_list_) {
					// Each consumed id is removed from every closet that holds it before the
					// materials leave the equipment container.
					foreach (CpClosetInfo closet in scene.GetGameMain().UserInfo.ClosetContainer.List) {
						if (closet.IsContainsUserEquipmentId(user_equipment_id)) {
							closet.RemoveEquipment(user_equipment_id);
						}
					}
				}
				// SelectedMaterials still holds the consumed entries here. Result clears the list
				// only after reading its count.
				scene.GetGameMain().UserInfo.EquipmentContainer.RemoveEquipments(scene.SelectedMaterials);

				Fsm.SendEvent((int)StateEvent.Finished);
			}
			
			// チュートリアル時は強化をしたていにする
			private void TutorialExecStrengthen() {
				// Works on a clone and then replaces base_equip_. BeforeBaseEquip, cloned in
				// Enter, keeps the earlier values.
				CpEquipmentStatusInfo copied_base = scene.base_equip_.Clone();
				
				copied_base.Exp.Value += 5625;
				scene.base_equip_ = copied_base;  // レベルが30になるように(現在の値)+(チュートリアル用素材の増加値)

				scene.GetGameMain().UserInfo.UserGil.Value -= 500; // チュートリアル時はお金を500消費
				scene.LotteryResult	= 0;	// 抽選結果はなしでよい
				scene.GetGameMain().UserInfo.EquipmentContainer.AddEquipment(scene.BaseEquip);
				
				scene.GetGameMain().UserInfo.EquipmentContainer.RemoveEquipment(scene.TutorialMaterial); // チュートリアル素材は装備リストから削除
				scene.TutorialMaterial = null;
			}

			// 通信失敗時の再リクエスト
			private void HandleOnClickOkRetryEvent() {
				// Unhooks before retrying so a later failure adds exactly one handler again.
				common_dialog.OnClickOkEvent -= HandleOnClickOkRetryEvent;
				common_dialog.Close();
				
				StrengtheningRequest();
			}

			/// <summary>
			/// Dropping the client means the next entry creates a new one.
			/// </summary>
			public override void Exit () {
				client_ = null;
			}
		}

		// 強化結果画面
		protected class Result : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Plays the strengthening animation and level gauge, then shows the result panel.
			/// Progress is driven by polling the first animator in Update.
			/// </summary>
			private CpStrengtheningSceneFsm	scene;

			/// <summary>
			/// True from Enter until Update sees the End animation finish. It ensures the result
			/// panel opens only once.
			/// </summary>
			private bool is_effect_anim_;
			/// <summary>
			/// Material count captured before AllUnSelectMaterials empties the list. The effect
			/// model and skip use it.
			/// </summary>
			private int material_num;
			/// <summary>
			/// Set the first time the animator reaches Move_Pow, so BeginGaugeUp runs once per
			/// result.
			/// </summary>
			private bool gauge_up_begin_;
			/// <summary>
			/// BGM volume before it was lowered on entry, restored once the gauge closes.
			/// </summary>
			private float bgm_vol;
			
			public override void Enter () {
				scene = Owner as CpStrengtheningSceneFsm;

				// Must be read before AllUnSelectMaterials runs further down, which clears
				// SelectedMaterials.
				material_num = scene.SelectedMaterials.Count;

				if (scene.EffectSkipUI == null) 
				{
					scene.EffectSkipUI = GameObject.Instantiate(scene.EffectSkipUIBase.gameObject).GetComponent<CpStrengtheningEffectSkip>();
					scene.AddForeGroundCanvas(scene.EffectSkipUI);
				}
				// Removing before adding keeps exactly one skip handler while the skip panel is
				// reused across results.
				scene.EffectSkipUI.OnClickEvent -= OnClickSkip;
				scene.EffectSkipUI.OnClickEvent += OnClickSkip;
				
				scene.EffectSkipUI.SetUp();
				
				if (scene.ResultUI == null) {
					scene.ResultUI = GameObject.Instantiate(scene.ResultUIBase.gameObject).GetComponent<CpStrengtheningResult>();
					scene.AddForeGroundCanvas(scene.ResultUI);
				}
				// Starts closed and is opened by Update once the End animation has finished.
				scene.ResultUI.Closed();
				scene.ResultUI.SetUp(scene.BeforeBaseEquip, scene.BaseEquip);
				
				// Close and Continue share one handler. Both return to Confirm with the same base,
				// while base change goes to BackSelectEquip.
				scene.ResultUI.OnBaseChangeEvent += OnClickBaseChange;
				scene.ResultUI.OnContinueEvent 	+= OnClickContinue;
				scene.ResultUI.OnCloseEvent 	+= OnClickContinue;
				
				// レベルアップゲージ系
				if (scene.GaugeUI == null) {
					scene.GaugeUI = GameObject.Instantiate(scene.GaugeUIBase.gameObject).GetComponent<CpStrengtheningLevelUpGauge>();
					scene.AddForeGroundCanvas(scene.GaugeUI);
				}
				
				// The gauge is destroyed in Exit, so this state usually receives a fresh one.
				// Handlers are still removed before being added.
				scene.GaugeUI.OnLevelUpEvent -= OnLevelUpEvent;
				scene.GaugeUI.OnCompleteEvent -= OnCompleteGaugeUpEvent;
				scene.GaugeUI.OnLevelUpEvent += OnLevelUpEvent;
				scene.GaugeUI.OnCompleteEvent += OnCompleteGaugeUpEvent;
				
				if (scene.GaugeUI.activeSelf) 
				{
					scene.GaugeUI.Closed();
				}
				// The gauge runs from the old level and fill ratio to the new level and ratio,
				// both from GetExpRate.
				scene.GaugeUI.SetUp(scene.BeforeBaseEquip.Level.Value,
				                    GetExpRate(scene.BeforeBaseEquip), 
				                    scene.BaseEquip.Level.Value,
				                    GetExpRate(scene.BaseEquip)
				                    );
				
				// EffectSkipをゲージの上に持っていく
				scene.EffectSkipUI.GetComponent<RectTransform>().SetSiblingIndex(scene.GaugeUI.GetComponent<RectTransform>().GetSiblingIndex() + 1);
				
				if (scene.SuccessEffect == null) {
					scene.SuccessEffect = GameObject.Instantiate(scene.SuccessEffectBase);
					scene.GetForeGroundCanvas().AddUI(scene.SuccessEffect);
				}
				
				if (scene.SuccessExEffect == null)
				{
					scene.SuccessExEffect = GameObject.Instantiate(scene.SuccessExEffectBase);
					scene.GetForeGroundCanvas().AddUI(scene.SuccessExEffect);
				}
				// Both effects go directly above the skip panel, which itself sits above the
				// gauge.
				scene.SuccessEffect.GetComponent<RectTransform>().SetSiblingIndex(scene.EffectSkipUI.GetComponent<RectTransform>().GetSiblingIndex() + 1);
				scene.SuccessExEffect.GetComponent<RectTransform>().SetSiblingIndex(scene.EffectSkipUI.GetComponent<RectTransform>().GetSiblingIndex() + 1);
				
				scene.SuccessEffect.SetActive(false); // とりあえず失敗したら鳴りやがるというクレームがあったため、とりあえず初期化時に非表示にしとく
				scene.SuccessExEffect.SetActive(false); // とりあえず失敗したら鳴りやがるというクレームがあったため、とりあえず初期化時に非表示にしとく
				
				scene.EffectSkipUI.Open();
				
				scene.FadeIn(null);

				scene.SceneTitleBinderScript.SetActive(false);

				var path = scene.BaseEquip.ThumbnailPath;
				scene.GetGameMain().BlacksmithEffectModel.SetAttr(scene.BaseEquip.Element);
				
				// Loads the base's thumbnail material asynchronously and hands it to the effect
				// model when it arrives. The failure callback does nothing.
				scene.GetResourceManager().LoadAsync<UnityEngine.Material>(path, null,
				                                                           (resource, user_data) => {
					var mat = resource as Material;
					scene.GetGameMain().BlacksmithEffectModel.SetThumbnailTexture(mat);
				},
				                                                           (uri, user_data) => {});

				scene.GetHeader().Close();
				scene.GetFooter().Close();
				
				// 音量設定
				bgm_vol = scene.GetAudioManager().GetVolume (CpSoundEnum.kCategory_Bgm);
				// Drops BGM to a fifth of its current level for the animation. For example, 0.8
				// becomes 0.16. Update restores the saved value.
				scene.GetAudioManager().SetVolume (bgm_vol * 0.2f, CpSoundEnum.kCategory_Bgm);
				
				// Resets the MoveEndTrriger bools, passes the lottery result and material count to
				// the effect model and starts EffectStart on all three animators.
				if (scene.GetGameMain().BlacksmithEffectModel != null) {
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].SetBool("MoveEndTrriger", false);
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].SetBool("MoveEndTrriger", false);
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].SetBool("MoveEndTrriger", false);
					scene.GetGameMain().BlacksmithEffectModel.SetLottery(scene.LotteryResult);
					scene.GetGameMain().BlacksmithEffectModel.SetMaterialNum(material_num);
					scene.GetGameMain().BlacksmithEffectModel.PlayMaterialAnim(material_num, "EffectStart");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("EffectStart");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("EffectStart");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("EffectStart");
				}
				
				// Clears the selection only after material_num was read and after Execute removed
				// the consumed materials.
				scene.AllUnSelectMaterials();
				gauge_up_begin_ = false;
				
				// Arms the End check in Update.
				is_effect_anim_ = true;
				
				// In the tutorial, continue is disabled and the base-change button is rerouted to
				// OnTutorialClose, which ends the scene instead of returning to base selection.
				if (!scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					//無理やりちょい置きするチュートリアル
					scene.ResultUI.Btn_Continue.interactable = false;
					scene.ResultUI.OnBaseChangeEvent -= OnClickBaseChange;
					scene.ResultUI.OnContinueEvent 	-= OnClickContinue;
					scene.ResultUI.OnCloseEvent 	-= OnClickContinue;
					
					scene.ResultUI.OnBaseChangeEvent += OnTutorialClose;
				}
			}

			// チュートリアル時の結果画面を閉じる
			private void OnTutorialClose() {
				scene.ResultUI.OnBaseChangeEvent -= OnTutorialClose;
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				
				// The strengthened equipment is set as SubWeapon3Id of the first character. The
				// builder callback may then overwrite it with the id it reports.
				var chara_info = scene.GetGameMain().UserInfo.CharacterList[0];
				chara_info.EquipmentInfo.SubWeapon3Id = scene.BaseEquip.UserEquipmentId;
				CpEquipmentBuilder.Instance.ChangeEquipment(0, scene.BaseEquip.UserEquipmentId, chara_info.EquipmentInfo.SubWeapon3Id,
				                                            (ulong user_equipment_id) =>{
					chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id;
				},
				                                            CpCharacterModelContainer.Instance.EquipChangeContainer
				                                            );
				
				// The guide's completion callback records progress, hides the result and effects,
				// fades out and pops this scene.
				scene.PushScene ("TutorialMask", new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.PAGE_20_2, true, () => {
					scene.TutorialProgressFsm.Request(TutorialProgress.Strengthening3);
					scene.PopScene();
					scene.BeforeBaseEquip = null;
					scene.ResultUI.Close();
					scene.SuccessEffect.gameObject.SetActive(false);
					scene.SuccessExEffect.gameObject.SetActive(false);
					scene.FadeOut(()=>{
						scene.SceneTitleBinderScript.SetActive(false);
						scene.GetGameMain().BlacksmithEffectModel.SetMaterialNum(0);
						scene.ResultUI.Close();
						scene.ReleaseCanvas();
						scene.PopScene();
					});
				},true)); 
			}
			
			/// <summary>
			/// Returns how far the current level is filled, from 0 to 1, and 1 at max level.
			/// Example: level start 1000, next level 1500 and Exp 1200 give 200 / 500 = 0.4.
			/// </summary>
			public float GetExpRate(CpEquipmentStatusInfo eq){
				int current_level_exp = eq.GetExpByLevel(eq.Level.Value);
				int next_level_exp = eq.GetExpByLevel(eq.Level.Value + 1);
				int diff_level_exp = eq.Exp.Value - current_level_exp;
				
				if (eq.IsLevelMax){
					return 1.0f;
				}
				
				return diff_level_exp / (float)(next_level_exp - current_level_exp);
			}
			
			private void OnLevelUpEvent() {
				scene.PlaySE(CpSoundEnum.kStrengtheningSoundId5_1);
			}
			
			/// <summary>
			/// Triggers MoveEndTrriger on all three animators so the effect can move on to its
			/// ending.
			/// </summary>
			private void OnCompleteGaugeUpEvent() {
				scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].SetTrigger("MoveEndTrriger");
				scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].SetTrigger("MoveEndTrriger");
				scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].SetTrigger("MoveEndTrriger");
			}
			
			/// <summary>
			/// Unhooks itself so the skip works once. It jumps the material and main animations to
			/// their end and stops and closes the gauge; Update then sees End and opens the result.
			/// </summary>
			private void OnClickSkip() {
				scene.EffectSkipUI.OnClickEvent -= OnClickSkip;
				if( null != scene.GetGameMain().BlacksmithEffectModel ){
					scene.GetGameMain().BlacksmithEffectModel.PlayMaterialAnim(material_num, "EffectSkip");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("End");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("End");
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("End");
				}
				
				scene.GaugeUI.Stop();
				scene.GaugeUI.Close();
				scene.EffectSkipUI.Close();
			}

			private void BeginGaugeUp() {
				// No gauge animation runs when the base was already at max level before
				// strengthening.
				if (scene.GaugeUI != null && !scene.BeforeBaseEquip.IsLevelMax)
				{
					scene.GaugeUI.Open();
					// The short delay lets the gauge's open transition start before it plays.
					scene.Wait(0.25f, ()=>{
						scene.GaugeUI.Play();
					});
				}
				else 
				{
					// レベルMAX時はゲージアップしないので、アニメ用スキップ処理を両方差し込む
					// ゲージの最後に行われる処理をアニメに伝える
					scene.Wait(2.25f, ()=>{
						OnCompleteGaugeUpEvent();
					});
				}
			}
			
			/// <summary>
			/// Polls the first animator every frame. Move_Pow starts the gauge once, and the End
			/// state with normalizedTime at least 1 finishes the animation once.
			/// </summary>
			public override void Update () {
				if (
					scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("Move_Pow") &&
					!gauge_up_begin_) 
				{
					gauge_up_begin_ = true;
					BeginGaugeUp();
				}
				
				if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("End")) 
				{
					if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f &&
					    is_effect_anim_)
					{
						is_effect_anim_ = false;
						
						scene.EffectSkipUI.Close();
						// The BGM volume is restored and the result opened only after the gauge
						// has finished closing.
						scene.GaugeUI.Close(()=>{
							//音量をもとに戻す
							scene.GetAudioManager().SetVolume(bgm_vol, CpSoundEnum.kCategory_Bgm);
							
							// Only values 1 and 2 show an effect; any other value shows none.
							if (scene.LotteryResult == 1) {
								scene.SuccessEffect.gameObject.SetActive(true);
							}
							
							if (scene.LotteryResult == 2) {
								scene.SuccessExEffect.gameObject.SetActive(true);
							}
							
							// Puts the result panel directly above the gauge so it draws over the
							// animation layers.
							scene.ResultUI.GetComponent<RectTransform>().SetSiblingIndex(scene.GaugeUI.GetComponent<RectTransform>().GetSiblingIndex() + 1);
							scene.ResultUI.Open();
						});
					}
				}
			}
			
			/// <summary>
			/// Clears both base fields and fades out before sending Finished. That leads to
			/// BackSelectEquip, which leaves the scene or returns to base selection.
			/// </summary>
			private void OnClickBaseChange() {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.BeforeBaseEquip = null;
				// Cleared so no stale base remains when base selection starts again.
				scene.BaseEquip = null;
				
				scene.ResultUI.Close();
				scene.SuccessEffect.gameObject.SetActive(false);
				scene.SuccessExEffect.gameObject.SetActive(false);
				scene.FadeOut(()=>{
					scene.GetHeader().Open();
					scene.GetFooter().Open();
					scene.SceneTitleBinderScript.SetActive(true);
					scene.GetGameMain().BlacksmithEffectModel.SetMaterialNum(0);
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
			
			/// <summary>
			/// Keeps BaseEquip, now the updated equipment, and returns to Confirm to choose new
			/// materials for it.
			/// </summary>
			private void OnClickContinue() {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.BeforeBaseEquip = null;
				
				scene.ResultUI.Close();
				scene.SuccessEffect.gameObject.SetActive(false);
				scene.SuccessExEffect.gameObject.SetActive(false);
				scene.FadeOut(()=>{
					scene.GetHeader().Open();
					scene.GetFooter().Open();
					scene.SceneTitleBinderScript.SetActive(true);
					scene.GetGameMain().BlacksmithEffectModel.SetMaterialNum(0);
					Fsm.SendEvent((int)StateEvent.GOTO_CONFIRM);
				});
			}

			/// <summary>
			/// Only the gauge is destroyed here; the result, skip and effect instances are kept and
			/// reused by the next result.
			/// </summary>
			public override void Exit () {
				scene.EffectSkipUI.OnClickEvent -= OnClickSkip;
				scene.ResultUI.OnBaseChangeEvent -= OnClickBaseChange;
				scene.ResultUI.OnContinueEvent 	-= OnClickContinue;
				scene.ResultUI.OnCloseEvent 	-= OnClickContinue;

				if (scene.GaugeUI != null) {
					scene.GaugeUI.OnLevelUpEvent -= OnLevelUpEvent;
				}
				if (scene.GaugeUI != null) {
					scene.GaugeUI.OnCompleteEvent -= OnCompleteGaugeUpEvent;
				}
				if (scene.GaugeUI != null) {
					GameObject.Destroy(scene.GaugeUI.gameObject);
					scene.GaugeUI = null;
				}
			}
		}
		#endregion State表示サンプル
		// ソート
		protected class SortPopup : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Pushes the shared sort-and-filter scene and, when it completes, routes back to the
			/// list that opened it.
			/// </summary>
			private	CpStrengtheningSceneFsm	scene;

			public override void Enter () {
				scene = Owner as CpStrengtheningSceneFsm;

				// 利用できるソートタイプを表示
				List<SortAndFilterInfo.SORT_TYPE> enable_sort_list = new List<SortAndFilterInfo.SORT_TYPE>()
				{
					SortAndFilterInfo.SORT_TYPE.GET_DATE,
					SortAndFilterInfo.SORT_TYPE.EQUIPPED,
					SortAndFilterInfo.SORT_TYPE.LEVEL,
					SortAndFilterInfo.SORT_TYPE.RARITY,
					SortAndFilterInfo.SORT_TYPE.IL,
					SortAndFilterInfo.SORT_TYPE.HP,
					SortAndFilterInfo.SORT_TYPE.STR,
					SortAndFilterInfo.SORT_TYPE.INT,
					SortAndFilterInfo.SORT_TYPE.VIT,
					SortAndFilterInfo.SORT_TYPE.MND,
					SortAndFilterInfo.SORT_TYPE.AGI,
					SortAndFilterInfo.SORT_TYPE.HIT,
					SortAndFilterInfo.SORT_TYPE.DODGE,
					SortAndFilterInfo.SORT_TYPE.CRI,
					SortAndFilterInfo.SORT_TYPE.FIRE,
					SortAndFilterInfo.SORT_TYPE.WIND,
					SortAndFilterInfo.SORT_TYPE.THUNDER,
					SortAndFilterInfo.SORT_TYPE.ICE,
					SortAndFilterInfo.SORT_TYPE.LIGHT,
					SortAndFilterInfo.SORT_TYPE.DARK
				};
				// The same sort and filter options are offered to both lists.
				List<SortAndFilterInfo.FILTER_TYPE> enable_filter_list = new List<SortAndFilterInfo.FILTER_TYPE>()
				{
					SortAndFilterInfo.FILTER_TYPE.JOB,
					SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_POSITION,
					SortAndFilterInfo.FILTER_TYPE.ELEMENT,
					SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_TYPE
				};
				
				// 1 comes from base selection (GOTO_SELECT_BASE); any other value edits SortInfo2.
				SortAndFilterInfo sort_info = (scene.SelectedSort == 1) ? scene.SortInfo1 : scene.SortInfo2;
				// Input is blocked until the pushed scene reports it has initialised.
				scene.GetSceneRenderer().EventSystem.enabled = false;
				SortAndFilterScene.SceneStartParameter param = new SortAndFilterScene.SceneStartParameter()
				{
					SortAndFilterInfo = sort_info,
					EnableSortList = enable_sort_list,
					EnableFilterList = enable_filter_list,
					InitializedCallback = () => {
						scene.GetSceneRenderer().EventSystem.enabled = true;
					},
					CompleteCallback = OnComplete
				};

				scene.PushScene ("SortAndFilter", param);
			}
			
			/// <summary>
			/// A successful result goes through the SortInfo setters, which also write local data.
			/// A cancelled sort keeps the old settings, but control still returns to the caller.
			/// </summary>
			private void OnComplete(bool is_success, SortAndFilterInfo info) {	
				if (is_success) {
					if (scene.SelectedSort == 1) {
						scene.SortInfo1 = info;
					} else {
						scene.SortInfo2 = info;
					}
				}

				// ソートしたら元の画面に戻る
				if (scene.BackEventNameForSort == "FINISHED") {
					// "FINISHED" was set by SelectEquip, so Finished returns there. Otherwise
					// GOTO_BACK returns to SelectMaterials.
					Fsm.SendEvent((int)StateEvent.Finished);
				} else {
					Fsm.SendEvent((int)StateEvent.GOTO_BACK);
				}
			}
		}

		protected class Help : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Shows the strengthening help entry and returns to base selection when it closes.
			/// </summary>
			public override void Enter ()
			{
				CpStrengtheningSceneFsm scene = this.Owner as CpStrengtheningSceneFsm;

				scene.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_STRENGTHENING_53, () => 
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				);
			}
		}
		
		/// <summary>
		/// Explains why auto-select chose nothing. Its buttons lead to the auto-select settings, to
		/// the sell scene or back to material selection.
		/// </summary>
		protected class AutoSelectError : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpStrengtheningSceneFsm scene;
			
			private CpCommonPopS2Btn alert_;
			
			public override void Enter() {
				scene = Owner as CpStrengtheningSceneFsm;
				
				// The message is matched against the two CpDefine constants. Any other value sends
				// Finished straight back to material selection without a popup.
				if (scene.AutoSelectErrorStr == CpDefine.AutSelectErrMsg) {
					alert_ = scene.ShowCommonPopS2Btn("注意", scene.AutoSelectErrorStr, OnClickOk, OnClickClose, "設定", "閉じる", false);
					alert_.OnClickOkEvent += BeginCloseAlert;
					alert_.OnClickCancelEvent += BeginCloseAlert;

					scene.SetOnPressBackKeyCallback(OnClickCloseBack);
				} else if (scene.AutoSelectErrorStr == CpDefine.AutSelectNoGilErrMsg) {
					alert_ = scene.ShowCommonPopS2Btn("注意", scene.AutoSelectErrorStr, OnClickSellItemAutoSelect, OnClickClose, "設定", "閉じる", false);
					alert_.OnClickOkEvent += BeginCloseAlert;
					alert_.OnClickCancelEvent += BeginCloseAlert;

					scene.SetOnPressBackKeyCallback(OnClickCloseBack);
				} else {
					scene.SendEvent((int)StateEvent.Finished);
				}
			}
			
			/// <summary>
			/// Runs on either button, next to the specific OK or cancel handler. It detaches itself
			/// and the back-key hook so they fire once.
			/// </summary>
			private void BeginCloseAlert() {
				alert_.OnClickOkEvent -= BeginCloseAlert;
				alert_.OnClickCancelEvent -= BeginCloseAlert;
				
				scene.SetOnPressBackKeyCallback(null);
			}

			/// <summary>
			/// Ignores the back key once the popup is closing, and otherwise closes it through the
			/// scene helper.
			/// </summary>
			private void OnClickCloseBack() {
				if (!alert_.IsOpened) {
					return;
				}
				
				alert_.OnClickOkEvent -= BeginCloseAlert;
				alert_.OnClickCancelEvent -= BeginCloseAlert;
				
				scene.SetOnPressBackKeyCallback(null);
				scene.ShowedCommonPopS2BtnClose();
			}

			/// <summary>
			/// Opens the auto-select settings scene through SettingAutoSelect.
			/// </summary>
			private void OnClickOk() {
				alert_.OnClickOkEvent -= BeginCloseAlert;
				alert_.OnClickCancelEvent -= BeginCloseAlert;
				
				scene.SetOnPressBackKeyCallback(null);

				scene.SendEvent((int)StateEvent.SETTING_AUTOSELECT);
			}
			
			private void OnClickClose() {
				alert_.OnClickOkEvent -= BeginCloseAlert;
				alert_.OnClickCancelEvent -= BeginCloseAlert;
				
				scene.SetOnPressBackKeyCallback(null);

				scene.SendEvent((int)StateEvent.Finished);
			}
			
			/// <summary>
			/// In the no-gil case the settings button instead leaves this scene for the blacksmith
			/// menu, which is asked to open SellItem with no equipment.
			/// </summary>
			private void OnClickSellItemAutoSelect ()
			{
				scene.SetOnPressBackKeyCallback(null);

				CpBlacksmithMenuSceneFsm.SceneParam param = new CpBlacksmithMenuSceneFsm.SceneParam();

				param.next_scene_name = "SellItem";
				param.equip = null;

				scene.FadeOut(() => 
				{
					scene.StartScene("BlackSmithMenu", param);
				});
			}

			/// <summary>
			/// The alert may be null if Enter took the branch without a popup.
			/// </summary>
			public override void Exit() {
				if (alert_ != null)
				{
					alert_.OnClickOkEvent -= BeginCloseAlert;
					alert_.OnClickCancelEvent -= BeginCloseAlert;
				}
				
				scene.SetOnPressBackKeyCallback(null);
			}
		}
		
		/// <summary>
		/// Pushes the auto-select settings scene and returns to material selection when it closes.
		/// </summary>
		protected class SettingAutoSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpStrengtheningSceneFsm scene;

			public override void Enter() {
				scene = Owner as CpStrengtheningSceneFsm;

				CpOmakaseSceneFsm.CpOmakaseSceneParam p = new CpOmakaseSceneFsm.CpOmakaseSceneParam();
				p.closed_callback = OnCloseOmakase;

				// The third argument is false here; the scene stays on SettingAutoSelect until the
				// closed callback fires.
				scene.PushScene("Omakase", p, false);
			}
			
			private void OnCloseOmakase() {
				scene.SendEvent((int)StateEvent.Finished);
			}
			
			public override void Exit() {

			}
		}
		
		/// <summary>
		/// Decides between staying in this scene and leaving to the scene that opened it.
		/// </summary>
		protected class BackSelectEquip : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpStrengtheningSceneFsm scene;
			
			public override void Enter() {
				scene = Owner as CpStrengtheningSceneFsm;

				// ホーム画面からなどで入った場合は、前のシーンに移動する
				if (String.IsNullOrEmpty(scene.BackSceneName))
				{
					// With no return target, control goes back to base selection within this
					// scene.
					scene.SendEvent((int)StateEvent.GOTO_SELECT_BASE);
				}
				else
				{
					// Names of the form CharacterSet#... start CharacterSet with the matching
					// direct-call flag set. Any other name is started as a scene name with no
					// parameters.
					scene.FadeOut(()=> { 
						var param = new Dictionary<string, object>();

						if (scene.BackSceneName == "CharacterSet#EquipmentChange") {
							param.Add(CpCharacterSetSceneFsm.kEquipmentSceneDirectCallKey, true);
							scene.StartScene("CharacterSet", param);
						} else if (scene.BackSceneName == "CharacterSet#Auxiliary") {
							param.Add(CpCharacterSetSceneFsm.kAuxiliaryEquipmentSceneDirectCallKey, true);
							scene.StartScene("CharacterSet", param);
						} else if (scene.BackSceneName == "CharacterSet#Avatar") {
							param.Add(CpCharacterSetSceneFsm.kAvatarEquipmentSceneDirectCallKey, true);
							scene.StartScene("CharacterSet", param);
						} else if (scene.BackSceneName == "CharacterSet#Closet") {
							param.Add(CpCharacterSetSceneFsm.kClosetSceneDirectCallKey, true);
							scene.StartScene("CharacterSet", param);
						} else {
							scene.StartScene(scene.BackSceneName);
						}
					});
				}
			}

			public override void Exit() {}
		}
		
		/// <summary>
		/// Fades out, closes the base list and pops this scene, returning to whatever pushed it.
		/// </summary>
		protected class ExitScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpStrengtheningSceneFsm scene;
			
			public override void Enter ()
			{
				scene = Owner as CpStrengtheningSceneFsm;

				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				scene.SceneTitleBinderScript.Close();
				
				scene.FadeOut(()=>{
					scene.SelectBaseEquip.Close();
					scene.ReleaseCanvas();
					scene.PopScene();
				});
			}
			
			public override void Exit ()
			{
			}
		}
		
		/// <summary>
		/// Shows the first-visit popup once, then saves the event flag, retrying on failure, before
		/// returning to base selection.
		/// </summary>
		protected class Tutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpStrengtheningSceneFsm scene;
			private CpCommonPopS1Btn c_dialog;
			
			public override void Enter ()
			{
				scene = Owner as CpStrengtheningSceneFsm;

				//----
				// 初回時ポップアップ表示
				//----
				if( null == c_dialog ){
					c_dialog        = GameObject.Instantiate(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(c_dialog);
					c_dialog.Closed();
				}
				
				// The flag is checked again here, so re-entering after the popup was shown skips
				// straight to Next.
				bool is_popup_done = CpGameEventFlagAccessor.GetFlag(CpStrengtheningSceneFsm.TUTORIAL_KEY);
				
				//フッターボタンを押せなくする
				scene.GetFooter().AllButtonEnable = false;
				
				if (is_popup_done) {
					// 初回時ポップアップ表示済み
					Next();
				} else {
					// 初回時ポップアップ表示
					scene.ShowTutorialPopup(CpStrengtheningSceneFsm.TUTORIAL_KEY, OnCompletePopup );
				}
			}
			
			/// <summary>
			/// The flag is set locally before the save. The save callback decides whether to
			/// continue or to show the error and retry.
			/// </summary>
			private void OnCompletePopup() {
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				CpGameEventFlagAccessor.SetFlag(CpStrengtheningSceneFsm.TUTORIAL_KEY, true);
				scene.RequestEventFlgSave(OnCompleteSave);
			}
			
			private void Next() {
				// フッター使用可
				scene.GetFooter().AllButtonEnable = true;
				
				Fsm.SendEvent((int)StateEvent.Finished);
			}
			
			/// <summary>
			/// On failure the server's message is shown, and its OK button repeats the save until
			/// it succeeds. The footer stays disabled until then.
			/// </summary>
			private void OnCompleteSave(bool success, string result_message)
			{
				scene.GetCommonLoading().Hide();
				if (success) {
					Next();
				} else {
					c_dialog.SetUp(result_message, "ＯＫ");
					c_dialog.OnClickOkEvent += OnClickCommonOk;
					c_dialog.Open();
				}
			}
			
			/// <summary>
			/// Unhooks before retrying so each failure attaches exactly one handler.
			/// </summary>
			private void OnClickCommonOk() {
				c_dialog.OnClickOkEvent -= OnClickCommonOk;
				c_dialog.Close();
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				scene.RequestEventFlgSave(OnCompleteSave);
			}
			
			public override void Exit ()
			{
			}
		}

		/// <summary>
		/// Event ids for the transition table. Back actions use the raw value -100 instead of a
		/// member. GOTO_SELECT_BASE (1) and GOTO_SELECT_MATERIALS (2) also serve as the
		/// SelectedSort values read by SortPopup.
		/// </summary>
		private enum StateEvent {
			Finished = 0,				// 完了
			GOTO_SELECT_BASE = 1,       // 基礎装備選択へ
			GOTO_SELECT_MATERIALS = 2,	// 素材選択へ
			GOTO_SORT_POPUP = 3,		// ソートポップアップへ
			GOTO_CONFIRM = 4,			// 確認画面
			GOTO_BACK = 5,              // 戻る
			GOTO_EXEC_CHECKMAXPARAM = 6,
			GOTO_EXEC_CHECKINCLOSET = 7,
			GOTO_EXEC_CHECKRARITYMATERIAL = 8,
			GOTO_EXEC = 9,				// 強化実行
			GOTO_TUTORIAL = 10,
			HELP = 11,					// ヘルプ
			AUTOSELECT_ERROR = 12,		// オートセレクトエラー
			SETTING_AUTOSELECT = 13,	// オートセレクト設定へ
		}
	}
}
