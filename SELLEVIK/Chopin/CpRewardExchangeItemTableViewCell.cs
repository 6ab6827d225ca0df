/*
 * Renders one row of a recycled scrolling list of exchangeable items and reports taps on the row,
 * the item icon and the material icons through three subjects. Awake binds the child views, builds
 * the item icon, and clones three material thumbnails from a template that is then destroyed. Show
 * must run after Awake; it fills every view from one exchange item info and reads the server time
 * once, and the reset countdown and the deadline check both use that reading. The info passed to
 * the latest Show is stored so the tap handlers can emit it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// CpRewardExchangeItemTableViewのCell
	/// </summary>
	public class CpRewardExchangeItemTableViewCell : CpScrollRectRecycleCellBase {
		/// <summary>
		/// Child view references filled by transform.Bind in Awake; reset_limited_num_view,
		/// item_icon and the job icon list are filled in by hand afterwards.
		/// </summary>
		private readonly Components ui_ = new Components();
		private CpServerTimeUpdater server_time_updater_;
		/// <summary>
		/// The cloned material thumbnails, created once in Awake and reused by every Show, which
		/// indexes them from 0 to kMaterialThumbMaxNum - 1.
		/// </summary>
		private List<CpRewardExchangeMaterialThumb> material_thumb_list_;

		/// <summary>
		/// Number of thumbnails cloned, and so the most materials a cell can display; a fourth
		/// material would not be shown.
		/// </summary>
		private readonly int kMaterialThumbMaxNum = 3;
		/// <summary>
		/// Horizontal gap, in UI units, between neighbouring thumbnails.
		/// </summary>
		private readonly float kMaterialThumbMargin = 6f;
		private readonly string kExchangeableUnlimited = "無制限";
		/// <summary>
		/// Dim colour used for the count once the exchange cap is used up.
		/// </summary>
		private readonly Color kTextGray = new Color(0.43f, 0.43f, 0.43f);

		/// <summary>
		/// Server time read at the start of each Show, so the countdown and the deadline check
		/// agree on the current time.
		/// </summary>
		private System.DateTime server_date_time_ = new System.DateTime();

		/// <summary>
		/// Each subject is created in Awake and bound to the GameObject with AddTo, so it is
		/// disposed with the cell; the controller subscribes to them when the cell is instantiated.
		/// </summary>
		public UniRx.Subject<CpExchangeItemDetailInfo> OnSelectedCell { get; private set; }
		public UniRx.Subject<CpExchangeItemDetailInfo> OnSelectedItemThumb { get; private set; }
		public UniRx.Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo> OnSelectedMaterialThumb { get; private set; }

		/// <summary>
		/// Null until the first Show, so a tap before then emits null.
		/// </summary>
		public CpExchangeItemDetailInfo ExchangeItemInfo { get; private set; }

		void Awake() {
			OnSelectedCell = new UniRx.Subject<CpExchangeItemDetailInfo>();
			OnSelectedCell.AddTo(this.gameObject);
			OnSelectedItemThumb = new UniRx.Subject<CpExchangeItemDetailInfo>();
			OnSelectedItemThumb.AddTo(this.gameObject);
			OnSelectedMaterialThumb = new UniRx.Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo>();
			OnSelectedMaterialThumb.AddTo(this.gameObject);

			// Show calls GetServerDateTime on this with no null check, so a CpServerTimeUpdater
			// must exist in the scene when the cell awakes.
			server_time_updater_ = GameObject.FindObjectOfType<CpServerTimeUpdater>();

			transform.Bind(ui_);
			// The reset view is not bound directly; it is taken as the parent of the countdown
			// text.
			ui_.reset_limited_num_view = ui_.reset_limited_num_time_left.transform.parent.gameObject.transform;

			// Duplicate builds the icon under the attach point, and the result replaces the bound
			// item_icon field.
			ui_.item_icon = CpItemIcon.Duplicate( ui_.item_icon_attachpoint);
			// List order matches the order of EquippedJobIds in Show, so icon n shows the job at
			// index n - 1; seven slots cap the number of jobs drawn.
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_1);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_2);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_3);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_4);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_5);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_6);
			ui_.ability_equipped_job_icon_list.Add(ui_.ability_equipped_job_icon_7);

			// Clicks are routed only when the cell root has a Button.
			transform.TryGetComponent<Button>(button => { 
				button.OnClickAsObservable().Subscribe(OnSelected_CellButton);
			});

			// Null on the first Awake, so the thumbnails are built only once.
			if (material_thumb_list_ == null) {
				// The template's position is the origin of the first clone.
				Vector2 ui_pos = ui_.material_thumb_base.GetComponent<RectTransform>().anchoredPosition;
				material_thumb_list_ = new List<CpRewardExchangeMaterialThumb>();
				for (int i = 0; i < kMaterialThumbMaxNum; i++) {
					CpRewardExchangeMaterialThumb material_thumb = Instantiate(ui_.material_thumb_base);
					GameObject obj = material_thumb.gameObject;
					obj.name = string.Format("{0}_{1}", ui_.material_thumb_base.name, i);
					obj.SetActive(false);

					RectTransform rect_trans = material_thumb.GetComponent<RectTransform>();
					// worldPositionStays false keeps the clone's local layout values, so it sits
					// as a sibling of the template.
					rect_trans.SetParent(ui_.material_thumb_base.transform.parent, false);

					Vector2 ui_thumb_pos = rect_trans.anchoredPosition;
					// For example, with a template x of 10 and width 80, the clones land at x 10,
					// 96 and 182.
					ui_thumb_pos.x = ui_pos.x + (rect_trans.sizeDelta.x + kMaterialThumbMargin) * i;
					rect_trans.anchoredPosition = ui_thumb_pos;
					
					material_thumb.OnSelected.Subscribe(OnSelected_MaterialThumb);

					material_thumb_list_.Add(material_thumb);
				}

				// The template is removed once cloned, so only the clones remain;
				// ui_.material_thumb_base must not be used after this.
				GameObject.DestroyObject(ui_.material_thumb_base.gameObject);
			}
		}

		/// <summary>
		/// Returns without changes when the cell is inactive or owner is null, leaving the previous
		/// contents; owner is needed to load the job sprites.
		/// </summary>
		public void Show(CpApplicationUIBase owner, CpExchangeItemDetailInfo info) {
			if (!gameObject.activeSelf || owner == null) {
				return;
			}
			ExchangeItemInfo = info;

			server_date_time_ = server_time_updater_.GetServerDateTime();

			// アイテム名を設定する
			ui_.item_name.text = ExchangeItemInfo.ItemName;

			ui_.new_badge.gameObject.SetActive(ExchangeItemInfo.IsNewFlag);

			// アイテム画像の設定
			ui_.item_icon.SetItemImage(ExchangeItemInfo.AssetCategory, ExchangeItemInfo.ThumbPath);
			ui_.item_icon.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP, OnSelected_ItemThumb);

			// 属性アイコン設定
			if (ExchangeItemInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
				// Recycled cells keep the previous item's element, so it is reset for anything
				// that is not equipment.
				ui_.item_icon.SetElement(ExchangeItemInfo.Element);
			} else {
				ui_.item_icon.ResetElement();
			}

			// 数の表示
			string up_text = ExchangeItemInfo.AssetNumber.ToString();
			if (ExchangeItemInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
				// Equipment shows its count with the multiplier unit icon; other categories get a
				// unit chosen by the asset category.
				ui_.item_icon.SetFreeText(up_text, CpItemIcon.TEXT_UNIT_ICON.MULTIPLE, false);
			} else {
				ui_.item_icon.SetFreeText(up_text, ExchangeItemInfo.AssetCategory, false);
			}
			// Reset before the cap check, because a recycled cell may still be grey from an
			// earlier item.
			ui_.item_limited_num.color = Color.white;
			if (ExchangeItemInfo.ExchangeableMaxNumber > 0) {
				// 交換上限がある(交換可能回数/交換上限数)
				ui_.item_limited_num.text = string.Format("{0}/{1}", ExchangeItemInfo.ExchangeableMaxNumber - ExchangeItemInfo.UserExchangeNumber, ExchangeItemInfo.ExchangeableMaxNumber);
				if (ExchangeItemInfo.UserExchangeNumber >= ExchangeItemInfo.ExchangeableMaxNumber) {
					ui_.item_limited_num.color = kTextGray;
				}
			} else {
				// 交換上限がない(無制限)
				ui_.item_limited_num.text = kExchangeableUnlimited;
			}
			// リセットの残り時間表示
			SetResetLeftTimeView(ExchangeItemInfo, server_date_time_);

			// コマンドアビリティ or パッシブアビリティの場合
			if (ExchangeItemInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || ExchangeItemInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {
				ui_.item_description.gameObject.SetActive(false);
				ui_.ability_equipped_job_area.gameObject.SetActive(true);

				List<int> equipped_job_ids = ExchangeItemInfo.AbilityInfo.EquippedJobIds;
				if (!ExchangeItemInfo.AbilityInfo.IsEquippedAllJob) {
					for (int i = 0, count = ui_.ability_equipped_job_icon_list.Count; i < count; i++) {
						Image job_icon = ui_.ability_equipped_job_icon_list[i];
						if (i < equipped_job_ids.Count) {
							job_icon.gameObject.SetActive(true);
							// The lambda captures this iteration's job_icon, so each sprite lands
							// on its own slot when the load completes; only the first sprite is
							// used. With two job ids, icons 1 and 2 are shown and 3 to 7 are
							// hidden.
							owner.LoadSprite(JobTablePeer.GetByPrimaryKey(equipped_job_ids[i]).ThumbSmallPath, (Sprite[] sprites) => {
								job_icon.sprite = sprites[0];
							});
						} else {
							job_icon.gameObject.SetActive(false);
						}
					}
					ui_.ability_equipped_all_job_icon.gameObject.SetActive(false);
				} else {
					foreach (Image job_icon in ui_.ability_equipped_job_icon_list) {
						job_icon.gameObject.SetActive(false);
					}
					// When every job can equip it, one all-jobs icon replaces the individual
					// icons.
					ui_.ability_equipped_all_job_icon.gameObject.SetActive(true);
				}
			} else {
				// 説明文の設定
				ui_.item_description.gameObject.SetActive(true);
				ui_.item_description.text = ExchangeItemInfo.ItemDescription;
				ui_.ability_equipped_job_area.gameObject.SetActive(false);
			}

			// 交換可能期限アイコン表示
			ui_.deadline_badge.gameObject.SetActive(ExchangeItemInfo.ExchangeableDeadline > System.DateTime.MinValue);

			// 交換素材アイコンの生成
			for (int i = 0; i < kMaterialThumbMaxNum; i++) {
				CpRewardExchangeMaterialThumb material_thumb = material_thumb_list_[i];
				// With two materials, thumbnails 0 and 1 are filled and thumbnail 2 is hidden.
				if (i < ExchangeItemInfo.ExchangeMaterialList.Count) {
					material_thumb.gameObject.SetActive(true);
					material_thumb.SetUp(ExchangeItemInfo.ExchangeMaterialList[i]);
				} else {
					material_thumb.gameObject.SetActive(false);
				}
			}

			// The overlay shows when any of the four checks returns true; evaluation stops at the
			// first true one. The deadline check uses the same server time as the countdown.
			if (ExchangeItemInfo.CheckExchangeableDeadline(server_date_time_) || ExchangeItemInfo.CheckExchangeableMaxNumber() || ExchangeItemInfo.CheckMaterialPossessionNumber(1) || ExchangeItemInfo.CheckMaxPossessionNumber()) {
				ui_.not_exchangeable.gameObject.SetActive(true);
			} else {
				ui_.not_exchangeable.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// A countdown is shown only when a reset interval is set and the item has a cap; otherwise
		/// the text is CpDefine.NotSettingString.
		/// </summary>
		private void SetResetLeftTimeView(CpExchangeItemDetailInfo exchange_item_info, System.DateTime server_date_time) {
			// カレントアイテムのリセットの残り時間表示
			string reset_left_time = string.Empty;
			if (exchange_item_info.ResetIntervalTimeSpan != System.TimeSpan.Zero && exchange_item_info.ExchangeableMaxNumber > 0) {
				TimeSpan difference = server_date_time - exchange_item_info.ResetReferenceDateTime;
				// The time left is the interval minus the time elapsed since the latest reset.
				// With a 24h interval and a server time 53h after the reference, 53 % 24 = 5, so
				// 19h are left.
				TimeSpan left_time = TimeSpan.FromTicks(exchange_item_info.ResetIntervalTimeSpan.Ticks - difference.Ticks % exchange_item_info.ResetIntervalTimeSpan.Ticks);
				reset_left_time = StringUtil.GetTimeLeftString(left_time, false); 
			} else {
				reset_left_time = CpDefine.NotSettingString;
			}
			ui_.reset_limited_num_time_left.text = reset_left_time;
		}

		/// <summary>
		/// The seven numbered job icon fields are gathered into ability_equipped_job_icon_list in
		/// Awake.
		/// </summary>
		private class Components : ITransformToClassBinder {
			public Text item_name;
			public Transform new_badge;
			public Text item_limited_num;
			public Text item_description;
			public Transform reset_limited_num_view;
			public Text reset_limited_num_time_left;
			public Transform deadline_badge;
			public Image not_exchangeable;
			public CpRewardExchangeMaterialThumb material_thumb_base;
			public CpItemIcon item_icon;
			public Transform item_icon_attachpoint;
			public Transform ability_equipped_job_area;
			public Image ability_equipped_job_icon_1;
			public Image ability_equipped_job_icon_2;
			public Image ability_equipped_job_icon_3;
			public Image ability_equipped_job_icon_4;
			public Image ability_equipped_job_icon_5;
			public Image ability_equipped_job_icon_6;
			public Image ability_equipped_job_icon_7;
			public Image ability_equipped_all_job_icon;
			public List<Image> ability_equipped_job_icon_list = new List<Image>();
		}

		#region Events
		/// <summary>
		/// Hides the new badge only on screen; the next Show turns it back on if IsNewFlag is still
		/// true.
		/// </summary>
		private void OnSelected_CellButton(Unit unit) {
			OnSelectedCell.OnNext(ExchangeItemInfo);

			ui_.new_badge.gameObject.SetActive(false);
		}

		/// <summary>
		/// The icon's callback data is ignored; the stored item info is emitted instead.
		/// </summary>
		private void OnSelected_ItemThumb(System.Object data) {
			OnSelectedItemThumb.OnNext(ExchangeItemInfo);
		}

		private void OnSelected_MaterialThumb(CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info) {
			OnSelectedMaterialThumb.OnNext(exchange_material_info);
		}
		#endregion
	}
}
