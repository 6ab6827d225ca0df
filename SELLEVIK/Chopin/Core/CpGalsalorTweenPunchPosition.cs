/*
 * Applies the base shake to the context object's position by translating it in space_ on each
 * update, by the change in offset since the previous update.
 */
using UnityEngine;

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// ITween実装クラス
    /// TParam自作
    /// </summary>
    public class CpGalsalorTweenPunchPosition : CpGalsalorTweenPunchBase
    {

        /// <summary>
        /// Tween開始時の処理
        /// </summary>
        /// <param name="context">連携するTweenオブジェクト</param>
        public override void StartTween(CpGalsalorTween context)
        {
            start_ = context.transform.position;
            before_work_ = Vector3.zero;
            punch_work_ = Vector3.zero;
        }

        /// <summary>
        /// Tween更新処理
        /// </summary>
        /// <param name="value">経過率（0.0 f ～ 1.0f)</param>
        /// <param name="context">連携するTweenオブジェクト</param>
        public override void UpdateTween(float value, CpGalsalorTween context)
        {
            punch_work_.x = CalcPunch(amount_.x, value);
            punch_work_.y = CalcPunch(amount_.y, value);
            punch_work_.z = CalcPunch(amount_.z, value);

            // The deltas add up to the current offset, and since that offset is 0 at value 1, the
            // object ends where it started.
            context.transform.Translate(new Vector3(punch_work_.x - before_work_.x, punch_work_.y - before_work_.y, punch_work_.z - before_work_.z), space_);
            // This must follow the Translate, or the next delta would be measured from the wrong
            // offset.
            before_work_ = punch_work_;
        }
    }
}
