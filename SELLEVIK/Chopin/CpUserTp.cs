/*
 * Holds a player's current and maximum TP, keeps the current value between 0 and the maximum, and
 * announces each update through OnUpdateTp. Every setter ends in UpdateCurrent, which clamps the
 * value and raises the event.
 */
using System;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// プレイヤーのTPを管理するクラス。
    /// </summary>
    public class CpUserTp : MonoBehaviour
    {
        /// <summary>
        /// 現在のTP。
        /// </summary>
        [SerializeField]
        private int current_tp_;

        /// <summary>
        /// 現在の最大TP。
        /// </summary>
        [SerializeField]
        private int max_tp_;

        public int Current
        {
            get { return current_tp_; }
        }
        public int Max
        {
            get { return max_tp_; }
        }

        /// <summary>
        /// 最大TPと現在TPを更新する。
        /// </summary>
        /// <param name="cTp">現在TP。</param>
        /// <param name="mTp">最大TP。</param>
        public void UpdateTp(int cTp, int mTp)
        {
            max_tp_ = mTp;
            UpdateCurrent(cTp);
        }

        /// <summary>
        /// 現在TPを直接指定する。
        /// </summary>
        /// <param name="cTp">現在のTP。</param>
        /// <returns>0-最大TPに変化が合ったときにtrueを返します。</returns>
        public bool UpdateCurrent(int cTp)
        {
            int old_tp = current_tp_;
            // Clamps to 0..max: with max 100, 130 gives 100 and -5 gives 0; a negative max gives
            // 0.
            current_tp_ = Math.Max(0, Math.Min(max_tp_, cTp));

            // Raised on every call, even when the value is unchanged, with 0.5 as the third
            // argument.
            if (OnUpdateTp != null)
            {
                OnUpdateTp(current_tp_, max_tp_, 0.5f);
            }
            return (old_tp == current_tp_) == false;
        }

        /// <summary>
        /// 最大TPを変更する
        /// </summary>
        /// <param name="mTp">最大TP。</param>
        public void UpdateMax(int mTp)
        {
            max_tp_ = mTp;
            // Adding 0 re-clamps the current TP to the new max; for example, current 80 becomes 60
            // when max drops to 60.
            AddCurrent(0);
        }

        /// <summary>
        /// 現在TPに加算をする。
        /// </summary>
        /// <param name="aTp">加算値。</param>
        public void AddCurrent(int aTp)
        {
            int ctp = current_tp_ + aTp;
            UpdateCurrent(ctp);
        }

        public event Action<double, double, float> OnUpdateTp;
    }
}
