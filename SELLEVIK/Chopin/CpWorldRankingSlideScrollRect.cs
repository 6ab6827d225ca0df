/*
 * Drives a ranking view that moves sideways between categories. A horizontal drag moves the view
 * with the finger. On release, a drag longer than a threshold asks the popup to change category,
 * and a shorter one tweens the view back to x = 0. MoveRight and MoveLeft tween the view out to
 * one side and request the new category from the popup at the same time. A coroutine then waits
 * until both the server reply has arrived and the slide-out has finished. After that it refreshes
 * the popup's category frame and text, jumps the view to the opposite side and tweens it back in.
 * Two flags and the tween status tell IsSlideMoving whether this sequence is still running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ランキングのスライドスクロール用のスクロールビュー
    /// </summary>
    public class CpWorldRankingSlideScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        //--------------------------------------------------------------
        // フィールド

        // フィールド変数
        private CpWorldRankingPopup popup_;                                           // ポップアップ
        /// <summary>
        /// Set when a slide-out starts and cleared by MoveCompleteCallback when that tween
        /// completes; the post-connect coroutines wait on it before sliding back in.
        /// </summary>
        private bool is_wait_ranking_connect_;                                      // ランキング通信待ち中フラグ
        /// <summary>
        /// True from the start of MoveRight or MoveLeft until the slide-in tween has been started;
        /// IsSlideMoving combines it with the tween status to cover the rest.
        /// </summary>
        private bool is_slide_moving_;                                              // スライドが移動中のフラグ

        // NAKA用
        private SELLEVIK.Chopin.Core.CpGalsalorTween galsalor_ = null;
        private SELLEVIK.Chopin.Core.CpGalsalorTweenMoveTo tween_;
        /// <summary>
        /// One ease, cubic out, shared by every tween this component plays.
        /// </summary>
        private SELLEVIK.Chopin.Core.ICpEase ease_;
        private System.Action twee_compelete_;
        /// <summary>
        /// One listener is reused for all tweens. Only MoveRight and MoveLeft give it a completion
        /// callback, so snap-back and slide-in tweens finish without notifying anything.
        /// </summary>
        private GalsalorListener listener_ = new GalsalorListener();

        // ドラッグ要素
        private RectTransform scroll_trans_;                                        // スクロールビューのRectTransform
        /// <summary>
        /// Its vertical flag also records the axis of the current drag: false means horizontal or
        /// not yet decided, true means vertical.
        /// </summary>
        private ScrollRect scroll_rect_;                                            // スクロールビューのScrollRect
        /// <summary>
        /// Last pointer position seen, used to move the view by the per-event x delta.
        /// </summary>
        private Vector2 prev_drag_pos_;                                             // ドラッグ前の位置
        /// <summary>
        /// Whether the drag axis has been locked for the current drag; reset at every drag start.
        /// </summary>
        private bool is_drag_;                                                      // ドラッグフラグ

        // シリアライズフィールド
        [SerializeField]        private float DRAG_DECISION_X = 10f;                // ドラッグによるカテゴリ変更の距離
        /// <summary>
        /// Checked only when the x threshold was not exceeded, so horizontal wins when both are
        /// exceeded in the same event.
        /// </summary>
        [SerializeField]        private float DRAG_DECISION_Y = 5f;
        /// <summary>
        /// Needed x distance between press and release, in the same screen units as the pointer
        /// positions; shorter horizontal drags snap back instead of changing category.
        /// </summary>
        [SerializeField]        private float FRIC_DECISION = 100f;                 // フリックによるカテゴリ変更の距離

        //--------------------------------------------------------------
        // プロパティ

        public CpWorldRankingPopup Popup { set { popup_ = value; } }


        //--------------------------------------------------------------
        // 関数

        /// <summary> 初期化 </summary>
        private void Awake()
        {
            // Both run in Awake, so the tween component and the ScrollRect and RectTransform
            // references exist before any drag or move call uses them.
            InitTween();
            InitDrag();
        }

        /// <summary> Tweenの初期化処理 </summary>
        private void InitTween()
        {
            // Reuses an existing tween component and adds one only when none is present.
            galsalor_ = GetComponent<SELLEVIK.Chopin.Core.CpGalsalorTween>();
            if (galsalor_ == null)
            {
                galsalor_ = gameObject.AddComponent<SELLEVIK.Chopin.Core.CpGalsalorTween>();
            }
            // A single move tween is reused; each GalsalorPlay overwrites its start and end.
            tween_ = new SELLEVIK.Chopin.Core.CpGalsalorTweenMoveTo();
            ease_ = new CpEaseCubicOut();
        }

        /// <summary> Tweenの処理 </summary>
        /// <param name="fromPos"> Fromの座標 </param>
        /// <param name="toPos"> Toの座標 </param>
        private void GalsalorPlay(Vector3 fromPos, Vector3 toPos)
        {
            // 初期設定
            tween_.Start = fromPos;
            // IsLocal makes start and end local positions, matching the transform.localPosition
            // values that every caller passes.
            tween_.End = toPos;
            tween_.IsLocal = true;
            // Every setting is reapplied on each play, because slides, slide-ins and snap-backs
            // share the same tween component.
            galsalor_.Tween = tween_;
            galsalor_.Loop = SELLEVIK.Chopin.Core.CpTweenLoopType.None;
            galsalor_.Ease = ease_;
            galsalor_.Listener = listener_;

            // 開幕設定
            galsalor_.DurationTime = 0.5f;
            // All moves use the same fixed half-second duration with no delay.
            galsalor_.DelayTime = 0;
            galsalor_.Play();
        }

        /// <summary> 右にいくTween </summary>
        public void MoveRight()
        {
            // 移動先を計算
            Vector3 moveRight = transform.localPosition;
            // The target x is the screen width plus 300 to the right. For example, a
            // 1080-pixel-wide screen gives x = 1380.
            moveRight.x = Screen.width + 300;

            // 移動
            GalsalorPlay(transform.localPosition, moveRight);

            // 移動終わったとき
            listener_.SetTweenCompleteListener(MoveCompleteCallback);
            // Both flags are set before the request is sent, so even a callback that arrives
            // immediately finds the wait flag set and holds until the slide-out completes.
            is_wait_ranking_connect_ = true;
            is_slide_moving_ = true;

            // サーバーに通信
            popup_.ConnectRankingCategory(EndConnectCallbackRight);
        }

        /// <summary> 右にいくときのちゃんとカテゴリを更新した際のコールバック </summary>
        private void EndConnectCallbackRight()
        {
            // A coroutine is used because the server reply can arrive while the slide-out tween is
            // still running.
            StartCoroutine(EndConnectCallbackRightCoroutine());
        }

        /// <summary> 右にいくときのちゃんとカテゴリを更新する際のコルーチン </summary>
        /// <returns></returns>
        private IEnumerator EndConnectCallbackRightCoroutine()
        {
            // スクロール動かし終わるまで待つ
            while (is_wait_ranking_connect_)
            {
                // Polls once per frame and keeps waiting for as long as MoveCompleteCallback has
                // not cleared the flag.
                yield return null;
            }

            // カテゴリのフレームを変更
            popup_.ChangeCategoryFrame();
            // The popup's category display is refreshed after the slide-out has finished and
            // before the slide-in starts.
            popup_.ChangeCloseupText();

            // ポジションを変える
            Vector3 fromPos = transform.localPosition;
            // The view left to the right, so it re-enters from the left at -Screen.width - 300.
            fromPos.x = -Screen.width - 300;
            // Set directly before the tween, so the view jumps to the far side without animating
            // across.
            transform.localPosition = fromPos;
            Vector3 moveRight = fromPos;
            // The slide-in ends at x = 0 and keeps the current y and z.
            moveRight.x = 0;

            // 移動
            GalsalorPlay(fromPos, moveRight);

            // Cleared as soon as the slide-in starts; from here on, IsSlideMoving depends on the
            // tween status being Running.
            is_slide_moving_ = false;
        }

        /// <summary> 左にいくTween </summary>
        public void MoveLeft()
        {
            // 移動先を計算
            Vector3 moveLeft = transform.localPosition;
            // Mirrors MoveRight: the view exits to the left at -Screen.width - 300. For example, a
            // 1080-pixel-wide screen gives x = -1380.
            moveLeft.x = -Screen.width - 300;

            // 移動
            GalsalorPlay(transform.localPosition, moveLeft);

            // 移動終わったとき
            listener_.SetTweenCompleteListener(MoveCompleteCallback);
            // Same order as MoveRight: the flags are set before the request, so the callback
            // cannot skip the wait.
            is_wait_ranking_connect_ = true;
            is_slide_moving_ = true;

            // サーバーに通信
            popup_.ConnectRankingCategory(EndConnectCallbackLeft);
        }

        /// <summary> 左にいくときのちゃんとカテゴリを更新した際のコールバック </summary>
        private void EndConnectCallbackLeft()
        {
            // Deferred to a coroutine for the same reason as EndConnectCallbackRight.
            StartCoroutine(EndConnectCallbackLeftCoroutine());
        }

        /// <summary> 左にいくときのちゃんとカテゴリを更新する際のコルーチン </summary>
        /// <returns></returns>
        private IEnumerator EndConnectCallbackLeftCoroutine()
        {
            // スクロール動かし終わるまで待つ
            while (is_wait_ranking_connect_)
            {
                // Same per-frame wait on the slide-out completion.
                yield return null;
            }

            // カテゴリのフレームを変更
            popup_.ChangeCategoryFrame();
            popup_.ChangeCloseupText();

            // ポジションを変える
            Vector3 fromPos = transform.localPosition;
            // The view left to the left, so it re-enters from the right at Screen.width + 300.
            fromPos.x = Screen.width + 300;
            transform.localPosition = fromPos;
            Vector3 moveRight = fromPos;
            // Despite the variable name, this is just the slide-in target of x = 0.
            moveRight.x = 0;

            // 移動
            GalsalorPlay(fromPos, moveRight);

            // Cleared once the slide-in starts, as on the right-hand path.
            is_slide_moving_ = false;
        }

        /// <summary> Tweenが終了した際のコールバック </summary>
        private void MoveCompleteCallback()
        {
            // The only link between tween completion and the waiting coroutines; the listener
            // calls it once and then drops it.
            is_wait_ranking_connect_ = false;
        }

        /// <summary> スクロールビューがスライド移動中かどうかを返す </summary>
        /// <returns> スクロールビューがスライド移動中かどうか </returns>
        public bool IsSlideMoving()
        {
            // Also true during a snap-back tween, since that tween runs on the same component.
            return is_slide_moving_ || galsalor_.Status == CpTweenStatus.Running;
        }

        /// <summary> ドラッグの初期化処理 </summary>
        private void InitDrag()
        {
            // Both are taken from this GameObject; the RectTransform is the one moved while
            // dragging.
            scroll_rect_ = GetComponent<ScrollRect>();
            scroll_trans_ = GetComponent<RectTransform>();
        }

        /// <summary> ドラッグ開始時の処理 </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Vertical scrolling is turned off at every drag start, so the list does not scroll
            // until OnDrag picks an axis.
            scroll_rect_.vertical = false;
            // Each drag starts undecided, so the axis test below runs again.
            is_drag_ = false;
        }

        /// <summary> ドラッグ中の処理 </summary>
        public void OnDrag(PointerEventData eventData)
        {
            // まだ横軸か縦軸かが決まってない場合
            if (!is_drag_)
            {
                // 横に動かす
                if (Mathf.Abs(eventData.pressPosition.x - eventData.position.x) > DRAG_DECISION_X)
                {
                    // Horizontal lock: the list stays still, and the else branch below moves the
                    // whole view.
                    scroll_rect_.vertical = false;
                    is_drag_ = true;
                }
                // 縦に動かす
                else if (Mathf.Abs(eventData.pressPosition.y - eventData.position.y) > DRAG_DECISION_Y)
                {
                    // Vertical is chosen only if x has not passed its threshold. For example,
                    // press (100,100) and pointer (106,108): 6 is not above 10 but 8 is above 5,
                    // so the drag is vertical.
                    scroll_rect_.vertical = true;
                    is_drag_ = true;
                }

                // Recorded even while undecided, so the first horizontal step after locking uses
                // the delta from the locking event, not from the press.
                prev_drag_pos_ = eventData.position;
            }
            else
            {
                // 横軸方向でドラッグしているとき
                if (!scroll_rect_.vertical)
                {
                    Vector2 anchoredPosition = scroll_trans_.anchoredPosition;
                    // The view follows the finger one to one along x; only x changes.
                    anchoredPosition.x += eventData.position.x - prev_drag_pos_.x;
                    scroll_trans_.anchoredPosition = anchoredPosition;

                    // Updated each event, so the next delta is measured from here.
                    prev_drag_pos_ = eventData.position;
                }
            }
        }

        /// <summary> ドラッグ終了時の処理 </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            // 横軸障害でドラッグしているとき
            if (!scroll_rect_.vertical)
            {
                // フリックして右に移動
                if (eventData.pressPosition.x - eventData.position.x > FRIC_DECISION)
                {
                    // Press x minus release x above the threshold means the finger moved left. For
                    // example, press 400 and release 250 gives 150 > 100, which calls FlickLeft.
                    popup_.FlickLeft();
                }
                // フリックして左に移動
                else if (eventData.pressPosition.x - eventData.position.x < -FRIC_DECISION)
                {
                    // For example, press 250 and release 400 gives -150 < -100, which calls
                    // FlickRight.
                    popup_.FlickRight();
                }
                // フリックに達しないので、端に戻る
                else
                {
                    // Short drags, such as a difference of 70, tween back to x = 0 keeping y and
                    // z. A drag that never locked an axis also lands here, because vertical is
                    // still false.
                    GalsalorPlay(transform.localPosition, new Vector3(0, transform.localPosition.y, transform.localPosition.z));
                }
            }
        }

        //--------------------------------------------------------------
        // 内部クラス

        public class GalsalorListener : ICpGalsalorTweenListener
        {
            /// <summary>
            /// Holds at most one pending completion callback.
            /// </summary>
            private Action tween_compelete_;

            /// <summary> コンストラクタ </summary>
            public GalsalorListener()
            {
            }

            /// <summary> 開始処理通知 </summary>
            public void OnTweenStart(SELLEVIK.Chopin.Core.CpGalsalorTween context)
            {
            }

            /// <summary> 更新処理通知 </summary>
            public void OnTweenUpdate(float value, SELLEVIK.Chopin.Core.CpGalsalorTween context)
            {
            }

            /// <summary> 終了処理通知 </summary>
            public void OnTweenComplete(SELLEVIK.Chopin.Core.CpGalsalorTween context)
            {
                // Completions with no pending callback are ignored.
                if (tween_compelete_ != null)
                {
                    tween_compelete_();
                    // Cleared after the call, so the callback fires once; later tweens complete
                    // silently unless a new callback is set.
                    tween_compelete_ = null;
                }
            }

            /// <summary> 一時停止通知 </summary>
            public void OnTweenPause(SELLEVIK.Chopin.Core.CpGalsalorTween context)
            {
            }

            /// <summary> 終了処理通知のコールバックをセットする </summary>
            /// <param name="callback"> 終了処理通知のコールバック </param>
            public void SetTweenCompleteListener(Action callback)
            {
                // Replaces any pending callback instead of adding to it.
                tween_compelete_ = callback;
            }
        }
    }
}
