/*
 * Force-reloads user data behind a communicating overlay and routes on the result. A failed load
 * sends ApiError; a successful one sends EndTutorial when IsFinishedTutorial is set and Finished
 * otherwise. It is entered from CheckTutorial, TribeSelect, the error retry and TutorialEnd.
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
		/** セーブデータ読み込み */
		private class LoadSaveData : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
		{
			private CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;

				fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating );

				fsm_.RequestForceLoad( OnComplete_SaveDataLoad);
            }

			private void OnComplete_SaveDataLoad( bool is_success, string message )
			{
				// The overlay is hidden before routing, so it is gone on every branch.
				fsm_.GetCommonLoading().Hide();
				if( is_success )
				{
					CpUserInfo user_info = fsm_.GetGameMain().UserInfo;
					// チュートリアル進捗を見る
					if( user_info.IsFinishedTutorial )
					{
						// 次のシーンに行く
						Fsm.SendEvent( (byte)StateEvent.EndTutorial );
					}
					else
					{
						// チュートリアルシーンに行く
						Fsm.SendEvent( (byte)StateEvent.Finished );
					}
				}
				else
				{
					Fsm.SendEvent( (byte)StateEvent.ApiError );
				}
            }
		}
	}
}
