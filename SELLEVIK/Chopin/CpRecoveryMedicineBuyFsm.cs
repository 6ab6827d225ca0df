/*
 * A scene state machine for buying a recovery medicine with crystals. It loads the shop entry and
 * opens the shared buy popup. It checks the possession limit and the crystal balance on the
 * client, then sends the purchase and branches on the server result. When the player lacks
 * crystals it can push the crystal shop scene. Shop data, the selected medicine and the popups
 * live on the FSM object, so states that run later can read them. ApiError receives its follow-up
 * event as the transition parameter, and this decides whether the scene exits or returns to Idle.
 * Leaving the scene invokes the start callback and pops the scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpRecoveryMedicineBuyFsm : CpSceneBaseWithTitlePanelFsm 
	{
		#region 開始時パラメータ
		/// <summary>
		/// Passed in as the scene start parameter. ExitScene invokes its CompleteCallback at most
		/// once.
		/// </summary>
		public class CpSceneStartInfo
		{
			private Action complete_callback_ = null;
			public Action CompleteCallback   { get{return complete_callback_;}   set{complete_callback_ = value;} }
		}
		#endregion

		#region Prefab
		[Tooltip("汎用ショップ購入ポップアップ")]
		[SerializeField]
		private CpCommonShopBuyPopup common_shop_buy_popup_base_ = null;
		#endregion

		#region プロパティ
		public CpCommonShopBuyPopup CommonShopBuyPopupBase { get { return common_shop_buy_popup_base_; } }
		/// <summary>
		/// Made from CommonShopBuyPopupBase in Initialize and reused every time Idle is entered.
		/// </summary>
		public CpCommonShopBuyPopup CommonShopBuyPopup { get; set; }
		/// <summary>
		/// Created lazily by CrystalLack. It is set to null only by CrystalLackClose, after the
		/// close has finished.
		/// </summary>
		public CpCommonPopS2Btn CrystalLackPopup { get; set; }
		public CpSceneStartInfo Param { get; set; }
		public ShopData RecoveryMedicineShopData { get; set; }
		public RecoveryMedicineTable.RecoveryMedicineData BuyRecoveryMedicineData { get; set; }
		public CpUserRecoveryMedicineInfo UserRecoveryMedicineInfo { get; set; }
		/// <summary>
		/// Set from the shop entry's sales_unit. It is used only in the completion message.
		/// </summary>
		public int BuyRecoveryMedicineCount { get; set; }

		private int recovery_medicine_count_limit_ = 0;
		public int RecoveryMedicineCountLimit
		{
			get
			{
				// A stored 0 means the limit has not been loaded yet, so a table value of 0 would
				// be read again on every access.
				if(recovery_medicine_count_limit_ == 0)
				{
					recovery_medicine_count_limit_ = (int)ConstantNumberTablePeer.GetByPk(kRecoveryMedicineCountLimitId).Value;
				}

				return recovery_medicine_count_limit_;
			}
		}
		#endregion

		#region 定数値
		private readonly int kRecoveryMedicineCountLimitId = 97;
		#endregion

		#region 定数定義
		/// <summary>
		/// These are transition triggers. ExitScene and Idle also travel as ApiError's transition
		/// parameter, to choose where ApiError goes next.
		/// </summary>
		private enum StateEvent
		{
			Finished,

			GetShopData,
			Idle,
			PossessionLimitOver,
			CrystalLack,
			BuyRequest,
			Confirm,
			BuyGem,
			ExitScene,

			ApiError,
		}
		#endregion

		#region 初期化処理
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			common_shop_buy_popup_base_ = null;
		}

		/// <summary>
		/// The main path is Initialize, GetShopData, Idle, BuyRequest, Confirm, then back to Idle.
		/// Cancel or the back key in Idle, or OK on the limit popup, goes through ShopBuyPopupClose
		/// to ExitScene. Gem shortages go through CrystalLack, then either BuyGem or
		/// CrystalLackClose, and both return to Idle.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			AddTransition<Initialize,			GetShopData>(				(int)StateEvent.Finished);
			AddTransition<GetShopData,			Idle>(						(int)StateEvent.Finished);
			AddTransition<GetShopData,			ApiError>(					(int)StateEvent.ApiError);
			AddTransition<Idle,					BuyRequest>(				(int)StateEvent.BuyRequest);
			AddTransition<Idle,					CrystalLack>(				(int)StateEvent.CrystalLack);
			AddTransition<Idle,					PossessionLimitOver>(		(int)StateEvent.PossessionLimitOver);
			AddTransition<Idle,					ShopBuyPopupClose>(			(int)StateEvent.Finished);
			AddTransition<BuyRequest,			Confirm>(					(int)StateEvent.Confirm);
			AddTransition<BuyRequest,			CrystalLack>(				(int)StateEvent.CrystalLack);
			AddTransition<BuyRequest,			PossessionLimitOver>(		(int)StateEvent.PossessionLimitOver);
			AddTransition<BuyRequest,			ApiError>(					(int)StateEvent.ApiError);
			AddTransition<Confirm,				Idle>(						(int)StateEvent.Finished);
			AddTransition<PossessionLimitOver,	ShopBuyPopupClose>(			(int)StateEvent.Finished);
			AddTransition<CrystalLack,			BuyGem>(					(int)StateEvent.BuyGem);
			AddTransition<CrystalLack,			CrystalLackClose>(			(int)StateEvent.Finished);
			AddTransition<CrystalLackClose,		Idle>(						(int)StateEvent.Finished);
			AddTransition<BuyGem,				Idle>(						(int)StateEvent.Finished);
			AddTransition<ShopBuyPopupClose,	ExitScene>(					(int)StateEvent.Finished);
			AddTransition<ApiError,				ExitScene>(					(int)StateEvent.ExitScene);
			AddTransition<ApiError,				Idle>(						(int)StateEvent.Idle);

			AddTransition<Idle,					ShopBuyPopupClose>(			(int)CpCommonSceneTransitionEvent.BackKeyPushed);
			AddTransition<CrystalLack,			CrystalLackClose>(			(int)CpCommonSceneTransitionEvent.BackKeyPushed);

			SetStartState<Initialize>();
		}

		protected override float GetCanvasDepth() { return 5.0f; }
		#endregion

		#region 初期化
		protected class Initialize : StateBase
		{
			public override void Enter()
			{
				CpRecoveryMedicineBuyFsm fsm = Owner as CpRecoveryMedicineBuyFsm;

				// シーン開始時のパラメータを保持
				fsm.Param = fsm.StartParameter as CpSceneStartInfo;
				// The start parameter is moved into Param and cleared, so from here on only Param
				// holds it.
				fsm.StartParameter = null;

				if (fsm.CommonShopBuyPopup == null) 
				{
					fsm.CommonShopBuyPopup = GameObject.Instantiate(fsm.CommonShopBuyPopupBase);
					fsm.AddForeGroundCanvas(fsm.CommonShopBuyPopup);
					// The popup is left closed, so the IsOpened check in Idle opens it the first
					// time.
					fsm.CommonShopBuyPopup.Closed();
				}

				Fsm.SendEvent((int)StateEvent.Finished);
			}
			
			public override void Exit()
			{
			}
		}
		#endregion

		#region ショップ情報取得
		protected class GetShopData : StateBase
		{
			private CpRecoveryMedicineBuyFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;

				//ロード表示
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

				// 回復アイテムショップの情報を取得
				CpGetShopDataClient get_shop_data_client = new CpGetShopDataClient();
				// The request runs asynchronously, and the state stays here until
				// OnComplete_Request sends an event.
				get_shop_data_client.DoRequest(CpGetShopDataClient.kFunctionKeyRecoveryMedicine, OnComplete_Request);
			}

			public override void Exit(){}

			private void OnComplete_Request(GetShopDataResponse response)
			{
				//ロード非表示
				fsm_.GetCommonLoading().Hide();

				// On a missing response or a non-zero result, ExitScene is passed as the
				// follow-up. The error popup's OK then leaves the scene.
				if(response == null || response.result != 0 )
				{
					Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.ExitScene);
					return;
				}

				// Picks the shop entry whose function_key matches the key that was requested.
				fsm_.RecoveryMedicineShopData = response.shopList.Find(data => data.function_key == CpGetShopDataClient.kFunctionKeyRecoveryMedicine);

				// The server sends aid as the item id and sales_unit as the quantity per purchase.
				int recovery_medicine_id = Convert.ToInt32(fsm_.RecoveryMedicineShopData.aid);
				// This master record supplies the medicine name for the completion and limit
				// messages.
				fsm_.BuyRecoveryMedicineData = RecoveryMedicineTablePeer.GetDataByPrimarykey(recovery_medicine_id);
				// The user's holdings, which OnClick_OkBtn in Idle checks against the possession
				// limit.
				fsm_.UserRecoveryMedicineInfo = fsm_.GetGameMain().UserInfo.RecoveryMedicineContainer.GetRecoveryMedicineInfo(recovery_medicine_id);
				fsm_.BuyRecoveryMedicineCount = Convert.ToInt32(fsm_.RecoveryMedicineShopData.sales_unit);

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		#endregion

		#region Idle
		protected class Idle : StateBase
		{
			private CpRecoveryMedicineBuyFsm fsm_;
			private IDisposable disposable_OnClickOkEvent_;
			private IDisposable disposable_OnClickCancelEvent_;

			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;

				// 購入ポップアップの設定
				fsm_.CommonShopBuyPopup.SetUp(fsm_,
					new BuyShopItemInfo(EnumDefine.SHOP_BUY_ITEM_TYPE.STAMINA_RECOVERY_ITEM, fsm_.GetGameMain().UserInfo, fsm_.RecoveryMedicineShopData));
				// The subscriptions are disposed in Exit. Without that, each new entry into Idle
				// would add handlers and one click would fire several times.
				disposable_OnClickOkEvent_ = fsm_.CommonShopBuyPopup.OnClickOkEvent.Subscribe(_ => OnClick_OkBtn());
				disposable_OnClickCancelEvent_ = fsm_.CommonShopBuyPopup.OnClickCancelEvent.Subscribe(_ => OnClick_CancelBtn());

				// 購入ポップアップを開く
				if (!fsm_.CommonShopBuyPopup.IsOpened)
				{
					// The popup stays open through BuyRequest and Confirm, so it is opened only
					// when it is closed.
					fsm_.CommonShopBuyPopup.Open();
				}
			}

			public override void Exit()
			{
				if (null != fsm_.CommonShopBuyPopup)
				{
					disposable_OnClickOkEvent_.Dispose();
					disposable_OnClickCancelEvent_.Dispose();
				}
			}

			private void OnClick_CancelBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				// Finished from Idle leads to ShopBuyPopupClose and then ExitScene.
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void OnClick_OkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// アイテム所持数の上限を越えないかチェック
				if(fsm_.UserRecoveryMedicineInfo.PossessionCount >= fsm_.RecoveryMedicineCountLimit)
				{
					Fsm.SendEvent((int)StateEvent.PossessionLimitOver);
					return;
				}
				
				// For example, a balance of 50 against a price of 60 goes to CrystalLack before
				// any request is sent.
				if(fsm_.GetGameMain().UserInfo.CurrentCrystal < fsm_.RecoveryMedicineShopData.price)
				{
					Fsm.SendEvent((int)StateEvent.CrystalLack);
					return;
				}
				
				Fsm.SendEvent((int)StateEvent.BuyRequest);
			}
		}
		#endregion

		#region 購入リクエスト
		protected class BuyRequest : StateBase
		{
			/// <summary>
			/// Any other non-null result falls through to ApiError with Idle as the follow-up.
			/// </summary>
			public enum RESULT_TYPE
			{
				SUCCESS							= 0,				//正常終了
				NOT_ENOUGH_MONEY				= 500,				//金額不足
				LIMIT_OVER						= 1401,				//所持数上限オーバー
			}
			
			private CpRecoveryMedicineBuyFsm fsm_;
			
			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;

				//ロード表示
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<BuyRecoveryMedicineRequest, BuyRecoveryMedicineResponse>.DoRequest(
					(request)=>
					{
						// Only the shop function key is sent. The server decides the item, the
						// price and the quantity.
						request.function_key = fsm_.RecoveryMedicineShopData.function_key;
					}, 
					OnExtendFollowLimitResponse,
					true);
			}

			public override void Exit(){}
			
			private void OnExtendFollowLimitResponse(BuyRecoveryMedicineResponse response)
			{
				//ロード非表示
				fsm_.GetCommonLoading().Hide();
				
				if(response == null)
				{
					// On a missing response the error popup returns to Idle, so the scene stays
					// open.
					Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.Idle);
					return;
				}
				
				if(response.result == (int)RESULT_TYPE.SUCCESS)
				{
					// ユーザ情報を更新
					CpUserInfo user_info = fsm_.GetGameMain().UserInfo;
					// The local user data is updated from the response values: 100 crystals and a
					// price of 30 leave 70. The medicine and number come from the response, and
					// the header is redrawn from the updated data.
					user_info.CurrentCrystal -= response.price;
					user_info.RecoveryMedicineContainer.AddRecoveryMedicine(response.recovery_medicine_id, response.number);
					
					// ヘッダー更新
					fsm_.GetHeader().UpdateParam(user_info);
					
					// 購入完了
					Fsm.SendEvent((int)StateEvent.Confirm);
					return;
				}
				
				if(response.result == (int)RESULT_TYPE.NOT_ENOUGH_MONEY)
				{
					Fsm.SendEvent((int)StateEvent.CrystalLack);
					return;
				}
				
				if(response.result == (int)RESULT_TYPE.LIMIT_OVER)
				{
					Fsm.SendEvent((int)StateEvent.PossessionLimitOver);
					return;
				}
				
				Fsm.SendEvent((int)StateEvent.ApiError, StateEvent.Idle);
			}
		}
		#endregion

		#region 購入確認
		protected class Confirm : StateBase
		{
			private CpRecoveryMedicineBuyFsm fsm_;
			private CpCommonPopS1Btn popup_;

			/// <summary>
			/// For example, name X and count 3 produce "X", a line break, and then "を3個購入しました".
			/// </summary>
			private readonly string kBuyCompleteFormat = "{0}\nを{1}個購入しました";
			
			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;
				
				// popup_ is set to null in Exit, so each entry into Confirm instantiates a new
				// popup.
				if(popup_ == null)
				{
					popup_ = GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}
				
				popup_.SetUp(
					string.Format(kBuyCompleteFormat, fsm_.BuyRecoveryMedicineData.Name, fsm_.BuyRecoveryMedicineCount),
					"ＯＫ");
				// The handler is removed in Exit so it does not stay attached to the popup.
				popup_.OnClickOkEvent += OnClick_PopupOkBtn;
				popup_.Open();
			}
			
			public override void Exit()
			{
				if(popup_ != null)
				{
					popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
					popup_ = null;
				}
			}
			
			private void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				
				popup_.Close();
				
				// Finished returns to Idle, where the buy popup is set up again with the updated
				// balance and holdings.
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		#endregion

		#region アイテム所持数の上限を超えた場合
		protected class PossessionLimitOver : StateBase
		{
			private CpRecoveryMedicineBuyFsm fsm_;
			private CpCommonPopS1Btn popup_;

			private readonly string kLimitOverText = "{0} の所持数が{1}を超える為\nキャンセルされました";
				
			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;
				
				if(popup_ == null)
				{
					popup_ = GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
					popup_.gameObject.name = "PossessionLimitOver";
					fsm_.AddForeGroundCanvas(popup_);
				}
				
				popup_.SetUp(
					string.Format(kLimitOverText, fsm_.BuyRecoveryMedicineData.Name, fsm_.RecoveryMedicineCountLimit),
					"ＯＫ");
				popup_.OnClickOkEvent += OnClick_PopupOkBtn;
				popup_.Open();
			}
			
			public override void Exit()
			{
				if(popup_ != null)
				{
					popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
					popup_ = null;
				}
			}
			
			private void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				
				popup_.Close();

				// Finished from this state goes to ShopBuyPopupClose and then ExitScene, so
				// reaching the limit ends the scene.
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		#endregion

		#region ジェム不足
		protected class CrystalLack : StateBase
		{
			private CpRecoveryMedicineBuyFsm fsm_;
			
			private readonly string kTitle = "ジェム購入の確認";
			private readonly string kBodyText = "ジェムが足りません\nジェムを購入しますか？";
			private readonly string kBtnLabel = "はい";
			
			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;
				
				// The popup is kept on the FSM so that CrystalLackClose, a separate state, can
				// close it.
				if(fsm_.CrystalLackPopup == null)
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

			public override void Exit()
			{
				if(fsm_.CrystalLackPopup != null)
				{
					fsm_.CrystalLackPopup.OnClickCancelEvent -= OnClick_PopupCancelBtn;
					fsm_.CrystalLackPopup.OnClickOkEvent -= OnClick_PopupOkBtn;
				}
			}
			
			/// <summary>
			/// The popup is not closed here. Finished, like the back key, leads to
			/// CrystalLackClose, which closes it before returning to Idle.
			/// </summary>
			private void OnClick_PopupCancelBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				//Idleに戻る
				Fsm.SendEvent((int)StateEvent.Finished);
			}
			
			private void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				
				// Closed without waiting for the close to finish. The reference is kept and reused
				// the next time this state is entered.
				fsm_.CrystalLackPopup.Close();
				
				Fsm.SendEvent((int)StateEvent.BuyGem);
			}
		}

		protected class CrystalLackClose : StateBase
		{
			private CpRecoveryMedicineBuyFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;
				// The reference is cleared and Idle is entered only after the close completes.
				fsm_.CrystalLackPopup.Close(OnCompleteClose_CrystalLackPopup);
			}

			private void OnCompleteClose_CrystalLackPopup()
			{
				fsm_.CrystalLackPopup = null;
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		#endregion

		#region ジェム購入
		protected class BuyGem : StateBase
		{
			public override void Enter()
			{
				CpRecoveryMedicineBuyFsm fsm = Owner as CpRecoveryMedicineBuyFsm;
				
				CpCrystalBuySceneFsm.SceneParam param = new CpCrystalBuySceneFsm.SceneParam();
				param.CompleteCallback = OnFinishCrystalBuy;
				param.ExecuteType = CpCrystalBuySceneFsm.SceneParam.EXECUTE_TYPE.LIST;
				param.DisplayType = CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE.NORMAL;

				// The crystal shop runs as a pushed scene. Its completion callback sends Finished,
				// which returns this machine to Idle.
				fsm.PushScene("CrystalBuy", param, false);
			}
			
			public override void Exit()
			{}

			private void OnFinishCrystalBuy()
			{
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		#endregion

		#region 購入ポップアップ終了
		protected class ShopBuyPopupClose : StateBase
		{
			public override void Enter()
			{
				CpRecoveryMedicineBuyFsm fsm = Owner as CpRecoveryMedicineBuyFsm;
				
				// ExitScene is entered only after the buy popup has finished closing.
				fsm.CommonShopBuyPopup.Close(()=>{Fsm.SendEvent((int)StateEvent.Finished);});
			}
		}

		protected class ExitScene : StateBase
		{
			public override void Enter()
			{
				CpRecoveryMedicineBuyFsm fsm = Owner as CpRecoveryMedicineBuyFsm;
				
				// Param is set to null after the call, so the callback cannot run a second time
				// before PopScene.
				if(fsm.Param != null && fsm.Param.CompleteCallback != null)
				{
					fsm.Param.CompleteCallback();
					fsm.Param = null;
				}
				
				fsm.PopScene();
			}
		}
		#endregion

		#region APIエラー
		protected class ApiError : StateBase
		{
			private CpRecoveryMedicineBuyFsm fsm_;
			private CpCommonPopS1Btn popup_;

			private StateEvent next_state_event_;
		
			public override void Enter()
			{
				fsm_ = Owner as CpRecoveryMedicineBuyFsm;
				// This is the second argument given to SendEvent by the state that raised the
				// error, and it is either ExitScene or Idle.
				next_state_event_ = (StateEvent)Fsm.TransitionParameter;

				if(popup_ == null)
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
				if(popup_ != null)
				{
					popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
					popup_ = null;
				}
			}
			
			private void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// The follow-up event is sent only after the popup has finished closing.
				popup_.Close(OnCompleteClose_Popup);
			}

			private void OnCompleteClose_Popup()
			{
				Fsm.SendEvent((int)next_state_event_);
			}
		}
		#endregion
	}
}
