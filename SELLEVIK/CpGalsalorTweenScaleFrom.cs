/*
 * Scales from a given size back to the transform's current local scale. StartTween stores the
 * current scale as end_, replacing any End set before. UpdateTween writes Start + (end_ − Start) ×
 * value.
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
	/// 指定した値から拡縮するTweenクラス
	/// </summary>
	public class CpGalsalorTweenScaleFrom : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private Vector3 start_;
		private Vector3 end_;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenScaleFrom() { }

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
			// Start is not applied here, so the transform keeps its size until the first
			// UpdateTween; at value 0 that update jumps to Start.
			end_ = context.transform.localScale;
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Example: Start 0 and current scale 2 give 1 at value 0.5 and 2 at value 1.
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
