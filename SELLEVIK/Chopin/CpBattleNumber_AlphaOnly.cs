/*
 * Damage-number view built on the ICpBattleNumberBase hooks. Init passes the control on to the
 * base Init, which is itself empty, and the nested tween listener does nothing on any event.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin{
/// <summary>
/// Every member is empty, so Show and Hide have no visible effect.
/// </summary>
public class CpBattleNumber_AlphaOnly : ICpBattleNumberBase {

	const float kUpMoveTime = 2.0f;
	const float kDownMoveTime = 0.2f;
	/// <summary>
	/// 2.2 seconds in total.
	/// </summary>
	const float kMoveTime = kUpMoveTime + kDownMoveTime;

	const float kUpPosition = 30.0f;

	const float kDelayInterval = 0.1f;

	public override void Init( CpBattleUIDamageNumber control)
	{
		base.Init(control);
	}

	public override void Show()
	{
    }

	void CalcPosition()
	{
	}

	/// <summary>
	/// Always returns 0.0f, since half is never changed before it is returned.
	/// </summary>
	float HalfLength()
	{
		float half = 0.0f;

		return half;
	}

	void AlphaUpdate( float alpha)
	{
	}

	void AlphaComplete()
	{
	}

	public override void Hide()
	{
	}

	/// <summary>
	/// Implements all four ICpGalsalorTweenListener callbacks with empty bodies.
	/// </summary>
	class AlphaListner : ICpGalsalorTweenListener{
		public void OnTweenStart(CpGalsalorTween context_){
		}
		
		public void OnTweenUpdate(float value_, CpGalsalorTween context){
		}
		
		public void OnTweenComplete(CpGalsalorTween context_){
		}
		
		public void OnTweenPause(CpGalsalorTween context_){
		}
  }
}
}
