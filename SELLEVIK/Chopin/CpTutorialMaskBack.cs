/*
 * Drives one tutorial mask that has a single child button. The owning tutorial FSM supplies itself
 * and a one-shot click callback. On a click, the OK sound plays through that FSM before the
 * callback runs.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルマスク背景のクラスです。
	/// </summary>
	public class CpTutorialMaskBack : CpApplicationUIBase
	{
		// ボタン
		private Button ui_button_;

		// ボタンのコールバック
		private System.Action button_callback_;

		// チュートリアルのFSM
		private CpTutorialMaskFsm tutorial_fsm_;

		// ボタンのコールバックのセット
		public System.Action ButtonCallback
		{
			set { button_callback_ = value; }
		}

		public CpTutorialMaskFsm TutorialFsm
		{
			set { tutorial_fsm_ = value; }
		}

		/// <summary>
		/// ボタンの動作をONにするか、OFFにするか設定する
		/// </summary>
		/// <param name="isEnable">ボタン動作可だったらtrue、不可ならfalseを指定する</param>
		public void SetInteractable(bool isEnable)
		{
			// バンドボタンに指定されたもの以外は取れないし、バンドボタンにしては使わないものなので
			// 一つしか取れないものをバンドボタンに指定していたらＯｋとする（汎用目的に出来ない）
			if (ui_button_ == null)
			{
				// The button is looked up lazily on the first call and then cached, so later calls
				// skip the search.
				ui_button_ = GetComponentInChildren<Button>();
			}

			if (ui_button_ != null)
			{
				ui_button_.interactable = isEnable;
			}
		}

		/// <summary>
		/// ボタン押下
		/// </summary>
		public void OnClickButton()
		{
			if (button_callback_ != null)
			{
				if (tutorial_fsm_ != null)
				{
					tutorial_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				}
				button_callback_();
				// Clearing the callback after it runs makes each assigned callback fire at most
				// once; later clicks do nothing until a new callback is set.
				button_callback_ = null;
			}
		}
	}
}
