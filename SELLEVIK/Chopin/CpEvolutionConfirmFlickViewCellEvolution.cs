/*
 * Fills an equipment evolution confirmation panel. It shows the item before and after evolution,
 * the five required materials with the user's owned counts, and the gil cost, and it enables the
 * confirm button only when every requirement is met. SetUp is the entry point: it stores the table
 * row and containers that SetThumb later reads, calls SetBaseEquip, builds the material slots and
 * sets the button state. SetEvoluted is called separately for the result side. Icons and long-tap
 * handlers are created on first use and reused on later calls, with only their data refreshed.
 * Input leaves the component only through its public events, each raised only when it has a
 * subscriber.
 */
#region Comment

#endregion

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpEvolutionConfirmFlickViewCellEvolution : CpApplicationUIBase
    {
        #region Define
        #endregion


		/// <summary>
		/// These events are the panel's only outward interface; the private handlers below raise
		/// them after a null check, so an unsubscribed event makes the matching tap do nothing.
		/// </summary>
		public event Action OnClickOkEvent;
		public event Action OnClickSelectEvent;
		public event Action OnClickCancelEvent;
		public event Action<EnumDefine.ITEM_TYPE, int> OnLongTapMateriaEvent;
		public event Action<CpEquipmentStatusInfo> OnLongTapBaseThumImageEvent;
		public event Action<AbilityStatusTable.AbilityStatusData> OnLongTapAbilityEvent;
		public event Action<List<int>> OnLongTapLotAbilitiesEvent;
        public event Action OnClickMateriaListEvent;


		#region Field
		// ベース側
		[SerializeField]
		Color param_up_color;
		[SerializeField]
		Color param_down_color;
		[SerializeField]
		Color param_default_color;

		[SerializeField, Tooltip("TIPS_STRING")]
		Image base_img_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text base_name_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text current_base_txt_lv_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text max_base_txt_lv_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		CpAbilityParts base_ability_1_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		CpAbilityParts base_ability_2_var;
		/// <summary>
		/// Created at runtime from item_icon_base_ on the first SetBaseEquip call and reused
		/// afterwards, so the long-tap handler is attached exactly once.
		/// </summary>
		CpItemIcon base_item_icon_;
		// 進化側
		[SerializeField, Tooltip("TIPS_STRING")]
		Image evoluted_img_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text evoluted_name_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text current_evoluted_txt_lv_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text max_evoluted_txt_lv_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		CpAbilityParts evoluted_ability_1_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		CpAbilityParts evoluted_ability_2_var;
		/// <summary>
		/// Created lazily in SetEvoluted from the same template as the base icon and parented under
		/// evoluted_img_var.
		/// </summary>
		CpItemIcon evoluted_item_icon_;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text payment_txt_coin_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text btn_ok_txt_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text label_short_var;
		[SerializeField]
		GameObject arrow_up_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Text next_base_txt_lv_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Image limit_lv_01_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Image limit_lv_02_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Image limit_lv_03_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Image limit_lv_01_next_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Image limit_lv_02_next_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Image limit_lv_03_next_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Button btn_ok_var;
		[SerializeField, Tooltip("TIPS_STRING")]
		Button ec_btn_material_var;
		/// <summary>
		/// One slot per material requirement; SetThumb indexes entries 0 to 4, so the array needs
		/// at least five entries with the named text children.
		/// </summary>
		[SerializeField, Tooltip("TIPS_STRING")]
		GameObject[] thumails;
		[SerializeField, Tooltip("TIPS_STRING")]
		GameObject ability_container_;
		[SerializeField, Tooltip("TIPS_STRING")]
		CpAbilityParts ability_base_;
		[SerializeField, Tooltip("TIPS_STRING")]
		CpItemIcon item_icon_base_;
		[SerializeField, Tooltip("TIPS_STRING")]
		GameObject ec_arrow_btn_var;

		// 表示に使うやつ
		CpEquipmentStatusInfo base_equip_;
		CpEquipmentStatusInfo current_level_max_;
		CpEquipmentStatusInfo limitbreaked_;
		EquipmentEvolutionTable.EquipmentEvolutionData evolution_data_;
		CpUserInfo user_info_;
		List<CpAbilityParts> ability_parts_lsit_;
		CpEquipmentContainer equipment_container_;
		CpItemContainer item_container_;
		/// <summary>
		/// Fixed at five to match the five ItemType/ItemId/ItemNum columns of the evolution row;
		/// entries stay null until SetUp instantiates them.
		/// </summary>
		CpItemIcon[] thum_item_icons_ = new CpItemIcon[5];
		#endregion 


		// 必要項目をSetする
		public void SetUp(CpEquipmentStatusInfo base_target, EquipmentEvolutionTable.EquipmentEvolutionData evolution_data, CpUserInfo user_info, CpEquipmentContainer equipment_container, CpItemContainer item_container)
		{
			// The table row and both containers are stored before the null check, so SetThumb's
			// lookups have them even on repeated calls.
			this.evolution_data_ = evolution_data;
			this.equipment_container_ = equipment_container;
			this.item_container_ = item_container;

			// With no evolution row the panel is left as it was: base_equip_ and user_info_ keep
			// their old values (or null), and no button state is changed.
			if (this.evolution_data_ == null) {
				return;
			}

			// Works on a clone so the caller's equipment is untouched; setting Exp to the amount
			// for LevelMax before recalculating gives the stats the item would have at its level
			// cap.
			current_level_max_ = base_target.Clone();
			current_level_max_.Exp.Value = current_level_max_.GetExpByLevel(current_level_max_.LevelMax);
			current_level_max_.RecalculateAllParameter();    // 最大Lv時の statusを計算

			// Also a clone. The rank is bumped first and CalculateLevel runs before LevelMax is
			// read, so the exp target is taken after the rank change.
			this.limitbreaked_ = base_target.Clone();
			limitbreaked_.LimitBreakRank.Value += 1;
			limitbreaked_.CalculateLevel();
			limitbreaked_.Exp.Value = limitbreaked_.GetExpByLevel(limitbreaked_.LevelMax);
			limitbreaked_.RecalculateAllParameter(); // 上限を＋１した装備時のステータスを計算


			this.user_info_ = user_info;
			// 下記セット
			this.base_equip_ = base_target;

			// UnityEvent.RemoveListener before AddListener keeps each button at a single listener,
			// so calling SetUp again does not make one click raise the event twice.
			btn_ok_var.onClick.RemoveListener(OnClickOk);
			ec_btn_material_var.onClick.RemoveListener(OnClickMateria);
			btn_ok_var.onClick.AddListener(OnClickOk);
			ec_btn_material_var.onClick.AddListener(OnClickMateria);


			// 必要Gil表示
			this.payment_txt_coin_var.text = evolution_data_.NeedPoint.ToString();

			// 進化前情報
			SetBaseEquip(base_target);


			// 素材一覧対応
			for (int i = 0; i < thum_item_icons_.Length; ++i)
			{
				// Slots are built once and reused. Each icon is forced to its slot's sizeDelta and
				// moved to sibling index 0, so it draws behind the slot's text children.
				if (thum_item_icons_[i] == null)
				{
					this.thum_item_icons_[i] = Instantiate(item_icon_base_);
					thum_item_icons_[i].RectTransform.SetParent(thumails[i].transform, false);
					// サイズが小さいので、サイズ強制で上書き
					thum_item_icons_[i].Width = thumails[i].GetComponent<RectTransform>().sizeDelta.x;
					thum_item_icons_[i].Height = thumails[i].GetComponent<RectTransform>().sizeDelta.y;
					thum_item_icons_[i].RectTransform.SetSiblingIndex(0);
				}
			}

			// Starts true, and each SetThumb call can only clear it. A single slot that is short
			// therefore fails the whole check, while slots of type NONE leave it unchanged.
			bool is_ok_ = true;
			SetThumb(thumails[0], thum_item_icons_[0], evolution_data_.ItemType1, evolution_data_.ItemId1, evolution_data_.ItemNum1, ref is_ok_);
			SetThumb(thumails[1], thum_item_icons_[1], evolution_data_.ItemType2, evolution_data_.ItemId2, evolution_data_.ItemNum2, ref is_ok_);
			SetThumb(thumails[2], thum_item_icons_[2], evolution_data_.ItemType3, evolution_data_.ItemId3, evolution_data_.ItemNum3, ref is_ok_);
			SetThumb(thumails[3], thum_item_icons_[3], evolution_data_.ItemType4, evolution_data_.ItemId4, evolution_data_.ItemNum4, ref is_ok_);
			SetThumb(thumails[4], thum_item_icons_[4], evolution_data_.ItemType5, evolution_data_.ItemId5, evolution_data_.ItemNum5, ref is_ok_);

			// 限界突破していることが条件
			bool is_limitbreaked_ = true;
			// The confirm button requires the base item to be at the table's maximum limit-break
			// rank for its rarity and element; any lower rank blocks evolution.
			if (base_equip_.LimitBreakRank.Value < base_equip_.MaxLimitBrakeRank)
			{
				is_limitbreaked_ = false;
			}

			// 限界レベルであることが条件
			bool is_levelmax_ = true;
			// Level must reach LevelMax exactly or beyond; any level below the cap blocks the
			// button.
			if (base_equip_.Level.Value < base_equip_.LevelMax)
			{
				is_levelmax_ = false;
			}

			// Any one of the four failures disables the button and swaps its label for a shortage
			// message.
			if (user_info_.UserGil.Value < evolution_data_.NeedPoint || is_ok_ == false || is_limitbreaked_ == false || is_levelmax_ == false)
			{
				string error_message_ = string.Empty;

				// Only one message is shown, in a fixed priority: level, then limit break, then
				// materials, then gil. For example, an item at max level and rank that lacks both
				// materials and gil shows the materials message.
				if (!is_levelmax_)
				{
					error_message_ = "レベルが\n不足しています";
				}
				else if (!is_limitbreaked_)
				{
					error_message_ = "限界突破回数が\n不足しています";
				}
				else if (!is_ok_)
				{
					error_message_ = "進化素材が\n不足しています";
				}
				else if (user_info_.UserGil.Value < evolution_data_.NeedPoint)
				{
					error_message_ = "ギルが\n不足しています";

				}

				this.label_short_var.text = error_message_;
				// Making the button non-interactable is what stops OnClickOk from firing, because
				// the listener stays attached in both branches.
				this.btn_ok_var.interactable = false;
				this.btn_ok_txt_var.gameObject.SetActive(false);
				this.label_short_var.gameObject.SetActive(true);

			}
			else
			{
				// This branch undoes the disabled state in case an earlier SetUp call on the same
				// panel had failed.
				this.btn_ok_var.interactable = true;
				this.btn_ok_txt_var.gameObject.SetActive(true);
				this.label_short_var.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Sets the base equip.
		/// </summary>
		/// <param name="equip">Equip.</param>
		public void SetBaseEquip(CpEquipmentStatusInfo equip)
		{
			this.base_name_var.text = equip.EquipmentData.Name;
			this.current_base_txt_lv_var.text = equip.Level.ToString();
			this.max_base_txt_lv_var.text = equip.LevelMax.ToString();

			// 一応表示全部切る
			this.base_ability_1_var.gameObject.SetActive(false);
			this.base_ability_2_var.gameObject.SetActive(false);
			AbilityStatusTable.AbilityStatusData ability_status_;
			// A row is shown only if the list is long enough and the id is positive; an id of zero
			// or below leaves that row hidden.
			if (equip.AbilityStatusIdList.Count >= 1 && equip.AbilityStatusIdList[0] > 0)
			{
				this.base_ability_1_var.gameObject.SetActive(true);
				ability_status_ = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(equip.AbilityStatusIdList[0]);
				this.base_ability_1_var.Setup(CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(ability_status_.AbilityId), ability_status_);
				var long_tap_ = this.base_ability_1_var.GetComponent<CpApplicationUIBase.LongTapHandler>();
				// The handler is added and given its callback and 0.5 second hold time only once;
				// later calls just replace its data with the current ability status.
				if (long_tap_ == null)
				{
					long_tap_ = this.base_ability_1_var.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
					long_tap_.SetUp(OnLongTapAbility, 0.5f);
				}
				long_tap_.SetData(ability_status_);
			}
			if (equip.AbilityStatusIdList.Count >= 2 && equip.AbilityStatusIdList[1] > 0)
			{
				this.base_ability_2_var.gameObject.SetActive(true);
				ability_status_ = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(equip.AbilityStatusIdList[1]);
				this.base_ability_2_var.Setup(CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(ability_status_.AbilityId), ability_status_);
				var long_tap_ = this.base_ability_2_var.GetComponent<CpApplicationUIBase.LongTapHandler>();
				if (long_tap_ == null)
				{
					long_tap_ = this.base_ability_2_var.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
					long_tap_.SetUp(OnLongTapAbility, 0.5f);
				}
				long_tap_.SetData(ability_status_);
			}

			// The LongTapHandler is attached only when the icon is created, which is why the
			// GetComponent call below can rely on it existing on every later call.
			if (this.base_item_icon_ == null)
			{
				this.base_item_icon_ = Instantiate(this.item_icon_base_);
                this.base_item_icon_.RectTransform.SetParent(this.base_img_var.transform, false);
                CpApplicationUIBase.LongTapHandler long_tap_ = base_item_icon_.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
                long_tap_.SetUp(OnLongTapEquip, 0.5f);
			}
            this.base_item_icon_.gameObject.GetComponent<CpApplicationUIBase.LongTapHandler>().SetData(equip);

			this.base_item_icon_.SetAttribute(equip.Attribute);
			string thum_image_ = equip.ThumbnailPath;
			
			// LoadSprite delivers sprites through a callback. Passing null when nothing loads
			// clears the image, so the previous item's picture does not remain.
			LoadSprite(thum_image_, 
                (sps) => 
				{
					if (sps != null && sps.Length > 0)
					{
						this.base_item_icon_.SetItemImage(sps[0]);
					}
					else
					{
						this.base_item_icon_.SetItemImage(null);
					}
				});
		}

		// 進化後の表示
		public void SetEvoluted(CpEquipmentStatusInfo equip)
		{
			// A null equipment returns early and leaves the previous result display as it was.
			if (equip == null)
			{
				return;
			}
			this.evoluted_name_var.text = equip.EquipmentData.Name;
			this.current_evoluted_txt_lv_var.text = equip.Level.ToString();
			this.max_evoluted_txt_lv_var.text = equip.LevelMax.ToString();

			int abi_id_ = 0;
			AbilityStatusTable.AbilityStatusData ability_status_ = null;
			this.evoluted_ability_1_var.gameObject.SetActive(false);
			this.evoluted_ability_2_var.gameObject.SetActive(false);



            // An ability slot is shown either for a positive id or for the hidden-ability marker
            // id, which passes whatever its sign.
            if (equip.AbilityStatusIdList.Count >= 1)
			{
                if (equip.AbilityStatusIdList[0] > 0
                    || equip.AbilityStatusIdList[0] == AbilityTablePeer.HiddenAbilityStatusId)
				{
                    // For the hidden marker, the displayed hidden ability is picked by the command
                    // type of the first entry in LotAbilityStatisIds1. If that list is null or
                    // empty, the slot stays hidden.
                    if (equip.AbilityStatusIdList[0] == AbilityTablePeer.HiddenAbilityStatusId)
                    {
                        if (equip.LotAbilityStatisIds1 != null && equip.LotAbilityStatisIds1.Count > 0)
                        {
                            abi_id_ = CpAbilityTableAccessor.GetAbilityInfoAtAbilityStatusId(equip.LotAbilityStatisIds1[0]).AbilityCommandTypeId;
                            ability_status_ = AbilityTablePeer.GetHiddenAbilityStatus();
                            this.evoluted_ability_1_var.Setup(AbilityTablePeer.GetHiddenAbility((EnumDefine.ABILITY_COMMAND_TYPE)abi_id_), ability_status_);
					        this.evoluted_ability_1_var.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        ability_status_ = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(equip.AbilityStatusIdList[0]);
                        this.evoluted_ability_1_var.Setup(CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(ability_status_.AbilityId), ability_status_);
					    this.evoluted_ability_1_var.gameObject.SetActive(true);
                    }

                    // Long-tap wiring depends on the slot actually being shown, so a hidden marker
                    // with no lot list gets no handler update.
                    if (this.evoluted_ability_1_var.gameObject.activeSelf)
                    {
                        var long_tap_ = this.evoluted_ability_1_var.GetComponent<CpApplicationUIBase.LongTapHandler>();
                        if (long_tap_ == null)
                        {
                            long_tap_ = this.evoluted_ability_1_var.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
                        }
                        // SetUp is called every time, unlike on the base side, because the same
                        // handler may switch between the lot-list callback and the single-ability
                        // callback from one item to the next. A hidden slot carries the whole lot
                        // list as its data.
                        if (ability_status_.AbilityStatusId == AbilityTablePeer.HiddenAbilityStatusId)
                        {
                            long_tap_.SetUp(OnLongTapLotAbility, 0.5f);
                            long_tap_.SetData(equip.LotAbilityStatisIds1);
                        }
                        else
                        {
                            long_tap_.SetUp(OnLongTapAbility, 0.5f);
                            long_tap_.SetData(ability_status_);
                        }
                    }
				}
			}
			
			// Same rules as the first slot, using LotAbilityStatisIds2. ability_status_ is shared
			// with the first slot, but it is only read when this slot was activated in this pass.
			if (equip.AbilityStatusIdList.Count >= 2)
			{
                if (equip.AbilityStatusIdList[1] > 0
                    || equip.AbilityStatusIdList[1] == AbilityTablePeer.HiddenAbilityStatusId)
				{
                    if (equip.AbilityStatusIdList[1] == AbilityTablePeer.HiddenAbilityStatusId)
                    {
                        if (equip.LotAbilityStatisIds2 != null && equip.LotAbilityStatisIds2.Count > 0)
                        {
                            abi_id_ = CpAbilityTableAccessor.GetAbilityInfoAtAbilityStatusId(equip.LotAbilityStatisIds2[0]).AbilityCommandTypeId;
                            ability_status_ = AbilityTablePeer.GetHiddenAbilityStatus();
                            this.evoluted_ability_2_var.Setup(AbilityTablePeer.GetHiddenAbility((EnumDefine.ABILITY_COMMAND_TYPE)abi_id_), ability_status_);
					        this.evoluted_ability_2_var.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        ability_status_ = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(equip.AbilityStatusIdList[1]);
                        this.evoluted_ability_2_var.Setup(CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(ability_status_.AbilityId), ability_status_);
					    this.evoluted_ability_2_var.gameObject.SetActive(true);
                    }
                    
                    if (this.evoluted_ability_2_var.gameObject.activeSelf)
                    {
                        var long_tap_ = this.evoluted_ability_2_var.GetComponent<CpApplicationUIBase.LongTapHandler>();
                        if (long_tap_ == null)
                        {
                            long_tap_ = this.evoluted_ability_2_var.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
                        }
                        if (ability_status_.AbilityStatusId == AbilityTablePeer.HiddenAbilityStatusId)
                        {
                            long_tap_.SetUp(OnLongTapLotAbility, 0.5f);
                            long_tap_.SetData(equip.LotAbilityStatisIds2);
                        }
                        else
                        {
                            long_tap_.SetUp(OnLongTapAbility, 0.5f);
                            long_tap_.SetData(ability_status_);
                        }
                    }
				}
			}

			// The result icon also uses OnLongTapEquip, so the event named for the base thumbnail
			// fires with whichever equipment the tapped icon holds.
			if (this.evoluted_item_icon_ == null)
			{
				this.evoluted_item_icon_ = Instantiate(this.item_icon_base_);
                this.evoluted_item_icon_.RectTransform.SetParent(this.evoluted_img_var.transform, false);
                CpApplicationUIBase.LongTapHandler long_tap_ = evoluted_item_icon_.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
                long_tap_.SetUp(OnLongTapEquip, 0.5f);
			}
            this.evoluted_item_icon_.gameObject.GetComponent<CpApplicationUIBase.LongTapHandler>().SetData(equip);

            
			this.evoluted_item_icon_.SetAttribute(equip.Attribute);
			string thum_image_ = equip.ThumbnailPath;

			LoadSprite(thum_image_, 
				(sps) => 
				{
					if (sps != null && sps.Length > 0)
					{
						this.evoluted_item_icon_.SetItemImage(sps[0]);
					}
					else
					{
						this.evoluted_item_icon_.SetItemImage(null);
					}
				});
		}

		/// <summary>
		/// Shows or hides the limit-break arrow object; nothing else in this class toggles it.
		/// </summary>
		public void EnableLimitbreakArrow(bool active)
		{
			this.ec_arrow_btn_var.gameObject.SetActive(active);
		}


		private void OnLongTapEquip(GameObject target)
        {
            // Requires base_equip_, which is set only when SetUp gets past its null check, so long
            // taps before a successful SetUp are ignored.
            if (OnLongTapBaseThumImageEvent != null && base_equip_ != null)
            {
				// The payload is the equipment stored on the tapped icon's handler by SetBaseEquip
				// or SetEvoluted.
				CpEquipmentStatusInfo equip = (CpEquipmentStatusInfo)target.GetComponent<CpApplicationUIBase.LongTapHandler>().Data;
                OnLongTapBaseThumImageEvent(equip);
            }
		}
		private void OnLongTapAbility(GameObject target)
        {
            if (OnLongTapAbilityEvent != null)
            {
				// The cast relies on these handlers having been given AbilityStatusData, as
				// SetBaseEquip and the non-hidden branch of SetEvoluted do.
				AbilityStatusTable.AbilityStatusData ability = (AbilityStatusTable.AbilityStatusData)target.GetComponent<CpApplicationUIBase.LongTapHandler>().Data;
                OnLongTapAbilityEvent(ability);
            }
		}
		private void OnLongTapLotAbility(GameObject target)
        {
            if (OnLongTapLotAbilitiesEvent != null)
            {
				// Only hidden-ability slots register this callback, and they store the lot id list
				// as data.
				List<int> ability_status_id_list = (List<int>)target.GetComponent<CpApplicationUIBase.LongTapHandler>().Data;
                OnLongTapLotAbilitiesEvent(ability_status_id_list);
            }
		}

		/// <summary>
		/// Fills one material slot and clears is_ok_ when the user owns fewer than the required
		/// amount; it never sets the flag back to true.
		/// </summary>
		private void SetThumb(GameObject parent_go, CpItemIcon target, int item_type, int item_id, int item_num, ref bool is_ok_)
		{
			int user_has = 0;
			int need = item_num;
			string name_ = string.Empty;
			string thumb_path_ = string.Empty;

			// A slot of type NONE is hidden and returns before any counting, so an unused column
			// never fails the check.
			if (item_type == (int)EnumDefine.ITEM_TYPE.NONE)
			{
				parent_go.gameObject.SetActive(false);
				return;
			}
			else
			{
				parent_go.gameObject.SetActive(true);
			}

			switch ((EnumDefine.ITEM_TYPE)item_type)
			{
				case EnumDefine.ITEM_TYPE.CRYSTAL:
					name_ = "ジェム";
					user_has = user_info_.CurrentCrystal;
					break;

				// Gil and crystal slots have no thumbnail path and no long-tap handler. Gil is
				// cast to int for the comparison.
				case EnumDefine.ITEM_TYPE.GIL:
					name_ = "ギル";
					user_has = (int)user_info_.UserGil.Value;
					break;

				case EnumDefine.ITEM_TYPE.EQUIP:
					var equip = EquipmentTablePeer.GetByPk(item_id);
					name_ = equip.Name;	
					// 強化&強化済みによって変わるので、装備自体のオブジェクト渡して計算しますねってやってくれるものに変えました
                    user_has = equipment_container_.CountByEquipId(item_id, true, true, this.base_equip_);
					thumb_path_ = equip.ThumbSmallPath;
					break;

				case EnumDefine.ITEM_TYPE.MATERIA:
					var materia = MaterialTablePeer.GetByPk(item_id);
					name_ = materia.MaterialName;

					user_has = this.item_container_.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA);
					thumb_path_ = materia.ThumbPass;


					var long_tap_ = target.gameObject.GetComponent<CpApplicationUIBase.LongTapHandler>();

					// As elsewhere, the handler is added once per icon and only its data is
					// refreshed; OnLongTapMateriaIcon reads the data's runtime type to report the
					// right item kind.
					if (long_tap_ == null)
					{
						long_tap_ = target.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap_.SetUp(OnLongTapMateriaIcon, 0.5f);
					}
					long_tap_.SetData(materia);
					break;

				case EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION:
					var materia_evolution_ = EquipmentEvolutionItemTablePeer.GetByPk(item_id);
					name_ = materia_evolution_.EvolutionItemName;

					user_has = this.item_container_.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION);
					thumb_path_ = materia_evolution_.ThumbPath;


					long_tap_ = target.gameObject.GetComponent<CpApplicationUIBase.LongTapHandler>();

					if (long_tap_ == null)
					{
						long_tap_ = target.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap_.SetUp(OnLongTapMateriaIcon, 0.5f);
					}
					long_tap_.SetData(materia_evolution_);
					break;

				case EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE:
					var materia_exchange_ = ItemExchangeMaterialTablePeer.GetByPk(item_id);
					name_ = materia_exchange_.ExchangeMaterialName;

					user_has = this.item_container_.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE);
					thumb_path_ = materia_exchange_.ThumbPath;


					long_tap_ = target.gameObject.GetComponent<CpApplicationUIBase.LongTapHandler>();

					if (long_tap_ == null)
					{
						long_tap_ = target.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap_.SetUp(OnLongTapMateriaIcon, 0.5f);
					}
					long_tap_.SetData(materia_exchange_);
					break;
			}

			var thum_image = target;
			// The callback sets an image only when sprites arrive, so an empty path (gil or
			// crystal) leaves whatever image the reused icon already had.
			LoadSprite(thumb_path_, 
				(sps) =>
				{
					if (sps != null && sps.Length > 0)
					{
						thum_image.SetItemImage(sps[0]);
					}
				});
			
			// Owning exactly the required amount passes. For example, needing 3 and owning 2 greys
			// the icon and slot background and fails the check, while owning 3 keeps both white.
			if (need > user_has)
			{
				is_ok_ = false;
				target.Color = Color.gray;
				parent_go.GetComponent<Image>().color = Color.gray;
			}
			else
			{
				target.Color = Color.white;
				parent_go.GetComponent<Image>().color = Color.white;
			}
			// The slot must have children with these exact names; the owned count is shown in
			// parentheses and the required count after a multiplication sign.
			parent_go.transform.FindChild("thum_item_name_text").GetComponent<Text>().text = name_;
			parent_go.transform.FindChild("user_item_count_text").GetComponent<Text>().text = "(" + user_has + ")";
			parent_go.transform.FindChild("thum_count_text").GetComponent<Text>().text = "× " + need;
		}

		private void OnLongTapMateriaIcon(GameObject target)
        {
            // The handler's data type decides which item type and id are reported. Data of any
            // other type, or no subscriber, raises nothing.
            var long_tap = target.GetComponent<CpApplicationUIBase.LongTapHandler>();
            if (long_tap != null && OnLongTapMateriaEvent != null)
            {
                if (long_tap.Data is MaterialTable.MaterialData)
                {
                    OnLongTapMateriaEvent(EnumDefine.ITEM_TYPE.MATERIA, ((MaterialTable.MaterialData)long_tap.Data).MaterialId);
                }
                else if (long_tap.Data is EquipmentEvolutionItemTable.EquipmentEvolutionItemData)
                {
                    OnLongTapMateriaEvent(EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION, ((EquipmentEvolutionItemTable.EquipmentEvolutionItemData)long_tap.Data).EquipmentEvolutionItemId);
                }
                else if (long_tap.Data is ItemExchangeMaterialTable.ItemExchangeMaterialData)
                {
                    OnLongTapMateriaEvent(EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE, ((ItemExchangeMaterialTable.ItemExchangeMaterialData)long_tap.Data).ItemExchangeMaterialId);
                }
            }
		}

		private void OnClickSelect()
		{
			if (this.OnClickSelectEvent != null)
			{
				this.OnClickSelectEvent();
			}
		}
		/// <summary>
		/// Wired in SetUp; it can only be clicked while SetUp leaves the button interactable.
		/// </summary>
		private void OnClickOk()
		{
			if (this.OnClickOkEvent != null)
			{
				this.OnClickOkEvent();
			}
		}
		private void OnClickCancel()
		{
			if (this.OnClickCancelEvent != null)
			{
				this.OnClickCancelEvent();
			}
		}
		/// <summary>
		/// Wired in SetUp to the material button, which SetUp never disables, so the material list
		/// can be opened even when requirements are short.
		/// </summary>
		private void OnClickMateria()
		{
			if (this.OnClickMateriaListEvent != null)
			{
				this.OnClickMateriaListEvent();
			}
		}

		private void OnDestroy()
		{
		}
	}

}
