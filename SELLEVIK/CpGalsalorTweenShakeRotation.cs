/*
 * Shakes a transform's rotation by random angles that shrink to nothing. StartTween records the
 * world Euler angles. Each UpdateTween restores them and then rotates by a random angle per axis,
 * bounded by Amount times 1 − value, in world or self space.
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
	/// 振幅が0になるように徐々に揺らして回転するTweenクラス
	/// </summary>
	public class CpGalsalorTweenShakeRotation : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 amount_       = Vector3.zero;
		private Space   shake_space_;
		private float   diminishing_;
		private Vector3 start_        = Vector3.zero;
		private Vector3 random_work_  = Vector3.zero;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenShakeRotation() { }

		/////////////////////////////////////////////////////////////////////////////
		// Public properties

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

		public bool IsLocal
		{
			get { return shake_space_ == Space.Self; }
			// Space.World is the enum's zero value, so rotation happens about world axes until
			// IsLocal is set to true.
			set { shake_space_ = value ? Space.Self : Space.World; }
		}

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public void StartTween(CpGalsalorTween context)
		{
			start_ = context.transform.eulerAngles;
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Restoring start_ first makes each update's random angle relative to the starting
			// pose, not to the previous update's angle.
			context.transform.eulerAngles = start_;

			// Example: Amount z 30 at value 0.5 keeps the z angle within ±15 degrees of start_,
			// and at value 1 the range closes to zero.
			diminishing_ = 1f - value;
			random_work_.x = Random.Range(-amount_.x * diminishing_, amount_.x * diminishing_);
			random_work_.y = Random.Range(-amount_.y * diminishing_, amount_.y * diminishing_);
			random_work_.z = Random.Range(-amount_.z * diminishing_, amount_.z * diminishing_);

			// The random angles are applied with a single Rotate call, so the three axes combine
			// in the order that Rotate uses for Euler angles.
			context.transform.Rotate(random_work_, shake_space_);
		}
	}
}
}
}
