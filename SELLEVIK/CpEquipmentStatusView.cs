/*
 * Fills an equipment status panel with one item's icon, name, level, total power, nine stats, six
 * resistances, limit-break stars and ability list. When a comparison item is given, it also
 * colours each value and shows an up or down marker according to how the value changed. Two Setup
 * overloads do this work: one reads straight from CpEquipmentStatusInfo objects, and the other
 * delegates to CreateIcon, the Main, Status, Attribute and Ability panel methods and the
 * GetAfter/GetBefore accessors, which choose between CharacterStatus and equipment data on
 * is_able_status_. Both overloads create the icon lazily, call base.Setup, rebind the arrow and
 * detail buttons, and attach ability long-tap handlers only on the first call, which inited
 * guards. Taps leave the view through three events, and the equipment event carries return_equip_,
 * which SetReturnedEquip may replace after Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace SELLEVIK
{
	namespace Chopin
	{
		/// <summary>
		/// 装備品ステータス表示コンポーネント
		/// </summary>
		/// <remarks>
		/// 装備品のステータスと比較対象との差分を、増減に応じた文字色と併せて表示する
		/// </remarks>
		public class CpEquipmentStatusView : CpFlickSelector
		{
			#region 変数定義
			/// <summary>
			/// 表示する値がある時の文字色
			/// </summary>
			[SerializeField]
			[Header("■■■■■■ ここからCpBlacksmithStatusView ■■■■■■")]
			[Tooltip("表示する値がある時の文字色")]
			Color active_text_color_;

			/// <summary>
			/// 表示する値が無い場合の文字色
			/// </summary>
			[SerializeField]
			[Tooltip("表示する値が無い場合の文字色")]
			Color inactive_text_color_;

			/// <summary>
			/// 数値上昇色
			/// </summary>
			[Tooltip("数値上昇色")]
			[SerializeField]
			Color up_text_color;

			/// <summary>
			/// 数値低下色
			/// </summary>
			[Tooltip("数値低下色")]
			[SerializeField]
			Color down_text_color;

			/// <summary>
			/// Backボタン
			/// </summary>
			[SerializeField]
			[Tooltip("Backボタン")]
			Button arrow_l_var = null;

			/// <summary>
			/// Nextボタン
			/// </summary>
			[Tooltip("Nextボタン")]
			[SerializeField]
			Button arrow_r_var = null;

			/// <summary>
			/// 装備品IconBASE
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			CpItemIcon item_icon_base_;

			/// <summary>
			/// 装備品Iconエリア
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject item_icon_area_var;

			/// <summary>
			/// 装備総合戦力Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text equipment_total_pow_var;

			/// <summary>
			/// 装備LvText
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			Text equipment_lv_var;

			/// <summary>
			/// 装備名称Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text equipment_name_var;

			/// <summary>
			/// 装備HPText
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text equipment_hp_var;

			/// <summary>
			/// 装備Agi
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text equipment_agi_var;

			/// <summary>
			/// 装備Hit
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			Text equipment_hit_var;

			/// <summary>
			/// 装備Str
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text equipment_str_var;

			/// <summary>
			/// 装備Vit
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			Text equipment_vit_var;

			/// <summary>
			/// 装備Dodge
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text equipment_dodge_var;

			/// <summary>
			/// 装備Int
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text equipment_int_var;

			/// <summary>
			/// 装備Mnd
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			Text equipment_mnd_var;

			/// <summary>
			/// 装備Cri
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			Text equipment_cri_var;

			/// <summary>
			/// 属性・炎Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text attr_fire_var;

			/// <summary>
			/// 属性・風Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text attr_wind_var;

			/// <summary>
			/// 属性・雷Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text attr_thunder_var;

			/// <summary>
			/// 属性・氷Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text attr_ice_var;

			/// <summary>
			/// 属性・光Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text attr_light_var;

			/// <summary>
			/// 属性・闇Text
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Text attr_dark_var;

			/// <summary>
			/// 装備詳細ボタン
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			Button eq_detail_btn_var;

			/// <summary>
			/// 星1アイコン
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Image star1_var;

			/// <summary>
			/// 星2アイコン
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			Image star2_var;

			/// <summary>
			/// 現在特性
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			CpAbilityParts[] current_ability;

			/// <summary>
			/// 変更前特性
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			CpAbilityParts[] before_ability;

			/// <summary>
			/// 変更後特性
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			CpAbilityParts[] after_ability;

			/// <summary>
			/// Lv増加表示オブジェクト
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject equipment_level_up_var = null;
			/// <summary>
			/// Lv減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject equipmentlevel_down_var = null;
			/// <summary>
			/// TOTAL 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject total_val_down_var = null;
			/// <summary>
			/// TOTAL 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject total_val_up_var = null;
			/// <summary>
			/// HP 減少表示オブジェクト
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject hp_down_var = null;
			/// <summary>
			/// HP 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject hp_up_var = null;
			/// <summary>
			/// AGI 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject agi_down_var = null;
			/// <summary>
			/// AGI 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject agi_up_var = null;
			/// <summary>
			/// HIT 減少表示オブジェクト
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject hit_down_var = null;
			/// <summary>
			/// HIT 増加表示オブジェクト
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject hit_up_var = null;
			/// <summary>
			/// STR 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject str_down_var = null;
			/// <summary>
			/// STR 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject str_up_var = null;
			/// <summary>
			/// VIT 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject vit_down_var = null;
			/// <summary>
			/// VIT 増加表示オブジェクト
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject vit_up_var = null;
			/// <summary>
			/// DODGE 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject dodge_down_var = null;
			/// <summary>
			/// DODGE 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject dodge_up_var = null;
			/// <summary>
			/// INT 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject int_down_var = null;
			/// <summary>
			/// INT 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject int_up_var = null;
			/// <summary>
			/// MND 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject mnd_down_var = null;
			/// <summary>
			/// MND 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject mnd_up_var = null;
			/// <summary>
			/// CRI 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject cri_down_var = null;
			/// <summary>
			/// CRI 増加表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject cri_up_var = null;
			/// <summary>
			/// 火
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_fire_down_var = null;
			/// <summary>
			/// 火
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_fire_up_var = null;
			/// <summary>
			/// 風
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_wind_down_var = null;
			/// <summary>
			/// 風
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_wind_up_var = null;
			/// <summary>
			/// 雷
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_thunder_down_var = null;
			/// <summary>
			/// 雷 増加表示オブジェクト
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject attr_thunder_up_var = null;
			/// <summary>
			/// 氷 減少表示オブジェクト
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_ice_down_var = null;
			/// <summary>
			/// 氷 増加表示オブジェクト
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject attr_ice_up_var = null;
			/// <summary>
			/// 光
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject attr_light_down_var = null;
			/// <summary>
			/// 光
			/// </summary>
			[SerializeField]
			[Tooltip("TIPS_STRING")]
			GameObject attr_light_up_var = null;
			/// <summary>
			/// 闇
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_dark_down_var = null;
			/// <summary>
			/// 闇
			/// </summary>
			[Tooltip("TIPS_STRING")]
			[SerializeField]
			GameObject attr_dark_up_var = null;

			/// <summary>
			/// 特性 現在 親
			/// </summary>
			[SerializeField]
			GameObject current_ability_container;

			/// <summary>
			/// 特性 変更 親
			/// </summary>
			[SerializeField]
			GameObject change_ability_container;

			/// <summary>
			/// 装備品のアイコン画像未登録時の dummy 用 sprite
			/// </summary>
			[SerializeField]
			Sprite null_sprite_;

			/// <summary>
			/// 操作される装備情報
			/// </summary>
			CpEquipmentStatusInfo equip_;

			/// <summary>
			/// 比較対象の装備情報
			/// </summary>
			CpEquipmentStatusInfo before_equip_;

			/// <summary>
			/// 帰還装備情報
			/// </summary>
			CpEquipmentStatusInfo return_equip_;

			/// <summary>
			/// 装備画像コンポーネント
			/// </summary>
			CpItemIcon item_icon_;

			/// <summary>
			/// 長押し制御
			/// </summary>
			CpApplicationUIBase.LongTapHandler long_tap_;

			/// <summary>
			/// 初期化フラグ
			/// </summary>
			bool inited = false;

			/// <summary>
			/// 比較可能なステータスか
			/// </summary>
			protected bool is_able_status_;

			/// <summary>
			/// 変更前のステータスデータ
			/// </summary>
			protected CharacterStatus before_;

			/// <summary>
			/// 変更後のステータスデータ
			/// </summary>
			protected CharacterStatus after_;
			#endregion

			#region 追加イベント
			/// <summary>
			/// アビリティ詳細表示イベント
			/// </summary>
			public event Action<int> OnLongTapAbilityEvent;

			/// <summary>
			/// 装備品詳細表示イベント
			/// </summary>
			public event Action<CpEquipmentStatusInfo> OnLongTapEquipIconEvent;

			/// <summary>
			/// フリックでパネルを切り替える時に、ログ・スキル詳細表示を破棄するイベント
			/// </summary>
			public event Action OnChangePanelEvent;
			#endregion

			#region メソッド
			/// <summary>
			/// Start is empty, so nothing is drawn until a Setup overload runs. Until then
			/// item_icon_ stays null, and so do the stored equipment and status references.
			/// </summary>
			void Start()
			{
			}

			/// <summary>
			/// 各種パラメータ設定
			/// </summary>
			/// <param name="equip">装備品情報</param>
			/// <param name="before_equip">比較用装備品情報</param>
			public void Setup(CpEquipmentStatusInfo equip, CpEquipmentStatusInfo before_equip = null)
			{
				// Both fields are read by every later step and by the click handlers, so they are
				// stored before anything is drawn. return_equip_ starts as the same object and is
				// what the detail events hand out. A later SetReturnedEquip can change it, but
				// only if it is called after Setup, because this line overwrites it.
				equip_ = equip;
				before_equip_ = before_equip;
				return_equip_ = equip;	//帰還装備待避

				// CreateIcon runs first because both branches below dereference item_icon_. On the
				// first call it instantiates the icon, and on later calls it keeps the existing
				// one.
				CreateIcon();
				//サブパネルの表示をすべて無効化
				equipment_level_up_var.SetActive(false);
				equipmentlevel_down_var.SetActive(false);
				total_val_down_var.SetActive(false);
				total_val_up_var.SetActive(false);
				hp_down_var.SetActive(false);
				hp_up_var.SetActive(false);
				agi_down_var.SetActive(false);
				agi_up_var.SetActive(false);
				hit_down_var.SetActive(false);
				hit_up_var.SetActive(false);
				str_down_var.SetActive(false);
				str_up_var.SetActive(false);
				vit_down_var.SetActive(false);
				vit_up_var.SetActive(false);
				dodge_down_var.SetActive(false);
				dodge_up_var.SetActive(false);
				int_down_var.SetActive(false);
				int_up_var.SetActive(false);
				mnd_down_var.SetActive(false);
				mnd_up_var.SetActive(false);
				cri_down_var.SetActive(false);
				cri_up_var.SetActive(false);
				attr_fire_down_var.SetActive(false);
				attr_fire_up_var.SetActive(false);
				attr_wind_down_var.SetActive(false);
				attr_wind_up_var.SetActive(false);
				attr_thunder_down_var.SetActive(false);
				attr_thunder_up_var.SetActive(false);
				attr_ice_down_var.SetActive(false);
				attr_ice_up_var.SetActive(false);
				attr_light_down_var.SetActive(false);
				attr_light_up_var.SetActive(false);
				attr_dark_down_var.SetActive(false);
				attr_dark_up_var.SetActive(false);


				// With no equipment, every value becomes a dash in the inactive colour. The stars
				// and all three ability part sets are hidden, and the plain ability container is
				// shown instead of the comparison one.
				if (equip_ == null)
				{
					item_icon_.gameObject.SetActive(false);
					equipment_total_pow_var.text = "-";
					equipment_lv_var.text = "-";
					equipment_name_var.text = "-";
					equipment_hp_var.text = "-";
					equipment_agi_var.text = "-";
					equipment_hit_var.text = "-";
					equipment_str_var.text = "-";
					equipment_vit_var.text = "-";
					equipment_dodge_var.text = "-";
					equipment_int_var.text = "-";
					equipment_mnd_var.text = "-";
					equipment_cri_var.text = "-";
					attr_fire_var.text = "-";
					attr_wind_var.text = "-";
					attr_thunder_var.text = "-";
					attr_ice_var.text = "-";
					attr_light_var.text = "-";
					attr_dark_var.text = "-";
					equipment_total_pow_var.color = inactive_text_color_;
					equipment_lv_var.color = inactive_text_color_;
					equipment_name_var.color = inactive_text_color_;
					equipment_hp_var.color = inactive_text_color_;
					equipment_agi_var.color = inactive_text_color_;
					equipment_hit_var.color = inactive_text_color_;
					equipment_str_var.color = inactive_text_color_;
					equipment_vit_var.color = inactive_text_color_;
					equipment_dodge_var.color = inactive_text_color_;
					equipment_int_var.color = inactive_text_color_;
					equipment_mnd_var.color = inactive_text_color_;
					equipment_cri_var.color = inactive_text_color_;
					attr_fire_var.color = inactive_text_color_;
					attr_wind_var.color = inactive_text_color_;
					attr_thunder_var.color = inactive_text_color_;
					attr_ice_var.color = inactive_text_color_;
					attr_light_var.color = inactive_text_color_;
					attr_dark_var.color = inactive_text_color_;
					star1_var.gameObject.SetActive(false);
					star2_var.gameObject.SetActive(false);
					foreach(var cp in current_ability){ cp.gameObject.SetActive(false); }
					foreach(var cp in before_ability){ cp.gameObject.SetActive(false); }
					foreach(var cp in after_ability){ cp.gameObject.SetActive(false); }

					current_ability_container.SetActive(true);
					change_ability_container.SetActive(false);
				}
				else
				{
					// The icon is reactivated here because an earlier call with null equipment may
					// have hidden it, and the same instance is reused across calls.
					item_icon_.gameObject.SetActive(true);
					item_icon_.SetAttribute(equip_.Attribute);
					// 装備品画像リソース設定
					String str_image = string.Empty;
					// An EquipmentId of zero or less gets no image path and keeps the name as a
					// dash. EquipmentData is read only when the id is positive.
					if (equip_.EquipmentId > 0)
					{
						str_image = ImagePath.GetEquipmentImagePathS(equip_.EquipmentId);
					}

					String name = "-";
					if (equip_.EquipmentId > 0)
					{
						name = equip_.EquipmentData.Name;
					}
					// LoadSprite hands back a sprite array through this callback. The first sprite
					// is used. A null or empty array falls back to null_sprite_ instead of leaving
					// the icon without a new image.
					LoadSprite(str_image, (sps) =>
					{
						if (sps != null && sps.Length > 0)
						{
							item_icon_.SetItemImage(sps[0]);
						} else
						{
							item_icon_.SetItemImage(this.null_sprite_);
						}

					});
					// Values are written straight from equip_. Level and LimitBreakRank are read
					// through .Value, and the other numbers are printed as they are.
					equipment_total_pow_var.text = equip_.Total.ToString();
					equipment_lv_var.text = equip_.Level.ToString();
					equipment_name_var.text = name;
					equipment_hp_var.text = equip_.Hp.ToString();
					equipment_agi_var.text = equip_.Agi.ToString();
					equipment_hit_var.text = equip_.Hit.ToString();
					equipment_str_var.text = equip_.Str.ToString();
					equipment_vit_var.text = equip_.Vit.ToString();
					equipment_dodge_var.text = equip_.Dodge.ToString();
					equipment_int_var.text = equip_.Int.ToString();
					equipment_mnd_var.text = equip_.Mnd.ToString();
					equipment_cri_var.text = equip_.Cri.ToString();
					attr_fire_var.text = equip_.ResistFire.ToString();
					attr_wind_var.text = equip_.ResistWind.ToString();
					attr_thunder_var.text = equip_.ResistThunder.ToString();
					attr_ice_var.text = equip_.ResistIce.ToString();
					attr_light_var.text = equip_.ResistLight.ToString();
					attr_dark_var.text = equip_.ResistDark.ToString();
					//START 限界突破回数に応じて星を表示する
					star1_var.gameObject.SetActive((equip_.LimitBreakRank.Value > 0));
					// The limit-break rank picks the stars. Rank 0 shows none, rank 1 shows only
					// the first, and rank 2 or higher shows both, because the second star needs a
					// value above 1.
					star2_var.gameObject.SetActive((equip_.LimitBreakRank.Value > 1));
					//END 限界突破回数に応じて星を表示する

					// 装備ステータスの比較データ設定
					if (before_equip_ != null)
					{
						//ステータスが増減する場合は色を変える

						SetTextColor(equipment_lv_var, before_equip_.Level.Value, equip_.Level.Value, equipment_level_up_var, equipmentlevel_down_var);

						// 総合戦力
						SetTextColor(equipment_total_pow_var, before_equip_.Total, equip_.Total, total_val_up_var, total_val_down_var);
						//HP
						SetTextColor(equipment_hp_var, before_equip_.Hp, equip_.Hp, hp_up_var, hp_down_var);
						//AGI
						SetTextColor(equipment_agi_var, before_equip_.Agi, equip_.Agi, agi_up_var, agi_down_var);
						//HIT
						SetTextColor(equipment_hit_var, before_equip_.Hit, equip_.Hit, hit_up_var, hit_down_var);
						//STR
						SetTextColor(equipment_str_var, before_equip_.Str, equip_.Str, str_up_var, str_down_var);
						//VIT
						SetTextColor(equipment_vit_var, before_equip_.Vit, equip_.Vit, vit_up_var, vit_down_var);
						//DODGE
						SetTextColor(equipment_dodge_var, before_equip_.Dodge, equip_.Dodge, dodge_up_var, dodge_down_var);
						//INT
						SetTextColor(equipment_int_var, before_equip_.Int, equip_.Int, int_up_var, int_down_var);
						//MND
						SetTextColor(equipment_mnd_var, before_equip_.Mnd, equip_.Mnd, mnd_up_var, mnd_down_var);
						//CRI
						SetTextColor(equipment_cri_var, before_equip_.Cri, equip_.Cri, cri_up_var, cri_down_var);
						//属性 炎
						SetTextColor(attr_fire_var, before_equip_.ResistFire, equip_.ResistFire, attr_fire_up_var, attr_fire_down_var);
						//属性 風
						SetTextColor(attr_wind_var, before_equip_.ResistWind, equip_.ResistWind, attr_wind_up_var, attr_wind_down_var);
						//属性 雷
						SetTextColor(attr_thunder_var, before_equip_.ResistThunder, equip_.ResistThunder, attr_thunder_up_var, attr_thunder_down_var);
						//属性 氷
						SetTextColor(attr_ice_var, before_equip_.ResistIce, equip_.ResistIce, attr_ice_up_var, attr_ice_down_var);
						//属性 光
						SetTextColor(attr_light_var, before_equip_.ResistLight, equip_.ResistLight, attr_light_up_var, attr_light_down_var);
						//属性 闇
						SetTextColor(attr_dark_var, before_equip_.ResistDark, equip_.ResistDark, attr_dark_up_var, attr_dark_down_var);
					}
					else
					{
						//比較対象がない場合は文字色を変える
						equipment_total_pow_var.color = active_text_color_;
						// With no comparison item, every field takes the active colour. The
						// markers stay hidden from the reset at the top, since SetTextColor is not
						// called in this branch.
						equipment_lv_var.color = active_text_color_;
						equipment_name_var.color = active_text_color_;
						equipment_hp_var.color = active_text_color_;
						equipment_agi_var.color = active_text_color_;
						equipment_hit_var.color = active_text_color_;
						equipment_str_var.color = active_text_color_;
						equipment_vit_var.color = active_text_color_;
						equipment_dodge_var.color = active_text_color_;
						equipment_int_var.color = active_text_color_;
						equipment_mnd_var.color = active_text_color_;
						equipment_cri_var.color = active_text_color_;
						attr_fire_var.color = active_text_color_;
						attr_wind_var.color = active_text_color_;
						attr_thunder_var.color = active_text_color_;
						attr_ice_var.color = active_text_color_;
						attr_light_var.color = active_text_color_;
						attr_dark_var.color = active_text_color_;
					}

					// 特性入れ替えUI対応
					int index = 0;

					// 装備ステータスの比較データ設定
					if (before_equip_ == null)
					{
						// 通常UI
						current_ability_container.SetActive(true);
						// Only one of the two ability containers is visible at a time. Here the
						// single current list shows, and the before/after list is hidden.
						change_ability_container.SetActive(false);

						index = 0;
						// 特性部a
						foreach (var ability_parts in current_ability)
						{
							ability_parts.gameObject.SetActive(false);
						}
						// Ids fill parts from the first slot onward. The loop ends at the first id
						// that is zero or negative, or when the parts run out. With ids [12, 34,
						// 0, 56] and three parts, two parts fill, the third stays hidden and 56 is
						// never shown.
						foreach (int ability_status_id in equip_.AbilityStatusIdList)
						{
							if (index >= current_ability.Length || ability_status_id <= 0)
							{
								break;
							}

							var current_parts = current_ability[index];
							current_parts.gameObject.SetActive(true);

							// The status id is looked up first. Its AbilityId then selects the
							// ability record, and both records are handed to the part to draw.
							var st_info = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(ability_status_id);
							var a_info = CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(st_info.AbilityId);

							current_parts.Setup(a_info, st_info);

							index++;
						}

					}
					else if (before_equip_ != null)
					{
						// 差分UI
						current_ability_container.SetActive(false);
						// With a comparison item, the before/after layout shows instead.
						// after_ability lists equip_'s abilities and before_ability lists
						// before_equip_'s, each under the same stop-at-first-nonpositive-id rule
						// as the single list.
						change_ability_container.SetActive(true);

						index = 0;
						// 特性部a
						foreach (var ability_parts in after_ability)
						{
							ability_parts.gameObject.SetActive(false);
						}
						foreach (int ability_status_id in equip_.AbilityStatusIdList)
						{
							if (index >= after_ability.Length || ability_status_id <= 0)
							{
								break;
							}

							var current_parts = after_ability[index];
							current_parts.gameObject.SetActive(true);

							var st_info = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(ability_status_id);
							var a_info = CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(st_info.AbilityId);

							current_parts.Setup(a_info, st_info);

							index++;
						}

						// index is reset so before_ability fills from its own first slot rather
						// than continuing from where after_ability stopped.
						index = 0;
						// 特性部b
						foreach (var ability_parts in before_ability)
						{
							ability_parts.gameObject.SetActive(false);
						}
						foreach (int ability_status_id in before_equip_.AbilityStatusIdList)
						{
							if (index >= before_ability.Length || ability_status_id <= 0)
							{
								break;
							}

							var current_parts = before_ability[index];
							current_parts.gameObject.SetActive(true);

							var st_info = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(ability_status_id);
							var a_info = CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(st_info.AbilityId);

							current_parts.Setup(a_info, st_info);

							index++;
						}
					}

				}

				// base.Setup is called only after all panel content is filled. The arrow buttons
				// are rebound right after it returns.
				base.Setup();

				//フリックでの左右切り替え
				//上位コンポーネントで呼ばれているmethodのリスナー登録を解除を一旦呼ぶ
				arrow_l_var.onClick.RemoveAllListeners();
				// Clearing before adding also stops repeated Setup calls from stacking listeners.
				// Stacked listeners would run OnClickPrev or OnClickNext more than once per click
				// and move the index by more than one.
				arrow_r_var.onClick.RemoveAllListeners();
				//フリック無効の場合は左右ボタンをタップした時の処理
				arrow_l_var.onClick.AddListener(OnClickPrev);
				arrow_r_var.onClick.AddListener(OnClickNext);

				// Handlers go onto every ability part only on the first Setup. AddComponent adds a
				// new component on each call, so without this flag each repeated Setup would put
				// another handler on the same part. The handlers added here stay in place for the
				// life of the view.
				if (!inited)
				{
					foreach (var cp in current_ability)
					{
						//特性の情報ログ
						var long_tap = cp.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						// The handler calls OnLongTapAbility, which reads the CpAbilityParts back
						// off the GameObject it receives to find the id to send.
						long_tap.SetUp(OnLongTapAbility, 0.5f, false);
					}
					foreach (var cp in before_ability)
					{
						//特性の情報ログ
						var long_tap = cp.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap.SetUp(OnLongTapAbility, 0.5f, false);
					}
					foreach (var cp in after_ability)
					{
						//特性の情報ログ
						var long_tap = cp.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap.SetUp(OnLongTapAbility, 0.5f, false);
					}
				}
				// The flag is set after the loops, and the other Setup overload checks the same
				// flag. Whichever overload runs first attaches the handlers, and neither attaches
				// them again.
				inited = true;

				//装備詳細ボタンに挙動設定
				eq_detail_btn_var.onClick.RemoveAllListeners();
				// The detail button is rebound on every call, but it is made interactable only
				// when equipment is present.
				eq_detail_btn_var.onClick.AddListener(OnClickDetailBtn);

				//まだ装備してない場合は押せないようにする
				if (equip_ == null)
				{
					eq_detail_btn_var.interactable = false;
				}
				else
				{
					eq_detail_btn_var.interactable = true;
				}
			}

			/// <summary>
			/// 装備詳細表示ボタンクリックイベント
			/// </summary>
			void OnClickDetailBtn()
			{
				// Nothing happens without a subscriber. The event carries return_equip_ rather
				// than equip_, so a caller that supplied another item through SetReturnedEquip
				// receives that item. The positive-id check on equip_ stops an item without a real
				// id from opening details.
				if (OnLongTapEquipIconEvent != null)
				{
					if (return_equip_ != null && equip_.EquipmentId > 0)
					{
						OnLongTapEquipIconEvent(return_equip_);
					}
				}
			}

			/// <summary>
			/// アイコン長押しでアイテム詳細表示
			/// </summary>
			/// <param name="target">長押ししているオブジェクト</param>
			void OnClickLongTap(GameObject target)
			{
				// A long tap on the icon follows the same rule as the detail button. It raises the
				// equipment event with return_equip_, and only when a subscriber exists and equip_
				// has a positive id.
				if (OnLongTapEquipIconEvent != null)
				{
					//指定の装備画像がない場合のlongtapを反応させないために判定を設ける 
					if (return_equip_ != null && equip_.EquipmentId > 0)
					{
						OnLongTapEquipIconEvent(return_equip_);
					}
				}
			}

			/// <summary>
			/// 特性アイコン長押し時の詳細表示
			/// </summary>
			/// <param name="ability_parts">長押ししているオブジェクト</param>
			void OnLongTapAbility(GameObject ability_parts) {
				// The handler was attached to the part's own GameObject, so GetComponent finds
				// that CpAbilityParts. The id sent is the ability status id stored in its
				// AbilityStatusData when the part was set up.
				if (OnLongTapAbilityEvent != null)
				{
					var ap = ability_parts.GetComponent<CpAbilityParts>();

					OnLongTapAbilityEvent(ap.AbilityStatusData.AbilityStatusId);
				}
			}

			/// <summary>
			/// 能力値に応じて文字色を設定
			/// </summary>
			/// <param name="text">設定する文字</param>
			/// <param name="before">比較対象の値</param>
			/// <param name="after">比較元の値</param>
			void SetTextColor(Text text, int before, int after, GameObject up, GameObject down)
			{
				// The comparison item's value comes first and the shown item's second. A rise
				// turns on only the up marker and uses up_text_color, and a fall turns on only the
				// down marker and uses down_text_color. For example, before 120 and after 150
				// shows up, while before 150 and after 120 shows down.
				if (after > before)
				{
					//建策対象の値が比較対象より多い場合
					up.SetActive(true);
					down.SetActive(false);
					text.color = up_text_color;
				} else if (after < before)
				{
					//比較対象の値が比較元より多い場合
					up.SetActive(false);
					down.SetActive(true);
					text.color = down_text_color;
				} else
				{
					// On equal values both markers are hidden and the active colour is used. Every
					// branch sets both markers, so each pair ends in a defined state whatever it
					// showed before.
					up.SetActive(false);
					down.SetActive(false);
					text.color = active_text_color_;
				}
			}

			/// <summary>
			/// Prevボタンクリックイベント
			/// </summary>
			void OnClickPrev()
			{
				//ユニット情報のログ・スキルデータ破棄
				if (OnChangePanelEvent != null)
				{
					// The event is raised before SetIndex, so listeners act while the current
					// panel is still showing. SetIndex then receives CurrentIndex minus one.
					OnChangePanelEvent();
				}
				SetIndex(CurrentIndex - 1, 0.25f);
			}

			/// <summary>
			/// Nextボタンクリックイベント
			/// </summary>
			void OnClickNext()
			{
				//ユニット情報のログ・スキルデータ破棄
				if (OnChangePanelEvent != null)
				{
					OnChangePanelEvent();
				}
				// This mirrors OnClickPrev, stepping up by one. No bounds check is made here, and
				// the value goes to SetIndex as it is.
				SetIndex(CurrentIndex + 1, 0.25f);
			}

			/// <summary>
			/// 元の装備情報設定
			/// </summary>
			/// <param name="info">帰還装備データ</param>
			public void SetReturnedEquip(CpEquipmentStatusInfo info)
			{
				// This changes only the item that the detail and long-tap events send out. The
				// displayed values and equip_ stay untouched. Because both Setup overloads copy
				// equip into return_equip_, calling Setup afterwards undoes this.
				return_equip_ = info;
			}
			#endregion

			#region CpDeckStatusPanel 移植メソッド
			/// <summary>
			/// リソースを設定
			/// </summary>
			/// <param name="after">変更後ステータスデータ</param>
			/// <param name="equip">装備データ</param>
			/// <param name="before">変更前ステータスデータ</param>
			/// <param name="before_equip">変更前装備データ</param>
			public void Setup(
				CharacterStatus after,
				CpEquipmentStatusInfo equip,
				CharacterStatus before,
				CpEquipmentStatusInfo before_equip = null,
				bool is_looks_mode = false)
			{
				// This overload sets is_able_status_ to true, so every GetAfter and GetBefore
				// accessor the panel methods call reads the after and before CharacterStatus
				// objects, and SetupAbilityPanel shows the comparison container. The first Setup
				// overload does not touch this flag.
				this.is_able_status_ = true;
				this.after_ = after;
				this.equip_ = equip;
				this.before_ = before;
				this.before_equip_ = before_equip;
				this.return_equip_ = equip; //	帰還装備待避

				// CreateIcon must precede SetupMainPanel, which dereferences item_icon_. Unlike
				// the first overload, this one does not reset all markers up front. Each panel
				// method hides its own markers when equip_ or before_equip_ is missing, and
				// otherwise sets every pair through SetTextColor.
				this.CreateIcon();
				this.SetupMainPanel();
				this.SetupStatusPanel();
				this.SetupAttributePanel();
				// is_looks_mode affects only the ability panel. The main, status and attribute
				// panels are filled the same way either way.
				this.SetupAbilityPanel(is_looks_mode);

				// base.Setup runs after the four panels are filled, and the arrow buttons are
				// rebound after it, in the same order as the first overload.
				base.Setup();
				//フリックでの左右切り替え
				//上位コンポーネントで呼ばれているmethodのリスナーを登録を解除を一旦呼ぶ 			
				arrow_l_var.onClick.RemoveAllListeners();
				arrow_r_var.onClick.RemoveAllListeners();
				//フリック無効の場合は左右ボタンをタップした時の処理 			
				arrow_l_var.onClick.AddListener(OnClickPrev);
				arrow_r_var.onClick.AddListener(OnClickNext);

				//装備詳細ボタンに挙動設定 			
				eq_detail_btn_var.onClick.RemoveAllListeners();
				eq_detail_btn_var.onClick.AddListener(OnClickDetailBtn);
				//まだ装備してない場合は押せないようにする
				if (equip_ == null)
				{
					// The detail button is disabled only when there is no equipment. Its handler
					// still checks for a subscriber and a positive id before raising anything.
					eq_detail_btn_var.interactable = false;
				}
				else
				{
					eq_detail_btn_var.interactable = true;
				}
				// This overload shares the inited flag with the first one, so handlers attached by
				// either Setup are not added a second time here.
				if (!this.inited)
				{
					//アビリティの情報ログ
					foreach (var cp_ability_parts in this.current_ability)
					{
						var long_tap_handler =
							cp_ability_parts.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap_handler.SetUp(this.OnLongTapAbility, 0.5f, false);
					}

					foreach (var cp_ability_parts in this.before_ability)
					{
						var long_tap_handler =
							cp_ability_parts.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap_handler.SetUp(this.OnLongTapAbility, 0.5f, false);
					}

					foreach (var cp_ability_parts in this.after_ability)
					{
						var long_tap_handler =
							cp_ability_parts.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
						long_tap_handler.SetUp(this.OnLongTapAbility, 0.5f, false);
					}
				}

				this.inited = true;
			}

			/// <summary>
			/// 装備アイコン作成
			/// </summary>
			protected void CreateIcon()
			{
				//装備画像の設定
				if (this.item_icon_ == null)
				{
					// The icon is cloned from item_icon_base_ only while item_icon_ is null, so
					// later calls keep that instance and its long-tap handler is attached once.
					// SetParent with false keeps the clone's local layout values under
					// item_icon_area_var instead of preserving its world position.
					this.item_icon_ = Instantiate(this.item_icon_base_);
					this.item_icon_.RectTransform.SetParent(this.item_icon_area_var.transform, false);

					//アイテム詳細
					this.long_tap_ = this.item_icon_.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
					// A long tap on the icon goes to OnClickLongTap, which opens equipment details
					// for return_equip_ under the positive-id check.
					this.long_tap_.SetUp(this.OnClickLongTap, 0.5f, false);
				}
			}

			/// <summary>
			/// メイン画面
			/// </summary>
			protected void SetupMainPanel()
			{
				// Without equipment, the icon, stars, total, level and name show the empty state.
				// The stats and resistances are handled by their own panel methods.
				if (this.equip_ == null)
				{
					this.item_icon_.gameObject.SetActive(false);
					this.equipment_total_pow_var.text = "-";
					this.equipment_lv_var.text = "-";
					this.equipment_name_var.text = "-";
					this.star1_var.gameObject.SetActive(false);
					this.star2_var.gameObject.SetActive(false);
					this.equipment_total_pow_var.color = this.inactive_text_color_;
					this.equipment_lv_var.color = this.inactive_text_color_;
					this.equipment_name_var.color = this.inactive_text_color_;
				}
				else
				{
					this.item_icon_.gameObject.SetActive(true);

					this.item_icon_.SetAttribute(this.equip_.Attribute);
					var image = string.Empty;
					// A zero or negative id sets null_sprite_ immediately and leaves image empty,
					// so no load starts. A positive id takes the equipment's ThumbnailPath
					// instead.
					if (this.equip_.EquipmentId > 0)
					{
						image = this.equip_.ThumbnailPath;
					}
					else
					{
						item_icon_.SetItemImage(this.null_sprite_);
					}

					var name = "-";
					if (this.equip_.EquipmentId > 0)
					{
						name = this.equip_.EquipmentData.Name;
					}

					// When a path is set, the callback uses the first returned sprite and falls
					// back to null_sprite_ for a null or empty result.
					if (!string.IsNullOrEmpty(image))
					{
						LoadSprite(image, (sps) =>
						{
							if (sps != null && sps.Length > 0)
							{
								this.item_icon_.SetItemImage(sps[0]);
							}
							else
							{
								this.item_icon_.SetItemImage(this.null_sprite_);
							}

						});
					}

					// Total and level come through the accessors. With is_able_status_ set, as the
					// second Setup does, the total shown is after_.TotalPower, while the level
					// always comes from equip_.
					this.equipment_total_pow_var.text = this.GetAfterTotalValue().ToString();
					this.equipment_lv_var.text = this.GetAfterLevel().ToString();
					this.equipment_name_var.text = name;

					//START 限界突破回数に応じて星を表示する
					this.star1_var.gameObject.SetActive((this.GetAfterLimitbreak() > 0));
					// GetAfterLimitbreak reads equip_'s rank whatever the flag holds. Rank 1
					// lights only the first star, and rank 2 or higher lights both.
					this.star2_var.gameObject.SetActive((this.GetAfterLimitbreak() > 1));
					//END 限界突破回数に応じて星を表示する

					//ステータス処理に応じて文字色を変更する処理
					if (this.before_equip_ == null)
					{
						// With no comparison item, these three fields keep the active colour and
						// the markers are hidden below. In the other branch, GetBeforeLevel may
						// dereference before_equip_ because that branch runs only when
						// before_equip_ is set.
						this.equipment_total_pow_var.color = this.active_text_color_;
						this.equipment_lv_var.color = this.active_text_color_;
						this.equipment_name_var.color = this.active_text_color_;
					}
					else
					{
						//総合戦力
						this.SetTextColor(
							equipment_total_pow_var,
							this.GetBeforeTotalValue(),
							this.GetAfterTotalValue(),
							this.total_val_up_var,
							this.total_val_down_var);

						//Lv
						this.SetTextColor(
							equipment_lv_var,
							this.GetBeforeLevel(),
							this.GetAfterLevel(),
							this.equipment_level_up_var,
							this.equipmentlevel_down_var);
					}
				}
				//帰還装備がない場合は非表示
				if (this.equip_ == null || this.before_equip_ == null)
				{
					// This runs after both branches, so the total and level markers end hidden
					// whenever either side of the comparison is missing. That includes the
					// null-equipment case, where SetTextColor never ran.
					this.equipment_level_up_var.SetActive(false);
					this.equipmentlevel_down_var.SetActive(false);
					this.total_val_down_var.SetActive(false);
					this.total_val_up_var.SetActive(false);
				}
			}

			/// <summary>
			/// ステータスパネルの設定
			/// </summary>
			protected void SetupStatusPanel()
			{
				// The nine stats follow the same pattern as SetupMainPanel: dashes in the inactive
				// colour with no equipment, accessor values otherwise, and comparison colouring
				// when before_equip_ exists.
				if (this.equip_ == null)
				{
					this.equipment_hp_var.text = "-";
					this.equipment_str_var.text = "-";
					this.equipment_int_var.text = "-";
					this.equipment_vit_var.text = "-";
					this.equipment_mnd_var.text = "-";
					this.equipment_agi_var.text = "-";
					this.equipment_hit_var.text = "-";
					this.equipment_dodge_var.text = "-";
					this.equipment_cri_var.text = "-";
					this.equipment_hp_var.color = this.inactive_text_color_;
					this.equipment_str_var.color = this.inactive_text_color_;
					this.equipment_int_var.color = this.inactive_text_color_;
					this.equipment_vit_var.color = this.inactive_text_color_;
					this.equipment_mnd_var.color = this.inactive_text_color_;
					this.equipment_agi_var.color = this.inactive_text_color_;
					this.equipment_hit_var.color = this.inactive_text_color_;
					this.equipment_dodge_var.color = this.inactive_text_color_;
					this.equipment_cri_var.color = this.inactive_text_color_;
				}
				else
				{
					// With is_able_status_ true, the text shows after_'s values rather than
					// equip_'s. before_ is read only in the compare branch below, which runs when
					// before_equip_ is set. Each value is read again inside the SetTextColor
					// calls.
					this.equipment_hp_var.text = this.GetAfterHp().ToString();
					this.equipment_str_var.text = this.GetAfterStr().ToString();
					this.equipment_int_var.text = this.GetAfterInt().ToString();
					this.equipment_vit_var.text = this.GetAfterVit().ToString();
					this.equipment_mnd_var.text = this.GetAfterMnd().ToString();
					this.equipment_agi_var.text = this.GetAfterAgi().ToString();
					this.equipment_hit_var.text = this.GetAfterHit().ToString();
					this.equipment_dodge_var.text = this.GetAfterDodge().ToString();
					this.equipment_cri_var.text = this.GetAfterCri().ToString();

					//ステータス処理に応じて文字色を変更する処理
					if (this.before_equip_ == null)
					{
						// Without a comparison item, all nine stats use the active colour, and
						// their markers are cleared by the block after this branch.
						this.equipment_hp_var.color = this.active_text_color_;
						this.equipment_agi_var.color = this.active_text_color_;
						this.equipment_hit_var.color = this.active_text_color_;
						this.equipment_str_var.color = this.active_text_color_;
						this.equipment_vit_var.color = this.active_text_color_;
						this.equipment_dodge_var.color = this.active_text_color_;
						this.equipment_int_var.color = this.active_text_color_;
						this.equipment_mnd_var.color = this.active_text_color_;
						this.equipment_cri_var.color = this.active_text_color_;
					}
					else
					{
						//HP
						this.SetTextColor(
							equipment_hp_var,
							this.GetBeforeHp(),
							this.GetAfterHp(),
							this.hp_up_var,
							this.hp_down_var);

						//STR
						this.SetTextColor(
							equipment_str_var,
							this.GetBeforeStr(),
							this.GetAfterStr(),
							this.str_up_var,
							this.str_down_var);

						//INT
						this.SetTextColor(
							equipment_int_var,
							this.GetBeforeInt(),
							this.GetAfterInt(),
							this.int_up_var,
							this.int_down_var);

						//VIT
						this.SetTextColor(
							equipment_vit_var,
							this.GetBeforeVit(),
							this.GetAfterVit(),
							this.vit_up_var,
							this.vit_down_var);

						//MND
						this.SetTextColor(
							equipment_mnd_var,
							this.GetBeforeMnd(),
							this.GetAfterMnd(),
							this.mnd_up_var,
							this.mnd_down_var);

						//AGI
						this.SetTextColor(
							equipment_agi_var,
							this.GetBeforeAgi(),
							this.GetAfterAgi(),
							this.agi_up_var,
							this.agi_down_var);

						//HIT
						this.SetTextColor(
							equipment_hit_var,
							this.GetBeforeHit(),
							this.GetAfterHit(),
							this.hit_up_var,
							this.hit_down_var);

						//DODGE
						this.SetTextColor(
							equipment_dodge_var,
							this.GetBeforeDodge(),
							this.GetAfterDodge(),
							this.dodge_up_var,
							this.dodge_down_var);

						//CRI
						this.SetTextColor(
							equipment_cri_var,
							this.GetBeforeCri(),
							this.GetAfterCri(),
							this.cri_up_var,
							this.cri_down_var);
					}
				}
				//比較対象がない場合は増減表示を非表示
				if (this.equip_ == null || this.before_equip_ == null)
				{
					// All nine stat marker pairs are cleared when there is nothing to compare,
					// because only the compare branch sets them.
					this.hp_down_var.SetActive(false);
					this.hp_up_var.SetActive(false);
					this.agi_down_var.SetActive(false);
					this.agi_up_var.SetActive(false);
					this.hit_down_var.SetActive(false);
					this.hit_up_var.SetActive(false);
					this.str_down_var.SetActive(false);
					this.str_up_var.SetActive(false);
					this.vit_down_var.SetActive(false);
					this.vit_up_var.SetActive(false);
					this.dodge_down_var.SetActive(false);
					this.dodge_up_var.SetActive(false);
					this.int_down_var.SetActive(false);
					this.int_up_var.SetActive(false);
					this.mnd_down_var.SetActive(false);
					this.mnd_up_var.SetActive(false);
					this.cri_down_var.SetActive(false);
					this.cri_up_var.SetActive(false);
				}
			}

			//属性情報表示欄
			protected void SetupAttributePanel()
			{
				// The six resistances follow the status panel's pattern. The text shows the after
				// values, and the colour compares them against the before values when
				// before_equip_ is set.
				if (this.equip_ == null)
				{
					this.attr_fire_var.text = "-";
					this.attr_wind_var.text = "-";
					this.attr_thunder_var.text = "-";
					this.attr_ice_var.text = "-";
					this.attr_light_var.text = "-";
					this.attr_dark_var.text = "-";
					this.attr_fire_var.color = this.inactive_text_color_;
					this.attr_wind_var.color = this.inactive_text_color_;
					this.attr_thunder_var.color = this.inactive_text_color_;
					this.attr_ice_var.color = this.inactive_text_color_;
					this.attr_light_var.color = this.inactive_text_color_;
					this.attr_dark_var.color = this.inactive_text_color_;
				}
				else
				{
					// With is_able_status_ set, these values come from after_ rather than from
					// equip_'s own resistance fields.
					this.attr_fire_var.text = this.GetAfterResistFire().ToString();
					this.attr_wind_var.text = this.GetAfterResistWind().ToString();
					this.attr_thunder_var.text = this.GetAfterResistThunder().ToString();
					this.attr_ice_var.text = this.GetAfterResistIce().ToString();
					this.attr_light_var.text = this.GetAfterResistLight().ToString();
					this.attr_dark_var.text = this.GetAfterResistDark().ToString();

					//ステータス処理に応じて文字色を変更する処理
					if (this.before_equip_ == null)
					{
						// Without a comparison item, the six resistances use the active colour.
						// Their markers are cleared below rather than by SetTextColor.
						this.attr_fire_var.color = this.active_text_color_;
						this.attr_wind_var.color = this.active_text_color_;
						this.attr_thunder_var.color = this.active_text_color_;
						this.attr_ice_var.color = this.active_text_color_;
						this.attr_light_var.color = this.active_text_color_;
						this.attr_dark_var.color = this.active_text_color_;
					}
					else
					{
						//ResistFire
						this.SetTextColor(
							attr_fire_var,
							this.GetBeforeResistFire(),
							this.GetAfterResistFire(),
							this.attr_fire_up_var,
							this.attr_fire_down_var);

						//ResistWind
						this.SetTextColor(
							attr_wind_var,
							this.GetBeforeResistWind(),
							this.GetAfterResistWind(),
							this.attr_wind_up_var,
							this.attr_wind_down_var);

						//ResistThunder
						this.SetTextColor(
							attr_thunder_var,
							this.GetBeforeResistThunder(),
							this.GetAfterResistThunder(),
							this.attr_thunder_up_var,
							this.attr_thunder_down_var);

						//ResistIce
						this.SetTextColor(
							attr_ice_var,
							this.GetBeforeResistIce(),
							this.GetAfterResistIce(),
							this.attr_ice_up_var,
							this.attr_ice_down_var);

						//ResistLight
						this.SetTextColor(
							attr_light_var,
							this.GetBeforeResistLight(),
							this.GetAfterResistLight(),
							this.attr_light_up_var,
							this.attr_light_down_var);

						//ResistDark
						this.SetTextColor(
							attr_dark_var,
							this.GetBeforeResistDark(),
							this.GetAfterResistDark(),
							this.attr_dark_up_var,
							this.attr_dark_down_var);
					}
				}
				//帰還装備がない場合は非表示
				if (equip_ == null || before_equip_ == null)
				{
					// This runs whether or not equip_ is set. The null-equipment case needs the
					// markers cleared as much as the no-comparison case does.
					this.attr_fire_down_var.SetActive(false);
					this.attr_fire_up_var.SetActive(false);
					this.attr_wind_down_var.SetActive(false);
					this.attr_wind_up_var.SetActive(false);
					this.attr_thunder_down_var.SetActive(false);
					this.attr_thunder_up_var.SetActive(false);
					this.attr_ice_down_var.SetActive(false);
					this.attr_ice_up_var.SetActive(false);
					this.attr_light_down_var.SetActive(false);
					this.attr_light_up_var.SetActive(false);
					this.attr_dark_down_var.SetActive(false);
					this.attr_dark_up_var.SetActive(false);
				}
			}

			/// <summary>
			/// 特性パネルを設定
			/// </summary>
			/// <param name="is_looks_mode">画面モード</param>
			protected void SetupAbilityPanel(bool is_looks_mode)
			{
				//アビリティコンテナの表示を切り替え
				this.current_ability_container.SetActive(!this.is_able_status_);
				//比較アビリティコンテナの表示を切り替え
				this.change_ability_container.SetActive(this.is_able_status_);
				//ビューモードの場合、アクティブのみ
				if (is_looks_mode) {
					// View mode hides every part in all three sets but keeps the container choice
					// made above. With is_able_status_ true, the comparison container therefore
					// shows with no parts in it.
					foreach (var cp_ability_parts in this.current_ability)
					{
						cp_ability_parts.gameObject.SetActive(false);
					}
					foreach (var cp_ability_parts in this.before_ability)
					{
						cp_ability_parts.gameObject.SetActive(false);
					}
					foreach (var cp_ability_parts in this.after_ability)
					{
						cp_ability_parts.gameObject.SetActive(false);
					}
				} else if (this.is_able_status_)
				{
					// In comparison mode a missing equip_ or before_equip_ leaves its ability
					// parts hidden.
					this.UpdateAbilityInfo(this.equip_ != null ? this.equip_.AbilityStatusIdList : new List<int>(), this.after_ability);
					// The two sets are filled independently, each from its own first slot. When
					// the items have different ability counts, the extra parts on the shorter side
					// stay hidden.
					this.UpdateAbilityInfo(this.before_equip_ != null ? this.before_equip_.AbilityStatusIdList : new List<int>(), this.before_ability);
				}
				else
				{
					// This branch reads equip_.AbilityStatusIdList without a null check, so it
					// needs equip_ to be non-null. The second Setup sets is_able_status_ true and
					// takes the branch above instead.
					this.UpdateAbilityInfo(this.equip_.AbilityStatusIdList, this.current_ability);
				}
			}
			/// <summary>
			/// 特性情報を更新
			/// </summary>
			/// <param name="list_ability_status_id">アビリティIDリスト</param>
			/// <param name="array_ability_parts">特性パーツ配列</param>
			protected void UpdateAbilityInfo(List<int> list_ability_status_id, CpAbilityParts[] array_ability_parts)
			{
				// Every part is hidden first, so slots beyond the new list do not keep an earlier
				// item's ability. Parts are then filled from index 0. With ids [5, 8] and four
				// parts, two show and two stay hidden, and a nonpositive id ends the fill even
				// when positive ids follow it.
				int index = 0;
				// 特性部
				foreach (var ability_parts in array_ability_parts)
				{
					ability_parts.gameObject.SetActive(false);
				}
				foreach (int ability_status_id in list_ability_status_id)
				{
					if (index >= array_ability_parts.Length ||
						ability_status_id <= 0)
					{
						break;
					}

					var current_parts = array_ability_parts[index];
					current_parts.gameObject.SetActive(true);

					// The status record is fetched by the given id, and its AbilityId then selects
					// the ability record. The part draws from both.
					var st_info =
						CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(ability_status_id);
					var a_info =
						CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(st_info.AbilityId);

					current_parts.Setup(a_info, st_info);

					index++;
				}
			}
			/// <summary>
			/// 比較後のレベルを取得
			/// </summary>
			/// <returns>変更後装備レベル</returns>
			protected int GetAfterLevel()
			{
				// Level comes from equip_ whatever is_able_status_ holds, so every caller needs
				// equip_ to be non-null.
				return this.equip_.Level.Value;
			}

			/// <summary>
			/// 比較前のレベルを取得
			/// </summary>
			/// <returns>比較前の装備レベル</returns>
			protected int GetBeforeLevel()
			{
				// This is called only from the compare branch of SetupMainPanel, which runs when
				// before_equip_ is set.
				return this.before_equip_.Level.Value;
			}

			/// <summary>
			/// 現在の限界突破数取得
			/// </summary>
			/// <returns>現在の限界突破数</returns>
			protected int GetAfterLimitbreak()
			{
				// The rank is taken from equip_ regardless of the flag. SetupMainPanel calls this
				// only when equip_ is present.
				return equip_.LimitBreakRank.Value;
			}

			/// <summary>
			/// 比較後の総合戦力を取得
			/// </summary>
			/// <returns>比較後の総合戦力</returns>
			protected int GetAfterTotalValue()
			{
				// The flag picks the source. When it is true the result is after_.TotalPower, and
				// when it is false the result is the equipment's own Total. For example, with the
				// flag true, after_.TotalPower 1500 and equip_.Total 300, the panel shows 1500.
				if (this.is_able_status_)
				{
					return this.after_.TotalPower;
				}
				return this.equip_.Total;
			}

			/// <summary>
			/// 比較前の総合戦力を取得
			/// </summary>
			/// <returns>比較前の総合戦力</returns>
			protected int GetBeforeTotalValue()
			{
				// The comparison side follows the same rule: before_.TotalPower when the flag is
				// true, otherwise before_equip_.Total, which needs before_equip_ to be non-null.
				if (this.is_able_status_)
				{
					return this.before_.TotalPower;
				}
				return this.before_equip_.Total;
			}

			/// <summary>
			/// 比較後のHpを取得
			/// </summary>
			/// <returns>比較後のHp</returns>
			protected int GetAfterHp()
			{
				// The Hp accessors, and the stat and resistance accessors after them, each return
				// the field of after_ or before_ when the flag is true and an equipment field
				// otherwise.
				if (this.is_able_status_)
				{
					return this.after_.Hp;
				}
				return this.equip_.Hp;
			}

			/// <summary>
			/// 比較前のHpを取得
			/// </summary>
			/// <returns>比較前のHp</returns>
			protected int GetBeforeHp()
			{
				if (this.is_able_status_)
				{
					return this.before_.Hp;
				}
				// With the flag false, this reads before_equip_, so it is valid only where
				// before_equip_ is set, as in the compare branches.
				return this.before_equip_.Hp;
			}

			/// <summary>
			/// 比較後のStrを取得
			/// </summary>
			/// <returns>比較後のStr</returns>
			protected int GetAfterStr()
			{
				if (this.is_able_status_)
				{
					return this.after_.Str;
				}
				return this.equip_.Str;
			}

			/// <summary>
			/// 比較前のStrを取得
			/// </summary>
			/// <returns>比較前のStr</returns>
			protected int GetBeforeStr()
			{
				if (this.is_able_status_)
				{
					return this.before_.Str;
				}
				return this.before_equip_.Str;
			}

			/// <summary>
			/// 比較後のIntを取得
			/// </summary>
			/// <returns>比較後のInt</returns>
			protected int GetAfterInt()
			{
				if (this.is_able_status_)
				{
					return this.after_.Int;
				}
				return this.equip_.Int;
			}

			/// <summary>
			/// 比較前のIntを取得
			/// </summary>
			/// <returns>比較前のInt</returns>
			protected int GetBeforeInt()
			{
				if (this.is_able_status_)
				{
					return this.before_.Int;
				}
				return this.before_equip_.Int;
			}

			/// <summary>
			/// 比較後のVitを取得
			/// </summary>
			/// <returns>比較後のVit</returns>
			protected int GetAfterVit()
			{
				if (this.is_able_status_)
				{
					return this.after_.Vit;
				}
				return this.equip_.Str;
			}

			/// <summary>
			/// 比較前のVitを取得
			/// </summary>
			/// <returns>比較前のVit</returns>
			protected int GetBeforeVit()
			{
				if (this.is_able_status_)
				{
					return this.before_.Vit;
				}
				return this.before_equip_.Vit;
			}

			/// <summary>
			/// 比較後のMndを取得
			/// </summary>
			/// <returns>比較後のMnd</returns>
			protected int GetAfterMnd()
			{
				if (this.is_able_status_)
				{
					return this.after_.Mnd;
				}
				return this.equip_.Mnd;
			}

			/// <summary>
			/// 比較前のMndを取得
			/// </summary>
			/// <returns>比較前のMnd</returns>
			protected int GetBeforeMnd()
			{
				if (this.is_able_status_)
				{
					return this.before_.Mnd;
				}
				return this.before_equip_.Mnd;
			}

			/// <summary>
			/// 比較後のAgiを取得
			/// </summary>
			/// <returns>比較後のAgi</returns>
			protected int GetAfterAgi()
			{
				if (this.is_able_status_)
				{
					return this.after_.Agi;
				}
				return this.equip_.Agi;
			}

			/// <summary>
			/// 比較前のAgiを取得
			/// </summary>
			/// <returns>比較前のAgi</returns>
			protected int GetBeforeAgi()
			{
				if (this.is_able_status_)
				{
					return this.before_.Agi;
				}
				return this.before_equip_.Agi;
			}

			/// <summary>
			/// 比較後のHitを取得
			/// </summary>
			/// <returns>比較後のHit</returns>
			protected int GetAfterHit()
			{
				if (this.is_able_status_)
				{
					return this.after_.Hit;
				}
				return this.equip_.Hit;
			}

			/// <summary>
			/// 比較前のHitを取得
			/// </summary>
			/// <returns>比較前のHit</returns>
			protected int GetBeforeHit()
			{
				if (this.is_able_status_)
				{
					return this.before_.Hit;
				}
				return this.before_equip_.Hit;
			}

			/// <summary>
			/// 比較後のDodgeを取得
			/// </summary>
			/// <returns>比較後のDodge</returns>
			protected int GetAfterDodge()
			{
				if (this.is_able_status_)
				{
					return this.after_.Dodge;
				}
				return this.equip_.Dodge;
			}

			/// <summary>
			/// 比較前のDodgeを取得
			/// </summary>
			/// <returns>比較前のDodge</returns>
			protected int GetBeforeDodge()
			{
				if (this.is_able_status_)
				{
					return this.before_.Dodge;
				}
				return this.before_equip_.Dodge;
			}

			/// <summary>
			/// 比較後のCriを取得
			/// </summary>
			/// <returns>比較後のCri</returns>
			protected int GetAfterCri()
			{
				if (this.is_able_status_)
				{
					return this.after_.Cri;
				}
				return this.equip_.Cri;
			}

			/// <summary>
			/// 比較前のCriを取得
			/// </summary>
			/// <returns>比較前のCri</returns>
			protected int GetBeforeCri()
			{
				if (this.is_able_status_)
				{
					return this.before_.Cri;
				}
				return this.before_equip_.Cri;
			}

			/// <summary>
			/// 比較後のResisFireを取得
			/// </summary>
			/// <returns>比較後のResisFire</returns>
			protected int GetAfterResistFire()
			{
				// The resistance accessors pair up the same way. SetupAttributePanel reads each
				// After value for the text and each Before value only when a comparison item
				// exists.
				if (this.is_able_status_)
				{
					return this.after_.ResistFire;
				}
				return this.equip_.ResistFire;
			}

			/// <summary>
			/// 比較前のResisFireを取得
			/// </summary>
			/// <returns>比較前のResisFire</returns>
			protected int GetBeforeResistFire()
			{
				if (this.is_able_status_)
				{
					return this.before_.ResistFire;
				}
				return this.before_equip_.ResistFire;
			}

			/// <summary>
			/// 比較後のResisIceを取得
			/// </summary>
			/// <returns>比較後のResisIce</returns>
			protected int GetAfterResistIce()
			{
				if (this.is_able_status_)
				{
					return this.after_.ResistIce;
				}
				return this.equip_.ResistIce;
			}

			/// <summary>
			/// 比較前のResisIceを取得
			/// </summary>
			/// <returns>比較前のResisIce</returns>
			protected int GetBeforeResistIce()
			{
				if (this.is_able_status_)
				{
					return this.before_.ResistIce;
				}
				return this.before_equip_.ResistIce;
			}

			/// <summary>
			/// 比較後のResisWindを取得
			/// </summary>
			/// <returns>比較後のResisWind</returns>
			protected int GetAfterResistWind()
			{
				if (this.is_able_status_)
				{
					return this.after_.ResistWind;
				}
				return this.equip_.ResistWind;
			}

			/// <summary>
			/// 比較前のResisWindを取得
			/// </summary>
			/// <returns>比較前のResisWind</returns>
			protected int GetBeforeResistWind()
			{
				if (this.is_able_status_)
				{
					return this.before_.ResistWind;
				}
				return this.before_equip_.ResistWind;
			}

			/// <summary>
			/// 比較後のResisThunderを取得
			/// </summary>
			/// <returns>比較後のResisThunder</returns>
			protected int GetAfterResistThunder()
			{
				if (this.is_able_status_)
				{
					return this.after_.ResistThunder;
				}
				return this.equip_.ResistThunder;
			}

			/// <summary>
			/// 比較前のResisThunderを取得
			/// </summary>
			/// <returns>比較前のResisThunder</returns>
			protected int GetBeforeResistThunder()
			{
				if (this.is_able_status_)
				{
					return this.before_.ResistThunder;
				}
				return this.before_equip_.ResistThunder;
			}

			/// <summary>
			/// 比較後のResisLightを取得
			/// </summary>
			/// <returns>比較後のResisLight</returns>
			protected int GetAfterResistLight()
			{
				if (this.is_able_status_)
				{
					return this.after_.ResistLight;
				}
				return this.equip_.ResistLight;
			}

			/// <summary>
			/// 比較前のResisLightを取得
			/// </summary>
			/// <returns>比較前のResisLight</returns>
			protected int GetBeforeResistLight()
			{
				if (this.is_able_status_)
				{
					return this.before_.ResistLight;
				}
				return this.before_equip_.ResistLight;
			}

			/// <summary>
			/// 比較後のResisDarkを取得
			/// </summary>
			/// <returns>比較後のResisDark</returns>
			protected int GetAfterResistDark()
			{
				if (this.is_able_status_)
				{
					return this.after_.ResistDark;
				}
				return this.equip_.ResistDark;
			}

			/// <summary>
			/// 比較前のResisDarkを取得
			/// </summary>
			/// <returns>比較前のResisDark</returns>
			protected int GetBeforeResistDark()
			{
				if (this.is_able_status_)
				{
					// This is the dark resistance value from the before side. SetupAttributePanel
					// compares it with GetAfterResistDark to choose the colour and the marker.
					return this.before_.ResistDark;
				}
				return this.before_equip_.ResistDark;
			}
			#endregion
		}
	}
}
