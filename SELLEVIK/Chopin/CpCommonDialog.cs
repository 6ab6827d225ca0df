/*
 * Fires OnBackClick only when a back press is released after a click: pressing down clears the
 * flag, a click sets it, and release raises the event if the flag is set.
 */
using SELLEVIK.Chopin;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <logic args="WindowFrame" />
	public class CpCommonDialog : CpDialogBase
	{
		protected bool is_clicked_ = false;
		public event Action OnBackClick;

		public override void OnBackDown()
		{
			is_clicked_ = false;
		}

		public override void OnBackClicked()
		{
			is_clicked_ = true;
		}

		public override void OnBackReleased()
		{
			if(is_clicked_ && null != OnBackClick)
			{
				OnBackClick();
			}
		}
	}
}
