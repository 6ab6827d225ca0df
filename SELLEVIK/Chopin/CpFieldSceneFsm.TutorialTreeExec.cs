/*
 * Runs two tutorial states of the field screen, in which the player walks the field, touches an
 * enemy symbol, fights a scripted battle and clears the quest once a battle is won. In the second
 * state, Enter subscribes to the battle scene's finish event and to the player AI's hit trigger,
 * then fades in; the first fade end plays the start effect, whose animation end pushes a tutorial
 * mask, and closing that mask enables tap-to-move. A collision builds a local join-battle
 * response, and BattleStart hides the field and fades out; the end of that fade starts the battle.
 * OnBattleFinish restores the field and, on the first win, sets Exittype to Clear, plays the clear
 * jingle and music, and later shows the clear button, whose press runs Finish. fsm_.is_battle_,
 * fsm_.Exittype and win_count_ are the shared flags that steer Update and every callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin {

	///
	/// フィールド画面のステートマシン.
	///
	public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm {

		////////////////////
		// State: Tutorial tree
		////////////////////
		protected partial class TutorialTreeExec : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase,
		Graphic.ICpTransitionEventListener, Audio.ICpAudioListener {
			#region state methods

			// シンボル再配置
			private void ChangeSymbol (List<int> data, int time, bool flg) {
				// Shows or hides each listed symbol id: flg false turns off its shadow, overhead
				// UI and object, and flg true turns them back on, while time is passed to Idle
				// unchanged. Ids with no model, no CpSymbolData or no AI component are skipped,
				// and a null list does nothing.
				CpFieldEnemyManager field_enemy_manager = fsm_.FieldManager.FieldEnemyManager;
				CpSymbolModelContainer symbols = field_enemy_manager.SymbolModelContainer;

				if (data == null) {
					return;
				}

				for (int i = 0; i < data.Count; ++i) {
					GameObject symbol = symbols.GetModel(data[i]);
					if (symbol == null) {
						continue;
					}

					CpSymbolData symbol_data = symbol.GetComponent<CpSymbolData>();
					if (symbol_data == null) {
						continue;
					}
					CpFieldSymbolAI field_ai = symbol.GetComponent<CpSymbolData>().AiComponent;
					if (field_ai == null) {
						continue;
					}
					field_ai.Idle(time);
					field_ai.HideEffect(false);
					field_ai.ShadowObject.gameObject.SetActive(flg);
					fsm_.FieldManager.SetActiveSymbolUI(data[i], flg);
					field_ai.Gobj.SetActive(flg);
				}
			}
				
			// 敵と衝突したら
			private void OnHitTrigger(int id) {
				// Once the quest is cleared, collisions are ignored, so no further battle can
				// start.
				if (fsm_.Exittype == ExitType.Clear) {
					return;
				}
				fsm_.FieldManager.BattleEnemyID = id;

				// バトルシーン呼び出し
				CpPhotonServerRequest.CpJoinBattleSessionResponse request =
					new CpPhotonServerRequest.CpJoinBattleSessionResponse();
				// In this state the encounter is always the first entry of enemy_data_, whatever
				// win_count_ is.
				request.EncountId = enemy_data_[0];

				// The response is built locally, with the user as the only player and the only
				// visited actor and with Result set to true.
				request.PlayerList = new CpPhotonServerRequest.PlayerList[1] {
					new CpPhotonServerRequest.PlayerList(fsm_.GetGameMain().UserInfo.UserId, 0, -1)
				};
				request.VisitedActorList = new long[] { fsm_.GetGameMain().UserInfo.UserId };
				request.Result = true;
				// SpawnId carries the symbol id from the hit, the same value stored in
				// BattleEnemyID above.
				request.SpawnId = id;

				BattleStart(request);
			}

			// 戦闘開始
			private void BattleStart(CpPhotonServerRequest.CpJoinBattleSessionResponse data) {
				// velocityを初期化し移動のロジックが絶対に走らないようにする
				fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;

				// Input, the guideline and the third-person camera are switched off first, so
				// nothing moves the player during the fade-out.
				fsm_.FieldInputLayerScript.Disable();
				fsm_.FieldInputLayer.SetActive(false);
				fsm_.GuidelineUI.gameObject.SetActive(false);
				fsm_.ThirdpersonCamera.enabled = false;

				// 戦闘シーンのため取得
				battle_.BattleSessionResponse = data;

				// 三人称カメラのやつ保存しとかないと、FOVとかもろもろ戻ってくるたびに違う値になるので・・・
				SaveCameraParam();

				// BGM
				if (fsm_.BGM != null) {
					fsm_.BGM.Pause(1.0f);
				}

				fsm_.FieldManager.SetActiveOverHeadInfo(false);

				// バトルキャラデータ取得
				CpCharaSaveFormat character_field_info = main_fsm_.UserInfo.CharacterList[0];
				// Status is computed from the first saved character only, so CharacterList must
				// hold at least one entry.
				CpBattleCharaParameter battle_chara_parameter = CpStatusCalculator.Instance.CalculateBattleStatusParameter(ref character_field_info);

				// バトル情報
				CpFieldManager.FieldParticipant battle_info = new CpFieldManager.FieldParticipant();
				battle_info.playerid_ = fsm_.GetPhotonNetworkManager().photonview_.instantiationId;
				battle_info.enemyid_ = fsm_.FieldManager.BattleEnemyID;
				battle_info.parameter_ = battle_chara_parameter;

				// The field, symbol and place roots cached in Enter are hidden here, and
				// OnBattleFinish reactivates them.
				go_field.SetActive(false);
				go_object.SetActive(false);
				go_place.SetActive(false);
				fsm_.GetPhotonNetworkManager().my_chara_.SetActiveModel(false);
				fsm_.GetPhotonNetworkManager().my_chara_.AI.HideTargetPointEffect();

				// is_battle_ must be true before the fade-out starts, because
				// OnTransitionEffectEnd reads it to decide whether to launch the battle.
				fsm_.is_battle_ = true;

				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeOut, this);

				// GlowModels
				fsm_.ClearGlowModels();
				fsm_.EnableGlow(false);
			}

			// 戦闘終了時のコールバック
			/// <summary>
			/// 戦闘終了のコールバック.
			/// </summary>
			/// <param name="battle_result">0:Lose 1:Win 2:Escape.</param>
			private void OnBattleFinish(int battle_result) {
				fsm_.is_battle_ = false;

				fsm_.SetupGlowScene();
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetTutorial();

				// Worked case: a loss (0) or an escape (2) leaves win_count_ at 0 and only
				// restores the field, so the player can touch a symbol again; the first win (1)
				// raises it to 1 and takes the clear branch.
				if (battle_result == 1) {
					win_count_++;
				}

				// The clear branch restores the field first, then stops the field music in favour
				// of the clear BGM and sets Exittype to Clear, which blocks further hits and
				// guideline updates.
				if (win_count_ == 1) {
					OnBattleFinish();

					// クリアジングルを再生
					fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsClear);
					// OnAnimationEnd fires when the clear jingle animation ends and schedules the
					// clear button.
					fsm_.StageEffects.OnAnimationEnd += OnAnimationEnd;

					fsm_.StopCurrentBGM();
					fsm_.Exittype = ExitType.Clear;

					// クリアBGMのファイル名を指定
					string bgm_file_name = string.Format(
						"{0}.akb", CpSoundEnum.kQuestClearBgmId);
					clear_bgm_ = fsm_.GetAudioManager().Create(
						bgm_file_name, Audio.CpAudioCategory.CpBgm);
					if (clear_bgm_ != null && clear_bgm_.IsPlaying == false) {
						clear_bgm_.Play();
					}
				} else {
					OnBattleFinish();
				}
			}

			// クリアジングルのアニメーションが終わったら
			private void OnAnimationEnd() {
				// Removing the handler first keeps later stage animations from scheduling the
				// button again.
				fsm_.StageEffects.OnAnimationEnd -= OnAnimationEnd;

				// ShowClearButton runs after wait_show_clear_button seconds, which is 1.0 as
				// initialised.
				fsm_.InvokeCall(ShowClearButton, wait_show_clear_button);
			}

			private void OnBattleFinish() {
				// Undoes BattleStart: the header option callback, input, guideline, music, field
				// roots, overhead info, player model and camera come back, and then a fade-in
				// starts.
				fsm_.GetHeader().SetOptionBtnCallback(fsm_.OnClickOptionButton);

				fsm_.FieldInputLayer.SetActive(true);
				fsm_.FieldInputLayerScript.Reset();
				fsm_.FieldInputLayerScript.Enable();
				fsm_.GuidelineUI.gameObject.SetActive(true);
				// A BGM that is still playing is stopped and started again, so the field music
				// always restarts with the 1.0 argument.
				if (fsm_.BGM != null) {
					if (fsm_.BGM.IsPlaying == false) {
						fsm_.BGM.Play(1.0f);
					}
					else {
						fsm_.BGM.Stop();
						fsm_.BGM.Play(1.0f);
					}
				}
				// The roots are null-checked here because GameObject.Find in Enter may have found
				// nothing.
				if (go_field != null) {
					go_field.SetActive(true);
				}
				if (go_object != null) {
					go_object.SetActive(true);
				}
				if (go_place != null) {
					go_place.SetActive(true);
				}
				fsm_.FieldManager.SetActiveOverHeadInfo(true);
				fsm_.GetPhotonNetworkManager().my_chara_.SetActiveModel(true);
				fsm_.ThirdpersonCamera.enabled = true;
				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeIn, this);
				// is_battle_ stays false so that the end of this fade-in does not start another
				// battle; BattleEnemyID goes back to -1, as it was set in Enter.
				fsm_.is_battle_ = false;
				fsm_.FieldManager.BattleEnemyID = -1;
				fsm_.SetFixedDeltaTime();
				for (int i = 0; i < fsm_.UseModelList.Count(); ++i) {
					fsm_.UseModelList[i] = -1;
				}
				fsm_.Reset();
				// Restores the camera transform that SaveCameraParam stored in BattleStart, so it
				// only gives sensible values after that save.
				ReturnCameraParam();
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
			}
			#endregion
			#region callback interface methods

			#region ICpTransitionEventListener

			/// <summary>
			/// Called at the end of every fade, and the branches tell which fade ended. is_fadein_
			/// is true only for the first fade after Enter, so camera setup, the start effect and
			/// the start jingle run once.
			/// </summary>
			public void OnTransitionEffectEnd () {
				if (is_fadein_) {
					is_fadein_ = false;
					ChangeCameraParam();
					fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsStart);
					start_se_.Play();
				}

				// is_battle_ being true means the fade-out from BattleStart has ended, so the
				// battle now starts with the hit symbol's id.
				if (fsm_.is_battle_) {
					battle_.StartBattle(fsm_.FieldManager.BattleEnemyID, CpLuaTransitionEffect.TransitionMode.Normal);
				}
				
				fsm_.SetupGlowSceneTutorial();
			}

			#endregion
			#region Audio.ICpAudioListener listener callback
			/// <summary>
			/// Ticks the field components each frame; Update calls this before any exit check, so
			/// they keep running after Clear.
			/// </summary>
			private void ExecComponent() {
				fsm_.StageEffects.Exec();
				fsm_.ThirdpersonCamera.Exec();
				fsm_.FieldGimmickManager.Exec();
				fsm_.FieldManager.Exec();
				fsm_.EmotionController.Exec();
				fsm_.FieldInputLayerScript.Exec();
			}
			#endregion

			#region UPDATE METHOD
			public override void Update () {
				ExecComponent();

				// After Clear, only the components tick: there is no model creation, no character
				// reactivation, no guideline and no Lua update.
				if (fsm_.Exittype == ExitType.Clear) {
					return;

				}
				// Queued character models are created only outside battle.
				if (fsm_.FieldCharaModelCreater.CreateEvent && fsm_.is_battle_ == false) {
					fsm_.FieldCharaModelCreater.Create();
				}

				if (fsm_.is_battle_ == false) {
					// モデルのActive切り替え
					for (int i = 0; i < character_enable_list_.Count; ++i) {
						EnableChangeCharacter(character_enable_list_[i], true);
					}
					character_enable_list_.Clear();
					fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
				}


				if (fsm_.Exittype == ExitType.None) {
					// ガイドライン更新処理
					UpdateGuideline();
				}
				fsm_.UpdateLua();
			}

			/// <summary>
			/// ガイドラインの更新.
			/// </summary>
			private void UpdateGuideline() {
				// Chooses a symbol to point at: symbol models are looked up by index, from 0 to
				// EnemySymbolDataList.Count-1, and compared by their distance from the main
				// camera, starting from a 10000 unit cap.
				CpFieldEnemyManager field_enemy_manager = fsm_.FieldManager.FieldEnemyManager;
				CpSymbolModelContainer symbols = field_enemy_manager.SymbolModelContainer;
				// カメラに一番近い敵シンボルを探して、矢印を向ける
				float min = 10000;
				Vector3 target_position = Vector3.zero;
				GameObject nearest_symbol = null;
				GameObject nearest_target_symbol = null;

				for (int keyIndex = 0; keyIndex < fsm_.VictoryConditionsEnemyData.Count; ++keyIndex) {
					if (fsm_.VictoryConditionsEnemyData.ElementAt(keyIndex).Value > 0) {
						break;
					}
				}

				for (int i = 0; i < field_enemy_manager.EnemySymbolDataList.Count; i++) {
					bool is_key = true;

					GameObject symbol = symbols.GetModel(i);
					if (symbol == null) {
						continue;
					}
					if (is_key) {
						float distance = Vector3.Distance(Camera.main.transform.position, symbol.transform.position);
						// Only an active symbol with alpha below 1.0 lowers min; any other symbol
						// closer than the current min updates just the fallback. Example: A,
						// inactive at 50, sets the fallback and min stays 10000; B, active with
						// alpha 0.5 at 80, becomes the target and min drops to 80; C at 90 is then
						// ignored.
						if (min > distance) {
							CpFieldSymbolAI field_ai = symbol.GetComponent<CpSymbolData>().AiComponent;

							// 描画しているシンボルは避けておく
							if (symbol.activeSelf && field_ai.AlphaValueSetUpper.AlphaValue < 1.0f) {
								nearest_target_symbol = symbol;
								min = distance;
							}
							// Any symbol closer than min sets the fallback target.
							nearest_symbol = symbol;
							target_position = symbol.transform.position;
						}
					}
				}
				// When no symbol is in range, both arrows are hidden.
				if (nearest_symbol == null && nearest_target_symbol == null) {
					fsm_.GuidelineUI.SetEnableArrow(false);
					fsm_.GuidelineUI.SetEnableHeadUpArrow(false);
					return;
				}

				// A preferred target wins over the fallback position.
				if (nearest_target_symbol != null) {
					target_position = nearest_target_symbol.transform.position;
				}

				// A symbol without CpSymbolData leaves the arrows as they were.
				CpSymbolData target_data = (nearest_target_symbol != null) ? nearest_target_symbol.GetComponent<CpSymbolData>() : nearest_symbol.GetComponent<CpSymbolData>();
				if (target_data == null) {
					return;
				}

				// When the target is drawn, the arrow is attached to its overhead icon through the
				// UI camera instead of the centre arrow being rotated.
				if (target_data.IsDrawing) {
					fsm_.GuidelineUI.SetEnableArrow(false);

					// 描画状態
					// 頭上のアイコンにくっつけたガイドラインを表示
					fsm_.GuidelineUI.SetEnableHeadUpArrow(true);
					fsm_.GuidelineUI.SetUp(target_data.gameObject, fsm_.UICamera);
				}
				else {
					// 非描画状態
					// 非描画->カメラ中央にガイドラインを表示＝＞矢印
					fsm_.GuidelineUI.SetEnableArrow(true);
					fsm_.GuidelineUI.SetEnableHeadUpArrow(false);

					// Projects the camera target, and a point 1.2 units from it toward the symbol,
					// onto the screen, then turns the arrow to the angle of that screen segment
					// around the camera target's forward axis.
					Vector3 vector = (target_position - fsm_.CameraTarget.transform.position).normalized;
					Vector3 a = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position);
					Vector3 b = Camera.main.WorldToScreenPoint(fsm_.CameraTarget.transform.position + vector * 1.2f);
					float Angle = GetAng(a, b);
					fsm_.GuidelineUI.GuidelineRectTransform.rotation = Quaternion.AngleAxis(Angle, fsm_.CameraTarget.transform.forward);
				}
			}
			/// <summary>
			/// 二点の座標から角度を求める.
			/// </summary>
			private float GetAng(Vector3 pos1, Vector3 pos2) {
				
				// Gives the angle in degrees of the segment from pos1 to pos2 in screen x and y;
				// Atan2 keeps it within -180 to 180, and z is ignored. Example: (0,0) to (10,10)
				// gives 45, and (0,0) to (-10,0) gives 180.
				float dx = pos2.x - pos1.x;
				float dy = pos2.y - pos1.y;
				float rad = Mathf.Atan2(dy, dx);
				return rad * Mathf.Rad2Deg;
			}
			#endregion

			#region CALLBACK METHOD
			// プレイヤーキャラ脱着. 0入 1出
			private void EnableChangeCharacter(int[] pllist) {
				// Turns off the model of each listed actor number.
				for (int i = 0; i < pllist.Length; ++i) {
					EnableChangeCharacter(pllist[i], false);
				}
			}
			private void EnableChangeCharacter(int plid, bool flg) {
				// Every PhotonView owned by that actor is switched, so an actor with several views
				// has all of their character models changed.
				foreach (System.Collections.Generic.KeyValuePair<int, PhotonView> item in PhotonNetwork.networkingPeer.photonViewList) {
					if (item.Value.OwnerActorNr == plid) {
						item.Value.GetComponent<CpCharacterController>().SetActiveModel(flg);

						// 出現時の描画関連不具合を回避
						item.Value.GetComponent<CpFieldAIBase>().Idle(-1);
					}
				}
			}

			public void OnAudioPlay (Audio.CpAudioController controller) {
			}

			public void OnAudioStop (Audio.CpAudioController controller) {
				// マップbgmをストップした瞬間再びfsm_.BGMをプレイ状態にする機能
				string bgm_file_name = string.Format("{0}.akb", fsm_.field_bgm_name_);
				fsm_.BGM = fsm_.GetAudioManager().Create(
					bgm_file_name, Audio.CpAudioCategory.CpBgm);
				if (fsm_.BGM != null && !fsm_.BGM.IsPlaying && !fsm_.is_battle_) {
					fsm_.BGM.Play();
				}
			}
			/// <summary>
			/// RPCコマンドでタスク分解使用。
			/// </summary>
			private void OnTap(Vector3 target) {
				// The tap position goes to all clients as a move command; OnPopup installs this
				// handler, so taps move the player only after the first tutorial popup closes.
				object[] param = { target };
				fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, param, fsm_.IsTutorial);
			
			}

			/// <summary>
			/// カメラパラメータを保存する。
			/// </summary>
			private void SaveCameraParam() {
				// Both the world and the local position are kept; ReturnCameraParam writes them
				// back in the same order, so the local value, set last, decides the final
				// position.
				backup_cam_position = Camera.main.transform.position;
				backup_cam_lposition = Camera.main.transform.localPosition;
				backup_cam_rotation = Camera.main.transform.rotation;
			}

			/// <summary>
			/// カメラパラメータを戻す。
			/// </summary>
			private void ReturnCameraParam() {
				Camera.main.transform.position = backup_cam_position;
				Camera.main.transform.localPosition = backup_cam_lposition;
				Camera.main.transform.rotation = backup_cam_rotation;
			}

			/// <summary>
			/// バトル終了時
			/// </summary>
			private void Finish() {
				// exp算出
				List<CpRewardData> reward = main_fsm_.BattleSceneInfo.RewardData(-1);

				// Rewards from RewardData(-1) are added to the user's gil and gem, and all other
				// categories are ignored.
				for (int i = 0; i < reward.Count; ++i) {
					// 報酬を算出して、中継
					EnumDefine.ASSET_CATEGORY UserAssetCategory = reward[i].AssetCategory;

					switch (UserAssetCategory) {
					case EnumDefine.ASSET_CATEGORY.GIL:
						main_fsm_.UserInfo.UserGil.Value += reward[i].AssetNum;
						break;
					case EnumDefine.ASSET_CATEGORY.GEM:
						main_fsm_.UserInfo.UserGem.Value += reward[i].AssetNum;
						break;
					default:
						break;
					}
				}

				// ステート終了遷移
				fsm_.StageEffects.Skip();
				// Before leaving, the battle finish and hit trigger handlers added in Enter are
				// removed, so a later battle or collision no longer calls into this state.
				fsm_.TutorialProgressFsm.Request(TutorialProgress.JobQuestClear);
				battle_.OnBattleFinish -= OnBattleFinish;
				fsm_.FieldInputLayer.SetActive(false);
				fsm_.ThirdpersonCamera.enabled = false;
				fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger -= OnHitTrigger;
				// END is sent last, after input and the camera are off.
				Fsm.SendEvent(eStateEvent.END);
			}
			#endregion
			#endregion
		}
		// END STATE DEFINITION.

		////////////////////
		// State: Tutorial two exec
		////////////////////
		protected partial class TutorialTwoExecState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase,
		Graphic.ICpTransitionEventListener, Audio.ICpAudioListener {
			#region state methods
			/// <summary>
			/// Set in Enter from Owner; the other methods use it, so they rely on Enter having run
			/// first.
			/// </summary>
			private CpFieldSceneFsm fsm_;
			private CpGameMain main_fsm_;
			/// <summary>
			/// Field roots are found by path in Enter only while still null, so later entries reuse
			/// them.
			/// </summary>
			private GameObject go_field;
			private GameObject go_object;
			private GameObject go_place;
			/// <summary>
			/// Counts won battles and is not reset by Enter; it picks the encounter and triggers
			/// the clear when it reaches 1.
			/// </summary>
			private int win_count_;
			private CpBattleSceneFsm battle_;
			/// <summary>
			/// Actor numbers whose models Update turns back on outside battle; 15 is only the
			/// initial capacity.
			/// </summary>
			private List<int> character_enable_list_ = new List<int>(15);
			protected CpTutorialProgressFsm progress_fsm_;
			/// <summary>
			/// True until the first fade ends; OnTransitionEffectEnd uses it for one-time setup.
			/// </summary>
			private bool is_fadein_;
			/// <summary>
			/// Its first entry is the symbol group spawned in Enter and hidden on clear.
			/// </summary>
			private List<int> symbol_data_ = new List<int>() {30};
			/// <summary>
			/// EncountId for the first battle (index 0) and for any battle after a win (index 1).
			/// </summary>
			private List<int> enemy_data_ = new List<int>() {956, 957};
			// クリア受注して蓄音機から出現させるまでの時間（蓄音機２の時に追加）
			private float wait_show_clear_button = 1.0f;
			// クリアジングル再生時間（計測した時点での数値、蓄音機２の時に追加）
			private const float clear_wait_ = 60.0f;
			// クリアジングルから呪文が出現するまでの時間（計測した時点での数値、蓄音機２の時に追加）
			private const float clear_effect_wait_ = 3.0f;
			// クリアジングルのオーディオコントローラ
			private Audio.CpAudioController clear_bgm_ = null;
			// 生成時の再生SE
			private Audio.CpAudioController start_se_ = null;
			// チュートリアルマスク
			private bool is_tutorial_mask_;
			// TP情報
			private CpUserTp tp_info_;

			// 	「待て」したときのカメラリセット処理時、パラメータ補完用
			private Vector3 backup_cam_position = Vector3.zero;
			/// <summary>
			/// Camera transform saved at battle start and restored at battle end.
			/// </summary>
			private Vector3 backup_cam_lposition = Vector3.zero;
			private Quaternion backup_cam_rotation = Quaternion.identity;

			public override void Enter() {
				fsm_ = Owner as CpFieldSceneFsm;
				main_fsm_ = fsm_.GetGameMain();

				fsm_.FieldManager.SpawnSymbol(main_fsm_.BattleSceneInfo.WorldDungeonData, symbol_data_[0]);

				battle_ = FindObjectOfType<CpBattleSceneFsm>();
				tp_info_ = FindObjectOfType<CpUserTp>();
				CpCharacterModelContainer.Instance.ExpandCombatants();

				// These subscriptions are removed in Finish; entering again without Finish would
				// add them twice.
				battle_.OnBattleFinish += OnBattleFinish;
				fsm_.is_battle_ = false;
				is_tutorial_mask_ = false;
				fsm_.GetPhotonNetworkManager().my_chara_.AI.OnHitTrigger += OnHitTrigger;
				// The end of this fade-in reaches OnTransitionEffectEnd while is_fadein_ is true,
				// which is set further down.
				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeIn, this);
				fsm_.GetCommonTips().Hide();
				fsm_.GuidelineUI.SetIsTutorial(true);
				fsm_.FieldManager.BattleEnemyID = -1;
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive(false);
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetTutorial();
				if (go_place == null) {
					go_place = GameObject.Find("Field/Objects/mychara/PlaceData");
				}
				if (go_field == null) {
					go_field = GameObject.Find("Field/Field");
				}
				if (go_object == null) {
					go_object = GameObject.Find("Field/Objects/Symbol/Data");
				}

				fsm_.TempAcquisition = new CpTempAcquisition();

				// The first stage animation end, that of the start effect, runs
				// OnStartAnimationEnd.
				fsm_.StageEffects.OnAnimationEnd += OnStartAnimationEnd;
				progress_fsm_ = fsm_.TutorialProgressFsm;
				if (progress_fsm_ != null) {
					progress_fsm_.Request(TutorialProgress.FieldPartSecond1);
				}

				fsm_.GetPhotonNetworkManager().my_chara_.CapsuleCollider.enabled = true;
				fsm_.GetPhotonNetworkManager().my_chara_.BoxCollider.enabled = true;
				fsm_.ThirdpersonCamera.Initialize();

				start_se_ = fsm_.GetAudioManager().Create(
					string.Format("{0}.akb", CpSoundEnum.kSeFieldStartJing),
					1073741824u);
				// Makes this state receive the start jingle's stop event.
				start_se_.SetListener(this);

				fsm_.LeavingLimitCount = 3.0f;
				fsm_.ClearButton.ShowCountDownText(false);
				fsm_.ClearButton.SetButtonText("クエストクリア");
				// The clear button is prepared but left inactive; ShowClearButton reveals it after
				// the clear jingle.
				fsm_.ClearButton.IsActive = false;
				fsm_.ClearButton.SetOnClickEvent = OnClickQuestClearButton;

				fsm_.FieldInputLayerScript.Enable();
				fsm_.GuidelineUI.gameObject.SetActive(true);

				UserEnhanceTable.UserEnhanceData data = UserEnhanceTablePeer.GetTotalData(1, EnumDefine.USER_ENHANCE_ASSET_CATEGORY.TP);

				// When a CpUserTp exists, TP is set to the enhance table total for both arguments.
				if (tp_info_ != null) {
					tp_info_.UpdateTp(data.AssetNum, data.AssetNum);
				}
				is_fadein_ = true;
				// Exittype None enables guideline updates and hit handling.
				fsm_.Exittype = ExitType.None;
			}

			// ステート抜けるとき
			public override void Exit () {
				base.Exit();

				// GlowModels
				fsm_.ClearGlowModels();

				fsm_.GetHeader().SetHeaderType(CpHeader.HeaderType.Normal);
				fsm_.GetHeader().Close();
			}

			// フィールド3Dの描画だけしても出ないので「UI」以外をカメラの描画対象に戻します
			// カメラのFOVを再調整します
			private void ChangeCameraParam() {
				Camera.main.clearFlags = CameraClearFlags.SolidColor;

				if (fsm_.IsTutorial == false) {
					int ui_layer_number = LayerMask.NameToLayer("UI");
					// Outside tutorial mode the UI layer bit is cleared from the mask; for
					// example, with UI at layer 5 the mask loses bit 32.
					Camera.main.cullingMask &= ~(1 << ui_layer_number);
				}
				// 3Dカメラ係りのスクリプトの初期化
				Camera camera3d = Camera.main;
				// The current FOV is stored before the zoom limits are applied.
				fsm_.BackupCameraFov = camera3d.fieldOfView;
				fsm_.FieldInputLayerScript.ThirdpersonCameraScript = fsm_.ThirdpersonCamera;
				if (fsm_.ThirdpersonCamera != null) {
					fsm_.ThirdpersonCamera.SetZoomLimit(fsm_.CameraZoomLimitMin, fsm_.CameraZoomLimitMax, fsm_.CameraZoomStart);
				}
			}

			// 蓄音機が出てきてから蓄音機の再生アニメーションが終わるまで
			private void OnStartAnimationEnd() {
				// Acts only while Exittype is None. It removes itself and then clears all
				// handlers, so the clear path later subscribes OnAnimationEnd on an empty event.
				if (fsm_.Exittype == ExitType.None) {
					fsm_.StageEffects.OnAnimationEnd -= OnStartAnimationEnd;

					fsm_.CameraTarget.transform.parent = Camera.main.transform;

					// OnPopup runs when this mask closes.
					fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(102, true, OnPopup, true));
					is_tutorial_mask_ = true;

					fsm_.StageEffects.OnAnimationEnd = null;
				}
			}

			// クリアボタン出現（フィールド側から呼出）
			private void ShowClearButton() {
				fsm_.PlaySE(CpSoundEnum.kSeFieldButtonSlide);
				fsm_.ClearButton.GuidLineIcon(true);
				fsm_.ClearButton.IsActive = true;
				fsm_.ClearButton.Show(true);
				// Pushes a second tutorial mask over the revealed button, which
				// OnClickQuestClearButton pops.
				fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(17, true));
			}

			// クリアボタン押下時
			private void OnClickQuestClearButton() {
				// Pops the mask pushed in ShowClearButton before the state finishes.
				fsm_.PopScene();
				fsm_.ClearButton.Show(false);
				fsm_.FieldInputLayer.SetActive(false);

				Finish();
			}

			// ポップアップ閉じたとき
			private void OnPopup() {
				// Closes the first mask, resets input and enables tap-to-move, then advances
				// tutorial progress.
				HideTutorialMask();

				fsm_.FieldInputLayerScript.Reset();
				fsm_.ThirdpersonCamera.OnTap = OnTap;

				if (progress_fsm_ != null) {
					progress_fsm_.Request(TutorialProgress.FieldPartSecond2);
				}
			}

			// TutorialMask を非表示にする.
			private void HideTutorialMask() {
				// The flag makes repeated calls close at most one mask, and the pop happens only
				// when the top scene is a CpTutorialMaskFsm.
				if (is_tutorial_mask_ == false) {
					return;
				}

				is_tutorial_mask_ = false;

				// ポップアップスタック状態確認はメインステートがやる仕様
				// とりあえずポップアップがあるならいっこだけ閉じます。
				Core.ICpScene scene = main_fsm_.TopScene;
				if (scene as CpTutorialMaskFsm != null) {
					fsm_.PopScene();
				}
			}
				
			// シンボル再配置
			private void ChangeSymbol(List<int> data, int time, bool flg) {
				// Performs the same symbol update as the tutorial tree state.
				CpFieldEnemyManager field_enemy_manager = fsm_.FieldManager.FieldEnemyManager;
				CpSymbolModelContainer symbols = field_enemy_manager.SymbolModelContainer;

				if (data == null) {
					return;
				}

				for (int i = 0; i < data.Count; ++i) {
					GameObject symbol = symbols.GetModel(data[i]);
					if (symbol == null) {
						continue;
					}

					CpSymbolData symbol_data = symbol.GetComponent<CpSymbolData>();
					if (symbol_data == null) {
						continue;
					}
					CpFieldSymbolAI field_ai = symbol.GetComponent<CpSymbolData>().AiComponent;
					if (field_ai == null) {
						continue;
					}
					field_ai.Idle(time);
					field_ai.HideEffect(false);
					field_ai.ShadowObject.gameObject.SetActive(flg);
					fsm_.FieldManager.SetActiveSymbolUI(data[i], flg);
					field_ai.Gobj.SetActive(flg);
				}
			}

			// 敵と衝突したら
			private void OnHitTrigger(int id) {
				if (fsm_.Exittype == ExitType.Clear) {
					return;
				}
				fsm_.FieldManager.BattleEnemyID = id;

				// バトルシーン呼び出し
				CpPhotonServerRequest.CpJoinBattleSessionResponse request =
					new CpPhotonServerRequest.CpJoinBattleSessionResponse();
				// Worked case: win_count_ 0 gives enemy_data_[0], which is 956, and 1 or more
				// gives enemy_data_[1], which is 957.
				request.EncountId = win_count_ == 0 ? enemy_data_[0] : enemy_data_[1];

				if (progress_fsm_ != null) {
					progress_fsm_.Request(TutorialProgress.BattlePartSecond);
				}

				request.PlayerList = new CpPhotonServerRequest.PlayerList[1] {
					new CpPhotonServerRequest.PlayerList(fsm_.GetGameMain().UserInfo.UserId, 0, -1)
				};
				request.VisitedActorList = new long[] { fsm_.GetGameMain().UserInfo.UserId };
				request.Result = true;
				request.SpawnId = id;

				BattleStart(request);
			}

			// 戦闘開始
			private void BattleStart(CpPhotonServerRequest.CpJoinBattleSessionResponse data) {
				// velocityを初期化し移動のロジックが絶対に走らないようにする
				fsm_.ThirdpersonCamera.rb_.velocity = Vector3.zero;

				// Follows the same sequence as the tutorial tree state's BattleStart, including
				// setting is_battle_ before the fade-out.
				fsm_.FieldInputLayerScript.Disable();
				fsm_.FieldInputLayer.SetActive(false);
				fsm_.GuidelineUI.gameObject.SetActive(false);
				fsm_.ThirdpersonCamera.enabled = false;

				// 戦闘シーンのため取得
				battle_.BattleSessionResponse = data;

				// 三人称カメラのやつ保存しとかないと、FOVとかもろもろ戻ってくるたびに違う値になるので・・・
				SaveCameraParam();

				// BGM
				if (fsm_.BGM != null) {
					fsm_.BGM.Pause(1.0f);
				}

				fsm_.FieldManager.SetActiveOverHeadInfo(false);

				// バトルキャラデータ取得
				CpCharaSaveFormat character_field_info = main_fsm_.UserInfo.CharacterList[0];
				CpBattleCharaParameter battle_chara_parameter = CpStatusCalculator.Instance.CalculateBattleStatusParameter(ref character_field_info);

				// バトル情報
				CpFieldManager.FieldParticipant battle_info = new CpFieldManager.FieldParticipant();
				battle_info.playerid_ = fsm_.GetPhotonNetworkManager().photonview_.instantiationId;
				battle_info.enemyid_ = fsm_.FieldManager.BattleEnemyID;
				battle_info.parameter_ = battle_chara_parameter;

				go_field.SetActive(false);
				go_object.SetActive(false);
				go_place.SetActive(false);
				fsm_.GetPhotonNetworkManager().my_chara_.SetActiveModel(false);
				fsm_.GetPhotonNetworkManager().my_chara_.AI.HideTargetPointEffect();

				fsm_.is_battle_ = true;

				fsm_.GetTransitionEffect().StartEffect(Graphic.CpTransitionType.FadeOut, this);

				// GlowModels
				fsm_.ClearGlowModels();
				fsm_.EnableGlow(false);
			}

			// 戦闘終了時のコールバック
			/// <summary>
			/// 戦闘終了のコールバック.
			/// </summary>
			/// <param name="battle_result">0:Lose 1:Win 2:Escape.</param>
			private void OnBattleFinish(int battle_result) {
				fsm_.is_battle_ = false;

				fsm_.SetupGlowScene();
				fsm_.GetHeader().HeaderField.FieldInfoItem.SetTutorial();

				if (battle_result == 1) {
					win_count_++;
				}

				if (win_count_ == 1) {
					OnBattleFinish();

					// シンボル再配置
					List<int> use_symbol_list = fsm_.FieldManager.FieldEnemyManager.SymbolModelContainer.ChangeEnableSymbolModel(symbol_data_[0]);
					// The symbols returned by ChangeEnableSymbolModel for the spawned group are
					// hidden with Idle(-1), so nothing is left to touch after the clear.
					ChangeSymbol(use_symbol_list, -1, false);

					// クリアジングルを再生
					fsm_.StageEffects.SetAction(CpStageEffects.StageEffectsType.StageEffectsClear);
					fsm_.StageEffects.OnAnimationEnd += OnAnimationEnd;

					fsm_.StopCurrentBGM();
					fsm_.Exittype = ExitType.Clear;

					// クリアBGMのファイル名を指定
					string bgm_file_name = string.Format(
						"{0}.akb", CpSoundEnum.kQuestClearBgmId);
					clear_bgm_ = fsm_.GetAudioManager().Create(
						bgm_file_name, Audio.CpAudioCategory.CpBgm);
					if (clear_bgm_ != null && clear_bgm_.IsPlaying == false) {
						clear_bgm_.Play();
					}
				} else {
					OnBattleFinish();
				}
			}

			// クリアジングルのアニメーションが終わったら
			private void OnAnimationEnd() {
				fsm_.StageEffects.OnAnimationEnd -= OnAnimationEnd;

				fsm_.InvokeCall(ShowClearButton, wait_show_clear_button);
			}
			#endregion
		}
		// END STATE DEFINITION.
	}
}
