/*
 * Shows one equipment item: its icon with element, name, level and max level, limit break rank (or
 * the max string), and the total power. It raises OnSelectedEquipmentDetail on a long-press or a
 * detail button click while the held info is valid. Awake sets an empty info, creates the subject,
 * binds the fields, duplicates the icon and calls Reset, so the panel starts blank. Setup stores
 * the info (null becomes an empty one), resets the panel, fills the item fields only when the info
 * is valid, and always writes the total power. The four-argument Setup shows the after state, then
 * marks changes in level and total power.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

namespace SELLEVIK.Chopin
{
	// 装備情報パネル
	public class StatusViewEquipment : StatusViewPanel
	{
		// 装備ステータス情報。
		private CpEquipmentStatusInfo	equip_status_info_ = null;

		// プリント操作クラス
		private readonly Components	ui_ = new Components();	// ui操作クラス

		// 選択した武器の詳細情報を通知するオブジェクト.
		public Subject<CpEquipmentStatusInfo>	OnSelectedEquipmentDetail { get; private set; }

		//
		//! 初期化します。
		//!
		void Awake() {
			// 変数初期化
			this.equip_status_info_ = new CpEquipmentStatusInfo();

			// 通知イベント初期化
			this.OnSelectedEquipmentDetail = new Subject<CpEquipmentStatusInfo>().AddTo( gameObject );

			// ui要素をバインドする
			ui_.Bind( transform );
			// The icon must exist before the Reset call at the end of Awake, because Reset
			// dereferences item_icon.
			ui_.item_icon = CpItemIcon.Duplicate( ui_.item_icon_area_var );

			// 装備アイコンが長押しされたら
			ui_.item_icon.SetButtonAction(
				CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS,
				_ => {
					// 選択済みならば、
					if( this.equip_status_info_.IsValid() ) {
						// 通知する.
						this.OnSelectedEquipmentDetail.OnNext( this.equip_status_info_ );
					}
				});

			// 詳細ボタンが押下された.
			ui_.eq_detail_btn_var.OnClickAsObservable( )
				.Where( _ => this.equip_status_info_.IsValid( ) ).Subscribe( _ => {
				// 通知する.
				this.OnSelectedEquipmentDetail.OnNext( this.equip_status_info_ );
			});

			// 一旦リセット
			this.Reset( );
		}

		//
		//! セットアップ
		//! @param	status			ステータス情報
		//! @param equipment_status	装備情報装備
		public void Setup( CharacterStatusDouble status, CpEquipmentStatusInfo equipment_status ) {
			// The stored value is the one both notification handlers send, so a null argument ends
			// detail notifications until a valid item is set.
			this.equip_status_info_ = equipment_status ?? new CpEquipmentStatusInfo( );

			// 一旦リセット
			this.Reset( );

			// 武器
			if( this.equip_status_info_.IsValid( ) ) {
				// 装備アイコン
				ui_.item_icon.gameObject.SetActive( true );
				// The element is applied to the icon only in this branch.
				ui_.item_icon.SetItemImage( this.equip_status_info_.AssetCategory, this.equip_status_info_.EquipmentData.ThumbPath );
				ui_.item_icon.SetElement( this.equip_status_info_.Element );

				// 装備名
				ui_.equipment_name_var.text = this.equip_status_info_.EquipmentData.Name;

				// 装備 Lv
				ui_.equipment_lv_var.text = ( this.equip_status_info_.Level.Value ).ToString( );
				ui_.max_level_number.text = this.equip_status_info_.MaxLevel.ToString();

				// 装備 限界突破 
				ui_.txt_limit_var.text = ( this.equip_status_info_.IsLimitBrakeRankMax ? CpDefine.MaxString : this.equip_status_info_.LimitBreakRank.Value.ToString( ) );

				// 詳細ボタンを有効化
				ui_.eq_detail_btn_var.interactable = true;
			}

			// 総合力:武器 + 防具
			ui_.total_power.text = status.ToInt().TotalPower.ToString();
		}
		/// <summary>
		/// equipment_status is read only for its level, and only when after_equipment_status is
		/// valid. after_equipment_status is dereferenced directly below, so both must be non-null
		/// here even though the inner Setup accepts null.
		/// </summary>
		public void Setup( CharacterStatusDouble status, CpEquipmentStatusInfo equipment_status, CharacterStatusDouble after_status, CpEquipmentStatusInfo after_equipment_status ) {
			// The panel displays the after state; the before arguments are used only for the
			// comparison.
			Setup( after_status, after_equipment_status );

			// 上昇、下降エフェクトを出す
			if( after_equipment_status.IsValid() ) {
				// Old and new Level values are compared only when the new item is valid; otherwise
				// the level markers stay hidden from Reset.
				this.SetValueUpDown( ui_.equipment_lv_var, equipment_status.Level.Value, after_equipment_status.Level.Value, ui_.equipment_level_up_var, ui_.equipment_level_down_var );
			}
			// Total power compares the int-converted totals of both statuses, whether or not
			// either equipment is valid.
			this.SetValueUpDown( ui_.total_power, status.ToInt().TotalPower, after_status.ToInt().TotalPower, ui_.total_val_up_var, ui_.total_val_down_var );
		}

		//
		//! リセット
		//! 
		public void Reset() {
			ui_.item_icon.gameObject.SetActive( false );
			ui_.equipment_name_var.NotSettingString();
			ui_.equipment_lv_var.NotSettingString();
			// The level text color goes back to Default on every Reset.
			ui_.equipment_lv_var.SetColor( EnumDefine.TEXT_COLOR_TYPE.Default );	// 文字色を戻す
			ui_.max_level_number.NotSettingString();
			ui_.txt_limit_var.NotSettingString();

			// 詳細ボタンを無効化
			ui_.eq_detail_btn_var.interactable = false;

			// 上昇、下降エフェクトを無効化
			ui_.equipment_level_down_var.gameObject.SetActive( false );
			// All four change markers are hidden here, so a plain Setup shows none and only the
			// four-argument overload can show them again.
			ui_.equipment_level_up_var.gameObject.SetActive( false );
			ui_.total_val_down_var.gameObject.SetActive( false );
			ui_.total_val_up_var.gameObject.SetActive( false );
		}

		// プリント要素かたまり
		class Components: ITransformToClassBinder
		{
			public CpItemIcon	item_icon;					// カスタムアイテムアイコン
			public Transform	item_icon_area_var;			// アイテムエリア

			public Text			equipment_name_var;			// 装備品名
			public Text			equipment_lv_var;			// 装備品Lv
			public Transform	equipment_level_down_var;	// Lv下降
			public Transform	equipment_level_up_var;		// Lv上昇
			public Text			max_level_number;			// 最大Lv

			public Image		star_var;					// 星
			public Text			txt_limit_var;				// 限界突破数

			public Text			total_power;				// ガバーストータルパワー
			public Transform	total_val_down_var;			// 総合力下降
			public Transform	total_val_up_var;			// 総合力上昇

			public Button		eq_detail_btn_var;			// 装備性能ボタン
		}
	}
}
