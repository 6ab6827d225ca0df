/*
 * Shakes a transform's world position with a random offset that shrinks to nothing. StartTween
 * records the position. Each UpdateTween first puts the transform back there, then translates it
 * by a random offset per axis, bounded by Amount scaled by 1 − value, in world or self space.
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
	/// 振幅が0になるように徐々に揺らして移動するTweenクラス
	/// </summary>
	public class CpGalsalorTweenShakePosition : ICpTween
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

		public CpGalsalorTweenShakePosition() { }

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
			// Space.World is the enum's zero value, so the shake stays in world space until
			// IsLocal is set to true.
			set { shake_space_ = value ? Space.Self : Space.World; }
		}

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public void StartTween(CpGalsalorTween context)
		{
			start_ = context.transform.position;
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Resetting before translating stops offsets from adding up across updates; without it
			// the object would drift.
			context.transform.position = start_;

			// At value 0 the full Amount applies, and at value 1 the range is zero, so the final
			// update leaves the object at start_. Example: Amount x 2 at value 0.75 keeps x
			// offsets within ±0.5.
			diminishing_ = 1f - value;
			random_work_.x = Random.Range(-amount_.x * diminishing_, amount_.x * diminishing_);
			random_work_.y = Random.Range(-amount_.y * diminishing_, amount_.y * diminishing_);
			random_work_.z = Random.Range(-amount_.z * diminishing_, amount_.z * diminishing_);

			// In Space.Self the offset follows the object's own axes, so the x amount moves along
			// its local right direction.
			context.transform.Translate(random_work_, shake_space_);
		}
	}
}
}
}
