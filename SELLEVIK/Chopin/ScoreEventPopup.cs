/*
 * Shows a popup with a title, two optional buttons and a scroll container whose Cell transform
 * receives rows built by other code. Setup hides any button whose callback is null. Scrolling
 * starts disabled until EnableScrollRect(true) turns it on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class ScoreEventPopup : CpApplicationPopupUIBase
	{
		#region Components
		public class Component : ITransformToClassBinder
		{
			public Text title;
			
			public Button btn_ok;
			public Button btn_cancell;
			
			public Text btn_ok_text;
			public Text btn_cancell_text;
			
			public Transform Cell;
			public ScrollRect ScrollView;
		}

		public Transform Cell
		{
			get { return _component.Cell; }
		}

		#endregion

		private Component _component = new Component();

		void Awake()
		{
			UnityExtensionMethod.Bind(_component, this.transform);
		}

		/// <summary>
		/// ポップアップのセットアップ.
		/// </summary>
		public void Setup(string msg, string ok, string cancell, Action ok_callback, Action cancell_callback)
		{
			_component.title.text = msg;

			_component.btn_ok_text.text = ok;
			_component.btn_cancell_text.text = cancell;

			if (ok_callback != null)
			{
				// First() makes the callback run at most once, on the first click. Each call to
				// Setup adds another subscription of this kind.
				_component.btn_ok.onClick.AsObservable().First().Subscribe(l => { ok_callback(); });
			}
			else
			{
				_component.btn_ok.gameObject.SetActive(false);
			}

			if (cancell_callback != null)
			{
				_component.btn_cancell.onClick.AsObservable().First().Subscribe(l => { cancell_callback(); });

			}
			else
			{
				_component.btn_cancell.gameObject.SetActive(false);
			}

			// Scrolling stays off until EnableScrollRect is called.
			_component.ScrollView.enabled = false;
		}

		public void EnableScrollRect(bool show)
		{
			_component.ScrollView.enabled = show;
		}
	}
}
