/*
 * Drives the stamina recovery item screen as a state machine. Initialize reads the start
 * parameters and builds the item list, RecoverySelect shows the selection popup, RecoveryConfirm
 * asks for confirmation, and RecoveryExecute sends the recovery request; RecoveryComplete or
 * RecoveryError then report the outcome and return to selection. RecoveryMedicineBuy pushes the
 * shop scene and rebuilds the list when it finishes, and ExitScene runs the completion callback
 * and pops the scene. States share data through the owner's properties, above all the item list
 * and SelectedRecoveryMedicineInfo, which RecoverySelect sets before any confirm or error state
 * reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpRecoveryMedicineUseFsm : CpSceneBaseWithTitlePanelFsm
	{
		public CpRecoveryMedicineUseFsm ()
		{
		}

		//==================================================================
		// プロパティ
		//==================================================================
		// 回復アイテム選択画面
		public CpRecoveryMedicineUseSelect RecoveryMedicineSelectUi { get; set; }
		// 機能タイプ
		public FUNCTION_TYPE FunctionType { get; set; }
		// 完了時に呼び出すコールバック
		public System.Action CompleteCallback { get; set; }
		// 回復アイテムの情報リスト
		public List<CpQuestRecoveryMedicineInfo> RecoveryMedicineInfoList { get; set; }
		// 選択された回復アイテムの情報
		public CpQuestRecoveryMedicineInfo SelectedRecoveryMedicineInfo { get; set; }

		//==================================================================
		// CpSceneInfo
		//==================================================================
		public class CpSceneStartInfo
		{
			/// <summary>
			/// These defaults apply when no start parameter is given: NORMAL mode and a no-op
			/// callback, so ExitScene can call CompleteCallback without a null check unless a
			/// caller assigns null.
			/// </summary>
			public CpSceneStartInfo()
			{
				FunctionType = FUNCTION_TYPE.NORMAL;
				CompleteCallback = () => {};
			}

			public FUNCTION_TYPE FunctionType { get; set; }
			public System.Action CompleteCallback { get; set; }
			public int SelectedWorldId { get; set; }
			public int SelectedAreaId { get; set; }
		}

		//==================================================================
		// ディスパッチ テーブル
		//==================================================================
		protected override void InitStateTableImpl_ ()
		{
			// Each line maps a state and an event to the next state; Finished is shared by many
			// states, and its target depends on which state sends it.
			AddTransition<Initialize, RecoverySelect> ((int)StateEvent.Finished);
			AddTransition<RecoverySelect, RecoveryConfirm> ((int)StateEvent.Finished);
			AddTransition<RecoverySelect, RecoveryError> ((int)StateEvent.Error);
			AddTransition<RecoverySelect, RecoveryMedicineBuy> ((int)StateEvent.RecoveryMedicineBuy);
			// ExitScene is reachable only from RecoverySelect, through the close button or a
			// background tap on the popup.
			AddTransition<RecoverySelect, ExitScene> ((int)StateEvent.ExitScene);
			AddTransition<RecoveryConfirm, RecoveryExecute> ((int)StateEvent.Finished);
			// Cancelling the confirmation has its own event, so it returns to selection instead of
			// executing.
			AddTransition<RecoveryConfirm, RecoverySelect> ((int)StateEvent.RecoverySelect);
			AddTransition<RecoveryExecute, RecoveryComplete> ((int)StateEvent.Finished);
			AddTransition<RecoveryExecute, RecoveryError> ((int)StateEvent.Error);
			// Completion, errors and purchases all end back in RecoverySelect, which clears the
			// selection and rebinds the popup.
			AddTransition<RecoveryComplete, RecoverySelect> ((int)StateEvent.Finished);
			AddTransition<RecoveryError, RecoverySelect> ((int)StateEvent.Finished);
			AddTransition<RecoveryError, RecoveryMedicineBuy> ((int)StateEvent.RecoveryMedicineBuy);
			AddTransition<RecoveryMedicineBuy, RecoverySelect> ((int)StateEvent.Finished);

			// Initialize must run first because every later state depends on the list and popup it
			// creates.
			SetStartState<Initialize> ();
		}

		protected override float GetCanvasDepth()
		{
			return 5f;
		}

		//==================================================================
		// 初期化
		//==================================================================
		protected class Initialize : StateBase
		{
			public Initialize () : base () {}

			public override void Enter ()
			{
				CpRecoveryMedicineUseFsm fsm = Owner as CpRecoveryMedicineUseFsm;

				// シーン引数の取得
				CpSceneStartInfo info = fsm.StartParameter as CpSceneStartInfo ?? new CpSceneStartInfo ();
				// The parameter is consumed once; if it is missing or is not a CpSceneStartInfo,
				// the defaults from its constructor apply.
				fsm.StartParameter = null;

				// 機能タイプ
				fsm.FunctionType = info.FunctionType;
				// 完了時に呼び出すコールバック
				fsm.CompleteCallback = info.CompleteCallback;

				// 回復アイテム情報をリストへ
				if (fsm.RecoveryMedicineInfoList == null) {
					fsm.RecoveryMedicineInfoList = new List<CpQuestRecoveryMedicineInfo> ();
				}
				// The list object is reused and cleared, then refilled with one info for each
				// RECOVERY_MEDICINE item the user holds.
				fsm.RecoveryMedicineInfoList.Clear ();
				fsm.GetGameMain ().UserInfo.ItemContainer.GetItems (EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE).ForEach ((ItemStatusInfo item_info) => {
					fsm.RecoveryMedicineInfoList.Add(new CpQuestRecoveryMedicineInfo(item_info));
				});

				// 回復アイテムの選択画面
				fsm.RecoveryMedicineSelectUi = Object.Instantiate (Resources.Load<CpRecoveryMedicineUseSelect> (CpRecoveryMedicineUseSelect.kPrefabPath));
				fsm.AddForeGroundCanvas (fsm.RecoveryMedicineSelectUi);
				// Closed() runs before the first RecoverySelect, whose Enter checks IsOpened to
				// decide between opening the popup and reusing it.
				fsm.RecoveryMedicineSelectUi.Closed ();
				Fsm.SendEvent ((int)StateEvent.Finished);
			}
		}

		//==================================================================
		// 確認
		//==================================================================
		protected class RecoveryConfirm : StateBase
		{
			private CpRecoveryMedicineUseFsm fsm_;

			public RecoveryConfirm () : base () {}

			public override void Enter ()
			{
				fsm_ = Owner as CpRecoveryMedicineUseFsm;

				RecoveryMedicineTable.RecoveryMedicineData recovery_medicine_data = fsm_.SelectedRecoveryMedicineInfo.RecoveryMedicineData;
				StaminaInfo staminaInfo = fsm_.GetGameMain ().UserInfo.StaminaInfo;

				// The confirmation body receives the item name, the current stamina, and the
				// stamina plus the item's RecoveryNumber; for example, stamina 30 and
				// RecoveryNumber 20 give 30 and 50.
				fsm_.ShowCommonPopS2Btn (string.Format (TextTablePeer.GetText (TextTablePeer.KEY.STAMINA_RECOVERY_23002), recovery_medicine_data.Name),
					string.Format (TextTablePeer.GetText (TextTablePeer.KEY.STAMINA_RECOVERY_23003), recovery_medicine_data.Name, staminaInfo.Stamina.Value, staminaInfo.Stamina.Value + recovery_medicine_data.RecoveryNumber),
					OnClick_PopupOkBtn,
					OnClick_PopupCancelBtn);
			}

			private void OnClick_PopupCancelBtn()
			{
				// Cancel raises RecoverySelect, which leads back to the list without contacting
				// the server.
				Fsm.SendEvent ((int)StateEvent.RecoverySelect);
			}

			private void OnClick_PopupOkBtn()
			{
				// OK raises Finished, which moves on to RecoveryExecute.
				Fsm.SendEvent ((int)StateEvent.Finished);
			}
		}

		//==================================================================
		// 実行
		//==================================================================
		protected class RecoveryExecute : StateBase
		{
			private CpRecoveryMedicineUseFsm fsm_;

			public RecoveryExecute () : base () {}

			public override void Enter ()
			{
				fsm_ = Owner as CpRecoveryMedicineUseFsm;

				// A transparent loading overlay stays up until the response handler hides it,
				// whatever the result.
				fsm_.GetCommonLoading ().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// The request carries only the selected item's RecoveryMedicineId; the new stamina
				// value comes back in the response.
				GenericClient <RecoverUserStaminaRequest, RecoverUserStaminaResponse>.DoRequest ((RecoverUserStaminaRequest request) => {
					request.recovery_medicine_id = fsm_.SelectedRecoveryMedicineInfo.RecoveryMedicineData.RecoveryMedicineId;
				}, OnResponse_RecoverUserStamina, true);
			}

			private void OnResponse_RecoverUserStamina (RecoverUserStaminaResponse response)
			{
				fsm_.GetCommonLoading ().Hide ();

				// A nonzero result is an error: 1402 maps to the shortage error type, 1407 to the
				// stamina-over type, and any other code to OTHER with response.detail as the popup
				// text; local stamina and item counts stay unchanged on this path.
				if (response.result != 0) {
					if (response.result == 1402) {
						Fsm.SendEvent ((int)StateEvent.Error, new RecoveryError.ErrorInfo(RecoveryError.ErrorInfo.ERROR_TYPE.USER_RECOVERY_MEDICINE_SHORTAGE));
					}
					else if (response.result == 1407) {
						Fsm.SendEvent ((int)StateEvent.Error, new RecoveryError.ErrorInfo(RecoveryError.ErrorInfo.ERROR_TYPE.USER_STAMINA_OVER));
					}
					else {
						Fsm.SendEvent ((int)StateEvent.Error, new RecoveryError.ErrorInfo(RecoveryError.ErrorInfo.ERROR_TYPE.OTHER, response.detail));
					}
					return;
				}

				CpUserInfo user_info = fsm_.GetGameMain ().UserInfo;
				// On success the local stamina is replaced with the value from the response, and
				// the used item's count drops by one, keyed by its ItemId and AssetCategory.
				user_info.StaminaInfo.SetStamina (response.stamina);
				user_info.ItemContainer.SubtractItemCount (fsm_.SelectedRecoveryMedicineInfo.ItemStatusInfo.ItemId, fsm_.SelectedRecoveryMedicineInfo.ItemStatusInfo.AssetCategory, 1);

				Fsm.SendEvent ((int)StateEvent.Finished);
			}
		}

		//==================================================================
		// 完了
		//==================================================================
		protected class RecoveryComplete : StateBase
		{
			public RecoveryComplete () : base () {}

			public override void Enter ()
			{
				CpRecoveryMedicineUseFsm fsm = Owner as CpRecoveryMedicineUseFsm;

				// A single-button popup; its OK returns to RecoverySelect.
				fsm.ShowCommonPopS1Btn (TextTablePeer.GetText (TextTablePeer.KEY.STAMINA_RECOVERY_23004), () => {
					Fsm.SendEvent ((int)StateEvent.Finished);
				});
			}
		}

		//==================================================================
		// エラー
		//==================================================================
		protected class RecoveryError : StateBase
		{
			/// <summary>
			/// Payload passed with the Error event; Type picks the popup, and Message is shown only
			/// for OTHER.
			/// </summary>
			public class ErrorInfo
			{
				/// <summary>
				/// The default matches the fallback in Enter: OTHER with an empty message.
				/// </summary>
				public ErrorInfo ()
				{
					Type = ERROR_TYPE.OTHER;
					Message = string.Empty;
				}

				public ErrorInfo (ERROR_TYPE type)
				{
					Type = type;
					Message = string.Empty;
				}

				public ErrorInfo (ERROR_TYPE type, string message) : this(type)
				{
					Message = message;
				}

				public enum ERROR_TYPE : int
				{
					OTHER = 0,
					USER_RECOVERY_MEDICINE_SHORTAGE,
					USER_STAMINA_OVER
				}

				public ERROR_TYPE Type { get; set; }
				public string Message { get; set; }
			}

			private CpRecoveryMedicineUseFsm fsm_;

			public RecoveryError () : base () {}

			public override void Enter ()
			{
				fsm_ = Owner as CpRecoveryMedicineUseFsm;
				// A missing or non-ErrorInfo transition parameter falls back to OTHER with an
				// empty message, which is then shown as the popup text.
				ErrorInfo info = fsm_.state_machine_.TransitionParameter as ErrorInfo ?? new ErrorInfo();

				// A shortage offers the shop only in NORMAL mode; with DISABLE_PURCHASE it shows a
				// single OK button, so the buy state cannot be reached from here.
				if (info.Type == ErrorInfo.ERROR_TYPE.USER_RECOVERY_MEDICINE_SHORTAGE) {
					if (fsm_.FunctionType == FUNCTION_TYPE.DISABLE_PURCHASE) {
						fsm_.ShowCommonPopS1Btn (string.Format (TextTablePeer.GetText (TextTablePeer.KEY.STAMINA_RECOVERY_23001), fsm_.SelectedRecoveryMedicineInfo.RecoveryMedicineData.Name), OnClick_PopupOkBtn);
					}
					else {
						// Two buttons with hard-coded title and labels: the OK callback raises
						// RecoveryMedicineBuy, and the cancel callback raises Finished, which
						// returns to selection.
						fsm_.ShowCommonPopS2Btn ("BP回復アイテム不足", string.Format (TextTablePeer.GetText (TextTablePeer.KEY.STAMINA_RECOVERY_23001), fsm_.SelectedRecoveryMedicineInfo.RecoveryMedicineData.Name),
							OnClick_SelectPopupOkBtn,
							OnClick_SelectPopupCancelBtn,
							"ショップで購入", "閉じる");
					}
				}
				else if (info.Type == ErrorInfo.ERROR_TYPE.USER_STAMINA_OVER) {
					// Raised either by RecoverySelect's own full-stamina check or by server code
					// 1407.
					fsm_.ShowCommonPopS1Btn (string.Format (TextTablePeer.GetText (TextTablePeer.KEY.STAMINA_RECOVERY_23009), fsm_.SelectedRecoveryMedicineInfo.RecoveryMedicineData.Name), OnClick_PopupOkBtn);
				}
				else {
					fsm_.ShowCommonPopS1Btn (info.Message, OnClick_PopupOkBtn);
				}
			}

			private void OnClick_SelectPopupOkBtn()
			{
				Fsm.SendEvent ((int)StateEvent.RecoveryMedicineBuy);
			}

			private void OnClick_SelectPopupCancelBtn()
			{
				Fsm.SendEvent ((int)StateEvent.Finished);
			}

			private void OnClick_PopupOkBtn()
			{
				Fsm.SendEvent ((int)StateEvent.Finished);
			}
		}

		//==================================================================
		// 回復アイテム購入
		//==================================================================
		protected class RecoveryMedicineBuy : StateBase
		{
			public RecoveryMedicineBuy () : base ()	
			{
			}

			public override void Enter ()
			{
				CpRecoveryMedicineUseFsm fsm = Owner as CpRecoveryMedicineUseFsm;

				// ショップアイテム購入画面に遷移
				BuyShopItemScene.SceneParam param = new BuyShopItemScene.SceneParam () { 
					BuyType = EnumDefine.SHOP_BUY_ITEM_TYPE.STAMINA_RECOVERY_ITEM,
					CompleteCallback = () => {
						// 回復アイテムの情報リストを更新
						fsm.RecoveryMedicineInfoList.Clear ();
						// The list is refilled in place from the current item container, so the
						// next RecoverySelect lists newly bought items and updated counts.
						fsm.GetGameMain ().UserInfo.ItemContainer.GetItems (EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE).ForEach ((ItemStatusInfo item_info) => {
							fsm.RecoveryMedicineInfoList.Add(new CpQuestRecoveryMedicineInfo(item_info));
						});

						// 回復アイテム選択画面に遷移する
						Fsm.SendEvent ((int)StateEvent.Finished);
					}
				};
				// The shop scene is pushed on top; this state stays active until the shop's
				// CompleteCallback sends Finished.
				fsm.PushScene ("BuyShopItem", param, false);
			}
		}

		//==================================================================
		// 回復アイテムの選択
		//==================================================================
		protected class RecoverySelect : StateBase
		{
			private CpRecoveryMedicineUseFsm fsm_;

			public RecoverySelect () : base () {}

			public override void Enter ()
			{
				fsm_ = Owner as CpRecoveryMedicineUseFsm;

				// The previous selection is cleared on every entry; the cell handler sets it again
				// before leaving for confirm or error.
				fsm_.SelectedRecoveryMedicineInfo = null;
				// SetUp runs on every entry, so the table is rebuilt from the current list; the
				// purchase button is hidden in DISABLE_PURCHASE mode.
				fsm_.RecoveryMedicineSelectUi.SetUp (fsm_.RecoveryMedicineInfoList, fsm_.FunctionType != FUNCTION_TYPE.DISABLE_PURCHASE);
				// On first entry the popup is opened and the handlers are attached only in the
				// open callback; on later entries IsOpened is already true, so they are attached
				// at once.
				if (fsm_.RecoveryMedicineSelectUi.IsOpened == false) {
					fsm_.RecoveryMedicineSelectUi.Open (() => {
						SetUpButtonEvent ();
					});
				}
				else {
					SetUpButtonEvent ();
				}
			}

			public override void Exit ()
			{
				// Exit detaches the same three handlers SetUpButtonEvent attached, so re-entering
				// the state does not stack subscriptions that would send an event twice.
				fsm_.RecoveryMedicineSelectUi.OnSelectedRecoveryMedicineCellEvent -= OnSelectedRecovery_MedicineCellEvent;
				fsm_.RecoveryMedicineSelectUi.OnClickPurchaseButtonEvent -= OnClick_ShopButtonEvent;
				fsm_.RecoveryMedicineSelectUi.OnClickCloseButtonEvent -= OnClick_CloseButtonEvent;
			}

			private void SetUpButtonEvent ()
			{
				fsm_.RecoveryMedicineSelectUi.OnSelectedRecoveryMedicineCellEvent += OnSelectedRecovery_MedicineCellEvent;
				fsm_.RecoveryMedicineSelectUi.OnClickPurchaseButtonEvent += OnClick_ShopButtonEvent;
				fsm_.RecoveryMedicineSelectUi.OnClickCloseButtonEvent += OnClick_CloseButtonEvent;
			}

			private void OnSelectedRecovery_MedicineCellEvent (CpQuestRecoveryMedicineInfo info)
			{
				fsm_.PlaySE (CpSoundEnum.kOkSoundId);

				CpUserInfo user_info = fsm_.GetGameMain ().UserInfo;
				// Ownership is re-read from the item container at click time rather than taken
				// from the cell's info.
				ItemStatusInfo item_info = user_info.ItemContainer.GetItem (info.RecoveryMedicineData.RecoveryMedicineId, EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE);
				StaminaInfo stamina_info = user_info.StaminaInfo;

				// Set before the checks so RecoveryConfirm and RecoveryError can read the item's
				// name.
				fsm_.SelectedRecoveryMedicineInfo = info;

				// Checks run in order, no items first and then full stamina. For example, a count
				// of 0 gives the shortage error even at full stamina, and stamina 50 with
				// MaxStamina 50 gives the stamina-over error.
				if (item_info.Count <= 0) {
					Fsm.SendEvent ((int)StateEvent.Error, new RecoveryError.ErrorInfo(RecoveryError.ErrorInfo.ERROR_TYPE.USER_RECOVERY_MEDICINE_SHORTAGE));
				}
				else if (stamina_info.Stamina.Value >= stamina_info.MaxStamina) {
					Fsm.SendEvent ((int)StateEvent.Error, new RecoveryError.ErrorInfo(RecoveryError.ErrorInfo.ERROR_TYPE.USER_STAMINA_OVER));
				}
				else {
					Fsm.SendEvent ((int)StateEvent.Finished);
				}
			}

			/// <summary>
			/// Reached through the purchase button, which SetUp hides in DISABLE_PURCHASE mode.
			/// </summary>
			private void OnClick_ShopButtonEvent ()
			{
				fsm_.PlaySE (CpSoundEnum.kOkSoundId);

				Fsm.SendEvent ((int)StateEvent.RecoveryMedicineBuy);
			}

			private void OnClick_CloseButtonEvent ()
			{
				fsm_.PlaySE (CpSoundEnum.kCancelSoundId);

				// ExitScene is sent only after the close animation finishes.
				fsm_.RecoveryMedicineSelectUi.Close (() => {
					Fsm.SendEvent ((int)StateEvent.ExitScene);
				});
			}
		}

		//==================================================================
		// 画面を閉じる
		//==================================================================
		protected class ExitScene : StateBase
		{
			public ExitScene () : base () {}

			public override void Enter ()
			{
				CpRecoveryMedicineUseFsm fsm = Owner as CpRecoveryMedicineUseFsm;
				// The completion callback runs before the scene is popped.
				fsm.CompleteCallback ();
				fsm.PopScene ();
			}
		}

		//==================================================================
		// 機能タイプ
		//==================================================================
		public enum FUNCTION_TYPE
		{
			NORMAL = 0,				// 通常
			/// <summary>
			/// Hides the shop button and removes the shop choice from the shortage error popup.
			/// </summary>
			DISABLE_PURCHASE		// 購入なし
		}

		/// <summary>
		/// Events are cast to int for AddTransition and SendEvent; Finished is reused by every
		/// state, and its target depends on the current state.
		/// </summary>
		private enum StateEvent
		{
			Finished = 0,			// 汎用イベント
			RecoverySelect,			// 回復アイテムの使用
			RecoveryMedicineBuy,	// 回復アイテムの購入
			Error,					// エラー
			ExitScene				// シーン終了
		}
	}
}
