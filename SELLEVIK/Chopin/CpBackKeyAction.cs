/*
 * Holds one replaceable back-key callback; setting null stores a no-op, so Do never invokes a null
 * delegate.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpBackKeyAction
	{
		static void EMPTY_ACTION() {
		}

		System.Action action_ = EMPTY_ACTION;

		public System.Action GetCurrentAction() {
			return action_;
		}

		public void SetBackKeyAction(System.Action action) {
			action_ = action ?? EMPTY_ACTION;
		}

		public void Do() {
			action_();
		}
	}
}
