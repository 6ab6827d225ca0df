/*
 * Shows an options popup backed by LocalData.AutoSelectInfo and saves the chosen settings.
 * Initialize moves the closed callback from the start parameter onto the scene and sends Popup.
 * Popup loads the current settings into the popup and hooks up OK, close, toggle and back key. OK
 * saves the popup's settings and close discards them; both go through CloseOptionOmakasePopup,
 * which unhooks the handlers and pops the scene once the close finishes.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{ 
    public class CpOmakaseSceneFsm:CpSceneBaseWithTitlePanelFsm
    {
	    protected class Initialize:CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	    {
			CpOmakaseSceneFsm scene;

			public override void Enter()
			{
				Opened = true;
				scene = (CpOmakaseSceneFsm)Owner;
	     
				// A null start parameter is allowed, but a parameter of another type makes the
				// cast throw.
				var param = (CpOmakaseSceneFsm.CpOmakaseSceneParam)Owner.StartParameter;
				if (param != null)
				{
					scene.ClosedCallback = param.closed_callback;
					// Clearing the field leaves the scene as the only holder of the callback.
					param.closed_callback = null;
					param = null;
				}

				Fsm.SendEvent((int)StateEvent.Popup);
		    }

			public override void Exit()
			{
			}
	    }

	    protected class Popup:CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	    {
			CpOmakaseSceneFsm scene;

			public override void Enter()
			{
				scene = (CpOmakaseSceneFsm)Owner;
	
				// The popup is reused between entries. If the close callback destroyed it, Unity's
				// object equality makes it compare equal to null, so it is rebuilt here.
				if (scene.OptionOmakasePopup == null)
				{
					scene.OptionOmakasePopup = UnityEngine.Object.Instantiate(scene.OptionOmakasePopupBase);
					scene.OptionOmakasePopup.gameObject.SetActive(false);

					scene.AddForeGroundCanvas(scene.OptionOmakasePopup);
				}

				scene.OptionOmakasePopup.OnOkEvent += HandleOnClickOkEvent;
				scene.OptionOmakasePopup.OnCloseEvent += HandleOnClickCloseEvent;
				scene.OptionOmakasePopup.ToggleTapEvent += HandleToggleTapEvent;

				scene.OptionOmakasePopup.SetUp(scene.GetGameMain().LocalData.AutoSelectInfo);
				scene.OptionOmakasePopup.Open();

				scene.SetOnPressBackKeyCallback(HandleOnClickCloseEvent);
		    }

			void HandleToggleTapEvent()
			{
				scene.PlaySE(CpSoundEnum.kOkSoundId);
			}

	        void HandleOnClickOkEvent()
	        {
	            // Ignores OK while the popup is not open.
	            if (!scene.OptionOmakasePopup.IsOpened)
	            {
	                return;
	            }

				var omakase_info = scene.OptionOmakasePopup.GetOmakaseInfo();
				scene.GetGameMain().LocalData.AutoSelectInfo = omakase_info;
				// Settings are written to local storage immediately, before the close animation
				// starts.
				scene.GetGameMain().SaveLocalData();

				scene.PlaySE(CpSoundEnum.kOkSoundId);
				CloseOptionOmakasePopup();
	        }

	        void HandleOnClickCloseEvent() 
	        {
				scene.PlaySE(CpSoundEnum.kCancelSoundId);

				if (scene.OptionOmakasePopup != null)
				{
					CloseOptionOmakasePopup();
				}
	        }

			void CloseOptionOmakasePopup()
			{
				scene.SetOnPressBackKeyCallback(null);
				scene.OptionOmakasePopup.OnOkEvent -= HandleOnClickOkEvent;
				scene.OptionOmakasePopup.OnCloseEvent -= HandleOnClickCloseEvent;
				scene.OptionOmakasePopup.ToggleTapEvent -= HandleToggleTapEvent;
				// The popup is destroyed only when a closed callback was present. Otherwise it
				// stays for reuse on the next entry.
				scene.OptionOmakasePopup.Close(()=> 
				{
					// バトル系のシーンからの場合、コールバックを通して親のシーンに伝える必要がある
					if(scene.ClosedCallback != null)
					{
						scene.ClosedCallback();
						scene.ClosedCallback = null;
						UnityEngine.Object.DestroyObject(scene.OptionOmakasePopup.gameObject);
					}

					Opened = false;
					scene.PopScene();
				});
			}
	    }

	    private enum StateEvent
		{
			Finished,
			Init,
			Popup,
		}

		System.Action closed_callback_ = null;
		public System.Action ClosedCallback
		{
			get { return closed_callback_; }
			set { closed_callback_ = value; }
		}

		public class CpOmakaseSceneParam
		{
			public CpOmakaseSceneParam()
			{

			}

			public System.Action closed_callback;
		}

		[SerializeField]
		CpOptionOmakasePopup omapop_base_;
		public CpOptionOmakasePopup OptionOmakasePopupBase
		{
			get { return omapop_base_; }
		}

		CpOptionOmakasePopup omapop_;
		public CpOptionOmakasePopup OptionOmakasePopup
		{
			get { return omapop_; }
			set { omapop_ = value; }
		}

		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<Initialize, Popup>((int)StateEvent.Popup);
			state_machine_.SetStartState<Initialize>();
		}

		protected override float GetCanvasDepth()
		{
			return 5f;
		}

		/// <summary>
		/// Static flag shared by all instances. It is true from Initialize until the popup's close
		/// completes.
		/// </summary>
		public static bool Opened = false;
	}
}
