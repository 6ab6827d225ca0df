/*
 * Runs a vertical handle that sets the chat area's height through transform_.anchoredPosition.y,
 * kept between limit_minimum_y_ and limit_maximum_y_. A tap (press and release without moving past
 * the drag threshold) cycles Minimum → Dragged → Maximum → Minimum and tweens to that mode's
 * height. A drag moves the handle straight to the pointer, records the height and switches to
 * Dragged. Tween callbacks move the handle frame by frame and raise OnChangedArea.
 * is_finished_animation_ blocks taps and drags until the tween completes. SetMaximumHeight also
 * derives the initial Dragged height from a stored rate.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// CpChatAreaArrow.
	/// </summary>
	public class CpChatAreaArrow : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, ICpGalsalorTweenListener
	{
		/// <summary>
		/// PlayerPrefs key read by SetMaximumHeight; the stored value is a fraction of
		/// limit_maximum_y_ used as the starting Dragged height.
		/// </summary>
		public  static readonly string kChatCustomOpenRate = "OpenChatAreaCustomModeRate";
		/// <summary>
		/// Fallback rate when the key is absent; for example, a maximum of 600 gives a starting
		/// Dragged height of 60.
		/// </summary>
		protected static readonly float kDefaultOpenChatAreaRate = 0.1f;	// 初期オープン設定.
		/// <summary>
		/// Tween length in seconds for every RequestChatAreaAnimation call.
		/// </summary>
		protected static readonly float kAnimationDuration = 0.125f;		// アニメーション時間.

		/// <summary>
		/// モードタイプ.
		/// </summary>
		protected enum ModeType
		{
			/// <summary>
			/// Tap order in OnPointerUp is Minimum, Dragged, Maximum, then back to Minimum.
			/// </summary>
			Minimum = 0,											// !< 最小.
			Dragged,												// !< ドラッグ. この状態は保存可.
			Maximum,												// !< 最大.
			/// <summary>
			/// Terminator value; ChangeMode leaves the sprite alone for it, and
			/// GetNowModeChatHeight falls back to limit_maximum_y_.
			/// </summary>
			Max,													// !< 終端.
		}

		/// <summary>
		/// Set once the pointer has moved past the threshold in OnDrag; while it is true,
		/// OnPointerUp ignores the release so a drag is not also taken as a tap.
		/// </summary>
		protected bool is_dragged_ = false;												// ドラッグ判断.
		[SerializeField] protected Image image_ = null;									// 表示.
		[SerializeField] protected Sprite sprite_normal_ = null;						// ノーマル画像.
		[SerializeField] protected Sprite sprite_max_ = null;							// 拡大画像.
		[SerializeField] protected Sprite sprite_min_ = null;							// 縮小画像.
		[SerializeField] protected RectTransform chat_root_transform_ = null;			// チャットルートビュー.
		[SerializeField] protected RectTransform transform_ = null;						// 自トランス.
		[SerializeField] protected CpGalsalorTween tween_ = null;							// トゥイーン.
		[SerializeField] protected float limit_minimum_y_ = 0f;							// リミット: 最小高さ.
		[SerializeField] protected float limit_maximum_y_ = 0f;							// リミット: 最大高さ.
		[SerializeField] protected Selectable target_selectable_ = null;				// 操作制限.
		/// <summary>
		/// Target height for Dragged mode; set by each drag step and by SetMaximumHeight.
		/// </summary>
		protected float last_update_height_ = 0f;										// 最終更新時のハイド.
		protected float saved_last_update_height_ = 0f;									// 保存される状態の高さ.

		[SerializeField] protected RectTransform drag_target_transform_ = null;			// ドラッグターゲット.
		/// <summary>
		/// Armed by OnPointerDown and cleared by PushChatArea and CancelDragging; OnDrag and
		/// OnPointerUp act only while it is set.
		/// </summary>
		protected bool is_draggable_ = false;											// ドラッグ可能判断.
		protected ModeType mode_ = ModeType.Dragged;									// 内部モード.

		/// <summary>
		/// Cleared by RequestChatAreaAnimation and set again by OnTweenComplete; OnDrag and
		/// OnPointerUp return early in between.
		/// </summary>
		protected bool is_finished_animation_ = true;									// アニメーション完了判定.
		/// <summary>
		/// Compared with the current pointer position in OnDrag to decide whether the press has
		/// become a drag.
		/// </summary>
		protected Vector2 pos_start_ = Vector2.zero;									// ポインダがダウン を検知したポジション.
		public  event System.Action OnChangedArea;										// エリアが変更された.

		/// <summary>
		/// チャットエリアを押し出す.
		/// </summary>
		public void PushChatArea()
		{
			// Disarms the current press so it cannot drag or tap until the next pointer down;
			// mode_ is left unchanged so PopChatArea can return to it.
			is_draggable_ = false;
			RequestChatAreaAnimation(limit_minimum_y_);
		}

		/// <summary>
		/// チャットエリアを戻す.
		/// </summary>
		public void PopChatArea()
		{
			// Re-applies the current mode to refresh the sprite, then animates back to that mode's
			// height, such as last_update_height_ for Dragged.
			ChangeMode(mode_);
			RequestChatAreaAnimation(GetNowModeChatHeight());
		}

		/// <summary>
		/// ドラッグキャンセル.
		/// </summary>
		public void CancelDragging()
		{
			// Only a press that already became a drag is cancelled; a press still under the
			// threshold stays armed.
			if (is_dragged_)
			{
				is_draggable_ = false;
				is_dragged_ = false;
			}
		}

		/// <summary>
		/// 最小高さ設定.
		/// </summary>
		/// <param name="h">H.</param>
		public void SetMinimumHeight(float h)
		{
			limit_minimum_y_ = h;
		}

		/// <summary>
		/// 最大高さ設定.
		/// </summary>
		/// <param name="h">最大高さ.</param>
		/// <param name="is_update">Is update.</param>
		public void SetMaximumHeight(float h, bool is_update = true)
		{
			limit_maximum_y_ = h;

			if (is_update)
			{
				// With h = 600 and no stored rate, last_update_height_ becomes 600 × 0.1 = 60.
				float default_rate = PlayerPrefs.GetFloat(kChatCustomOpenRate, kDefaultOpenChatAreaRate);
				last_update_height_ = limit_maximum_y_ * default_rate;
				saved_last_update_height_ = last_update_height_;
			}
		}

		/// <summary>
		/// 変更要求をする(デバッグ用).
		/// </summary>
		public void RequestOnChangedArea()
		{
			OnChangedArea();
		}

		#region -Event-

		/// <summary>
		/// 最小ボタン押下時の処理.
		/// </summary>
		public void OnClick_Minimum()
		{
			// Unlike ToMinimumMode, this also animates the handle down to the minimum height.
			ChangeMode(ModeType.Minimum);
			RequestChatAreaAnimation(limit_minimum_y_);
		}

		/// <summary>
		/// 最小モードへ移行.
		/// </summary>
		public void ToMinimumMode()
		{
			// Changes only the mode and sprite; the next tap or PopChatArea uses the new mode.
			ChangeMode(ModeType.Minimum);
		}

		/// <summary>
		/// カスタムモードへ移行.
		/// </summary>
		public void ToCustomMode()
		{
			ChangeMode(ModeType.Dragged);
		}

		/// <summary>
		/// Raises the pointer down event.
		/// </summary>
		/// <param name="event_data">Event data.</param>
		public void OnPointerDown(PointerEventData event_data)
		{
			// Each press starts a new tap-or-drag decision from this point.
			pos_start_ = event_data.position;
			is_dragged_ = false;
			is_draggable_ = true;
		}

		/// <summary>
		/// Raises the pointer up event.
		/// </summary>
		/// <param name="event_data">Event data.</param>
		public void OnPointerUp(PointerEventData event_data)
		{
			// The release that ends a drag stops here; OnDrag has already placed the handle.
			if (is_dragged_)
			{
				return;
			}
			if (!(is_draggable_))
			{
				return;
			}

			if (!(is_finished_animation_))
			{
				return;
			}

			// ドラッグを確定できなかったものは、セレクタボタンの対応を呼び出す.
			if ((null != target_selectable_) && (!(target_selectable_.interactable)))
			{
				return;
			}

			// ドラッグを確定出なかった場合は、モード遷移を行う.
			switch (mode_)
			{
				// For example, a tap in Dragged mode switches to Maximum and animates to
				// limit_maximum_y_.
				case ModeType.Minimum: ChangeMode(ModeType.Dragged); break;
				case ModeType.Dragged: ChangeMode(ModeType.Maximum); break;
				case ModeType.Maximum: ChangeMode(ModeType.Minimum); break;
			}

			RequestChatAreaAnimation(GetNowModeChatHeight());
		}

		/// <summary>
		/// チャットエリアの高さへのアニメーションをリクエストをする.
		/// </summary>
		/// <param name="target_y">目標の高さ.</param>
		protected void RequestChatAreaAnimation(float target_y)
		{
			// アニメーション移行.
			is_finished_animation_ = false;

			// From is the handle's current height, so the tween starts wherever a drag or earlier
			// tween left it.
			CpGalsalorTweenValueTo tween = new CpGalsalorTweenValueTo();
			if (null != transform_)
			{
				tween.From = transform_.anchoredPosition.y;
			}
			tween.To = target_y;
			// Registering as listener routes OnTweenUpdate and OnTweenComplete here; tween_ must
			// be assigned in the inspector.
			tween_.Listener = this;
			tween_.Tween = tween;
			tween_.DurationTime = kAnimationDuration;
			tween_.Ease = new CpEaseCubicOut();
			tween_.Play();
		}

		/// <summary>
		/// Raises the drag event.
		/// </summary>
		/// <param name="event_data">Event data.</param>
		public void OnDrag(PointerEventData event_data)
		{
			// Drags are ignored while a tween is running, so the tween and the pointer never move
			// the handle at the same time.
			if (!(is_finished_animation_))
			{
				return;
			}

			// ドラッグを確定できなかったものは、セレクタボタンの対応を呼び出す.
			if ((null != target_selectable_) && (!(target_selectable_.interactable)))
			{
				return;
			}

			// ドラッグ可能でない場合は処理しない.
			if (!(is_draggable_))
			{
				// A press disarmed by PushChatArea or CancelDragging clears the drag flag on its
				// next move.
				is_dragged_ = false;
				return;
			}

			if (null != transform_)
			{
				// ドラッグか確認する処理を致す.
				if (!(is_dragged_))
				{
					// Screen distance since pointer down is converted to millimetres by CpUtility;
					// under 1.5 mm it returns without moving, so small jitter still counts as a
					// tap on release.
					Vector3 distvector = event_data.position - pos_start_;
					float dist = distvector.magnitude;
					if (GetDistanceToDetermineDragging() > CpUtility.ConvertVecto3ToMilliMeter(dist))
					{
						return;
					}
					is_dragged_ = true;
				}

				// ドラッグターゲットが指定されない時の処理.
				if ((null == drag_target_transform_) &&
					(null != event_data.pointerEnter))
				{
					// With no target set, the first drag caches the hovered object's
					// RectTransform, and that cached target stays for later drags.
					drag_target_transform_ = event_data.pointerEnter.transform as RectTransform;
				}

				// ドラッグターゲットを適用.
				if (null != drag_target_transform_)
				{
					Vector3 touch_world_pos = Vector3.zero;
					// Projects the pointer onto the target rectangle's plane; only the world y is
					// copied, so the handle moves vertically only.
					if (RectTransformUtility.ScreenPointToWorldPointInRectangle(drag_target_transform_, event_data.position, event_data.pressEventCamera, out touch_world_pos))
					{
						Vector3 pos = transform_.position;
						pos.y = touch_world_pos.y;
						transform_.position = pos;
					}
				}

				// 自分のローカルポジションを適用.
				Vector2 anchored_pos = transform_.anchoredPosition;
				// Clamps to the limits; for example, with min 100 and max 600, a pointer at 700
				// leaves the handle at 600.
				if (anchored_pos.y < limit_minimum_y_)
				{
					anchored_pos.y = limit_minimum_y_;
				}
				if (anchored_pos.y > limit_maximum_y_)
				{
					anchored_pos.y = limit_maximum_y_;
				}
				transform_.anchoredPosition = anchored_pos;

				// zを修正.
				Vector3 local_pos = transform_.localPosition;
				// Keeps the local z at zero after the world-space move.
				local_pos.z = 0f;
				transform_.localPosition = local_pos;

				// 最終更新した高さを保存.
				last_update_height_ = anchored_pos.y;

				// 変更時モード移行.
				ChangeMode(ModeType.Dragged);

				// このエリアが移動されました通知.
				if (null != OnChangedArea)
				{
					// Raised on each drag step once the mode is Dragged and the new height is
					// recorded.
					OnChangedArea();
				}
			}
		}

		/// <summary>
		/// ドラッグを判断する(mm).
		/// </summary>
		/// <value>The distance to determine dragging.</value>
		protected virtual float GetDistanceToDetermineDragging()
		{
			// Drag threshold in millimetres; subclasses can override it.
			return(1.5f);
		}

		#endregion

		#region -Internal-

		/// <summary>
		/// モードを変更する.
		/// </summary>
		/// <param name="mode">Mode.</param>
		protected void ChangeMode(ModeType mode)
		{
			// The sprite shows the next tap's action: Minimum shows the expand image and Maximum
			// shows the shrink image. image_ must be assigned.
			mode_ = mode;

			switch (mode)
			{
				case ModeType.Minimum: image_.sprite = sprite_max_; break;		// 拡大ボタンを表示.
				case ModeType.Dragged: image_.sprite = sprite_normal_; break;	// 通常ボタンを表示.
				case ModeType.Maximum: image_.sprite = sprite_min_; break;		// 縮小ボタンを表示.
			}
		}

		/// <summary>
		/// モード別にチャットエリアの高さを取得する.
		/// </summary>
		/// <returns>The now mode chat height.</returns>
		protected float GetNowModeChatHeight()
		{
			// Dragged returns whatever height the last drag or SetMaximumHeight recorded.
			switch (mode_)
			{
				case ModeType.Minimum: return(limit_minimum_y_);
				case ModeType.Dragged: return(last_update_height_);
				case ModeType.Maximum: return(limit_maximum_y_);
			}
			return(limit_maximum_y_);
		}

		/// <summary>
		/// 参照キャンバスサイズを取得する.
		/// </summary>
		/// <returns>The canvas size.</returns>
		protected Vector2 GetCanvasSize()
		{
			return(new Vector2(640, 960));
		}

		/// <summary>
		/// チャットエリア閉り時の場所を取得する.
		/// </summary>
		/// <returns>The close height.</returns>
		public float GetLimitMaximumHeight()
		{
			return(limit_maximum_y_);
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
			if (null != transform_)
			{
				// Expects the value tween built by RequestChatAreaAnimation.
				CpGalsalorTweenValueTo tween_value = context.Tween as CpGalsalorTweenValueTo;

				Vector2 anchored_pos = transform_.anchoredPosition;
				// Height follows the tween's 0–1 value; for example, From 60, To 600 and value 0.5
				// give 330.
				anchored_pos.y = Mathf.Lerp(tween_value.From, tween_value.To, value);
				transform_.anchoredPosition = anchored_pos;

				// このエリアが移動されました通知.
				if (null != OnChangedArea)
				{
					OnChangedArea();
				}
			}
		}

		/// <summary>
		/// 終端時のコールバック.
		/// </summary>
		/// <param name="context">Context.</param>
		public void OnTweenComplete(CpGalsalorTween context)
		{
			// Re-enables taps and drags; the position is not snapped here, so the handle stays at
			// the last OnTweenUpdate value.
			is_finished_animation_ = true;
		}

		/// <summary>
		/// 停止時のコールバック.
		/// </summary>
		/// <param name="context">Context.</param>
		public void OnTweenPause(CpGalsalorTween context)
		{
		}

		#endregion
	}
}
