/*
 * Shows the auto mode settings popup as its own scene and reports the chosen flags to the caller.
 * InitializeState copies the incoming flags, creates the popup from a resource prefab, sets it up
 * and opens it. IdleState wires the OK, cancel and close buttons once opening is done. Each of
 * these closes the popup, and ExitState then releases the canvas, pops this scene and passes Flg
 * to the caller's callback.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	public class QuestAutoSettingSceneFsm : CpSceneBaseWithTitlePanelFsm {
		public AutoSettingPopup AutoSettingPopup { get; set; }

		/// <summary>
		/// Holds the incoming flags until OK replaces them, so cancel or close hands the original
		/// value back.
		/// </summary>
		public EnumDefine.QUEST_AUTO_MODE Flg { get; set; }

		protected override void InitStateTableImpl_() {
			state_machine_.AddTransition<InitializeState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<IdleState, ExitState>((int)StateEvent.Finished);

			state_machine_.SetStartState<InitializeState>();
		}

		protected override void OnDestroy() {
			// Destroys the popup's game object if the scene still holds one, and drops the
			// reference.
			if(AutoSettingPopup != null) {
				UnityEngine.Object.Destroy(this.AutoSettingPopup.gameObject);
				this.AutoSettingPopup = null;
			}
			base.OnDestroy();
		}

		public class QuestAutoSettingSceneParam {
			public EnumDefine.QUEST_AUTO_MODE Flg;
			public Action<EnumDefine.QUEST_AUTO_MODE> Callback;
			public QuestAutoSettingSceneParam(EnumDefine.QUEST_AUTO_MODE flg, Action<EnumDefine.QUEST_AUTO_MODE> callback) {
				Flg = flg;
				Callback = callback;
			}
		}

		protected class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			public ExitState() : base() {}

			public override void Enter() {
				QuestAutoSettingSceneFsm fsm = Owner as QuestAutoSettingSceneFsm;
				QuestAutoSettingSceneParam param = fsm.StartParameter as QuestAutoSettingSceneParam;

				fsm.ReleaseCanvas();
				fsm.PopScene();

				// The callback runs after PopScene. It is skipped when the scene was started
				// without a QuestAutoSettingSceneParam or with a null callback.
				if (param != null && param.Callback != null) {
					param.Callback(fsm.Flg);
				}
			}
		}

		protected class IdleState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			private QuestAutoSettingSceneFsm fsm_;

			public IdleState() : base() {}

			public override void Enter() {
				fsm_ = Owner as QuestAutoSettingSceneFsm;

				// Handlers are attached only after the popup has finished opening, so button
				// presses during the opening reach none of them.
				fsm_.AutoSettingPopup.SetCallback(OnOk, OnCancel, OnClose);
			}

			private void OnOk(EnumDefine.QUEST_AUTO_MODE flg) {
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.Flg = flg;
				// The choice is stored in PlayerPrefs as the flags' int value, under a key read
				// from the text table.
				PlayerPrefs.SetInt(TextTablePeer.GetText(TextTablePeer.KEY.AUTOMODE_SETTING), (int)fsm_.Flg);
				fsm_.AutoSettingPopup.Close(OnClosed);
			}
			private void OnCancel() {
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.AutoSettingPopup.Close(OnClosed);
			}
			private void OnClose() {
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.AutoSettingPopup.Close(OnClosed);
			}

			private void OnClosed() {
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
			public InitializeState() : base() {}

			public override void Enter() {
				QuestAutoSettingSceneFsm fsm = Owner as QuestAutoSettingSceneFsm;
				QuestAutoSettingSceneParam param = fsm.StartParameter as QuestAutoSettingSceneParam;

				// Without a parameter, Flg keeps its default value.
				if (param != null) {
					fsm.Flg = param.Flg;
				}

				AutoSettingPopup prefab = Resources.Load<AutoSettingPopup>("UI/QuestField/AutoSettingPop");
				fsm.AutoSettingPopup = UnityEngine.Object.Instantiate(prefab);
				// Toggle clicks only play the OK sound. The choice is read from the toggles when
				// OK is pressed.
				fsm.AutoSettingPopup.Setup(fsm.Flg, (ex) => {
					fsm.PlaySE(CpSoundEnum.kOkSoundId);
				});
				fsm.GetForeGroundCanvas().AddUI(fsm.AutoSettingPopup.gameObject);

				fsm.AutoSettingPopup.Open(Opened);
			}

			private void Opened() {
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		// ステートイベントID
		private enum StateEvent {
			Finished,
		}
	}
}
