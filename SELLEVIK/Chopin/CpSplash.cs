/*
 * Plays a timed logo fade on an Image and then raises OnEndEvent. SetUp makes the logo
 * transparent, wires the skip button and pauses any CpHeader ticker found in the scene. Exec
 * starts the SplashFade coroutine: a 0.5 s wait, a fade-in, a 1.25 s hold, then a fade-out. Skip
 * stops that coroutine if Exec has started it and raises OnEndEvent at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin {

	public class CpSplash : Graphic.ICpUIBase {

		public event Action OnEndEvent;

		[SerializeField, Tooltip("スキップボタン")]
		private Button skip_button_;

		[SerializeField, Tooltip("スクエニロゴ画像")]
		private Image square_zenvivel_image_;

		IEnumerator splash_fade_coroutine_;

		private void OnDestroy() {
			this.skip_button_.onClick.RemoveListener(this.OnClick_SkipButton);
		}

		public void SetUp() {
			// Start fully transparent so the first fade-in step is the first thing visible.
			this.square_zenvivel_image_.color = new Color(1, 1, 1, 0);
			
			// Clearing first means calling SetUp more than once still leaves a single skip
			// handler.
			this.skip_button_.onClick.RemoveAllListeners();
			this.skip_button_.onClick.AddListener(this.OnClick_SkipButton);

			CpHeader cp_header = UnityEngine.Object.FindObjectOfType<CpHeader>();
			if(cp_header != null && cp_header.Ticker != null){
				cp_header.Ticker.Pause();
			}
		}

		IEnumerator SplashFade()
		{
			Color color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			float wait_time = 0.0166f;
			// Each fade runs 60 * 0.6 = 36 steps. Each step adds 1/36 ≈ 0.0278 alpha and waits
			// 0.0166 s, so alpha goes from 0 to about 1 in roughly 0.6 s. The fade-out walks it
			// back to about 0.
			float a_add = 1.0f / (60 * 0.6f);

			yield return (new WaitForSeconds(0.5f));

			for (int i = 0 ; i < (60*0.6f) ; i++) {
				color.a += a_add;
				this.square_zenvivel_image_.color = color;
				yield return (new WaitForSeconds(wait_time));
			}

			yield return (new WaitForSeconds(1.25f));

			for (int i = 0 ; i < (60*0.6f) ; i++) {
				color.a -= a_add;	
				this.square_zenvivel_image_.color = color;
				yield return (new WaitForSeconds(wait_time));
			}

			if (OnEndEvent != null) {
				OnEndEvent();
			}
        }
	
		public override void Open()
		{
			base.gameObject.SetActive(true);
		}

		public override void Close()
		{
			base.gameObject.SetActive(false);
		}

		public void Exec(){
			this.splash_fade_coroutine_ = SplashFade();
			StartCoroutine(this.splash_fade_coroutine_);
		}

		/// <summary>
		/// Raises OnEndEvent whether or not the fade had started or finished.
		/// </summary>
		public void Skip(){
			if(null != this.splash_fade_coroutine_){
				StopCoroutine(this.splash_fade_coroutine_);
			}
			if (null != OnEndEvent) {
				OnEndEvent();
			}
		}

		private void OnClick_SkipButton() {			
			this.Skip();
		}
	}
}
