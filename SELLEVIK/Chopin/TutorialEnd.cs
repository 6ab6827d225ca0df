/*
 * Finishes the tutorial. It shows a communicating overlay and records progress End. When that
 * completes, it sets IsFinishedTutorial locally, destroys the progress state machine and sends
 * Finished, which the table maps to LoadSaveData. The file also declares a one-button error popup
 * state that behaves like LoadSaveDataError: OK plays a sound, closes the popup and sends
 * Finished.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/// <summary>
		/// 終了
		/// </summary>
		private class TutorialEnd : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
        {
            /** 親ステートマシンオブジェクト */
            private CpFirstTutorialSceneFsm fsm_ = null;
			public override void Enter()
			{
                fsm_ = Owner as CpFirstTutorialSceneFsm;
				fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating );

				CpTutorialProgressFsm progress_fsm = fsm_.TutorialProgressFsm;
				progress_fsm.Request(TutorialProgress.End, OnComplete_TutorialProgressSave);
            }

			private void OnComplete_TutorialProgressSave()
            {
				// The flag is set before the progress state machine is destroyed and before
				// Finished is sent.
				fsm_.GetGameMain().UserInfo.IsFinishedTutorial = true;
				fsm_.DestroyTutorialProgressFsm();
				Fsm.SendEvent( (byte)StateEvent.Finished );
			}
		}

		/// <summary>
		/// チュートリアルスキップエラー
		/// ※本来はない処理
		/// </summary>
		private class TutorialSkipError : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
		{
			/** 親ステートマシンオブジェクト */
			private CpFirstTutorialSceneFsm fsm_ = null;
			private CpCommonPopS1Btn popup_      = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;
				// The popup is created once and reused, and the click handler is attached on each
				// Enter and detached in Exit.
				if( popup_ == null )
				{
					popup_ = UnityEngine.Object.Instantiate( fsm_.GetCommonPopS1Btn() ) as CpCommonPopS1Btn;
					fsm_.AddForeGroundCanvas( popup_ );
				}
				popup_.SetUp( fsm_.GetNetworkErrMsg(), "ＯＫ" );
				popup_.OnClickOkEvent += OnClick_PopupOkBtn;
				popup_.Open();
            }

			public override void Exit()
			{
				popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
			}

			private void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE( CpSoundEnum.kOkSoundId );

                popup_.Close();

                Fsm.SendEvent( (byte)StateEvent.Finished );
            }
		}
	}
}
