/*
 * Drives the reward exchange screen as a state machine. It loads the exchange categories and the
 * items of the chosen category from the server and shows them in a top list UI. From there the
 * player can view details, sort and filter, and exchange materials for an item through a confirm
 * popup. Nested state classes share data through this scene's properties: the full item list from
 * the server, the sorted and filtered view built from it, and the currently selected item and
 * material. States move on by sending StateEvent values registered in InitStateTableImpl_,
 * sometimes with a parameter read back through TransitionParameter. After an exchange the local
 * user data and cached counts are adjusted in place rather than refetched.
 */
namespace SELLEVIK.Chopin
{
	using static SELLEVIK.Chopin.EnumDefine;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using UniRx;
	using UnityEngine;
	
	/// <summary>
	/// Scene state machine for the exchange screen. Each nested state reaches it by casting Owner
	/// to this type, so every state assumes it runs inside this scene.
	/// </summary>
	public class CpRewardExchangeSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Passed as the transition parameter to the two detail states, so their close callback can
		/// return to whichever state opened them. With None, ExchangeItemDetail sends no event on
		/// close.
		/// </summary>
		public enum CpFromState
		{
			None,
			SelectExchangeItem,
			ConfirmExchangeItem
		}

		public enum CpTutorialCount
		{
			First,
			Second,
			Third
		}
		
		/// <summary>
		/// Event ids sent to the state machine as ints. The same id can lead to different states
		/// depending on the current one. For example, Finished goes from ChangeOrder to
		/// SelectExchangeItem but from ConfirmSaveExchangeItem to CheckAbilityGet, and ApiError
		/// picks the error state that matches the request that failed.
		/// </summary>
		private enum StateEvent
		{
			Finished,	//!< 終了
			// --- [初期化 <=> 交換アイテム選択]
			Initialize,							//!< 初期化
			GetExchangeItemCategoryList,		//!< 交換アイテムカテゴリリスト取得
			SelectExchangeItem,					//!< 交換アイテムを選択
			// --- [初期化 => 交換所リストエラー <=> 交換所リスト取得 => 交換アイテム選択]
			GetExchangeItemList,				//!< 交換アイテムリスト取得
			// --- [交換アイテム選択 <=> 交換アイテム決定確認]
			ConfirmExchangeItem,				//!< 交換アイテム決定確認
			ConfirmExchangeItemClose,			//!< 交換アイテム決定確認クローズ
			// --- [交換アイテム選択|交換アイテム決定確認 <=> 交換アイテム詳細]
			ExchangeItemDetail,					//!< 交換アイテム詳細
			// --- [交換アイテム選択|交換アイテム決定確認 <=> 必要素材詳細]
			ExchangeItemMaterialDetail,			//!< 交換アイテム素材詳細
			// --- [交換アイテム決定確認 => 交換アイテム保存結果詳細 => 交換アイテム確認]
			SaveExchangeItem,					//!< 交換アイテム保存
			ConfirmSaveExchangeItem,			//!< 交換アイテム保存結果確認
			// --- [交換アイテム選択 <=> 並び変え]
			ChangeOrder,						//!< 並び変え
			// --- [交換アイテム選択 <=> 絞り込み]
			SortAndFilter,						//!< 絞り込み
			// --- [交換アイテム選択 <=> 素材一覧]
			ExchangeMaterialList,				//!< 素材一覧
			// --- [交換アイテム選択 <=> 交換所について]
			Help,								//!< 交換所について
			// --- [交換アイテム選択 <=> サブチュートリアル]
			CheckSubTutorial,					//!< サブチュートリアルの確認
			// --- [交換アイテム決定確認(交換アイテム保存)|交換アイテム選択(lict APIエラー) => 交換アイテムAPIエラー => 交換アイテム選択]
			ApiError,							//!< APIエラー
			ExitScene,							//!< シーンを終了
		}

		/// <summary>
		/// Instantiated once in Initialize and opened on the first SelectExchangeItem entry; its
		/// observables drive the list handlers.
		/// </summary>
		public CpRewardExchangeTop RewardExchangeTopUi
		{
			get;
			set;
		}

		/// <summary>
		/// Confirm popup instantiated in Initialize on the foreground canvas. It is set up only
		/// when not already open, so coming back from a detail view does not rebuild it.
		/// </summary>
		public CpRewardExchangeConfirm RewardExchangeConfirmUi
		{
			get;
			set;
		}

		/// <summary>
		/// Categories in ascending display_order, rebuilt on each successful category response that
		/// carries a menu_list.
		/// </summary>
		public List<CpExchangeItemCategoryDetailInfo> ExchangeCategoryList
		{
			get;
			set;
		}

		/// <summary>
		/// Category whose items GetExchangeItemList requests. It is set to the first category on
		/// load and replaced when the player taps a category.
		/// </summary>
		public CpExchangeItemCategoryDetailInfo CurrentCategoryInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Every item of the current category, as built from the last list response. SortAndFilter
		/// and the post-exchange bookkeeping work on this full list, not on the filtered view.
		/// </summary>
		public List<CpExchangeItemDetailInfo> OriginExchangeItemInfoList
		{
			get;
			set;
		}

		/// <summary>
		/// Sorted and filtered view built by UpdateCurrentExchangeInfoList. It holds the same
		/// objects as OriginExchangeItemInfoList, so counts changed through one are seen through
		/// the other. It must be non-null before UpdateCurrentExchangeInfoList runs, because that
		/// method clears it first.
		/// </summary>
		public List<CpExchangeItemDetailInfo> CurrentExchangeItemInfoList
		{
			get;
			set;
		}

		/// <summary>
		/// Item chosen in the list. It is cleared on every SelectExchangeItem entry and read by the
		/// confirm, detail, save and result states.
		/// </summary>
		public CpExchangeItemDetailInfo CurrentExchangeItemInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Material whose detail is shown. It is cleared when entering SelectExchangeItem or
		/// ConfirmExchangeItem and set just before the material detail event is sent.
		/// </summary>
		public CpExchangeItemDetailInfo.ExchangeMaterialInfo CurrentExchangeMaterialInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Number of exchanges chosen in the confirm popup; it is sent as exchange_number in the
		/// save request.
		/// </summary>
		public int ExhangeCountNumber
		{
			get;
			set;
		}
		
		/// <summary>
		/// Set after a sort order or filter change, so the next SelectExchangeItem entry only
		/// reloads the cell list instead of running the full SetUp. That entry resets it to false.
		/// </summary>
		public bool IsReloadExchangeItemInfoList
		{
			get;
			set;
		}

		/// <summary>
		/// Current sort and filter settings. They are reset to sorting by RECORD_DATE on
		/// initialization and on every category change.
		/// </summary>
		public SortAndFilterInfo CurrentSortAndFilterInfo
		{
			get;
			set;
		}
		
		[SerializeField]
		[Tooltip("交換所Top Prefab")]
		private CpRewardExchangeTop reward_exchange_top_ui_base_;

		[SerializeField]
		[Tooltip("交換確認Popup Prefab")]
		private CpRewardExchangeConfirm reward_exchange_confirm_ui_base_;

		/// <summary>
		/// Built from Application.persistentDataPath by whichever of the save or load methods runs
		/// first.
		/// </summary>
		private string exchange_new_flag_file_path_;

		private readonly string kExchangeNewFlagFileName = "ExchangeNewFlag.bin";

