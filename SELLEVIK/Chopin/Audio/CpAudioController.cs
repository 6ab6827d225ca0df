/*
 * Drives one sound from a bank through the SdLibAPI sound system, with sound_id_ as the live
 * handle and 0 meaning none. Play creates the sound and fades it in to the stored volume, while
 * Stop, Pause and Resume pass their fade times to the library in milliseconds. Update must be
 * called regularly so that a sound ending by itself, or after a faded stop, reports OnAudioStop
 * and clears the handle.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin.Audio {

	public class CpAudioController {
		/// <summary>A sound made to play once, in the BGM category.</summary>
		public enum PlayType : uint {
			ONCE = CpAudioCategory.CpBgm,
		}

		/// <summary>
		/// Held weakly so the controller does not keep the listener alive; callbacks are skipped
		/// once it has been collected.
		/// </summary>
		protected WeakReference listener_;

		private string name_;
		private Int32 bank_id_;
		private Int32 sound_id_;
		private Single volume_;


		public CpAudioController(string name, Int32 bank_id) {
			name_		= name;
			bank_id_	= bank_id;
			sound_id_	= 0;
			listener_	= null;
			volume_		= 1.0f;
		}


		public virtual float Volume {
			get { return volume_; }
			// Clamped to 0..1, so 1.5 is stored as 1; a live sound changes at once, otherwise the
			// value waits for the next Play.
			set { volume_ = SetVolume( value ); }
		}

		public string Name {
			get { return name_; }
		}

		public virtual bool IsPlaying {
			get { return sound_id_ != 0 && SdLibAPI.SdSoundSystem_SoundCtrl_IsExist( sound_id_ ) != 0; }
		}

		public virtual bool IsPausing {
			get { return sound_id_ != 0 && SdLibAPI.SdSoundSystem_SoundCtrl_IsPaused( sound_id_ ) != 0; }
		}

		public void SetListener( ICpAudioListener listener ) {
			listener_	= new WeakReference( listener );
		}

		private Single SetVolume( float volume ) {
			volume = Mathf.Clamp( volume, 0.0f, 1.0f );

			if ( sound_id_ == 0 ) {
				return volume;
			}

			SdLibAPI.SdSoundSystem_SoundCtrl_SetVolume( sound_id_, volume, 0 );

			return volume;
		}

		public void Play() {
			Play( 0.0f );
		}

		public virtual void Play( float fade_time ) {
			if ( IsPlaying ) {
				return;
			}

			sound_id_	= SdLibAPI.SdSoundSystem_CreateSound( bank_id_, 0 );
			if ( sound_id_ == 0 ) {
				return;
			}

			// Seconds become milliseconds, so 0.5 gives a 500 ms fade from silence up to volume_.
			SdLibAPI.SdSoundSystem_SoundCtrl_StartFadeIn( sound_id_, ( int )( fade_time * 1000.0f ), 0.0f, volume_, 0 );

			if ( listener_ != null && listener_.IsAlive ) {
				( ( ICpAudioListener ) listener_.Target ).OnAudioPlay( this );
			}
		}

		public void Stop() {
			Stop( 0.0f );
		}

		public virtual void Stop( float fade_time ) {
			if ( IsPlaying == false ) {
				return;
			}

			SdLibAPI.SdSoundSystem_SoundCtrl_Stop( sound_id_, ( int )( fade_time * 1000.0f ) );

			// A faded stop keeps the handle, so Update later sees the end and sends the
			// notification.
			if ( fade_time > 0.0f ) {
				return;
			}

			if ( listener_ != null && listener_.IsAlive ) {
				( ( ICpAudioListener ) listener_.Target ).OnAudioStop( this );
			}

			// 即終了時のみフェードアウトタイマーが0以下の値
			sound_id_	= 0;
		}

		public void Pause() {
			Pause( 0.0f );
		}

		public virtual void Pause( float fade_time ) {
			if ( IsPausing ) {
				return;
			}

			SdLibAPI.SdSoundSystem_SoundCtrl_SetPause( sound_id_, 1, ( int )( fade_time * 1000.0f ) );
		}

		public void Resume() {
			Resume( 0.0f );
		}

		public virtual void Resume( float fade_time ) {
			if ( IsPausing == false ) {
				return;
			}

			SdLibAPI.SdSoundSystem_SoundCtrl_SetPause( sound_id_, 0, ( int )( fade_time * 1000.0f ) );
		}

		public virtual void Update() {
			if ( sound_id_ == 0 ) {
				return;
			}

			// Covers both a natural end and the finish of a faded Stop.
			if ( IsPlaying == false ) {
				// 再生が終了している場合
				if ( listener_ != null && listener_.IsAlive ) {
					( ( ICpAudioListener ) listener_.Target ).OnAudioStop( this );
				}

				sound_id_	= 0;
			}
		}

	}
	
}
