/*
 * Runs a modal scene where the player spends gems to raise their follow limit. It is built as a
 * state machine whose nested states each show one popup or make one server call, then send an
 * event. Initialize reads the start parameter and clones the purchase popup, GetShopData fetches
 * the matching shop entry, and Idle shows the offer and checks the cap and gem balance locally
 * before ExtendRequest asks the server. Results lead to a confirmation, a gem-shortage prompt that
 * can push the gem shop, a cap notice or an error popup. The purchase popup and shortage popup are
 * held on the scene object so they outlive individual states.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using MiniJSON;
using System;
using UniRx;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpFollowLimitExtendFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Primary key of the constant-table row whose value GameFollowLimitCount reads as the
		/// game-wide follow cap.
		/// </summary>
		readonly int kFollowLimitCountId = 59;

		/// <summary>
		/// プレハブのやつ
		/// 複製元としてのみ使用
		/// </summary>
		[SerializeField, Tooltip("汎用ショップ購入ポップアップ")]
		CpCommonShopBuyPopup common_shop_buy_popup_base_;

		/// <summary>
		/// 汎用ショップ購入ポップアップ
		/// </summary>
		public CpCommonShopBuyPopup CommonShopBuyPopup { get; set; }

		/// <summary>
		/// ジェム不足ポップアップ
		/// </summary>
		public CpCommonPopS2Btn CrystalLackPopup { get; set; }

		/// <summary>
		/// Template only: Initialize instantiates it once into CommonShopBuyPopup, and OnDestroy
		/// drops this reference.
		/// </summary>
		public CpCommonShopBuyPopup CommonShopBuyPopupBase
		{
			get { return common_shop_buy_popup_base_; }
		}

		/// <summary>
		/// Set by Initialize from StartParameter, read by GetShopData for the extension size, and
		/// cleared by ExitScene once its callback has run.
		/// </summary>
		public CpSceneStartParameter Param { get; set; }

		/// <summary>
		/// Shop entry found by GetShopData; sales_unit is the number of follow slots added and
		/// price the gem cost, read by Idle, ExtendRequest and Confirm.
		/// </summary>
		public ShopData ExtendShopData { get; set; }

		int game_follow_limit_count_;
		/// <summary>
		/// Loaded lazily from the constant table and cached. Zero doubles as the not-loaded marker,
		/// so a stored value of zero is re-read on every access.
		/// </summary>
		public int GameFollowLimitCount 
		{ 
			get
			{
				if (game_follow_limit_count_ == 0)
				{
					var v = ConstantNumberTablePeer.GetByPk(kFollowLimitCountId);
					game_follow_limit_count_ = (int)v.Value;
				}
				return game_follow_limit_count_;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			common_shop_buy_popup_base_ = null;
		}

		/// <summary>
		/// Finished is reused by most states, so its meaning depends on the current state: from
		/// Idle it means the player cancelled, from Confirm that the success popup was dismissed.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<Initialize, GetShopData>((int)StateEvent.Finished);
			state_machine_.AddTransition<GetShopData, Idle>((int)StateEvent.Finished);
			// ApiError takes its follow-up event from the transition parameter: GetShopData passes
			// ExitScene, ExtendRequest passes Idle, matching the two exits registered below.
			state_machine_.AddTransition<GetShopData, ApiError>((int)StateEvent.ApiError);
			state_machine_.AddTransition<Idle, ExtendRequest>((int)StateEvent.ExtendRequest);
			state_machine_.AddTransition<Idle, MaxFollowLimitOver>((int)StateEvent.MaxFollowLimitOver);
			state_machine_.AddTransition<Idle, CrystalLack>((int)StateEvent.CrystalLack);
			state_machine_.AddTransition<Idle, ExtendPopupClose>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExtendRequest, Confirm>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExtendRequest, CrystalLack>((int)StateEvent.CrystalLack);
			state_machine_.AddTransition<ExtendRequest, MaxFollowLimitOver>((int)StateEvent.MaxFollowLimitOver);
			state_machine_.AddTransition<ExtendRequest, ApiError>((int)StateEvent.ApiError);
			state_machine_.AddTransition<Confirm, Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<MaxFollowLimitOver, ExtendPopupClose>((int)StateEvent.Finished);
			state_machine_.AddTransition<CrystalLack, BuyGem>((int)StateEvent.BuyGem);
			state_machine_.AddTransition<CrystalLack, CrystalLackClose>((int)StateEvent.Finished);
			state_machine_.AddTransition<CrystalLackClose, Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<BuyGem, Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExtendPopupClose, ExitScene>((int)StateEvent.Finished);
			state_machine_.AddTransition<ApiError, ExitScene>((int)StateEvent.ExitScene);
			state_machine_.AddTransition<ApiError, Idle>((int)StateEvent.Idle);

			// No state here sends -100; it leads Idle and CrystalLack to the same closing states
			// their Finished events do.
			state_machine_.AddTransition<Idle, ExtendPopupClose>(-100);
			state_machine_.AddTransition<CrystalLack, CrystalLackClose>(-100);

			state_machine_.SetStartState<Initialize>();
		}

		protected override float GetCanvasDepth()
		{
			return 5f;
		}

		/// <summary>
		/// Passed in as StartParameter. ExpandType picks which shop entry is requested, and
		/// ExitScene invokes CompleteCallback just before popping the scene.
		/// </summary>
		public class CpSceneStartParameter
		{
			public enum EXTEND_TYPE
			{
				NONE,
				ADD_5,
				ADD_25,
			}

			EXTEND_TYPE expand_type_;
			Action complete_callback_;

			public EXTEND_TYPE ExpandType
			{
				get { return expand_type_; }
				set { expand_type_ = value; }
			}

			public Action CompleteCallback
			{
				get { return complete_callback_; }
				set { complete_callback_ = value; }
			}
		}

		enum StateEvent
		{
			Finished,
			GetShopData,
			Idle,
			MaxFollowLimitOver,
			CrystalLack,
			ExtendRequest,
			Confirm,
			BuyGem,
			ExitScene,
			ApiError,
		}

		/// <summary>
		/// Shows the network error popup and, once its close animation has finished, sends the
		/// event stored on entry. Exit nulls popup_, so the next entry instantiates a fresh popup.
		/// </summary>
		protected class ApiError : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;
			private CpCommonPopS1Btn popup_;
			private StateEvent next_state_event_;

			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;

				// The value given as the second argument of SendEvent when entering this state.
				next_state_event_ = (StateEvent)fsm_.state_machine_.TransitionParameter;

				if (popup_ == null)
				{
					popup_ = GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}
				popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");
				popup_.OnClickOkEvent += OnClick_PopupOkBtn;
				popup_.Open();
			}

			public override void Exit()
			{
				if (popup_ != null)
				{
					popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
					popup_ = null;
				}
			}

			void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close(() => ExitState_());
			}

			void ExitState_()
			{
				Fsm.SendEvent((int)next_state_event_);
			}
		}

		/// <summary>
		/// Pushes the gem shop scene in list mode. When that scene reports completion, Finished
		/// returns to Idle, which rebuilds the offer with the updated gem count.
		/// </summary>
		protected class BuyGem : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpFollowLimitExtendFsm;
				var param = new CpCrystalBuySceneFsm.SceneParam();
				param.CompleteCallback = OnFinishCrystalBuy;
				param.ExecuteType = CpCrystalBuySceneFsm.SceneParam.EXECUTE_TYPE.LIST;
				param.DisplayType = CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE.NORMAL;
				fsm.PushScene("CrystalBuy", param);
			}

			public override void Exit()
			{

			}

			void OnFinishCrystalBuy()
			{
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Reports a successful extension. It runs after ExtendRequest has already applied the new
		/// limit, so the old value is recovered by subtraction: a max of 60 with sales_unit 5
		/// displays 55→60.
		/// </summary>
		protected class Confirm : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;
			private CpCommonPopS1Btn popup_;
			readonly string kExtendCompleteText = "フォロー上限数を拡張しました\nフォロー上限数:{0}→{1}";

			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;

				CpUserInfo user_info = fsm_.GetGameMain().UserInfo;

				if (popup_ == null)
				{
					popup_ = GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}
				popup_.SetUp(String.Format(
					kExtendCompleteText,
					user_info.MaxFollowLimitCount - System.Convert.ToInt32(fsm_.ExtendShopData.sales_unit),
					user_info.MaxFollowLimitCount
					), "ＯＫ");
				popup_.OnClickOkEvent += OnClick_PopupOkBtn;
				popup_.Open();
			}

			public override void Exit()
			{
				if (popup_ != null)
				{
					popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
					popup_ = null;
				}
			}

			void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// Close is not awaited here; Finished goes straight back to Idle, which keeps the
				// purchase popup open and refreshes it.
				popup_.Close();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Asks whether to buy gems. The popup is stored on the scene so CrystalLackClose can close
		/// it. Cancel leaves it open for CrystalLackClose, while OK closes it immediately and moves
		/// to BuyGem, keeping the instance for reuse on the next visit.
		/// </summary>
		protected class CrystalLack : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;

			readonly string kTitle = "ジェム購入の確認";
			readonly string kBodyText = "ジェムが足りません\nジェムを購入しますか？";
			readonly string kBtnLabel = "はい";

			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;
				if (fsm_.CrystalLackPopup == null)
				{
					fsm_.CrystalLackPopup = GameObject.Instantiate(fsm_.GetCommonPopS2Btn());
					fsm_.CrystalLackPopup.gameObject.name = "CrystalLackPopup";
					fsm_.AddForeGroundCanvas(fsm_.CrystalLackPopup);
				}
				fsm_.CrystalLackPopup.SetUp(kTitle, kBodyText, kBtnLabel, "キャンセル");
				fsm_.CrystalLackPopup.OnClickCancelEvent += OnClick_PopupCancelBtn;
				fsm_.CrystalLackPopup.OnClickOkEvent += OnClick_PopupOkBtn;
				fsm_.CrystalLackPopup.Open();
			}

			/// <summary>
			/// Only unhooks the handlers; closing and releasing the popup is left to
			/// CrystalLackClose or the OK handler.
			/// </summary>
			public override void Exit()
			{
				if (fsm_.CrystalLackPopup != null)
				{
					fsm_.CrystalLackPopup.OnClickCancelEvent -= OnClick_PopupCancelBtn;
					fsm_.CrystalLackPopup.OnClickOkEvent -= OnClick_PopupOkBtn;
				}
			}

			void OnClick_PopupCancelBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// ジェム不足ポップアップを閉じる
				fsm_.CrystalLackPopup.Close();
				// ジェム購入へ
				Fsm.SendEvent((int)StateEvent.BuyGem);
			}
		}

		/// <summary>
		/// Waits for the shortage popup to finish closing, then clears the reference so the next
		/// CrystalLack entry creates a new one.
		/// </summary>
		protected class CrystalLackClose : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;
				fsm_.CrystalLackPopup.Close(OnCompleteClose_CrystalLackPopup);
			}

			void OnCompleteClose_CrystalLackPopup()
			{
				fsm_.CrystalLackPopup = null;
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Runs the caller's callback before PopScene, then clears Param so the callback cannot run
		/// a second time.
		/// </summary>
		protected class ExitScene : StateBase
		{
			public override void Enter()
			{
				CpFollowLimitExtendFsm fsm = Owner as CpFollowLimitExtendFsm;

				if (fsm.Param != null && fsm.Param.CompleteCallback != null)
				{
					fsm.Param.CompleteCallback();
					fsm.Param = null;
				}
				fsm.PopScene();
			}
		}

		/// <summary>
		/// Closes the shared purchase popup and only advances to ExitScene when the close animation
		/// completes.
		/// </summary>
		protected class ExtendPopupClose : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpFollowLimitExtendFsm;
				fsm.CommonShopBuyPopup.Close(() => Fsm.SendEvent((int)StateEvent.Finished));
			}
		}

		protected class ExtendRequest : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;

			/// <summary>
			/// Server result codes compared against response.result; any other non-zero code is
			/// handled as a generic API error.
			/// </summary>
			public enum RESULT_TYPE
			{
				SUCCESS = 0,
				NOT_ENOUGH_MONEY = 500,
				LIMIT_OVER = 702,
			}

			/// <summary>
			/// A loading overlay covers the screen during the request and is hidden first thing in
			/// the response handler.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
				GenericClient<ExtendFollowLimitRequest, ExtendFollowLimitResponse>.DoRequest(
					(ExtendFollowLimitRequest request) =>
					{
						request.extend_number = System.Convert.ToInt32(fsm_.ExtendShopData.sales_unit);
					},
					OnExtendFollowLimitResponse,
					true
				);
			}

			public override void Exit()
			{
			}

			void OnExtendFollowLimitResponse(ExtendFollowLimitResponse response)
			{
				fsm_.GetCommonLoading().Hide();
				// A null response is treated as a failed call; after the error popup the flow
				// returns to Idle rather than leaving the scene.
				if (response == null)
				{
					Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.Idle);
				}
				else
				{
					if (response.result == (int)RESULT_TYPE.SUCCESS)
					{
						// ジェムを減らして上限値拡張
						var user_info = fsm_.GetGameMain().UserInfo;
						// Mirrors the server-side change locally. UserFollowLimitNumber must be
						// raised before RecalcMaxFollowCount so that Confirm reads the new
						// MaxFollowLimitCount, and the header is refreshed to show the lower gem
						// count.
						user_info.CurrentCrystal -= fsm_.ExtendShopData.price;
						user_info.UserFollowLimitNumber += System.Convert.ToInt32(fsm_.ExtendShopData.sales_unit);
						user_info.RecalcMaxFollowCount();
						fsm_.GetHeader().UpdateParam(user_info);
						Fsm.SendEvent((int)StateEvent.Finished);
					}
					else if (response.result == (int)RESULT_TYPE.NOT_ENOUGH_MONEY)
					{
						Fsm.SendEvent((int)StateEvent.CrystalLack);
					}
					else if (response.result == (int)RESULT_TYPE.LIMIT_OVER)
					{
						Fsm.SendEvent((int)StateEvent.MaxFollowLimitOver);
					}
					else
					{
						Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.Idle);
					}
				}
			}
		}

		/// <summary>
		/// Requests the shop list under the function key for the 5 or 25 extension. A null response
		/// or a non-zero result shows the error popup and then ends the scene.
		/// </summary>
		protected class GetShopData : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;
			private CpGetShopDataClient api_client_;

			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
				api_client_ = new CpGetShopDataClient();
				if (fsm_.Param.ExpandType == CpSceneStartParameter.EXTEND_TYPE.ADD_5)
				{
					api_client_.DoRequest(CpGetShopDataClient.kFunctionKeyExtendFollow5, OnComplete_Request);
				}
				else if (fsm_.Param.ExpandType == CpSceneStartParameter.EXTEND_TYPE.ADD_25)
				{
					api_client_.DoRequest(CpGetShopDataClient.kFunctionKeyExtendFollow25, OnComplete_Request);
				}
			}

			public override void Exit()
			{
			}

			void OnComplete_Request(GetShopDataResponse response)
			{
				fsm_.GetCommonLoading().Hide();
				if (response == null || response.result != 0)
				{
					Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.ExitScene);
				}
				else
				{
					// Looks up the entry with the same function key that was requested; List.Find
					// returns null when no entry matches.
					fsm_.ExtendShopData = response.shopList.Find(d => d.function_key == (fsm_.Param.ExpandType == CpSceneStartParameter.EXTEND_TYPE.ADD_5 ? CpGetShopDataClient.kFunctionKeyExtendFollow5 : CpGetShopDataClient.kFunctionKeyExtendFollow25));
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}

		/// <summary>
		/// Shows the purchase offer. It is re-entered after Confirm, CrystalLackClose, BuyGem and
		/// ApiError; each entry sets up the popup with current user data and subscribes again, and
		/// Open is called only if the popup is not already showing.
		/// </summary>
		protected class Idle : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;
			private CpUserInfo user_info_;
			int extend_follow_count_;
			IDisposable ok_event_;
			IDisposable cancel_event_;

			readonly string kPopupTitleFormat = "フォロー上限数の拡張";
			readonly string kPopupDescriptionFormat = "ジェムｘ{0}を消費して\nフォロー上限数を{1}人拡張しますか？";
			readonly string kPopupPossessionNote = "現在のフォロー上限数";
			readonly string kPopupOkButtonLabel = "拡張する";

			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;
				user_info_ = fsm_.GetGameMain().UserInfo;
				extend_follow_count_ = Convert.ToInt32(fsm_.ExtendShopData.sales_unit);

				// ポップアップへ表示内容を設定
				fsm_.CommonShopBuyPopup.SetUp(fsm_, new BuyShopItemInfo(EnumDefine.SHOP_BUY_ITEM_TYPE.FOLLOW_LIMIT_ADD, user_info_, fsm_.ExtendShopData));

				ok_event_ = fsm_.CommonShopBuyPopup.OnClickOkEvent.Subscribe(_ => OnClick_OkBtn());
				cancel_event_ = fsm_.CommonShopBuyPopup.OnClickCancelEvent.Subscribe(_ => OnClick_CancelBtn());

				if (!fsm_.CommonShopBuyPopup.IsOpened)
				{
					fsm_.CommonShopBuyPopup.Open();
				}
			}

			/// <summary>
			/// Disposing both subscriptions keeps the handlers from stacking up and firing twice
			/// after Idle is re-entered.
			/// </summary>
			public override void Exit()
			{
				if (fsm_.CommonShopBuyPopup != null)
				{
					ok_event_.Dispose();
					cancel_event_.Dispose();
				}
			}

			void OnClick_CancelBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// Local pre-checks before contacting the server. With a cap of 100 and a current max
			/// of 80, adding 25 gives 105 &gt; 100 and shows the cap notice, while adding 5 passes
			/// on to the gem check. The first condition also catches an extension of zero once the
			/// cap is reached. The server can still reject with codes 500 or 702.
			/// </summary>
			void OnClick_OkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// 現在のフォロー上限数が最大フォロー上限数以上 or 拡張後のフォロー上限数が最大フォロー上限数 を超えていたら拡張できないという旨のポップアップ
				if (user_info_.MaxFollowLimitCount >= fsm_.GameFollowLimitCount ||
					user_info_.MaxFollowLimitCount + extend_follow_count_ > fsm_.GameFollowLimitCount)
				{
					Fsm.SendEvent((int)StateEvent.MaxFollowLimitOver);
				}
				else if (user_info_.CurrentCrystal < fsm_.ExtendShopData.price)
				{
					Fsm.SendEvent((int)StateEvent.CrystalLack);
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.ExtendRequest);
				}
			}
		}

		/// <summary>
		/// Moves StartParameter into Param and clears it. It also clones the purchase popup once
		/// and puts it in its closed state, so Idle's IsOpened check opens it.
		/// </summary>
		protected class Initialize : StateBase
		{
			public override void Enter()
			{
				CpFollowLimitExtendFsm fsm = Owner as CpFollowLimitExtendFsm;
				fsm.Param = fsm.StartParameter as CpSceneStartParameter;
				fsm.StartParameter = null;
				// インスタンスの複製
				if (fsm.CommonShopBuyPopup == null)
				{
					fsm.CommonShopBuyPopup = GameObject.Instantiate(fsm.CommonShopBuyPopupBase);
					fsm.AddForeGroundCanvas(fsm.CommonShopBuyPopup);
					fsm.CommonShopBuyPopup.Closed();
				}

				Fsm.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit()
			{
			}
		}

		/// <summary>
		/// Tells the player the cap would be exceeded. Its Finished leads through ExtendPopupClose
		/// to ExitScene, so hitting the cap ends the scene.
		/// </summary>
		protected class MaxFollowLimitOver : StateBase
		{
			private CpFollowLimitExtendFsm fsm_;
			private CpCommonPopS1Btn popup_;

			readonly string kMaxFollowLimitOverText = "フォロー上限数が{0}を超える為\nキャンセルされました";

			public override void Enter()
			{
				fsm_ = Owner as CpFollowLimitExtendFsm;

				if (popup_ == null)
				{
					popup_ = GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}
				popup_.SetUp(String.Format(kMaxFollowLimitOverText, fsm_.GameFollowLimitCount), "ＯＫ");
				popup_.OnClickOkEvent += OnClick_PopupOkBtn;
				popup_.Open();
			}

			public override void Exit()
			{
				if (popup_ != null)
				{
					popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
					popup_ = null;
				}
			}

			void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}
