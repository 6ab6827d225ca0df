/*
 * Applies a punch to scale on top of the punch-position base. StartTween stores the local scale as
 * start_, and UpdateTween sets the scale to start_ plus the CalcPunch offset on each axis, so no
 * previous offset is tracked.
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
	/// 開始位置と終了位置が異なり、拡縮値に合わせて反射も行うTweenクラス
	/// </summary>
	public class CpGalsalorTweenPunchScale : CpGalsalorTweenPunchPosition
	{
		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenPunchScale() { }

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public override void StartTween(CpGalsalorTween context)
		{
			start_       = context.transform.localScale;
			before_work_ = Vector3.zero;
			punch_work_  = Vector3.zero;
		}

		public override void UpdateTween(float value, CpGalsalorTween context)
		{
			punch_work_.x = CalcPunch(amount_.x, value);
			punch_work_.y = CalcPunch(amount_.y, value);
			punch_work_.z = CalcPunch(amount_.z, value);
			// The scale is rebuilt from start_ on every call, so skipped or repeated values of
			// value cannot pile up error.
			context.transform.localScale = start_ + punch_work_;
		}
	}
}
}
}
