/*
 * Applies a punch to rotation. StartTween records the world Euler angles and zeroes the work
 * vectors. Each UpdateTween computes the per-axis offset with the inherited CalcPunch and amount_,
 * then rotates only by the change since the previous step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
namespace Chopin
{
namespace Core
{
	/// <summary>
	/// 開始位置と終了位置が異なり、回転値に合わせて反射も行うTweenクラス
	/// </summary>
	public class CpGalsalorTweenPunchRotation : CpGalsalorTweenPunchPosition
	{
		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenPunchRotation() { }

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public override void StartTween(CpGalsalorTween context)
		{
			start_       = context.transform.eulerAngles;
			before_work_ = Vector3.zero;
			punch_work_  = Vector3.zero;
		}

		public override void UpdateTween(float value, CpGalsalorTween context)
		{
			punch_work_.x = CalcPunch(amount_.x, value);
			punch_work_.y = CalcPunch(amount_.y, value);
			punch_work_.z = CalcPunch(amount_.z, value);
			context.transform.Rotate(punch_work_ - before_work_, space_);
			// before_work_ must hold the last applied offset; without it the whole offset would be
			// added again on every update.
			before_work_ = punch_work_;
		}
	}
}
}
}
