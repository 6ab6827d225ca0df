/*
 * Runs the blacksmith menu scene as a state machine whose nested states read and change shared
 * data on the owning scene. Initialize prepares cameras, a reusable effect model kept on the game
 * main object, sound effects and an optional character model, then hands over to Idle. Idle waits
 * for a special-effects request, builds and opens the menu, shows campaign messages, and either
 * forwards a start parameter to another scene or fades in and wires the input handlers. Menu
 * buttons push other scenes or move to Materia; Materia can open Help. Tutorial and
 * UnlockEvolution save a one-time event flag and retry until the save succeeds. Resume either
 * hands control back to a tutorial callback or reruns Initialize.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpBlacksmithMenuSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		#region private_fields
		/// <summary>
		/// Prefab cloned once by Idle; the clone is kept in menu_ and reused on later Idle entries.
		/// </summary>
		[SerializeField] private CpBlacksmithMenu	menu_base;
		/// <summary>
		/// Prefab cloned into the game main's BlacksmithEffectModel only when none exists there
		/// yet, so one instance can serve several visits to this scene.
		/// </summary>
		[SerializeField] private CpStagingBinder	model_base;

		private CpBlacksmithMenu	menu_ = null;
		private GameObjectCacher	cacher_ = null;
		#endregion private_fields

		#region public_properties
		/// <summary>
		/// Start parameter sent by other scenes. A next_scene_name of "Idle" keeps the menu on
		/// screen; any other value makes Idle push that scene and pass this object on to it.
		/// </summary>
		public class SceneParam
		{
			public CpEquipmentStatusInfo equip;
			public string next_scene_name = string.Empty;
			public string back_scene_name = string.Empty;
		}

		public CpBlacksmithMenu BlacksmithMenuBase
		{
			get {	return menu_base;    }
		}

		public CpBlacksmithMenu BlacksmithMenu
		{
			get {	return menu_; }
			set { menu_ = value; }
		}

		public GameObjectCacher GoCacher
		{
			get {	return cacher_; }
			set { cacher_ = value; }
		}

		public CpStagingBinder EffectModelBase
		{
			get { return model_base; }
		}


		/// <summary>装備解放ユーザランク(チュートリアルで使用)</summary>
		public int UnlockEvolutionUserRank { get { return Convert.ToInt32(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.EVOLUTION_22)); } }

		/// <summary>チュートリアル用の引数データ</summary>
		public Dictionary<int, object> TutorialStartParameter { get; set; }
		#endregion public_properties

		#region public_methods

		// ステートを初期化
		protected override void InitStateTableImpl_()
		{
			// Idle is the hub: each sub-state returns to the state that opened it on Finished, and
			// Materia opens Help the same way.
			state_machine_.AddTransition<Initialize, Idle>((int)StateEvent.GOTO_IDLE);
			state_machine_.AddTransition<Idle, Tutorial>((int)StateEvent.GOTO_TUTORIAL);
			state_machine_.AddTransition<Tutorial, Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<Idle, UnlockEvolution>((int)StateEvent.GOTO_UNLOCK_EVOLUTION);
			state_machine_.AddTransition<UnlockEvolution, Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<Idle, Materia>((int)StateEvent.GOTO_MATERIA);
			state_machine_.AddTransition<Materia, Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<Materia, Help>((int)StateEvent.HELP);
			state_machine_.AddTransition<Help, Materia>((int)StateEvent.Finished);
			// -100 is not a StateEvent value; it is sent by Idle's back-key handler.
			state_machine_.AddTransition<Idle, ExitScene>(-100);
			// With the tutorial finished, Resume sends Finished at once, so the scene is rebuilt
			// through Initialize.
			state_machine_.AddTransition<Resume, Initialize>((int)StateEvent.Finished);
			state_machine_.SetStartState<Initialize>();    // 開始ステートを登録
			// Registered for every state, so the -1 event reaches Resume from wherever the machine
			// currently is.
			state_machine_.AddAnyTransition<Resume>(-1); // どこからResumeに遷移できる
		}
		
		#endregion public_methods

		#region protected_classes
		// 開始
		protected class Initialize : CpSceneBaseFsm.StateBase, ICpModelManagerListener
		{
			CpBlacksmithMenuSceneFsm    scene;
			Shader                      mobile_unlit_shader_ = null;
			string                      mobile_unlit_shader_name_ = "Mobile/Unlit (Supports Lightmap)";

			/// <summary>
			/// DontDestroy here is balanced by AbleDestroy in GoIdle, and every loading outcome
			/// (character already present, load success, load failure) reaches GoIdle.
			/// </summary>
			public override void Enter()
			{
				scene = Owner as CpBlacksmithMenuSceneFsm;
				scene.DontDestroy();
				scene.SetUICameraProjection(CAMERA_PROJECTION.ORTHOGRAPHIC);
				Camera.main.clearFlags = CameraClearFlags.Depth;

				// Footer buttons stay disabled until Idle re-enables them, either after its
				// fade-in or in its start-parameter branch.
				scene.GetFooter().AllButtonEnable = false;
				scene.InstantiateTitlePanel();
				// The title panel is created closed; Idle sets its text and opens it.
				scene.SceneTitleBinderScript.Closed();

				// Fetched once and stored on the scene, so a rerun of Initialize after Resume
				// reuses the same cacher.
				if(scene.GoCacher == null)
				{
					scene.GoCacher = GameObjectCacher.GetInstance();
				}
				// Asks the cacher for 20 instances of the strengthening cell prefab under the cell
				// key of the equipment table view, so the cells exist before a sub-scene lists
				// equipment.
				scene.GoCacher.AddInstantiateQue(
					scene.StrengtheningCellBase,
					CpSelectEquipTableViewController.CellKey,
					20
					);

				Setup();
			}

			private void Setup()
			{
				Queue<string> uri_list = new Queue<string>();

				// The effect model lives on the game main object. It is created only when absent,
				// parented beside this scene, and placed at x = 1000 so it sits apart from the UI
				// at the origin.
				if (scene.GetGameMain().BlacksmithEffectModel == null)
				{
					var ins = GameObject.Instantiate(scene.EffectModelBase);
					scene.GetGameMain().BlacksmithEffectModel = ins;
					scene.GetGameMain().BlacksmithEffectModel.transform.parent = scene.transform.parent;
					scene.GetGameMain().BlacksmithEffectModel.transform.localPosition = new Vector3(1000, 0, 0);
				}


				// Set on every entry so that OnDestroy destroys the model only while this scene is
				// still its parent.
				scene.GetGameMain().BlacksmithEffectModel.ParentScene = scene;
				// Its camera stays off until Idle.Setup turns it on.
				scene.GetGameMain().BlacksmithEffectModel.Camera.enabled = false;

				// Every sound name of every bind goes into one queue, in list order, so all effect
				// sounds load in a single LoadAudio call that continues in OnCompleteAudioLoad.
				foreach (var bind in scene.GetGameMain().BlacksmithEffectModel.SoundBindList)
				{
					foreach (var se in bind.SoundNameList)
					{
						uri_list.Enqueue(scene.GetGameMain().MasterData.GetSeUriPath(se));
					}
				}

				scene.GetGameMain().BlacksmithEffectModel.SetAudioManager(scene);
				scene.LoadAudio(uri_list, OnCompleteAudioLoad);

				var ui_camera = Camera.main;
				scene.SetupUICamera(ref ui_camera);

				// The effect model's own camera serves as both the 3D camera and the glow camera.
				var camera = scene.GetGameMain().BlacksmithEffectModel.Camera;
				scene.Setup3DCamera(ref camera);
				scene.SetupGlowCamera(camera);
				scene.SetupGlowScene();
			}

			private void OnCompleteAudioLoad()
			{
				scene.ChangeBGM(CpSoundEnum.kHomeBgmId, 0.0f, 1.0f);

				// The character is loaded only the first time; a later Initialize that finds Mogu
				// already set goes straight to Idle.
				if (scene.Mogu == null)
				{
					// Unity's FindObjectOfType returns the first active CpModelManager in the
					// loaded scenes.
					scene.manager = GameObject.FindObjectOfType<CpModelManager>();

					ModelEnemyTable.ModelEnemyData model_data = null;
					CpEnemyDataAccessor.GetModelInfoByIndex(107, out model_data);

					// The URI joins bundle and prefab with a slash; for bundle "a" and prefab "b"
					// it is "a/b". It is stored in MoguUri so that OnDestroy can unload the same
					// entry.
					string uri = model_data.AssetBundleName + "/" + model_data.PrefabName;

					scene.MoguUri = uri;
					scene.manager.Load(uri, this, null);
				}
				else
				{
					GoIdle();
				}
				
			}

			/// <summary>
			/// Creates the instance, adds a CpEnemyCharacter, gives all of its renderers the unlit
			/// shader, then hides it on the UI layer; Idle.Setup later places and shows it.
			/// </summary>
			public void OnModelLoadSuccess(string model_name, object user_data)
			{
				var character = scene.manager.Create(model_name).gameObject.AddComponent<CpEnemyCharacter>();
				if (mobile_unlit_shader_ == null)
				{
					mobile_unlit_shader_ = Shader.Find(mobile_unlit_shader_name_);
				}
				CpChopinGameUtility.AttachShaderForRendererAll(character.gameObject, Shader.Find(mobile_unlit_shader_name_));
                character.gameObject.SetActive(false);
                character.gameObject.SetLayer(LayerMask.NameToLayer("UI"));
                scene.Mogu = character;

				GoIdle();
			}
			/// <summary>
			/// AbleDestroy must come before the event, so the scene can be destroyed again once
			/// Idle is running.
			/// </summary>
			private void GoIdle()
			{
				scene.AbleDestroy();
				Fsm.SendEvent((int)StateEvent.GOTO_IDLE);
			}
			/// <summary>
			/// Mogu stays null on failure, so Idle skips placing the character and OnDestroy skips
			/// the unload.
			/// </summary>
			public void OnModelLoadFailed(CpResourceURI uri, object user_data)
			{
				GoIdle();
			}

			public override void Exit()
			{
			}
		}

		// アイドル
		protected class Idle : CpSceneBaseFsm.StateBase
		{
			CpBlacksmithMenuSceneFsm blacksmith_fsm_;

			/// <summary>
			/// The menu is built only after the special-effects request calls back; the callback's
			/// argument is ignored.
			/// </summary>
			public override void Enter()
			{
				blacksmith_fsm_ = Owner as CpBlacksmithMenuSceneFsm;

				//スペシャルエフェクトのチェックをしにいく
				CpEquipmentDetailClient client = new CpEquipmentDetailClient();
				client.DoRequestSpecialEffects
				((e) =>{
					Setup();
				});
			}

			private void Setup()
			{
				// Built once, added to the scene canvas and left closed until it is opened below.
				if (blacksmith_fsm_.BlacksmithMenu == null)
				{
					blacksmith_fsm_.BlacksmithMenu = GameObject.Instantiate(blacksmith_fsm_.BlacksmithMenuBase.gameObject).GetComponent<CpBlacksmithMenu>();
					blacksmith_fsm_.Canvas.AddUI(blacksmith_fsm_.BlacksmithMenu.gameObject);
					blacksmith_fsm_.BlacksmithMenu.Closed();
				}

				// FusionEventTableから見れるイベントが実施中か？
				List<string> messages = new List<string>();
				// For each of the three campaign types, only the first event active at the current
				// server time contributes a message. If the success-up and gil events are both
				// running, two messages are collected and the footer shows the campaign marker.
				long cur_time = blacksmith_fsm_.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime;
				var list = FusionEventTablePeer.GetByEventType(EnumDefine.FUSION_EVENT_TYPE.STRENGTHENING_SUCCESS_UP, cur_time);
				if (list.Count > 0)
				{
					messages.Add(list[0].Message);
				}
				list = FusionEventTablePeer.GetByEventType(EnumDefine.FUSION_EVENT_TYPE.STRENGTHENING_SKILL_LEVEL_UP, cur_time);
				if (list.Count > 0)
				{
					messages.Add(list[0].Message);
				}
				list = FusionEventTablePeer.GetByEventType(EnumDefine.FUSION_EVENT_TYPE.STRENGTHENING_GIL, cur_time);
				if (list.Count > 0)
				{
					messages.Add(list[0].Message);
				}
				// 強化キャンペーン可視化(メッセージが1つでもあれば可視化)
				blacksmith_fsm_.GetFooter().EnableStrengtheningCampaign(messages.Count > 0);
				

				blacksmith_fsm_.BlacksmithMenu.SetUp(blacksmith_fsm_.UnlockEvolutionUserRank, messages);

				// Open is skipped when the menu is already open, as on a return from Materia.
				if (blacksmith_fsm_.BlacksmithMenu != null &&
				    blacksmith_fsm_.BlacksmithMenu.gameObject != null &&
				    !blacksmith_fsm_.BlacksmithMenu.IsOpened)
				{
					blacksmith_fsm_.BlacksmithMenu.Open();
				}

				blacksmith_fsm_.GetGameMain().BlacksmithEffectModel.Camera.enabled = true;

				if (blacksmith_fsm_.Mogu != null)
				{
                    // The character is hung under the menu's locator at (0, -400, 0), turned 180
                    // degrees about Y and scaled by 500 before it is shown.
                    blacksmith_fsm_.Mogu.transform.SetParent(blacksmith_fsm_.BlacksmithMenu.MoguLocator);
					blacksmith_fsm_.Mogu.transform.localPosition = new Vector3(0, -400, 0);
					blacksmith_fsm_.Mogu.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
					blacksmith_fsm_.Mogu.transform.localScale = new Vector3(500, 500, 500);
					blacksmith_fsm_.Mogu.gameObject.SetActive(true);
				}

				if (blacksmith_fsm_.GetGameMain().BlacksmithEffectModel != null)
				{
					// The effect model must have at least three animators; index 2 plays a
					// different clip from the first two.
					blacksmith_fsm_.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("Idle");
					blacksmith_fsm_.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("Idle");
					blacksmith_fsm_.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("Equip_Idle");
					blacksmith_fsm_.GetGameMain().BlacksmithEffectModel.Camera.gameObject.SetActive(true);
				}

				blacksmith_fsm_.GetFooter().Open();
				blacksmith_fsm_.GetHeader().Open();

				//他シーンからの引数を取ったときの処理
				if (Owner.StartParameter != null)
				{
					// The shape of StartParameter depends on tutorial progress: a dictionary while
					// the tutorial is unfinished, a bare SceneParam afterwards. Each is cast
					// directly, so the caller must send the matching shape.
					SceneParam param = null;

					// チュートリアルがまだなら、チュートリアルのパラメータを読み込む
					if (!blacksmith_fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						blacksmith_fsm_.TutorialStartParameter = (Dictionary<int, object>)Owner.StartParameter;
						param = (SceneParam)blacksmith_fsm_.TutorialStartParameter[0];
					}
					else
					{
						param = (SceneParam)Owner.StartParameter;
					}

					//noneの場合はチュートリアルパラメータが空だったか、
					//遷移先シーンが未登録だったときなので、このまま継続する
					if (param.next_scene_name != "Idle")
					{
						//強化のみ遊びがあるが、遷移したときに2個以上canvasが出るとズレるのでリリースのみ
						blacksmith_fsm_.ReleaseCanvas();

						// StartParameter is cleared after the push, so a later entry into Idle
						// shows the menu normally. Input is wired at once with no fade, and the
						// return skips both the fade-in and the tutorial.
						blacksmith_fsm_.PushScene(param.next_scene_name, param, true);
						Owner.StartParameter = null;


						blacksmith_fsm_.GetFooter().AllButtonEnable = true;
						// Removing before adding keeps exactly one subscription across repeated
						// Idle entries.
						blacksmith_fsm_.BlacksmithMenu.MenuCallbackEvent -= OnClickMenu;
						blacksmith_fsm_.BlacksmithMenu.MenuCallbackEvent += OnClickMenu;
						blacksmith_fsm_.SetOnPressBackKeyCallback(OnClickBackScene, false);

						blacksmith_fsm_.SceneTitleBinderScript.Closed();

						return;
					}

				}

				blacksmith_fsm_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.GAME_40031));
				if (!blacksmith_fsm_.SceneTitleBinderScript.IsOpened)
				{
					blacksmith_fsm_.SceneTitleBinderScript.Open();
				}

				Camera.main.clearFlags = CameraClearFlags.Depth;
				// Footer buttons, the back key and menu clicks are enabled only when the fade-in
				// ends, so taps made during the fade do nothing.
				blacksmith_fsm_.FadeIn(() => 
				{
					blacksmith_fsm_.GetFooter().AllButtonEnable = true;
					blacksmith_fsm_.SetOnPressBackKeyCallback(OnClickBackScene, false);
					
					blacksmith_fsm_.BlacksmithMenu.MenuCallbackEvent -= OnClickMenu;
					blacksmith_fsm_.BlacksmithMenu.MenuCallbackEvent += OnClickMenu;
				});

				//ホームから引っかからずに強化へなのでここでチュートリアル表示へ
				if (!blacksmith_fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					// Reached only when no start parameter redirected to another scene.
					ShowTutorial();
				}
			}

			private void ShowTutorial()
			{
				// The mask scene's callback shows the game-cycle popup, and closing that popup
				// starts the second dialog.
				blacksmith_fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.PAGE_21_1, true,
						() =>
						{
							blacksmith_fsm_.ShowTutorialPopup("TUTORIAL_GAME_CYCLE", () =>
							{
								blacksmith_fsm_.StartCoroutine(ShowSecondDialog());
							});
						}
					), false);
			}

			private IEnumerator ShowSecondDialog()
			{
				// Waiting until the end of the frame lets the first popup finish closing before
				// the second one opens.
				yield return new WaitForEndOfFrame();

				// Closing this popup pops one scene at once and a second one after the fade-out
				// ends; "ホームへ" is passed to the popup along with false.
				blacksmith_fsm_.ShowTutorialPopup("TUTORIAL_RABBIT", () =>{
                    blacksmith_fsm_.PopScene();
                    blacksmith_fsm_.FadeOut(
                        () => {
                        blacksmith_fsm_.PopScene();
                        });
				},
                false,"ホームへ");
			}

			private void OnClickMenu(CpBlacksmithMenu.MENU_BTN_TYPE btn_type)
			{
				// Each handled button first clears the handlers, so a second tap cannot start
				// another transition; any button type not listed is ignored.
				switch (btn_type)
				{
				case CpBlacksmithMenu.MENU_BTN_TYPE.MIX_UP:
					ClearEvent();
					OnClick_Intensification();
					break;

				case CpBlacksmithMenu.MENU_BTN_TYPE.LIMIT_BREAK:
					ClearEvent();
					OnClick_Evolution();
					break;

				case CpBlacksmithMenu.MENU_BTN_TYPE.EQUIP_SELL:
					ClearEvent();
					OnClick_SellItem();
					break;

				case CpBlacksmithMenu.MENU_BTN_TYPE.ABILITY_LIST:
					ClearEvent();
					OnClick_AbilityList();
					break;

				case CpBlacksmithMenu.MENU_BTN_TYPE.MATERIA:
					ClearEvent();
					OnClick_Materia();
					break;
				}
			}

			private void OnClickBackScene()
			{
				// cancel
				Fsm.SendEvent(-100);
			}

			/// <summary>
			/// Also called from Exit, so going to Materia drops these handlers, and the next Idle
			/// entry adds them again.
			/// </summary>
			private void ClearEvent()
			{
				blacksmith_fsm_.BlacksmithMenu.MenuCallbackEvent -= OnClickMenu;
				blacksmith_fsm_.SetOnPressBackKeyCallback(null, false);
			}

			public override void Exit()
			{
				ClearEvent();
			}

			/// <summary>
			/// "Home" closes the menu, fades out, releases the canvas, destroys the effect model
			/// and switches scene. Any other name plays the OK sound, closes the title and pushes
			/// that scene once the menu has finished closing; the effect model is kept for the
			/// return.
			/// </summary>
			private void ChangeScene(string event_code,object param = null)
			{
				if (event_code == "Home")
				{
					blacksmith_fsm_.BlacksmithMenu.Close();
					blacksmith_fsm_.FadeOut(() =>
					{
						blacksmith_fsm_.ReleaseCanvas();
						GameObject.Destroy(blacksmith_fsm_.GetGameMain().BlacksmithEffectModel.gameObject);
						blacksmith_fsm_.GetGameMain().BlacksmithEffectModel = null;
						blacksmith_fsm_.ChangeScene(event_code, param);
					});
				}
				else
				{
					blacksmith_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					blacksmith_fsm_.SceneTitleBinderScript.Close();
					blacksmith_fsm_.BlacksmithMenu.Close(() =>
					{
						blacksmith_fsm_.ReleaseCanvas();
						blacksmith_fsm_.PushScene(event_code, param, true);
					});
					
				}
			}

			private void OnClick_Intensification()
			{
				// Footer and header input are blocked before the transition starts, so nothing
				// else can be pressed while the menu closes.
				blacksmith_fsm_.GetFooter().AllButtonEnable = false;
				blacksmith_fsm_.GetHeader().SetInputGuard(true);
				ChangeScene("Strengthening");
			}

			private void OnClick_Evolution()
			{
				blacksmith_fsm_.GetFooter().AllButtonEnable = false;
				blacksmith_fsm_.GetHeader().SetInputGuard(true);
				ChangeScene("Evolution");
			}

			private void OnClick_SellItem()
			{
				blacksmith_fsm_.GetFooter().AllButtonEnable = false;
				blacksmith_fsm_.GetHeader().SetInputGuard(true);
				ChangeScene("SellItem");
			}

			private void OnClick_AbilityList()
			{
				blacksmith_fsm_.GetFooter().AllButtonEnable = false;
				blacksmith_fsm_.GetHeader().SetInputGuard(true);
				// The ability list opens in list mode with no selection callback.
				var param = new AbilityListSceneFsm.AbilityListSceneParam();
				param.AbilitySelectType = AbilityListPopup.AbilitySelectType.AbilityList;
				param.Callback = null;
				ChangeScene("AbilityList", param);
			}

			private void OnClick_Materia()
			{
				// Materia stays inside this scene as a state rather than a pushed scene;
				// ClearEvent has already dropped the Idle handlers.
				blacksmith_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				blacksmith_fsm_.SendEvent((int)StateEvent.GOTO_MATERIA);
			}
		}

		// 止まる
		protected class ExitScene : CpSceneBaseFsm.StateBase
		{
			CpBlacksmithMenuSceneFsm scene;

			/// <summary>
			/// Closes the material window if it is shown and destroys the effect model, then fades
			/// out and switches to "Home".
			/// </summary>
			public override void Enter()
			{
				// TOPに戻る
				scene = Owner as CpBlacksmithMenuSceneFsm;
				if(scene.MateriaWindow != null && scene.MateriaWindow.gameObject.activeSelf)
				{
					scene.MateriaWindow.Close();
				}

				if (scene.GetGameMain().BlacksmithEffectModel != null)
				{
					GameObject.Destroy(scene.GetGameMain().BlacksmithEffectModel.gameObject);
				}

				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				scene.SceneTitleBinderScript.Close();
				scene.BlacksmithMenu.Close();
				scene.FadeOut(()=>
                    {
                        scene.ChangeScene("Home");
                    });
			}

			/// <summary>
			/// scene is null if Enter never ran, so the glow camera is released only when it did.
			/// </summary>
			public override void Exit()
			{
				if(scene != null)
				{
					scene.ReleaseGlowCamera(false);
				}
			}
		}

		// マテリア一覧
		protected class Materia : CpSceneBaseFsm.StateBase
		{
			CpBlacksmithMenuSceneFsm blacksmith_fsm_;

			public override void Enter()
			{
				blacksmith_fsm_ = Owner as CpBlacksmithMenuSceneFsm;
				// When the list closes, Finished returns to Idle, whose Enter repeats the
				// special-effects request and Setup.
				blacksmith_fsm_.ShowMaterialList(OnCloseMateriaList, EnumDefine.ASSET_CATEGORY.MATERIA, false);
			}

			private void OnCloseMateriaList()
			{
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit()
			{
			}
		}

		//ヘルプ表示
		protected class Help : CpSceneBaseFsm.StateBase
		{
			public override void Enter()
			{
				//シーンを取得・ヘルプ表示
				var scene = Owner as CpBlacksmithMenuSceneFsm;
				// Finished returns to Materia, whose Enter shows the material list again.
				scene.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_MATERIA_55, ()=> { Fsm.SendEvent((int)StateEvent.Finished); });
			}
		}

		// リジューム
		protected class Resume : CpSceneBaseFsm.StateBase
		{
			CpBlacksmithMenuSceneFsm  scene_;

			/// <summary>
			/// While the tutorial is unfinished, closes the material window, destroys the effect
			/// model and, after the fade-out, calls the Action stored under key 1 of
			/// TutorialStartParameter; that entry must have been stored by Idle.
			/// </summary>
			public override void Enter()
			{
				scene_ = Owner as CpBlacksmithMenuSceneFsm;
				var game_main = scene_.GetGameMain();

				if (!game_main.UserInfo.IsFinishedTutorial)
				{
					if (scene_.MateriaWindow != null && scene_.MateriaWindow.gameObject.activeSelf)
					{
						scene_.MateriaWindow.Close();
					}
					if (game_main.BlacksmithEffectModel != null)
					{
						GameObject.Destroy(game_main.BlacksmithEffectModel.gameObject);
					}

					scene_.FadeOut(() => {
						Action callback = (Action)scene_.TutorialStartParameter[1];
						callback();
					});
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}

		//チュートリアル
		protected class Tutorial : CpSceneBaseFsm.StateBase
		{
			CpBlacksmithMenuSceneFsm  scene;
			CpCommonPopS1Btn c_dialog;

			/// <summary>
			/// The dialog is created once per state instance on the foreground canvas and reused on
			/// later entries.
			/// </summary>
			public override void Enter()
			{
				scene = Owner as CpBlacksmithMenuSceneFsm;

				if (c_dialog == null)
				{
					c_dialog = GameObject.Instantiate(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(c_dialog);
					c_dialog.Closed();
				}

				//表示済みフラグが立っているかチェック
				bool is_exist = CpGameEventFlagAccessor.GetFlag(TUTORIAL_KEY);

				// The footer stays disabled until Next, whether the flag is already set or still
				// has to be saved.
				scene.GetFooter().AllButtonEnable = false;

				//フラグがすでにたっていれば、会話を省略して次へ書き込み省略・すぐOK
				if (is_exist)
				{
					Next();
					return;
				}

				scene.ShowTutorialPopup(TUTORIAL_KEY, OnCompletePopup);
			}

			/// <summary>
			/// The flag is set locally before the save request. A failed save shows the server
			/// message, and its OK button retries the save, so the state loops until a save
			/// succeeds.
			/// </summary>
			private void OnCompletePopup()
			{
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				//フラグ書き込みへ
				CpGameEventFlagAccessor.SetFlag(TUTORIAL_KEY, true);
				scene.RequestEventFlgSave(OnCompleteSave);
			}

			//次へ
			private void Next()
			{
				scene.GetFooter().AllButtonEnable = true;
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			//書き込み後の処理
			private void OnCompleteSave(bool success, string result_message)
			{
				scene.GetCommonLoading().Hide();

				if (success)
				{
					Next();
				}
				else
				{
					c_dialog.SetUp(result_message, "ＯＫ");
					// The handler is removed again in OnClickCommonOk, so each failure leaves at
					// most one subscription.
					c_dialog.OnClickOkEvent += OnClickCommonOk;
					c_dialog.Open();
				}
			}

			private void OnClickCommonOk()
			{
				c_dialog.OnClickOkEvent -= OnClickCommonOk;
				c_dialog.Close();

				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				scene.RequestEventFlgSave(OnCompleteSave);
			}

			public override void Exit()
			{
			}
		}

		//装備解放
		protected class UnlockEvolution : CpSceneBaseFsm.StateBase
		{
			CpBlacksmithMenuSceneFsm  scene;
			CpCommonPopS1Btn c_dialog;

			/// <summary>
			/// Same flow as Tutorial, keyed by UNLOCKED_EVOLUTION_KEY; when the flag is not yet
			/// set, the menu's own unlock display runs first and its completion starts the save.
			/// </summary>
			public override void Enter()
			{
				scene = Owner as CpBlacksmithMenuSceneFsm;

				if (c_dialog == null)
				{
					c_dialog = GameObject.Instantiate(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(c_dialog);
					c_dialog.Closed();
				}

				//表示済みフラグが立っているかチェック
				bool is_exist = CpGameEventFlagAccessor.GetFlag(UNLOCKED_EVOLUTION_KEY);

				scene.GetFooter().AllButtonEnable = false;

				//フラグがすでにたっていれば、会話を省略して次へ書き込み省略・すぐOK
				if (is_exist)
				{
					Next();
					return;
				}

				//常時解放を表示する・解放完了を通知するとその場でポップアップ表示と書き込みが行われる
				scene.BlacksmithMenu.UnlockEvolution(OnCompleteUnlock);
			}


			private void OnCompleteUnlock()
			{
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				//フラグ書き込みへ
				CpGameEventFlagAccessor.SetFlag(UNLOCKED_EVOLUTION_KEY, true);
				scene.RequestEventFlgSave(OnCompleteSave);
			}


			//次へ
			private void Next()
			{
				scene.GetFooter().AllButtonEnable = true;
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			//書き込み後の処理
			private void OnCompleteSave(bool success, string result_message)
			{
				scene.GetCommonLoading().Hide();

				if (success)
				{
					Next();
				}
				else
				{
					c_dialog.SetUp(result_message, "ＯＫ");
					c_dialog.OnClickOkEvent += OnClickCommonOk;
					c_dialog.Open();
				}
			}

			private void OnClickCommonOk()
			{
				c_dialog.OnClickOkEvent -= OnClickCommonOk;
				c_dialog.Close();

				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				scene.RequestEventFlgSave(OnCompleteSave);
			}

			public override void Exit()
			{
			}
		}
		#endregion
		
		#region protected_methods
		#endregion protected_methods

		#region private_fields

		/// <summary>
		/// Event flag keys read and saved by Tutorial and UnlockEvolution; TUTORIAL_KEY also names
		/// the tutorial popup.
		/// </summary>
		private static string TUTORIAL_KEY = "TUTORIAL_STRENGTHTOP_000";
		private static string UNLOCKED_EVOLUTION_KEY = "UNLOCK_EVOLUTION";
		#endregion private_fields

		#region events
		/// <summary>
		/// Events sent to the state machine; the exit (-100) and resume (-1) codes sit outside this
		/// enum.
		/// </summary>
		private enum StateEvent
		{
			Finished                = 0,
			GOTO_IDLE               = 1,
			GOTO_TUTORIAL           = 2,
			GOTO_MATERIA            = 3,
			GOTO_UNLOCK_EVOLUTION   = 4,
			HELP                    = 5,
		}
		#endregion
		#region Mogu
		/// <summary>
		/// Set once by Initialize and kept across Idle entries; OnDestroy unloads it through
		/// MoguUri.
		/// </summary>
		public CpEnemyCharacter Mogu { get; set; }
		public string MoguUri { get; set; }
		CpModelManager manager;
		#endregion
		#region MaterialWindow

		/// <summary>
		/// ExitScene and Resume close the material window when it is active.
		/// </summary>
		[SerializeField] private CpMateriaWindow material_window_base_ = null;
		private CpMateriaWindow material_window_ = null;
		public CpMateriaWindow MateriaWindowBase
		{
			get { return material_window_base_; }
		}
		public CpMateriaWindow MateriaWindow
		{
			get { return material_window_; }
			set { material_window_ = value; }
		}
		#endregion
        #region Effects
        [SerializeField] private GameObject strengthening_cell_base_;
        public GameObject StrengtheningCellBase
        {
            get { return strengthening_cell_base_; }
        }

        public void OnDisable()
        {
        }

        #endregion

        #region Overrides

        //gui_depthのjsonの仕様によって呼び出されます
        protected override float GetCanvasDepth()
        {
            return 5;
        }


        /// <summary>
        /// The effect model is destroyed only if this scene is still its ParentScene, so another
        /// scene that has taken it over keeps it. The character is unloaded by the URI it was
        /// loaded with, and base.OnDestroy runs last.
        /// </summary>
        protected override void OnDestroy()
        {

			ReleaseGlowCamera(false);

			if (GetGameMain().BlacksmithEffectModel != null &&
				GetGameMain().BlacksmithEffectModel.ParentScene == this)
			{
				Destroy(GetGameMain().BlacksmithEffectModel.gameObject);
				GetGameMain().BlacksmithEffectModel = null;
			}


			if (Mogu != null)
			{
				manager.Unload(MoguUri);
			}

			base.OnDestroy();
        }

		#endregion

		/// <summary>
		/// ガラスキラキラシーンをセットアップ
		/// </summary>
		protected override void SetupGlowScene()
		{
			// 武器キラキラ
			ApplySceneGlowSettings(CpPostGlow.SceneType.Blacksmith);
		}
	}
}
