/*
 * Shows one ability in a panel: its icon, name, description, level (with a max marker) and element
 * icon. It raises OnSelectedAbilityDetail with the held ability when the icon is long-pressed or
 * the detail button is clicked. Awake must run before Setup, because it creates the subject, binds
 * the Components fields from the transform and creates the icon. Setup stores the info, calls
 * Reset to blank the fields and disable the button, then fills them only when the info is valid.
 * Both handlers read ability_info_ when the event fires, so they report whatever Setup stored
 * last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

namespace SELLEVIK.Chopin
{
	// 能力基本情報パネル
	public class StatusViewAbilityBasic : StatusViewPanel
	{
		// アビリティ情報。
		private AbilityInfo	ability_info_ = null;

		// 選択したアビリティの詳細情報を通知するオブジェクト.
		public Subject<AbilityInfo>	OnSelectedAbilityDetail { get; private set; }

		// プリント操作クラス
		private readonly Components	ui_ = new Components();	// ui操作クラス


		//
		//! 初期化します。
		//!
		void Awake() {
			// 変数初期化
			this.ability_info_ = new AbilityInfo();

			// 通知イベント初期化
			this.OnSelectedAbilityDetail = new Subject<AbilityInfo>().AddTo( gameObject );

			// ui要素をバインドする
			ui_.Bind( transform );
			// item_icon is assigned here, after Bind, as a duplicate placed at icon_locator. Setup
			// and Reset dereference it, so neither may run before Awake.
			ui_.item_icon = CpItemIcon.Duplicate( ui_.icon_locator );

			// アビリティアイコンが長押しされたら
			ui_.item_icon.SetButtonAction(
				CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS,
				_ => {
					// 選択済みならば、
					if( this.ability_info_.IsValid() ) {
						// 通知する.
						this.OnSelectedAbilityDetail.OnNext( this.ability_info_ );
					}
				});

			// 詳細ボタンが押下された.
			ui_.detail_btn.OnClickAsObservable( )
				.Where( _ => this.ability_info_.IsValid( ) ).Subscribe( _ => {
				// 通知する.
				this.OnSelectedAbilityDetail.OnNext( this.ability_info_ );
			});

		}

		//
		//! セットアップ
		//! @param	ability_info	アビリティ情報
		public void Setup( AbilityInfo ability_info ) {
			// アビリティ情報を受け取る。
			this.ability_info_ = ability_info ?? new AbilityInfo();

			// 一旦リセット
			this.Reset( );

			// A null or invalid argument leaves the panel as Reset left it: blank texts, hidden
			// icon and a disabled detail button.
			if( this.ability_info_.IsValid( ) ) {
				// アビリティアイコン
				ui_.item_icon.gameObject.SetActive( true );
				// The element icon sprite below is set only in this branch, and Reset never clears
				// it.
				ui_.item_icon.SetItemImage( this.ability_info_.AssetCategory, this.ability_info_.AbilityData.ThumbPath );

				// アビリティ名
				ui_.abillity_name_txt.text = this.ability_info_.AbilityData.Name;

				// アビリティ説明文
				ui_.ability_detail_txt.text = this.ability_info_.Description;

				// レベル表示
				ui_.lv_tx.text = this.ability_info_.Level.ToString( );

				// スキル最大レベルでの時、マックス状態表示
				if( this.ability_info_.MaxLevel == this.ability_info_.Level ) {
					// A level equal to MaxLevel shows the max marker with Max text color. For
					// example, Level 5 of MaxLevel 5 takes this branch, while 4 of 5 takes the
					// else branch.
					ui_.lv_max_icon.gameObject.SetActive( true );
					ui_.lv_tx.SetColor( EnumDefine.TEXT_COLOR_TYPE.Max );
				}else {
					// The color is set in both branches because Reset hides the marker but does
					// not restore the level text color.
					ui_.lv_max_icon.gameObject.SetActive( false );
					ui_.lv_tx.SetColor( EnumDefine.TEXT_COLOR_TYPE.Default );
				}

				// 攻撃属性アイコン
				ui_.ability_att_icon.sprite = this.Owner.GetSpriteManager().GetSprite( CpItemIcon.GetElementIconSpriteName( this.ability_info_.AbilityData.Element ) );

				// 詳細ボタンを有効化
				ui_.detail_btn.interactable = true;
			}
		}

		// リセット
		public void Reset( ) {
			ui_.item_icon.gameObject.SetActive( false );
			ui_.abillity_name_txt.NotSettingString( );
			ui_.ability_detail_txt.NotSettingString( );
			ui_.lv_tx.NotSettingString( );
			ui_.lv_max_icon.gameObject.SetActive( false );

			// 詳細ボタンを無効化
			ui_.detail_btn.interactable = false;
		}

		// プリント要素かたまり
		class Components: ITransformToClassBinder
		{
			public CpItemIcon	item_icon;			// カスタムアイテムアイコン
			public RectTransform	icon_locator;			// アイコンロケーター
			public Text				abillity_name_txt;		// アビリティ名
			public Text				ability_detail_txt;		// 説明文
			public Text				lv_tx;					// Lv
			public RectTransform	lv_max_icon;				// 最大レベル到達時表示
			public Image			ability_att_icon;		// 攻撃属性アイコン
			public Button			detail_btn;				// 詳細ボタン
		}
	}
}
