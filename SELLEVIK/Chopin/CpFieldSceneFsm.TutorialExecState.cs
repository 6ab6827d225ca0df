/*
 * Runs two tutorial versions of the field scene, plus a popup gate, as states of the owning field
 * scene machine. On Enter, an exec state spawns symbols, hooks the battle-finish and enemy-hit
 * events, and fades in. The end of that first fade starts the entry effect. When the effect ends,
 * a tutorial popup or mask appears, and closing it hooks tap-to-move. Touching an enemy builds a
 * one-player battle session response in place, hides the field and fades out; the next fade end
 * starts the battle. The first win restores the field, plays the clear effect and jingle, then
 * slides in a clear button whose click pays rewards, unhooks events and sends END.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		// exec
		protected partial class TutorialExecState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, Graphic.ICpTransitionEventListener, Audio.ICpAudioListener
		{
			/// <summary>
			/// Handlers added here stay attached until Finish or the handler itself removes them.
			/// Setting is_fadein_ last marks the coming fade end as the opening one.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpFieldSceneFsm;
				main_fsm_ = fsm_.GetGameMain();

				// Spawns from the first entry of symbol_data_, while TutorialTreeExec passes -1
				// here.
				fsm_.FieldManager.SpawnSymbol(main_fsm_.BattleSceneInfo.WorldDungeonData, symbol_data_[0]);

				battle_ = FindObjectOfType<CpBattleSceneFsm>();

				tp_info_ = FindObjectOfType<CpUserTp>();

				CpCharacterModelContainer.Instance.ExpandCombatants();

				// OnBattleFinish(int) is the only way back from the battle scene into this state,
				// and Finish removes it again.
				battle_.OnBattleFinish += OnBattleFinish;

				fsm_.is_battle_ = false;

				fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger += OnHitTrigger;

				// Passing this makes OnTransitionEffectEnd run when the fade ends. With is_fadein_
				// true, that call sets up the camera and starts the entry effect.
				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeIn, this);
				fsm_.GetCommonTips().Hide();
				fsm_.GuidelineUI.SetIsTutorial(true);

				// -1 means no enemy is engaged. OnHitTrigger stores the touched spawn id, and the
				// return from battle puts -1 back.
				fsm_.FieldManager.BattleEnemyID = -1;

				// ヘッダーＷ
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetTutorial();

				// セット
				if (go_place == null)
				{
					// Each lookup happens only while the cached field is null, so later entries
					// reuse the objects that BattleStart hides and OnBattleFinish() shows.
					go_place = GameObject.Find("Field/Objects/mychara/PlaceData");
				}
				if (go_field == null)
				{
					go_field = GameObject.Find("Field/Field");
				}
				if (go_object == null)
				{
					go_object = GameObject.Find("Field/Objects/Symbol/Data");
				}

				// 一時獲得を初期化
				fsm_.TempAcquisition = new CpTempAcquisition();

				// 演出再生（プレイヤーが地面に張り付いてるのを防ぐためフレーム待つ）
				fsm_.StageEffects.OnAnimationEnd += OnStartAnimationEnd;

				fsm_.GetPhotonNetworkManager().my_chara_.CapsuleCollider.enabled = true;
				fsm_.GetPhotonNetworkManager().my_chara_.BoxCollider.enabled = true;

				fsm_.ThirdpersonCamera.Initialize();

				start_se_ = fsm_.GetAudioManager().Create(string.Format("{0}.akb", CpSoundEnum.kSeFieldStartJing), 0x40000000);
				// With this listener, OnAudioStop starts the field BGM once the start jingle
				// stops.
				start_se_.SetListener(this);

				fsm_.LeavingLimitCount = 3f;
				fsm_.ClearButton.ShowCountDownText(false);
				fsm_.ClearButton.SetButtonText("クエストクリア");
				fsm_.ClearButton.IsActive = false;
				// The button stays inactive until ShowClearButton runs after the clear effect.
				fsm_.ClearButton.SetOnClickEvent = OnClickQuestClearButton;

				fsm_.FieldInputLayerScript.Enable();
				fsm_.GuidelineUI.gameObject.SetActive(true);

				var data = UserEnhanceTablePeer.GetTotalData(1, EnumDefine.USER_ENHANCE_ASSET_CATEGORY.TP);
				if (tp_info_ != null)
				{
					tp_info_.UpdateTp(data.AssetNum, data.AssetNum);
				}

				// is_fadein_ is consumed by the first OnTransitionEffectEnd. Exittype None lets
				// OnStartAnimationEnd and UpdateGuideline act until the first win sets Clear.
				is_fadein_ = true;
				fsm_.Exittype = ExitType.None;
			}

			public override void Exit()
			{
				base.Exit();
				fsm_.ClearGlowModels();
			}

			// カメラ設定変更（UIだけ見えない用）
			void ChangeCameraParam()
			{
				// Called once per Enter from the opening fade end. The UI layer bit is cleared
				// only when IsTutorial is false: with UI on layer 5, mask & ~(1 << 5) clears bit
				// value 32 and keeps every other layer.
				Camera.main.clearFlags = CameraClearFlags.SolidColor;

				// チュートリアル時は更にUIカリング
				if (!fsm_.IsTutorial)
				{
					var layer = LayerMask.NameToLayer("UI");
					Camera.main.cullingMask = Camera.main.cullingMask & ~(1 << layer);
				}

				var camera = Camera.main;
				fsm_.BackupCameraFov = camera.fieldOfView;

				fsm_.FieldInputLayerScript.ThirdpersonCameraScript = fsm_.ThirdpersonCamera;

				if (fsm_.ThirdpersonCamera != null)
				{
					fsm_.ThirdpersonCamera.SetZoomLimit(fsm_.CameraZoomLimitMin, fsm_.CameraZoomLimitMax, fsm_.CameraZoomStart);
				}
			}

			#region Animation Events

			// プレイヤー落下演出の終端検知
			void OnStartAnimationEnd()
			{
				// After Clear, the start effect's end no longer shows the popup.
				if (fsm_.Exittype == ExitType.None)
				{
					fsm_.StageEffects.OnAnimationEnd -= OnStartAnimationEnd;

					fsm_.CameraTarget.transform.SetParent(Camera.main.transform);

					fsm_.ShowTutorialPopup("TUTORIAL_FIELD_000", OnPopup);

					// Assigning null drops every handler on the event, not just this one, so the
					// clear branch later adds OnAnimationEnd to an empty event.
					fsm_.StageEffects.OnAnimationEnd = null;
				}
			}

			void ShowClearButton()
			{
				// Reached through InvokeCall after the clear effect ends. The mask pushed here is
				// the scene that OnClickQuestClearButton pops.
				fsm_.PlaySE(CpSoundEnum.kSeFieldButtonSlide);
				fsm_.ClearButton.GuidLineIcon(true);
				fsm_.ClearButton.IsActive = true;
				fsm_.ClearButton.Show(true);
				// クエスト条件に項目追加
				fsm_.TutorialProgressFsm.Request(TutorialProgress.FieldPartFirstClear);
				fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(17, true, null, true));
			}

			// クエストクリアボタン
			void OnClickQuestClearButton()
			{
				// ガイドメッセージを戻す
				fsm_.PopScene();
				// クリアボタンを閉じる
				fsm_.ClearButton.Show(false);
				// フィールドコントローラの入力をロックする
				fsm_.FieldInputLayer.SetActive(false);

				// Finish pays rewards and sends END, so input is locked first to stop further taps
				// or contacts.
				Finish();
			}

			// ポップアップ終了
			void OnPopup()
			{
				// Tap-to-move is hooked only after the opening popup closes, so the player cannot
				// move before then.
				fsm_.FieldInputLayerScript.Reset();
				fsm_.ThirdpersonCamera.OnTap = OnTap;
			}


			/// <summary>
			/// シンボル状態変更（チュートリアルでは使っていない物もある）
			/// </summary>
			void ChangeSymbol(List<int> data, int time, bool flg)
			{
				// The caller passes ids from ChangeEnableSymbolModel with time -1 and flg false.
				// Each model is set idle, and its shadow, overhead UI and object are turned off;
				// ids without a model or CpSymbolData are skipped.
				var container = fsm_.FieldManager.FieldEnemyManager.SymbolModelContainer;
				if (data == null) { return; }
				for (int i = 0; i < data.Count; i++)
				{
					var model = container.GetModel(data[i]);
					if (model == null) { continue; }
					var ai = model.GetComponent<CpSymbolData>();
					if (ai == null) { continue; }
					var fieldSymbol = model.GetComponent<CpSymbolData>().AiComponent;
					if (fieldSymbol == null) { continue; }
					fieldSymbol.Idle(time);
					fieldSymbol.HideEffect(false);
					fieldSymbol.ShadowObject.gameObject.SetActive(flg);
					fsm_.FieldManager.SetActiveSymbolUI(data[i], flg);
					fieldSymbol.Gobj.SetActive(flg);
				}
			}

			// 敵にタッチした
			void OnHitTrigger(int id)
			{
				// After the clear, further contacts are ignored, so no second battle can start.
				if (fsm_.Exittype == ExitType.Clear)
				{
					return;
				}
				fsm_.FieldManager.BattleEnemyID = id;

				// The response is built in place for a solo battle: the encounter comes from
				// enemy_data_[0], the user is the only player and visited actor, Result is true,
				// and SpawnId is the touched symbol.
				var result = new CpPhotonServerRequest.CpJoinBattleSessionResponse();
				result.EncountId = enemy_data_[0];
				result.PlayerList = new CpPhotonServerRequest.PlayerList[] { new CpPhotonServerRequest.PlayerList(fsm_.GetGameMain().UserInfo.UserId, 0, -1) };
				result.VisitedActorList = new long[] { fsm_.GetGameMain().UserInfo.UserId };
				result.Result = true;
				result.SpawnId = id;

				BattleStart(result);
			}

			// バトル開始
			void BattleStart(CpPhotonServerRequest.CpJoinBattleSessionResponse data)
			{
				// Camera motion and input are stopped before the fade. The camera is saved before
				// the field is hidden so ReturnCameraParam can put it back after the battle.
				fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;
				fsm_.FieldInputLayerScript.Disable();
				fsm_.FieldInputLayer.SetActive(false);
				fsm_.GuidelineUI.gameObject.SetActive(false);
				fsm_.ThirdpersonCamera.enabled = false;

				battle_.BattleSessionResponse = data;

				// カメラ設定変更
				SaveCameraParam();

				if (fsm_.BGM != null)
				{
					fsm_.BGM.Pause(1f);
				}
				fsm_.FieldManager.SetActiveOverHeadInfo(false);

				var character = main_fsm_.UserInfo.CharacterList[0];
				var parameter = CpStatusCalculator.Instance.CalculateBattleStatusParameter(ref character);
				var data_battle = new CpFieldManager.FieldParticipant();
				data_battle.playerid_ = fsm_.GetPhotonNetworkManager().photonview_.instantiationId;
				data_battle.enemyid_ = fsm_.FieldManager.BattleEnemyID;
				data_battle.parameter_ = parameter;

				go_field.SetActive(false);
				go_object.SetActive(false);
				go_place.SetActive(false);
				fsm_.GetPhotonNetworkManager().my_chara_.SetActiveModel(false);
				fsm_.GetPhotonNetworkManager().my_chara_.AI.HideTargetPointEffect();
				// is_battle_ must be true before the fade-out starts, because
				// OnTransitionEffectEnd reads it to call battle_.StartBattle.
				fsm_.is_battle_ = true;
				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeOut, this);
				fsm_.ClearGlowModels();
				fsm_.EnableGlow(false);
			}

			// バトル・終了時処理
			void OnBattleFinish(int battle_result)
			{
				fsm_.is_battle_ = false;

				fsm_.SetupGlowScene();

				// Only a result of 1 counts as a win. The equality test lets just the first win
				// into the clear branch; a loss leaves the count unchanged and only returns to the
				// field.
				if (battle_result == 1)
				{
					win_count_ += 1;
				}

				if (win_count_ == 1)
				{
					OnBattleFinish();
					// Hides the symbols tied to symbol_data_[0] after the field has been restored
					// by OnBattleFinish().
					var data = fsm_.FieldManager.FieldEnemyManager.SymbolModelContainer.ChangeEnableSymbolModel(symbol_data_[0]);
					ChangeSymbol(data, -1, false);
					fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsClear);
					// The clear effect's end runs OnAnimationEnd, which schedules the clear
					// button.
					fsm_.StageEffects.OnAnimationEnd += OnAnimationEnd;
					fsm_.StopCurrentBGM();

					// Clear stops OnHitTrigger and cuts Update down to component ticks.
					fsm_.Exittype = ExitType.Clear;

					// クリアジングル
					string clear_id = string.Format("{0}.akb", CpSoundEnum.kQuestClearBgmId);
					// The jingle plays only if the controller was created and is not already
					// playing.
					clear_bgm_ = fsm_.GetAudioManager().Create(clear_id, 0x80000000);
					if (clear_bgm_ != null)
					{
						if (!clear_bgm_.IsPlaying)
						{
							clear_bgm_.Play();
						}
					}
				}
				else
				{
					OnBattleFinish();
				}
			}

			// クリアボタンスライド用演出終了
			void OnAnimationEnd()
			{
				// It removes itself first, so any later stage-effect end cannot schedule the
				// button a second time.
				fsm_.StageEffects.OnAnimationEnd -= OnAnimationEnd;
				// The delay is wait_show_clear_button; the tree variant's constructor sets it to
				// 1.0.
				fsm_.InvokeCall(ShowClearButton, wait_show_clear_button);
			}

			// バトル終了・フィールド復帰時処理
			void OnBattleFinish()
			{
				// Undoes BattleStart: input, guideline, BGM, field objects, player model and
				// camera come back, and the enemy id returns to -1.
				fsm_.GetHeader().SetOptionBtnCallback(fsm_.OnClickOptionButton);

				fsm_.FieldInputLayer.SetActive(true);
				fsm_.FieldInputLayerScript.Reset();
				fsm_.FieldInputLayerScript.Enable();
				fsm_.GuidelineUI.gameObject.SetActive(true);

				// BGM再開
				if (fsm_.BGM != null)
				{
					// A stopped track is played with argument 1f. A playing one is stopped and
					// played again, so the field track restarts.
					if (!fsm_.BGM.IsPlaying)
					{
						fsm_.BGM.Play(1f);
					}
					else
					{
						fsm_.BGM.Stop();
						fsm_.BGM.Play(1f);
					}
				}

				if (go_field != null)
				{
					go_field.SetActive(true);
				}
				if (go_object != null)
				{
					go_object.SetActive(true);
				}
				if (go_place != null)
				{
					go_place.SetActive(true);
				}
				fsm_.FieldManager.SetActiveOverHeadInfo(true);
				fsm_.GetPhotonNetworkManager().my_chara_.SetActiveModel(true);
				fsm_.ThirdpersonCamera.enabled = true;
				// This fade ends with is_fadein_ and is_battle_ both false, so only the glow setup
				// runs in OnTransitionEffectEnd.
				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeIn, this);
				fsm_.is_battle_ = false;
				fsm_.FieldManager.BattleEnemyID = -1;
				fsm_.SetFixedDeltaTime();

				// UseModelList初期化
				for (int i = 0; i < fsm_.UseModelList.Count(); i++)
				{
					// Every slot is overwritten with -1; the list's length is kept.
					fsm_.UseModelList[i] = -1;
				}

				// 初期値にリセット
				fsm_.Reset();

				// カメラ設定を戻す
				ReturnCameraParam();

				fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
			}

			#endregion Animation Events
			#region CpTransitionEventListener

			/// <summary>
			/// フェードイン/フェードアウトの終了イベント
			/// </summary>
			public void OnTransitionEffectEnd()
			{
				// Runs at the end of every fade this state starts: the opening fade-in, the
				// fade-out before a battle and the fade-in after it. Clearing is_fadein_ here
				// limits camera setup, the entry effect and the start jingle to once per Enter.
				if (is_fadein_)
				{
					is_fadein_ = false;
					ChangeCameraParam();
					// 入場用Animation開始
					fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsStart);
					start_se_.Play();
				}

				// バトル開始
				if (fsm_.is_battle_)
				{
					// Uses the spawn id that OnHitTrigger stored before the fade-out.
					battle_.StartBattle(fsm_.FieldManager.BattleEnemyID, CpLuaTransitionEffect.TransitionMode.Normal);
				}

				// フィールドのめちゃくちゃLUAをここで呼ぶ
				// 開幕・連続戦闘・フィールドに戻った時一回のみ
				fsm_.SetupGlowSceneTutorial();
			}
			#endregion CpTransitionEventListener

			void ExecComponent()
			{
				// Ticks the field components in a fixed order every frame, including after the
				// clear.
				fsm_.StageEffects.Exec();
				fsm_.ThirdpersonCamera.Exec();
				fsm_.FieldGimmickManager.Exec();
				fsm_.FieldManager.Exec();
				fsm_.EmotionController.Exec();
				fsm_.FieldInputLayerScript.Exec();
			}

			public override void Update()
			{
				ExecComponent();

				// After the clear, only the component ticks above continue.
				if (fsm_.Exittype == ExitType.Clear)
				{
					return;
				}
				// Pending character creation waits until no battle is running.
				if (fsm_.FieldCharaModelCreater.CreateEvent && fsm_.is_battle_ == false)
				{
					fsm_.FieldCharaModelCreater.Create();
				}

				// かわいそうな人達を出す
				if (!fsm_.is_battle_)
				{
					// Queued actors are re-shown only on the field, and the queue is emptied so
					// each one is shown once.
					for (int i = 0; i < character_enable_list_.Count; i++)
					{
						EnableChangeCharacter(character_enable_list_[i], true);
					}
					character_enable_list_.Clear();
				}

				if (fsm_.Exittype == ExitType.None)
				{
					UpdateGuideline();
				}

				fsm_.UpdateLua();
			}

			// ガイドライン
			void UpdateGuideline()
			{
				// Picks a symbol to point at and either pins a head-up arrow over it or rotates a
				// screen arrow toward it.
				var enemy = fsm_.FieldManager.FieldEnemyManager;
				var conteiner = enemy.SymbolModelContainer;
				// This is the starting best distance: symbols 10000 units or more from the camera
				// never become targets.
				var temp = 10000.0f;

				var target_pos = Vector3.zero;
				GameObject go = null;
				GameObject otherGo = null;

				// クエストの進行に若干依存（敵を倒し終わったらほかの場所にもっていける）
				for (int i = 0; i < fsm_.VictoryConditionsEnemyData.Count; i++)
				{
					if (fsm_.VictoryConditionsEnemyData.ElementAt(i).Value > 0)
					{
						break;
					}
				}

				for (int i = 0; i < enemy.EnemySymbolDataList.Count; i++)
				{
					bool is_not_ignore = true;

					// クエスト進行依存（親が消えたら家族の灯台に移動）
					GameObject symbol = conteiner.GetModel(i);
					if (symbol == null) { continue; }

					if (is_not_ignore)
					{
						// A nearer symbol always becomes otherGo and target_pos. Only an active
						// one with alpha below 1 becomes go and lowers temp, so otherGo may be a
						// later symbol that is still nearer than go.
						var dis = Vector3.Distance(Camera.main.transform.position, symbol.transform.position);
						if (temp > dis)
						{
							var effect = symbol.GetComponent<CpSymbolData>().AiComponent;
							if (symbol.activeSelf && effect.AlphaValueSetUpper.AlphaValue < 1.0f)
							{
								go = symbol;
								temp = dis;
							}

							otherGo = symbol;
							target_pos = symbol.transform.position;
						}
					}
				}

				if (otherGo == null && go == null)
				{
					fsm_.GuidelineUI.SetEnableArrow(false);
					fsm_.GuidelineUI.SetEnableHeadUpArrow(false);
					return;
				}

				if (go != null)
				{
					// A qualifying symbol takes priority over otherGo for the arrow direction.
					target_pos = go.transform.position;
				}

				var cpsymboldata = go != null ? go.GetComponent<CpSymbolData>() : otherGo.GetComponent<CpSymbolData>();
				if (cpsymboldata == null)
				{
					return;
				}
				// A drawn symbol gets the head-up arrow anchored to it; otherwise the screen arrow
				// is rotated toward the target.
				if (cpsymboldata.IsDrawing)
				{
					fsm_.GuidelineUI.SetEnableArrow(false);
					fsm_.GuidelineUI.SetEnableHeadUpArrow(true);
					fsm_.GuidelineUI.SetUp(cpsymboldata.gameObject, fsm_.UICamera);
				}
				else
				{
					fsm_.GuidelineUI.SetEnableArrow(true);
					fsm_.GuidelineUI.SetEnableHeadUpArrow(false);

					// The direction is projected by mapping the camera target and a point 1.2
					// units toward the target to screen space. For example, (100,100) to (100,150)
					// gives 90 degrees about the target's forward axis.
					var vec = (target_pos - fsm_.CameraTarget.transform.position).normalized;

					Vector3 start = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position);
					Vector3 end = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position + vec * 1.2f);

					float ang = GetAng(start, end);
					fsm_.GuidelineUI.GuidelineRectTransform.rotation = Quaternion.AngleAxis(ang, fsm_.CameraTarget.transform.forward);
				}
			}

			// 角度取得
			float GetAng(Vector3 pos1, Vector3 pos2)
			{
				// Atan2 returns a screen-plane angle from -180 to 180 degrees; an end point
				// straight to the left gives 180.
				float dx = pos2.x - pos1.x;
				float dy = pos2.y - pos1.y;
				float rad = Mathf.Atan2(dy, dx);
				return rad * Mathf.Rad2Deg;
			}

			// キャラクター全消し
			void EnableChangeCharacter(int[] pllist)
			{
				// Hides every actor in the array by calling the two-argument overload with false.
				for (int i = 0; i < pllist.Length; i++)
				{
					EnableChangeCharacter(pllist[i], false);
				}
			}
			// キャラクターの状態を変更する
			void EnableChangeCharacter(int plid, bool flg)
			{
				// 戦闘ごとに見えるキャラクターを変える
				// この時だけ別のキャラが見えるから管理が必要
				foreach (var keyvalue in PhotonNetwork.networkingPeer.photonViewList)
				{
					// Every photon view owned by that actor number is changed, and each one is
					// also set idle.
					if (keyvalue.Value.OwnerActorNr != plid) { continue; }
					keyvalue.Value.GetComponent<CpCharacterController>().SetActiveModel(flg);
					keyvalue.Value.GetComponent<CpFieldAIBase>().Idle();
				}
			}

			public void OnAudioPlay(Audio.CpAudioController controller) { }
			/// <summary>
			/// Only start_se_ gets this listener in the code shown. The BGM is created from
			/// field_bgm_name_ and played only outside a battle; OnBattleFinish() resumes it later.
			/// </summary>
			public void OnAudioStop(Audio.CpAudioController controller)
			{
				string bgm = string.Format("{0}.akb", fsm_.field_bgm_name_);
				fsm_.BGM = fsm_.GetAudioManager().Create(bgm, 0x80000000);
				if (fsm_.BGM != null)
				{
					if (!fsm_.BGM.IsPlaying && !fsm_.is_battle_)
					{
						fsm_.BGM.Play();
					}
				}
			}


			void OnTap(Vector3 target)
			{
				object[] datas =
				{
					target,
				};
				// Sends a move command with the tapped point to all targets, passing IsTutorial
				// along.
				fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, datas, fsm_.IsTutorial);
			}

			void SaveCameraParam()
			{
				// Called from BattleStart before the field is hidden; ReturnCameraParam writes the
				// same three values back.
				backup_cam_position = Camera.main.transform.position;
				backup_cam_lposition = Camera.main.transform.localPosition;
				backup_cam_rotation = Camera.main.transform.rotation;
			}
			void ReturnCameraParam()
			{
				Camera.main.transform.position = backup_cam_position;
				Camera.main.transform.localPosition = backup_cam_lposition;
				Camera.main.transform.rotation = backup_cam_rotation;
			}

			// クリア後の遷移
			void Finish()
			{
				// Only GIL and GEM rewards are added to the user's totals here; other categories
				// fall through unchanged.
				var data = main_fsm_.BattleSceneInfo.RewardData(-1);
				for (int i = 0; i < data.Count; i++)
				{
					switch (data[i].AssetCategory)
					{
						case EnumDefine.ASSET_CATEGORY.GIL:
							main_fsm_.UserInfo.UserGil.Value += data[i].AssetNum;
							break;
						case EnumDefine.ASSET_CATEGORY.GEM:
							main_fsm_.UserInfo.UserGem.Value += data[i].AssetNum;
							break;
						default:
							break;
					}
				}
				fsm_.StageEffects.Skip();
				// Enter adds these handlers each time, so removing them here keeps a later Enter
				// from stacking a second copy.
				battle_.OnBattleFinish -= OnBattleFinish;
				fsm_.FieldInputLayer.SetActive(false);
				fsm_.ThirdpersonCamera.enabled = false;
				fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger -= OnHitTrigger;
				// END lets the scene machine leave this state; Exit then clears the glow models.
				Fsm.SendEvent((int)CpFieldSceneFsm.eStateEvent.END);
			}
		}

		/// <summary>
		/// Shows the auto-mode explanation once, in one specific dungeon, then sends END.
		/// </summary>
		protected class TutorialPopupState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public TutorialPopupState()
			{
			}

			public override void Enter()
			{
				var fsm_ = Owner as CpFieldSceneFsm;

				// The popup applies only when the current dungeon id equals the
				// FIELD_AUTOMODE_SUB_TUTORIAL constant.
				if (fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId == (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_AUTOMODE_SUB_TUTORIAL))
				{
					if (CpGameEventFlagAccessor.GetFlag("TUTORIAL_AUTO_MODE") == false)
					{
						// The flag is set before saving so the popup shows once. END comes from
						// OnCompleteSave when the save answers, whatever flg says, not from
						// closing the popup.
						fsm_.ShowTutorialPopup("AUTO_MODE_HOW_TO", OnClosePopup);
						CpGameEventFlagAccessor.SetFlag("TUTORIAL_AUTO_MODE", true);
						fsm_.RequestEventFlgSave(OnCompleteSave);
					}
					else
					{
						Next();
					}
				}
				else
				{
					Next();
				}
			}

			private void OnClosePopup()
			{
			}

			private void OnCompleteSave(bool flg, string result_message)
			{
				Next();
			}

			private void Next()
			{
				Fsm.SendEvent((int)CpFieldSceneFsm.eStateEvent.END);
			}
		}

		// チュートリアルの木を実行
		protected partial class TutorialTreeExec : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, Graphic.ICpTransitionEventListener, Audio.ICpAudioListener
		{
			CpFieldSceneFsm fsm_;
			CpGameMain main_fsm_;
			GameObject go_field;      // 地形
			GameObject go_object;     // 障害物
			GameObject go_place;      // 場所データ
			int win_count_;           // 勝利カウンタ
			CpBattleSceneFsm battle_; // バトル
			/// <summary>
			/// Actors queued for re-showing; Update shows them outside battle and empties the list.
			/// </summary>
			List<int> character_enable_list_;
			protected CpTutorialProgressFsm progress_fsm_;

			/// <summary>
			/// True only until the first fade end after Enter.
			/// </summary>
			bool is_fadein_;
			/// <summary>
			/// Encounter ids for the in-place battle response; the first entry is used.
			/// </summary>
			List<int> enemy_data_;
			/// <summary>
			/// Seconds between the clear effect's end and the clear button sliding in.
			/// </summary>
			float wait_show_clear_button;
			const float clear_wait_ = 60.0f;
			const float clear_effect_wait_ = 3.0f;

			// クリア音
			Audio.CpAudioController clear_bgm_;
			Audio.CpAudioController start_se_;

			/// <summary>
			/// True while the opening mask pushed in OnStartAnimationEnd may still be on the scene
			/// stack.
			/// </summary>
			bool is_tutorial_mask_;
			CpUserTp tp_info_;

			/// <summary>
			/// Camera transform saved before a battle and restored after it.
			/// </summary>
			Vector3 backup_cam_position;
			Vector3 backup_cam_lposition;
			Quaternion backup_cam_rotation;

			/// <summary>
			/// Runs once when the state object is built, not on each Enter, so these values persist
			/// across entries. Capacity 15 only preallocates the list; it can still grow.
			/// </summary>
			public TutorialTreeExec()
			{
				character_enable_list_ = new List<int>(15);// クリアまでに出てくるリスト量

				// 探す敵、CpOpeTutorialQuestData のIDを使うかは未定
				var id_list = new List<int>();
				id_list.Add(7);
				enemy_data_ = id_list;
				wait_show_clear_button = 1.0f;

				backup_cam_position = Vector3.zero;
				backup_cam_lposition = Vector3.zero;
				backup_cam_rotation = Quaternion.identity;
			}

			/// <summary>
			/// Same setup as TutorialExecState.Enter, except that no specific symbol is spawned and
			/// the mask flag is reset.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpFieldSceneFsm;
				main_fsm_ = fsm_.GetGameMain();

				// Passes -1 where the other variant passes symbol_data_[0].
				fsm_.FieldManager.SpawnSymbol(main_fsm_.BattleSceneInfo.WorldDungeonData, -1);

				battle_ = FindObjectOfType<CpBattleSceneFsm>();
				tp_info_ = FindObjectOfType<CpUserTp>();

				CpCharacterModelContainer.Instance.ExpandCombatants();

				battle_.OnBattleFinish += OnBattleFinish;

				fsm_.is_battle_ = false;
				is_tutorial_mask_ = false;

				fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger += OnHitTrigger;

				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeIn, this);
				fsm_.GetCommonTips().Hide();
				fsm_.GuidelineUI.SetIsTutorial(true);

				fsm_.FieldManager.BattleEnemyID = -1;

				// ヘッダーＷ
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetTutorial();

				// セット
				if (go_place == null)
				{
					go_place = GameObject.Find("Field/Objects/mychara/PlaceData");
				}
				if (go_field == null)
				{
					go_field = GameObject.Find("Field/Field");
				}
				if (go_object == null)
				{
					go_object = GameObject.Find("Field/Objects/Symbol/Data");
				}

				// 一時獲得を初期化
				fsm_.TempAcquisition = new CpTempAcquisition();

				// 演出再生（プレイヤーが地面に張り付いてるのを防ぐためフレーム待つ）
				fsm_.StageEffects.OnAnimationEnd += OnStartAnimationEnd;

				fsm_.GetPhotonNetworkManager().my_chara_.CapsuleCollider.enabled = true;
				fsm_.GetPhotonNetworkManager().my_chara_.BoxCollider.enabled = true;

				fsm_.ThirdpersonCamera.Initialize();

				start_se_ = fsm_.GetAudioManager().Create(string.Format("{0}.akb", CpSoundEnum.kSeFieldStartJing), 0x40000000);
				start_se_.SetListener(this);

				fsm_.LeavingLimitCount = 3f;
				fsm_.ClearButton.ShowCountDownText(false);
				fsm_.ClearButton.SetButtonText("クエストクリア");
				fsm_.ClearButton.IsActive = false;
				fsm_.ClearButton.SetOnClickEvent = OnClickQuestClearButton;

				fsm_.FieldInputLayerScript.Enable();
				fsm_.GuidelineUI.gameObject.SetActive(true);

				var data = UserEnhanceTablePeer.GetTotalData(1, EnumDefine.USER_ENHANCE_ASSET_CATEGORY.TP);
				if (tp_info_ != null)
				{
					tp_info_.UpdateTp(data.AssetNum, data.AssetNum);
				}

				is_fadein_ = true;
				fsm_.Exittype = ExitType.None;
			}

			public override void Exit()
			{
				base.Exit();
				fsm_.ClearGlowModels();
			}

			// カメラ設定変更（UIだけ見えない用）
			void ChangeCameraParam()
			{
				Camera.main.clearFlags = CameraClearFlags.SolidColor;

				// チュートリアル時は更にUIカリング
				if (!fsm_.IsTutorial)
				{
					var layer = LayerMask.NameToLayer("UI");
					Camera.main.cullingMask = Camera.main.cullingMask & ~(1 << layer);
				}

				var camera = Camera.main;
				fsm_.BackupCameraFov = camera.fieldOfView;

				fsm_.FieldInputLayerScript.ThirdpersonCameraScript = fsm_.ThirdpersonCamera;

				if (fsm_.ThirdpersonCamera != null)
				{
					fsm_.ThirdpersonCamera.SetZoomLimit(fsm_.CameraZoomLimitMin, fsm_.CameraZoomLimitMax, fsm_.CameraZoomStart);
				}
			}


			#region Animation Events

			// プレイヤー落下演出の終端検知
			void OnStartAnimationEnd()
			{
				if (fsm_.Exittype == ExitType.None)
				{
					fsm_.StageEffects.OnAnimationEnd -= OnStartAnimationEnd;

					fsm_.CameraTarget.transform.SetParent(Camera.main.transform);

					// Shows mask 129 instead of a popup. Its OnPopup callback advances progress
					// and pops this mask.
					fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(129, true, OnPopup, true));
					is_tutorial_mask_ = true;

					fsm_.StageEffects.OnAnimationEnd = null;
				}
			}

			/// <summary>
			/// Unlike the exec variant, this does not request a progress step before pushing mask
			/// 17.
			/// </summary>
			void ShowClearButton()
			{
				fsm_.PlaySE(CpSoundEnum.kSeFieldButtonSlide);
				fsm_.ClearButton.GuidLineIcon(true);
				fsm_.ClearButton.IsActive = true;
				fsm_.ClearButton.Show(true);
				fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(17, true, null, true));
			}

			// クエストクリアボタン
			void OnClickQuestClearButton()
			{
				// ガイドメッセージを戻す
				fsm_.PopScene();
				// クリアボタンを閉じる
				fsm_.ClearButton.Show(false);
				// フィールドコントローラの入力をロックする
				fsm_.FieldInputLayer.SetActive(false);

				Finish();
			}

			// ポップアップ終了
			void OnPopup()
			{
				// The opening mask's close is what advances tutorial progress to JobQuest.
				fsm_.TutorialProgressFsm.Request(TutorialProgress.JobQuest);
				HideTutorialMask();
				fsm_.FieldInputLayerScript.Reset();
				fsm_.ThirdpersonCamera.OnTap = OnTap;
			}

			void HideTutorialMask()
			{
				// The flag makes the pop happen at most once per push. The type check keeps any
				// other scene on top from being popped by mistake.
				if (!is_tutorial_mask_) { return; }
				is_tutorial_mask_ = false;
				var top_scene = main_fsm_.TopScene;
				if (top_scene as CpTutorialMaskFsm != null)
				{
					fsm_.PopScene();
				}
			}
			#endregion Animation Events
		}
	}
}
