/*
 * Before the first home visit, strips all equipment from the current character and queues its list
 * index for a model reload. It then fades out and pushes Home with FirstVisit.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** 「ホーム(１回目)」シーンへ */
		private class HomeFirst : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;

                // IndexOf returns -1 when the current character is not in CharacterList, and that
                // value is still passed on to both calls below.
                int index = fsm_.GetGameMain().UserInfo.CharacterList.IndexOf( fsm_.GetGameMain().UserInfo.CurrentCharacter );
                CpEquipmentBuilder.Instance.RemoveAllEquipent( index, fsm_.GetGameMain().UserInfo.CurrentCharacter );

                CpCharacterModelContainer.Instance.EquipChangeContainer.Add( index );
                CpCharacterModelContainer.Instance.RequestModelReload();

                fsm_.FadeOut( OnComplete_FadeOut );
            }

			public override void Exit()
			{
			}

			private void OnComplete_FadeOut()
			{
				fsm_.PushTutorialScene( "Home", CpHomeSceneFsm.CpTutorialType.FirstVisit );
			}
		}
	}
}
