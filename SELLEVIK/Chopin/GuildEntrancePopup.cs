/*
 * Shows a popup of guild entry choices and turns each button press into one EventId passed to a
 * single callback. Awake binds the child widgets and wires the six buttons; Setup then stores the
 * callback and shows or hides the fourth button, so any press before Setup is dropped by the null
 * checks. The remaining public methods each change one widget and rely on Awake having filled
 * components_ first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
	public class GuildEntrancePopup : CpApplicationPopupUIBase
	{
		public enum EventId
		{
			Create,
			Join,
			Solicitation,
			Help,
			Begginer,
			Close,
		}

		private Components components_;
		private Action<EventId> EventCallback;
		

		public GuildEntrancePopup()
		{
		}

		private void Awake()
		{
			components_ = new Components();
			components_.Bind(transform);

			// Clearing first leaves each button with exactly one listener, the handler added
			// below.
			components_.btn1_var.onClick.RemoveAllListeners();
			components_.btn2_var.onClick.RemoveAllListeners();
			components_.btn3_var.onClick.RemoveAllListeners();
			components_.btn4_var.onClick.RemoveAllListeners();
			components_.btn_help.onClick.RemoveAllListeners();
			components_.close_btn_var.onClick.RemoveAllListeners();

			components_.btn1_var.onClick.AddListener(OnCreateGuild);
			components_.btn2_var.onClick.AddListener(OnJoinGuild);
			components_.btn3_var.onClick.AddListener(OnSolicitation);
			components_.btn4_var.onClick.AddListener(OnJoinBegginerGuild);
			components_.btn_help.onClick.AddListener(OnHelp);
			components_.close_btn_var.onClick.AddListener(OnClose);
		}

		public void Setup(bool begginer, Action<EventId> callback)
		{
			EventCallback = callback;

			// The fourth button, which raises EventId.Begginer, is visible only when begginer is
			// true.
			components_.btn4_var.gameObject.SetActive(begginer);
		}

		public void LockCreateButton()
		{
			// With its listener gone the create button raises nothing even if it is later made
			// interactable again, because only Awake adds the handler.
			components_.btn1_var.onClick.RemoveAllListeners();
			components_.btn1_var.interactable = false;
		}

		public void ShowUnlockButtonAnimation()
		{
			// The animator's object is activated first, as an Animator on an inactive object does
			// not play.
			components_.lock_animator.gameObject.SetActive(true);
			components_.lock_animator.Play("open");
		}

		public void SetSolicitationBadge(bool badge)
		{
			components_.btn3_var_badge.gameObject.SetActive(badge);
		}


		private void OnCreateGuild()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Create);
			}
		}

		private void OnJoinGuild()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Join);
			}
		}

		private void OnSolicitation()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Solicitation);
			}
		}

		private void OnHelp()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Help);
			}
		}

		private void OnClose()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Close);
			}
		}
		
		private void OnJoinBegginerGuild()
		{
			if (EventCallback != null)
			{
				EventCallback(EventId.Begginer);
			}
		}
		
		class Components : ITransformToClassBinder
		{
			public Button btn1_var;
			public Button btn2_var;
			public Button btn3_var;
			public Button btn4_var;
			public Button btn_help;
			public Button close_btn_var;
			public Animator lock_animator;
			public Transform btn3_var_badge;
		}
	}
}
