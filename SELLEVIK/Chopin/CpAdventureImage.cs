namespace SELLEVIK.Chopin
{
	using System;

	using UnityEngine;
	using UnityEngine.UI;	

	using SELLEVIK.Chopin.Core;

	public class CpAdventureImage : MonoBehaviour, ICpGalsalorTweenListener
	{
		private Image image_;
		private CpGalsalorTween tween_;
		private Action tweenCompleteCallback_;

		private Color from_color_;
		private Color to_color_;
		private bool is_color_tween_;

		/// <summary>
		/// One move description is reused for every position tween on this image.
		/// </summary>
		private CpGalsalorTweenMoveTo move_to_tween_ = new CpGalsalorTweenMoveTo();


		public Image Image
		{
			get { return image_; }
		}

		public void SetUp()
		{
			if(image_ == null)
			{
				image_ = GetComponent<Image>();
			}
		}

		public void SetImage(Sprite image)
		{
			image_.sprite = image;
			image_.SetNativeSize();
			// Resetting both world and local position leaves the image at its parent's origin at
			// native size and unit scale.
			gameObject.transform.position = new Vector3(0f,0f,0f);
			gameObject.transform.localPosition = new Vector3(0f,0f,0f);
			gameObject.transform.localScale = new Vector3(1f,1f,1f);

		}
		
		/// <summary>
		/// 動いているツイーンの停止
		/// </summary>
		public void Stop() {
			this.tweenCompleteCallback_ = null;
			
			if ( null != this.tween_ ) {
				this.tween_.Stop();
			}
		}

		public void ChangePositionTween(Vector3 to_pos, float sec, ICpEase ease = null, Action callback = null )
		{
			move_to_tween_.IsLocal = true;
			move_to_tween_.Start = move_to_tween_.IsLocal ? gameObject.transform.localPosition : gameObject.transform.position;
			move_to_tween_.End = to_pos;
			// The tween component is created on first use by either kind of tween.
			if ( null == this.tween_ ) {
				this.tween_ = gameObject.AddComponent<CpGalsalorTween>();
			}
			// A colour fade still running keeps its colour steps; Play below does not restart it.
			if ( tween_.Status != CpTweenStatus.Running ) { this.is_color_tween_ = false; }
			tween_.DurationTime = sec;
			tween_.Ease = ease;
			tween_.Tween = move_to_tween_;
			// Position tweens replace any completion callback left by ChangeColor.
			this.tweenCompleteCallback_ = callback;
			tween_.Listener = this;
			tween_.Play();
		}

		/// <summary>
		/// 色を徐々に変化させる
		/// </summary>
		/// <param name="from_color">開始カラー</param>
		/// <param name="to_color">終了カラー</param>
		/// <param name="sec">変化に使う秒数</param>
		/// <param name="callback">変化完了時のコールバック</param>
		/// <param name="ease">アニメーションの展開指定</param>
		public void ChangeColor( Color from_color, Color to_color, float sec, Action callback = null, ICpEase ease = null )
		{
			// イメージの登録がなければシカト
			if ( null == this.image_ ) { return; }
			
			// 秒数指定が 0 以下だったら一瞬で色を切り替える
			if ( sec <= 0 ) {
				this.image_.color = to_color;
				
				if ( callback != null ) {
					callback();
				}

				return;
			}

			// ツイーンコンポーネントがない場合は作成
			if ( null == this.tween_ ) {
				// Added lazily and shared with position tweens, so starting one kind of tween
				// replaces the other.
				this.tween_ = gameObject.AddComponent<CpGalsalorTween>();
				this.tween_.Listener = this;
			}

			// 記憶
			this.tweenCompleteCallback_ = callback;
			this.is_color_tween_ = true;
			this.from_color_ = from_color;
			this.to_color_ = to_color;
			
			// ツイーン制御
			var value_to = new CpGalsalorTweenValueTo();
			value_to.From = 0;
			value_to.To = 1;
			 
			this.tween_.Tween = value_to;
			this.tween_.DurationTime = sec;
			
			if ( ease == null ) {
				ease = new CpEaseCubicOut();
			}
			this.tween_.Ease = ease;
			
			// 初期色をセット
			this.image_.color = from_color;
			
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
			if ( this.is_color_tween_ ) { this.image_.color = this.to_color_; }
			
			// アルファ値が0以下だったら非アクティブにする
			if ( this.is_color_tween_ && this.image_.color.a <= 0 ) {
				// Fading to alpha 0 hides the object; OnTweenStart reactivates it on the next
				// tween.
				gameObject.SetActive(false);
			}

			// コールバックがあるなら実行。
			if ( this.tweenCompleteCallback_ != null ) {
				Action callback = this.tweenCompleteCallback_;
				this.tweenCompleteCallback_ = null;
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
			if ( !this.is_color_tween_ ) { return; }
			this.image_.color = ( this.to_color_ - this.from_color_ ) * value + this.from_color_;
		}
		
		/// <summary>
		/// 破棄時に呼ばれる
		/// </summary>
		void OnDestroy()
		{
		}


	}
}
