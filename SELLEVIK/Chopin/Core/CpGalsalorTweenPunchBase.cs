/*
 * Computes a decaying shake offset on each axis from a progress value between 0 and 1, for
 * subclasses to apply to a transform. StartTween clears the working offsets. Each UpdateTween then
 * turns amount_ into punch_work_ through CalcPunch and punch, and keeps the result in
 * before_work_. This base update only computes offsets and moves nothing.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// ITween実装クラス
    /// 振動
    /// </summary>
    public class CpGalsalorTweenPunchBase : ICpTween
    {
        //	振動量
        protected Vector3 amount_ = Vector3.zero;
        //	移動の空間
        protected Space space_;
        //	振動開始時点の値
        protected Vector3 start_ = Vector3.zero;

        //	前更新値
        protected Vector3 before_work_ = Vector3.zero;
        //	振動値
        protected Vector3 punch_work_ = Vector3.zero;

        /// <summary>
        /// 移動量
        /// </summary>
        public Vector3 Amount
        {
            get { return amount_; }
            set { amount_ = value; }
        }
        public float X
        {
            get { return amount_.x; }
            set { amount_.x = value; }
        }
        public float Y
        {
            get { return amount_.y; }
            set { amount_.y = value; }
        }
        public float Z
        {
            get { return amount_.z; }
            set { amount_.z = value; }
        }

        /// <summary>
        /// ローカル座標かどうか
        /// </summary>
        public bool IsLocal
        {
            get { return space_ == Space.Self; }
            // Any false value selects world space, and subclasses pass space_ to
            // Transform.Translate.
            set { space_ = value == true ? Space.Self : Space.World; }
        }

        /// <summary>
        /// Tween開始時の処理
        /// </summary>
        /// <param name="context">連携するTweenオブジェクト</param>
        public virtual void StartTween(CpGalsalorTween context)
        {
            // Clearing on restart makes the first delta start from zero, not from the previous
            // run's last offset.
            before_work_ = Vector3.zero;
            punch_work_ = Vector3.zero;
        }

        /// <summary>
        /// Tween更新処理
        /// </summary>
        /// <param name="value">経過率（0.0 f ～ 1.0f)</param>
        /// <param name="context">連携するTweenオブジェクト</param>
        public virtual void UpdateTween(float value, CpGalsalorTween context)
        {
            punch_work_.x = CalcPunch(amount_.x, value);
            punch_work_.y = CalcPunch(amount_.y, value);
            punch_work_.z = CalcPunch(amount_.z, value);
            before_work_ = punch_work_;
        }

        protected float CalcPunch(float pos, float value)
        {
            float res = 0.0f;
            // A zero amount yields zero and leaves that axis still, while a negative amount
            // mirrors the same curve.
            if (pos > 0f)
            {
                // 溜めて押し出すような挙動
                // 小→大→小。
                res = punch(pos, value);
            }
            else if (pos < 0f)
            {
                // 逆側は相対的
                res = -punch(Mathf.Abs(pos), value);
            }
            return res;
        }

        protected float punch(float amplitude, float value)
        {
            float s = 9f;
            // Both ends return exactly zero, so the offset starts and finishes at rest.
            if (value == 0f)
            {
                return 0f;
            }
            else if (value == 1f)
            {
                return 0f;
            }
            float period = 0.3f;
            // Asin(0) is 0, so s is 0 and the sine has no phase shift.
            s = (float)(period / (2 * Math.PI) * Math.Asin(0f));
            // At value 0.075 the sine is sin(π/2)=1 and 2^-0.75≈0.59, so an amplitude of 1 gives
            // about 0.59.
            return (float)(amplitude * Mathf.Pow(2, -10 * value) * Mathf.Sin((value * 1 - s) * (2 * Mathf.PI) / period));
        }
    }
}