		/// <summary>
		/// Exchange ids whose new flag has been cleared. The list is loaded in Initialize, appended
		/// to in OnExchange, and passed to each CpExchangeItemDetailInfo built from a list
		/// response.
		/// </summary>
		private List<int> ExchangeNewFlagList
		{
			get;
			set;
		}

		public CpTutorialCount tutorial_count_;

		public CpTutorialCount TutorialCount
		{
			get { return tutorial_count_; }
			set { tutorial_count_ = value; }
		}

		/// <summary>
		/// Registers each state and event pair this scene reacts to. The two list error states lead
		/// back to their request states, so a failed fetch can be retried as often as the player
		/// presses OK.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			AddTransition<Initialize, GetExchangeItemCategoryList>((int)StateEvent.GetExchangeItemCategoryList);
			AddTransition<GetExchangeItemCategoryList, GetExchangeItemList>((int)StateEvent.GetExchangeItemList);
			AddTransition<GetExchangeItemCategoryList, GetExchangeItemCategoryListError>((int)StateEvent.ApiError);
			AddTransition<GetExchangeItemCategoryListError, GetExchangeItemCategoryList>((int)StateEvent.GetExchangeItemCategoryList);
			AddTransition<SelectExchangeItem, GetExchangeItemList>((int)StateEvent.GetExchangeItemList);
			AddTransition<SelectExchangeItem, ConfirmExchangeItem>((int)StateEvent.ConfirmExchangeItem);
			AddTransition<SelectExchangeItem, ExchangeItemDetail>((int)StateEvent.ExchangeItemDetail);
			AddTransition<SelectExchangeItem, ExchangeItemMaterialDetail>((int)StateEvent.ExchangeItemMaterialDetail);
			AddTransition<SelectExchangeItem, ChangeOrder>((int)StateEvent.ChangeOrder);
			AddTransition<SelectExchangeItem, SortAndFilter>((int)StateEvent.SortAndFilter);
			AddTransition<SelectExchangeItem, ExchangeMaterialList>((int)StateEvent.ExchangeMaterialList);
			AddTransition<SelectExchangeItem, Help>((int)StateEvent.Help);
			AddTransition<SelectExchangeItem, CheckSubTutorial>((int)StateEvent.CheckSubTutorial);
			AddTransition<SelectExchangeItem, ExitScene>((int)StateEvent.ExitScene);
			AddTransition<GetExchangeItemList, SelectExchangeItem>((int)StateEvent.SelectExchangeItem);
			AddTransition<GetExchangeItemList, GetExchangeItemListError>((int)StateEvent.ApiError);
			AddTransition<GetExchangeItemListError, GetExchangeItemList>((int)StateEvent.GetExchangeItemList);
			AddTransition<ConfirmExchangeItem, SaveExchangeItem>((int)StateEvent.SaveExchangeItem);
			AddTransition<ConfirmExchangeItem, ConfirmExchangeItemClose>((int)StateEvent.ConfirmExchangeItemClose);
			AddTransition<ConfirmExchangeItem, ExchangeItemDetail>((int)StateEvent.ExchangeItemDetail);
			AddTransition<ConfirmExchangeItem, ExchangeItemMaterialDetail>((int)StateEvent.ExchangeItemMaterialDetail);
			AddTransition<SaveExchangeItem, ConfirmSaveExchangeItem>((int)StateEvent.ConfirmSaveExchangeItem);
			AddTransition<SaveExchangeItem, SaveExchangeItemError>((int)StateEvent.ApiError);
			// A successful exchange runs ConfirmSaveExchangeItem, then CheckAbilityGet, then
			// closes the popup and returns to the list, without fetching the item list again.
			AddTransition<ConfirmSaveExchangeItem, CheckAbilityGet>((int)StateEvent.Finished);
			AddTransition<CheckAbilityGet, ConfirmExchangeItemClose>((int)StateEvent.Finished);
			AddTransition<ConfirmExchangeItemClose, SelectExchangeItem>((int)StateEvent.SelectExchangeItem);
			// A failed save shows its message and then closes the popup instead of going back to
			// the confirm step.
			AddTransition<SaveExchangeItemError, ConfirmExchangeItemClose>((int)StateEvent.ConfirmExchangeItemClose);
			AddTransition<ExchangeItemDetail, SelectExchangeItem>((int)StateEvent.SelectExchangeItem);
			AddTransition<ExchangeItemDetail, ConfirmExchangeItem>((int)StateEvent.ConfirmExchangeItem);
			AddTransition<ExchangeItemMaterialDetail, SelectExchangeItem>((int)StateEvent.SelectExchangeItem);
			AddTransition<ExchangeItemMaterialDetail, ConfirmExchangeItem>((int)StateEvent.ConfirmExchangeItem);
			AddTransition<ChangeOrder, SelectExchangeItem>((int)StateEvent.Finished);
			AddTransition<SortAndFilter, SelectExchangeItem>((int)StateEvent.Finished);
			AddTransition<ExchangeMaterialList, SelectExchangeItem>((int)StateEvent.Finished);
			AddTransition<Help, SelectExchangeItem>((int)StateEvent.Finished);
			AddTransition<CheckSubTutorial, SelectExchangeItem>((int)StateEvent.Finished);
			// Back ends the scene from item select and closes the popup from the confirm
			// step.
			AddTransition<SelectExchangeItem, ExitScene>((int)CpSceneBaseFsm.StateEvent.Back);
			AddTransition<ConfirmExchangeItem, ConfirmExchangeItemClose>((int)CpSceneBaseFsm.StateEvent.Back);
			
