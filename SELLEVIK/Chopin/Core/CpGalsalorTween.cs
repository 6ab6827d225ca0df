/*
 * Drives a single number from StartValue over DurationTime, using the component's enabled flag as
 * its running state so that Unity calls Update or FixedUpdate only while a tween plays. Play
 * stamps a start time, then calls the ICpTween's StartTween and sends the listener's start event.
 * Each frame, DoUpdate folds elapsed time according to Loop, passes it through the ICpEase, and
 * hands the result to UpdateTween and the listener. Pause records elapsed time so that a later
 * Play resumes from it. Completion, Stop and a missing ease object disable the component and send
 * the complete event.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// 疑似Tweenエンジンです。かわいいですｗ
	/// </summary>
	[AddComponentMenu("Chopin/その他/那珂Tween")]
	public class CpGalsalorTween : MonoBehaviour
	{
		private ICpEase ease_object_;
		
		/// <summary>
		/// イージング処理を呼ぶ対象です。
		/// </summary>
		public ICpEase Ease
		{
			get
			{
				return ease_object_;
			}
			set
			{
				ease_object_ = value;
			}
		}
		
		private ICpTween tween_object_;
		
		/// <summary>
		/// 那珂Tweenの実際の呼び出し先となるインターフェースです。
		/// </summary>
		public ICpTween Tween
		{
			get
			{
				return tween_object_;
			}
			set
			{
				tween_object_ = value;
			}
		}
		
		private ICpGalsalorTweenListener listener_;
		
		/// <summary>
		/// イベントを受け取るリスナーです。
		/// </summary>
		public ICpGalsalorTweenListener Listener
		{
			get
			{
				return listener_;
			}
			set
			{
				listener_ = value;
			}
		}
		
		private float duration_time_ = 1.0f;
		
		/// <summary>
		/// イージング処理を実行する時間です。
		/// </summary>
		public float DurationTime
		{
			get
			{
				return duration_time_;
			}
			set
			{
				duration_time_ = value;
			}
		}
		
		private float delay_time_;
		
		/// <summary>
		/// 那珂Tweenを実行する際の待ち時間です。
		/// </summary>
		public float DelayTime
		{
			get
			{
				return delay_time_;
			}
			set
			{
				delay_time_ = value;
			}
		}
		
		private float start_time_;
		private float pause_time_ = 0.0f;
		
		private float start_value_;
		
		public float StartValue
		{
			get
			{
				return start_value_;
			}
			set
			{
				start_value_ = value;
			}
		}
		
		private float end_value_ = 1.0f;
		
		/// <summary>
		/// 那珂Tweenの終了値です。
		/// </summary>
		public float EndValue
		{
			get
			{
				return end_value_;
			}
			set
			{
				end_value_ = value;
			}
		}
		
		private bool is_clamp_ = true;
		
		/// <summary>
		/// Clampするかどうかです。
		/// </summary>
		public bool IsClamp
		{
			get
			{
				return is_clamp_;
			}
			set
			{
				is_clamp_ = value;
			}
		}
		
		private bool use_fixed_update_ = false;
		
		public bool UseFixedUpdate
		{
			get
			{
				return use_fixed_update_;
			}
			set
			{
				use_fixed_update_ = value;
			}
		}
		
		private bool is_paused_ = false;
		
		/// <summary>
		/// The enabled flag is checked first, so Pausing requires is_paused_ to be set while the
		/// component is disabled, which only Pause produces.
		/// </summary>
		public CpTweenStatus Status
		{
			get
			{
				if (this.enabled == true) {
					return CpTweenStatus.Running;
				} else if (is_paused_ == true) {
					return CpTweenStatus.Pausing;
				} else {
					return CpTweenStatus.Stopping;
				}
			}
		}
		
		private CpTweenLoopType loop_type_;
		
		public CpTweenLoopType Loop
		{
			get
			{
				return loop_type_;
			}
			
			set
			{
				loop_type_ = value;
			}
		}
		
		/// <summary>
		/// 対象のTweenを再生をします。
		/// </summary>
		public void Play()
		{
			if( this.Status == CpTweenStatus.Pausing )
			{
				// pause_time_ holds the elapsed time at the pause; passing it as the offset makes
				// Play(float) rebuild start_time_ so the tween continues from there.
				Play(pause_time_);
				return;
			}
			Play(0.0f);
		}
		
		/// <summary>
		/// 那珂Tweenの再生処理をします。
		/// すでに再生中である場合は無効です。
		/// </summary>
		/// <param name="offset_time">開始オフセット時間です（秒数）</param>
		public void Play(float offset_time)
		{
			if( this.Status == CpTweenStatus.Running ) return;
			if( tween_object_ == null || ease_object_ == null ) return;
			// A resume keeps a negative offset, so a tween paused inside its delay waits out the rest.
			if( offset_time < 0 && this.Status != CpTweenStatus.Pausing ) offset_time = 0;
			bool is_resume = this.Status == CpTweenStatus.Pausing;
			// Example: Time.time 10, delay 0.5 and offset 0 give start_time_ 10.5, so elapsed time
			// stays negative for half a second. A resume adds no delay because pause_time_ already
			// accounts for it.
			start_time_ = Time.time - offset_time + (is_resume ? 0.0f : delay_time_);
			this.enabled = true;
			if( !is_resume )
			{
				// StartTween and the start event run only on a fresh start, not on a resume.
				tween_object_.StartTween(this);
				// スタートのイベントを送出します。
				this.DispatchStartEvent();
			}
			is_paused_ = false;
		}
		
		public void Stop()
		{
			is_paused_ = false;
			this.enabled = false;
			// Stop sends the complete event even when the tween was not running.
			this.DispatchCompleteEvent();
		}
		
		public void Pause()
		{
			// 稼働していないときはポーズできない
			if( this.Status != CpTweenStatus.Running ) return;
			is_paused_ = true;
			// ポーズした時間をキャッシュしておく
			pause_time_ = Time.time - start_time_;
			this.enabled = false;
			this.DispatchPauseEvent();
		}
		
		void Awake()
		{
			// Starts disabled, so no update runs until Play sets enabled.
			this.enabled = false;
		}
		
		void Update()
		{
			// UseFixedUpdate chooses which one of Update and FixedUpdate advances the tween; both
			// read Time.time.
			if (use_fixed_update_ == true) return;
			this.DoUpdate();
		}
		
		void FixedUpdate()
		{
			if (use_fixed_update_ == false) return;
			this.DoUpdate();
		}
		
		private void DoUpdate()
		{
			// イージングオブジェクトが無かったらOut
			if( ease_object_ == null )
			{
				this.enabled = false;
				// コンプリートのイベントを送出します。
				this.DispatchCompleteEvent();
				return;
			}
			// 経過時間を計算
			float t = Time.time - start_time_;

			// 往復ができる
			if( loop_type_ == CpTweenLoopType.PingPong )
			{
				// 2周目になったら0に戻して処理を止める
				if( t >= 2.0f * duration_time_ )
				{
					// PingPong example: duration 1 and t 1.25 fold to 1 − 0.25 = 0.75, running the
					// curve backward in the second lap. At 2 or more, t resets to 0 and the check
					// further down ends the tween.
					t = 0.0f;
				}else{
					// 折り返しであれば戻す
					if( t > duration_time_ ) t = duration_time_ - Mathf.Clamp(t, 0.0f, 2.0f * duration_time_) % duration_time_;
				}
			}else if( loop_type_ == CpTweenLoopType.Loop ){
				// ループ（普通に1からセットする）
				if( t > duration_time_ ) t %= duration_time_;
			}
			
			// 遅延時間が指定されていたら、遅れて発火させる
			if( t < 0.0f && loop_type_ == CpTweenLoopType.None ) return;
			
			// Only a non-looping tween returns early while t is negative. With Loop or PingPong
			// the delay period still sends updates, held at curve time 0 when IsClamp is set, and
			// passed through unclamped otherwise.
			float tt = this.is_clamp_ ? Mathf.Clamp(t, 0.0f, duration_time_) : t;
			// イージングエンジンを使って補間計算をする
			float current = (float)ease_object_.DoEasing(tt, duration_time_, start_value_, end_value_, this);
			
			//値を計算する
			tween_object_.UpdateTween( current, this );
			// アップデートのイベントを送出します。
			this.DispatchUpdateEvent(current);
			
			// 時間になったらやめる
			if(tt >= duration_time_ && loop_type_ == CpTweenLoopType.None ){
				// A non-looping tween ends on the frame its curve time reaches duration_time,
				// after that final value has been sent.
				this.enabled = false;
				// コンプリートのイベントを送出します。
				this.DispatchCompleteEvent();
				return;
			}
			
			// 折り返しであり、２周したら終わる
			if( Time.time - start_time_ >= 2.0f * duration_time_ && loop_type_ == CpTweenLoopType.PingPong )
			{
				// This check uses raw elapsed time rather than the folded t, so a PingPong tween
				// stops after two full durations.
				this.enabled = false;
				// コンプリートのイベントを送出します。
				this.DispatchCompleteEvent();
				return;
			}			
		}
		
		private void DispatchStartEvent()
		{
			// Each dispatcher does nothing when no listener is set.
			if( listener_ == null ) return;
			listener_.OnTweenStart(this);
		}
		
		private void DispatchUpdateEvent(float value)
		{
			if( listener_ == null ) return;
			listener_.OnTweenUpdate(value, this);
		}
		
		private void DispatchCompleteEvent()
		{
			if( listener_ == null ) return;
			listener_.OnTweenComplete(this);
		}
		
		private void DispatchPauseEvent()
		{
			if( listener_ == null ) return;
			listener_.OnTweenPause(this);
		}
	}
}
