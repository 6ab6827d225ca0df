/*
 * Interpolates a plain float without touching any transform. StartTween resets Value to From, and
 * UpdateTween sets it to From + (To − From) × value, so callers read Value after each step.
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
	/// 指定した値に対して数値を変化させるTweenクラス
	/// </summary>
	public class CpGalsalorTweenValueTo : ICpTween
	{
		/////////////////////////////////////////////////////////////////////////////
		// Private fields

		private float from_;
		private float to_;
		private float value_;

		/////////////////////////////////////////////////////////////////////////////
		// Constructor / Destructor

		public CpGalsalorTweenValueTo() { }

		/////////////////////////////////////////////////////////////////////////////
		// Public properties

		public float From
		{
			get { return from_; }
			set { from_ = value; }
		}

		public float To
		{
			get { return to_; }
			set { to_ = value; }
		}

		public float Value
		{
			get { return value_; }
		}

		/////////////////////////////////////////////////////////////////////////////
		// Virtual public methods

		public void StartTween(CpGalsalorTween context)
		{
			value_ = from_;
		}

		public void UpdateTween(float value, CpGalsalorTween context)
		{
			// Example: From 10, To 20 and value 0.3 give 10 × 0.3 + 10 = 13. value_ doubles as the
			// work variable, so it holds partial results only inside this method.
			value_  = (to_ - from_);
			value_ *= value;
			value_ += from_;
		}
	}
}
}
}
