/*
 * Follows the same sequence as EquipmentChangeTop but uses the flag key EquipmentChangeTopSecond.
 * It fades out, sets the footer to the menu type with 0.25 passed to ChangeType, opens the footer
 * and pushes CharacterSet. It runs after Strengthen and leads to JobQuestSelect.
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

		// 「装備セット」シーンへ(トップ用)
		private class EquipmentChangeTopSecond : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;
                fsm_.FadeOut( () => {
                    Dictionary<string, object> info = new Dictionary<string, object>( 1 );
                    info.Add( "EquipmentChangeTopSecond", true );

                    fsm_.GetFooter().ChangeType( CpFooter.FOOTER_TYPE.MENU, 0.25f );
                    fsm_.GetFooter().Open();

                    fsm_.PushTutorialScene( "CharacterSet", info );
                } );
			}

			public override void Exit()
			{
			}
		}
	}

}
