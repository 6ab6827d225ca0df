/*
 * A confirmation popup: SetUp wires the OK and cancel buttons to raise OnClickOkEvent and
 * OnClickCancelEvent, and shows the cache text with a string looked up in TextTablePeer. Clicks do
 * nothing until SetUp has run, and OnDestroy unhooks the listeners and clears subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	public class CpAssetDeletePopup : CpApplicationPopupUIBase
	{
		[Tooltip("OKボタン")]
		[SerializeField] private Button btn_ok_var;
		[Tooltip("キャンセルボタン")]
		[SerializeField] private Button btn_cancel_var;
		[Tooltip("Androidキャッシュテキスト")]
		[SerializeField] private Text android_cache_txt_var;
		
		
		public event Action OnClickOkEvent;
		public event Action OnClickCancelEvent;
		
		
		public void SetUp()
		{
			btn_ok_var.onClick.RemoveAllListeners();
			btn_cancel_var.onClick.RemoveAllListeners();
			btn_ok_var.onClick.AddListener(OnClickOk);
			btn_cancel_var.onClick.AddListener(OnClickCancel);
			
			// The Text's parent is activated rather than the Text itself, so its whole container
			// appears.
			android_cache_txt_var.transform.parent.gameObject.SetActive(true);
			android_cache_txt_var.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10015);
		}
		
		
		protected override void OnDestroy()
		{
			btn_ok_var.onClick.RemoveAllListeners();
			btn_ok_var = null;
			btn_cancel_var.onClick.RemoveAllListeners();
			btn_cancel_var = null;
			
			OnClickOkEvent     = null;
			OnClickCancelEvent = null;
			base.OnDestroy();
		}
		
		
		/// <summary>
		/// With no subscriber the click is silently ignored.
		/// </summary>
		private void OnClickOk()
		{
			if(null != OnClickOkEvent) {OnClickOkEvent.Invoke();}
		}
		private void OnClickCancel()
		{
			if(null != OnClickCancelEvent) {OnClickCancelEvent.Invoke();}
		}
	}
}
