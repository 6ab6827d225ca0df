/*
 * Scene that asks the user in a two-button popup whether to leave a review. Initialize takes the
 * closed callback from the start parameter and moves straight to Popup. OK opens
 * CpDefine.ReviewUrl and reports true, Cancel reports false, and both then pop the scene.
 */
using System;
using SELLEVIK.Chopin.Core;
using static SELLEVIK.Chopin.EnumDefine;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpReviewSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		public class CpReviewSceneParam
		{
			public Action<bool> closed_callback;
		}
		private Action<bool> closed_callback_;

		public Action<bool> ClosedCallback
		{
			get
			{
				return closed_callback_;
			}
			set
			{
				closed_callback_ = value;
			}
		}

		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<Initialize, Popup> ((int)StateEvent.Popup);

			state_machine_.SetStartState<Initialize> ();
		}

		protected override float GetCanvasDepth()
		{
			return 5f;
		}

		protected class Initialize : StateBase
		{
			private CpReviewSceneFsm scene;

			public override void Enter()
			{
				scene = Owner as CpReviewSceneFsm;
				// A direct cast: a start parameter of another type throws, while null skips the
				// callback setup.
				CpReviewSceneParam data = (CpReviewSceneParam)Owner.StartParameter;
				if (data != null) {
					scene.ClosedCallback = data.closed_callback;
					// The callback is moved out of the parameter object, so only the scene holds
					// it.
					data.closed_callback = null;
					data = null;
				}
                
				Fsm.SendEvent((int)StateEvent.Popup);
			}

			public override void Exit()
			{
				
			}
		}

		protected class Popup : StateBase
		{
			private CpReviewSceneFsm scene;

			public override void Enter()
			{
				scene = Owner as CpReviewSceneFsm;
				scene.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51026), TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51027), OnClickOk, OnClickCancel, "ＯＫ", "キャンセル", false, false);
			}

			private void OnClickOk()
			{
				string url = CpDefine.ReviewUrl;
				Application.OpenURL(url);
				// The callback is cleared after its single call, so it runs at most once.
				if(scene.ClosedCallback != null) {
					scene.ClosedCallback(true);
					scene.ClosedCallback = null;
				}
				scene.PopScene();
			}

			private void OnClickCancel()
			{
				if(scene.ClosedCallback != null) {
					scene.ClosedCallback(false);
					scene.ClosedCallback = null;
				}
				scene.PopScene();
			}

			public override void Exit()
			{
				
			}
		}

		[SerializeField]
		private CpCommonPopS2Btn common_popup_ui_base_;
		public CpCommonPopS2Btn CommonPopupS2UIBase
		{
			get
			{
				return common_popup_ui_base_;
			}
		}
		private CpCommonPopS2Btn common_popup_ui_;
		public CpCommonPopS2Btn CommonPopupS2UI
		{
			get
			{
				return common_popup_ui_;
			}
			set
			{
				common_popup_ui_ = value;
			}
		}

		private enum StateEvent
		{
			Finished = 0,
			Popup,
		}
	}
}
