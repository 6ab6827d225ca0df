/*
 * Popup that raises close, filter reset and sort events from its buttons, and treats the Escape
 * key as a close.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
	public class CpDirectUserListAnimation : CpApplicationPopupUIBase
	{
		public event Action<Action> OnClickCloseEvent;
		public event Action OnClickResetFilterEvent;
		public event Action OnClickSortEvent;

		protected bool is_keydown_back_;

		// --------------------
		public bool IsKeydownBack
		{
			set { this.is_keydown_back_ = value; }
		}

		public void OnClick_Close()
		{
			// Close subscribers receive an empty callback.
			if( null != this.OnClickCloseEvent){ this.OnClickCloseEvent(()=>{}); }
		}
		public void OnClick_ResetFilter()
		{
			if (null != this.OnClickResetFilterEvent) { this.OnClickResetFilterEvent(); }
		}
		public void OnClick_Sort()
		{
			if (null != this.OnClickSortEvent) { this.OnClickSortEvent(); }
		}

		// --------------------
		void Update ()
		{
			// is_keydown_back_ latches after the first Escape, so later presses do nothing until
			// IsKeydownBack is set to false.
			if( false == this.is_keydown_back_ && Input.GetKeyDown (KeyCode.Escape))
			{
				this.is_keydown_back_ = true;
				this.OnClick_Close();
			}
		}
	}
}
