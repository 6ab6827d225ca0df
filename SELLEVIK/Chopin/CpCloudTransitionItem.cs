using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 画面遷移演出 雲.
	/// </summary>
	public class CpCloudTransitionItem : Graphic.ICpUIBase
	{
		/// <summary>
		/// アニメーター.
		/// </summary>
		[SerializeField] private Animator animator_ = null;

		/// <summary>
		/// アニメーション中か.
		/// </summary>
		private bool is_animation_ = false;

		/// <summary>
		/// アニメーション終了時の処理.
		/// </summary>
		private System.Action on_animation_end_ = null;

		/// <summary>
		/// 開けるアニメーションか.
		/// </summary>
		private bool is_open_animation_ = true;

		/// <summary>
		/// 現在ステート名.
		/// </summary>
		private string name_ = string.Empty;

		/// <summary>
		/// アニメーション中か.
		/// </summary>
		public bool IsAnimation { get { return is_animation_; } }

		/// <summary>
		/// 開けるアニメーションか.
		/// </summary>
		public bool IsOpenAnimation { get { return is_open_animation_; } }

		/// <summary>
		/// Hidden until a close animation brings it up.
		/// </summary>
		private void Awake()
		{
			// 初期化.
			Close();
		}

		/// <summary>
		/// 開く.
		/// </summary>
		public override void Open()
		{
			gameObject.SetActive(true);

			// 最前面化.
			transform.SetAsLastSibling();
		}

		/// <summary>
		/// 閉じる.
		/// </summary>
		public override void Close()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 開けるアニメーション開始.
		/// </summary>
		/// <param name="callback">終了時の処理.</param>
		public void StartOpenAnimation(System.Action callback = null)
		{
			// アニメーション終了時の処理記憶.
			on_animation_end_ = callback;

			// すでに表示していたら何もしない.
			if (is_open_animation_)
			{
				if (on_animation_end_ != null)
				{
					on_animation_end_();
				}

				return;
			}

			// 開いた場合にアクティブ状態を解除する.
			name_ = "OpenEnd";
			// is_open_animation_ starts true, so the first StartOpenAnimation returns at once
			// through the callback path without animating.
			animator_.SetTrigger("open");
			is_animation_ = true;
			is_open_animation_ = true;
		}

		/// <summary>
		/// 閉けるアニメーション開始.
		/// </summary>
		/// <param name="callback">終了時の処理.</param>
		public void StartCloseAnimation(System.Action callback)
		{
			// アニメーション終了時の処理記憶.
			on_animation_end_ = callback;

			// すでに閉じていたら何もしない.
			if (!is_open_animation_)
			{
				// Calls back at once when already closed; the callback stored above is also kept.
				if (on_animation_end_ != null)
				{
					on_animation_end_();
				}

				return;
			}

			// アクティブ化する.
			Open();

			// 閉じる.
			name_ = "CloseEnd";
			animator_.SetTrigger("close");
			is_animation_ = true;
			is_open_animation_ = false;
		}

		private void Update()
		{
			if (is_animation_)
			{
				// Finishes when the base layer reaches the named end state. The hash is recomputed
				// every frame while animating.
				if (animator_.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer." + name_))
				{
					is_animation_ = false;

					// 開き終わった場合はアクティブ状態を解除.
					if (name_ == "OpenEnd")
					{
						// Hidden after opening, so the clouds stop blocking input; after closing,
						// they stay shown over the screen.
						Close();
					}

					// アニメーション終了.
					if (on_animation_end_ != null)
					{
						on_animation_end_();
					}
				}
			}
		}
	}
}
