/*
 * Waits for a fade-out, then in its callback switches the footer to the menu type, opens it, and
 * pushes CharacterSet flagged with the literal key EquipmentChangeTop. Nothing is pushed until the
 * fade callback runs. This state is entered after FieldSecond and from ResumeTutorial's
 * EquipmentChange event.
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
		private class EquipmentChangeTop : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;
                fsm_.FadeOut( () => {
                    Dictionary<string, object> info = new Dictionary<string, object>( 1 );                    
                    info.Add( "EquipmentChangeTop", true );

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
