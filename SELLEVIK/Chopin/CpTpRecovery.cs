/*
 * Shows a TP recovery confirmation. SetUp finds the child Text and Button objects by fixed paths,
 * fills in fixed labels and the user's current and total TP, and wires the buttons. OK raises
 * OnClickOkEvent, while the No and Close buttons both raise OnClickCloseEvent; the recovery itself
 * and closing the popup are left to subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpTpRecovery : CpApplicationPopupUIBase
	{

		Text title_text_;
		Text text1_;
		Text text2_;
		Text text3_;
		Text ok_btn_text_;
		Button ok_btn_;
		Button cancel_btn_;
		Button close_btn_;

		CpUserInfo user_info_;

		public event System.Action OnClickOkEvent;
		public event System.Action OnClickCloseEvent;

		public void SetUp(CpUserInfo user_info)
		{
			user_info_ = user_info;

			// Each path is relative to this object and must exist, or the GetComponent call on the
			// result fails.
			title_text_ = gameObject.transform.FindChild ("Content/Title/Text").GetComponent<Text> ();
			title_text_.text = "TP回復";
			
			text1_ = gameObject.transform.FindChild ("Content/Text 1").GetComponent<Text> ();
			text1_.text = "ジェムｘ１を消費して\nＴＰを全回復しますか？";

			text2_ = gameObject.transform.FindChild ("Content/Text 2").GetComponent<Text> ();
			text2_.text = "現在のＴＰ";

			text3_ = gameObject.transform.FindChild ("Content/Black/Text 3").GetComponent<Text> ();
			// Shown as current/total; for example, CurrentTp 30 and TotalTp 100 display as 30/100.
			text3_.text = this.user_info_.CurrentTp.ToString () + "/" + this.user_info_.TotalTp.ToString ();

			ok_btn_text_ = gameObject.transform.FindChild ("Content/BtnOK/Text").GetComponent<Text> ();
			ok_btn_text_.text = "回復する";

			ok_btn_ = gameObject.transform.FindChild ("Content/BtnOK").GetComponent<Button> ();
			// Clearing first keeps one handler per button if SetUp runs again.
			ok_btn_.onClick.RemoveAllListeners ();
			ok_btn_.onClick.AddListener (OnClickOkBtn);

			cancel_btn_ = gameObject.transform.FindChild ("Content/BtnNo").GetComponent<Button>();
			cancel_btn_.onClick.RemoveAllListeners();
			// The No button and the Close button both go through OnClickCloseBtn.
			cancel_btn_.onClick.AddListener(OnClickCloseBtn);

			close_btn_ = gameObject.transform.FindChild ("Content/BtnClose").GetComponent<Button>();
			close_btn_.onClick.RemoveAllListeners ();
			close_btn_.onClick.AddListener (OnClickCloseBtn);
		}

		void Update()
		{
		
		}

		public void OnClickOkBtn()
		{
			if (null != OnClickOkEvent) {
				OnClickOkEvent();
			}
		
		}

		public void OnClickCloseBtn()
		{
			if (null != OnClickCloseEvent) {
				OnClickCloseEvent();
			}
		}
	}
}
