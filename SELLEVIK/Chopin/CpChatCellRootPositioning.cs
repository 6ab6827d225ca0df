/*
 * Places the chat cell root vertically from the contents and area transforms. When the area is
 * taller than the contents, the root is offset by the contents' y minus its height; otherwise the
 * offset is zero. Setting IsAnimationAdjustPosition makes the next OnChangePosition slide into
 * place from LastRemarkHeight below, instead of snapping. That flag is used once. The tween
 * callbacks move the root, and completion snaps it to the target and clears LastRemarkHeight.
 */
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// CpChatCellRootPositioning.
	/// </summary>
	public class CpChatCellRootPositioning : MonoBehaviour, ICpGalsalorTweenListener
	{
		[SerializeField] protected RectTransform self_transform_;					// 自信のトランスフォーム.
		[SerializeField] protected RectTransform contents_transform_;				// 親のトランスフォーム.
		[SerializeField] protected RectTransform area_transform_;					// 状態エリアサイズ一致用.
		/// <summary>
		/// Short length so quick repeated messages restart the tween without long lag.
		/// </summary>
		protected const float kTweenAnimationDuration = 0.125f;						// 連押しに対応する為に短くする.
		[SerializeField] protected CpGalsalorTween tween_;								// トゥイーン.
		[SerializeField] protected bool is_update_;									// 自動更新.
		/// <summary>
		/// True from Play until OnTweenComplete; lets a new request continue from the point the
		/// running tween has reached.
		/// </summary>
		protected bool is_animating_;												// アニメーション動作判断.
		protected bool is_animation_adjust_position_;								// ポジション変更のアニメーション.
		/// <summary>
		/// Distance below the target that the next slide starts from; reset to 0 when a slide
		/// completes.
		/// </summary>
		protected float last_remark_height_;										// 直要発言のハイド.
		protected int reserve_count_;												// シーンに居る間の発言回数.

		/// <summary>
		/// ポジションが変更された時の処理.
		/// </summary>
		public void OnChangePosition()
		{
			if (null == contents_transform_)
			{
				return;
			}
			if (null == area_transform_)
			{
				return;
			}
			if (null == self_transform_)
			{
				self_transform_ = gameObject.GetComponent<RectTransform>();
			}

			// For example, contents at y 500 with height 300 give 200; with area height 400 the
			// root moves to y -200. Contents at y 100 give -200, which is not positive, so the
			// root stays at 0.
			float add_size_y = contents_transform_.anchoredPosition.y - contents_transform_.sizeDelta.y;
			if (area_transform_.sizeDelta.y <= contents_transform_.sizeDelta.y)
			{
				add_size_y = 0;
			}

			Vector2 anchored_pos = self_transform_.anchoredPosition;
			if ((!is_animation_adjust_position_) || (null == tween_))
			{
				// Only a positive offset moves the root down; anything else pins it at 0.
				anchored_pos.y = 0f < add_size_y ? -add_size_y : 0f;
				self_transform_.anchoredPosition = anchored_pos;
			}
			else
			{
				// The flag is consumed here, so each animated adjustment needs it set again.
				is_animation_adjust_position_ = false;
				tween_.Listener = this;

				CpGalsalorTweenValueTo tween = new CpGalsalorTweenValueTo();
				if (is_animating_)
				{
					// 提示されたら、スクロールするアニメーション.
					CpGalsalorTweenValueTo to = tween_.Tween as CpGalsalorTweenValueTo;
					// Rebuilds the running tween's current height from its own Value, so the new
					// slide starts from there, lowered by last_remark_height_.
					float temp_value = Mathf.Lerp(to.From, to.To, to.Value);
					tween.From = temp_value - last_remark_height_;
					tween.To = -add_size_y;
					// Stops the old tween before its object is replaced.
					tween_.Stop();
				}
				else
				{
					// For example, offset 200 and remark height 50 slide from -250 to -200.
					tween.From = -add_size_y - last_remark_height_;
					tween.To = -add_size_y;
				}
				tween_.Tween = tween;
				tween_.DurationTime = kTweenAnimationDuration;
				tween_.Ease = new CpEaseLinear();
				is_animating_ = true;
				tween_.Play();
			}
		}

		#region -Unity Life Cycle-

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			// Caches the component; OnChangePosition also fetches it if it is called before Start.
			self_transform_ = gameObject.GetComponent<RectTransform>();
		}

		#endregion

		#region -Tween Callback-

		/// <summary>
		/// 開始時のコールバック.
		/// </summary>
		/// <param name="context">Context.</param>
		public void OnTweenStart(CpGalsalorTween context)
		{
		}

		/// <summary>
		/// 更新時のコールバック.
		/// </summary>
		/// <param name="value">0から1の値.</param>
		/// <param name="context">Context.</param>
		public void OnTweenUpdate(float value, CpGalsalorTween context)
		{
			CpGalsalorTweenValueTo cache = context.Tween as CpGalsalorTweenValueTo;

			Vector2 anchored_pos = self_transform_.anchoredPosition;
			// Root height interpolates between the tween's endpoints by the 0–1 value.
			anchored_pos.y = Mathf.Lerp(cache.From, cache.To, value);
			self_transform_.anchoredPosition = anchored_pos;
		}

		/// <summary>
		/// 終端時のコールバック.
		/// </summary>
		/// <param name="context">Context.</param>
		public void OnTweenComplete(CpGalsalorTween context)
		{
			CpGalsalorTweenValueTo tween = context.Tween as CpGalsalorTweenValueTo;
			Vector2 anchored_pos = self_transform_.anchoredPosition;
			// Snaps to the exact target, then clears the remark height and the animating flag so
			// the next request starts fresh.
			anchored_pos.y = tween.To;
			self_transform_.anchoredPosition = anchored_pos;
			last_remark_height_ = 0;
			is_animating_ = false;
		}

		/// <summary>
		/// 停止時のコールバック.
		/// </summary>
		/// <param name="context">Context.</param>
		public void OnTweenPause(CpGalsalorTween context)
		{
		}
		#endregion

		#region -Accessor-
		/// <summary>
		/// 親のトランスフォームを適用.
		/// </summary>
		/// <value>The contents transform.</value>
		public RectTransform ContentsTransform
		{
			set
			{
				// Without this and AreaTransform, OnChangePosition returns early.
				contents_transform_ = value;
			}
		}

		/// <summary>
		/// 表示エリアのトランスフォームを適用.
		/// </summary>
		/// <value>The area transform.</value>
		public RectTransform AreaTransform
		{
			set
			{
				area_transform_ = value;
			}
		}

		/// <summary>
		/// トゥイン.
		/// </summary>
		/// <value>The tween.</value>
		public CpGalsalorTween Tween
		{
			set
			{
				tween_ = value;
			}
		}

		/// <summary>
		/// アニメーションでポジションを変更をするかを設定.
		/// </summary>
		/// <value><c>true</c> if this instance is animation adjust position; otherwise, <c>false</c>.</value>
		public bool IsAnimationAdjustPosition
		{
			get{ return(is_animation_adjust_position_); }
			// Set before calling OnChangePosition to animate that one adjustment.
			set{ is_animation_adjust_position_ = value; }
		}

		/// <summary>
		/// 追加の高さ.
		/// </summary>
		/// <value>The last remark height.</value>
		public float LastRemarkHeight
		{
			get{ return(last_remark_height_); }
			// Set together with IsAnimationAdjustPosition to choose how far below the target the
			// slide starts.
			set{ last_remark_height_ = value; }
		}
		#endregion
	}
}
