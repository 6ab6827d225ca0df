/*
 * Shows one exchange material as an icon with its required count and the player's owned count, and
 * reports taps on the icon through OnSelected. Awake binds the views and creates the icon, so
 * SetUp must come after it. SetUp can be called again to refill the same thumbnail, and
 * UpdateRequiredNumber rewrites only the required count text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin{
	/// <summary>
	/// RewardExchangeの素材アイテムアイコン
	/// </summary>
	public class CpRewardExchangeMaterialThumb : SELLEVIK.Chopin.Graphic.ICpUIBase {
		private readonly Components ui_ = new Components();

		public UniRx.Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo> OnSelected { get; private set; }

		/// <summary>
		/// Chooses how the owned count is written in SetUp.
		/// </summary>
		private CpRewardExchangeMaterialThumb.ViewType view_type_;
		private CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info_;
		/// <summary>
		/// Owned count in the selection view, for example 12 becomes "(12)".
		/// </summary>
		private readonly string kPossessionNumberFormat = "({0})";
		private readonly Color kTextGray = new Color(0.43f, 0.43f, 0.43f); 

		private void Awake() {
			transform.Bind(ui_);

			ui_.material_item_icon = CpItemIcon.Duplicate(ui_.material_item_icon_attachpoint);

			OnSelected = new UniRx.Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo>();
		}

		void OnDestroy() {
			// Completing the subject on destruction ends every subscription to it.
			OnSelected.OnCompleted();
		}

		/// <summary>
		/// 交換素材アイテムアイコンの設定する
		/// </summary>
		public void SetUp(CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info, CpRewardExchangeMaterialThumb.ViewType view_type = CpRewardExchangeMaterialThumb.ViewType.SelectExchangeItem) {
			exchange_material_info_ = exchange_material_info;
			view_type_ = view_type;

			ui_.material_item_icon.SetItemImage(exchange_material_info.AssetCategory, exchange_material_info.ThumbPath);
			// The handler reads the field rather than the parameter, so it emits whatever info the
			// latest SetUp stored.
			ui_.material_item_icon.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP, (System.Object data) => {
				OnSelected.OnNext(exchange_material_info_);
			}, null);
			if (exchange_material_info.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
				ui_.material_item_icon.SetElement(exchange_material_info.Element);
			} else {
				ui_.material_item_icon.ResetElement();
			}

			// 交換に必要な数
			ui_.material_thumb_required_num.text = exchange_material_info.RequiredNumber.ToString();

			// Reset first because a reused thumbnail may still be grey.
			ui_.material_thumb_possession_num.color = Color.white;
			if (view_type_ == ViewType.SelectExchangeItem) {
				// 所有数
				ui_.material_thumb_possession_num.text = string.Format(this.kPossessionNumberFormat, exchange_material_info.UserPossessionNumber);
				// For example, 5 required and 3 owned shows "(3)" in grey.
				if (exchange_material_info.UserPossessionNumber < exchange_material_info.RequiredNumber) {
					ui_.material_thumb_possession_num.color = kTextGray;
				}
			} else if (view_type_ == ViewType.ConfirmExchangeItem) {
				// 所有数
				ui_.material_thumb_possession_num.text = exchange_material_info.UserPossessionNumber.ToString();
			}
		}

		/// <summary>
		/// Only the text changes; the stored info and the grey check from SetUp are left as they
		/// were.
		/// </summary>
		public void UpdateRequiredNumber(long number) {
			ui_.material_thumb_required_num.text = number.ToString();
		}

		private class Components : ITransformToClassBinder {
			public CpItemIcon material_item_icon;
			public Transform material_item_icon_attachpoint;
			public Text material_thumb_required_num;
			public Text material_thumb_possession_num;
		}

		public enum ViewType {
			SelectExchangeItem = 0,
			ConfirmExchangeItem = 1,
		}
	}
}
