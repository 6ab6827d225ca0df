/*
 * Shows a congratulation popup once the dungeon id stored under QUEST_19 is cleared. The id for
 * which the popup was last shown is kept in PlayerPrefs, so the popup returns only when that
 * constant points to a different cleared dungeon. Either way the state sends Finished back to
 * WorldSelect.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class CheckAllDungeonClear : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private readonly string kAllDungeonClearKey = "AllDungeonClearKey";

			private readonly string kAllDungeonClear = "配信中の最新クエスト\nのクリアおめでとうございます！\n\n新しいクエストが配信されるまで\n楽しみにお待ちください！";
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				int last_world_dungeon_id = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.QUEST_19);

				int all_clear_world_dungeon_id = this.LoadAllDungeonClearWorldDungeonId();

				UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] last_world_dungeon_id : {1} / all_clear_world_dungeon_id : {2}</color>", this, last_world_dungeon_id, all_clear_world_dungeon_id);

				// Exits quietly when that dungeon is not cleared or the popup was already shown
				// for it. PlayerPrefs.GetInt returns 0 for an absent key, so the first cleared id
				// shows the popup.
				if(!fsm.GetMasterData().CheckClearedDungeon(last_world_dungeon_id) || last_world_dungeon_id == all_clear_world_dungeon_id)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}

				// Stops any pending skip so navigation waits behind the popup.
				fsm.SkipType = SKIP_TYPE.NONE;

				// The id is saved before the popup opens, so closing the app during the popup does
				// not show it again.
				this.SaveAllDungeonClearWorldDungeonId(last_world_dungeon_id);

				fsm.ShowCommonPopS1Btn(this.kAllDungeonClear, () =>
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}

			private int LoadAllDungeonClearWorldDungeonId()
			{
				return UnityEngine.PlayerPrefs.GetInt(kAllDungeonClearKey);
			}

			private void SaveAllDungeonClearWorldDungeonId(int world_dungeon_id)
			{
				UnityEngine.PlayerPrefs.SetInt(kAllDungeonClearKey, world_dungeon_id);

				UnityEngine.PlayerPrefs.Save();
			}
		}
	}
}
