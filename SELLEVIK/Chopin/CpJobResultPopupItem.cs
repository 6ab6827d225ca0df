namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;

	/// <summary>
	/// ジョブ解放結果アイテム
	/// </summary>
	public class CpJobResultPopupItem : CpUIChangeSprite
	{
		/// <summary>
		/// The job release icon var.
		/// </summary>
		[Tooltip("icon")]
		[SerializeField]
		Image job_release_icon_var;

		/// <summary>
		/// The animation.
		/// </summary>
		[Tooltip("animation")]
		[SerializeField]
		Animator animation_;

		/// <summary>
		/// The job release text variable.
		/// </summary>
		[Tooltip("text")]
		[SerializeField]
		Text job_release_text_var;

		/// <summary>
		/// The animation info.
		/// </summary>
		AnimatorStateInfo animation_info_;

		/// <summary>
		/// The is animation.
		/// </summary>
		bool is_animation_;

		/// <summary>
		/// The on animation end.
		/// </summary>
		Action on_animation_end;

		/// <summary>
		///  初期化
		/// </summary>
		public void Setup(string uri, string job_text, Action call)
		{
			// Touches are ignored until the icon has loaded and the open animation has started.
			is_animation_ = false;

			SpriteLoadRequest(uri, job_release_icon_var.gameObject, LoadSuccess);
			job_release_text_var.text = job_text;
			this.on_animation_end = call;
		}

		/// <summary>
		/// Loads the success.
		/// </summary>
		void LoadSuccess()
		{
			is_animation_ = true;
			// Opening waits for the sprite load so the icon is never shown blank.
			animation_.SetTrigger("Open");
		}

		/// <summary>
		/// Skip this instance.
		/// </summary>
		void Skip()
		{
			animation_info_ = animation_.GetCurrentAnimatorStateInfo(0);

			// A tap only closes the popup once it rests in Idle; taps during the open animation do
			// nothing.
			if (animation_info_.fullPathHash == Animator.StringToHash("Base Layer.Idle")) {
				animation_.SetTrigger("Close");
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			if (is_animation_) {
				if (Input.touchCount == 1 && Input.touches [0].phase == TouchPhase.Ended) {
					Skip ();
				}
					
				animation_info_ = animation_.GetCurrentAnimatorStateInfo(0);
				// Reaching CloseEnd hides the popup and clears the flag first, so the callback
				// runs once only.
				if (animation_info_.fullPathHash == Animator.StringToHash("Base Layer.CloseEnd")) {
					animation_.gameObject.SetActive (false);
					is_animation_ = false;
					if (on_animation_end != null) {
						on_animation_end ();
					}
				}
			}
		}
	}
}
