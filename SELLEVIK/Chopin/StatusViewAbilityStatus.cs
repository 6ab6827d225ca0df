/*
 * Fills the ability effect panel: the target range name always, plus TP cost, physical or magic
 * label, action type name, two rates and recast time for command abilities only. It then adds a
 * 32x32 icon under status_icon_locator for each condition-abnormality action. Setup calls Reset
 * first, which destroys the icons held in status_icon_list and blanks the texts, so icons do not
 * pile up across calls. Icon sprites arrive through Owner.LoadSprite callbacks, and each callback
 * appends its image to the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	// 能力効果情報パネル
	public class StatusViewAbilityStatus : StatusViewPanel
	{
		// プリント操作クラス
		private readonly Components	ui_ = new Components();	// ui操作クラス

		//
		//! 初期化します。
		//!
		void Awake() {
			// ui要素をバインドする
			ui_.Bind( transform );

		}

		//
		//! セットアップ
		//! @param	ability_info 能力情報
		//! 
		public void Setup( AbilityInfo ability_info ) {
			// 一旦リセット
			this.Reset( );

			// Unlike the basic panel, this panel does not replace a null ability_info, so callers
			// must pass a non-null value.
			if( ability_info.IsValid( ) ) {
				// 射程目標
				ui_.range_target_txt_var.text = AbilityTargetTypeTablePeer.GetByPrimaryKey( ability_info.AbilityData.TargetType ).Name;

				// コマンド系か否か
				if( ability_info.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY ) {
					// TP消費量
					if( ability_info.Status.UseTp < 0 ) {
						// A negative UseTp is shown with a plus sign: -15 becomes "+15", while 20
						// goes to the else branch and shows "20".
						ui_.use_tp_txt_var.text = string.Format( "+{0}", System.Math.Abs( ability_info.Status.UseTp ) );
					}else {
						// If UseTp has a fraction, the int cast truncates it toward zero.
						ui_.use_tp_txt_var.text = string.Format( "{0}", ( int )ability_info.Status.UseTp );
					}

					// 物理か魔法か
					ui_.ability_type_b_txt_var.text = ability_info.AbilityData.AttackType == ( int )EnumDefine.ABILITY_COMMAND_ATTACK_TYPE.MAGICAL ? "魔法" : "物理";

					// 遠距離近距離
					ui_.ability_type_c_txt_var.text = AbilityAttackActionTypeTablePeer.GetByPrimaryKey( ability_info.AbilityData.AttackActionType ).Name;

					// ADPP
					if( ability_info.Status.AbilityRate >= 0 ) {
						// A negative rate skips this assignment, leaving Reset's placeholder text
						// in place; the same rule applies to the element rate below.
						ui_.adpp_pw_tx_1_var.text = StringUtil.CarryNumberToString( ability_info.Status.AbilityRate, 3 );
					}

					// 属性威力
					if( ability_info.Status.ElementRate >= 0 ) {
						ui_.adpp_pw_tx_2_var.text = StringUtil.CarryNumberToString( ability_info.Status.ElementRate, 3 );
					}

					// 再ディレイ時間
					if( (int)ability_info.Status.RecastTime > 0 ) {
						// RecastTime is cast to int for both the check and the display. So 0.9
						// counts as zero and keeps the placeholder, while 2.5 shows "2".
						ui_.ability_recast_txt_var.text = ( (int)ability_info.Status.RecastTime).ToString();
					}
				}

				// 状態異常効果を作成
				this.AttachActionEffects( ability_info.ActionList, ui_.status_icon_locator );
			}
		}

		//
		//! リセット
		//!
		public void Reset( ) {

			// 状態異常効果を削除
			this.RemoveActionEffects( );

			ui_.range_target_txt_var.NotSettingString( );
			ui_.use_tp_txt_var.NotSettingString( );
			ui_.ability_type_b_txt_var.NotSettingString( );
			ui_.ability_type_c_txt_var.NotSettingString( );
			ui_.adpp_pw_tx_1_var.NotSettingString( );
			ui_.adpp_pw_tx_2_var.NotSettingString( );
			ui_.ability_recast_txt_var.NotSettingString( );
		}

		//
		//! 状態異常効果を作成
		private void AttachActionEffects( List<AbilityInfoBase.AbilityAction> ability_action_list, Transform locator ) {
			// Only actions whose ActionType equals CONDITION_ABNORMALITY make an icon, with one
			// LoadSprite request per matching action. Icons are appended in the order the
			// callbacks run.
			ability_action_list.FindAll( e => e.ActionType == (int)EnumDefine.ABILITY_ACTION_TYPE.CONDITION_ABNORMALITY ).ForEach( info => {

				// 状態異常アイコンパスから生成
				this.Owner.LoadSprite( info.IconPath, sprites => {
					// A load that returns no sprites adds nothing; otherwise only the first sprite
					// is used.
					if( sprites.Length > 0 ) {
						// 状態異常イメージ
						this.ui_.status_icon_list.Add( this.CreateActionEffectImage( locator.gameObject, sprites[ 0 ] ) );
					}
				} );
			} );
		}

		//
		//! 状態異常効果を削除
		//!
		private void RemoveActionEffects( ) {
			// 状態異常イメージ
			ui_.status_icon_list.ForEach( image => {
				// Object.Destroy takes effect after the current update, so the images may stay in
				// the hierarchy briefly even though the list is cleared right away.
				UnityEngine.Object.Destroy( image.gameObject );
			} );
			ui_.status_icon_list.Clear( );
		}

		//
		//! 状態異常画像作成
		private Image CreateActionEffectImage( GameObject parent, UnityEngine.Sprite sprite ) {
			// The new GameObject is named after the sprite and gets a RectTransform so it can sit
			// under a UI parent.
			RectTransform rectTransform = new GameObject( sprite.name ).gameObject.AddComponent<RectTransform>( );
			// 32x32固定
			rectTransform.sizeDelta = new Vector2( 32, 32 );

			// Both anchors at zero pin the icon to the parent's lower-left corner, and the pivot
			// sits at the icon's center.
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.zero;
			rectTransform.pivot = new Vector2( 0.5f, 0.5f );
			// Passing false keeps the local values set above, so the size and anchors are not
			// changed to preserve world position.
			rectTransform.SetParent( parent.transform, false );
			Image img = rectTransform.gameObject.AddComponent<Image>( );
			img.sprite = sprite;
			// With raycasting off, touches pass through the icon to whatever lies beneath it.
			img.raycastTarget = false;
			img.type = UnityEngine.UI.Image.Type.Simple;

			return img;
		}

		// プリント要素かたまり
		class Components: ITransformToClassBinder
		{
			public Text				range_target_txt_var;				// 射程目標
			public Text				use_tp_txt_var;						// 消費tp
			public Text				ability_type_b_txt_var;				// 能力種別物理か魔法か
			public Text				ability_type_c_txt_var;				// 能力種別遠距離近距離
			public RectTransform	status_icon_locator;				// 付与効果要素
			public Text				adpp_pw_tx_1_var;					// ADPP
			public Text				adpp_pw_tx_2_var;					// 属性威力
			public Text				ability_recast_txt_var;				// 再ディレイ時間
			
			// 状態異常独自画像格納リスト
			public List<Image>		status_icon_list = new List<Image>( );
		}
	}
}
