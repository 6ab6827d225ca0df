/*
 * Starts the first adventure. It shows a loading overlay, records progress AdventurePartFirst,
 * stops the current BGM and pushes AdventureMain with the tutorial/adv1 script under key 0. When
 * the pushed scene ends, the table moves on to FieldState.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** 冒険シーンへ */
		private class AdventureOne : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
		{
			/** 親ステートマシンオブジェクト */
			CpFirstTutorialSceneFsm fsm_ = null;
            protected CpTutorialProgressFsm progress_fsm_ = null;

            public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;
				fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading );

				progress_fsm_ = fsm_.TutorialProgressFsm;
				if( progress_fsm_ != null )
				{
					// With a null callback the scene push below does not wait for this request to
					// finish.
					progress_fsm_.Request( TutorialProgress.AdventurePartFirst, null );
				}

                fsm_.StopCurrentBGM( null, 0.0f, true );

				string file_name = "tutorial/adv1";
				Dictionary<int, object> info = new Dictionary<int, object>()
				{
					{ 0 , file_name },
				};

				fsm_.PushTutorialScene("AdventureMain", info );
			}

			public override void Exit()
			{
			}
		}
	}
}
