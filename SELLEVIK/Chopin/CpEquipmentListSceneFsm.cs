/*
 * Runs the equipment list scene as a state machine. Initialize builds the title panel and moves
 * straight on to SelectEquip, which sorts and filters the owned equipment with the saved sort
 * settings, feeds the result to a CpEquipmentList and listens to its events. The sort button moves
 * to SortPopup, whose OK or back key stores the new settings and returns to SelectEquip; its Enter
 * then runs again and rebuilds the list with them. The back button moves to ExitScene, which fades
 * out and pops the scene. The list UI and the sort popup are instantiated once from their prefabs
 * and reused on later visits.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System.Linq;


namespace SELLEVIK.Chopin
{
		public class CpEquipmentListSceneFsm : CpSceneBaseWithTitlePanelFsm
		{
			/// <summary>
			/// Read and written only through BackEventNameForSort; SelectEquip resets it to
			/// "FINISHED" on every entry.
			/// </summary>
			private string back_event_name_for_sort			= "FINISHED";	// ソート画面から戻ってくるイベント名を移すための変数

			[SerializeField]			private CpEquipmentList				base_select_base_;	// 武器選択画面のベースUI
			private						  CpEquipmentList				base_select_;

			[SerializeField]			private CpSortPopup						sort_popup_base_;	// ソート画面のベースUI
			private						  CpSortPopup						sort_popup_;
			private						  CpSortAndFilterInfo				sort_info_;
					public 		  CpSortPopup						SortPopupBase{get{return sort_popup_base_;}}
					public 		  CpSortPopup						SortPopupUI{get{return sort_popup_;}set{sort_popup_ = value;}}
					public 		  CpEquipmentList				SelectBaseEquipBase{get{return base_select_base_;}}
					public 		  CpEquipmentList				SelectBaseEquip{get{return base_select_;}set{base_select_ = value;}}
					/// <summary>
					/// Loaded lazily from local data on the first read. Every assignment writes
					/// straight back to local data and saves it, so the sort choice persists.
					/// </summary>
					public		  CpSortAndFilterInfo			SortInfo	{	get
																				{
																					if (sort_info_ == null)
																					{
																						sort_info_ = GetGameMain().LocalData.SortEqList;
																					}
																					return sort_info_;
																				}
																				set
																				{
																					sort_info_ = value;
																					GetGameMain().LocalData.SortEqList = value;
																					GetGameMain().SaveLocalData();
																				}
																			}

					public 		  string							BackEventNameForSort{get{return back_event_name_for_sort;}set{back_event_name_for_sort = value;}}

			[SerializeField]			private CpEquipmentStatusDetailPopup	equip_detail_ui_base_;							// 武器詳細画面
			private						  CpEquipmentStatusDetailPopup	equip_detail_ui_;
			
			/// <summary>Fsmに利用するイベント名</summary>
			private enum StateEvent
			{
				Finished,					// 終了
				GOTO_SORT_POPUP,			// ソートポップアップへ移動
				GOTO_BACK,					// 前の画面へ戻る
				GOTO_EXIT,					// シーンを抜ける
			}


			// ステートテーブル作成
			protected override void InitStateTableImpl_()
			{
				// These four transitions are the only ones. SelectEquip is the hub: it is reached
				// from Initialize at start and from SortPopup on return, and it leaves either for
				// the popup or for the exit.
				state_machine_.AddTransition<Initialize		, SelectEquip	>((int)StateEvent.Finished);
				state_machine_.AddTransition<SelectEquip	, SortPopup		>((int)StateEvent.GOTO_SORT_POPUP);
				state_machine_.AddTransition<SortPopup		, SelectEquip	>((int)StateEvent.GOTO_BACK);
				state_machine_.AddTransition<SelectEquip	, ExitScene		>((int)StateEvent.GOTO_EXIT);

				// 開始ステートの登録
				state_machine_.SetStartState<Initialize>();
			}


			// 描画深度
			protected override float GetCanvasDepth(){ return 5.0f; }


			#region ExitScene

				protected class ExitScene : StateBase
				{
					private CpEquipmentListSceneFsm scene;

					public override void Enter()
					{
						// The title closes and the cancel sound plays at once; the list is closed,
						// the canvas released and the scene popped only after the fade-out
						// completes.
						this.scene =  Owner as CpEquipmentListSceneFsm;
						this.scene.SceneTitleBinderScript.Close();
						this.scene.PlaySE(CpSoundEnum.kCancelSoundId);
						this.scene.FadeOut(() =>
						{
							this.scene.SelectBaseEquip.Close();
							this.scene.ReleaseCanvas();
							this.scene.PopScene();
						});
					}
			
					public override void Exit(){}
				}

			#endregion

			#region Initialize

				protected class Initialize : StateBase
				{
					private CpEquipmentListSceneFsm scene;
					public override void Enter()
					{
						scene =  Owner as CpEquipmentListSceneFsm;
						// The title panel is created and marked closed so that SelectEquip can
						// open it. Finished is sent from inside Enter, so this state passes
						// straight through.
						scene.InstantiateTitlePanel();
						scene.SceneTitleBinderScript.Closed();
						Fsm.SendEvent((int)StateEvent.Finished);
					}
			
					public override void Exit(){}
				}

			#endregion

			#region SelectEquip

				protected class SelectEquip : StateBase
				{
					private CpEquipmentListSceneFsm scene;

					public override void Enter()
					{
						scene =  Owner as CpEquipmentListSceneFsm;
						
						// Base武器UI
						if(scene.SelectBaseEquip == null)
						{
							// Created only on the first entry; later entries, such as returning
							// from the sort popup, reuse the same list object along with its view
							// type and selection.
							scene.SelectBaseEquip = UnityEngine.Object.Instantiate(scene.SelectBaseEquipBase.gameObject).GetComponent<CpEquipmentList>();
							scene.Canvas.AddUI(scene.SelectBaseEquip.gameObject);
							scene.SelectBaseEquip.Closed();
						}


						
						scene.ChangeTitlePanel("装備品");
						scene.Canvas.AddUI(scene.SceneTitleBinderScript.gameObject);
						// Puts the title panel one sibling after the list, so Unity draws it above
						// the list.
						scene.SceneTitleBinderScript.GetComponent<RectTransform>().SetSiblingIndex(scene.SelectBaseEquip.GetComponent<RectTransform>().GetSiblingIndex() + 1);
						
						scene.ButtonEventBinderTitle.onclick_delegater_ += OnClickBackScene;
						
						
						// 武器ソート
						var equip_status_list = scene.SortInfo.ExecSortAndFilter(scene.GetGameMain().EquipmentContainer.List,
																				 scene.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value,
																				 scene.GetGameMain().UserInfo.CurrentCharacter.SubJobId.Value);

						// The sorted list is passed by ref, so SetUpEquipType may replace it
						// before it reaches SetUp.
						scene.SetUpEquipType(ref equip_status_list);


						// ベース武器選択キャンパスの設定
						scene.SelectBaseEquip.SetUp(equip_status_list,
													scene.GetGameMain().EquipmentContainer.EquipmentCount,
													scene.GetGameMain().UserInfo.MaxEquipmentCount);

						
						// Subscribed on every Enter and removed in Exit, so each visit to this
						// state holds one set of handlers.
						scene.SelectBaseEquip.SortBtnEvent			+= OnClickSort;
						scene.SelectBaseEquip.OnLongTapEvent 		+= OnChoice;
						scene.SelectBaseEquip.ChoicedEvent			+= OnChoicedEquip;
						scene.SelectBaseEquip.OnTapChangeViewModeEvent	+= OnTapChangeViewMode;
						scene.SelectBaseEquip.OnLongTapAbilityEvent	+= HandleOnLongTapAbilityEvent;
						scene.BackEventNameForSort = "FINISHED";
						
						scene.Wait(0.0f, () =>
						{
							scene.SelectBaseEquip.Open();
							scene.SceneTitleBinderScript.Open();
						});
						
						scene.GetFooter().MenuBtnEnable = true;
						scene.GetHeader().SetInputGuard(false);
						scene.FadeIn();
					}

					
					private void HandleOnLongTapAbilityEvent(int status_id)
					{
						scene.PlaySE(CpSoundEnum.kOkSoundId);
						// The id from the list is looked up in the ability table, and the detail
						// popup uses the ability id and asset category that this lookup returns.
						var status = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(status_id);
						scene.ShowAbilityDetail(status.AbilityId, status.AssetCategory, null, false);
						
					}


					/**ビュータイプを切り替え処理
					*/
					private void OnTapChangeViewMode()
					{
						scene.PlaySE(CpSoundEnum.kOkSoundId);
						scene.SelectBaseEquip.ChangeViewType();
					}

					
					/**アイコンタップしたら詳細表示する*/
					private void OnChoice(CpEquipmentStatusInfo status)
					{
						// 装備品マルチセレクト中は詳細画面を表示しない
						if(CpMyEquipmentSceneFsm.Opened)
						{	
							return;
						}
						
						scene.PlaySE(CpSoundEnum.kOkSoundId);
						scene.ShowEquipmentDetail(status, ClosedDetailUI, false, true, null, null, null);
					}

					/**詳細を閉じた時はバーティカルレイアウトを再実行する*/
					private void ClosedDetailUI()
					{
						scene.SelectBaseEquip.ReLayout();
					}


					/**ソートボタンタップ*/
					private void OnClickSort()
					{
						scene.PlaySE(CpSoundEnum.kOkSoundId);
						// Once SortPopup sends GOTO_BACK, this state's Enter runs again and
						// rebuilds the list with the new sort settings.
						Fsm.SendEvent((int)StateEvent.GOTO_SORT_POPUP);
					}


					/**戻る時に呼ばれるやつ*/
					private void OnClickBackScene(GameObject item)
					{
						scene.SelectBaseEquip.Close();
						this.Fsm.SendEvent((int)StateEvent.GOTO_EXIT);
					}


					/**アイコンタップしたら選択する*/
					private void OnChoicedEquip(CpEquipmentStatusInfo status)
					{
						// 選択済武器かどうか

						// 選択済武器の場合、選択することができない様にする
						if(scene.SelectBaseEquip.CurrentSelected(status))
						{
							// Tapping the already selected item toggles it off. For example, a
							// first tap on A selects A and shows its status, and a second tap on A
							// clears both. A tap on B while A is selected switches straight to B.
							scene.PlaySE(CpSoundEnum.kCancelSoundId);
							// 選択を外して表示も外す
							scene.SelectBaseEquip.Select(null);
							scene.SelectBaseEquip.SetStatus(null);
						}
						else
						{
							scene.PlaySE(CpSoundEnum.kOkSoundId);

							scene.SelectBaseEquip.Select(status);
							
							scene.SelectBaseEquip.SetStatus(status);
						}
					}
					

					public override void Exit()
					{
						scene.SelectBaseEquip.ChoicedEvent			-= OnChoicedEquip;
						scene.SelectBaseEquip.SortBtnEvent			-= OnClickSort;
						scene.SelectBaseEquip.OnLongTapEvent 		-= OnChoice;
						scene.SelectBaseEquip.OnLongTapAbilityEvent	-= HandleOnLongTapAbilityEvent;
						scene.SelectBaseEquip.OnTapChangeViewModeEvent	-= OnTapChangeViewMode;
						
						if(scene.SceneTitleBinderScript != null)
						{
							scene.SceneTitleBinderScript.GetComponent<CpUIButtonEventBinder>().onclick_delegater_ -= OnClickBackScene;			// 閉じるボタン
						}
					}
				}

			#endregion

			#region SortPopup

				protected class SortPopup : StateBase
				{
					private CpEquipmentListSceneFsm scene;

					public override void Enter()
					{
						scene =  Owner as CpEquipmentListSceneFsm;

						if(scene.SortPopupUI == null)
						{
							// The popup is created and added to the foreground canvas only once;
							// later visits reuse it and call SetUp again with the current
							// SortInfo.
							scene.SortPopupUI = UnityEngine.Object.Instantiate(scene.SortPopupBase.gameObject).GetComponent<CpSortPopup>();
							scene.AddForeGroundCanvas(scene.SortPopupUI);
						}	
						
						scene.SortPopupUI.SetUp(scene.SortInfo, OnClickOkSound, OnClickCancelSound);
						// Paired with the removal in Exit, so each visit leaves exactly one OK
						// handler.
						scene.SortPopupUI.OnOkClickEvent += OnClickSort;
						scene.SortPopupUI.Open();
						
						// The back key is routed to OnBackEvent only while this state is active;
						// Exit clears it.
						scene.SetOnPressBackKeyCallback(OnBackEvent);
					}

					
					private void OnBackEvent()
					{
						// Cleared first, so further back presses are not routed here while the
						// filter popup is cancelling; the callback is reinstalled only in that
						// cancel's completion callback.
						scene.SetOnPressBackKeyCallback(null);

						// フィルタリングポップアップが表示されていたら、キャンセル処理をしてからソートポップアップを閉じる
						if (scene.SortPopupUI != null && scene.SortPopupUI.FilterPopup != null && scene.SortPopupUI.FilterPopup.gameObject.activeSelf)
						{
							scene.SortPopupUI.OnClickCancelFilterPopup(() =>
							{
								scene.SetOnPressBackKeyCallback(OnBackEvent);
							});
							return;
						}

						scene.PlaySE(CpSoundEnum.kOkSoundId);
						// With no filter popup open, the back key confirms just like OK: the OK
						// handler is removed first, and then the same confirm path runs.
						scene.SortPopupUI.OnOkClickEvent -= OnClickSort;
						OnClickSort();
					}

					
					private void OnClickOkSound()
					{
						scene.PlaySE(CpSoundEnum.kOkSoundId);
					}


					private void OnClickCancelSound()
					{
						scene.PlaySE(CpSoundEnum.kCancelSoundId);
					}

					
					/**ソート条件を確定して一覧画面に戻る*/
					private void OnClickSort()
					{
						// The setter saves the popup's settings to local data before the popup
						// closes and the state returns to the list.
						scene.SortInfo = scene.SortPopupUI.FilterInfo;
						scene.SortPopupUI.Close();
						Fsm.SendEvent((int)StateEvent.GOTO_BACK);
					}
					
					
					public override void Exit()
					{
						// Removing the handler again is harmless when OnBackEvent has already done
						// so. The back key callback is cleared so it no longer reaches this state.
						scene.SortPopupUI.OnOkClickEvent -= OnClickSort;
						scene.SetOnPressBackKeyCallback(null);
					}
				}

			#endregion
		}
}
