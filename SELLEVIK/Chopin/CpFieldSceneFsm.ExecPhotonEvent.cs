/*
 * Dispatches Photon events received by the field scene's exec state, keyed on event_code_, to
 * update enemy symbols, remote avatars, battle-session membership, quest progress, gimmicks, chat,
 * TP and stamina. Enemy-symbol events find the symbol whose spawn id matches and drive its
 * CpFieldSymbolAI by session state. Join events set fsm_.is_battle_, and finish and leave events
 * read it to choose symbol visibility and queue entries on character_enable_list_. World positions
 * arrive as 2D points whose y becomes the world z. Server errors route through OnVenusError either
 * to a web-API error handler or to a popup whose close disconnects the client, resets the finder
 * id and retries, and tap, long-tap and emotion callbacks send RPCs or open user details.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		protected partial class ExecState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener, ICpChatEmotionListener, ICpAudioListener
		{
			/// --------------------------------------------------
			/// <summary>
			/// PhotonEventの受け取り
			/// </summary>
			/// <param name="event_data">PhotonEvent</param>
			private void UpdatePhotonEvent(CpFieldPunEvents.EventCode event_data)
			{
				// 敵情報更新
				CpFieldEnemyManager enemy_manager = this.fsm_.FieldManager.FieldEnemyManager;
				CpSymbolModelContainer se_container = enemy_manager.SymbolModelContainer;
				// Both UpdateSymbol and InitEnemySymbol arrive as a CpUpdateSymbolResponse;
				// InitEnemySymbol also reveals the symbol first and, in the Chase state, passes -1
				// instead of the resolved chase target actor number.
				if (event_data.event_code_ == CpPhotonServerRequest.EventCode.UpdateSymbol ||
					event_data.event_code_ == CpPhotonServerRequest.EventCode.InitEnemySymbol) {
					
					CpPhotonServerRequest.CpUpdateSymbolResponse session_data = event_data.content_ as CpPhotonServerRequest.CpUpdateSymbolResponse;
                    CpSymbolModelContainer.ModelData m = null;
                    
					// Symbols are matched by spawn_id_, and the same index i is passed to
					// SetActiveSymbolUI and the job-icon methods as that symbol's slot.
					for (int i = 0; i < this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList.Count; i++) {
						if (this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[i].spawn_id_ == session_data.SpawnId) {
							m = se_container.GetModelData(this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[i].id_);
							CpFieldSymbolAI se_ai = m.ai_;
							// A matched symbol without an AI ends handling of the whole event, not
							// just this entry, so later symbols in the list are not visited.
							if(se_ai == null) return;
							
							for (int j = 0; j < session_data.VisitedActorList.Length; j++) {
								// If the local user appears in VisitedActorList and the session is
								// in Battle or Full, the state is raised to Full, so the symbol
								// goes through the PartyMax path below; a Battle session the local
								// user already took part in is therefore shown as full.
								if (main_fsm_.UserInfo.UserId == session_data.VisitedActorList[j] &&
									(session_data.State == CpPhotonServerRequest.CpBattleSessionState.Battle ||
                                    session_data.State == CpPhotonServerRequest.CpBattleSessionState.Full)) {
									session_data.State = CpPhotonServerRequest.CpBattleSessionState.Full;
								}
							}

							se_ai.SessionState = (CpPhotonServerRequest.CpBattleSessionState)session_data.State;
							se_ai.PlayerList = session_data.PlayerList;

							// On InitEnemySymbol the symbol UI, shadow and model are switched on
							// before the state switch, so a Reset state below still hides them
							// again.
							if (event_data.event_code_ == CpPhotonServerRequest.EventCode.InitEnemySymbol) {
                                fsm_.FieldManager.SetActiveSymbolUI(i ,true);
								se_ai.HideEffect(true);
                                se_ai.ShadowObject.gameObject.SetActive(true);
								se_ai.Gobj.SetActive(true);
							}

							switch (session_data.State) {
							case CpPhotonServerRequest.CpBattleSessionState.Battle:
                                
								// The model is re-shown only while the local player is outside
								// battle; the second argument to SetBattleIdle is !is_battle_,
								// following the same rule.
								if (!this.fsm_.is_battle_ && !se_ai.Gobj.activeSelf) {
                                        se_ai.ShadowObject.gameObject.SetActive(true);
										se_ai.Gobj.SetActive(true);
								}

								se_ai.SetBattleIdle(true, this.fsm_.is_battle_ ? false : true);
								// Players in the session get character switching disabled, and
								// their job icons are shown on this symbol's slot.
								EnableChangeCharacter(session_data.PlayerList, false);
								this.fsm_.FieldManager.ChangeJobiconBattleParty(i, session_data.PlayerList);
								break;
							case CpPhotonServerRequest.CpBattleSessionState.Full:
								if (!this.fsm_.is_battle_ && !se_ai.Gobj.activeSelf) {
									se_ai.ShadowObject.gameObject.SetActive(true);
									se_ai.Gobj.SetActive(true);
								}

									se_ai.PartyMax(true, this.fsm_.is_battle_ ? false : true);
								EnableChangeCharacter(session_data.PlayerList, false);
								this.fsm_.FieldManager.ChangeJobiconBattleParty(i, session_data.PlayerList);
								break;
							// Reset hides the symbol's model, shadow and UI, re-enables character
							// switching for the listed players, then refreshes and hides the job
							// icons for this slot.
							case CpPhotonServerRequest.CpBattleSessionState.Reset:
								se_ai.Idle(-1.0f);
								se_ai.HideEffect(true);
                                se_ai.ShadowObject.gameObject.SetActive(false);
                                fsm_.FieldManager.SetActiveSymbolUI(i ,false);
                                
								se_ai.Gobj.SetActive(false);
								EnableChangeCharacter(session_data.PlayerList, true);
								this.fsm_.FieldManager.ChangeJobiconBattleParty(i, session_data.PlayerList);
								this.fsm_.FieldManager.HideJobiconBattleParty(i);
								break;
							case CpPhotonServerRequest.CpBattleSessionState.Respawn:
                                fsm_.FieldManager.SetActiveSymbolUI(i ,true);
                                se_ai.ShadowObject.gameObject.SetActive(true);
								se_ai.Gobj.SetActive(true);
                                se_ai.RespawnTo(3.0f);
								break;
							case CpPhotonServerRequest.CpBattleSessionState.Idling:
								// Idling walks the symbol towards the server's goal, turned into a
								// world point by TargetPoint, using the symbol's own move type.
								se_ai.Move(m.model_.transform, se_ai.TargetPoint(session_data.GoalPosition), true, se_ai.Movetype);
								break;
							case CpPhotonServerRequest.CpBattleSessionState.Chase:
								// is_forced is true when the owner of the local photon view is the
								// chase target.
								bool is_forced = (this.fsm_.GetPhotonNetworkManager().photonview_.owner.ID == session_data.ChaseTargetID)?true:false;
								int chase_target_actor_nr = -1;
								Transform chase_target_obj = null;
								// The local-player check inside the loop does not depend on pair,
								// so if any view exists it succeeds on the first pass and uses the
								// local view; otherwise the last view owned by ChaseTargetID is
								// kept, as the loop does not stop on a match.
								foreach(KeyValuePair<int, PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList){
									
									// When the local player is the target, the local player's own
									// view is used as the chase target.
									if(fsm_.GetPhotonNetworkManager().photonview_.OwnerActorNr == session_data.ChaseTargetID) {
										chase_target_actor_nr = (int)session_data.ChaseTargetID;
										chase_target_obj = fsm_.GetPhotonNetworkManager().photonview_.transform;
										break;
									}
									
									if(pair.Value.OwnerActorNr == session_data.ChaseTargetID) {
										chase_target_actor_nr = pair.Value.OwnerActorNr;
										chase_target_obj = pair.Value.transform;
									}
								}
								
								// When no view belongs to the chase target, the symbol keeps its
								// current behaviour.
								if (chase_target_obj == null) break;
								// An initial sync passes -1 as the target actor number, a live
								// update passes the resolved one; ChaseElapsedTime is forwarded
								// unchanged, and the chain flag is true only for symbols whose
								// ChainType is ChainTypeEnum.Chase.
								if(event_data.event_code_ == CpPhotonServerRequest.EventCode.InitEnemySymbol){
									se_ai.Chase(m.model_.transform, chase_target_obj, true, se_ai.Movetype, false, -1,
                                                         session_data.ChaseElapsedTime, is_forced,se_ai.ChainType == (int)CpFieldSymbolAI.ChainTypeEnum.Chase,
                                                        se_ai.SpawnPosition,se_ai.ChainRenge);
								}
								else {
									se_ai.Chase(m.model_.transform, chase_target_obj, true, se_ai.Movetype, false, chase_target_actor_nr,
                                                        session_data.ChaseElapsedTime, is_forced, se_ai.ChainType == (int)CpFieldSymbolAI.ChainTypeEnum.Chase,
                                                        se_ai.SpawnPosition, se_ai.ChainRenge);
								}
								break;
							case CpPhotonServerRequest.CpBattleSessionState.ChaseEnd:
                                
								// ChaseEnd returns the symbol to idle for its own IdleWait.
								se_ai.Idle(se_ai.IdleWait);
								break;
							}
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.UpdateSymbol) {
					this.battle_session_ = event_data.content_ as List<CpFieldPunEvents.BattleSession>;
					if (this.battle_session_ != null) {
						GameObject m = null;
						for (int i = 0; i < this.battle_session_.Count; i++) {
							m = se_container.GetModel(this.battle_session_[i].Id); 
							if (m == null) continue;
                            CpFieldSymbolAI se_ai = m.GetComponent<CpSymbolData>().AiComponent as CpFieldSymbolAI;
							Vector3 point = se_ai.TargetPoint(this.battle_session_[i].Position);
							if (!this.fsm_.is_battle_) {
								se_ai.Move(m.transform, point, true, 0);
							} else {
								m.transform.position = new Vector3(point.x, 0, point.y);
							}
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.InitPlayerPosition) {
					// Each photon view is checked against every entry of the list, and entries for
					// the local actor are skipped so only remote avatars are placed.
					List<CpPhotonServerRequest.CpMovePlayerResponse> character_session = event_data.content_ as List<CpPhotonServerRequest.CpMovePlayerResponse>;
					if (character_session != null && PhotonNetwork.networkingPeer.photonViewList != null) {
						foreach(KeyValuePair<int, PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList){
							for (int i = 0; i < character_session.Count; i++) {
								if (fsm_.GetPhotonNetworkManager().photonview_.OwnerActorNr == character_session[i].PlayerNumber) continue;
								if (pair.Value.OwnerActorNr == character_session[i].PlayerNumber) {
									CpCharacterController c = pair.Value.gameObject.GetComponent<CpCharacterController>();
									// InitPosition is always stored, but the transform moves only
									// once the controller IsCreated; a GoalPositiion of (3, 5)
									// becomes world (3, 0, 5).
									c.InitPosition =  new Vector3(character_session[i].GoalPositiion.x, 0, character_session[i].GoalPositiion.y);
									if (c.IsCreated) {
										pair.Value.gameObject.transform.position = new Vector3(character_session[i].GoalPositiion.x, 0, character_session[i].GoalPositiion.y);
									}
								}
							}
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.MovePlayer) {
					CpPhotonServerRequest.CpMovePlayerResponse character_session = event_data.content_ as CpPhotonServerRequest.CpMovePlayerResponse;
					if (character_session != null && PhotonNetwork.networkingPeer.photonViewList != null) {
						foreach(KeyValuePair<int, PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList){
							if (pair.Value.OwnerActorNr == character_session.PlayerNumber) {
								CpCharacterController c = pair.Value.gameObject.GetComponent<CpCharacterController>();
								// A created avatar is reactivated if hidden, has its current
								// motion stopped and then walks to the goal; one not yet created
								// is placed there directly. IsMoved is set in both cases.
								if (c.IsCreated) {
									if(!pair.Value.gameObject.activeSelf){
										pair.Value.gameObject.SetActive(true);
									}
									CpFieldAIBase ai_base = pair.Value.gameObject.GetComponent<CpFieldAIBase>();
                                    ai_base.StopMotion();
									pair.Value.gameObject.GetComponent<CpFieldAIBase>().Move(
										pair.Value.gameObject.transform, new Vector3(character_session.GoalPositiion.x, 0, character_session.GoalPositiion.y), true, 1, true);
								} else {
									pair.Value.gameObject.transform.position = new Vector3(character_session.GoalPositiion.x, 0, character_session.GoalPositiion.y);
								}
								c.IsMoved = true;
							}
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.AddPlayerData) {
					// The content maps actor numbers to packed character data; each match is
					// unpacked into parameters plus a CpBattleCharaParameter returned through out,
					// applied to the controller and then to the group info.
					Dictionary<int, byte[]> data_list = event_data.content_ as Dictionary<int, byte[]>;
					if (data_list != null && PhotonNetwork.networkingPeer.photonViewList != null) {
						foreach(KeyValuePair<int, PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList){
							foreach(KeyValuePair<int, byte[]> pair2 in data_list){
								if (pair.Value.OwnerActorNr == pair2.Key) {
									CpBattleCharaParameter data = null;
									CpCharacterController c = pair.Value.gameObject.GetComponent<CpCharacterController>();
									c.UpdateParameter(CpPhotonServerRequest.UnPackSerializeFieldUserCharaData(pair2.Value, out data), data);
									this.fsm_.FieldManager.OnChangeGroupInfo(c);
									// This step expects a BattleActionContainer in the scene and a
									// non-null data from the unpack, then registers every ability
									// id of the character with it.
									BattleActionContainer ac = GameObject.FindObjectOfType<BattleActionContainer>();
									foreach (CpBattleCharaParameter.AbilityData abdata in data.AbilityIDList) {
										ac.RegistLua(abdata.AbilityID);
									}
								}
							}
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.JoinBattleSession) {
					// A successful join stores the response, marks the scene as in battle and
					// fades out, with this state as the transition listener. A failed or
					// non-matching response clears the battle flags, resets BattleEnemyID to -1
					// and fades back in.
					CpPhotonServerRequest.CpJoinBattleSessionResponse join_session = event_data.content_ as CpPhotonServerRequest.CpJoinBattleSessionResponse;
					if (join_session != null && join_session.Result) {
						this.join_battle_session_response_ = join_session;
						this.fsm_.is_battle_ = true;
                        this.fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
					} else {
						this.fsm_.is_battle_ = false;
						this.do_battle_ = false;
						this.fsm_.FieldManager.BattleEnemyID = -1;
						this.join_battle_session_response_ = null;
                        this.fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeIn, this);
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.FinishBattleSession) {
                    // The content is the id of the player whose battle finished, boxed as a long.
                    long id = (long)event_data.content_;
					// The in-battle flag is captured once and used below to decide each symbol's
					// visibility.
					bool is_battle = this.fsm_.is_battle_;
					CharaData c_data = new CharaData();
					
					if(this.fsm_.FieldManager == null ||
						this.fsm_.FieldManager.FieldEnemyManager == null ||
						this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList == null)
					{
						return;
					}
					
					for (int i = 0; i < this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList.Count; i++) {
						CpSymbolModelContainer.ModelData m = se_container.GetModelData(this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[i].id_);
					
						if(m == null || m.ai_ == null){ 
							continue;
						}
						
						if(m.ai_.PlayerList == null){ 
							continue;
						}
						
						// Negative PlayerList entries are empty slots. The finishing player's slot
						// is queued on character_enable_list_ with enable_flg_ true and then
						// emptied by writing -1.
						for (int j = 0; j < m.ai_.PlayerList.Length; j++) {
							
							if(m.ai_.PlayerList[j] < 0){
								continue;
							}
							
							if(id == m.ai_.PlayerList[j])
							{
								c_data.test_index_ = kMaxShowDropItemCell;
								c_data.id_ = m.ai_.PlayerList[j];
								c_data.enable_flg_ = true;
								
								this.character_enable_list_.Add(c_data);
								
								m.ai_.PlayerList[j] = -1;
							}
						}
						
						// Sessions still in Battle or Full are shown only while the local player
						// is not in battle, and every remaining member is queued with enable_flg_
						// false; a Full session also disables switching directly through
						// EnableChangeCharacter.
						if(m.ai_.SessionState == CpPhotonServerRequest.CpBattleSessionState.Battle ||
								m.ai_.SessionState == CpPhotonServerRequest.CpBattleSessionState.Full){
							if(m.ai_.SessionState == CpPhotonServerRequest.CpBattleSessionState.Battle){
								m.ai_.SetBattleIdle(true, is_battle?false:true);
								m.ai_.Gobj.SetActive(is_battle?false:true);
								for (int j = 0; j < m.ai_.PlayerList.Length; j++) {
									
									if(m.ai_.PlayerList[j] < 0){
										continue;
									}
									c_data.test_index_ = 21;
									c_data.id_ = m.ai_.PlayerList[j];
									c_data.enable_flg_ = false;
									this.character_enable_list_.Add(c_data);
							    }
							}
							else {
								this.EnableChangeCharacter(m.ai_.PlayerList, false);
								m.ai_.PartyMax(true, is_battle?false:true);
								m.ai_.Gobj.SetActive(is_battle?false:true);
								for (int j = 0; j < m.ai_.PlayerList.Length; j++) {
									
									if(m.ai_.PlayerList[j] < 0){
										continue;
									}
									c_data.test_index_ = 22;
									c_data.id_ = m.ai_.PlayerList[j];
									c_data.enable_flg_ = false;
									this.character_enable_list_.Add(c_data);
							    }
							}
						} else if (m.ai_.SessionState == CpPhotonServerRequest.CpBattleSessionState.Reset) {
							m.ai_.Idle(-1.0f);
							m.ai_.HideEffect(true);
                            m.ai_.ShadowObject.gameObject.SetActive(false);
                            fsm_.FieldManager.SetActiveSymbolUI(i, false);

                            m.ai_.Gobj.SetActive(false);
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.LeaveBattleSession) {
					// The content is the id of the player who left, boxed as a long.
					long id = (long)event_data.content_;
					bool is_battle = this.fsm_.is_battle_;
					// is_battle becomes the visibility flag: true if the local user left,
					// otherwise the inverse of fsm_.is_battle_. A remote player leaving while the
					// local player is on the field gives true and shows the symbols; leaving while
					// the local player is in battle gives false.
					bool is_log = (this.main_fsm_.UserInfo.UserId == id)?true:false;
					
					if(is_log){
						is_battle = true;
					} else {
						is_battle = this.fsm_.is_battle_?false:true;
					}
					
					CharaData c_data = new CharaData();
					
					if(this.fsm_.FieldManager == null ||
						this.fsm_.FieldManager.FieldEnemyManager == null ||
						this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList == null)
					{
						return;
					}
					
					for (int i = 0; i < this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList.Count; i++) {
						CpSymbolModelContainer.ModelData m = se_container.GetModelData(this.fsm_.FieldManager.FieldEnemyManager.EnemySymbolDataList[i].id_);
						if(m == null || m.ai_ == null) continue;
						// Every symbol's effect is shown again before its session state is
						// applied.
						m.ai_.ShowEffect();
						if (m.ai_.SessionState == CpPhotonServerRequest.CpBattleSessionState.Battle) {
							m.ai_.SetBattleIdle(true, is_battle);
							m.ai_.Gobj.SetActive(is_battle);
						   
							for (int j = 0; j < m.ai_.PlayerList.Length; j++) {
								
								if(m.ai_.PlayerList[j] < 0){
									continue;
								}
						
								c_data.test_index_ = 30;
								c_data.id_ = m.ai_.PlayerList[j];
								c_data.enable_flg_ = false;
						
								// In Battle and Full sessions only the leaving player's slot is
								// emptied with -1; other members keep theirs.
								if(id == m.ai_.PlayerList[j]){
									m.ai_.PlayerList[j] = -1;
								}
							}
						} else if (m.ai_.SessionState == CpPhotonServerRequest.CpBattleSessionState.Full) {
							m.ai_.PartyMax(true, is_battle);
							m.ai_.Gobj.SetActive(is_battle);
						
							for (int j = 0; j < m.ai_.PlayerList.Length; j++) {
							
								if(m.ai_.PlayerList[j] < 0){
									continue;
								}
								
								c_data.test_index_ = 31;
								c_data.id_ = m.ai_.PlayerList[j];
								c_data.enable_flg_ = false;
						
								if(id == m.ai_.PlayerList[j])
								{
									m.ai_.PlayerList[j] = -1;
								}
							}
						} else if (m.ai_.SessionState == CpPhotonServerRequest.CpBattleSessionState.Reset) {
							m.ai_.Idle(-1.0f);
							m.ai_.HideEffect(true);
                            m.ai_.ShadowObject.gameObject.SetActive(false);

                            fsm_.FieldManager.SetActiveSymbolUI(i, false);

                            m.ai_.Gobj.SetActive(false);
						}
					}
				
					// After all symbols are processed, one entry for the leaving player is queued
					// with enable_flg_ true.
					c_data.test_index_ = 32;
					c_data.id_ = id;
					c_data.enable_flg_ = true;
					
					this.character_enable_list_.Add(c_data);
				} else if(event_data != null && event_data.event_code_  == CpPhotonServerRequest.EventCode.GenericEvent) {
					CpCharacterController c = null;
					CpPhotonServerRequest.GenericEventResponse e = event_data.content_ as CpPhotonServerRequest.GenericEventResponse;
					if(e != null){
						switch(e.EventId){
						case CpPhotonServerRequest.GenericEventCode.JobLvUp:
							// Job level-up effects are skipped during battle and for the local
							// player's own character, and play only on created characters;
							// StartLevelUp receives true when EventNumber is 0.
							if (this.fsm_.is_battle_) break;
							c = this.fsm_.FindUserCharacterControllerForActerNr(e.PlayerId);
							if (c == null) break;
							if (c != this.fsm_.GetPhotonNetworkManager().my_chara_) {
								if (c != null && c.IsCreated) {
                                    this.fsm_.PlaySE(CpSoundEnum.kSeFieldRankJing);
									CpFieldLevelUp obj = c.gameObject.GetComponent<CpFieldLevelUp>();
									if(obj != null) {
										obj.StartLevelUp(e.EventNumber == 0?true:false);
									}
								}
							}
							break;
						case CpPhotonServerRequest.GenericEventCode.Emotion:
							// The emotion is passed to battle_ before the character lookup, so it
							// is forwarded even when the sender has no field character; otherwise
							// the field also shows the icon and plays the animation state from the
							// emotion table.
							int emotion_id = (int)e.EventNumber;
							this.battle_.EmotionRecieve(emotion_id, e.PlayerId);
							c = this.fsm_.FindUserCharacterControllerForActerNr(e.PlayerId);
							if (c == null) break;
							this.fsm_.ShowEmotion(emotion_id, c, e.PlayerId);
							ChatEmoTable.ChatEmoData data = ChatEmoTablePeer.GetByPk(emotion_id);
							c.AI.StartMotion(data.AnimationStateName);
							break;
						case CpPhotonServerRequest.GenericEventCode.RePosition:
							// EventData holds a Vector3 unpacked with CpInazumaMsgPack; its x and
							// y become world x and z for both InitPosition and the current
							// transform.
							MemoryStream stream = new MemoryStream(e.EventData);
							Vector3 pos = CpInazumaMsgPack.Unpack<Vector3>(stream);
							c = this.fsm_.FindUserCharacterControllerForActerNr(e.PlayerId);
							if (c != null) {
								c.InitPosition = new Vector3(pos.x, 0, pos.y);
								c.transform.position = new Vector3(pos.x, 0, pos.y);
							}
							break;
						}
					}
				} else if(event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.QuestResult){
					CpPhotonServerRequest.CpQuestResultResponse response = event_data.content_ as CpPhotonServerRequest.CpQuestResultResponse;
					// The response is kept on fsm_.ResultResponse and do_judge_ is raised. When
					// QuestResultID is 1, drops and the job are added to the item manager, and
					// progress is recorded unless the dungeon Type is 4.
					if(response != null){
						this.fsm_.ResultResponse = response;
						this.do_judge_ = true;
						
							if(response.QuestResultID == 1){
								// ドロップ情報加算
								this.fsm_.GetPhotonNetworkManager().ItemManager.AddItem(this.fsm_.ResultResponse.DropList);
								// クエストクリア
								this.fsm_.GetPhotonNetworkManager().ItemManager.AddJob(this.fsm_.ResultResponse.JobID);
								// クエストクリア時に更新
								if(main_fsm_.BattleSceneInfo.WorldDungeonData.Type != 4){
								this.fsm_.GetPhotonNetworkManager().ItemManager.SetProgressInfo(this.fsm_.GetGameMain().BattleSceneInfo.WorldAreaData.ProgressId, this.fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId);
								}
							}
						
						// For dungeon Type 4 the FinishWaitScene coroutine is started with
						// OnQuestClear as its argument.
						if (main_fsm_.BattleSceneInfo.WorldDungeonData.Type == 4) {
							this.fsm_.StartCoroutine(this.FinishWaitScene(OnQuestClear));
						} 
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.UpdateTP) {
					CpPhotonServerRequest.CpUpdateTPResponse response = event_data.content_ as CpPhotonServerRequest.CpUpdateTPResponse;
					if (response != null) {
						// tp_info_ may be absent; only the header TP is updated unconditionally.
						if (this.tp_info_ != null) {
							this.tp_info_.UpdateTp(response.Current, response.Max);
						}

						this.fsm_.GetHeader().HeaderField.SetTp(response.Current, response.Max);
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.SyncQuestProgress) {
					CpPhotonServerRequest.QuestProgress.SendData response = event_data.content_ as CpPhotonServerRequest.QuestProgress.SendData;
					if (response != null) {
						for (int i = 0; i < response.Progress.Length; i++) {
							// Only ids already tracked in VictoryConditionsEnemyData are updated:
							// the info counter shows Count and the stored value becomes the
							// remainder Num - Count, so Num 10 and Count 3 store 7. Untracked ids
							// are ignored.
							if(this.fsm_.VictoryConditionsEnemyData.ContainsKey(response.Progress[i].Id)){
								this.fsm_.FieldInfoItem.SetDataCounter(response.Progress[i].Id, response.Progress[i].Count);
                                this.fsm_.VictoryConditionsEnemyData[response.Progress[i].Id] = (response.Progress[i].Num - response.Progress[i].Count);
							}
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.QuestGimmick) {
                    CpPhotonServerRequest.SpawnGimmick res = event_data.content_ as CpPhotonServerRequest.SpawnGimmick;
					// The gimmick is created at the enemy manager's locator for spawn_point,
					// taking that locator's position and rotation.
					Transform tm = fsm_.FieldManager.FieldEnemyManager.GetLocator(res.spawn_point);
					fsm_.FieldGimmickManager.CreateGimmick(res.spawn_type, res.user_special_spawn_id, res.rarity, res.open_timing,res.spawn_point,tm.position,tm.rotation);
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.HitGimmickResponse) {
                    // The open sound plays and the popup receives the reward before any null
                    // check; items are added only for a non-null reward.
                    fsm_.PlaySE(CpSoundEnum.kSe_TreasureOpenId);
					CpPhotonServerRequest.SpawnReward res = event_data.content_ as CpPhotonServerRequest.SpawnReward;
					fsm_.FieldGimmickManager.SetGimmickTresureBoxPopup(res);
					if(res != null)
					{
						fsm_.GetPhotonNetworkManager().ItemManager.AddItem(res);
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.StatusSyncResponse) {
					// The status sync button's visibility follows the IsStatusSync flag held by
					// field_punEvents.
					fsm_.FieldInfoItem.ShowStatusSyncButton(fsm_.field_punEvents.IsStatusSync);
					
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.TalkEvent) {
					CpPhotonServerRequest.TalkEventResponse data = event_data.content_ as CpPhotonServerRequest.TalkEventResponse;
					// Each talk line's text is fetched from TextTablePeer by key, then sent to the
					// footer and shown as a balloon for every faith entry whose UserFaithId
					// matches.
					foreach(CpPhotonServerRequest.TalkEventResponse.TalkData text_data in data.TalkList)
					{
						string text = TextTablePeer.GetText((TextTablePeer.KEY)text_data.talk_text_key);
						foreach(FaithInfo finfo in fsm_.FieldManager.FaithInfoList) {
							if(finfo.UserFaithId == text_data.user_faith_id) {
								fsm_.GetFooter().SendFaithMessage((long) finfo.UserFaithId, finfo.FaithId , text, false);
								OnReceiveMessageForFaith(text_data.user_faith_id, text);
							}
						}
					}
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.StartBattle) {
					// クエストスタートした時に返答
					CpPhotonServerRequest.CpStartBattleResponse event_response = event_data.content_ as CpPhotonServerRequest.CpStartBattleResponse;
					// Stamina returned when the quest starts is written to the local user's
					// stamina info.
					main_fsm_.UserInfo.StaminaInfo.SetStamina(event_response.Stamina);
					// ここでスタミナを反映させておく
				} else if(event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.RaidBossHpSync){
					// レイドボスのHPを反映
					CpPhotonServerRequest.RaidBossHpSync event_response = event_data.content_ as CpPhotonServerRequest.RaidBossHpSync;
					// The raid boss's remaining HP updates both the on-field gauge and the shared
					// RaidInfo value.
					fsm_.FieldManager.BossGage.SetNowHp(event_response.LeftHp);
                    
					main_fsm_.BattleSceneInfo.RaidInfo.EnemyCurrentHp.Value = event_response.LeftHp;
				} else if (event_data != null && event_data.event_code_ == CpPhotonServerRequest.EventCode.VenusError) {
					this.OnVenusError(event_data);
				}
			}
            
            /// <summary>
            /// Takes the finder id from the room's custom property user_finder_id, or 0 when that
            /// key is missing; with no room the current UserFinderID is kept. The resulting id is
            /// sent to the server in every case.
            /// </summary>
            private void ResetFinderID()
            {
                if (PhotonNetwork.room != null)
                {
                    if (PhotonNetwork.room.CustomProperties.ContainsKey("user_finder_id"))
                    {
                        this.fsm_.UserFinderID = (int)PhotonNetwork.room.CustomProperties["user_finder_id"];
                    }
                    else
                    {
                        this.fsm_.UserFinderID = 0;
                    }
                }
                
                CpPhotonServerRequest.OpUserFinderID(this.fsm_.GetGameMain(), this.fsm_.UserFinderID);
            }
			/// <summary>
			/// Type 1 always shows the popup; every other type first tries the web-API error
			/// handler and falls back to the popup if it returns false. Content of another type
			/// gives a null response and the popup with the generic message.
			/// </summary>
			private void OnVenusError(CpFieldPunEvents.EventCode event_data)
			{
				CpPhotonServerRequest.CpVenusErrorReponse response = event_data.content_ as CpPhotonServerRequest.CpVenusErrorReponse;
				if (response != null) {
					switch(response.Type) {
						case 1:
							this.OnVenusError_ErrorPopup(response);
							break;
						case 2:
							if (false == this.OnVenusError_WebApiError(response))
							{
								this.OnVenusError_ErrorPopup(response);
							}
							break;
						default:
							if (false == this.OnVenusError_WebApiError(response))
							{
								this.OnVenusError_ErrorPopup(response);
							}
							break;
					}
				} else {
					this.OnVenusError_ErrorPopup(response);
				}
			}
			/// <summary>
			/// Closing the error popup marks the exit as a disconnect, tears the client down,
			/// refreshes the finder id, fades out and sends RETRY, in that order.
			/// </summary>
			private void OnClosedVenusErrorPopup()
			{
				this.fsm_.Exittype = ExitType.Disconnectcted;
				this.fsm_.ClientDestruct();
                ResetFinderID();
                fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
				this.fsm_.SendEvent(eStateEvent.RETRY, null);
			}
			/// <summary>
			/// The message is looked up by error code and falls back to OtherMessage for an unknown
			/// code or a null response. The method always returns true.
			/// </summary>
			private bool OnVenusError_ErrorPopup(CpPhotonServerRequest.CpVenusErrorReponse error_response)
			{
				string message = CpPhotonServerRequest.CpVenusError.OtherMessage;
				if (error_response != null && CpPhotonServerRequest.CpVenusError.Message.ContainsKey(error_response.Code)){
					message = CpPhotonServerRequest.CpVenusError.Message[error_response.Code];
				}
				this.fsm_.ShowCommonPopS1Btn(message, OnClosedVenusErrorPopup, "ＯＫ");
				return true;
			}
			/// <summary>
			/// Returns true only when the response is non-null and a CpWebApiErrorFsm exists in the
			/// scene to take it; otherwise OnVenusError shows the popup.
			/// </summary>
			private bool OnVenusError_WebApiError(CpPhotonServerRequest.CpVenusErrorReponse error_response)
			{
				if (error_response != null) {
					CpWebApiErrorFsm web_api_error_fsm = GameObject.FindObjectOfType<CpWebApiErrorFsm>();
					if (web_api_error_fsm != null) {
						web_api_error_fsm.SendErrorEvent(error_response.Code, error_response.Message, error_response.Command, null);
						return true;
					}
				}
				return false;
			}
			
			private void OnClickEmotion(int id)
			{
				// Every link from fsm_ down to the photon view owner is checked; only when all
				// exist is the emotion sent as a generic event with the owner's ID, after which
				// the footer's emotion countdown starts.
				bool skip = false;
				if (this.fsm_ == null) skip=true;
				else if (this.fsm_.GetPhotonNetworkManager() == null) skip=true;
				else if (this.fsm_.GetPhotonNetworkManager().photonview_ == null) skip=true;
				else if (this.fsm_.GetPhotonNetworkManager().photonview_.owner == null) skip=true;
				if(!skip){
					CpPhotonServerRequest.OpGenericEventRequest(fsm_.GetPhotonNetworkManager().photonview_.owner.ID, CpPhotonServerRequest.GenericEventCode.Emotion, id, string.Empty, null);
					fsm_.GetFooter().StartEmotionCountDown();
				}
				
			}
			public void OnReceiveMessage(int room_type, long user_id, string message)
			{
				// Messages from users without a field character are dropped.
				CpCharacterController c = this.fsm_.FindUserCharacterControllerForUserId(user_id, true);
				if (c == null) return;
				// An area room shows a balloon. Every room type except direct plays the talk motion.
				if(room_type == (int)CpChatRoomType.AREA){
					this.fsm_.ShowChatMsg(user_id, c, message);
				}
				if(room_type != (int)CpChatRoomType.DIRECT){
				c.AI.StartMotion("Talk"); 	
				}
			}
			
			public void OnReceiveMessageForFaith(ulong user_faith_id, string message)
			{
				// The balloon uses the faith's FaithId as the speaker id and is shown once for
				// each matching FaithInfo entry.
				CpCharacterController c = this.fsm_.FieldManager.GetFaithController(user_faith_id);
				if (c == null) return;
				
				foreach(FaithInfo finfo in fsm_.FieldManager.FaithInfoList) {
					if(finfo.UserFaithId == user_faith_id) {
						this.fsm_.ShowChatMsg(finfo.FaithId, c, message);
					}
				}
			}
			
			public void OnReceiveEmotion(long user_id, int emotion_id)
			{
			}
			private void OnTap(Vector3 target)
			{
				// Taps are ignored after a Miss exit, while auto mode with USE_FIELD_AUTO is on,
				// or while fsm_.DoUseInput is set; otherwise, if connected, a CommandMove RPC
				// carrying the tapped point goes to all clients.
				if(fsm_.Exittype == ExitType.Miss) return;
				if (is_automode_) {
					if (CheckAutoFlag(EnumDefine.QUEST_AUTO_MODE.USE_FIELD_AUTO)) {
						return;
					}
				}

				if(this.fsm_.DoUseInput) return;

				if (PhotonNetwork.connected) {
					// The target is wrapped in an object array, which serves as the RPC's argument
					// list.
					object[] a = new object[]{target};
					fsm_.GetPhotonNetworkManager().RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, a, fsm_.IsTutorial);
				}
			}
			
			/// <summary>
			/// A long tap on a character opens that user's detail and calls OnClosePopup on close;
			/// any other target is treated as a field gimmick, and its Data is passed as the detail
			/// id.
			/// </summary>
			private void OnLongTap(object target) {
                if (fsm_.DoUseInput) return;
                
				CpCharacterController c = target as CpCharacterController;
				if(c != null)
                {
					if(this.fsm_.DoUseInput) return;
                    
					fsm_.ShowUserDetail((uint)c.SharedData.save_data_photon_.UserId, null, closed_callback:new Action(OnClosePopup));
				}
                else
                {
                    ICpFieldGimmick gimmick = target as ICpFieldGimmick;
                    fsm_.ShowUserDetail((int)gimmick.Data, null);
				}
			}
		}
	}
}
