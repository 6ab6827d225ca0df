/*
 * Shows a detail popup for one equipment or item, syncs a changed lock flag with the server, and
 * then either pops this scene or moves on to the blacksmith menu. Initialize sets the static
 * Opened flag, stores the start parameter (or a default one) in SceneParam, and sends the event
 * that moves to EquipmentDetail. EquipmentDetail builds the popup once from the serialized prefab,
 * fills it from SceneParam, and hooks up close, strengthening, limit-break, lock and back-key
 * handlers. If the lock flag differs from its value at open time, leaving first sends a favorite
 * request and then runs the action stored in next_action_.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpMyEquipmentSceneFsm:CpSceneBaseWithTitlePanelFsm
    {
	    protected class Initialize:CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	    {
			public override void Enter()
			{
				CpMyEquipmentSceneFsm.Opened = true;
				var scene = (CpMyEquipmentSceneFsm)Owner;
		        // Any other start parameter type, or null, gives a default param with empty status
		        // infos and no-op callbacks, so later code can call the callbacks and IsValid
		        // without null checks.
		        scene.SceneParam = Owner.StartParameter as CpMyEquipmentSceneFsm.CpMyEquipmentSceneParam ?? new CpMyEquipmentSceneFsm.CpMyEquipmentSceneParam();

				Fsm.SendEvent((int)StateEvent.EquipmentDetail);
		    }
	    }

	    protected class EquipmentDetail:CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	    {
			/// <summary>
			/// Holds what runs after a favorite request succeeds: Close, Strengthening or
			/// Limitbrake. Enter resets it to Close.
			/// </summary>
			System.Action next_action_ = EMPTY_ACTION;
			private CpMyEquipmentSceneFsm scene_;
			/// <summary>
			/// Lock flag captured at open time. On leaving, the current flag is compared against it
			/// to decide whether the server must be told.
			/// </summary>
			private bool before_faverite_;

			public override void Enter()
			{
				next_action_ = Close;

				scene_ = (CpMyEquipmentSceneFsm)Owner;
				// The popup is created on first entry and reused afterwards. It stays inactive
				// until Open is called.
				if (scene_.EquipmentDetailPopup == null)
				{
					scene_.EquipmentDetailPopup = UnityEngine.Object.Instantiate(scene_.equipment_detail_popup_base_);
					scene_.EquipmentDetailPopup.gameObject.SetActive(false);
					scene_.AddForeGroundCanvas(scene_.EquipmentDetailPopup);
				}

				// Equipment takes precedence over item. If neither is valid, the popup opens
				// without SetUp.
				if (scene_.SceneParam.EquipmentStatusInfo.IsValid())
				{
					scene_.EquipmentDetailPopup.SetUp(scene_.SceneParam.EquipmentStatusInfo, scene_.SceneParam.PossessionCount, scene_.SceneParam.TitleLabel, scene_.SceneParam.CanStrengthening);
					before_faverite_ = scene_.SceneParam.EquipmentStatusInfo.IsFavorite;
					if (scene_.SceneParam.MaximumParam)
					{
						scene_.EquipmentDetailPopup.ShowLvMaxAttension();
					}
				}
				else if (scene_.SceneParam.ItemStatusInfo.IsValid())
				{
					scene_.EquipmentDetailPopup.SetUp(scene_.SceneParam.ItemStatusInfo, scene_.SceneParam.PossessionCount, scene_.SceneParam.PossessionMaxCount, scene_.SceneParam.AvailableCount, scene_.SceneParam.TitleLabel);
				}

				// Handlers are added on every Enter, and Exit removes all four again, so
				// re-entering the state does not stack subscriptions.
				scene_.EquipmentDetailPopup.OnClickCloseEvent += HandleOnClickCloseEvent;
				scene_.EquipmentDetailPopup.OnClickStrEvent += OnClickStrengthening;
				scene_.EquipmentDetailPopup.OnClickLbEvent += OnClickLimitbrake;
				scene_.EquipmentDetailPopup.OnChangeLockEvent += OnChangeLockEvent; 

				// OpenedCallback fires once, after the open completes. It is then swapped for a
				// no-op so a later Open does not fire it again.
				scene_.EquipmentDetailPopup.Open(() =>
				{
					scene_.SceneParam.OpenedCallback(scene_.EquipmentDetailPopup);
					scene_.SceneParam.OpenedCallback = _ =>{};
				});
				scene_.EquipmentDetailPopup.transform.SetAsLastSibling();

				scene_.SetOnPressBackKeyCallback(HandleOnClickCloseEvent);
			}

			/// <summary>
			/// Only the local flag changes here. The server is updated later, when the popup is
			/// left.
			/// </summary>
			void OnChangeLockEvent(bool locked)
			{
				scene_.SceneParam.EquipmentStatusInfo.IsFavorite = locked;
				scene_.PlaySE(CpSoundEnum.kOkSoundId);
			}

	        void HandleOnClickCloseEvent()
	        {
	            // Ignores close requests while the popup is not open, such as a back key press
	            // arriving during the close.
	            if (!scene_.EquipmentDetailPopup.IsOpened)
	            {
	                return;
	            }

	            scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                // Unhooking close and the back key before the network request stops repeated taps
                // from starting a second close.
                scene_.EquipmentDetailPopup.OnClickCloseEvent -= HandleOnClickCloseEvent;
                scene_.SetOnPressBackKeyCallback(null);

				// Only valid equipment has a lock flag to sync. Example: opened with IsFavorite
				// false and toggled to true, so the request sends value 1 and Close runs once it
				// succeeds.
				if (scene_.SceneParam.EquipmentStatusInfo.IsValid()
					&& before_faverite_ != scene_.SceneParam.EquipmentStatusInfo.IsFavorite)
				{
					next_action_ = Close;
					RequestFaverite();
				}
				else
				{
					Close();
				}
	        }

			/// <summary>
			/// Shows a loading overlay and sends the equipment's id with 1 or 0 for the flag. A
			/// non-zero result shows the server message, and its OK button calls this method again,
			/// so the request is retried until it succeeds. On success the stored next_action_
			/// runs.
			/// </summary>
			void RequestFaverite()
			{
				scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<EquipmentFaveriteRequest, EquipmentFaveriteResponse>.DoRequest (
					request =>
					{
						request.ueid = scene_.SceneParam.EquipmentStatusInfo.UserEquipmentId;
						request.value = scene_.SceneParam.EquipmentStatusInfo.IsFavorite ? 1 : 0;
					},
					response =>
					{
						scene_.GetCommonLoading().Hide();

						if (response.result != 0)
						{
							scene_.ShowCommonPopS1Btn (response.detail, RequestFaverite, "ＯＫ");
						}
						else
						{
							next_action_();
						}
					},
					true);
			}

		    /// <summary>
		    /// Leaves back to the previous scene. After the popup's close finishes, ClosedCallback
		    /// runs once and is reset to a no-op, Opened is cleared, and the scene pops itself.
		    /// </summary>
		    void Close()
		    {
                scene_.EquipmentDetailPopup.OnClickCloseEvent -= HandleOnClickCloseEvent;
                scene_.EquipmentDetailPopup.OnClickStrEvent -= OnClickStrengthening;
                scene_.EquipmentDetailPopup.OnClickLbEvent -= OnClickLimitbrake;
                scene_.SetOnPressBackKeyCallback(null);

				scene_.EquipmentDetailPopup.Close(()=>
				{
					// コールバック切る
					scene_.SceneParam.ClosedCallback();
					scene_.SceneParam.ClosedCallback = ()=>{};
					Opened = false;

					scene_.PopScene();
				});
		    }

			/// <summary>
			/// Unlike Close, this does not wait for the popup's close callback and never calls
			/// ClosedCallback. It fades out and starts the blacksmith menu, asking it to open
			/// "Strengthening" and passing BackSceneName through.
			/// </summary>
			void Strengthening()
			{
				scene_.EquipmentDetailPopup.OnClickCloseEvent -= HandleOnClickCloseEvent;
				scene_.EquipmentDetailPopup.OnClickStrEvent -= OnClickStrengthening;
				scene_.EquipmentDetailPopup.OnClickLbEvent -= OnClickLimitbrake;
				scene_.SetOnPressBackKeyCallback(null);

				scene_.EquipmentDetailPopup.Close();
				scene_.FadeOut(()=> 
				{
					Opened = false;

					scene_.StartScene(
						"BlackSmithMenu", 
						new CpBlacksmithMenuSceneFsm.SceneParam() {
							next_scene_name = "Strengthening",
							equip = scene_.SceneParam.EquipmentStatusInfo,
							back_scene_name = scene_.SceneParam.BackSceneName,
						}
					);
				});
			}

			void OnClickStrengthening()
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);

				// Resets SelectedIndex to -1 on every equipment the user owns before handing over
				// to the blacksmith menu.
				foreach(var e in scene_.GetGameMain().UserInfo.EquipmentContainer.List)
				{
					e.SelectedIndex = -1;
				}

				// When the lock flag changed, the server request runs first and Strengthening is
				// stored to run after it succeeds.
				if (before_faverite_ != scene_.SceneParam.EquipmentStatusInfo.IsFavorite)
				{
					next_action_ = Strengthening;
					RequestFaverite();
				}
				else
				{
					Strengthening();
				}

				return;
			}

			/// <summary>
			/// Mirrors OnClickStrengthening, with Limitbrake as the follow-up action.
			/// </summary>
			void OnClickLimitbrake()
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);

				foreach(var e in scene_.GetGameMain().UserInfo.EquipmentContainer.List)
				{
					e.SelectedIndex = -1;
				}

				if (before_faverite_ != scene_.SceneParam.EquipmentStatusInfo.IsFavorite)
				{
					next_action_ = Limitbrake;
					RequestFaverite();
				}
				else
				{
					Limitbrake();
				}

				return;
			}
			
			/// <summary>
			/// Same path as Strengthening, but the blacksmith menu is asked to open "Evolution".
			/// </summary>
			void Limitbrake()
			{
				scene_.EquipmentDetailPopup.OnClickCloseEvent -= HandleOnClickCloseEvent;
				scene_.EquipmentDetailPopup.OnClickStrEvent -= OnClickStrengthening;
				scene_.EquipmentDetailPopup.OnClickLbEvent -= OnClickLimitbrake;
				scene_.SetOnPressBackKeyCallback(null);

				scene_.EquipmentDetailPopup.Close();
				scene_.FadeOut(()=> 
				{
					Opened = false;

					scene_.StartScene(
						"BlackSmithMenu",
						new CpBlacksmithMenuSceneFsm.SceneParam() {
							next_scene_name = "Evolution",
							equip = scene_.SceneParam.EquipmentStatusInfo,
							back_scene_name = scene_.SceneParam.BackSceneName
						}
					);
				});
			}

			/// <summary>
			/// Removes all four popup handlers, including the lock handler that the close paths
			/// leave attached, and clears the back key.
			/// </summary>
			public override void Exit()
			{
				Opened = false;
				scene_.EquipmentDetailPopup.OnClickCloseEvent -= HandleOnClickCloseEvent;
				scene_.EquipmentDetailPopup.OnClickStrEvent -= OnClickStrengthening;
				scene_.EquipmentDetailPopup.OnClickLbEvent -= OnClickLimitbrake;
				scene_.EquipmentDetailPopup.OnChangeLockEvent -= OnChangeLockEvent;
				scene_.SetOnPressBackKeyCallback(null);
			}

			private static Action EMPTY_ACTION = () => {};
	    }

	    private enum StateEvent
		{
			Finished,
			Init,
			EquipmentDetail,
		}

		public class CpMyEquipmentSceneParam
		{
			public CpMyEquipmentSceneParam()
			{
				EquipmentStatusInfo = new CpEquipmentStatusInfo ();
				ItemStatusInfo = new ItemStatusInfo ();
				ClosedCallback = ()=>{};
				BackSceneName = string.Empty;
				TitleLabel = string.Empty;
				OpenedCallback = _ =>{};
			}

			public CpEquipmentStatusInfo EquipmentStatusInfo { get; set; }

			public ItemStatusInfo ItemStatusInfo { get; set; }

			public long AvailableCount { get; set; }

			public long PossessionCount { get; set; }

			public long PossessionMaxCount { get; set; }

			public System.Action ClosedCallback{ get; set; }

			public bool CanStrengthening { get; set; }

			public string BackSceneName { get; set; }

			public string TitleLabel { get; set; }

			public System.Action<CpEquipmentStatusDetailPopup> OpenedCallback { get; set; }

			public bool MaximumParam { get; set; }
		}

		public CpMyEquipmentSceneParam SceneParam { get; set; }

		[SerializeField]
		private CpEquipmentStatusDetailPopup equipment_detail_popup_base_;
		public CpEquipmentStatusDetailPopup EquipmentDetailPopup { get; set; }

		protected override void InitStateTableImpl_()
		{
			// EquipmentDetail is the only event wired into the table; Finished and Init have no
			// transitions.
			this.AddTransition<Initialize, EquipmentDetail>((int)StateEvent.EquipmentDetail);
			this.SetStartState<Initialize>();
		}

		protected override float GetCanvasDepth()
		{
			return 5f;
		}

		/// <summary>
		/// Static, so it is shared by every instance and readable without a scene reference. It is
		/// set on Initialize and cleared on each way out of EquipmentDetail.
		/// </summary>
		public static bool Opened = false;
    }
}
