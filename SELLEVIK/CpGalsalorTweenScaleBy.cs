/*
 * Scales a transform by an added amount. StartTween records the current local scale as start_,
 * replacing any Start set before. UpdateTween sets the local scale to start_ plus End times value.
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
	/// 指定した値を加算して拡縮するTweenクラス
	/// </summary>
	public class CpGalsalorTweenScaleBy : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 start_;
		private Vector3 end_;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenScaleBy() { }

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
			// Example: start 1,1,1 and End 0.5,0,0 give x 1.25 at value 0.5 and 1.5 at value 1. A
			// negative End shrinks the object and can carry a component through zero.
			Vector3 scale_ = new Vector3(
				end_.x * value + start_.x,
				end_.y * value + start_.y,
				end_.z * value + start_.z
			);
			context.transform.localScale = scale_;
		}
	}
}
}
}
