/*
 * Shakes a transform's local scale by random amounts that shrink to nothing. StartTween records
 * the scale. Each UpdateTween restores it and then adds a random offset per axis, bounded by
 * Amount times 1 − value.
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
	/// 振幅が0になるように徐々に揺らして拡縮するTweenクラス
	/// </summary>
	public class CpGalsalorTweenShakeScale : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 amount_       = Vector3.zero;
		private float   diminishing_;
		private Vector3 start_        = Vector3.zero;
		private Vector3 random_work_  = Vector3.zero;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenShakeScale() { }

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

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public void StartTween(CpGalsalorTween context)
		{
			start_ = context.transform.localScale;
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Without this reset the random offsets would build up across updates and the size
			// would wander off.
			context.transform.localScale = start_;

			// Example: Amount 0.2 on each axis at value 0 lets each component vary by up to ±0.2.
			// The axes are drawn separately, so the shape can distort as well as resize.
			diminishing_ = 1f - value;
			random_work_.x = Random.Range(-amount_.x * diminishing_, amount_.x * diminishing_);
			random_work_.y = Random.Range(-amount_.y * diminishing_, amount_.y * diminishing_);
			random_work_.z = Random.Range(-amount_.z * diminishing_, amount_.z * diminishing_);

			// Offsets are added, not multiplied, so the same Amount changes a small object
			// proportionally more than a large one.
			context.transform.localScale += random_work_;
		}
	}
}
}
}
