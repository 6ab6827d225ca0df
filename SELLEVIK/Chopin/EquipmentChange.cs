/*
 * Pushes CharacterSet with a one-entry string-keyed dictionary that sets
 * kEquipmentSceneDirectCallKey to true. On its -1 event the table advances to HomeSecond.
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

		// 「装備セット」シーンへ
		private class EquipmentChange : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;
				Dictionary<string, object> info = new Dictionary<string, object>(1);
				info.Add( CpCharacterSetSceneFsm.kEquipmentSceneDirectCallKey, true );
				fsm_.PushTutorialScene( "CharacterSet", info );
			}

			public override void Exit()
			{
			}
		}
	}

}
