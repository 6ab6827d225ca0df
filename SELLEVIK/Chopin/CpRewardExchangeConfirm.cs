/*
 * Popup that confirms exchanging one reward item. It shows the item, its ability or possession
 * details, the deadline, a quantity counter and up to three material thumbnails, and it enables or
 * disables OK through CheckAlert. Awake binds components, orders the seven job icons and clones
 * the material template. Open creates fresh subjects for every opening and Close completes them,
 * so callers must subscribe after Open. SetUp fills the view for one item. Counter changes then go
 * through OnUpdate_Count, which rescales the material amounts and reruns CheckAlert. OK publishes
 * the chosen count on OnExecuteExchange.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Graphic;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class CpRewardExchangeConfirm : CpApplicationPopupUIBase
	{
		public Subject<int> OnExecuteExchange { get; private set; }

		public Subject<Unit> OnCancelExchange { get; private set; }

		public Subject<CpExchangeItemDetailInfo> OnSelectedExchangeItem { get; private set; }

		public Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo> OnSelectedExchangeItemMaterial { get; private set; }

		// ========== ========== ========== ========== ==========
		#region メソッド

		private void Awake()
		{
			// Server time drives both the deadline text and the deadline alert.
			server_time_updater_ = FindObjectOfType<CpServerTimeUpdater>();

			ui_.Bind(transform);

			// List order matters: slot i shows the i-th equipped job id in SetUp.
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_1);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_2);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_3);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_4);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_5);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_6);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_7);

			ui_.item_icon = CpItemIcon.Duplicate(ui_.item_icon_attachpoint);
			ui_.ability_exp_gage = ExperienceGage.Create(ui_.ability_exp_gage_locator.gameObject, -1);

			// Cloning happens only while the list is empty, because the template is destroyed
			// afterwards.
			if (ui_.material_thumb_list.Count <= 0) {
				var base_pos = ui_.material_thumb_base.GetComponent<RectTransform>().anchoredPosition;
				for (int i = 0; i < kMaterialThumbMaxNum; ++i) {
					var material_thumb = CpRewardExchangeMaterialThumb.Instantiate(ui_.material_thumb_base);
					var material_thumb_go = material_thumb.gameObject;
					material_thumb_go.name = string.Format("{0}_{1}", ui_.material_thumb_base.name, i);
					material_thumb_go.SetActive(false);
					var rt = material_thumb.GetComponent<RectTransform>();
					rt.SetParent(ui_.material_thumb_base.transform.parent, false);
					var p = rt.anchoredPosition;
					// Thumbs are laid out to the right of the template's position. For example,
					// with 80-wide thumbs and a margin of 4, x offsets are base, base+84 and
					// base+168.
					p.x = base_pos.x + (rt.sizeDelta.x + kMaterialThumbMargin) * i;
					rt.anchoredPosition = p;
					material_thumb.OnSelected.Subscribe(OnSelected_MaterialThumb);

					ui_.material_thumb_list.Add(material_thumb);
				}

				// Only the clones remain; the template is not shown.
				GameObject.DestroyObject(ui_.material_thumb_base.gameObject);
			}

			// ボタン
			ui_.ok_button.OnClickAsObservable().Subscribe(OnClick_OkButton);
			ui_.cancel_button.OnClickAsObservable().Subscribe(OnClick_CancelButton);
		}

		public override void Open()
		{
			// The base popup opens only once, but the subjects are replaced on every call.
			// Subscriptions made before this call receive no later events.
			if (!IsOpened) {
				base.Open();
			}

			OnExecuteExchange = new Subject<int>();
			OnExecuteExchange.AddTo(gameObject);

			OnCancelExchange = new Subject<Unit>();
			OnCancelExchange.AddTo(gameObject);

			OnSelectedExchangeItem = new Subject<CpExchangeItemDetailInfo>();
			OnSelectedExchangeItem.AddTo(gameObject);

			OnSelectedExchangeItemMaterial = new Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo>();
			OnSelectedExchangeItemMaterial.AddTo(gameObject);
		}

		// 閉じる
		public override void Close() {
			// Completion tells every subscriber of this opening that no more events follow.
			base.Close ();

			OnExecuteExchange.OnCompleted();
			OnCancelExchange.OnCompleted();
			OnSelectedExchangeItem.OnCompleted();
			OnSelectedExchangeItemMaterial.OnCompleted();
		}
		
		// 建設
		public void SetUp (CpExchangeItemDetailInfo exchange_item_info, CpSceneBaseFsm fsm)
		{
			exchange_item_info_ = exchange_item_info;
			// Each new item starts the counter at one.
			exhange_count_number_ = 1;

			// 情報表示
			ui_.item_name.text = exchange_item_info_.ItemName;
			ui_.item_icon.SetItemImage(exchange_item_info_.AssetCategory, exchange_item_info_.ThumbPath, null);
			// Only equipment shows an element.
			if (exchange_item_info_.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
				ui_.item_icon.SetElement(exchange_item_info_.Element);
			}
			else {
				ui_.item_icon.ResetElement();
			}
			ui_.item_icon.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP, OnSelected_ItemThumb, null);

			var asset_number_text = exchange_item_info_.AssetNumber.ToString();
			if (exchange_item_info_.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
				// Equipment shows a multiplier unit; other categories use their own category unit.
				ui_.item_icon.SetFreeText(asset_number_text, CpItemIcon.TEXT_UNIT_ICON.MULTIPLE, false);
			}
			else {
				ui_.item_icon.SetFreeText(asset_number_text, exchange_item_info_.AssetCategory, false);
			}
			// Abilities show equippable jobs and level instead of a description and possession
			// count.
			if (exchange_item_info_.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY
					|| exchange_item_info_.AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {
				ui_.item_description.gameObject.SetActive(false);
				
				// 装備ジョブ
				ui_.ability_equipped_job_area.gameObject.SetActive(true);
				var equipped_job_ids = exchange_item_info_.AbilityInfo.EquippedJobIds;
				// At most the seven job icons are filled; job ids beyond the seventh are not
				// shown.
				if (!exchange_item_info_.AbilityInfo.IsEquippedAllJob) {
					for (int i = 0, size = ui_.ability_equipped_job_icon_list.Count; i < size; ++i) {
						var job_icon = ui_.ability_equipped_job_icon_list[i];
						if (i < equipped_job_ids.Count) {
							job_icon.gameObject.SetActive(true);
							LoadSprite(JobTablePeer.GetByPrimaryKey(equipped_job_ids[i]).ThumbSmallPath, sprites => {
								// job_icon is declared inside the loop, so each callback sets its
								// own icon.
								job_icon.sprite = sprites[0];
							});
						}
						else {
							job_icon.gameObject.SetActive(false);
						}
					}
					ui_.ability_equipped_all_job_icon.gameObject.SetActive(false);
				}
				else {
					ui_.ability_equipped_job_icon_list.ForEach(item => {
						item.gameObject.SetActive(false);
					});
					ui_.ability_equipped_all_job_icon.gameObject.SetActive(true);
				}

				// アビリティ
				ui_.possession.gameObject.SetActive(false);
				ui_.ability_possession.gameObject.SetActive(true);
				// An Exp above kInvalidExp means the ability is already acquired, so level and
				// gauge are shown.
				if (exchange_item_info_.AbilityInfo.Exp > AbilityInfo.kInvalidExp) {
					ui_.ability_possession_text.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_ACQUIRED);
					ui_.ability_possession_level_text.text = exchange_item_info_.AbilityInfo.Level.ToString();
					ui_.ability_exp_gage_locator.gameObject.SetActive(true);
					ui_.ability_exp_gage.SetUp(
						exchange_item_info_.AbilityInfo.ExpOnLevel,
						exchange_item_info_.AbilityInfo.LevelupExpOnLevel,
						ExperienceGage.GAUGE_COLOR.DEFAULT,
						ExperienceGage.NUMBER_COLOR.UP);
				}
				
				// 未取得
				else {
					ui_.ability_possession_text.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_UNACQUIRED);
					ui_.ability_possession_level_text.NotSettingString();
					ui_.ability_exp_gage_locator.gameObject.SetActive(false);
				}
			}
			else {
				ui_.item_description.gameObject.SetActive(true);
				ui_.item_description.text = exchange_item_info_.ItemDescription;

				ui_.ability_equipped_job_area.gameObject.SetActive(false);
				ui_.ability_possession.gameObject.SetActive(false);

				ui_.possession.gameObject.SetActive(true);
				// Equipment counts come from EquipmentPossessionNumber; everything else uses
				// UserPossessionNumber.
				ui_.possession_count_text.text = (exchange_item_info.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) ?
					exchange_item_info.EquipmentPossessionNumber.ToString() : exchange_item_info.UserPossessionNumber.ToString();
				ui_.possession_count_max_text.text =
					exchange_item_info.MaxPossessionNumber <= 0L || exchange_item_info.MaxPossessionNumber >= Int64.MaxValue ? CpDefine.NotSettingString : exchange_item_info.MaxPossessionNumber.ToString();
			}
			
			// Must follow the assignment of exchange_item_info_ and relies on Awake having found
			// the time updater.
			SetDeadlineView(exchange_item_info_.ExchangeableDeadline, server_time_updater_.GetServerDateTime());

			// カウンター表示
			if (ui_.number_counter == null) {
				ui_.number_counter = CpUINumberCounter.Create(ui_.counter_attachpoint.gameObject, fsm);
			}
			var current_count = 0;
			// A maximum of zero means the item has no exchange limit, so 99 is used. Otherwise the
			// value is what is left. For example, a maximum of 5 with 3 used gives 2, and with 5
			// used it gives 0, which the next line raises to 1.
			if (exchange_item_info_.ExchangeableMaxNumber == 0) {
				current_count = 99;
			}
			else {
				current_count = exchange_item_info_.ExchangeableMaxNumber - exchange_item_info_.UserExchangeNumber;
			}
			current_count = (current_count < 1) ? 1 : current_count;
			ui_.number_counter.SetUp(exhange_count_number_, current_count, 1, (int)GetExchangeableNumber(), 1);
			// The callback is attached after SetUp and stays on the reused counter.
			ui_.number_counter.OnUpdateCount = OnUpdate_Count;

			// 素材
			for (int i = 0; i < kMaterialThumbMaxNum; ++i) {
				var material_thumb = ui_.material_thumb_list[i];
				// Slots beyond the item's material count are hidden; materials beyond the third
				// are not shown.
				if (i < exchange_item_info_.ExchangeMaterialList.Count) {
					material_thumb.gameObject.SetActive(true);
					material_thumb.SetUp(exchange_item_info_.ExchangeMaterialList[i], CpRewardExchangeMaterialThumb.ViewType.ConfirmExchangeItem);
				}
				else {
					material_thumb.gameObject.SetActive(false);
				}
			}
			ui_.confirm_text.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.REWARD_EXCHANGE_20011), exchange_item_info_.ItemName);

			CheckAlert();
		}
		
		#endregion

		// ========== ========== ========== ========== ==========
		#region プライベート

		private void SetDeadlineView(DateTime exchangeable_deadline, DateTime server_date_time)
		{
			// DateTime.MinValue means no deadline and shows the infinity mark in white. A server
			// time at or before the deadline shows the date in yyyy/M/d HH:mm form. A later time
			// shows the over text in pink.
			var deadline_date = kNoDeadline;
			var color = Color.white;

			if (exchangeable_deadline != DateTime.MinValue) {
				// 残っている
				if (server_date_time <= exchangeable_deadline) {
					deadline_date = exchangeable_deadline.ToString(kDeadlineFormat);
				}
				// 過ぎている
				else {
					deadline_date = kOverDeadline;
					color = kTextPink;
				}
			}
			else {
				deadline_date = kNoDeadline;
			}

			ui_.item_deadline_date.text = deadline_date;
			ui_.item_deadline_date.color = color;
		}

		private void CheckAlert()
		{
			// 期限をオーバー
			if (exchange_item_info_.CheckExchangeableDeadline(server_time_updater_.GetServerDateTime())) {
				ui_.alert_text.gameObject.SetActive(true);
				ui_.alert_text.text = TextTablePeer.GetText(TextTablePeer.KEY.REWARD_EXCHANGE_20009);
				SetOkButtonEnabled(false);
				return;
			}

			// 交換回数が最大値をオーバー
			// カウンターはこれに対応する
			if (exchange_item_info_.CheckExchangeableMaxNumber()) {
				ui_.alert_text.gameObject.SetActive(true);
				ui_.alert_text.text = TextTablePeer.GetText(TextTablePeer.KEY.REWARD_EXCHANGE_20008);
				SetOkButtonEnabled(false);
				return;
			}

			// 持ってないのある
			if (exchange_item_info_.CheckMaterialPossessionNumber(exhange_count_number_)) {
				ui_.alert_text.gameObject.SetActive(true);
				ui_.alert_text.text = TextTablePeer.GetText(TextTablePeer.KEY.REWARD_EXCHANGE_20007);
				SetOkButtonEnabled(false);
				return;
			}

			// 持てる数が最大値をオーバー
			if (exchange_item_info_.CheckMaxPossessionNumber()) {
				ui_.alert_text.gameObject.SetActive(true);
				ui_.alert_text.text = TextTablePeer.GetText(TextTablePeer.KEY.REWARD_EXCHANGE_20010);
				// Unlike the checks above, this alert still leaves OK enabled.
				SetOkButtonEnabled(true);
				return;
			}

			// With no failing check the alert is hidden.
			ui_.alert_text.gameObject.SetActive(false);
			SetOkButtonEnabled(true);
		}

		private void SetOkButtonEnabled(bool is_enabled)
		{
			ui_.ok_button.interactable = is_enabled;
		}

		private long GetExchangeableNumber()
		{
			// Returns how many exchanges the owned materials can pay for: the smallest
			// whole-number quotient of owned over required. For example, owning 10 of a material
			// needing 3 gives 3, and owning 5 of one needing 2 gives 2, so the result is 2. An
			// empty material list returns 0.
			var size = exchange_item_info_.ExchangeMaterialList.Count;
			long result = 0;
			for (int i = 0; i < size; ++i) {
				var material = exchange_item_info_.ExchangeMaterialList[i];
				var number = material.UserPossessionNumber / material.RequiredNumber;
				// The first material seeds the minimum; later ones can only lower it.
				result = (i == 0) ? number : Math.Min(result, number);
			}
			return result;
		}
		#endregion

		// ========== ========== ========== ========== ==========
		#region コールバック
		
		private void OnUpdate_Count(int count)
		{
			exhange_count_number_ = count;
			for (int i = 0; i < kMaterialThumbMaxNum; ++i) {
				if (i < exchange_item_info_.ExchangeMaterialList.Count) {
					// Shows the total needed for the chosen count. For example, 3 per exchange at
					// count 4 shows 12.
					ui_.material_thumb_list[i].UpdateRequiredNumber(exchange_item_info_.ExchangeMaterialList[i].RequiredNumber * exhange_count_number_);
				}
			}
			CheckAlert();
		}

		// OKが押された
		private void OnClick_OkButton(Unit unit)
		{
			// Publishes the count currently on the counter.
			OnExecuteExchange.OnNext(exhange_count_number_);
		}

		// CANCelが押された
		private void OnClick_CancelButton(Unit unit)
		{
			OnCancelExchange.OnNext(Unit.Default);
		}
		
		private void OnSelected_ItemThumb(object data)
		{
			// A tap on the item icon republishes the whole item info for the caller to handle.
			OnSelectedExchangeItem.OnNext(exchange_item_info_);
		}

		private void OnSelected_MaterialThumb(CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info)
		{
			OnSelectedExchangeItemMaterial.OnNext(exchange_material_info);
		}
		#endregion
		
		// ========== ========== ========== ========== ==========
		#region ローカル変数

		private CpServerTimeUpdater server_time_updater_;
		private CpExchangeItemDetailInfo exchange_item_info_;
		/// <summary>
		/// Current counter value; it is reset by SetUp and updated by OnUpdate_Count.
		/// </summary>
		private int exhange_count_number_ = 1;
		/// <summary>
		/// Number of material thumbnail slots cloned in Awake.
		/// </summary>
		private readonly int kMaterialThumbMaxNum = 3;
		private readonly float kMaterialThumbMargin = 4;
		private readonly string kDeadlineFormat = "yyyy/M/d HH:mm";
		private readonly string kOverDeadline = "終了";
		private readonly string kNoDeadline = "∞";
		/// <summary>
		/// Used for the over-deadline text.
		/// </summary>
		private readonly Color kTextPink = new Color(1f, 0.58f, 0.58f);

		// Transform基底クラス
		private class Components : ITransformToClassBinder
		{
			public Button ok_button;
			public Button cancel_button;

			public Text item_name;
			public Text item_deadline_date;
			public Text confirm_text;
			public Text alert_text;

			public Text item_description;

			public Transform counter_attachpoint;
			public CpUINumberCounter number_counter;

			public Transform possession;
			public Text possession_count_text;
			public Text possession_count_max_text;

			public CpItemIcon item_icon;
			public Transform item_icon_attachpoint;

			// アビリティ
			public Transform ability_equipped_job_area;
			public Image ability_equipped_job_icon_1;
			public Image ability_equipped_job_icon_2;
			public Image ability_equipped_job_icon_3;
			public Image ability_equipped_job_icon_4;
			public Image ability_equipped_job_icon_5;
			public Image ability_equipped_job_icon_6;
			public Image ability_equipped_job_icon_7;
			public Image ability_equipped_all_job_icon;
			public Transform ability_possession;
			public Text ability_possession_text;
			public Text ability_possession_level_text;
			public Transform ability_exp_gage_locator;
			public ExperienceGage ability_exp_gage;
			public List<Image> ability_equipped_job_icon_list = new List<Image>();

			// 素材
			public CpRewardExchangeMaterialThumb material_thumb_base;
			public List<CpRewardExchangeMaterialThumb> material_thumb_list = new List<CpRewardExchangeMaterialThumb>();
		};

		private readonly Components ui_ = new Components();
		#endregion
	}
}
