/*
 * Shows a one-button network error popup. Pressing OK plays the OK sound, closes the popup and
 * sends Finished, which sends the machine back to LoadSaveData to retry.
 */
using System;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		private class LoadSaveDataError : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
		{
			/** 親ステートマシンオブジェクト */
			private CpFirstTutorialSceneFsm fsm_ = null;
			private CpCommonPopS1Btn popup_      = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;
				// The popup is instantiated and parented only once, then reused on later entries.
				// The click handler is added on each Enter and removed in Exit, so repeated
				// failures do not stack handlers.
				if( popup_ == null )
				{
					popup_ = UnityEngine.Object.Instantiate( fsm_.GetCommonPopS1Btn() );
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
