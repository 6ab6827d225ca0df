/*
 * Rotates a transform by an added Euler offset. StartTween records the current world or local
 * Euler angles as start_, overwriting any Start set before. UpdateTween then sets the rotation to
 * start_ plus End scaled by value.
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
	/// 指定した値を加算して回転するTweenクラス
	/// </summary>
	public class CpGalsalorTweenRotateBy : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 start_;
		private Vector3 end_;
		private bool    is_local_;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenRotateBy() { }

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

		public bool IsLocal
		{
			get { return is_local_; }
			set { is_local_ = value; }
		}

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public void StartTween(CpGalsalorTween context)
		{
			// IsLocal must be set before StartTween, because the same flag picks the rotation read
			// here and the one written in UpdateTween.
			if (!is_local_)
			{
				start_ = context.transform.rotation.eulerAngles;
			}
			else
			{
				start_ = context.transform.localRotation.eulerAngles;
			}
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Example: start_ y 30 and end_ y 90 give y 75 at value 0.5 and y 120 at value 1.
			// Angles past 360 are simply passed to Quaternion.Euler.
			Vector3 euler_ = new Vector3(
				end_.x * value + start_.x,
				end_.y * value + start_.y,
				end_.z * value + start_.z
			);
			if (!is_local_)
			{
				context.transform.rotation = Quaternion.Euler(euler_);
			}
			else
			{
				context.transform.localRotation = Quaternion.Euler(euler_);
			}
		}
	}
}
}
}
