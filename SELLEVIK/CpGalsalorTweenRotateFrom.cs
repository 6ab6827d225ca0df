/*
 * Rotates from a given Euler angle to the transform's current one. StartTween stores the current
 * world or local angles as end_, replacing any End set beforehand. UpdateTween moves linearly from
 * Start to that end_ by value.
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
	/// 指定した値から開始して回転するTweenクラス
	/// </summary>
	public class CpGalsalorTweenRotateFrom : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 start_;
		private Vector3 end_;
		private bool    is_local_;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenRotateFrom() { }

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
			if (!is_local_)
			{
				end_ = context.transform.rotation.eulerAngles;
			}
			else
			{
				end_ = context.transform.localRotation.eulerAngles;
			}
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Example: Start y 0 with current y 90 gives 0 at value 0, 45 at 0.5 and 90 at 1. Each
			// component is interpolated on its own, so Start 350 and end 10 sweep down through 180
			// rather than across 0.
			Vector3 euler_ = (end_ - start_);
			euler_.x *= value;
			euler_.y *= value;
			euler_.z *= value;
			euler_.x += start_.x;
			euler_.y += start_.y;
			euler_.z += start_.z;
			// This must write the same rotation (world or local) that StartTween read, or the
			// tween would end at the wrong angle.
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
