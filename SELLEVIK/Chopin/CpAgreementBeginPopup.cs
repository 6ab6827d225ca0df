/*
 * A popup with two buttons that, once SetUp wires them, forwards each click to its own event:
 * agreement_btn_ raises OnClickAgreementEvent and agree_btn_ raises OnClickAgreeEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	public class CpAgreementBeginPopup : CpApplicationPopupUIBase
	{
		[Tooltip("利用規約ボタン")]
		[SerializeField] private Button agreement_btn_;
		[Tooltip("同意ボタン")]
		[SerializeField] private Button agree_btn_;
		
		
		public event Action OnClickAgreementEvent;
		public event Action OnClickAgreeEvent;
		
		
		/// <summary>
		/// Drops the button references and all subscribers before base teardown, so the destroyed
		/// popup keeps no delegates alive.
		/// </summary>
		protected override void OnDestroy()
		{
			agreement_btn_ = null;
			agree_btn_     = null;
			
			OnClickAgreementEvent = null;
			OnClickAgreeEvent     = null;
			base.OnDestroy();
		}
		
		
		/// <summary>
		/// Listeners are cleared before being added, so calling SetUp again still raises each event
		/// once per click.
		/// </summary>
		public void SetUp()
		{
			agreement_btn_.onClick.RemoveAllListeners();
			agreement_btn_.onClick.AddListener(OnClickAgreementBtn);
		
			agree_btn_.onClick.RemoveAllListeners();
			agree_btn_.onClick.AddListener(OnClickAgreeBtn);
		}
		private void Update()
		{
		}
		
		public void OnClickAgreementBtn()
		{
			if(null != OnClickAgreementEvent) {OnClickAgreementEvent.Invoke();}
		}
		public void OnClickAgreeBtn()
		{
			if(null != OnClickAgreeEvent) {OnClickAgreeEvent.Invoke();}
		}
	}
}
