/*
 * Runs a quest's adventure (ADV) scene as a state machine, then moves on to the field or to quest
 * results. Initialize reads the start info and looks up the world, area and dungeon for the chosen
 * dungeon id. CheckStartAdv either pushes the AdventureMain scene or goes straight to the Field
 * scene. After the adventure, CheckEndAdv sends ADV-type dungeons through a quest-clear request
 * and the QuestResult scene, then back to the Quest scene. Other dungeons record a first-only
 * event flag before going to the field. The public properties are the data the states fill in and
 * read from each other.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// シーン：クエストアドベンチャー
	/// </summary>
	public class CpQuestAdvScene : CpSceneBaseWithTitlePanelFsm {
		public CpQuestAdvScene() : base() {}
		public CpFieldPunEvents PunEvent { get; set; }
		public CpPhotonServerRequest.CpInitFieldResponse InitFieldResponse { get; set; }
		public CpPhotonServerRequest.CpQuestResultResponse QuestResultResponse { get; set; }
		public CpSceneStartInfo SceneStartInfo { get; set; }
		public WorldTable.WorldData WorldData { get; set; }
		public WorldAreaTable.WorldAreaData AreaData { get; set; }
		public WorldDungeonTable.WorldDungeonData DungeonData { get; set; }
		public CpFieldSceneFsm.ExitType QuestAdvExitType { get; set; }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

		/// <summary>
		/// Paths: Initialize, then CheckStartAdv, then either GotoFieldScene directly or PlayAdv
		/// and CheckEndAdv. From CheckEndAdv the scene takes either the clear request, result
		/// screen and return to the Quest scene, or the event flag save and the field.
		/// </summary>
		protected override void InitStateTableImpl_() {
			AddTransition<Initialize,			CheckStartAdv>			((int)StateEvent.Finished);
			AddTransition<CheckStartAdv,		PlayAdv>				((int)StateEvent.PlayAdv);

			AddTransition<CheckStartAdv,		GotoFieldScene>			((int)StateEvent.GotoFieldScene);

			AddTransition<PlayAdv,				CheckEndAdv>			((int)StateEvent.Finished);

			AddTransition<CheckEndAdv,			ApiQuestResultRequest>	((int)StateEvent.QuestResult);
			AddTransition<CheckEndAdv,			SaveAdvEventFlg>		((int)StateEvent.SaveAdvEventFlg);

			AddTransition<ApiQuestResultRequest, QuestResult>			((int)StateEvent.Finished);

			AddTransition<QuestResult,			GotoBeforeScene>		((int)StateEvent.Finished);

			AddTransition<SaveAdvEventFlg,		GotoFieldScene>			((int)StateEvent.GotoFieldScene);

			SetStartState<Initialize>();
		}

		protected override float GetCanvasDepth() {
			return 5f;
		}

		/// <summary>
		/// Taken from StartParameter. The defaults mean dungeon id 0, no content finder and a
		/// completion callback that does nothing.
		/// </summary>
		public class CpSceneStartInfo {
			public CpSceneStartInfo() {
				SelectedDungeonId = 0;
				IsUsedContentFinder = false;
				CompleteCallback = () => {};
			}
			public int SelectedDungeonId { get; set; }
			public bool IsUsedContentFinder { get; set; }
			public Action CompleteCallback { get; set; }
		}

		// ステートイベントID
		enum StateEvent
		{
			Finished,
			PlayAdv,
			QuestResult,
			LeaveChatRoom,
			SaveAdvEventFlg,
			GotoBeforeScene,
			GotoFieldScene,
		}

		/// <summary>
		/// Reports the dungeon clear to the server and turns the reply into QuestResultResponse
		/// before QuestResult runs.
		/// </summary>
		protected class ApiQuestResultRequest : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			private CpQuestAdvScene fsm_;

			public ApiQuestResultRequest() : base() {}

			public override void Enter() {
				fsm_ = Owner as CpQuestAdvScene;

				DoRequest();
			}

			private void DoRequest() {
				// On a missing reply or a nonzero result the player gets a two-button popup. The
				// first button sends the same request again, as often as chosen. The second goes
				// on with whatever reply was received.
				GenericClient<QuestClearRequest, QuestClearResponse>.DoRequest((request) => {
					request.world_dungeon_id = fsm_.DungeonData.WorldDungeonId;
				}, (response) => {
					if(response == null || response.result != 0) {
						fsm_.ShowCommonPopS2Btn(string.Empty, response != null ? response.detail : string.Empty, () => {
							DoRequest();
						}, () => {
							// On this path the response may be null, and then an empty
							// result with no drops is used.
							if(response != null) {
								this.Insert(response);
							} else {
								fsm_.QuestResultResponse = new CpPhotonServerRequest.CpQuestResultResponse();
								fsm_.QuestResultResponse.DropList = new CpPhotonServerRequest.ItemInfo[0];
							}
							this.Fsm.SendEvent((int)StateEvent.Finished);
						});
					} else {
						this.Insert(response);
						this.Fsm.SendEvent((int)StateEvent.Finished);
					}
				});
			}

			/// <summary>
			/// Copies experience, job id and the reward list into a new response object, one
			/// ItemInfo per reward, in order. A reward fills at most one extra group of fields:
			/// equipment when its ueid is positive, else ability when its uaid is positive, else
			/// faith when its ufid is positive. Otherwise only category, id and count are set.
			/// </summary>
			public void Insert(QuestClearResponse response) {
				fsm_.QuestResultResponse = new CpPhotonServerRequest.CpQuestResultResponse();
				fsm_.QuestResultResponse.UserExp = response.uexp;
				fsm_.QuestResultResponse.JobID = response.jid;
				fsm_.QuestResultResponse.DropList = new CpPhotonServerRequest.ItemInfo[response.reward.Count];
				for(int i = 0; i < response.reward.Count; ++i) {
					fsm_.QuestResultResponse.DropList[i] = new CpPhotonServerRequest.ItemInfo();
					fsm_.QuestResultResponse.DropList[i].AssetCategoryId = response.reward[i].acid;
					fsm_.QuestResultResponse.DropList[i].AssetId = response.reward[i].aid;
					fsm_.QuestResultResponse.DropList[i].Num = (int)response.reward[i].num;

					if(response.reward[i].equipment != null && response.reward[i].equipment.ueid > 0) {
						fsm_.QuestResultResponse.DropList[i].UserEquipmentID	= response.reward[i].equipment.ueid;
						fsm_.QuestResultResponse.DropList[i].Element			= response.reward[i].equipment.el;
						fsm_.QuestResultResponse.DropList[i].Experience			= response.reward[i].equipment.exp;
						fsm_.QuestResultResponse.DropList[i].LimitBreak			= response.reward[i].equipment.lb;

						fsm_.QuestResultResponse.DropList[i].PlusHP				= response.reward[i].equipment.ph;
						fsm_.QuestResultResponse.DropList[i].PlusSTR			= response.reward[i].equipment.ps;
						fsm_.QuestResultResponse.DropList[i].PlusINT			= response.reward[i].equipment.pi;
						fsm_.QuestResultResponse.DropList[i].PlusVIT			= response.reward[i].equipment.pv;
						fsm_.QuestResultResponse.DropList[i].PlusMND			= response.reward[i].equipment.pm;
						fsm_.QuestResultResponse.DropList[i].PlusAGIRITY		= response.reward[i].equipment.pa;
						fsm_.QuestResultResponse.DropList[i].PlusTECHNIQUE		= response.reward[i].equipment.pt;
						fsm_.QuestResultResponse.DropList[i].PlusDODGE			= response.reward[i].equipment.pd;
						fsm_.QuestResultResponse.DropList[i].PlusCRI			= response.reward[i].equipment.pc;

						fsm_.QuestResultResponse.DropList[i].GetRoot			= response.reward[i].equipment.gr;
						fsm_.QuestResultResponse.DropList[i].IsNew				= response.reward[i].equipment.is_new;
					} else if(response.reward[i].ability != null && response.reward[i].ability.uaid > 0) {
						fsm_.QuestResultResponse.DropList[i].UserAbilityID		= response.reward[i].ability.uaid;
					} else if(response.reward[i].faith != null && response.reward[i].faith.ufid > 0) {
						fsm_.QuestResultResponse.DropList[i].UserFaithID		= response.reward[i].faith.ufid;
						fsm_.QuestResultResponse.DropList[i].FaithID			= response.reward[i].faith.fid;
						fsm_.QuestResultResponse.DropList[i].GetRoot			= response.reward[i].faith.gr;
						fsm_.QuestResultResponse.DropList[i].Experience			= response.reward[i].faith.exp;
						fsm_.QuestResultResponse.DropList[i].LimitBreak			= response.reward[i].faith.lb;

					}
				}
			}
		}

		/// <summary>
		/// Chooses the step after the adventure. ADV-type dungeons always go to the clear request.
		/// For others, the first-only flag is saved if it is not set yet; otherwise the scene goes
		/// to the field. CheckStartAdv enters PlayAdv only when a script filename is set, so on the
		/// path through PlayAdv the filename test here holds.
		/// </summary>
		protected class CheckEndAdv : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			public CheckEndAdv() : base() {}

			public override void Enter() {
				var fsm = Owner as CpQuestAdvScene;

				if(fsm.DungeonData.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV) {
					this.Fsm.SendEvent((int)StateEvent.QuestResult);
					return;
				}

				// ADV終了後のイベント分岐
				if(!string.IsNullOrEmpty(fsm.DungeonData.AdvLuaFilename)) {
					if(fsm.DungeonData.FirstOnlyEventFlagId > 0) {
						if(!CpGameEventFlagAccessor.GetFlag(EventFlagTablePeer.GetData(fsm.DungeonData.FirstOnlyEventFlagId).SearchKey)) {
							this.Fsm.SendEvent((int)StateEvent.SaveAdvEventFlg);
							return;
						}
					}

					this.Fsm.SendEvent((int)StateEvent.GotoFieldScene);
				}
			}
		}

		protected class CheckStartAdv : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			public CheckStartAdv() : base() {}

			public override void Enter() {
				var fsm = Owner as CpQuestAdvScene;

				// Entry through the content finder skips the adventure entirely.
				if(fsm.SceneStartInfo.IsUsedContentFinder) {
					this.Fsm.SendEvent((int)StateEvent.GotoFieldScene);
					return;
				}

				// ADV開始前のイベント分岐
				if(!string.IsNullOrEmpty(fsm.DungeonData.AdvLuaFilename)) {
					// An adventure tied to a first-only flag plays only while that flag is unset.
					// With a flag id of 0 or below it plays every time.
					if(fsm.DungeonData.FirstOnlyEventFlagId > 0 && CpGameEventFlagAccessor.GetFlag(EventFlagTablePeer.GetData(fsm.DungeonData.FirstOnlyEventFlagId).SearchKey)) {
						this.Fsm.SendEvent((int)StateEvent.GotoFieldScene);
					} else {
						this.Fsm.SendEvent((int)StateEvent.PlayAdv);
					}
				} else {
					this.Fsm.SendEvent((int)StateEvent.GotoFieldScene);
				}
			}

			public override void Exit() {
			}
		}

		protected class GotoBeforeScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			public GotoBeforeScene() : base() {}

			/// <summary>
			/// World, area and dungeon go into BattleSceneInfo before the fade. The Quest scene is
			/// then started with the world and area ids to return to.
			/// </summary>
			public override void Enter() {
				var fsm = Owner as CpQuestAdvScene;

				var gameMain = fsm.GetGameMain();
				gameMain.BattleSceneInfo.WorldData = fsm.WorldData;
				gameMain.BattleSceneInfo.WorldAreaData = fsm.AreaData;
				gameMain.BattleSceneInfo.WorldDungeonData = fsm.DungeonData;

				fsm.FadeOut(() => {
					var param = new CpQuestSceneFsm.CpQuestStartParameter();
					param.ToWorldId = fsm.WorldData.WorldId;
					param.ToWorldAreaId = fsm.AreaData.WorldAreaId;

					fsm.StartScene(
						"Quest",
						param
					);
				});
			}
		}

		protected class GotoFieldScene : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			public GotoFieldScene() : base() {}

			public override void Enter() {
				var fsm = Owner as CpQuestAdvScene;
				fsm.StopCurrentBGM();
				// After the fade, Field is started with a non-tutorial parameter under key 0.
				fsm.FadeOut(() => {
					var tutorial_param = new CpFieldSceneFsm.SceneStartParameter();
					tutorial_param.is_tutorial_	= false;
					tutorial_param.tutorial_id_ = -1;

					fsm.StartScene("Field",
						new Dictionary<int, object> { { 0, tutorial_param } }
					);
				});
			}
		}

		protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			public Initialize() : base() {}

			public override void Enter() {
				var fsm = Owner as CpQuestAdvScene;
				var gameMain = fsm.GetGameMain();

				// The start parameter is consumed and cleared. Without a CpSceneStartInfo, a
				// default one with dungeon id 0 is used.
				fsm.SceneStartInfo = fsm.StartParameter as CpSceneStartInfo ?? new CpSceneStartInfo();
				fsm.StartParameter = null;

				WorldTable.WorldData worldData = null;
				WorldAreaTable.WorldAreaData worldAreaData = null;
				WorldDungeonTable.WorldDungeonData worldDungeonData = null;
				gameMain.MasterData.FindDungeonId(
					fsm.SceneStartInfo.SelectedDungeonId,
					out worldData, out worldAreaData, out worldDungeonData
				);

				// Whatever FindDungeonId returned is stored as is for the later states, which read
				// these properties without checks.
				fsm.WorldData = worldData;
				fsm.AreaData = worldAreaData;
				fsm.DungeonData = worldDungeonData;

				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class PlayAdv : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			private CpQuestAdvScene fsm_;

			public PlayAdv() : base() {}

			/// <summary>
			/// Pauses the header ticker, shows a transparent loading overlay and stops the music
			/// before pushing AdventureMain. That scene gets the script filename nested under key 0
			/// and the finish action under key 1.
			/// </summary>
			public override void Enter() {
				fsm_ = Owner as CpQuestAdvScene;

				if(fsm_.GetHeader().Ticker != null) {
					fsm_.GetHeader().Ticker.Pause();
				}

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

				fsm_.StopCurrentBGM();

				var params1 = new Dictionary<int, object> { 
					{ 0, fsm_.DungeonData.AdvLuaFilename },
				};

				var params2 = new Dictionary<int, object> { 
					{ 0, params1 },
					{ 1, (Action)OnFinish_Adv },
				};

				fsm_.PushScene("AdventureMain", params2);
			}

			public override void Exit() {}

			/// <summary>
			/// Pops only when the adventure scene is on top, then restarts the ticker and sends
			/// Finished so CheckEndAdv picks the next step.
			/// </summary>
			private void OnFinish_Adv(){
				var scene = fsm_.GetGameMain().TopScene;
				if(scene is CpAdventureSceneFsm) {
					fsm_.PopScene();
				}

				if(fsm_.GetHeader().Ticker != null) {
					fsm_.GetHeader().Ticker.Restart();
				}

				this.Fsm.SendEvent((int)CpQuestAdvScene.StateEvent.Finished);
			}
		}
		protected class QuestResult : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			private CpQuestAdvScene fsm_;

			public QuestResult() : base() {}

			public override void Enter() {
				fsm_ = Owner as CpQuestAdvScene;
				fsm_.FadeOut(OnFadeOut);
			}

			/// <summary>
			/// Applies drops, job and area progress before the result scene is pushed. The
			/// arguments go by key: 0 the response, 1 the Clear exit type, 2 null, 3 the close
			/// action, 4 the quest status id (or -1 when there is no init field response), 5 false.
			/// </summary>
			public void OnFadeOut() {
				fsm_.GetPhotonNetworkManager().ItemManager.AddItem(fsm_.QuestResultResponse.DropList);
				fsm_.GetPhotonNetworkManager().ItemManager.AddJob(fsm_.QuestResultResponse.JobID);
				fsm_.GetPhotonNetworkManager().ItemManager.SetProgressInfo(fsm_.AreaData.ProgressId, fsm_.DungeonData.WorldDungeonId);

				var arg0 = new Dictionary<int, object> {
					{ 0, fsm_.QuestResultResponse },
					{ 1, CpFieldSceneFsm.ExitType.Clear },
				};

				arg0.Add( 2, null );
				arg0.Add( 3, (Action<bool>)OnColsed_QuestResult );
				arg0.Add( 4, fsm_.InitFieldResponse == null ? -1 : fsm_.InitFieldResponse.QuestStatusID );
				arg0.Add( 5, false );

				fsm_.PushScene("QuestResult", arg0);
			}

			/// <summary>
			/// After a fade, the result scene is popped if it is on top, the exit type is set to
			/// Clear, and Finished leads to GotoBeforeScene.
			/// </summary>
			private void OnColsed_QuestResult(bool retry) {
				fsm_.FadeOut(() => {
					var scene = fsm_.GetGameMain().TopScene;
					if(scene is CpQuestResultSceneFsm) {
						fsm_.PopScene();
					}
					fsm_.QuestAdvExitType = CpFieldSceneFsm.ExitType.Clear;
					this.Fsm.SendEvent((int)CpQuestAdvScene.StateEvent.Finished);
				});
			}
		}

		protected class SaveAdvEventFlg : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			private CpQuestAdvScene fsm_;

			public SaveAdvEventFlg() : base() {}

			public override void Enter() {
				fsm_ = Owner as CpQuestAdvScene;

				// The flag is set in the local flag store first, and then a save is requested.
				var flagData = EventFlagTablePeer.GetData(fsm_.DungeonData.FirstOnlyEventFlagId);
				CpGameEventFlagAccessor.SetFlag(flagData.SearchKey, true);

				// 保存リクエスト
				SaveEventFlg();
			}

			private void SaveEventFlg() {
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// The loading overlay is hidden before either branch. On failure a one-button
				// popup shows the message and retries, so the scene moves to the field only after
				// a save succeeds.
				fsm_.RequestEventFlgSave((is_success, result_message) => {
					fsm_.GetCommonLoading().Hide();

					if(is_success) {
						this.Fsm.SendEvent((int)StateEvent.GotoFieldScene);
					} else {
						fsm_.ShowCommonPopS1Btn(result_message,
							() => {
								SaveEventFlg();
						});
					}
				});
			}
		}
	}
}
