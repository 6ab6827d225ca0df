/*
 * Forwards animation events that carry a string to an assignable callback; with no callback set,
 * the event is dropped.
 */
using System.Reflection;
using UnityEngine;
using System;


namespace SELLEVIK.Chopin.Graphic
{
	//! アニメーションイベント受信クラス
	public class CpAnimationEventReciever : MonoBehaviour
	{
		//! アニメーションイベントコールバック
		public Action<string>
		OnAnimationEventFunc;


		//! アニメーションイベント
		[Obfuscation(Exclude = true)]
		private void OnAnimationEvent(string event_name)
		{
			if (OnAnimationEventFunc != null)
			{
				OnAnimationEventFunc(event_name);
			}
		}
	}
}
