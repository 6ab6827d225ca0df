/*
 * Runs the present box as a state machine. After initialization it fetches the list from the
 * server and shows the popup, where the player can receive presents, view one present's details,
 * or close. Receiving sends the chosen ids, applies the granted assets to the user info, then
 * refetches the list and sets up the popup again. Details open a second popup and return to the
 * list when closed. Closing the box, or a failed list fetch, ends in ExitState, which pops the
 * scene and calls the caller's completion callback; the states share the present list, the ids to
 * receive and the detail present through the scene's public properties.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// プレゼントボックスシーン
	/// </summary>
	public class PresentBoxScene : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Event codes sent to the state machine. Finished moves each state to the normal successor
		/// registered in InitStateTableImpl_.
		/// </summary>
		private enum StateEvent
		{
			Finished = 0,      //!< 完了.
			ReceivedPresents,  //!< プレゼント受け取り.
			PresentDetail,     //!< プレゼント詳細.
			Exit,              //!< 終了.
		}

		public class SceneStartParameter
		{
			public SceneStartParameter()
			{
				// Both callbacks default to no-ops, so InitializeState and ExitState can invoke
				// them without a null check when the caller sets none.
				InitializedCallback = () => { };
				CompleteCallback = () => { };
			}

			// プレゼント受け取り後のコールバック
			public Action CompleteCallback { get; set; }
			public Action InitializedCallback { get; set; }
			public int TutorialWorldDungeonId { get; set; }  //!< チュートリアル戦闘前.
		}

		public PresentBoxScene.SceneStartParameter SceneStartParam { get; set; }

		public CpPresentBoxPopup PresentBoxPopupUI { get; set; }
		public CpPresentDetailPopup PresentDetailPopupUI { get; set; }
		/// <summary>
		/// Created in InitializeState and refilled in place on each fetch, so the popup that holds
		/// this list sees the new entries.
		/// </summary>
		public List<PresentInfo> PresentInfoList { get; set; }
		/// <summary>
		/// Rebuilt by OpenPresentBoxState before each receive and sent as the request's id list.
		/// </summary>
		public List<int> ReceivePresentIds { get; set; }
		public PresentInfo DetailPresentInfo { get; set; }

		/// <summary>
		/// データロード状態登録
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			// Initialization always leads straight to fetching the list.
			this.AddTransition<PresentBoxScene.InitializeState, PresentBoxScene.GetPresentBoxListState>((int)StateEvent.Finished);	

			this.AddTransition<PresentBoxScene.GetPresentBoxListState, PresentBoxScene.OpenPresentBoxState>((int)StateEvent.Finished);
			// A failed fetch skips the popup and exits the scene.
			this.AddTransition<PresentBoxScene.GetPresentBoxListState, PresentBoxScene.ExitState>((int)StateEvent.Exit);

			this.AddTransition<PresentBoxScene.OpenPresentBoxState, PresentBoxScene.ReceivedPresentsState>((int)StateEvent.ReceivedPresents);
			this.AddTransition<PresentBoxScene.OpenPresentBoxState, PresentBoxScene.OpenPresentDetailState>((int)StateEvent.PresentDetail);
			this.AddTransition<PresentBoxScene.OpenPresentBoxState, PresentBoxScene.ClosePresentBoxState>((int)StateEvent.Finished);

			this.AddTransition<PresentBoxScene.ClosePresentBoxState, PresentBoxScene.ExitState>((int)StateEvent.Finished);

			// After a receive, the list is fetched again and the popup is set up with the fresh
			// data.
			this.AddTransition<PresentBoxScene.ReceivedPresentsState, PresentBoxScene.GetPresentBoxListState>((int)StateEvent.Finished);

			this.AddTransition<PresentBoxScene.OpenPresentDetailState, PresentBoxScene.ClosePresentDetailState>((int)StateEvent.Finished);
			// Returning from details re-enters OpenPresentBoxState, which calls SetUp again but
			// skips Open while the box is still open.
			this.AddTransition<PresentBoxScene.ClosePresentDetailState, PresentBoxScene.OpenPresentBoxState>((int)StateEvent.Finished);

			// backキー
			this.AddTransition<PresentBoxScene.OpenPresentBoxState, PresentBoxScene.ClosePresentBoxState>((int)CpSceneBaseFsm.StateEvent.Back);  
			// The back key follows the same path as each popup's close button.
			this.AddTransition<PresentBoxScene.OpenPresentDetailState, PresentBoxScene.ClosePresentDetailState>((int)CpSceneBaseFsm.StateEvent.Back);

			// シーン破棄
			this.AddAnyTransition<PresentBoxScene.SceneDestroy>((int)CpSceneBaseFsm.StateEvent.Destroy);

			// スタートステートを設定.
			this.SetStartState<InitializeState>();
		}

		/// <summary>
		/// プレゼントボックス状態
		/// </summary>
		private class ClosePresentBoxState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				PresentBoxScene fsm = this.Owner as PresentBoxScene;
				// Finished is sent only from the close completion callback, so ExitState starts
				// after the popup has finished closing.
				fsm.PresentBoxPopupUI.Close(() =>
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
		}

		/// <summary>
		/// プレゼント詳細状態
		/// </summary>
		private class ClosePresentDetailState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				PresentBoxScene fsm = this.Owner as PresentBoxScene;
				// Waits for the detail popup to finish closing before going back to the list.
				fsm.PresentDetailPopupUI.Close( () => 
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
		}

		/// <summary>
		/// シーン終了
		/// </summary>
		private class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private PresentBoxScene fsm_;
			public override void Enter()
			{
				fsm_ = this.Owner as PresentBoxScene;
				fsm_.StartCoroutineCall(this.PopSceneCoroutine());
			}

			private System.Collections.IEnumerator PopSceneCoroutine()
			{
				// Checks once per frame and pops only when this scene is the top scene; while
				// another scene stays on top, the coroutine keeps waiting.
				while ( !(fsm_.GetGameMain().TopScene is PresentBoxScene) )
				{
					yield return null;
				}

				fsm_.PopScene();

				// The completion callback runs after the pop and is then cleared.
				fsm_.SceneStartParam.CompleteCallback();
				fsm_.SceneStartParam.CompleteCallback = null;
			}
		}

		/// <summary>
		/// プレゼントボックス情報データの取得状態管理
		/// </summary>
		private class GetPresentBoxListState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				PresentBoxScene fsm = this.Owner as PresentBoxScene;

				// LOADING開始
				fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// The request needs no fields. The response callback hides the loading overlay
				// before either branch runs.
				GenericClient<PresentBoxListRequest, PresentBoxListResponse>.DoRequest(
					(PresentBoxListRequest request) =>
					{
					},
					(PresentBoxListResponse response) =>
					{
						fsm.GetCommonLoading().Hide();

						// Any result other than RESULT_OK shows the server's detail text, and
						// pressing OK exits the scene.
						if (response.result != (int)ResultCode.RESULT_OK)
						{
							fsm.ShowCommonPopS1Btn(
								response.detail,
								()=>
								{
									Fsm.SendEvent((int) StateEvent.Exit);
								}, "ＯＫ");
						}
						else
						{
							// Clears and refills the shared list in place, so the popup's
							// reference to it stays current. Each entry is built with the server
							// time, read separately for every entry.
							fsm.PresentInfoList.Clear();

							response.presentBoxList.ForEach((data) =>
							{
								fsm.PresentInfoList.Add(new PresentInfo(data, fsm.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime));
							});

							Fsm.SendEvent((int)StateEvent.Finished);
						}
					}, true);
			}
		}

		/// <summary>
		/// 初期化完了
		/// </summary>
		private class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				PresentBoxScene fsm = this.Owner as PresentBoxScene;
				// A missing start parameter, or one of another type, falls back to a default
				// parameter.
				fsm.SceneStartParam = fsm.StartParameter as PresentBoxScene.SceneStartParameter;
				if (fsm.SceneStartParam == null)
				{
					fsm.SceneStartParam = new PresentBoxScene.SceneStartParameter();
				}

				fsm.PresentInfoList = new List<PresentInfo>();
				fsm.ReceivePresentIds = new List<int>();				

				// Called once here and then cleared.
				fsm.SceneStartParam.InitializedCallback();
				fsm.SceneStartParam.InitializedCallback = null;

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// プレゼントボックス状態
		/// </summary>
		private class OpenPresentBoxState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private PresentBoxScene fsm_;
			public override void Enter()
			{
				fsm_ = this.Owner as PresentBoxScene;

				// プレゼントボックスポップアップ
				if (fsm_.PresentBoxPopupUI == null)
				{
					// The popup is loaded and instantiated only on the first entry, kept inactive,
					// and reused on later entries.
					fsm_.PresentBoxPopupUI = GameObject.Instantiate<CpPresentBoxPopup>(Resources.Load<CpPresentBoxPopup>("UI/PresentBox/PresentBoxPopup"));
					fsm_.PresentBoxPopupUI.gameObject.SetActive(false);
					fsm_.AddForeGroundCanvas(fsm_.PresentBoxPopupUI);
				}
				// SetUp runs on every entry so the table shows the latest fetched list. Open is
				// skipped when the popup is already open, as when returning from details or from a
				// receive.
				fsm_.PresentBoxPopupUI.SetUp(fsm_.PresentInfoList, this.OnSelected_Present, this.OnSelected_PresentDetail, this.OnClick_Close);
				if (!fsm_.PresentBoxPopupUI.IsOpened)
				{
					fsm_.PresentBoxPopupUI.Open();
				}
			}

			/// <summary>
			/// 受け取るプレゼントが選択された
			/// </summary>
			/// <param name="present_info_list"></param>
			private void OnSelected_Present(List<PresentInfo> present_info_list)
			{
				// The sound plays even when the list is empty and nothing is sent.
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				if (present_info_list.Count <= 0)
				{
					return;
				}

				// Cleared first so ids from an earlier receive are not sent again.
				fsm_.ReceivePresentIds.Clear();
				present_info_list.ForEach((info) =>
				{
					// プレゼントボックスID
					fsm_.ReceivePresentIds.Add(info.PresentBoxId);
				});

				Fsm.SendEvent((int)StateEvent.ReceivedPresents);
			}

			/// <summary>
			/// プレゼント詳細が選択された
			/// </summary>
			/// <param name="present_info"></param>
			private void OnSelected_PresentDetail(PresentInfo present_info)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				fsm_.DetailPresentInfo = present_info;
				Fsm.SendEvent((int)StateEvent.PresentDetail);
			}

			/// <summary>
			/// 閉じるボタンが押された
			/// </summary>
			private void OnClick_Close()
			{
				// Presses while the popup does not report itself as opened are ignored and send no
				// event.
				if (!fsm_.PresentBoxPopupUI.IsOpened)
				{
					return;
				}
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// プレゼント詳細状態
		/// </summary>
		private class OpenPresentDetailState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private PresentBoxScene fsm_;
			public override void Enter()
			{
				fsm_ = this.Owner as PresentBoxScene;

				// プレゼント詳細ポップアップ
				if (fsm_.PresentDetailPopupUI == null)
				{
					fsm_.PresentDetailPopupUI = GameObject.Instantiate<CpPresentDetailPopup>(Resources.Load<CpPresentDetailPopup>("UI/PresentBox/PresentDetailPopup"));
					fsm_.PresentDetailPopupUI.gameObject.SetActive(false);
					fsm_.AddForeGroundCanvas(fsm_.PresentDetailPopupUI);
				}

				// Shows the present chosen in OpenPresentBoxState. The detail popup is created on
				// first use and reused after that.
				fsm_.PresentDetailPopupUI.Popup(fsm_, fsm_.DetailPresentInfo, OnClose);
			}

			/// <summary>
			/// 閉じるボタンが押された
			/// </summary>
			private void OnClose()
			{
				// Ignored unless the detail popup reports itself as opened.
				if (!fsm_.PresentDetailPopupUI.IsOpened)
				{
					return;
				}
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// プレゼント受け取り状態管理
		/// </summary>
		protected class ReceivedPresentsState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private PresentBoxScene fsm_;
			public override void Enter()
			{
				fsm_ = this.Owner as PresentBoxScene;

				// LOADING開始
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<ReceivedPresentsRequest, ReceivedPresentsResponse>.DoRequest(
					(ReceivedPresentsRequest request) =>
					{
						// プレゼント受取対象IDリスト
						request.UserPresentBoxIdList = fsm_.ReceivePresentIds;
					},
					(ReceivedPresentsResponse response) =>
					{
						fsm_.GetCommonLoading().Hide();

						// A result at or above RESULT_OK applies the accepted assets locally. In
						// every case the server's detail text is shown, and pressing OK goes back
						// to refetching the list.
						if (response.result >= (int)ResultCode.RESULT_OK)
						{
							// ユーザ情報更新
							this.UpdateUserInfo(response.acceptList);
						}
						fsm_.ShowCommonPopS1Btn(
							response.detail,
							() =>
							{
								Fsm.SendEvent((int)StateEvent.Finished);
							}, "ＯＫ");
					}, true);
			}

			/// <summary>
			/// ユーザ情報更新
			/// </summary>
			/// <param name="received_present_list"></param>
			private void UpdateUserInfo(List<PresentAcceptData> received_present_list)
			{
				CpUserInfo user_info = fsm_.GetGameMain().UserInfo;

				// Applies assets one by one. Gem, gil and merit point are assigned from num, so
				// num replaces the held amount, while equipment, faith and other items are added.
				foreach (var param in received_present_list)
				{
					EnumDefine.ASSET_CATEGORY category = (EnumDefine.ASSET_CATEGORY)param.acid;
					// Command and passive abilities are skipped and leave the local user info
					// unchanged. Any category not named in the branches below is added to the item
					// container by asset id.
					if(category == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || category == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
					{
						// コマンドアビリティ、パッシブアビリティは未対応
						continue;
					}
					else if(category == EnumDefine.ASSET_CATEGORY.EQUIP)
					{
						// 装備
						user_info.EquipmentContainer.AddEquipment(new CpEquipmentStatusInfo().ImportReflection(param.equipment));
					}
					else if(category == EnumDefine.ASSET_CATEGORY.FAITH)
					{
						// 加護
						user_info.FaithContainer.AddFaith(param.faith.ufid, param.aid, param.num);
					}
					else if(category == EnumDefine.ASSET_CATEGORY.GEM)
					{
						//魔晶石
						user_info.UserGem.Value = param.num;
					}
					else if (category == EnumDefine.ASSET_CATEGORY.GIL)
					{
						//フォーチュン
						user_info.UserGil.Value = param.num;
					}
					else if (category == EnumDefine.ASSET_CATEGORY.MERIT_POINT)
					{
						//名声
						user_info.UserMeritPoint.Value = (int)param.num;
					}
					else
					{
						// asset
						user_info.ItemContainer.AddItemCount(param.aid, category, param.num);
					}
				}
			}
		}

		
		private class SceneDestroy : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				// Only writes a log line when the scene is destroyed from any state.
				Debug.LogFormat("<color=cyan>[ {0} ] SceneDestroy ###############################</color>", this);
			}
		}
	}
}
