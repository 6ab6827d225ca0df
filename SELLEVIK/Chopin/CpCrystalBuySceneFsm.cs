/*
 * Drives the crystal purchase scene as a state machine whose transition table maps each state and
 * integer event to the next state. A run starts by creating the shared panels and requiring a
 * birth year and month when the user has none. It then clears any pending store transaction, loads
 * the product list, prices it through the store and waits for the user to pick an item. A pick
 * leads through a detail popup and a minors' confirmation into the purchase. The outer class holds
 * the state shared by the nested states (product lists, selection, panels, age limit, birth input)
 * plus the age and error-message helpers they call.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin {

/// <summary>
/// クリスタル購入
/// </summary>
public class CpCrystalBuySceneFsm : CpSceneBaseWithTitlePanelFsm
{
	/// <summary>
	/// ステートのイベント定義
	/// </summary>
	private enum StateEvent {
		/// <summary>
		/// Event ids are sent through the machine as ints, and the same id leads to different
		/// states depending on the current state. For example, CrystalBuy sent from
		/// RetryTransactionCheck reaches GetPurchaseList, but sent from GetPurchaseList it reaches
		/// CrystalBuy. All values are zero or above, so they cannot clash with the negative
		/// interrupt ids used in the table.
		/// </summary>
		Finished,
		Initialize,						// 初期化
		Idle,							// 処理無し
		PlatformAccountCheck,			// プラットフォームアカウント有無チェック
		RetryTransactionCheck,			// リトライトランザクション有無チェック
		CrystalBuy,						// クリスタル購入画面
		CrystalBuyDetail,				// クリスタル購入詳細画面
		CrystalBuyConfirmAge,			// 年齢別購入確認
		CrystalBuyProcess,				// クリスタル購入処理
		FundsSettlement,				// 資金決済法に関する記載ポップ
		SpecifiedCommercial,			// 特定商取引法に関する記載ポップ
		BirthRegisterCheck,				// 生年月登録の要不要checkのステート (ユーザ情報の生年月 = 0 → 生年月入力に)
		BirthRegisterInput,				// 生年月登録のステート
		BirthRegisterConfirm,			// 生年月登録確認のステート
		BirthRegisterResult,			// 生年月登録結果のステート
		BirthRegisterInvalidDate,		// 無効な生年月エラー
		BirthRegisterRequest,           // 生年月登録リクエスト
	}

	/// <summary>
	/// Matched against the int popType of each commit result entry: Rank selects the rank-up popup,
	/// Job selects the job level-up popup, and any other value is skipped.
	/// </summary>
	private enum PopType {
		None,
		Rank,
		Job,
	}

	/// <summary>
	/// Prefab for the crystal list screen; Initialize instantiates it once per scene.
	/// </summary>
	[SerializeField, Tooltip("ShopCrystalPrefab")]
	private CpShopCrystalBuy shop_crystal_prefab_ = null;
	/// <summary>
	/// Prefab for the purchase detail popup; CrystalBuyDetail instantiates it on its first entry.
	/// </summary>
	[SerializeField, Tooltip("購入詳細")]
	private CpShopCrystalDetail shop_crystal_detail_base_ = null;

	/// <summary>
	/// Birth input, confirm and result prefabs are instantiated lazily by their states, so a user
	/// who already has a birth year and month never creates them.
	/// </summary>
	[SerializeField, Tooltip("誕生年月入力")]
	private CpShopBirthRegisterInput birth_regist_input_prefab_ = null;
	[SerializeField, Tooltip("誕生年月確認")]
	private CpShopBirthRegisterConfirm birth_regist_confirm_prefab_ = null;
	[SerializeField, Tooltip("誕生年月結果")]
	private CpShopBirthRegisterResult birth_regist_result_prefab_ = null;

	/// <summary>
	/// One agreement popup instance is shared by the funds-settlement and specified-commercial
	/// states; whichever of them runs first creates it.
	/// </summary>
	[SerializeField, Tooltip("共通規約ポップアップ")]
	private CpCommonAgreementPopup common_agreement_window_prefab_ = null;

	[SerializeField, Tooltip("ジョブレベルアップポップアップ")]
	private ShopJobLvupDetail job_lv_up_popup_prefab_ = null;
	[SerializeField, Tooltip("ユーザーランクアップポップアップ")]
	private ShopRankupDetail user_rank_up_popup_prefab_ = null;

	/// <summary>
	/// Age thresholds: users at or above adult_age_ count as adults, and younger users get one of
	/// two spending limits from AgePurchaseLimitCheck.
	/// </summary>
	private readonly int adult_age_ = 20;
	private readonly int purchase_limit_age1_ = 15;
	private readonly int purchase_limit_age2_ = 19;
	/// <summary>
	/// Limit values that AgePurchaseLimitCheck copies into PurchaseLimit; the minors' amount text
	/// shows that limit.
	/// </summary>
	private readonly int purchase_limit_value1_ = 5000;
	private readonly int purchase_limit_value2_ = 30000;
	private readonly string currency_code_ = "JPY";

	/// <summary>
	/// Set by Initialize from the start parameter, or a default SceneParam when none was given, so
	/// later states can read it without a null check.
	/// </summary>
	public SceneParam SceneParameter { get; set; }
	/// <summary>
	/// Birth year and month being entered; they persist across the input, confirm, request and
	/// result states, and the request sends them to the server.
	/// </summary>
	public int BirthYearForRegistration { get; set; }
	public int BirthMonthForRegistration { get; set; }
	/// <summary>
	/// Recomputed each time CrystalBuy is entered from the user's current age, and shown only in
	/// the minors' amount text.
	/// </summary>
	public int PurchaseLimit { get; set; }
	public int PurchaseAmount { get; set; }

	public CpShopCrystalBuy ShopCrystalBuyUI { get; set; }
	public CpShopCrystalDetail ShopCrystalDetailUI { get; set; }
	public CpCommonAgreementPopup CpCommonAgreementUI { get; set; }
	public CpShopBirthRegisterInput BirthRegistInputUI { get; set; }
	public CpShopBirthRegisterConfirm BirthRegistConfirmUI { get; set; }
	public CpShopBirthRegisterResult BirthRegistResultUI { get; set; }
	public ShopJobLvupDetail ShopJobLvupDetailUI { get; set; }
	public ShopRankupDetail ShopRankupDetailUI { get; set; }

	/// <summary>
	/// Flat lists filled by GetPurchaseList; PurchaseDetails holds the detail rows of every
	/// purchase together, linked to their purchase through PurchaseId.
	/// </summary>
	public List<PurchaseData> PurchaseDatas { get; set; }
	public List<PurchaseDetailData> PurchaseDetails { get; set; }

	/// <summary>
	/// Rebuilt by CrystalBuySetUp with one entry per PurchaseData; SelectedJemPurchaseInfo is the
	/// entry the user tapped, and CrystalBuyProcess reads it.
	/// </summary>
	public List<JemPurchaseInfo> JemPurchaseInfoList { get; set; }
	public JemPurchaseInfo SelectedJemPurchaseInfo { get; set; }

	/// <summary>
	/// Start parameter supplied by whoever opens the scene. It decides whether products come from
	/// the server (LIST) or from the lists inside it (DIRECT), and it carries the callbacks run at
	/// scene start and end.
	/// </summary>
	public class SceneParam
	{
		/// <summary>
		/// Sent to the server as its int value in the purchase list request to choose which
		/// products are listed.
		/// </summary>
		public enum DISPLAY_TYPE : int
		{
			NORMAL = 1,
			GUELLIRA = 2,
			TICKET = 3,
		}

		/// <summary>
		/// LIST fetches products from the server and shows the list screen. DIRECT uses this
		/// parameter's lists, jumps straight to the detail of the first product, and leaves the
		/// scene after that purchase or cancel.
		/// </summary>
		public enum EXECUTE_TYPE : int
		{
			LIST = 1,
			DIRECT = 2,
		}

		/// <summary>
		/// Callbacks default to a dummy function so that Initialize and Finish can invoke them
		/// without checking for null.
		/// </summary>
		public SceneParam() {
			ExecuteType = EXECUTE_TYPE.LIST;
			DisplayType = DISPLAY_TYPE.NORMAL;
			InitializedCallback = CpChopinGameUtility.DummyFunction;
			CompleteCallback = CpChopinGameUtility.DummyFunction;
		}

		public System.Action InitializedCallback { get; set; }
		public System.Action CompleteCallback { get; set; }

		public EXECUTE_TYPE ExecuteType { get; set; }
		public DISPLAY_TYPE DisplayType { get; set; }

		/// <summary>
		/// Read only in DIRECT mode; GetPurchaseList puts these very lists into the FSM's fields,
		/// not copies.
		/// </summary>
		public List<PurchaseData> PurchaseDatas = new List<PurchaseData>();
		public List<PurchaseDetailData> PurchaseDetails = new List<PurchaseDetailData>();
	}

	/// <summary>
	/// 初期化を行います
	/// </summary>
	protected override void InitStateTableImpl_()
	{
		// 遷移テーブルを作成します.
		AddTransition<Initialize, BirthRegisterCheck>((int)StateEvent.Finished);
		// Birth check branches: no birth data leads to input, otherwise it goes on to the
		// pending-transaction check.
		AddTransition<BirthRegisterCheck, BirthRegisterInput>((int)StateEvent.BirthRegisterInput);
		AddTransition<BirthRegisterCheck, RetryTransactionCheck>((int)StateEvent.Finished);

		// ------ 生年月未登録の場合、生年月登録から進む ------
		// 生年月入力
		AddTransition<BirthRegisterInput, BirthRegisterInputClose>((int)StateEvent.Finished);

		AddTransition<BirthRegisterInput, BirthRegisterConfirm>((int)StateEvent.BirthRegisterConfirm);
		AddTransition<BirthRegisterInput, BirthRegisterInvalidDate>((int)StateEvent.BirthRegisterInvalidDate);

		AddTransition<BirthRegisterInputClose, Finish>((int)StateEvent.Finished);

		// 生年月確認
		AddTransition<BirthRegisterConfirm, BirthRegisterConfirmClose>((int)StateEvent.Finished);

		AddTransition<BirthRegisterConfirm, BirthRegisterRequest>((int)StateEvent.BirthRegisterRequest);
		AddTransition<BirthRegisterConfirmClose, BirthRegisterInput>((int)StateEvent.BirthRegisterInput);
		AddTransition<BirthRegisterInvalidDate, BirthRegisterInput>((int)StateEvent.BirthRegisterInput);

		AddTransition<BirthRegisterResult, RetryTransactionCheck>((int)StateEvent.Finished);
		// A failed birth registration returns to the confirm popup so the same values can be sent
		// again.
		AddTransition<BirthRegisterRequest, BirthRegisterResult>((int)StateEvent.BirthRegisterResult);
		AddTransition<BirthRegisterRequest, BirthRegisterConfirm>((int)StateEvent.BirthRegisterConfirm);

		// ------ リトライトランザクションの確認 ------
		AddTransition<RetryTransactionCheck, GetPurchaseList>((int)StateEvent.CrystalBuy);
		// RetryTransactionCheck sends Finished only after a retry error popup, so such an error
		// leaves the scene.
		AddTransition<RetryTransactionCheck, Finish>((int)StateEvent.Finished);

		// Product list loaded goes on to the buy screen; a server error leads to Finish.
		AddTransition<GetPurchaseList, CrystalBuy>((int)StateEvent.CrystalBuy);
		AddTransition<GetPurchaseList, Finish>((int)StateEvent.Finished);

		// Finished from the buy screen is its close button; CrystalBuyClose animates the screen
		// away before the scene ends.
		AddTransition<CrystalBuy, CrystalBuyClose>((int)StateEvent.Finished);

		AddTransition<CrystalBuy, FundsSettlement>((int)StateEvent.FundsSettlement);
		AddTransition<CrystalBuy, SpecifiedCommercial>((int)StateEvent.SpecifiedCommercial);

		// The buy screen and the detail popup loop until the user either buys or cancels.
		AddTransition<CrystalBuy, CrystalBuyDetail>((int)StateEvent.CrystalBuyDetail);
		AddTransition<CrystalBuyDetail, CrystalBuy>((int)StateEvent.CrystalBuy);
		AddTransition<CrystalBuyDetail, CrystalBuyConfirmAge>((int)StateEvent.CrystalBuyConfirmAge);
		AddTransition<CrystalBuyDetail, Finish>((int)StateEvent.Finished);

		// Finished from the age confirmation is the minors' cancel, which returns to the detail
		// popup.
		AddTransition<CrystalBuyConfirmAge, CrystalBuyDetail>((int)StateEvent.Finished);
		AddTransition<CrystalBuyConfirmAge, CrystalBuyProcess>((int)StateEvent.CrystalBuyProcess);
		AddTransition<CrystalBuyClose, Finish>((int)StateEvent.Finished);

		// After a purchase in LIST mode the list is fetched again through GetPurchaseList, so the
		// screen shows fresh products.
		AddTransition<CrystalBuyProcess, GetPurchaseList>((int)StateEvent.CrystalBuy);
		AddTransition<CrystalBuyProcess, Finish>((int)StateEvent.Finished);

		// Each legal popup closes through its own close state and then returns to the buy screen.
		AddTransition<FundsSettlement, FundsSettlementClose>((int)StateEvent.Finished);
		AddTransition<FundsSettlementClose, CrystalBuy>((int)StateEvent.Finished);
		AddTransition<SpecifiedCommercial, SpecifiedCommercialClose>((int)StateEvent.Finished);
		AddTransition<SpecifiedCommercialClose, CrystalBuy>((int)StateEvent.Finished);

		// ------ 割り込み遷移（バックキー） ------
		AddTransition<CrystalBuy, CrystalBuyClose>(-100);
		// These back-key transitions use the negative id -100, which cannot clash with the
		// StateEvent values; CrystalBuy, the two legal popups and both birth popups route it to
		// their close states.
		AddTransition<FundsSettlement, FundsSettlementClose>(-100);
		AddTransition<SpecifiedCommercial, SpecifiedCommercialClose>(-100);
		AddTransition<BirthRegisterInput, BirthRegisterInputClose>(-100);
		AddTransition<BirthRegisterConfirm, BirthRegisterConfirmClose>(-100);

		// ------ 割り込み遷移（シーン破棄時） ------
		AddAnyTransition<SceneDestroy>(-2);

		// 開始Stateを登録します。
		SetStartState<Initialize>();
	}

	/// <summary>
	/// Depth value handed to the base scene class for this scene's canvas.
	/// </summary>
	protected override float GetCanvasDepth() {
		return 5.0f;
	}

	/// <summary>
	/// Accepts a birth year and month only if the month is in 1..12, the year is positive, and the
	/// whole-year age counted from the 1st of that month to the server's current local time is from
	/// 1 to 100.
	/// </summary>
	public bool IsValidDate(int year, int month) {
		if (year <= 0 || month <= 0 || month > 12) {
			return false;
		}

		// Server time is in Unix seconds; converting it to a local DateTime keeps the age check
		// off the device clock.
		CpServerTimeUpdater server_time = GetGameMain().GetComponent<CpServerTimeUpdater>();
		System.DateTime local_datetime = CpGlobalTime.kUnixEpoch.AddSeconds(System.Convert.ToDouble(server_time.ServerTime)).ToLocalTime();
		System.DateTime user_birth = new System.DateTime(year, month, 1);
		// Rounded to the nearest whole day; a month that is still in the future gives a negative
		// count.
		int total_days = System.Convert.ToInt32((local_datetime - user_birth).TotalDays);
		// total_days / 365 is integer division before Floor, so 7300 days gives 20 years and 364
		// days gives 0.
		int years = System.Convert.ToInt32(Mathf.Floor(total_days / 365));

		// Zero or fewer years rejects a birth month in the future or less than a year ago.
		if (years <= 0) {
			return false;
		}

		if (years > 100) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Stores the spending limit for the given age: 15 or below gets the first limit, 16 to 19 the
	/// second, and 20 or above gets 0. For example, age 17 fails the first test and passes the
	/// second, giving the second limit.
	/// </summary>
	public void AgePurchaseLimitCheck(int user_age) {
		// Reset first so that the adult path leaves 0 rather than a value from an earlier call.
		PurchaseLimit = 0;
		if (user_age <= purchase_limit_age1_) {
			PurchaseLimit = purchase_limit_value1_;
		}
		else if (user_age <= purchase_limit_age2_) {
			PurchaseLimit = purchase_limit_value2_;
		}
	}

	/// <summary>
	/// True at adult_age_ or above; CrystalBuy uses it to pick the amount text, and
	/// CrystalBuyConfirmAge uses it to skip the minors' confirmation.
	/// </summary>
	public bool GetAdultUserFlag(int user_age) {
		return (user_age >= adult_age_) ? true : false;
	}

	public string GetCurrencyCode() {
		return currency_code_;
	}

	/// <summary>
	/// Builds the text for error popups. An empty or null message falls back to the base class
	/// network error text. When a status code is given it is appended on a new line as "[ Error : X
	/// ]", where X is the enum value's name.
	/// </summary>
	public string GetCrystalBuyErrorMessage(CpPurchaseModuleStatusCode? status_code = null, string error_message = null) {
		if (string.IsNullOrEmpty(error_message)) {
			error_message = GetNetworkErrMsg();
		}
		if (!status_code.HasValue) {
			return error_message;
		}
		error_message = string.Format("{0}\n[ Error : {1} ]", error_message, status_code);
		return error_message;
	}

	/// <summary>
	/// Shows the rank-up and job level-up popups listed in the commit response one after another.
	/// With no option list it only runs the callback.
	/// </summary>
	public void ShowCommitResultPopUp(System.Action callback, PurchaseCommitResponse response) {
		if (response.option != null) {
			// The options are copied into a queue so that each popup's close handler can dequeue
			// the next entry.
			var queue = new Queue<PurchaseResultInfo>(response.option);
			ShowCommitResultPopUpImpl(queue, callback);
		}
		else if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Takes one entry per call. For a rank or job entry it plays a sound, fills and shows the
	/// matching popup, and the popup's close action calls back in here for the next entry. Entries
	/// of any other type are skipped by calling in again at once. Recursive calls pass a null
	/// callback, so the callback runs only from the outermost call.
	/// </summary>
	private void ShowCommitResultPopUpImpl(Queue<PurchaseResultInfo> queue, System.Action callback) {
		if (queue.Count > 0) {
			PurchaseResultInfo data = queue.Dequeue();
			if (data.popType == (int)PopType.Rank) {
				PlaySE(CpSoundEnum.kSeFieldRankUp);
				ShopRankupDetailUI.SetUp(data);
				ShopRankupDetailUI.ShowPopUp(
					() => {
						ShowCommitResultPopUpImpl(queue, callback: null);
					},
					() => {
						PlaySE(CpSoundEnum.kOkSoundId);
					}
				);
			}
			else if (data.popType == (int)PopType.Job) {
				PlaySE(CpSoundEnum.kSeFieldRankJing);
				ShopJobLvupDetailUI.SetUp(data);
				ShopJobLvupDetailUI.ShowPopUp(
					() => {
						ShowCommitResultPopUpImpl(queue, callback: null);
					},
					() => {
						PlaySE(CpSoundEnum.kOkSoundId);
					}
				);
			}
			else {
				ShowCommitResultPopUpImpl(queue, callback: null);
			}
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// ステート:リトライトランザクションの確認用
	/// </summary>
	protected class RetryTransactionCheck : StateBase, ICpPurchaseRetryCheckListener, ICpPurchaseListener
	{
#region ICpPurchaseRetryCheckListenerインターフェースメソッド
		/// <summary>
		/// The store found a pending transaction: after the user taps OK the purchase is retried,
		/// and its result comes back through the ICpPurchaseListener methods below. With none
		/// pending, the flow goes straight on to loading the product list.
		/// </summary>
		public void OnRetryCheckResult(bool is_exist) {
			fsm_.GetCommonLoading().Hide();
			if (is_exist) {
				fsm_.ShowCommonPopS1Btn(
					TextTablePeer.GetText(TextTablePeer.KEY.JEM_PURCHASE_RETRY_TRANSACTION_CHECK),
					DoRetryPurchase,
					"ＯＫ");
			}
			else {
				GoToNext();
			}
		}

		/// <summary>
		/// Any failure of the retry check itself ends the scene after the popup.
		/// </summary>
		public void OnPurchaseRetryErr(CpPurchaseModuleStatusCode status_code, string error_message) {
			fsm_.GetCommonLoading().Hide();
			fsm_.ShowCommonPopS1Btn(
				fsm_.GetCrystalBuyErrorMessage(status_code, error_message),
				OnClick_RetryPurchaseErrorPopupOkBtn,
				"ＯＫ");
		}
#endregion

#region ICpPurchaseListenerインターフェースメソッド
		/// <summary>
		/// A recovered purchase first shows its rank and job popups, then forces a save data reload
		/// before the product list is loaded.
		/// </summary>
		public void OnPurchaseSuccess(PurchaseCommitResponse response)
		{
			fsm_.GetCommonLoading().Hide();
			fsm_.ShowCommitResultPopUp(DoRequestForceLoad, response);

		}

		/// <summary>
		/// Two codes are not shown as errors: "not exist" and duplication both go on to the product
		/// list, and duplication first clears the stored purchase. Every other code shows a popup
		/// and then leaves the scene.
		/// </summary>
		public void OnPurchaseError(CpPurchaseModuleStatusCode status_code, string error_message)
		{
			fsm_.GetCommonLoading().Hide();

			if (status_code == CpPurchaseModuleStatusCode.RetryPurchaseNotExistErr) {
				GoToNext();
			}
			else if (status_code == CpPurchaseModuleStatusCode.DaltalorDuplicationErr) {
				purchase_module_.ClearPurchase();
				GoToNext();
			}
			else {
				fsm_.ShowCommonPopS1Btn(fsm_.GetCrystalBuyErrorMessage(status_code, error_message),
					OnClick_RetryPurchaseErrorPopupOkBtn,
					"ＯＫ");
			}
		}

		/// <summary>
		/// Sends again the commit that failed, using the transaction id and receipt saved by
		/// OnPurchaseCommitErr.
		/// </summary>
		private void DoRetryCommit() {
			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			purchase_module_.PurchaseCommitRetry(bridge_trans_id_, receipt_data_);
		}

		/// <summary>
		/// The id and receipt are saved so the OK button can retry the commit, and it can be
		/// retried as often as it keeps failing.
		/// </summary>
		public void OnPurchaseCommitErr(string bridgeTransId, Valvador.NpPurchaseReceiptData receiptData, string error_message) {
			fsm_.GetCommonLoading().Hide();
			bridge_trans_id_ = bridgeTransId;
			receipt_data_ = receiptData;
			fsm_.ShowCommonPopS1Btn(fsm_.GetCrystalBuyErrorMessage(null, error_message),
				DoRetryCommit,
				"ＯＫ");
		}
#endregion

		/// <summary>
		/// Set in Enter; none of the callbacks below can run before Enter has started the check.
		/// </summary>
		private CpCrystalBuySceneFsm fsm_;
		private CpPurchaseModule purchase_module_;
		private Valvador.NpPurchaseReceiptData receipt_data_;
		private string bridge_trans_id_ = string.Empty;

		/// <summary>
		/// Entering starts the check at once; the rest of the state is driven by the purchase
		/// module's listener callbacks.
		/// </summary>
		public override void Enter()
		{
			fsm_ = Owner as CpCrystalBuySceneFsm;
			purchase_module_ = fsm_.GetGameMain().PurchaseModule;
			DoRetryTransactionCheck();
		}

		private void GoToNext() {
			Fsm.SendEvent((int)StateEvent.CrystalBuy);
		}

		private void DoRetryTransactionCheck() {
			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			purchase_module_.RetryTransactionCheck(this);
		}

		private void DoRetryPurchase() {
			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			purchase_module_.RetryPurchase(this);
		}

		private void OnClick_RetryPurchaseErrorPopupOkBtn()
		{
			Fsm.SendEvent((int)StateEvent.Finished);
		}

		/// <summary>
		/// Reloads save data after a recovered purchase; on failure the popup's OK calls this
		/// again, so the reload repeats until it succeeds.
		/// </summary>
		private void DoRequestForceLoad() {
			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			fsm_.RequestForceLoad(OnCompleteGetSaveData);
		}

		private void OnCompleteGetSaveData(bool is_success, string message) {
			fsm_.GetCommonLoading().Hide();
			if (!is_success) {
				fsm_.ShowCommonPopS1Btn(fsm_.GetCrystalBuyErrorMessage(null, message),
					DoRequestForceLoad,
					"ＯＫ");
				return;
			}
			GoToNext();
		}
	}

	/// <summary>
	/// 購入対象取得
	/// </summary>
	protected class GetPurchaseList : StateBase
	{
		/// <summary>
		/// Assigned in Enter and later used by OnComplete.
		/// </summary>
		private CpCrystalBuySceneFsm fsm_;

		/// <summary>
		/// Fills PurchaseDatas and PurchaseDetails and then sends CrystalBuy, which leads to the
		/// buy screen. DIRECT mode takes the lists from the scene parameter without calling the
		/// server; LIST mode requests them from the server.
		/// </summary>
		public override void Enter()
		{
			fsm_ = Owner as CpCrystalBuySceneFsm;

			// シーンパラメータから取得するかサーバから取得するかで分ける
			if (fsm_.SceneParameter.ExecuteType == SceneParam.EXECUTE_TYPE.DIRECT) {
				// シーンパラメータから取る
				fsm_.PurchaseDatas = fsm_.SceneParameter.PurchaseDatas ?? new List<PurchaseData>();
				fsm_.PurchaseDetails = fsm_.SceneParameter.PurchaseDetails ?? new List<PurchaseDetailData>();

				// Sent within Enter itself, since no request is pending in DIRECT mode.
				Fsm.SendEvent((int)StateEvent.CrystalBuy);
			}
			else {
				// サーバから取る

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// The lists are emptied before the request, because the state is re-entered after
				// each LIST-mode purchase and would otherwise add duplicates. This relies on
				// Initialize having created them.
				fsm_.PurchaseDatas.Clear();
				fsm_.PurchaseDetails.Clear();
				// The request lambda copies the display type into the request; OnComplete receives
				// the response.
				GenericClient<PurchaseListRequest, PurchaseListResponse>.DoRequest(
					request => {
						// DISPLAY_TYPE is sent as its int value (1 to 3).
						request.displayType = (int)fsm_.SceneParameter.DisplayType;
					},
					OnComplete, true);
			}
		}

		private void OnComplete(PurchaseListResponse res)
		{
			fsm_.GetCommonLoading().Hide();
			// A nonzero result shows the server's detail text and then leaves the scene.
			if (res.result != 0) {
				fsm_.ShowCommonPopS1Btn(res.detail,
					() => { Fsm.SendEvent((int)StateEvent.Finished); },
					"ＯＫ");
				return;
			}
			// Flattens the response: each purchase adds one PurchaseData, and its detail rows are
			// appended to the single PurchaseDetails list. Two purchases with three detail rows
			// each give 2 PurchaseDatas and 6 PurchaseDetails.
			res.purchaseList.ForEach(purchase_data => {
				fsm_.PurchaseDatas.Add(new PurchaseData()
				{
					PurchaseId = purchase_data.purchase_id,
					ProductTitle = purchase_data.product_title,
					ProductId = purchase_data.product_id,
					PurchaseBonusId = purchase_data.purchase_bonus_id,
					Description = purchase_data.description,
					ImagePath = purchase_data.image_path,
					ThumbnailPath = purchase_data.thumbnail_path,
					TitleColor = purchase_data.title_color,
				});
				purchase_data.purchaseDetailList.ForEach(purchase_detail_data => {
					fsm_.PurchaseDetails.Add(new PurchaseDetailData()
					{
						PurchaseId = purchase_detail_data.purchase_id,
						PayNumber = purchase_detail_data.pay_number,
						FreeNumber = purchase_detail_data.free_number,
					});
				});
			});
			Fsm.SendEvent((int)StateEvent.CrystalBuy);
		}
	}

	/// <summary> 
	/// シーン初期化
	/// </summary>
	protected class Initialize : StateBase
	{
		/// <summary>
		/// Sets up the shared state, then sends Finished to go on to the birth check.
		/// </summary>
		public override void Enter()
		{
			CpCrystalBuySceneFsm fsm = Owner as CpCrystalBuySceneFsm;
			// A missing or wrongly typed start parameter falls back to a default SceneParam (LIST,
			// NORMAL, dummy callbacks).
			fsm.SceneParameter = fsm.StartParameter as SceneParam ?? new SceneParam();

			// The lists are created here because later states add to and clear them without
			// checking for null.
			fsm.JemPurchaseInfoList = new List<JemPurchaseInfo>();
			fsm.PurchaseDatas = new List<PurchaseData>();
			fsm.PurchaseDetails = new List<PurchaseDetailData>();

			// Each panel is created, put on the foreground canvas and placed in its closed state,
			// so nothing shows until a state opens it.
			fsm.ShopCrystalBuyUI = Instantiate(fsm.shop_crystal_prefab_);
			fsm.AddForeGroundCanvas(fsm.ShopCrystalBuyUI);
			fsm.ShopCrystalBuyUI.Closed();

			fsm.ShopJobLvupDetailUI = Instantiate(fsm.job_lv_up_popup_prefab_);
			fsm.AddForeGroundCanvas(fsm.ShopJobLvupDetailUI);
			fsm.ShopJobLvupDetailUI.Closed();

			fsm.ShopRankupDetailUI = Instantiate(fsm.user_rank_up_popup_prefab_);
			fsm.AddForeGroundCanvas(fsm.ShopRankupDetailUI);
			fsm.ShopRankupDetailUI.Closed();

			// アプリ起動時
			fsm.SceneParameter.InitializedCallback();
			// Set to null after the call so the start callback runs only once; calling it a second
			// time would throw.
			fsm.SceneParameter.InitializedCallback = null;

			Fsm.SendEvent((int)StateEvent.Finished);
		}
	}

	/// <summary>
	/// シーン開始
	/// </summary>
	protected class CrystalBuy : StateBase, ICpRequestProductsListener
	{
		/// <summary>
		/// Owner cast to this FSM type, cached in Enter for the handlers.
		/// </summary>
		private new CpCrystalBuySceneFsm fsm_;
		private CpUserInfo user_info_;
		/// <summary>
		/// Callback kept until the store answers; OnRequestProductsSuccess runs it once and then
		/// clears it.
		/// </summary>
		private System.Action complete_get_price_;

		/// <summary>
		/// Recomputes the age limit, refreshes the amount text, then shows loading while store
		/// prices are requested; the screen is built in OnCompletePriceList.
		/// </summary>
		public override void Enter() {
			fsm_ = Owner as CpCrystalBuySceneFsm;
			user_info_ = fsm_.GetGameMain().UserInfo;

			// Age comes from the user info using the server time component, so the limit follows
			// the server clock.
			fsm_.AgePurchaseLimitCheck(user_info_.GetUserAge(fsm_.GetGameMain().GetComponent<CpServerTimeUpdater>()));
			PurchaseAmountTextUpdate();

			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			GetPriceList(OnCompletePriceList);
		}

		/// <summary>
		/// Handlers are removed on exit so that the buy screen's buttons do nothing while another
		/// state is active.
		/// </summary>
		public override void Exit() {
			fsm_.ShopCrystalBuyUI.OnClickFundsSettlementEvent -= OnClickFundsSettlementBtn;
			fsm_.ShopCrystalBuyUI.OnClickSpecifiedCommercialEvent -= OnClickSpecifiedCommercialBtn;
			fsm_.ShopCrystalBuyUI.OnClickCloseEvent -= OnClickCloseBtn;
			fsm_.ShopCrystalBuyUI.ChoicedEvent -= OnClickCellBuyBtn;
		}

		/// <summary>
		/// Collects the ProductId of each PurchaseData and asks the store for their details; the
		/// answer arrives through OnRequestProductsSuccess or OnRequestProductsError.
		/// </summary>
		private void GetPriceList(System.Action callback) {
			complete_get_price_ = callback;
			List<string> product_ids = new List<string>();
			fsm_.PurchaseDatas.ForEach(data => {
				product_ids.Add(data.ProductId);
			});
			// With no products, success is called at once with an empty list, so the callback runs
			// inside Enter and no store call is made.
			if (product_ids.Count > 0) {
				fsm_.GetGameMain().PurchaseModule.RequestProductsDetail(product_ids, this);
			}
			else {
				// クリスタルが0件なら、Google/Appleのストアには問い合わせない
				OnRequestProductsSuccess(new List<CpPurchaseProductData>());
			}
		}

		/// <summary>
		/// An empty product list still builds the screen, but only after the sold-out popup's OK.
		/// </summary>
		private void OnCompletePriceList() {
			fsm_.GetCommonLoading().Hide();
			if (fsm_.PurchaseDatas.Count > 0) {
				CrystalBuySetUp();
			}
			else {
				fsm_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.JEM_SOLD_OUT),
					CrystalBuySetUp,
					"ＯＫ");
			}
		}

		/// <summary>
		/// Pairs every PurchaseData with the store's product data for the same ProductId, fills the
		/// screen, wires the buttons, and either jumps to the detail (DIRECT) or opens the list.
		/// </summary>
		private void CrystalBuySetUp() {
			fsm_.JemPurchaseInfoList.Clear();
			// Each entry is marked as buyable.
			fsm_.PurchaseDatas.ForEach(data => {
				fsm_.JemPurchaseInfoList.Add(
					new JemPurchaseInfo(data, GetPurchaseData(data.ProductId), buy_flag: true));
			});

			// replace event handler
			fsm_.ShopCrystalBuyUI.SetUp(fsm_.JemPurchaseInfoList);
			// Handlers are removed before being added, because the state is re-entered from the
			// detail and legal popups and each entry would otherwise add another copy.
			fsm_.ShopCrystalBuyUI.OnClickFundsSettlementEvent -= OnClickFundsSettlementBtn;
			fsm_.ShopCrystalBuyUI.OnClickSpecifiedCommercialEvent -= OnClickSpecifiedCommercialBtn;
			fsm_.ShopCrystalBuyUI.OnClickCloseEvent -= OnClickCloseBtn;
			fsm_.ShopCrystalBuyUI.ChoicedEvent -= OnClickCellBuyBtn;
			fsm_.ShopCrystalBuyUI.OnClickFundsSettlementEvent += OnClickFundsSettlementBtn;
			fsm_.ShopCrystalBuyUI.OnClickSpecifiedCommercialEvent += OnClickSpecifiedCommercialBtn;
			fsm_.ShopCrystalBuyUI.OnClickCloseEvent += OnClickCloseBtn;
			fsm_.ShopCrystalBuyUI.ChoicedEvent += OnClickCellBuyBtn;

			// Hidden again here because this method is also reached through the sold-out popup.
			fsm_.GetCommonLoading().Hide();

			// DIRECT mode selects the first product without opening the list screen.
			if (fsm_.SceneParameter.ExecuteType == SceneParam.EXECUTE_TYPE.DIRECT) {
				// いきなり購入詳細へ
				OnClickCellBuyBtn(fsm_.JemPurchaseInfoList.First());

			}
			else if (!fsm_.ShopCrystalBuyUI.activeSelf) {
				// いきなり購入詳細に行く場合、下の画面は表示しない
				fsm_.ShopCrystalBuyUI.Open();
			}
		}

		private List<PurchaseDetailData> GetDetailList(int purchase_id) {
			List<PurchaseDetailData> ret = new List<PurchaseDetailData>();
			fsm_.PurchaseDetails.ForEach(detail => {
				if (detail.PurchaseId == purchase_id) {
					ret.Add(detail);
				}
			});
			return ret;
		}

		/// <summary>
		/// Products the store did not return get an empty CpPurchaseProductData instead of null.
		/// </summary>
		private CpPurchaseProductData GetPurchaseData(string product_id) {
			return fsm_.GetGameMain().PurchaseProductDataList
				.Find(product => product.ProductId == product_id)
				?? new CpPurchaseProductData(); // 見つからなかったら空を返す
		}

#region ICpRequestProductsListenerインターフェースメソッド
		/// <summary>
		/// Replaces the game-wide product data list, and a null list is stored as empty. The saved
		/// callback is cleared after use, so a repeated success does not build the screen twice.
		/// </summary>
		public void OnRequestProductsSuccess(List<CpPurchaseProductData> productDataList) {
			fsm_.GetGameMain().PurchaseProductDataList = productDataList ?? new List<CpPurchaseProductData>();
			if (complete_get_price_ != null) {
				complete_get_price_();
				complete_get_price_ = null;
			}
		}

		/// <summary>
		/// A store error shows the error text and leaves the scene.
		/// </summary>
		public void OnRequestProductsError(CpPurchaseModuleStatusCode status_code, string error_message) {
			fsm_.GetCommonLoading().Hide();
			fsm_.ShowCommonPopS1Btn(fsm_.GetCrystalBuyErrorMessage(status_code, error_message),
				() => { Fsm.SendEvent((int)StateEvent.Finished); },
				"ＯＫ");
		}
#endregion

		private void OnClickFundsSettlementBtn() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			Fsm.SendEvent((int)StateEvent.FundsSettlement);
		}

		private void OnClickSpecifiedCommercialBtn() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			Fsm.SendEvent((int)StateEvent.SpecifiedCommercial);
		}

		/// <summary>
		/// Ignored while the list screen is inactive, for example in DIRECT mode where the list is
		/// never opened.
		/// </summary>
		private void OnClickCloseBtn() {
			if (fsm_.ShopCrystalBuyUI.activeSelf) {
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Adults see the purchase amount only; minors also see their PurchaseLimit as a second
		/// format argument.
		/// </summary>
		public void PurchaseAmountTextUpdate() {
			string crystal_possible_str = string.Empty;

			if (fsm_.GetAdultUserFlag(user_info_.GetUserAge(fsm_.GetGameMain().GetComponent<CpServerTimeUpdater>()))) {
				crystal_possible_str = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.JEM_PURCHASE_AMOUNT_ADULT), fsm_.PurchaseAmount);
			}
			else {
				crystal_possible_str = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.JEM_PURCHASE_AMOUNT_MINOR), fsm_.PurchaseAmount, fsm_.PurchaseLimit);
			}
			fsm_.ShopCrystalBuyUI.SetPossibleStr(crystal_possible_str);
		}

		/// <summary>
		/// Stores the choice for the detail and purchase states, then moves to the detail.
		/// </summary>
		private void OnClickCellBuyBtn(JemPurchaseInfo info) {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.SelectedJemPurchaseInfo = info;
			Fsm.SendEvent((int)StateEvent.CrystalBuyDetail);
		}
	}

	/// <summary>
	/// ステート: ユーザー情報の生年月が0/0かどうかで、生年月入力を必要とするか否か判断する
	/// </summary>
	protected class BirthRegisterCheck : StateBase {
		/// <summary>
		/// Birth data counts as missing only when both year and month are 0; any other pair skips
		/// registration.
		/// </summary>
		public override void Enter() {
			var fsm = Owner as CpCrystalBuySceneFsm;
			var user_info = fsm.GetGameMain().UserInfo;
			if (user_info.UserBirthYear == 0
				&& user_info.UserBirthMonth == 0) {
				Fsm.SendEvent((int)StateEvent.BirthRegisterInput);
			}
			else {
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}

	/// <summary>
	/// ステート: 生年月入力
	/// </summary>
	protected class BirthRegisterInput : StateBase {
		private CpCrystalBuySceneFsm fsm_;
		/// <summary>
		/// Per state instance, so the defaults are applied only on the first entry. Later entries,
		/// after an invalid-date popup or a confirm cancel, keep what the user typed.
		/// </summary>
		private bool inited_ = false;
		/// <summary>
		/// Starting values shown in the input popup before the user edits anything.
		/// </summary>
		private int default_year_ = 1980;
		private int default_month_ = 1;

		/// <summary>
		/// Creates the input popup the first time, attaches handlers, and fills the popup with the
		/// current values. It opens the popup only if it is not already open, because after an
		/// invalid date it stayed open.
		/// </summary>
		public override void Enter() {
			fsm_ = Owner as CpCrystalBuySceneFsm;

			if (!this.inited_) {
				this.inited_ = true;
				fsm_.BirthYearForRegistration = default_year_;
				fsm_.BirthMonthForRegistration = default_month_;
			}

			if (fsm_.BirthRegistInputUI == null) {
				fsm_.BirthRegistInputUI = GameObject.Instantiate(fsm_.birth_regist_input_prefab_);
				fsm_.AddForeGroundCanvas(fsm_.BirthRegistInputUI);
				fsm_.BirthRegistInputUI.Closed();
			}

			// Added on every entry and removed in Exit, so exactly one set of handlers is attached
			// while this state is active.
			fsm_.BirthRegistInputUI.OnClickCancelEvent += OnClick_PopupCancelBtn;
			fsm_.BirthRegistInputUI.OnClickOkEvent += OnClick_PopupOkBtn;
			fsm_.BirthRegistInputUI.OnEndEditEvent += OnEnd_EditEvent;
			fsm_.BirthRegistInputUI.SetUp(fsm_.BirthYearForRegistration, fsm_.BirthMonthForRegistration);

			if (!fsm_.BirthRegistInputUI.IsOpened) {
				fsm_.BirthRegistInputUI.Open();
			}
		}

		/// <summary>
		/// The null check covers an exit before the popup was ever created.
		/// </summary>
		public override void Exit() {
			if (fsm_.BirthRegistInputUI != null) {
				fsm_.BirthRegistInputUI.OnClickCancelEvent -= OnClick_PopupCancelBtn;
				fsm_.BirthRegistInputUI.OnClickOkEvent -= OnClick_PopupOkBtn;
				fsm_.BirthRegistInputUI.OnEndEditEvent -= OnEnd_EditEvent;
			}
		}

		/// <summary>
		/// A valid date closes the popup and then moves to confirm. An invalid one shows the error
		/// state while the input popup stays open.
		/// </summary>
		private void OnClick_PopupOkBtn()
		{
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);

			// 年月が無効であればエラー表示
			if (fsm_.IsValidDate(fsm_.BirthYearForRegistration, fsm_.BirthMonthForRegistration)) {
				fsm_.BirthRegistInputUI.Close(() => {
					Fsm.SendEvent((int)StateEvent.BirthRegisterConfirm);
				});
			}
			else {
				Fsm.SendEvent((int)StateEvent.BirthRegisterInvalidDate);
			}
		}

		/// <summary>
		/// Cancel sends Finished, which goes through BirthRegisterInputClose to Finish, so the
		/// scene ends without any purchase.
		/// </summary>
		private void OnClick_PopupCancelBtn()
		{
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Finished);
		}

		/// <summary>
		/// Each edit stores the year and month at once; OK validates whatever was stored last.
		/// </summary>
		private void OnEnd_EditEvent(int year, int month) {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.BirthYearForRegistration = year;
			fsm_.BirthMonthForRegistration = month;
		}
	}

	/// <summary>
	/// ステート: 生年月入力ポップクローズ
	/// </summary>
	protected class BirthRegisterInputClose : StateBase {
		/// <summary>
		/// The scene ends only after the close finishes, by sending Finished from the close
		/// callback.
		/// </summary>
		public override void Enter() {
			var fsm = Owner as CpCrystalBuySceneFsm;
			fsm.BirthRegistInputUI.Close(() => {
				Fsm.SendEvent((int)StateEvent.Finished);
			});
		}
	}

	/// <summary>
	/// ステート: 無効な年月入力エラー
	/// </summary>
	protected class BirthRegisterInvalidDate : StateBase {
		private static readonly string kInvalidDateMessage = "無効な生年月です";

		/// <summary>
		/// Shows the fixed message; OK returns to input, where the values entered so far are kept.
		/// </summary>
		public override void Enter() {
			var fsm = Owner as CpCrystalBuySceneFsm;
			fsm.ShowCommonPopS1Btn(kInvalidDateMessage, OnClick_InvalidDateOkEvent, "ＯＫ");
		}

		private void OnClick_InvalidDateOkEvent() {
			Fsm.SendEvent((int)StateEvent.BirthRegisterInput);
		}
	}

	/// <summary>
	/// ステート: 生年月入力の確認
	/// </summary>
	protected class BirthRegisterConfirm : StateBase {
		private CpCrystalBuySceneFsm fsm_;

		/// <summary>
		/// The popup is created once and then reused. Handlers are added here and removed in Exit,
		/// and the popup shows the values being registered.
		/// </summary>
		public override void Enter() {
			fsm_ = Owner as CpCrystalBuySceneFsm;

			if (fsm_.BirthRegistConfirmUI == null) {
				fsm_.BirthRegistConfirmUI = GameObject.Instantiate(fsm_.birth_regist_confirm_prefab_);
				fsm_.AddForeGroundCanvas(fsm_.BirthRegistConfirmUI);
			}

			fsm_.BirthRegistConfirmUI.OnClickCancelEvent += OnClickPopupCancelEvent;
			fsm_.BirthRegistConfirmUI.OnClickOkEvent += OnClick_PopupOkBtn;
			fsm_.BirthRegistConfirmUI.SetUp(fsm_.BirthYearForRegistration, fsm_.BirthMonthForRegistration);

			fsm_.BirthRegistConfirmUI.Open();
		}

		public override void Exit() {
			if (fsm_.BirthRegistConfirmUI != null) {
				fsm_.BirthRegistConfirmUI.OnClickCancelEvent -= OnClickPopupCancelEvent;
				fsm_.BirthRegistConfirmUI.OnClickOkEvent -= OnClick_PopupOkBtn;
			}
		}

		/// <summary>
		/// The popup closes before the request starts, so the loading display appears without the
		/// popup behind it.
		/// </summary>
		private void OnClick_PopupOkBtn() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.BirthRegistConfirmUI.Close(() => {
				Fsm.SendEvent((int)StateEvent.BirthRegisterRequest);
			});
		}

		/// <summary>
		/// Finished leads to BirthRegisterConfirmClose, which closes this popup and goes back to
		/// input.
		/// </summary>
		private void OnClickPopupCancelEvent() {
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Finished);
		}
	}

	/// <summary>
	/// ステート: 生年月確認ポップクローズ
	/// </summary>
	protected class BirthRegisterConfirmClose : StateBase {
		/// <summary>
		/// The popup closes first, then the machine returns to input to let the user edit the
		/// values.
		/// </summary>
		public override void Enter() {
			var fsm = Owner as CpCrystalBuySceneFsm;
			fsm.BirthRegistConfirmUI.Close(() => {
				Fsm.SendEvent((int)StateEvent.BirthRegisterInput);
			});
		}
	}

	/// <summary>
	/// ステート: 登録リクエスト
	/// </summary>
	protected class BirthRegisterRequest : StateBase {
		private CpCrystalBuySceneFsm fsm_;
		private CpUserInfo user_info_;

		/// <summary>
		/// Sends the entered birth year and month to the server behind a loading display.
		/// </summary>
		public override void Enter() {
			fsm_ = Owner as CpCrystalBuySceneFsm;
			user_info_ = fsm_.GetGameMain().UserInfo;

			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

			// 生年月登録
			GenericClient<SetUserBirthYMRequest, SetUserBirthYMResponse>.DoRequest(
					req => {
						// Formatted as year, hyphen, two-digit month: year 1990 and month 3 give
						// "1990-03".
						req.birthYearMonth = string.Format("{0}-{1:D2}", fsm_.BirthYearForRegistration, fsm_.BirthMonthForRegistration);
					},
					OnSetUserBirthYMResponse, true);
		}

		public void OnSetUserBirthYMResponse(SetUserBirthYMResponse response) {
			fsm_.GetCommonLoading().Hide();

			// A failed request shows the server detail and returns to the confirm popup; nothing
			// is stored locally.
			if (response.result != 0) {
				fsm_.ShowCommonPopS1Btn(fsm_.GetCrystalBuyErrorMessage(null, response.detail),
										OnClick_ErrorPopupOkBtn,
										"ＯＫ");
			}
			else {
				// Local user info is updated only after the server accepts, so a later
				// BirthRegisterCheck skips input.
				user_info_.RegisterUserBirth(fsm_.BirthYearForRegistration, fsm_.BirthMonthForRegistration);
				Fsm.SendEvent((int)StateEvent.BirthRegisterResult);
			}
		}

		private void OnClick_ErrorPopupOkBtn()
		{
			Fsm.SendEvent((int)StateEvent.BirthRegisterConfirm);
		}
	}

	/// <summary>
	/// ステート: 登録結果ポップ
	/// </summary>
	protected class BirthRegisterResult : StateBase {
		private CpCrystalBuySceneFsm fsm_;

		/// <summary>
		/// Creates the result popup once, shows the registered values, and waits for OK.
		/// </summary>
		public override void Enter() {
			fsm_ = Owner as CpCrystalBuySceneFsm;

			if (fsm_.BirthRegistResultUI == null) {
				fsm_.BirthRegistResultUI = GameObject.Instantiate(fsm_.birth_regist_result_prefab_);
				fsm_.AddForeGroundCanvas(fsm_.BirthRegistResultUI);
			}

			fsm_.BirthRegistResultUI.OnClickOkEvent += OnClick_PopupOkBtn;
			fsm_.BirthRegistResultUI.SetUp(fsm_.BirthYearForRegistration, fsm_.BirthMonthForRegistration);

			fsm_.BirthRegistResultUI.Open();
		}

		/// <summary>
		/// The popup is closed on exit, so leaving by OK or by an interrupt both hide it.
		/// </summary>
		public override void Exit() {
			if (fsm_.BirthRegistResultUI != null) {
				fsm_.BirthRegistResultUI.OnClickOkEvent -= OnClick_PopupOkBtn;
				fsm_.BirthRegistResultUI.Close();
			}
		}

		/// <summary>
		/// Finished leads to RetryTransactionCheck, which resumes the normal purchase flow.
		/// </summary>
		private void OnClick_PopupOkBtn()
		{
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			Fsm.SendEvent((int)StateEvent.Finished);
		}
	}

	/// <summary>
	/// ステート: 資金決済に関する法律のポップ
	/// </summary>
	protected class FundsSettlement : StateBase {
		private CpCrystalBuySceneFsm fsm_;

		/// <summary>
		/// Fills the shared agreement popup with the device's funds-settlement text and opens it.
		/// </summary>
		public override void Enter() {
			fsm_ = Owner as CpCrystalBuySceneFsm;

			if (fsm_.CpCommonAgreementUI == null) {
				fsm_.CpCommonAgreementUI = GameObject.Instantiate(fsm_.common_agreement_window_prefab_);
				// The close handler is attached only when the popup is created, not on every
				// entry. It sends Finished, and both legal popup states route Finished to their
				// own close state.
				fsm_.CpCommonAgreementUI.OnClickCloseEvent += OnClick_CloseBtn;
				fsm_.AddForeGroundCanvas(fsm_.CpCommonAgreementUI);
			}

			FundsSettlementTable.FundsSettlementData data = FundsSettlementTablePeer.GetByDevice();
			fsm_.CpCommonAgreementUI.SetUp(data.FundsSettlementTitle, data.FundsSettlementDetail);
			fsm_.CpCommonAgreementUI.Open();
		}
		private void OnClick_CloseBtn()
		{
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Finished);
		}
	}

	/// <summary>
	/// ステート: 資金決済に関する法律のポップクローズ
	/// </summary>
	protected class FundsSettlementClose : StateBase {
		/// <summary>
		/// Closes the shared popup, then Finished returns to the buy screen.
		/// </summary>
		public override void Enter() {
			CpCrystalBuySceneFsm fsm = Owner as CpCrystalBuySceneFsm;
			fsm.CpCommonAgreementUI.Close(() => {
				Fsm.SendEvent((int)StateEvent.Finished);
			});
		}
	}

	/// <summary>
	/// ステート: 特定商取引法のポップ
	/// </summary>
	protected class SpecifiedCommercial : StateBase {
		private CpCrystalBuySceneFsm fsm_;

		/// <summary>
		/// Same flow as FundsSettlement, with the device's specified commercial transactions text.
		/// </summary>
		public override void Enter() {
			fsm_ = Owner as CpCrystalBuySceneFsm;

			if (fsm_.CpCommonAgreementUI == null) {
				fsm_.CpCommonAgreementUI = GameObject.Instantiate(fsm_.common_agreement_window_prefab_);
				fsm_.CpCommonAgreementUI.OnClickCloseEvent += OnClick_CloseBtn;
				fsm_.AddForeGroundCanvas(fsm_.CpCommonAgreementUI);
			}

			SpecifiedCommercialTable.SpecifiedCommercialData data = SpecifiedCommercialTablePeer.GetByDevice();
			fsm_.CpCommonAgreementUI.SetUp(data.SpecifiedCommercialTitle, data.SpecifiedCommercialDetail);
			fsm_.CpCommonAgreementUI.Open();
		}

		private void OnClick_CloseBtn()
		{
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Finished);
		}
	}

	/// <summary>
	/// ステート: 特定商取引法のポップクローズ
	/// </summary>
	protected class SpecifiedCommercialClose : StateBase {
		/// <summary>
		/// Closes the shared popup, then Finished returns to the buy screen.
		/// </summary>
		public override void Enter() {
			CpCrystalBuySceneFsm fsm = Owner as CpCrystalBuySceneFsm;
			fsm.CpCommonAgreementUI.Close(() => {
				Fsm.SendEvent((int)StateEvent.Finished);
			});
		}
	}

	/// <summary>
	/// クリスタル購入確認
	/// </summary>
	protected class CrystalBuyConfirmAge : StateBase
	{
		private CpCrystalBuySceneFsm fsm_;

		/// <summary>
		/// Adults go straight to the purchase; minors must first confirm in a two-button popup.
		/// </summary>
		public override void Enter()
		{
			fsm_ = Owner as CpCrystalBuySceneFsm;
			CpUserInfo userInfo = fsm_.GetGameMain().UserInfo;

			// ユーザの年齢ごとにクリスタル購入時のメッセージを変更する
			if (fsm_.GetAdultUserFlag(userInfo.GetUserAge(fsm_.GetGameMain().GetComponent<CpServerTimeUpdater>()))) {
				ExecutePurchase();
			}
			else {
				// OK goes on to the purchase; cancel sends Finished, which returns to the detail
				// popup.
				fsm_.ShowCommonPopS2Btn(
					TextTablePeer.GetText(TextTablePeer.KEY.JEM_PURCHASE_CONFIRM_MINOR_TITLE),
					TextTablePeer.GetText(TextTablePeer.KEY.JEM_PURCHASE_CONFIRM_MINOR_TEXT),
					OnSelected_OkEvent,
					OnSelected_CancelEvent,
					TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10002), "キャンセル",
					false, false);
			}
		}

		private void OnSelected_OkEvent()
		{
			ExecutePurchase();
		}

		/// <summary>
		/// Closes the detail popup if it is still open, then sends CrystalBuyProcess to start the
		/// store purchase.
		/// </summary>
		private void ExecutePurchase()
		{
			if (fsm_.ShopCrystalDetailUI != null && fsm_.ShopCrystalDetailUI.IsOpened) {
				fsm_.ShopCrystalDetailUI.Close();
			}
			fsm_.SendEvent((int)StateEvent.CrystalBuyProcess, null);
		}

		private void OnSelected_CancelEvent()
		{
			Fsm.SendEvent((int)StateEvent.Finished);
		}
	}

	/// <summary>
	/// クリスタル購入詳細
	/// </summary>
	protected class CrystalBuyDetail : StateBase
	{
		private CpCrystalBuySceneFsm fsm_;

		/// <summary>
		/// Creates the detail popup once, fills it with the selected product, and opens it if it is
		/// closed. Buy, cancel and the back key are then wired to this state.
		/// </summary>
		public override void Enter()
		{
			fsm_ = Owner as CpCrystalBuySceneFsm;

			if (fsm_.ShopCrystalDetailUI == null) {
				fsm_.ShopCrystalDetailUI = Instantiate(fsm_.shop_crystal_detail_base_);
				fsm_.AddForeGroundCanvas(fsm_.ShopCrystalDetailUI);
				fsm_.ShopCrystalDetailUI.Closed();
			}
			fsm_.ShopCrystalDetailUI.SetUp(fsm_.SelectedJemPurchaseInfo);

			if (!fsm_.ShopCrystalDetailUI.IsOpened) {
				fsm_.ShopCrystalDetailUI.Open();
			}

			// Added on every entry; ClearEvents removes them both in the handlers and in Exit, and
			// a second removal has no effect.
			fsm_.ShopCrystalDetailUI.OnClickOkEvent += OnBuy;
			fsm_.ShopCrystalDetailUI.OnClickCancelEvent += OnCancel;
			// The back key acts exactly like the cancel button while this popup is shown.
			fsm_.SetOnPressBackKeyCallback(OnBack);
		}

		public override void Exit() {
			ClearEvents();
		}

		private void OnBack() {
			OnCancel();
		}

		private void OnBuy()
		{
			ClearEvents();
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			Fsm.SendEvent((int)StateEvent.CrystalBuyConfirmAge);
		}

		/// <summary>
		/// DIRECT mode waits for the close and then leaves the scene. LIST mode starts the close
		/// and returns to the buy screen without waiting for it.
		/// </summary>
		private void OnCancel()
		{
			ClearEvents();

			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			if (fsm_.SceneParameter.ExecuteType == SceneParam.EXECUTE_TYPE.DIRECT) {
				// 直接クリスタル購入詳細からキャンセルが押された場合はポップアップを閉じてからシーンを抜ける
				fsm_.ShopCrystalDetailUI.Close(() => {
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
			else {
				fsm_.ShopCrystalDetailUI.Close();
				Fsm.SendEvent((int)StateEvent.CrystalBuy);
			}
		}

		/// <summary>
		/// Removes the back-key callback and both handlers so that a second tap cannot send another
		/// event after a transition has begun.
		/// </summary>
		private void ClearEvents() {
			fsm_.SetOnPressBackKeyCallback(null);
			fsm_.ShopCrystalDetailUI.OnClickOkEvent -= OnBuy;
			fsm_.ShopCrystalDetailUI.OnClickCancelEvent -= OnCancel;
		}
	}

	/// <summary>
	/// クリスタル購入処理
	/// </summary>
	protected class CrystalBuyProcess : StateBase, ICpPurchaseListener
	{
		private new CpCrystalBuySceneFsm fsm_;
		private CpPurchaseModule purchase_module_;

		/// <summary>
		/// Starts the store purchase for the selected product with its price, product id and bonus
		/// id; results come back through the listener methods.
		/// </summary>
		public override void Enter()
		{
			fsm_ = Owner as CpCrystalBuySceneFsm;
			purchase_module_ = fsm_.GetGameMain().PurchaseModule;

			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
			purchase_module_.PurchaseStart(
				fsm_.SelectedJemPurchaseInfo.Price,
				fsm_.SelectedJemPurchaseInfo.PurchaseData.ProductId,
				fsm_.SelectedJemPurchaseInfo.PurchaseData.PurchaseBonusId,
				listener: this);
		}

#region ICpPurchaseListenerインターフェースメソッド
		/// <summary>
		/// The success popup comes first, then the rank and job popups. A forced save data reload
		/// follows before moving on.
		/// </summary>
		public void OnPurchaseSuccess(PurchaseCommitResponse response)
		{
			fsm_.GetCommonLoading().Hide();
			fsm_.ShowCommonPopS1Btn(
				TextTablePeer.GetText(TextTablePeer.KEY.JEM_PURCHASE_COMPLETE_TEXT),
				() => {
					fsm_.ShowCommitResultPopUp(()=> {
						fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
						fsm_.RequestForceLoad(OnCompleteLoad);
					}, response);
				},
				"ＯＫ");
		}

		/// <summary>
		/// Codes below 100 move on without a popup. Other codes show their error first, and a
		/// duplication error also clears the stored purchase.
		/// </summary>
		public void OnPurchaseError(CpPurchaseModuleStatusCode status_code, string error_message)
		{
			fsm_.GetCommonLoading().Hide();

			if ((int)status_code < 100) {
				GoToNext();
			}
			else {
				if (status_code == CpPurchaseModuleStatusCode.DaltalorDuplicationErr) {
					purchase_module_.ClearPurchase();
				}
				fsm_.ShowCommonPopS1Btn(
					fsm_.GetCrystalBuyErrorMessage(status_code, error_message),
					() => { GoToNext(); },
					"ＯＫ");
			}
		}

		/// <summary>
		/// Shows the commit error message as given; OK retries the commit with the same transaction
		/// id and receipt.
		/// </summary>
		public void OnPurchaseCommitErr(string bridgeTransId, Valvador.NpPurchaseReceiptData receiptData, string error_message) {
			fsm_.GetCommonLoading().Hide();
			fsm_.ShowCommonPopS1Btn(
				error_message,
				() => {
					fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
					purchase_module_.PurchaseCommitRetry(bridgeTransId, receiptData);
				},
				"ＯＫ");
		}
#endregion

		/// <summary>
		/// A failed reload shows a popup whose OK retries the reload, so the flow moves on only
		/// after a successful reload.
		/// </summary>
		private void OnCompleteLoad(bool success, string message) {
			fsm_.GetCommonLoading().Hide();
			if (!success) {
				fsm_.ShowCommonPopS1Btn(fsm_.GetCrystalBuyErrorMessage(null, message),
					OnClickRetry,
					"ＯＫ");
				return;
			}
			GoToNext();
		}

		private void OnClickRetry() {
			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			fsm_.RequestForceLoad(OnCompleteLoad);
		}

		/// <summary>
		/// DIRECT mode ends the scene after one purchase attempt; LIST mode reloads the product
		/// list.
		/// </summary>
		private void GoToNext() {
			if (fsm_.SceneParameter.ExecuteType == SceneParam.EXECUTE_TYPE.DIRECT) {
				Fsm.SendEvent((int)StateEvent.Finished);
			}
			else {
				Fsm.SendEvent((int)StateEvent.CrystalBuy);
			}
		}
	}

	/// <summary>
	/// クリスタル購入画面閉じる
	/// </summary>
	protected class CrystalBuyClose : StateBase
	{
		/// <summary>
		/// Plays the cancel sound, then sends Finished after the list screen's close has finished.
		/// </summary>
		public override void Enter()
		{
			CpCrystalBuySceneFsm fsm = Owner as CpCrystalBuySceneFsm;
			fsm.PlaySE(CpSoundEnum.kCancelSoundId);

			fsm.ShopCrystalBuyUI.Close(() => {
				Fsm.SendEvent((int)StateEvent.Finished);
			});
		}
	}

	/// <summary>
	/// シーン終了
	/// </summary>
	protected class Finish : StateBase
	{
		private CpCrystalBuySceneFsm fsm_;

		public override void Enter()
		{
			// 少し待たないと、PopプログラムがNext Sceneを誤判定する。
			fsm_ = Owner as CpCrystalBuySceneFsm;
			fsm_.StartCoroutineCall(PopSceneCoroutine());
		}

		/// <summary>
		/// Checks once per frame until this scene is the top scene, then pops it and runs the
		/// completion callback once.
		/// </summary>
		private System.Collections.IEnumerator PopSceneCoroutine() {
			while (!(fsm_.GetGameMain().TopScene is CpCrystalBuySceneFsm)) {
				yield return null;
			}
			fsm_.PopScene();
			// Set to null after the call so it runs at most once; calling it again would throw.
			fsm_.SceneParameter.CompleteCallback();	// アプリ起動時に動いている処理
			fsm_.SceneParameter.CompleteCallback = null;
		}
	}

	/// <summary>
	/// シーン破棄
	/// </summary>
	private class SceneDestroy : StateBase
	{
		/// <summary>
		/// Only logs; any state moves here when id -2 is sent, and nothing leads out of it.
		/// </summary>
		public override void Enter()
		{
			Debug.LogFormat("<color=cyan>[ {0} ] SceneDestroy ###############################</color>", this);
		}
	}
}

}
