/*
 * Shows six elemental resistances: fire, wind, thunder, ice, light and dark. Awake binds the
 * fields and hides every up and down marker. The two-argument Setup shows the status plus the
 * passive bonus, converted to int and passed through Regulation. The three-argument Setup shows
 * the after values the same way, then computes before and after values with the same chain and
 * hands each element to the inherited SetValueUpDown. The markers are hidden only in Awake; no
 * Setup here hides them again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	// 耐性情報パネル
	public class StatusViewAttribute : StatusViewPanel
	{
		// プリント操作クラス
		private readonly Components	ui_ = new Components();	// ui操作クラス

		//
		//! 初期化します。
		//!
		void Awake() {
			// ui要素をバインドする
			ui_.Bind( transform );

			// 耐性要素
			ui_.attr_fire_down_var.gameObject.SetActive( false );
			// Each element has a separate up and down marker, and all twelve start hidden.
			ui_.attr_fire_up_var.gameObject.SetActive( false );
			ui_.attr_wind_down_var.gameObject.SetActive( false );
			ui_.attr_wind_up_var.gameObject.SetActive( false );
			ui_.attr_thunder_down_var.gameObject.SetActive( false );
			ui_.attr_thunder_up_var.gameObject.SetActive( false );
			ui_.attr_ice_down_var.gameObject.SetActive( false );
			ui_.attr_ice_up_var.gameObject.SetActive( false );
			ui_.attr_light_down_var.gameObject.SetActive( false );
			ui_.attr_light_up_var.gameObject.SetActive( false );
			ui_.attr_dark_down_var.gameObject.SetActive( false );
			ui_.attr_dark_up_var.gameObject.SetActive( false );
		}

		//
		//! セットアップ
		//! @param	status	ステータス情報
		public void Setup( CharacterStatusDouble status, CharacterStatusDouble passive_status ) {
			// The passive bonus is added before the int conversion and Regulation, so each
			// displayed resistance already includes it.
			CharacterStatus value = status.Add( passive_status ).ToInt( ).Regulation( );

			// 耐性
			ui_.attr_fire_var.text = value.ResistFire.ToString( );
			ui_.attr_wind_var.text = value.ResistWind.ToString( );
			ui_.attr_thunder_var.text = value.ResistThunder.ToString( );
			ui_.attr_ice_var.text = value.ResistIce.ToString( );
			ui_.attr_light_var.text = value.ResistLight.ToString( );
			ui_.attr_dark_var.text = value.ResistDark.ToString( );
		}
		/// <summary>
		/// status holds the values before the change and after_status the values after it;
		/// passive_status is added to both sides.
		/// </summary>
		public void Setup( CharacterStatusDouble status, CharacterStatusDouble after_status, CharacterStatusDouble passive_status ) {
			// The texts are first filled from the after values. Both comparison sides then go
			// through the same Add, ToInt, Regulation chain, so the compared numbers match the
			// chain used for the displayed ones.
			Setup( after_status, passive_status );

			// The before values are computed here because the two-argument Setup computes only the
			// after side and keeps no result.
			var before_status = status.Add( passive_status ).ToInt( ).Regulation( );
			var _after_status = after_status.Add( passive_status ).ToInt( ).Regulation( );

			// 上昇、下降エフェクトを出す
			SetValueUpDown( before_status, _after_status );
		}

		//
		//! 上昇下降エフェクトの表示
		//!
		//! @param	before_status	変更前情報
		//! @param	after_status	変更後情報
		private	void SetValueUpDown( CharacterStatus before_status, CharacterStatus after_status ) {

			// 耐性
			SetValueUpDown( ui_.attr_fire_var, before_status.ResistFire, after_status.ResistFire, ui_.attr_fire_up_var, ui_.attr_fire_down_var );
			// The argument order is the text, the before value, the after value, the up marker and
			// then the down marker, the same order the other panels use.
			SetValueUpDown( ui_.attr_wind_var, before_status.ResistWind, after_status.ResistWind, ui_.attr_wind_up_var, ui_.attr_wind_down_var );
			SetValueUpDown( ui_.attr_thunder_var, before_status.ResistThunder, after_status.ResistThunder, ui_.attr_thunder_up_var, ui_.attr_thunder_down_var );
			SetValueUpDown( ui_.attr_ice_var, before_status.ResistIce, after_status.ResistIce, ui_.attr_ice_up_var, ui_.attr_ice_down_var );
			SetValueUpDown( ui_.attr_light_var, before_status.ResistLight, after_status.ResistLight, ui_.attr_light_up_var, ui_.attr_light_down_var );
			SetValueUpDown( ui_.attr_dark_var, before_status.ResistDark, after_status.ResistDark, ui_.attr_dark_up_var, ui_.attr_dark_down_var );
		}

		// プリント要素かたまり
		class Components: ITransformToClassBinder
		{
			public Text			attr_fire_var;					// 火属性
			public Transform	attr_fire_down_var;				// 火属性下降
			public Transform	attr_fire_up_var;				// 火属性上昇
			public Text			attr_wind_var;					// 風属性
			public Transform	attr_wind_down_var;				// 風属性下降
			public Transform	attr_wind_up_var;				// 風属性上昇
			public Text			attr_thunder_var;				// 雷属性
			public Transform	attr_thunder_down_var;			// 雷属性下降
			public Transform	attr_thunder_up_var;			// 雷属性上昇
			public Text			attr_ice_var;					// 氷属性
			public Transform	attr_ice_down_var;				// 氷属性下降
			public Transform	attr_ice_up_var;				// 氷属性上昇
			public Text			attr_light_var;					// 聖属性
			public Transform	attr_light_down_var;			// 聖属性下降
			public Transform	attr_light_up_var;				// 聖属性上昇
			public Text			attr_dark_var;					// 闇属性
			public Transform	attr_dark_down_var;				// 闇属性下降
			public Transform	attr_dark_up_var;				// 闇属性上昇
		}
	}
}
