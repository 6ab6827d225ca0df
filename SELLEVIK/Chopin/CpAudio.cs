using UnityEngine;

using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 音声処理
	/// </summary> 
	[CpLuaClass]
	public class CpAudio
	{
		#region　ステートパターンの定義
		/// <summary> 音声制御アドベンチャー側 </summary> 
		private static CpAdventureAudioController adv_audio_controller_ = new CpAdventureAudioController();
		#endregion

		#region 外部公開メソッド
		/// <summary>
		/// ロード中判定
		/// </summary>
		public static bool IsLoading()
		{
			// Every static entry point forwards to one shared controller, so all scripts see the
			// same loaded sounds and the same loading flag.
			return adv_audio_controller_.IsLoading();
		}

		/// <summary>
		/// BGMロード
		/// </summary> 
		public static void LoadBgm(string name, uint category_id)
		{
			adv_audio_controller_.LoadBgm(name, category_id);
		}

		/// <summary>
		/// 効果音ロード
		/// </summary> 
		public static void LoadSe(string name, uint category_id)
		{
			adv_audio_controller_.LoadSe(name, category_id);
		}

		/// <summary>
		/// BGM再生
		/// </summary> 
		public static void PlayBgm(string name, float fade_time)
		{
			adv_audio_controller_.PlayBgm(name, fade_time);
		}

		/// <summary>
		/// BGM停止
		/// </summary> 
		public static void StopBgm(string name, float fade_time)
		{
			adv_audio_controller_.StopBgm(name, fade_time);
		}

		/// <summary>
		/// BGMアンロード
		/// </summary> 
		public static void UnLoadBgm(string name)
		{
			adv_audio_controller_.UnLoadBgm(name);
		}

		/// <summary>
		/// ロード済みの音を全部Unloadする
		/// </summary>
		public static void UnLoadSndAll()
		{
			adv_audio_controller_.UnLoadSndAll();
		}

		/// <summary>
		/// 効果音再生
		/// </summary> 
		public static void PlaySe(string name, float fade_tiem)
		{
			// Unlike PlaySeCreate, this plays the single preloaded instance and needs LoadSe to
			// have completed first.
			adv_audio_controller_.PlaySe(name, fade_tiem);
		}

		/// <summary>
		/// 効果音停止
		/// </summary> 
		public static void StopSe(string name, float fade_tiem)
		{
			adv_audio_controller_.StopSe(name, fade_tiem);
		}

		/// <summary>
		/// 効果音再生
		/// </summary> 
		public static void PlaySeCreate(string name)
		{
			// Needs no LoadSe; each call adds an instance that stays held until UnLoadSndAll.
			adv_audio_controller_.PlaySeCreate(name);
		}

		/// <summary>
		/// 効果音アンロード
		/// </summary> 
		public static void UnLoadSe(string name)
		{
			adv_audio_controller_.UnLoadSe(name);
		}

		#endregion
	}

}
