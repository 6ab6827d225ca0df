namespace SELLEVIK.Chopin
{
	using System;

	using UnityEngine;
	using UnityEngine.UI;
	using Core;

	/// <summary>
	/// アドベンチャーフェードクラス
	/// </summary>
	public class CpAdventureFade : MonoBehaviour, ICpGalsalorTweenListener
	{
		/// <summary>
		/// Its colour is the whole fade; alpha 0 means the fade object is deactivated.
		/// </summary>
		[SerializeField] private Image fade_image_; //< フェード用のImageComponentが付いたオブジェクトを指定
		
		CpGalsalorTween tween_;
		Action callback_;

		Color from_color_;
		Color to_color_;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="color">フェードの初期色指定</param>
		public void SetUp(Color color) {
			this.fade_image_.color = color;
			gameObject.SetActive ( true );
		}

		/// <summary>
		/// 動いているツイーンの停止
		/// </summary>
		public void Stop() {
			this.callback_ = null;
			if ( null != this.tween_ ) {
				this.tween_.Stop();
			}
		}

		/// <summary>
		/// 色を徐々に変化させる
		/// </summary>
		/// <param name="from_color">開始カラー</param>
		/// <param name="to_color">終了カラー</param>
		/// <param name="sec">変化に使う秒数</param>
		/// <param name="callback">変化完了時のコールバック</param>
		/// <param name="ease">アニメーションの展開指定</param>
		public void ChangeColor( Color from_color, Color to_color, float sec, float delay = 0f, Action callback = null, ICpEase ease = null )
		{
			// イメージの登録がなければシカト
			if ( null == this.fade_image_ ) { return; }

			// 動いているツイーンの停止
			this.Stop();

			// セカンド指定が 0 以下の場合は即時に色を切り替える
			if ( sec <= 0 ) {
				this.fade_image_.color = to_color;
				
				// アルファ0以下の場合はアクティブ無効にしてスルー
				if ( to_color.a != 0.0f ) {
					// Zero-duration fades still hide the object when the target is fully
					// transparent so it stops covering the screen.
					gameObject.SetActive ( true );
				} else {
					gameObject.SetActive ( false );
				}

				// コールバック指定があるなら実行して終了
				if ( callback  != null ) {
					callback();
				}
				return;
			}

			// ツイーンコンポーネントがない場合は作成
			if ( null == this.tween_ ) {
				// The tween component is added lazily on the first timed fade and reused
				// afterwards.
				this.tween_ = gameObject.AddComponent<CpGalsalorTween>();
				this.tween_.Listener = this;
			}

			// コールバックを記憶
			this.callback_ = callback;

			//　初期色と変化後の色を記憶
			this.from_color_ = from_color;
			this.to_color_ = to_color;

			// ツイーン制御
			var value_to = new CpGalsalorTweenValueTo();
			// The tween runs a plain 0 to 1 value; OnTweenUpdate maps it onto the two stored
			// colours.
			value_to.From = 0;
			value_to.To = 1;

			this.tween_.Tween = value_to;
			this.tween_.DurationTime = sec;
			this.tween_.DelayTime = delay;

			// 再生指定がなかったらデフォルトを設定
			if ( ease == null ) {
				ease = new CpEaseCubicOut();
			}
			this.tween_.Ease = ease;

			// 初期色をセット
			this.fade_image_.color = from_color;

			// 開始
			this.tween_.Play();
		}

		/// <summary>
		/// フェード用ツイーンが終了した場合に呼ばれる
		/// </summary>
		/// <param name="context">ツイーンコンテキスト</param>
		public void OnTweenComplete( CpGalsalorTween context )
		{	
			// カラーを代入
			this.fade_image_.color = this.to_color_;

			// アルファ0以下の場合はアクティブ無効にしてスルー
			if ( this.fade_image_.color.a <= 0 ) {
				// A fully transparent end colour deactivates the overlay.
				gameObject.SetActive ( false );
			}

			// コールバックがあるなら実行。
			if ( this.callback_ != null ) {
				var callback = this.callback_;
				// Cleared before the call so the callback runs once per fade.
				this.callback_ = null;
				callback();
			}
		}

		/// <summary>
		/// フェード用ツイーンが中断された場合に呼ばれる
		/// </summary>
		/// <param name="context">ツイーンコンテキスト</param>
		public void OnTweenPause( CpGalsalorTween context )
		{
		}

		/// <summary>
		/// ツイーン開始時に呼ばれる
		/// </summary>
		/// <param name="context"></param>
		public void OnTweenStart( CpGalsalorTween context )
		{
			gameObject.SetActive ( true );
		}

		/// <summary>
		/// フェード用ツイーンの更新処理
		/// </summary>
		/// <param name="value">0 〜 1 の値</param>
		/// <param name="context">ツイーンコンテキスト</param>
		public void OnTweenUpdate( float value, CpGalsalorTween context )
		{
			// Linear blend per channel: from (0,0,0,1) to (0,0,0,0) at value 0.25 gives alpha
			// 0.75.
			this.fade_image_.color = ( this.to_color_ - this.from_color_ ) * value + this.from_color_;
		}

		/// <summary>
		/// 破棄時に呼ばれる
		/// </summary>
		private void OnDestroy()
		{
		}
	}
}
