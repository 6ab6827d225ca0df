/*
 * Rotates from the transform's current Euler angles to a given End. StartTween overwrites Start
 * with the current world or local angles, as chosen by IsLocal. UpdateTween interpolates each
 * component linearly toward End by value and writes the result through Quaternion.Euler.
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
	/// 指定した値に対して回転するTweenクラス
	/// </summary>
	public class CpGalsalorTweenRotateTo : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 start_;
		private Vector3 end_;
		private bool    is_local_;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenRotateTo() { }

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
			// eulerAngles are read in the 0 to 360 range, so End 370 from a start of 10 turns a
			// full extra circle instead of staying still.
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
			// Example: current x 10 and End x 100 give 10 + 90 × 0.25 = 32.5 at value 0.25; value
			// 1 lands exactly on End.
			Vector3 euler_ = (end_ - start_);
			euler_.x *= value;
			euler_.y *= value;
			euler_.z *= value;
			euler_.x += start_.x;
			euler_.y += start_.y;
			euler_.z += start_.z;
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
