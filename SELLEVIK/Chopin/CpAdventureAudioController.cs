/*
 * Loads, plays, stops and unloads adventure-part BGM and sound effects through the scene's
 * CpAudioManager. Callers pass master-data keys, and GetBgmFileName or GetSeFileName turns each
 * key into a file name by searching the BGM or SE table; that file name keys controller_dic_.
 * LoadBgm and LoadSe start asynchronous loads and raise a pending-load counter, and the listener
 * callbacks create the controllers and lower it, so a caller should wait for IsLoading to turn
 * false before playing. Controllers made by PlaySeCreate sit in a separate list that only
 * UnLoadSndAll releases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// アドベンチャーパートのBGMの音声制御
	/// </summary> 
	public class CpAdventureAudioController : ICpAudioManagerListener
	{
		#region メンバ変数
		/// <summary>
		/// ロード中フラグ
		/// </summary> 
		private bool is_loading_ = false;
		/// <summary>
		/// ロード中の件数
		/// </summary> 
		private int loading_count_ = 0;
		/// <summary>
		/// ロード済みの音声コントローラー
		/// </summary> 
		private Dictionary<string, CpAudioController> controller_dic_ = new Dictionary<string, CpAudioController>();
		/// <summary>
		/// 生成再生した効果音のコントローラー
		/// </summary> 
		private List<CpAudioController> se_controller_list_ = new List<CpAudioController>();
		#endregion

		#region staticメンバ変数
		/// <summary>
		/// サウンドマネージャー
		/// </summary> 
		private static CpAudioManager audio_manager_ = null;
		/// <summary>
		/// ゲームメインスクリプト
		/// </summary> 
		private static CpGameMain game_main_ = null;
		#endregion

		#region 外部公開メソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpAdventureAudioController()
		{
		}

		/// <summary>
		/// ロード中判定
		/// </summary>
		public bool IsLoading()
		{
			// True while at least one load started by LoadBgm or LoadSe has not yet reported
			// success or failure through the listener callbacks.
			return is_loading_;
		}

		/// <summary>
		/// BGMロード
		/// </summary> 
		public void LoadBgm(string name, uint category_id)
		{
			string file_name = GetBgmFileName(name);
			// A file name already present in controller_dic_ skips the load, so calling LoadBgm
			// again for a loaded track does no work and leaves the counter unchanged.
			if (controller_dic_.ContainsKey(file_name) == false)
			{
				string bgm_path = GetGameMain().MasterData.GetBgmUriPath(name);
				// A counter backs the flag, so it stays set until every load in flight has
				// completed or failed.
				loading_count_++;
				is_loading_ = true;
				// OnAudioLoadSuccess casts its user_data to uint and uses it as the category when
				// creating the controller.
				GetAudioManager().Load(bgm_path, category_id, this);
			}
		}

		/// <summary>
		/// 効果音ロード
		/// </summary> 
		public void LoadSe(string name, uint category_id)
		{
			string file_name = GetSeFileName(name);
			if (controller_dic_.ContainsKey(file_name) == false)
			{
				string se_path = GetGameMain().MasterData.GetSeUriPath(name);
				loading_count_++;
				is_loading_ = true;
				GetAudioManager().Load(se_path, category_id, this);
			}
		}

		/// <summary>
		/// BGM再生
		/// </summary> 
		public void PlayBgm(string name, float fade_time)
		{
			string file_name = GetBgmFileName(name);
			// An unknown or deleted key resolves to an empty string, which turns this call into a
			// no-op.
			if (string.IsNullOrEmpty(file_name))
			{
				return;
			}
			if (controller_dic_.ContainsKey(file_name))
			{
				// A name that was never loaded, or whose load is still in flight, has no entry
				// yet, so playing it does nothing.
				controller_dic_[file_name].Play(fade_time);
			}
		}

		/// <summary>
		/// BGM停止
		/// </summary> 
		public void StopBgm(string name, float fade_time)
		{
			string file_name = GetBgmFileName(name);
			if (string.IsNullOrEmpty(file_name))
			{
				return;
			}
			if (controller_dic_.ContainsKey(file_name))
			{
				// Only a playing controller is told to stop, so stopping a silent track starts no
				// fade.
				if (controller_dic_[file_name].IsPlaying)
				{
					controller_dic_[file_name].Stop(fade_time);
				}
			}
		}

		/// <summary>
		/// BGMアンロード
		/// </summary> 
		public void UnLoadBgm(string name)
		{
			string file_name = GetBgmFileName(name);
			if (string.IsNullOrEmpty(file_name))
			{
				return;
			}
			if (controller_dic_.ContainsKey(file_name))
			{
				// The track is stopped without a fade because its controller is destroyed right
				// after.
				if (controller_dic_[file_name].IsPlaying)
				{
					controller_dic_[file_name].Stop();
				}
				// The controller is destroyed before its asset is unloaded, and the entry is
				// removed last so a later LoadBgm of the same key loads it again.
				GetAudioManager().Destroy(controller_dic_[file_name]);
				GetAudioManager().Unload(file_name);
				controller_dic_.Remove(file_name);
			}
		}

		/// <summary>
		/// 効果音再生
		/// </summary> 
		public void PlaySe(string name, float fade_time)
		{
			string file_name = GetSeFileName(name);
			if (string.IsNullOrEmpty(file_name))
			{
				return;
			}
			if (controller_dic_.ContainsKey(file_name))
			{
				if (controller_dic_[file_name].IsPlaying)
				{
					// Stopping first makes the play below start the effect again from a stopped
					// state.
					controller_dic_[file_name].Stop();
				}
				controller_dic_[file_name].Play(fade_time);
			}
		}

		/// <summary>
		/// 効果音再生
		/// </summary> 
		public void PlaySeCreate(string name)
		{
			string file_name = GetSeFileName(name);
			// Each call creates a new controller with a fixed category value instead of reusing
			// controller_dic_, and keeps it in se_controller_list_ until UnLoadSndAll.
			var controller = GetAudioManager().Create(file_name, 0x40000000u);
			if (controller != null)
			{
				controller.Play();
				se_controller_list_.Add(controller);
			}
		}

		/// <summary>
		/// 効果音停止
		/// </summary> 
		public void StopSe(string name, float fade_time)
		{
			string file_name = GetSeFileName(name);
			if (string.IsNullOrEmpty(file_name))
			{
				return;
			}
			if (controller_dic_.ContainsKey(file_name))
			{
				if (controller_dic_[file_name].IsPlaying)
				{
					controller_dic_[file_name].Stop(fade_time);
				}
			}
		}

		/// <summary>
		/// 効果音アンロード
		/// </summary> 
		public void UnLoadSe(string name)
		{
			string file_name = GetSeFileName(name);
			if (string.IsNullOrEmpty(file_name))
			{
				return;
			}
			if (controller_dic_.ContainsKey(file_name))
			{
				GetAudioManager().Destroy(controller_dic_[file_name]);
				GetAudioManager().Unload(file_name);
				controller_dic_.Remove(file_name);
			}
		}

		/// <summary>
		/// ロード済みの音を全部Unloadする
		/// </summary>
		public void UnLoadSndAll()
		{
			// The loop reads a fixed snapshot of the keys, and all entries are dropped together by
			// Clear after the loop.
			string[] unload_list = new string[controller_dic_.Count];
			controller_dic_.Keys.CopyTo(unload_list, 0);
			foreach (string file_name in unload_list)
			{
				if (controller_dic_[file_name].IsPlaying)
				{
					controller_dic_[file_name].Stop();
				}
				GetAudioManager().Destroy(controller_dic_[file_name]);
				GetAudioManager().Unload(file_name);
			}
			controller_dic_.Clear();

			for (int i = 0; i < se_controller_list_.Count; i++)
			{
				if (se_controller_list_[i].IsPlaying)
				{
					se_controller_list_[i].Stop();
				}
				// The name is read before Destroy so it is still at hand for Unload.
				string name = se_controller_list_[i].Name;
				GetAudioManager().Destroy(se_controller_list_[i]);
				GetAudioManager().Unload(name);
			}
			se_controller_list_.Clear();
		}
		#endregion

		#region 内部限定メソッド
		/// <summary>
		/// ゲームメイン取得
		/// </summary> 
		private CpGameMain GetGameMain()
		{
			if (null == game_main_)
			{
				// The result is cached in a static field shared by every instance; with Unity's
				// overloaded equality a destroyed object compares equal to null, so the search
				// runs again once the cached object is gone.
				game_main_ = UnityEngine.Object.FindObjectOfType<CpGameMain>();
			}
			return game_main_;
		}

		/// <summary>
		/// サウンドマネージャー取得
		/// </summary> 
		private CpAudioManager GetAudioManager()
		{
			if (null == audio_manager_)
			{
				audio_manager_ = UnityEngine.Object.FindObjectOfType<CpAudioManager>();
			}
			return audio_manager_;
		}

		/// <summary>
		/// BGMファイル名を取得
		/// </summary> 
		private string GetBgmFileName(string key_name)
		{
			// マスターデータからBGMファイルを取得
			var bgm_data = GetGameMain().MasterData.AllBgmTable;
			if (bgm_data == null)
			{
				return string.Empty;
			}
			// The first record whose key matches and that is not flagged as deleted is used; a
			// missing table or record yields an empty string.
			var bgm_info = bgm_data.GetAllData.Find(bgm => bgm.BgmKey == key_name && !bgm.DeleteFlg);
			if (bgm_info == null)
			{
				return string.Empty;
			}
			return bgm_info.Filename;
		}

		/// <summary>
		/// 効果音ファイル名を取得
		/// </summary> 
		private string GetSeFileName(string key_name)
		{
			// マスターデータから効果音ファイルを取得
			var se_data = GetGameMain().MasterData.AllSeTable;
			if (se_data == null)
			{
				return string.Empty;
			}
			var se_info = se_data.GetAllData.Find(se => se.SeKey == key_name && !se.DeleteFlg);
			if (se_info == null)
			{
				return string.Empty;
			}
			return se_info.Filename;
		}

		/// <summary>
		/// ロード完了時のリスナーコールバック
		/// </summary> 
		public void OnAudioLoadSuccess(string audio_name, object user_data)
		{
			// user_data is unboxed as uint, so a value of any other type makes this cast throw.
			uint category_id = (uint)user_data;
			// When two loads of one key were started before either finished, only the first
			// completion creates and stores a controller.
			if (controller_dic_.ContainsKey(audio_name) == false)
			{
				var controller = GetAudioManager().Create(audio_name, category_id);
				if (controller != null)
				{
					controller_dic_.Add(audio_name, controller);
				}
			}
			// The counter drops on success even when Create returned null; e.g. with two loads
			// pending, one success leaves 1 and IsLoading true, and the next brings it to 0 and
			// clears the flag.
			loading_count_--;
			is_loading_ = loading_count_ > 0;
		}

		/// <summary>
		/// ロード失敗時のリスナーコールバック
		/// </summary> 
		public void OnAudioLoadFailed(string uri, object user_data)
		{
			// A failed load lowers the counter the same way as a success, so IsLoading still turns
			// false even though nothing was stored.
			loading_count_--;
			is_loading_ = loading_count_ > 0;
		}
		#endregion
	}
}
