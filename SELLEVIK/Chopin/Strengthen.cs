/*
 * Looks up the current character's main weapon in the equipment container and records progress
 * Strengthening1. When that completes, it pushes BlacksmithMenu with next_scene_name set to
 * Strengthening and that weapon as the equipment.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{

		// 「鍛冶屋-武器強化」シーンへ
		private class Strengthen : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;

				CpGameMain gameMain = fsm_.GetGameMain();
				CpUserInfo user_info = gameMain.UserInfo;

				CpEquipmentStatusInfo exchange_equipment_info = null;
				// The weapon is read before the progress request, so the callback receives the
				// weapon that was equipped when this state was entered.
				exchange_equipment_info  = user_info.EquipmentContainer.GetEquipment( user_info.CurrentCharacter.EquipmentInfo.MainWeaponId );

				fsm_.TutorialProgressFsm.Request(TutorialProgress.Strengthening1, () => {
					CpBlacksmithMenuSceneFsm.SceneParam param = new CpBlacksmithMenuSceneFsm.SceneParam();
					param.next_scene_name = "Strengthening";
					param.equip = exchange_equipment_info;

					fsm_.PushTutorialScene("BlacksmithMenu", param);
				});

			}

			public override void Exit()
			{
			}
		}
	}

}
