/*
 * Prepares scene state before any loading. It takes the tutorial completion callback and the skip
 * parameter from the start parameter, disconnects the networking peer when it is connected, and
 * resets the main camera to a perspective, origin-placed, solid-clearing setup. It then creates
 * empty new-item lists and selections before sending Finished.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class Initialize : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				CpGameMain game_main = fsm.GetGameMain();

				// チュートリアルチェック
				if(!game_main.UserInfo.IsFinishedTutorial && fsm.StartParameter != null)
				{
					// During the tutorial the start parameter must be a Dictionary<int, object>
					// holding the completion action under key 1; any other type fails this cast.
					var temp_start_parameter = (System.Collections.Generic.Dictionary<int, object>)fsm.StartParameter;

					fsm.CompleteTutorialCallback = (System.Action)temp_start_parameter[1];
				}

				// start_parameter_が無効の場合は強制代入
				fsm.SceneStartParam = fsm.StartParameter as CpQuestSceneFsm.CpQuestStartParameter ?? new CpQuestSceneFsm.CpQuestStartParameter();

				// コネクト中ならDisconnectする。
				if(PhotonNetwork.networkingPeer.State != ClientState.PeerCreated)
				{
					PhotonNetwork.Disconnect();
				}

				// 直前にフィールドやバトルを遊んだ場合、カメラの状態も戻すが、2Dクエストシーンに戻ってきたのでしっかり戻す。
				UnityEngine.Camera.main.orthographic = false;
				UnityEngine.Camera.main.fieldOfView = 60f;
				UnityEngine.Camera.main.transform.position = UnityEngine.Vector3.zero;
				UnityEngine.Camera.main.transform.localPosition = UnityEngine.Vector3.zero;
				UnityEngine.Camera.main.transform.rotation = UnityEngine.Quaternion.identity;
				UnityEngine.Camera.main.clearFlags = UnityEngine.CameraClearFlags.SolidColor;
				// Marks the previous battle as not resumable.
				game_main.BattleSceneInfo.IsResume = false;

				// Empty lists are created here so the Check New states can read Count before any
				// select state has filled them.
				fsm.NewNormalWorldList = new System.Collections.Generic.List<WorldTable.WorldData>();
				fsm.NewNormalAreaList = new System.Collections.Generic.List<WorldAreaTable.WorldAreaData>();
				fsm.NewNormalDungeonList = new System.Collections.Generic.List<WorldDungeonTable.WorldDungeonData>();
				fsm.NewEventAreaList = new System.Collections.Generic.List<WorldAreaTable.WorldAreaData>();
				fsm.NewEventDungeonList = new System.Collections.Generic.List<WorldDungeonTable.WorldDungeonData>();

				fsm.SelectedData = new CpQuestSceneFsm.SelectedQuestData();
				fsm.EventSelectedData = new CpQuestSceneFsm.SelectedQuestData();

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}
