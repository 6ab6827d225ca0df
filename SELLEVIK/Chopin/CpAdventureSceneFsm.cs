/*
 * Runs an adventure scene as three states that each advance by sending event 0. InitState reads
 * the start parameters, prepares the main component and cameras, and waits until main reports
 * ready. RunState fades in, starts the event and waits for it to finish. PostSaveState then calls
 * the stored finish callback. The start parameter must be a dictionary whose key 0 holds a
 * dictionary with the script name at key 0, and whose key 1 holds the finish action.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpAdventureSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		private enum StateEvent
		{
			Finished
		}

		protected class InitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpAdventureMain main_;

			private CpAdventureSceneFsm fsm_;

			public CpAdventureMain AdventureMain
			{
				get
				{
					return this.main_;
				}
			}

			public override void Enter()
			{
				this.fsm_ = (base.Owner as CpAdventureSceneFsm);
				this.main_ = this.fsm_.Main;
				// The casts use "as", so a wrong type yields null, while a missing key makes the
				// dictionary indexer throw.
				Dictionary<int, object> start_parameter = this.fsm_.StartParameter as Dictionary<int, object>;
				Dictionary<int, object> lua_parameter = start_parameter[0] as Dictionary<int, object>;
				this.fsm_.Main.LuaFileName = (lua_parameter[0] as string);
				this.fsm_.finish_callback_ = (start_parameter[1] as Action);
				// The flags are reset before enabling, so the polling in this state and in
				// RunState does not see a previous run's values.
				this.main_.IsReady = false;
				this.main_.IsFinish = false;
				this.main_.enabled = true;
				this.fsm_.GetHeader().Close();
				this.fsm_.GetFooter().Close();
				Camera camera = Camera.main;
				if (camera != null)
				{
					this.fsm_.SetupUICamera(ref camera);
				}
				Camera camera3D = this.main_.Camera3D;
				if (camera3D != null)
				{
					this.fsm_.Setup3DCamera(ref camera3D);
					this.fsm_.SetupGlowCamera(camera3D);
				}
				this.fsm_.isInit = true;
				// Lua setup is skipped when main already reports it as set up.
				if (!this.main_.isLuaSetUp)
				{
					this.main_.SetUpLua();
				}
			}

			public override void Update()
			{
				// Polled every frame; event 0 leads to RunState through the transition added in
				// InitStateTableImpl_.
				if (this.main_.IsReady)
				{
					base.Fsm.SendEvent(0, true);
				}
			}

			public override void Exit()
			{
				this.main_ = null;
			}
		}

		protected class RunState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpAdventureMain main_;

			private CpAdventureSceneFsm fsm_;

			public override void Enter()
			{
				this.fsm_ = (base.Owner as CpAdventureSceneFsm);
				this.main_ = this.fsm_.Main;
				this.fsm_.FadeIn(new Action(this.OnCompleteFadeIn), false);
			}

			public override void Exit()
			{
				base.Exit();
				this.fsm_ = (base.Owner as CpAdventureSceneFsm);
				if (this.fsm_)
				{
					this.fsm_.ReleaseGlowCamera(false);
				}
			}

			public override void Update()
			{
				// When the event finishes, the canvas is released, the loading overlay is shown if
				// the tutorial flag is set, and event 0 moves on to PostSaveState.
				if (this.main_.IsFinish)
				{
					this.main_ = null;
					this.fsm_.ReleaseCanvas();
					if (CpGameEventFlagAccessor.GetFlag("TUTORIAL_HOME_000"))
					{
						this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
					}
					base.Fsm.SendEvent(0, true);
				}
			}

			private void OnCompleteFadeIn()
			{
				this.fsm_.GetCommonTips().Hide();
				this.fsm_.GetCommonLoading().Hide();
				this.main_.StartADVEvent();
				if (this.fsm_)
				{
					this.fsm_.SetupGlowScene();
				}
			}

			/// <summary>
			/// Loads a resource by name and instantiates it inactive, returning null if the load or
			/// the cast fails; init_position zeroes its local position.
			/// </summary>
			private GameObject Create(string asset_name, bool init_position)
			{
				UnityEngine.Object @object = Resources.Load(asset_name);
				if (@object == null)
				{
					return null;
				}
				GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
				if (gameObject == null)
				{
					return null;
				}
				gameObject.SetActive(false);
				if (init_position)
				{
					gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				}
				return gameObject;
			}
		}

		[SerializeField]
		private CpAdventureMain lua_;

		public Action finish_callback_;

		public bool isInit;

		public CpAdventureMain Main
		{
			get
			{
				return this.lua_;
			}
		}

		protected override void InitStateTableImpl_()
		{
			// Both transitions use event 0, and none leads out of PostSaveState.
			this.state_machine_.AddTransition<CpAdventureSceneFsm.InitState, CpAdventureSceneFsm.RunState>(0);
			this.state_machine_.AddTransition<CpAdventureSceneFsm.RunState, CpAdventureSceneFsm.PostSaveState>(0);
			this.state_machine_.SetStartState<CpAdventureSceneFsm.InitState>();
			this.lua_.enabled = true;
		}

		/// <summary>
		/// Applies the adventure glow settings, then reloads and shows the background, player and
		/// enemy glow models under main's "3DObject" child, or under main itself when that child is
		/// absent.
		/// </summary>
		protected override void SetupGlowScene()
		{
			bool for_load = true;
			bool legacy_glow_mask = false;
			bool enabled = true;
			this.ApplySceneGlowSettings(CpPostGlow.SceneType.Adventure);
			string text = "3DObject";
			Transform transform = (this.Main != null) ? this.Main.gameObject.transform.Find(text) : null;
			GameObject scene_objects = (transform != null) ? transform.gameObject : this.Main.gameObject;
			this.ReloadGlowModels(scene_objects, for_load, legacy_glow_mask, new PostGlow.ModelType[]
			{
				PostGlow.ModelType.Background,
				PostGlow.ModelType.Player,
				PostGlow.ModelType.Enemy
			});
			this.ShowGlowModels(enabled, new PostGlow.ModelType[]
			{
				PostGlow.ModelType.Background,
				PostGlow.ModelType.Player,
				PostGlow.ModelType.Enemy
			});
		}

		protected class PostSaveState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpAdventureSceneFsm fsm_;

			/// <summary>
			/// Records the current state, then calls finish_callback_ if one was supplied.
			/// </summary>
			public override void Enter()
			{
				this.fsm_ = (base.Owner as CpAdventureSceneFsm);
				this.fsm_.DumpNowState(false);
				if (this.fsm_.finish_callback_ != null)
				{
					this.fsm_.finish_callback_();
				}
			}

			public override void Exit()
			{
				if (CpGameEventFlagAccessor.GetFlag("TUTORIAL_HOME_000"))
				{
				}
			}
		}
	}
}
