/*
 * Runs a one-state scene that warns the player that a raid has appeared and reports whether they
 * accepted. Initialize first loads the raid-emergence sound effect, then builds the warning UI
 * once loading is done. Audio loading is chained through a queue: Enter and each success or
 * failure callback from the audio manager call LoadNextQueue, and CreateUI runs when the queue is
 * empty. The OK and cancel handlers record the choice in is_ok_ and trigger the popup's close
 * animation. When the prefab's AnimatorTerminationReceiver fires, Next hides the UI, optionally
 * pops the scene, and passes is_ok_ to end_callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;
using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// レイド発生シーン
	/// </summary>
	public class RaidEmergenceFsm : CpSceneBaseWithTitlePanelFsm
	{

		/// <summary>
		/// シーン動作に渡すパラメータ.
		/// </summary>
		public class RaidEmergenceParam
		{
			/// <summary>
			/// Receives true when OK was chosen, and false after cancel or the back key.
			/// </summary>
			public System.Action<bool> end_callback;
			/// <summary>
			/// Used both to find the raid table row and to find the world dungeon; the default -1
			/// is kept as is.
			/// </summary>
			public int world_dungeon_id_ = -1;
			/// <summary>
			/// When true, Next pops this scene before invoking end_callback.
			/// </summary>
			public bool do_popscene_ = true;
		};

		protected override void InitStateTableImpl_ ()
		{
			SetStartState<Initialize> ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		/// <summary>
		/// 各処理定義
		/// </summary>

		private enum StateEvent : int
		{
			Finished,
		}

		protected class Initialize : StateBase, ICpAudioManagerListener
		{
			private RaidEmergenceFsm fsm_;
			private RaidEmergencePopup popup_;
			private GameObject ui_object_;
			private AnimatorTerminationReceiver receiver_;
			/// <summary>
			/// Stays false unless OnClickOk runs, so a cancel or back-key exit reports false.
			/// </summary>
			private bool	is_ok_;

			/// <summary>
			/// Holds audio URIs that are loaded one at a time by LoadNextQueue.
			/// </summary>
			private System.Collections.Generic.Queue<string>	load_audio_queue_;

			public override void Enter()
			{
				fsm_ = Owner as RaidEmergenceFsm;

				// The UI is not built here; CreateUI runs only after every queued sound has
				// finished loading or has failed.
				AudioLoade ();
			}
			private void CreateUI()
			{
				RaidEmergenceParam param = fsm_.StartParameter as RaidEmergenceParam;

				// The prefab root must carry an AnimatorTerminationReceiver, because receiver_ is
				// dereferenced further down.
				ui_object_ = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject> ("UI/Raid/RaidWarning")) as GameObject;
				fsm_.AddForeGroundCanvas (ui_object_);
				receiver_ = ui_object_.GetComponent<AnimatorTerminationReceiver>();

				var raid_table = RaidDetailTablePeer.GetDataByArrivalWorldDungeonId(param.world_dungeon_id_);
				var world_dungeon = fsm_.GetMasterData().GetWorldDungeonData(param.world_dungeon_id_);
				// The highest enemy level on the dungeon's field map, which the popup shows as
				// digit images.
				var lv = fsm_.GetMasterData ().GetDungeonEnemyHighLv (world_dungeon.FieldMapAssetId);
				var banner_path = raid_table.BannerName;

				// 背景を設定
				if( !string.IsNullOrEmpty (banner_path) )
				{
					// The popup exists only after the sprite load completes, so popup_ stays null
					// until then; the back key waits for it.
					fsm_.LoadSprite(banner_path, delegate (Sprite[] sprite)
					{
						// Only the first loaded sprite is used; an empty result still opens the
						// popup, with no banner.
						if(0 < sprite.Length) {
							popup_ = new RaidEmergencePopup(ui_object_.transform, fsm_, lv, sprite[0], OnClickCancel, OnClickOk);
						}
						else {
							popup_ = new RaidEmergencePopup(ui_object_.transform, fsm_, lv, null, OnClickCancel, OnClickOk);
						}
						// 出現音
						PlayOpenSE ();
						popup_.Open();
					});
				} else
				{
					popup_ = new RaidEmergencePopup(ui_object_.transform, fsm_, lv, null, OnClickCancel, OnClickOk);
					// 出現音
					PlayOpenSE ();
					popup_.Open();
				}

				// Ends the scene once the receiver reports that the close animation has
				// terminated, because the OK and cancel handlers only start that animation.
				receiver_.Callback = Next;

				// Androidの戻るキーを押したときの処理
				fsm_.SetOnPressBackKeyCallback( delegate ()
				{
					// Until the banner has loaded there is no popup yet, and the back key does nothing.
					if (popup_ == null) {
						return;
					}
					// The back key cancels and calls Next at once, without waiting for the close
					// animation.
					OnClickCancel ();
					Next ();
				});

			}
			private void PlayOpenSE()
			{
				fsm_.PlaySE (CpSoundEnum.kRaidEmergence);
			}

			public void OnClickOk()
			{
				is_ok_ = true;
				fsm_.PlaySE (CpSoundEnum.kOkSoundId);
				popup_.Close ();
			}

			public void OnClickCancel()
			{
				is_ok_ = false;
				fsm_.PlaySE (CpSoundEnum.kCancelSoundId);
				popup_.Close ();
			}

			public override void Exit()
			{
				UnityEngine.Object.Destroy (ui_object_);
			}

			private void Next()
			{
				RaidEmergenceFsm	fsm = Owner as RaidEmergenceFsm;
				RaidEmergenceParam	param = fsm.StartParameter as RaidEmergenceParam;

				ui_object_.SetActive (false);

				// The scene is popped before the callback runs, so the caller receives the result
				// after this scene has left the stack.
				if (param.do_popscene_) {
					fsm.PopScene ();
				}

				if (param.end_callback != null) {
					param.end_callback.Invoke(is_ok_);
				}
			}

			private void AudioLoade()
			{
				load_audio_queue_ = new System.Collections.Generic.Queue<string> ();

				AddAudio (CpSoundEnum.kRaidEmergence, false);
				// LoadNextQueue returns false on an empty queue, so if the sound effect has no
				// URI, the UI is created immediately.
				if (false == LoadNextQueue ()) {
					CreateUI ();
				}
			}

			private void AddAudio(string key, bool is_bgm) {
				string uri = string.Empty;

				if (is_bgm) {
					uri = fsm_.GetMasterData ().GetBgmUriPath (key);
				} else {
					uri = fsm_.GetMasterData ().GetSeUriPath (key);
				}

				// Empty URIs are skipped and never reach the audio manager.
				if( false == string.IsNullOrEmpty (uri))
				{
					load_audio_queue_.Enqueue (uri);
				}
			}

			public void	OnAudioLoadSuccess(string audio_name, object user_data)
			{
				if (false == LoadNextQueue ()) {
					CreateUI ();
				}
			}

			public void	OnAudioLoadFailed(string uri, object user_data)
			{
				// A failed load still advances the queue, so the warning appears even without its
				// sound.
				if (false == LoadNextQueue ()) {
					CreateUI ();
				}
			}
			
			// 次をロードします
			// まだ有る時は true を返す
			private bool LoadNextQueue()
			{
				if (0 == load_audio_queue_.Count) {
					return false;
				}

				// Passes this state as the listener, so the audio manager's callbacks come back to
				// OnAudioLoadSuccess or OnAudioLoadFailed.
				fsm_.GetAudioManager().Load( load_audio_queue_.Dequeue(), null, this);
				return true;
			}
		}
	}
}
