/*
 * Relays press and long-tap calls, with the GameObject given, to the delegate held for each, doing
 * nothing when none is set.
 */
using UnityEngine;
using SELLEVIK.Chopin;
using System;

namespace SELLEVIK.Chopin
{
	[AddComponentMenu("Eleven/UI/Buttonイベント自動バインダ")]
	public class CpUIButtonEventBinder : MonoBehaviour
	{
		public event Action<GameObject> onclick_delegater_;
		public event Action<GameObject> onlongtap_delegater_;

		public void OnPressed(GameObject go)
		{
			if (null != onclick_delegater_)
			{
				onclick_delegater_(go);
			}
		}

		public void OnLongTap(GameObject go)
		{
			if (null != onlongtap_delegater_)
			{
				onlongtap_delegater_(go);
			}
		}

		public Action<GameObject> GetOnClickDelegater()
		{
			return onclick_delegater_;
		}

		public Action<GameObject> GetOnLongtapDelegater()
		{
			return onlongtap_delegater_;
		}

		/// <summary>
		/// Setting replaces every existing handler with a rather than adding to them; passing null
		/// leaves none.
		/// </summary>
		public void SetOnClickDelegater(Action<GameObject> a)
		{
			ClearOnClickDelegater();
			onclick_delegater_ = a;
		}

		public void SetOnLongtapDelegater(Action<GameObject> a)
		{
			ClearOnLongtapDelegater();
			onlongtap_delegater_ = a;
		}

		public void ClearOnClickDelegater()
		{
			onclick_delegater_ = null;
		}

		public void ClearOnLongtapDelegater()
		{
			onlongtap_delegater_ = null;
		}
	}
}
