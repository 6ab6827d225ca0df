/*
 * Leaves the tutorial for a finished account. It turns off footer tutorial mode, sets the header
 * to Normal and fades out. After the fade, a coroutine queues character 0 for a model reload and
 * waits frame by frame until loading finishes, then starts the ExistingUsersTutorial scene. Exit
 * stops the coroutine if it is still running.
 */
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** 次のシーンへ */
		private class NextScene : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
		{
			/** 親ステートマシンオブジェクト */
			private CpFirstTutorialSceneFsm fsm_ = null;
			/// <summary>
			/// Held so that Exit can stop the coroutine; the completion callback clears it before
			/// the scene change.
			/// </summary>
			private System.Collections.IEnumerator reload_character_model_ = null;

			public override void Enter()
			{
				// フッターをメニューに
				fsm_ = Owner as CpFirstTutorialSceneFsm;
				fsm_.GetFooter().SetTutorialMode( false );
				fsm_.GetHeader().SetHeaderType( CpHeader.HeaderType.Normal );
				fsm_.FadeOut( OnFinish_FadeOut );
			}

            public override void Exit()
            {
				if( null != reload_character_model_ )
                {
					fsm_.StopCoroutine( reload_character_model_ );
					reload_character_model_ = null;					
                }
            }

			private void GoToNextScene()
			{
				fsm_.StartScene( "ExistingUsersTutorial" );
            }
			
			private void OnFinish_FadeOut()
			{
				reload_character_model_ = ReloadCharacterModel( () => {
					reload_character_model_ = null;
					GoToNextScene();
				});

				fsm_.StartCoroutineCall( reload_character_model_ );
			}

			private System.Collections.IEnumerator ReloadCharacterModel( System.Action callback )
			{
				CpCharacterModelContainer.Instance.EquipChangeContainer.Add( 0 );
				CpCharacterModelContainer.Instance.RequestModelReload();

				// Polled once per frame, at the end of the frame; the callback runs only after
				// IsFinishedLoadModel returns true.
				while( !CpCharacterModelContainer.Instance.IsFinishedLoadModel() )
				{
					yield return new UnityEngine.WaitForEndOfFrame();
				}

				callback?.Invoke();

			}
		}
	}

}
