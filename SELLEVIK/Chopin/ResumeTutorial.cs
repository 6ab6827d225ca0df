/*
 * Maps the saved TutorialStepNo to a resume event. Step 3 sends AdventureOne, 4 to 10 FieldFirst,
 * 11 to 14 HomeFirst, 15 to 17 FieldSecond, 18 to 21 EquipmentChange, 22 to 24 JobQuestSelect and
 * 25 to 28 HomeThird. Any other value, including 29 and above, sends HomeFirst.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		private class ResumeTutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpFirstTutorialSceneFsm fsm = Owner as CpFirstTutorialSceneFsm;
				CpGameMain gameMain = fsm.GetGameMain();
				CpUserInfo user_info = gameMain.UserInfo;
				// Example: step 19 sends EquipmentChange, which the table maps to the
				// EquipmentChangeTop state, so play resumes at the equipment top before
				// Strengthen.
				switch( user_info.TutorialStepNo )
				{
					case 3:// 戦闘1
						Fsm.SendEvent( (byte)StateEvent.AdventureOne );
						break;
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:// フィールド1
						Fsm.SendEvent( (byte)StateEvent.FieldFirst );
						break;
					case 11:
					case 12:
					case 13:
					case 14:// ホーム1
						Fsm.SendEvent( (byte)StateEvent.HomeFirst );
						break;
					case 15:
					case 16:
					case 17:
						Fsm.SendEvent( (byte)StateEvent.FieldSecond );
						break;
					case 18:
					case 19:
					case 20:
					case 21:
						Fsm.SendEvent( (byte)StateEvent.EquipmentChange );
						break;
					case 22:
					case 23:
					case 24:
						Fsm.SendEvent( (byte)StateEvent.JobQuestSelect );
						break;
					case 25:
					case 26:
					case 27:
					case 28:
						Fsm.SendEvent( (byte)StateEvent.HomeThird );
						break;
					default:	// いっぺんやった時点でstep8以上になる
						Fsm.SendEvent( (byte)StateEvent.HomeFirst );
						break;
				}
			}

			public override void Exit()
			{
			}
		}

	}

}
