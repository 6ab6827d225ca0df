/*
 * Scales from the transform's current local scale to End. StartTween overwrites Start with the
 * current scale. Each UpdateTween writes start_ plus the difference to End times value, so value 0
 * keeps the starting size and value 1 gives End.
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
	/// 指定した値に対して拡縮するTweenクラス
	/// </summary>
	public class CpGalsalorTweenScaleTo : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 start_;
		private Vector3 end_;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenScaleTo() { }

		/////////////////////////////////////////////////////////////////////////////
		// Public properties

		public Vector3 Start
		{
			get { return start_; }
			set { start_ = value; }
		}

		public Vector3 End
		{
			get { return end_; }
			set { end_ = value; }
		}

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public void StartTween(CpGalsalorTween context)
		{
			start_ = context.transform.localScale;
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Example: current 1 and End 3 give 1 + 2 × 0.75 = 2.5 at value 0.75. A value outside
			// 0 to 1 extrapolates past start_ or End.
			Vector3 scale_ = (end_ - start_);
			scale_.x *= value;
			scale_.y *= value;
			scale_.z *= value;
			scale_.x += start_.x;
			scale_.y += start_.y;
			scale_.z += start_.z;
			context.transform.localScale = scale_;
		}
	}
}
}
}
