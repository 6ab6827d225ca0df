/*
 * Runs a popup scene that shows a materia window over the main screen and drives it through a
 * small state machine. Initialize reads the start parameter and moves to Detail, which creates the
 * window once, hooks its click events and builds its contents for the requested category. Icon
 * clicks go to MateriaDetail and the help button goes to Help, and both return to Detail on
 * Finished. Closing plays a cancel sound, waits for the window to close, runs the caller's
 * callback once and pops the scene.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using static SELLEVIK.Chopin.EnumDefine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// メイン画面から呼び出すマテリアウィンドウシーン
	/// </summary>
	public class CpMateriaPopupSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Static, so other scenes can read it; set true on entering Initialize and cleared when
		/// the window finishes closing, or when no start parameter is given.
		/// </summary>
		public static bool Opened = false;
		public CpMateriaWindow MateriaWindow {	get; set; }
		public CpMateriaPopupSceneParam SceneParam { get; set; }
		public CpMateriaWindow.MaterialInfo SelectedMaterialInfo { get; set; }

		[SerializeField]
		CpMateriaWindow material_window_base_;

		public class CpMateriaPopupSceneParam
		{
			public ASSET_CATEGORY item_type;
			public Action callback;
		}

		protected override void InitStateTableImpl_ ()
		{
			// Detail is the hub state: Help and MateriaDetail both return to it on Finished.
			AddTransition<Initialize, Detail> ((int)StateEvent.Detail);
			AddTransition<Detail, Help> ((int)StateEvent.HELP);
			AddTransition<Detail, MateriaDetail> ((int)StateEvent.MateriaDetail);
			AddTransition<Help, Detail> ((int)StateEvent.Finished);
			AddTransition<MateriaDetail, Detail> ((int)StateEvent.Finished);
			SetStartState<Initialize> ();
		}

		protected class Initialize : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpMateriaPopupSceneFsm;
				Opened = true;
				var param = (CpMateriaPopupSceneParam)Owner.StartParameter;
				if (param == null) {
					Opened = false;
					fsm.PopScene ();
				}
				fsm.SceneParam = param;
				Fsm.SendEvent((int)StateEvent.Detail);
			}

			public override void Exit()
			{
			}
		}

		protected class Detail : StateBase
		{
			CpMateriaPopupSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpMateriaPopupSceneFsm;
				// Only the first entry creates the window; returning from Help or MateriaDetail
				// reuses the same instance.
				if (fsm_.MateriaWindow == null) {
					fsm_.MateriaWindow = Instantiate (fsm_.material_window_base_);
					fsm_.AddForeGroundCanvas (fsm_.MateriaWindow);
					fsm_.MateriaWindow.Closed ();
				}
				fsm_.SetOnPressBackKeyCallback (null, false);
				// Removing each handler before adding it keeps a repeated Enter from subscribing
				// twice; removing a delegate that is not subscribed does nothing in C#.
				fsm_.MateriaWindow.OnClickCloseEvent -= OnClickMateriaClose;
				fsm_.MateriaWindow.OnClickIconEvent -= OnClickMateriaIcon;
				fsm_.MateriaWindow.OnClickHelpEvent -= OnClickHelp;
				fsm_.MateriaWindow.OnChangeToggleEvent -= OnChangeToggle;
				fsm_.MateriaWindow.OnClickCloseEvent += OnClickMateriaClose;
				fsm_.MateriaWindow.OnClickIconEvent += OnClickMateriaIcon;
				fsm_.MateriaWindow.OnClickHelpEvent += OnClickHelp;
				fsm_.MateriaWindow.OnChangeToggleEvent += OnChangeToggle;
				fsm_.SetOnPressBackKeyCallback (OnClickMateriaClose, false);
				// Setup and build run only while the window is not open, so coming back from a
				// sub-state keeps the current list and category.
				if (!fsm_.MateriaWindow.IsOpened) {
					fsm_.MateriaWindow.SetUp (fsm_.GetGameMain ().UserInfo.ItemContainer);
					// This stops every coroutine on the scene object, so only one Build runs at a
					// time.
					fsm_.StopAllCoroutines ();
					fsm_.StartCoroutine (fsm_.MateriaWindow.Build (fsm_.SceneParam.item_type));
					fsm_.MateriaWindow.Open ();
				}
			}

			public override void Exit()
			{
				// Unhooking here means window clicks and the back key do nothing while Help or
				// MateriaDetail is shown.
				fsm_.SetOnPressBackKeyCallback (null, false);
				fsm_.MateriaWindow.OnClickCloseEvent -= OnClickMateriaClose;
				fsm_.MateriaWindow.OnClickIconEvent -= OnClickMateriaIcon;
				fsm_.MateriaWindow.OnClickHelpEvent -= OnClickHelp;
				fsm_.MateriaWindow.OnChangeToggleEvent -= OnChangeToggle;
			}

			private void OnClickMateriaIcon( CpMateriaWindow.MaterialInfo mat )
			{

				// Ignored while the equipment scene or a help detail is open.
				if ( !CpMyEquipmentSceneFsm.Opened && !CpHelpDetailSceneFsm.NowOpened )
                {
					fsm_.SetOnPressBackKeyCallback (null, false);
					fsm_.SelectedMaterialInfo = mat;
                    Fsm.SendEvent((int)StateEvent.MateriaDetail);
                }
			}

			private void OnClickMateriaClose()
			{
				// Also returns when the window is already closed, so a second close request is
				// dropped.
				if ( CpMyEquipmentSceneFsm.Opened || !fsm_.MateriaWindow.IsOpened )
					return;
				fsm_.SetOnPressBackKeyCallback (null, false);
				fsm_.MateriaWindow.OnClickCloseEvent -= OnClickMateriaClose;
				fsm_.MateriaWindow.OnClickIconEvent -= OnClickMateriaIcon;
				fsm_.MateriaWindow.OnClickHelpEvent -= OnClickHelp;
				fsm_.PlaySE( CpSoundEnum.kCancelSoundId );
				// Cleanup waits for the close to finish; the callback is set to null after it
				// runs, so it fires at most once.
				fsm_.MateriaWindow.Close(()=>{
					Opened = false;
					if (fsm_.SceneParam != null && fsm_.SceneParam.callback != null)
					{
						fsm_.SceneParam.callback();
						fsm_.SceneParam.callback = null;
					}
					fsm_.SceneParam = null;
					fsm_.StopAllCoroutines();
					fsm_.PopScene();
				});
			}

			private void OnClickHelp()
			{
				if ( !CpMyEquipmentSceneFsm.Opened && !CpHelpDetailSceneFsm.NowOpened )
                {
					fsm_.SetOnPressBackKeyCallback (null, false);
					Fsm.SendEvent((int)StateEvent.HELP);
                }
			}

			/// <summary>
			/// Rebuilds the list for the toggled category; SceneParam.item_type keeps the starting
			/// category.
			/// </summary>
			private void OnChangeToggle( ASSET_CATEGORY item_type )
			{
				fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				fsm_.StopAllCoroutines();
				fsm_.StartCoroutine (fsm_.MateriaWindow.Build (item_type));
			}
		}

		protected class MateriaDetail : StateBase
		{
			public override void Enter()
			{
				var fsm = this.Owner as CpMateriaPopupSceneFsm;
				fsm.ShowMaterialDetail(fsm.SelectedMaterialInfo.ItemStatusInfo, () => {
					// 通常画面へ戻る
					Fsm.SendEvent((int)StateEvent.Finished);
				}, false);
			}
		}

		protected class Help : StateBase
		{
			public override void Enter()
			{
				var fsm = this.Owner as CpMateriaPopupSceneFsm;
				var key = HelpTablePeer.KEY.INVALID;
				// The key follows the window's current category; for example, MATERIA_EXCHANGE
				// selects WHAT_IS_EXCHANGE_MATERIAL_64, and any category not listed keeps INVALID.
				if ( fsm.MateriaWindow.CurrentItemType == ASSET_CATEGORY.MATERIA ) {
					key = HelpTablePeer.KEY.WHAT_IS_MATERIA_55;
				}
				else if ( fsm.MateriaWindow.CurrentItemType == ASSET_CATEGORY.MATERIA_EXCHANGE ) {
					key = HelpTablePeer.KEY.WHAT_IS_EXCHANGE_MATERIAL_64;
				}
				else if ( fsm.MateriaWindow.CurrentItemType == ASSET_CATEGORY.FAITH_LIMITBREAK ) {
					key = HelpTablePeer.KEY.WHAT_IS_FAITH_94;
				}
				fsm.ShowHelpDetail(
					key,
					()=> {
						Fsm.SendEvent((int)StateEvent.Finished);
					},
					false
				);
			}
		}

		/// <summary>
		/// Values are cast to int for AddTransition and SendEvent.
		/// </summary>
		private enum StateEvent : int
		{
			Finished = 0,
			Init = 1,
			Detail = 2,
			HELP = 3,
			MateriaDetail = 4
		}
	}
}
