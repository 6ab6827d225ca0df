/*
 * Loads the quest BGM and one sound effect through the audio manager, one at a time, while a
 * loading overlay is shown. Each success or failure callback starts the next queued load, and the
 * done flag is set when the queue is empty. A coroutine polls that flag, then hides the overlay,
 * starts the BGM and sends Finished. A failed load is skipped rather than stopping the scene.
 */
namespace SELLEVIK.Chopin
{

	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class AudioLoad : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, SELLEVIK.Chopin.Audio.ICpAudioManagerListener
		{
			private CpQuestSceneFsm fsm_;
			private SELLEVIK.Chopin.Audio.CpAudioManager audio_manager_;

			private bool is_audio_loaded_;
			private System.Collections.Generic.Queue<string> load_audio_queue_;
			private System.Collections.IEnumerator audio_loaded_routine_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				audio_manager_ = fsm_.GetAudioManager();

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

				is_audio_loaded_ = false;

				load_audio_queue_ = new System.Collections.Generic.Queue<string>();

				this.AddAudio(CpSoundEnum.kQuestBgmId, true);
				this.AddAudio(CpSoundEnum.kQuestSoundId1, false);

				// 初回ロード開始
				if(!this.LoadNextQueue())
				{
					// When neither asset has a path, nothing loads and the coroutine can finish on
					// its first check.
					is_audio_loaded_ = true;
				}

				// The coroutine is kept in a field so that Exit can stop it.
				audio_loaded_routine_ = AudioLoaedCoroutine();
				fsm_.StartCoroutineCall(audio_loaded_routine_);
			}

			public override void Exit()
			{
				fsm_.StopCoroutineCall(audio_loaded_routine_);
			}

			private void AddAudio(string key, bool is_bgm)
			{
				var uri_path = string.Empty;

				if(is_bgm)
				{
					uri_path = fsm_.GetMasterData().GetBgmUriPath(key);
				}
				else
				{
					uri_path = fsm_.GetMasterData().GetSeUriPath(key);
				}

				// Assets with no path are skipped; if the queue is empty the flag is set as soon
				// as the first load is started in Enter.
				if(!string.IsNullOrEmpty(uri_path))
				{
					load_audio_queue_.Enqueue(uri_path);
				}
			}

			private System.Collections.IEnumerator AudioLoaedCoroutine()
			{
				// Polls once per yield until a listener callback or Enter marks loading done.
				while(!is_audio_loaded_)
				{
					yield return null;
				}

				fsm_.GetCommonLoading().Hide();

				// The flag is reset so the state starts clean when entered again.
				is_audio_loaded_ = false;

				fsm_.ChangeBGM(CpSoundEnum.kQuestBgmId, 0f, 1f);

				// 処理終了して次のステートへ
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			public void OnAudioLoadSuccess(string audio_name, object user_data)
			{
				if(!this.LoadNextQueue())
				{
					is_audio_loaded_ = true;
				}
			}

			/// <summary>
			/// A failure advances the queue just like a success, so one missing asset cannot stall
			/// the scene.
			/// </summary>
			public void OnAudioLoadFailed(string uri, object user_data)
			{
				if(!this.LoadNextQueue())
				{
					is_audio_loaded_ = true;
				}
			}

			/// <summary>
			/// Returns false when nothing is left. Otherwise it dequeues one path and starts
			/// loading it with this state as the listener, so only one load runs at a time.
			/// </summary>
			private bool LoadNextQueue()
			{
				if(load_audio_queue_.Count == 0)
				{
					return false;
				}

				audio_manager_.Load(load_audio_queue_.Dequeue(), null, this);

				return true;
			}
		}
	}
}
