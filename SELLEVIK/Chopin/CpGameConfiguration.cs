/// <summary>
/// ゲーム構成
/// </summary>
using UnityEngine;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// Plain settings holder; setters store values as given with no clamping, so any range rule on
	/// volumes lives with the callers.
	/// </summary>
	public class CpGameConfiguration 
	{
		
		/// <summary>
		/// バトルのUIタイプ
		/// </summary>
		public enum BATTLE_UI_TYPE 
		{
			/// <summary>
			/// UIタイプA
			/// </summary>
			A = 0,
			/// <summary>
			/// UIタイプB
			/// </summary>
			B,
		}
		
		/// <summary>
		/// バトルUIタイプ
		/// </summary>
		private BATTLE_UI_TYPE battle_ui_type_;
		/// <summary>
		/// BgmVolume
		/// </summary>
		private float bgm_volume_ = 0.5f;
		/// <summary>
		/// SeVolume
		/// </summary>
		private float se_volume_ = 0.5f;
		/// <summary>
		/// 演出Flg
		/// </summary>
		private bool is_effect_on_ = true;
		/// <summary>
		/// グロー演出Flg
		/// </summary>
		private bool is_glow_effect_on_ = true;
		
		/// <summary>
		/// BGM VolumeのGetter、Setter
		/// </summary>
		public float BgmVolume
		{
			// Starts at 0.5 until a caller assigns a value.
			get { return bgm_volume_; }
			set { bgm_volume_ = value; }
		}	

		/// <summary>
		/// SE VolumeのGetter、Setter
		/// </summary>
		public float SeVolume
		{
			// Starts at 0.5 until a caller assigns a value.
			get { return se_volume_; }
			set { se_volume_ = value; }
		}
		
		/// <summary>
		/// 演出判定フラグのGetter、Setter
		/// </summary>
		public bool IsEffectOn
		{
			// Defaults to on.
			get { return is_effect_on_; }
			set { is_effect_on_ = value; }
		}
		
		/// <summary>
		/// グロー演出判定フラグのGetter、Setter
		/// </summary>
		public bool IsGlowEffectOn
		{
			// Defaults to on, independent of IsEffectOn.
			get { return is_glow_effect_on_; }
			set { is_glow_effect_on_ = value; }
		}
		
		/// <summary>
		/// バトルのUIタイプのGetter、Setter
		/// </summary>
		public BATTLE_UI_TYPE BattleUiType
		{
			// Unassigned, this is A because A is the enum's zero value.
			get { return battle_ui_type_; }
			set { battle_ui_type_ = value; }
		}
	}
}