			// 開始ステートの設定.
			SetStartState<Initialize>();
		}

		protected override float GetCanvasDepth()
		{
			return 5f;
		}

		/// <summary>
		/// Never returns null: a missing id, or an id not found in ExchangeCategoryList, gives a
		/// new empty category info. ExchangeCategoryList must already be set whenever an id is
		/// given.
		/// </summary>
		public CpExchangeItemCategoryDetailInfo GetCategoryInfo(int? category_id)
		{
			if (!category_id.HasValue)
			{
				return new CpExchangeItemCategoryDetailInfo();
			}

			return ExchangeCategoryList.Find((CpExchangeItemCategoryDetailInfo category_info) => (category_info.CategoryId == category_id.Value && category_id.HasValue)) ?? new CpExchangeItemCategoryDetailInfo();
		}

		/// <summary>
		/// Searches only the filtered CurrentExchangeItemInfoList. An item hidden by the current
		/// filter is therefore treated as absent, and a new empty info is returned.
		/// </summary>
		public CpExchangeItemDetailInfo GetExchangeItemInfo(int? exchange_id)
		{
			if (!exchange_id.HasValue)
			{
				return new CpExchangeItemDetailInfo();
			}

			return CurrentExchangeItemInfoList.Find((CpExchangeItemDetailInfo exchange_item_info) => (exchange_item_info.ExchangeId == exchange_id.Value && exchange_id.HasValue)) ?? new CpExchangeItemDetailInfo();
		}

		/// <summary>
		/// Runs the sort and filter over the full list and rebuilds the view in the resulting
		/// order. Each item becomes a key built with the user info and the server time, and
		/// ExecSortAndFilter returns the kept keys in order. Each key's UniqueId is then matched to
		/// the item whose ExchangeId, widened to ulong, equals it. Example: items 10, 11 and 12
		/// with a result of keys 12 then 10 give a view of [12, 10].
		/// </summary>
		public List<CpExchangeItemDetailInfo> UpdateCurrentExchangeInfoList(SortAndFilterInfo info, List<CpExchangeItemDetailInfo> origin_exhange_item_list)
		{
			CurrentExchangeItemInfoList.Clear();

			List<SortAndFilterKeyInfo> SortAndFilterKeyInfo_list = SortAndFilterUtil.ExecSortAndFilter(info, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(origin_exhange_item_list, GetGameMain().UserInfo, GetServerTimeUpdater().GetServerDateTime()));

			CurrentExchangeItemInfoList = SortAndFilterKeyInfo_list.Select(key_info => origin_exhange_item_list.Find(item_info => (ulong)item_info.ExchangeId == key_info.UniqueId)).ToList();

			return CurrentExchangeItemInfoList;
		}

		/// <summary>
		/// Checks the full list, so the sort and filter options offered depend on the whole
		/// category, not on what the current filter shows.
		/// </summary>
		public bool IsContainsExchangeItemInfoList(ASSET_CATEGORY asset_category)
		{
			return OriginExchangeItemInfoList.Any(exchange_item_info => exchange_item_info.AssetCategory == asset_category);
		}

		/// <summary>
		/// An item whose ExchangeId is zero or less counts as not found and yields null. An item
		/// that exists but lacks that material yields a new empty material info instead.
		/// </summary>
		public CpExchangeItemDetailInfo.ExchangeMaterialInfo GetExchangeMaterialInfo(int exchange_id, ASSET_CATEGORY asset_category, int asset_id)
		{
			CpExchangeItemDetailInfo exchange_item_info = GetExchangeItemInfo(exchange_id);
			if (exchange_item_info.ExchangeId <= 0)
			{
				return null;
			}

			return exchange_item_info.ExchangeMaterialList.Find(exchange_material_info => (exchange_material_info.AssetCategory == asset_category && exchange_material_info.AssetId == asset_id)) ?? new CpExchangeItemDetailInfo.ExchangeMaterialInfo();
		}

		/// <summary>
		/// Writes the whole list, replacing any earlier file, and returns whether the write
		/// finished. On any IOException the result stays false and the file is deleted, so a partly
		/// written file is not left to be loaded later.
		/// </summary>
		public bool SaveExchangeNewFlagList(List<int> exchange_new_flag_list)
		{
			bool result = false;
			if (string.IsNullOrEmpty(exchange_new_flag_file_path_))
			{
				exchange_new_flag_file_path_ = string.Format("{0}/{1}", Application.persistentDataPath, kExchangeNewFlagFileName);
			}
			try
			{
				using (var fs = new FileStream(exchange_new_flag_file_path_, FileMode.Create, FileAccess.Write))
				{
					byte[] data = Core.CpRabbitPack.Serialize(exchange_new_flag_list);
					fs.Write(data, 0, data.Length);
					result = true;
				}
			}
			catch (IOException ex)
			{
				if (CpChopinGameUtility.IsDiskFullException(ex))
				{
					result = false;
				}
			}
			if (!result)
			{
				File.Delete(exchange_new_flag_file_path_);
			}
			return result;
		}

		/// <summary>
		/// Returns an empty list when the file does not exist, when deserializing throws
		/// InvalidCastException, or when deserializing yields null. Other exceptions are not caught
		/// here.
		/// </summary>
		public List<int> LoadExchangeNewFlagList()
		{
			List<int> exchange_new_flag_list = new List<int>();
			if (string.IsNullOrEmpty(exchange_new_flag_file_path_))
			{
				exchange_new_flag_file_path_ = string.Format("{0}/{1}", Application.persistentDataPath, kExchangeNewFlagFileName);
			}
			if (!File.Exists(exchange_new_flag_file_path_))
			{
				return exchange_new_flag_list;
			}
			using (var fs = new FileStream(exchange_new_flag_file_path_, FileMode.Open, FileAccess.Read))
			{
				byte[] bin = new byte[fs.Length];
				fs.Read(bin, 0, (int)fs.Length);
				try
				{
					exchange_new_flag_list = Core.CpRabbitPack.Deserialize<List<int>>(bin) ?? new List<int>();
				}
				catch (InvalidCastException)
				{
					return exchange_new_flag_list;
				}
			}

			return exchange_new_flag_list;
		}

		/// <summary>
		/// Applies the order type sent with the ChangeOrder event to the current settings, rebuilds
		/// the filtered view, and flags a cell reload before returning to the list.
		/// </summary>
		protected class ChangeOrder : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;
				// The parameter is the ORDER_TYPE boxed by OnChangeOrder_ExchangeItemList.
				SortAndFilterInfo.ORDER_TYPE order_type = (SortAndFilterInfo.ORDER_TYPE)fsm.state_machine_.TransitionParameter;
				fsm.CurrentSortAndFilterInfo.OrderType = order_type;
				fsm.UpdateCurrentExchangeInfoList(fsm.CurrentSortAndFilterInfo, fsm.OriginExchangeItemInfoList);
				fsm.IsReloadExchangeItemInfoList = true;
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Pushes the AbilityGet scene after every successful exchange, whatever was received. When
		/// that scene completes, every ability entry in the full list is refreshed from the user's
		/// AbilityContainer.
		/// </summary>
		protected class CheckAbilityGet : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;
				
				var user_info = fsm.GetGameMain().UserInfo;
				fsm.PushScene("AbilityGet", new AbilityGetScene.SceneStartParameter()
				{
					CompleteCallback = () =>
					{
						fsm.OriginExchangeItemInfoList.ForEach(exchange_item_info =>
						{
							if(exchange_item_info.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || exchange_item_info.AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
							{
								AbilityInfo ability_info = new AbilityInfo();
								// If the ability is not found, the entry keeps its previous
								// AbilityInfo, and the count below is still taken from it.
								if(user_info.AbilityContainer.TryGetAbility(exchange_item_info.AssetId, exchange_item_info.AssetCategory, out ability_info))
								{
									exchange_item_info.AbilityInfo = ability_info;
								}
								// For abilities, the possession count shown is the ability's Exp.
								exchange_item_info.UserPossessionNumber = exchange_item_info.AbilityInfo.Exp;
							}
						});
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				}, false);
			}
		}

		/// <summary>
		/// Shows the exchange guide popups, tracked by two event flags. A first visit shows both
		/// guide popups and, for existing users, the existing-user popup. A visit where only the
		/// existing-user flag is still unset shows the second guide and that popup. Otherwise the
		/// state finishes at once.
		/// </summary>
		protected class CheckSubTutorial : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;
			
			private readonly string kVisitedEventFlagSearchKey	= "TUTORIAL_EXCHANGE";
			private readonly string kExistingUserEventFlagSearchKey = "EXISTING_USER_EXCHANGE"; // 既存ユーザー補填交換所 // CP-1356
			
			private readonly string kSubTutorial1PopupSearchKey = "TUTORIAL_EXCHANGE_000";
			private readonly string kSubTutorial2PopupSearchKey = "TUTORIAL_EXCHANGE_001";
			private readonly string kExistingUserPopupSearchKey = "EXISTING_USER_EXCHANGE"; // 既存ユーザー補填交換所 // CP-1356
			
			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;

				// Both flags are set locally before the save request, and the popups appear only
				// after the save succeeds.
				if( CpGameEventFlagAccessor.GetFlag(kVisitedEventFlagSearchKey) == false )
				{
					CpGameEventFlagAccessor.SetFlag(kVisitedEventFlagSearchKey, true);
					
					// 交換所の案内ポップアップを連続で表示する.
					CpGameEventFlagAccessor.SetFlag(kExistingUserEventFlagSearchKey, true);
					SaveEventFlg(() =>
					             {
						fsm_.ShowTutorialPopup(kSubTutorial1PopupSearchKey, delegate ()
						                       {
							fsm_.ShowTutorialPopup(kSubTutorial2PopupSearchKey, delegate ()
							                       {
								// 既存セーブユーザーのみ処理を行う
								if (fsm_.GetGameMain().UserInfo.IsExistingUsers)
								{
									fsm_.ShowTutorialPopup(kExistingUserPopupSearchKey, () =>
									{
										Fsm.SendEvent((int)StateEvent.Finished);
									});
								}
								else
								{
									Fsm.SendEvent((int)StateEvent.Finished);
								}
								
							});
						});
					});
				}
				else if(CpGameEventFlagAccessor.GetFlag(kExistingUserEventFlagSearchKey) == false)
				{
					// Reached when the visit flag is set but the existing-user flag is not. Unlike
					// the first-visit path, this path shows the existing-user popup without
					// checking IsExistingUsers.
					CpGameEventFlagAccessor.SetFlag(kExistingUserEventFlagSearchKey, true);
					SaveEventFlg(() =>
					{
						fsm_.ShowTutorialPopup(kSubTutorial2PopupSearchKey, delegate ()
						{
							fsm_.ShowTutorialPopup(kExistingUserPopupSearchKey, ()=>
							{
								Fsm.SendEvent((int)StateEvent.Finished);
							});
						});
					});

				}
				else
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
			
			/// <summary>
			/// Shows the loading overlay and requests the event flag save. On failure the server's
			/// message is shown, and pressing OK retries; this repeats until a save succeeds, and
			/// complete_callback runs only then.
			/// </summary>
			public void SaveEventFlg(System.Action complete_callback = null)
			{
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				fsm_.RequestEventFlgSave(delegate(bool result, string result_message)
				                         {
					fsm_.GetCommonLoading().Hide();
					
					if(result == true)
					{
						if(complete_callback != null)
						{
							complete_callback();
						}
					}
					else
					{
						fsm_.ShowCommonPopS1Btn(result_message, () => {
							SaveEventFlg(complete_callback);
						}, "ＯＫ");
					}
				});
			}
		}

		/// <summary>
		/// Opens the confirm popup for CurrentExchangeItemInfo and routes its events. Execute goes
		/// to SaveExchangeItem, and cancel or Back goes to ConfirmExchangeItemClose. Thumbnail taps
		/// go to the detail states tagged with CpFromState.ConfirmExchangeItem, so those states
		/// return here.
		/// </summary>
		protected class ConfirmExchangeItem : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;
				fsm_.CurrentExchangeMaterialInfo = null;
				// SetUp is skipped while the popup is still open, as after returning from a detail
				// view, so its contents are not rebuilt.
				if (fsm_.RewardExchangeConfirmUi.IsOpened == false)
				{
					fsm_.RewardExchangeConfirmUi.SetUp(fsm_.CurrentExchangeItemInfo, fsm_);
				}
				fsm_.RewardExchangeConfirmUi.Open();
				// Open makes fresh subjects each time, so the handlers of an earlier entry are not
				// called again.
				fsm_.RewardExchangeConfirmUi.OnExecuteExchange.Subscribe(OnExecute_Exchange);
				fsm_.RewardExchangeConfirmUi.OnCancelExchange.Subscribe(OnCancel_Exchange);
				fsm_.RewardExchangeConfirmUi.OnSelectedExchangeItem.Subscribe(OnSelected_ItemThumb);
				fsm_.RewardExchangeConfirmUi.OnSelectedExchangeItemMaterial.Subscribe(OnSelected_MaterialThumb);
			}

			private void OnCancel_Exchange(UniRx.Unit unit)
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				Fsm.SendEvent((int)StateEvent.ConfirmExchangeItemClose);
			}

			/// <summary>
			/// Stores the chosen count before sending the event, because SaveExchangeItem reads it
			/// when it builds the request.
			/// </summary>
			private void OnExecute_Exchange(int exhange_count_number)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.ExhangeCountNumber = exhange_count_number;
				Fsm.SendEvent((int)StateEvent.SaveExchangeItem);
			}

			/// <summary>
			/// CurrentExchangeItemInfo was already set by OnExchange, so only the return state is
			/// passed.
			/// </summary>
			private void OnSelected_ItemThumb(CpExchangeItemDetailInfo exchange_item_detail_info)
			{
				Fsm.SendEvent((int)StateEvent.ExchangeItemDetail, CpFromState.ConfirmExchangeItem);
			}

			/// <summary>
			/// The material must be stored before the event, since ExchangeItemMaterialDetail reads
			/// it on entry.
			/// </summary>
			private void OnSelected_MaterialThumb(CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info)
			{
				fsm_.CurrentExchangeMaterialInfo = exchange_material_info;
				Fsm.SendEvent((int)StateEvent.ExchangeItemMaterialDetail, CpFromState.ConfirmExchangeItem);
			}
		}

		/// <summary>
		/// Sends SelectExchangeItem only from Close's callback, so the list state runs after the
		/// popup has closed.
		/// </summary>
		protected class ConfirmExchangeItemClose : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;
				fsm.RewardExchangeConfirmUi.Close(() =>
				{
					Fsm.SendEvent((int)StateEvent.SelectExchangeItem);
				});
			}
		}

		/// <summary>
		/// Tells the player which item was received, using the item's name. OK sends Finished,
		/// which leads to CheckAbilityGet.
		/// </summary>
		protected class ConfirmSaveExchangeItem : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private readonly string kConfirmTextFormat = "{0} と\n交換しました";

			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;
				fsm.ShowCommonPopS1Btn(string.Format(kConfirmTextFormat, fsm.CurrentExchangeItemInfo.ItemName), () =>
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}, "ＯＫ");
			}
		}

		/// <summary>
		/// Shows the asset detail of CurrentExchangeItemInfo and, on close, returns to the state
		/// named by the CpFromState parameter. Without a parameter, from_state stays None and no
		/// event is sent.
		/// </summary>
		protected class ExchangeItemDetail : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;

				CpFromState from_state = CpFromState.None;
				if (fsm.state_machine_.TransitionParameter != null)
				{
					from_state = (CpFromState)fsm.state_machine_.TransitionParameter;
				}

				fsm.ShowAssetDetail(fsm.CurrentExchangeItemInfo.AssetCategory, fsm.CurrentExchangeItemInfo.AssetId, fsm.CurrentExchangeItemInfo.AssetNumber, () => {
					if (from_state == CpFromState.SelectExchangeItem)
					{
					   	Fsm.SendEvent((int)StateEvent.SelectExchangeItem);
					}
					else if (from_state == CpFromState.ConfirmExchangeItem)
					{
					   	Fsm.SendEvent((int)StateEvent.ConfirmExchangeItem);
					}
				}, fsm.CurrentExchangeItemInfo.EquipmentStatusInfo.Element);
			}
		}

		/// <summary>
		/// Unlike ExchangeItemDetail, from_state_ is a field, so an entry without a parameter
		/// reuses the value from the previous entry.
		/// </summary>
		protected class ExchangeItemMaterialDetail : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;
			CpFromState from_state_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;

				if (fsm_.state_machine_.TransitionParameter != null)
				{
					from_state_ = (CpFromState)fsm_.state_machine_.TransitionParameter;
				}

				// RequiredNumber is passed as the item count, so the detail shows the amount one
				// exchange needs.
				ItemStatusInfo item_status_info = new ItemStatusInfo(fsm_.CurrentExchangeMaterialInfo.AssetId, fsm_.CurrentExchangeMaterialInfo.RequiredNumber, fsm_.CurrentExchangeMaterialInfo.AssetCategory);
				fsm_.ShowMaterialDetail(item_status_info, OnClosed_MaterialDetail);
			}

			private void OnClosed_MaterialDetail()
			{
				if (from_state_ == CpFromState.SelectExchangeItem)
				{
					Fsm.SendEvent((int)StateEvent.SelectExchangeItem);
				}
				else if (from_state_ == CpFromState.ConfirmExchangeItem)
				{
					Fsm.SendEvent((int)StateEvent.ConfirmExchangeItem);
				}
			}
		}

		/// <summary>
		/// Shows the material list for MATERIA_EXCHANGE and returns to the list when it closes.
		/// </summary>
		protected class ExchangeMaterialList : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;

				fsm.ShowMaterialList(() => {
					Fsm.SendEvent((int)StateEvent.Finished);
				}, ASSET_CATEGORY.MATERIA_EXCHANGE);
			}
		}

		/// <summary>
		/// Closes the title panel and starts a fade out; the canvas is released and the Home scene
		/// started inside the fade callback. The cancel sound is requested right after the fade
		/// starts.
		/// </summary>
		protected class ExitScene : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;

				fsm.SceneTitleBinderScript.Close();
				fsm.FadeOut(() => {
					fsm.ReleaseCanvas();
					fsm.StartScene("Home", null);
				});
				fsm.PlaySE(CpSoundEnum.kCancelSoundId);
			}
		}

		/// <summary>
		/// Fetches the categories with an empty request body. The loading overlay and list text are
		/// hidden before the result is checked, so both are hidden on an error too.
		/// </summary>
		protected class GetExchangeItemCategoryList : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				fsm_.RewardExchangeTopUi.ShowLoadingText();

				GenericClient<GetExchangeItemCategoryListRequest, GetExchangeItemCategoryListResponse>.DoRequest(
					(request) =>
				{
				},
					OnGetExchangeItemCategoryListResponse, true);
			}

			private void OnGetExchangeItemCategoryListResponse(GetExchangeItemCategoryListResponse response)
			{
				fsm_.GetCommonLoading().Hide();
				fsm_.RewardExchangeTopUi.HideLoadingText();
				
				// Any nonzero result goes to GetExchangeItemCategoryListError.
				if (response.result != 0)
				{
					Fsm.SendEvent((int)StateEvent.ApiError);
				}
				else
				{
					// A null menu_list leaves ExchangeCategoryList and CurrentCategoryInfo as they
					// were, and the item list is still requested.
					if (response.menu_list != null)
					{
						// Sorts by ascending display_order; for example, orders 3, 1, 2 become 1,
						// 2, 3.
						response.menu_list.Sort((ExchangeItemCategoryInfo a, ExchangeItemCategoryInfo b) =>
						{
							return a.display_order - b.display_order;
						});

						fsm_.ExchangeCategoryList = new List<CpExchangeItemCategoryDetailInfo>();
						for (int i = response.menu_list.Count, j = 0; j < i; j++)
						{
							fsm_.ExchangeCategoryList.Add(new CpExchangeItemCategoryDetailInfo(response.menu_list[j]));
						}

						// The first category by display order is selected; an empty menu_list
						// selects an empty category info.
						fsm_.CurrentCategoryInfo = fsm_.GetCategoryInfo(fsm_.ExchangeCategoryList.Count > 0 ? fsm_.ExchangeCategoryList[0].CategoryId : (int?)null);
					}
					Fsm.SendEvent((int)StateEvent.GetExchangeItemList);
				}
			}
		}

		/// <summary>
		/// Network error popup for the category request. The popup is created once per state object
		/// and reused. The OK handler is added on Enter and removed on Exit, so repeated errors do
		/// not stack handlers.
		/// </summary>
		protected class GetExchangeItemCategoryListError : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;
			CpCommonPopS1Btn popup_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;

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
				popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
			}

			private void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close();
				// Retries the category request.
				Fsm.SendEvent((int)StateEvent.GetExchangeItemCategoryList);
			}
		}

		/// <summary>
		/// Requests the items of CurrentCategoryInfo, rebuilds the full list from the response,
		/// applies the current sort and filter, and returns to the list.
		/// </summary>
		protected class GetExchangeItemList : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;
			CpGameMain game_main_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;
				game_main_ = fsm_.GetGameMain();

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				fsm_.RewardExchangeTopUi.ShowLoadingText();
				GenericClient<GetExchangeItemListRequest, GetExchangeItemListResponse>.DoRequest(
					(request) =>
				{
					request.category_id = fsm_.CurrentCategoryInfo.CategoryId;
				},
					OnGetExchangeItemListResponse, true);
			}

			private void OnGetExchangeItemListResponse(GetExchangeItemListResponse response)
			{
				fsm_.GetCommonLoading().Hide();
				fsm_.RewardExchangeTopUi.HideLoadingText();

				// A null response is handled like a nonzero result.
				if (response == null || response.result != 0)
				{
					Fsm.SendEvent((int)StateEvent.ApiError);
				}
				else
				{
					// A new list replaces the old one. A null item_list gives an empty category
					// rather than an error.
					fsm_.OriginExchangeItemInfoList = new List<CpExchangeItemDetailInfo>();
					if (response.item_list != null)
					{
						for (int i = response.item_list.Count, j = 0; j < i; j++)
						{
							fsm_.OriginExchangeItemInfoList.Add(new CpExchangeItemDetailInfo(response.item_list[j], fsm_.ExchangeNewFlagList, game_main_.UserInfo));
						}
					}
					// IsReloadExchangeItemInfoList is not set here, so the next SelectExchangeItem
					// entry runs the full SetUp, including the categories.
					fsm_.UpdateCurrentExchangeInfoList(fsm_.CurrentSortAndFilterInfo, fsm_.OriginExchangeItemInfoList);
					Fsm.SendEvent((int)StateEvent.SelectExchangeItem);
				}
			}
		}

		/// <summary>
		/// Same popup pattern as GetExchangeItemCategoryListError, but OK retries the item list
		/// request for the current category.
		/// </summary>
		protected class GetExchangeItemListError : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;
			CpCommonPopS1Btn popup_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;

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
				popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
			}

			private void OnClick_PopupOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close();
				Fsm.SendEvent((int)StateEvent.GetExchangeItemList);
			}
		}

		/// <summary>
		/// Shows the help entry for the exchange and returns to the list when it closes.
		/// </summary>
		protected class Help : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;

				fsm.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_EXCHANGE_63, () => { 
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
		}

		/// <summary>
		/// Prepares shared state and UI before the first request. The current list must exist
		/// before any response calls UpdateCurrentExchangeInfoList. Both UIs start closed, so
		/// SelectExchangeItem's IsOpened checks open them later.
		/// </summary>
		protected class Initialize : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;

				fsm_.ExchangeNewFlagList = fsm_.LoadExchangeNewFlagList();

				fsm_.CurrentSortAndFilterInfo = new SortAndFilterInfo() { SortType = SortAndFilterInfo.SORT_TYPE.RECORD_DATE };
				fsm_.CurrentExchangeItemInfoList = new List<CpExchangeItemDetailInfo>();

				fsm_.RewardExchangeTopUi = GameObject.Instantiate(fsm_.reward_exchange_top_ui_base_);
				fsm_.Canvas.AddUI(fsm_.RewardExchangeTopUi.gameObject);
				fsm_.RewardExchangeTopUi.Close();
				fsm_.RewardExchangeConfirmUi = GameObject.Instantiate(fsm_.reward_exchange_confirm_ui_base_);
				fsm_.AddForeGroundCanvas(fsm_.RewardExchangeConfirmUi);
				fsm_.RewardExchangeConfirmUi.Closed();

				fsm_.InstantiateTitlePanel();
				fsm_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.REWARD_EXCHANGE_20013));
				fsm_.SceneTitleBinderScript.Closed();

				SaveLatestRewardExchangeAccessTime();

				Fsm.SendEvent((int)StateEvent.GetExchangeItemCategoryList);
			}

			/// <summary>
			/// リワード交換へ最後にアクセスした時間を保存
			/// </summary>
			private void SaveLatestRewardExchangeAccessTime()
			{
				DateTime now = fsm_.GetNowGameDateTime();
				// Stored as the tick count in decimal text under a fixed PlayerPrefs key, then
				// written out at once by PlayerPrefs.Save.
				PlayerPrefs.SetString("RewardExchangeAccessTimeKey", now.Ticks.ToString());
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Sends the exchange request. On success it applies the result locally (exchange count,
		/// material costs, received items) and goes to ConfirmSaveExchangeItem. On failure it
		/// passes the server's detail text to SaveExchangeItemError.
		/// </summary>
		protected class SaveExchangeItem : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;
			CpGameMain game_main_;
			CpUserInfo user_info_;
			ItemContainer item_container_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;
				game_main_ = fsm_.GetGameMain();
				user_info_ = game_main_.UserInfo;
				item_container_ = user_info_.ItemContainer;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<ExchangeItemRequest, ExchangeItemResponse>.DoRequest(
					(request) =>
				{
					request.exchange_prize_id = fsm_.CurrentExchangeItemInfo.ExchangeId;
					request.exchange_number = fsm_.ExhangeCountNumber;
				},
					(response) =>
				{
					if (response.result == 0)
					{
						// Uses the count the server reports, not the requested one, both for this
						// counter and for the material subtraction below.
						fsm_.CurrentExchangeItemInfo.UserExchangeNumber += response.exchange_number;

						// 素材アイテム情報を取得
						SubtractMaterialInfo(fsm_.CurrentExchangeItemInfo.ExchangeMaterialList, response.exchange_number);

						// 交換アイテム情報を取得
						AddExchangeItemInfo(response.exchangeList);

						Fsm.SendEvent((int)StateEvent.ConfirmSaveExchangeItem);
					}
					else
					{
						Fsm.SendEvent((int)StateEvent.ApiError, response.detail);
					}
				}, true);
			}

			/// <summary>
			/// Takes the cost of all exchanges, RequiredNumber times the count, off every cached
			/// count that refers to a used material. That covers list entries for that asset,
			/// material entries of every item, and the user's item container or gem and gil.
			/// Example: a material needing 3, with a count of 2, takes 6 from each matching place.
			/// </summary>
			private void SubtractMaterialInfo(List<CpExchangeItemDetailInfo.ExchangeMaterialInfo> used_material_info_list, int exhange_count_number)
			{
				fsm_.OriginExchangeItemInfoList.ForEach(exchange_item_info =>
				{
					used_material_info_list.ForEach(used_material_info =>
					{
						if (exchange_item_info.AssetCategory == used_material_info.AssetCategory && exchange_item_info.AssetId == used_material_info.AssetId)
						{
							exchange_item_info.UserPossessionNumber -= used_material_info.RequiredNumber * exhange_count_number;
						}
					});

					exchange_item_info.ExchangeMaterialList.ForEach(material_info =>
					{
						used_material_info_list.ForEach(used_material_info =>
						{
							if (material_info.AssetCategory == used_material_info.AssetCategory && material_info.AssetId == used_material_info.AssetId)
							{
								material_info.UserPossessionNumber -= used_material_info.RequiredNumber * exhange_count_number;
							}
						});
					});
				});

				used_material_info_list.ForEach(used_material_info =>
				{
					long total_required_number = used_material_info.RequiredNumber * exhange_count_number;
					switch (used_material_info.AssetCategory)
					{
						// Any category other than GEM and GIL is taken from the item container.
						default:
							item_container_.SubtractItemCount(used_material_info.AssetId, used_material_info.AssetCategory, total_required_number);
							break;
						case ASSET_CATEGORY.GEM:
							user_info_.UserGem.Value -= total_required_number;
							break;
						case ASSET_CATEGORY.GIL:
							user_info_.UserGil.Value -= total_required_number;
							break;
					}
				});
			}

			/// <summary>
			/// Adds each received asset to the matching user container, then updates the cached
			/// counts for it. Abilities are not added here; their entries are refreshed later in
			/// CheckAbilityGet.
			/// </summary>
			private void AddExchangeItemInfo(List<RecievedExchangeItemInfo> recieved_exchange_item_info_list)
			{
				recieved_exchange_item_info_list.ForEach(recieved_exchange_item_info =>
				{
					// acid is cast to the asset category, and aid is used as the asset id.
					switch ((EnumDefine.ASSET_CATEGORY)recieved_exchange_item_info.acid)
					{
						case EnumDefine.ASSET_CATEGORY.EQUIP:
							user_info_.EquipmentContainer.AddEquipment(new CpEquipmentStatusInfo().ImportReflection(recieved_exchange_item_info.equipment));
							break;
						case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
						case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
							break;
						case EnumDefine.ASSET_CATEGORY.FAITH:
							user_info_.FaithContainer.AddFaith(recieved_exchange_item_info.faith.ufid, recieved_exchange_item_info.aid);
							break;
						case ASSET_CATEGORY.GEM:
							user_info_.UserGem.Value += recieved_exchange_item_info.num;
							break;
						case ASSET_CATEGORY.GIL:
							user_info_.UserGil.Value += recieved_exchange_item_info.num;
							break;
						default:
							item_container_.AddItemCount(recieved_exchange_item_info.aid, (EnumDefine.ASSET_CATEGORY)recieved_exchange_item_info.acid, recieved_exchange_item_info.num);
							break;
					}
					AddUserPossessionNumber(recieved_exchange_item_info);
				});
			}

			/// <summary>
			/// Updates every list entry and material entry that matches the received asset. When
			/// CheckMaxPossessionNumber reports the received count as too many, the count is set to
			/// MaxPossessionNumber instead of being added to. Equipment entries also recount owned
			/// copies from the equipment container by equipment id.
			/// </summary>
			private void AddUserPossessionNumber(RecievedExchangeItemInfo recieved_exchange_item_info)
			{
				fsm_.OriginExchangeItemInfoList.ForEach(exchange_item_info =>
				{
					if ((int)exchange_item_info.AssetCategory == recieved_exchange_item_info.acid && exchange_item_info.AssetId == recieved_exchange_item_info.aid)
					{
						if (exchange_item_info.CheckMaxPossessionNumber(recieved_exchange_item_info.num))
						{
							// 獲得数分超えていたら最大所持数分とする
							exchange_item_info.UserPossessionNumber = exchange_item_info.MaxPossessionNumber;
						}
						else
						{
							exchange_item_info.UserPossessionNumber += recieved_exchange_item_info.num;
						}

						if (exchange_item_info.EquipmentStatusInfo.IsValid())
						{
							exchange_item_info.EquipmentPossessionNumber = user_info_.EquipmentContainer.CountByEquipId(exchange_item_info.EquipmentStatusInfo.EquipmentId);
						}
					}

					exchange_item_info.ExchangeMaterialList.ForEach(material_info =>
					{
						if ((int)material_info.AssetCategory == recieved_exchange_item_info.acid && material_info.AssetId == recieved_exchange_item_info.aid)
						{
							if (material_info.CheckMaxPossessionNumber(recieved_exchange_item_info.num))
							{
								// 獲得数分超えていたら最大所持数分とする
								material_info.UserPossessionNumber = material_info.MaxPossessionNumber;
							}
							else
							{
								material_info.UserPossessionNumber += recieved_exchange_item_info.num;
							}
						}
					});
				});
			}
		}

		/// <summary>
		/// Shows the server's detail text, or the network error message when it is missing, and on
		/// OK closes the confirm popup.
		/// </summary>
		protected class SaveExchangeItemError : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpRewardExchangeSceneFsm fsm = Owner as CpRewardExchangeSceneFsm;

				string response_detail = (string)fsm.state_machine_.TransitionParameter;
				if (string.IsNullOrEmpty(response_detail))
				{
					response_detail = fsm.GetNetworkErrMsg();
				}
				fsm.ShowCommonPopS1Btn(response_detail, () => {
					fsm.PlaySE(CpSoundEnum.kOkSoundId);
					Fsm.SendEvent((int)StateEvent.ConfirmExchangeItemClose);
				}, "ＯＫ");
			}
		}

		/// <summary>
		/// Main list state. The first entry opens the list, subscribes its events and fades in,
		/// then checks the sub tutorial. Later entries only enable the back button, footer and
		/// header input. The state also watches server time to reset per-interval exchange counts.
		/// </summary>
		protected class SelectExchangeItem : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;
			CpServerTimeUpdater server_time_updater_;
			DateTime server_date_time_ = new DateTime();
			bool is_update_item_list_view_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;

				server_time_updater_ = GameObject.FindObjectOfType<CpServerTimeUpdater>();
				server_date_time_ = server_time_updater_.GetServerDateTime();

				fsm_.CurrentExchangeItemInfo = null;
				fsm_.CurrentExchangeMaterialInfo = null;
				if (fsm_.SceneTitleBinderScript.IsOpened == false)
				{
					fsm_.SceneTitleBinderScript.Open();
				}

				// A reload after ChangeOrder or SortAndFilter keeps the category bar and refreshes
				// only the cells.
				if (fsm_.IsReloadExchangeItemInfoList)
				{
					fsm_.RewardExchangeTopUi.ReloadCellList(fsm_.CurrentExchangeItemInfoList, fsm_.CurrentSortAndFilterInfo);
					fsm_.IsReloadExchangeItemInfoList = false;
				}
				else
				{
					fsm_.RewardExchangeTopUi.SetUp(fsm_.ExchangeCategoryList, fsm_.CurrentCategoryInfo, fsm_.CurrentExchangeItemInfoList, fsm_.CurrentSortAndFilterInfo);
				}

				// Subscriptions are made only when the list is opened here, so re-entering while
				// it is open adds no further handlers.
				if (fsm_.RewardExchangeTopUi.IsOpened == false)
				{
					fsm_.RewardExchangeTopUi.Open();
					fsm_.RewardExchangeTopUi.OnChangeCategory.Subscribe(OnChange_Category);
					fsm_.RewardExchangeTopUi.OnSelectedExchangeItem.Subscribe(OnExchange);
					fsm_.RewardExchangeTopUi.OnShowExchangeItemDetail.Subscribe(OnShow_ExchangeItemDetail);
					fsm_.RewardExchangeTopUi.OnShowExchangeItemMaterialDetail.Subscribe(OnShow_ExchangeItemMaterialDetail);
					fsm_.RewardExchangeTopUi.OnChangeOrder.Subscribe(OnChangeOrder_ExchangeItemList);
					fsm_.RewardExchangeTopUi.OnShowSortAndFilter.Subscribe(OnShow_SortAndFilter);
					fsm_.RewardExchangeTopUi.OnShowMaterialList.Subscribe(OnShow_MaterialList);
					fsm_.RewardExchangeTopUi.OnShowHelp.Subscribe(OnShow_Help);
					// The first entry goes to CheckSubTutorial, whose Finished re-enters this
					// state and takes the else branch below. The back button is therefore wired
					// only from that second entry on.
					fsm_.FadeIn(() =>
					{
						Fsm.SendEvent((int)StateEvent.CheckSubTutorial);
					});
				}
				else
				{
					// Added on each later entry and removed in Exit, so one handler is attached
					// while this state is active.
					fsm_.ButtonEventBinderTitle.onclick_delegater_ += OnClick_BackButton;
					fsm_.GetFooter().AllButtonEnable = true;
					fsm_.GetHeader().SetInputGuard(false);
				}
			}

			public override void Exit()
			{
				fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClick_BackButton;
			}

			/// <summary>
			/// Polls server time every frame but acts only when its seconds field changes, about
			/// once a second.
			/// </summary>
			public override void Update()
			{
				base.Update();
				if (server_time_updater_ != null)
				{
					if (server_date_time_.Second != server_time_updater_.GetServerDateTime().Second)
					{
						server_date_time_ = server_time_updater_.GetServerDateTime();

						//CP-1886
						CheckResetIntarval(server_date_time_);
					}
				}
			}

			/// <summary>
			/// Resets UserExchangeNumber for items that have a reset interval and a positive
			/// exchange limit, once the next reset is under one second away. The time left is the
			/// interval minus the time since ResetReferenceDateTime modulo the interval. Example:
			/// an interval of 3600 s with 3599.4 s elapsed leaves 0.6 s, which truncates to 0 and
			/// resets; 3598.4 s leaves 1.6 s and does not. If any item reset, the cells are
			/// refreshed once.
			/// </summary>
			private void CheckResetIntarval(DateTime server_date_time)
			{
				if (fsm_.CurrentExchangeItemInfoList.Count <= 0)
				{
					return;
				}

				fsm_.CurrentExchangeItemInfoList.ForEach(exchange_item_info =>
				{
					if (exchange_item_info.ResetIntervalTimeSpan != TimeSpan.Zero && exchange_item_info.ExchangeableMaxNumber > 0)
					{
						TimeSpan reset_time_span = server_date_time - exchange_item_info.ResetReferenceDateTime;
						TimeSpan next_reset_time_span = TimeSpan.FromTicks(exchange_item_info.ResetIntervalTimeSpan.Ticks - reset_time_span.Ticks % exchange_item_info.ResetIntervalTimeSpan.Ticks);
						if((int)next_reset_time_span.TotalSeconds == 0)
						{
							exchange_item_info.UserExchangeNumber = 0;
							is_update_item_list_view_ = true;
						}
					}
				});
				if(is_update_item_list_view_)
				{
					is_update_item_list_view_ = false;
					fsm_.RewardExchangeTopUi.UpdateCellInfo(fsm_.CurrentExchangeItemInfoList);
				}
			}

			/// <summary>
			/// A new category drops the current sort and filter and fetches the items for that
			/// category.
			/// </summary>
			private void OnChange_Category(CpExchangeItemCategoryDetailInfo category_info)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.CurrentCategoryInfo = category_info;
				fsm_.CurrentSortAndFilterInfo = new SortAndFilterInfo() { SortType = SortAndFilterInfo.SORT_TYPE.RECORD_DATE };
				Fsm.SendEvent((int)StateEvent.GetExchangeItemList);
			}

			private void OnExchange(CpExchangeItemDetailInfo exchange_item_info)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.CurrentExchangeItemInfo = exchange_item_info;
				if (fsm_.CurrentExchangeItemInfo.IsNewFlag)
				{
					fsm_.CurrentExchangeItemInfo.IsNewFlag = false;
					// The id is appended to the in-memory list, which is then written out whole.
					fsm_.ExchangeNewFlagList.Add(fsm_.CurrentExchangeItemInfo.ExchangeId);
					fsm_.SaveExchangeNewFlagList(fsm_.ExchangeNewFlagList);
				}
				Fsm.SendEvent((int)StateEvent.ConfirmExchangeItem);
			}

			private void OnShow_ExchangeItemDetail(CpExchangeItemDetailInfo exchange_item_info)
			{
				fsm_.CurrentExchangeItemInfo = exchange_item_info;
				// Marks the list as the return state for the detail view.
				Fsm.SendEvent((int)StateEvent.ExchangeItemDetail, CpFromState.SelectExchangeItem);
			}

			private void OnShow_ExchangeItemMaterialDetail(CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info)
			{
				fsm_.CurrentExchangeMaterialInfo = exchange_material_info;
				Fsm.SendEvent((int)StateEvent.ExchangeItemMaterialDetail, CpFromState.SelectExchangeItem);
			}

			private void OnChangeOrder_ExchangeItemList(SortAndFilterInfo.ORDER_TYPE order_type)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// The order type travels as the transition parameter, which ChangeOrder unboxes.
				Fsm.SendEvent((int)StateEvent.ChangeOrder, order_type);
			}

			private void OnShow_SortAndFilter(UniRx.Unit unit)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				Fsm.SendEvent((int)StateEvent.SortAndFilter);
			}

			private void OnShow_MaterialList(UniRx.Unit unit)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				Fsm.SendEvent((int)StateEvent.ExchangeMaterialList);
			}

			private void OnShow_Help(UniRx.Unit unit)
			{
				Fsm.SendEvent((int)StateEvent.Help);
			}

			/// <summary>
			/// Back from the title bar ends the scene, like the Back event does.
			/// </summary>
			private void OnClick_BackButton(GameObject item)
			{
				Fsm.SendEvent((int)StateEvent.ExitScene);
			}
		}

		/// <summary>
		/// Works out which sort and filter options apply from the asset categories in the full
		/// list, pushes the SortAndFilter scene with them, and applies the result when that scene
		/// completes.
		/// </summary>
		protected class SortAndFilter : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpRewardExchangeSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpRewardExchangeSceneFsm;

				// Example: a category with only FAITH items offers the sorts RECORD_DATE,
				// RESET_DATE and DEADLINE and the filters EXCHANGEABLE, JOB and FAITH_TYPE.
				bool is_contains_equipment = fsm_.IsContainsExchangeItemInfoList(ASSET_CATEGORY.EQUIP);
				bool is_contains_ability_command = fsm_.IsContainsExchangeItemInfoList(ASSET_CATEGORY.COMMAND_ABILITY);
				bool is_contains_ability_passive = fsm_.IsContainsExchangeItemInfoList(ASSET_CATEGORY.PASSIVE_ABILITY);
				bool is_contains_materia = fsm_.IsContainsExchangeItemInfoList(ASSET_CATEGORY.MATERIA);
				bool is_contains_faith = fsm_.IsContainsExchangeItemInfoList(ASSET_CATEGORY.FAITH);

				// ソート
				List<SortAndFilterInfo.SORT_TYPE> enable_sort_list = new List<SortAndFilterInfo.SORT_TYPE> {
					SortAndFilterInfo.SORT_TYPE.RECORD_DATE,
					SortAndFilterInfo.SORT_TYPE.RESET_DATE,
					SortAndFilterInfo.SORT_TYPE.DEADLINE
				};
				// 共通
				if (is_contains_equipment || is_contains_ability_command || is_contains_ability_passive || is_contains_materia)
				{
					enable_sort_list.Add(SortAndFilterInfo.SORT_TYPE.RARITY);
				}
				if (is_contains_equipment)
				{
					// 基礎パラメーター
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.HP);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.STR);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.INT);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.VIT);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.MND);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.AGI);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.HIT);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.DODGE);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.CRI);
					// 属性
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.FIRE);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.WIND);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.THUNDER);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.ICE);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.LIGHT);
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.DARK);
					// その他
					enable_sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.IL);
				}

				// 絞り込み
				List<SortAndFilterInfo.FILTER_TYPE> enable_filter_list = new List<SortAndFilterInfo.FILTER_TYPE> {
					SortAndFilterInfo.FILTER_TYPE.EXCHANGEABLE,
				};
				// 共通
				if (is_contains_equipment || is_contains_ability_command || is_contains_ability_passive || is_contains_materia)
				{
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ELEMENT);
				}
				if (is_contains_equipment || is_contains_ability_command || is_contains_ability_passive || is_contains_faith)
				{
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.JOB);
				}
				if (is_contains_equipment)
				{
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_POSITION);
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_TYPE);
				}
				// ABILITY_TYPE is offered only when both command and passive abilities are
				// present.
				if (is_contains_ability_command && is_contains_ability_passive)
				{
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_TYPE);
				}
				if (is_contains_ability_command)
				{
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_RANGE_TYPE);
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_COMMAND_ATTACK_ACTION_TYPE);
				}
				if (is_contains_faith)
				{
					enable_filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.FAITH_TYPE);
				}

				// Input is disabled until the pushed scene reports that it is initialized.
				fsm_.EventSystem.enabled = false;
				fsm_.PushScene("SortAndFilter", new SortAndFilterScene.SceneStartParameter()
				{
					SortAndFilterInfo = fsm_.CurrentSortAndFilterInfo,
					EnableSortList = enable_sort_list,
					EnableFilterList = enable_filter_list,
					InitializedCallback = () => {
						fsm_.EventSystem.enabled = true;
					},
					CompleteCallback = OnComplete
				}, false);
			}

			/// <summary>
			/// A cancelled scene keeps the old settings and returns without setting the reload
			/// flag, so re-entering the list runs the full SetUp.
			/// </summary>
			private void OnComplete(bool is_success, SortAndFilterInfo info)
			{
				if (!is_success)
				{
					Fsm.SendEvent((int)StateEvent.Finished);
					return;
				}

				fsm_.CurrentSortAndFilterInfo = info;
				fsm_.UpdateCurrentExchangeInfoList(fsm_.CurrentSortAndFilterInfo, fsm_.OriginExchangeItemInfoList);
				fsm_.IsReloadExchangeItemInfoList = true;
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}
