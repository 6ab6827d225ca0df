/*
 * Snaps a horizontally scrolling table to the nearest cell once scrolling slows. Work is queued as
 * one-shot actions in update_functions_ and run from LateUpdate. UpdateFixPosition samples how far
 * ContentsRoot moves each frame until it is slow enough and not being dragged, picks a clamped
 * target x, and then swaps itself for RegisterFixPositionAnimation. That method starts a move
 * tween on ContentsRoot, and when the tween completes OnTweenComplete raises OnAdjustCell with the
 * chosen index.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {

    /// <summary>
    /// スクロール停止時に最寄りのセルの位置へ自動で調整してくれるTableView.
    /// </summary>
    public class  CpAutoAdjusterTableView : CpTableView, ICpGalsalorTweenListener
    {

        // オートアジャストを開始する速度の閾値
        protected float minimum_velocity_ = 3f;

        // オートアジャストの時間
        protected float tween_time_ = 0.375f;

        // LateUpdateで実行する処理
        private event Action update_functions_;

        // 位置から速度を計算するために前回の位置を記録しておくようの変数
        protected Vector3    prev_scroll_pos_ = Vector3.zero;

        // アニメーションしている速度を記述しておく変数
        protected float velocity_ = 0f;

        // 最終のX座標位置を保存しておく変数
        protected float target_x_ = 0f;

        // 補正先のセルのインデックス
        protected int target_cell_index_ = 0;

        /// <summary>
        /// Fetched from ContentsRoot on the first animation, with this view set as its listener so
        /// that completion reaches OnTweenComplete.
        /// </summary>
        protected CpGalsalorTween tween_;

        #region ICpGalsalorTweenListenerのインスタンスメソッド
        public void OnTweenStart(CpGalsalorTween context) { }
        public void OnTweenUpdate(float value, CpGalsalorTween context) { }

        public void OnTweenComplete(CpGalsalorTween context) {
            if(OnAdjustCell!=null) {
                OnAdjustCell(target_cell_index_);
            }
        }

        public void OnTweenPause(CpGalsalorTween context) { }
        #endregion

        public event Action<int> OnAdjustCell;


        public CpAutoAdjusterTableView() {}

        /// <summary>
        /// 登録された処理を実行する.
        /// </summary>
        void LateUpdate() {
            if(update_functions_!=null) { update_functions_(); }
        }

        /// <summary>
        /// 固定位置に修正するアニメーションのFunctionを生成
        /// </summary>
        protected void UpdateFixPosition() {
            float position_x = ContentsRoot.transform.localPosition.x;
            // Velocity is the x movement since the previous call, in local units per frame, so it
            // depends on frame rate.
            velocity_ = position_x - prev_scroll_pos_.x;
            prev_scroll_pos_ = ContentsRoot.transform.localPosition;
            if(is_dragging_) { return;}
            // Together with the next line this keeps waiting while the movement is larger than
            // minimum_velocity_ in either direction. With the default 3, a frame that moved 5 or
            // -5 waits, and one that moved 2 proceeds.
            if(velocity_>0f&&minimum_velocity_<velocity_){ return;}
            if(velocity_<0f&&-minimum_velocity_>velocity_){ return;}

            update_functions_ -= UpdateFixPosition;

            int n = controller_.NumberOfRowsInSection();
            float cell_size = controller_.CellSizeForRowAtIndexPath(0);
            // Every cell is sized as row 0, and cell i sits at x = -cell_size * i. Example:
            // cell_size 200 and position_x -430 give -2.15, which rounds to -2, so target_x_ is
            // -400. With n 5 the allowed range is -800 to 0.
            target_cell_index_ = Mathf.RoundToInt( position_x / cell_size );
            target_x_ =  cell_size * target_cell_index_;
            if( target_x_ > 0f ){
                target_x_ = 0f;
            }
            if( target_x_ < -cell_size*(n-1)){
                target_x_ = -cell_size*(n-1);
            }
            // Stored as a positive count, so the -2 above becomes cell 2.
            target_cell_index_ = Mathf.Abs(target_cell_index_);

            // The tween starts on the following LateUpdate rather than in this call.
            update_functions_ += RegisterFixPositionAnimation;

        }

        /// <summary>
        /// 固定位置へ移動するアニメーションを開始する
        /// </summary>
        protected void RegisterFixPositionAnimation() {
            update_functions_ -= RegisterFixPositionAnimation;

            if(null==tween_) {
                tween_ = ContentsRoot.GetComponent<CpGalsalorTween>();
                tween_.Listener = this;
            }

            var tween = new CpGalsalorTweenMoveTo();
            tween.IsLocal = true;

            var contents_transform= ContentsRoot.GetComponent<Transform>();
            Vector3 start_position = contents_transform.localPosition;
            tween.Start = start_position;

            var end_postion = start_position;
            end_postion.x = target_x_;
            tween.End = end_postion;

            tween_.Tween = tween;
            tween_.DurationTime = tween_time_;
            tween_.Ease = new CpEaseBackOut();
            tween_.Play();



        }


    }
}
