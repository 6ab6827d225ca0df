/*
 * Runs the equipment sell scene as a state machine. Initialize fetches the sell bonus table, then
 * Select lets the player pick items. Confirm shows the picked items with their bonuses and price.
 * A closet check and a rarity check follow, and Selling sends the sale and updates local inventory
 * and gil. The nested states share the scene's fields through Owner: SelectedMaterials carries the
 * chosen items from state to state, SellBonusItemList feeds CheckBonusItem, and the select and
 * confirm UIs are cloned from inspector prefabs on first use and then reused. Each state attaches
 * its UI and back-key handlers when it starts and removes them in Exit, so only the current state
 * reacts to input.
 */
using SELLEVIK.SERVANT;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.UI;
using SELLEVIK.Chopin.Network;
using System.Linq;
using System.Collections;

namespace SELLEVIK.Chopin {

    public class CpSellItemSceneFsm : CpSceneBaseWithTitlePanelFsm {
        public enum Sellype{
            Default = 1, // デフォルト(装備名なし)
            Composition = 2, // 合成
            Sell = 3, // 売却
        }

        /// <summary>
        /// Each value is cast to int for AddTransition and SendEvent. The same number leads to
        /// different targets depending on the current state. Example: Finished moves Initialize to
        /// ApiGetBonusList, but moves ConfirmCheckCloset back to Confirm and Selling back to
        /// Select.
        /// </summary>
        private enum StateEvent {
            Finished = 0,
            TO_CONFIRM = 1,
            CANCEL = 2,
            CHECK_CLOSET = 3,
            CHECK_RARITY = 4,
            TO_SELL = 5,
            GOTO_SELECT = 6,
            GOTO_SORT_POPUP = 7,
            GOTO_BACK = 8,
            AUTO_SELECT_ERROR = 9,
            SETTING_AUTOSELECT = 10,
        }

        /// <summary>
        /// One merged bonus entry produced by CheckBonusItem. acid and aid together are the merge
        /// key, and num is the total over every matching bonus row of every selected item.
        /// </summary>
        public class BonusItem {
            public int acid;
            public int aid;
            public long num;
        }

        /// <summary>
        /// Inspector prefab. Select clones it into select_item_ui_ on its first setup, and the
        /// states only drive the clone.
        /// </summary>
        [SerializeField]
        CpSellItemSelect select_item_ui_base;
        public CpSellItemSelect SelectItemUIBase {
            get {
                return select_item_ui_base;
            }
        }
        /// <summary>
        /// Null until Select.Setup creates the clone. After that the same instance is reused for
        /// every later visit to Select and is closed by ExitScene.
        /// </summary>
        CpSellItemSelect select_item_ui_;
        public CpSellItemSelect SelectItemUI {
            get {
                return select_item_ui_;
            }
            set {
                select_item_ui_ = value;
            }
        }

        /// <summary>
        /// Inspector prefab for the confirm dialog. Confirm clones it into confirm_ the first time
        /// it is entered.
        /// </summary>
        [SerializeField]
        CpSellItemConfirm confirm_base_;
        public CpSellItemConfirm ConfirmBase
        {
            get
            {
                return confirm_base_;
            }
        }
        /// <summary>
        /// Null until Confirm first enters. ConfirmCheckRarity reads IsOverRarity from it and
        /// closes it once the sale goes ahead.
        /// </summary>
        CpSellItemConfirm confirm_;
        public CpSellItemConfirm ConfirmUI {
            get {
                return confirm_;
            }
            set {
                confirm_ = value;
            }
        }

        /// <summary>
        /// Cached copy of the sort settings. SortPopup replaces it through the setter, and Select
        /// reads it to sort and filter the list.
        /// </summary>
        SortAndFilterInfo sort_info_;
        public SortAndFilterInfo SortInfo {
            get {
                // Loaded lazily from local data on first read. Setting it writes the value back to
                // local data and saves it at once, so the sort choice persists between sessions.
                if(sort_info_ == null){
                    sort_info_ = GetGameMain().LocalData.SortSell;
                }
                return sort_info_;
            }
            set{
                sort_info_ = value;
                GetGameMain().LocalData.SortSell = value;
                GetGameMain().SaveLocalData();
            }
        }

        /// <summary>
        /// Resets SelectedIndex to -1 on both lists before clearing them. Items that drop out of a
        /// list this way keep no stale selection mark.
        /// </summary>
        public void AllUnSelectMaterials(){
            foreach(var data in SelectedMaterials){
                data.SelectedIndex = -1;
            }
            SelectedMaterials.Clear();
            foreach(CpEquipmentStatusInfo data in BeforeSelectedMaterials){
                data.SelectedIndex = -1;
            }
            BeforeSelectedMaterials.Clear();
        }

        /// <summary>
        /// Lazily created, so readers never see null. Select replaces it with the select UI's
        /// SelectedMaterials whenever the cost is recalculated, sort is opened or OK is pressed.
        /// Confirm, the two checks and Selling all read the items to sell from here.
        /// </summary>
        List<CpEquipmentStatusInfo> selected_materials;
        public List<CpEquipmentStatusInfo> SelectedMaterials {
            get {
                if(selected_materials == null){
                    selected_materials = new List<CpEquipmentStatusInfo>();
                }
                return selected_materials;
            }
            set{
                selected_materials = value;
            }
        }
        /// <summary>
        /// Lazily created like SelectedMaterials. OK and auto-select clear it before moving to
        /// Confirm, and AllUnSelectMaterials resets its entries' SelectedIndex too.
        /// </summary>
        List<CpEquipmentStatusInfo> before_selected_materials;
        public List<CpEquipmentStatusInfo> BeforeSelectedMaterials {
            get {
                if(before_selected_materials == null){
                    before_selected_materials = new List<CpEquipmentStatusInfo>();
                }
                return before_selected_materials;
            }
            set{
                before_selected_materials = value;
            }
        }
        /// <summary>
        /// Sums the sell price of every selected item. The result is also what the confirm dialog
        /// and the select screen show.
        /// </summary>
        public int CalcSellCost(List<CpEquipmentStatusInfo> selected_list) {
            // Indexed by RarityId, so slot 0 pays nothing and slot 7 pays a base of 10. A list of
            // one RarityId 1 item at level 1 therefore returns 100.
            int[] COST_LIST = {0, 100, 300, 1000, 5000, 10000, 20000, 10};
            int gil = 0;
            // An empty selection pays 0 without touching COST_LIST.
            if ( selected_list.Count < 1 ) {
                return gil;
            }
            int lv = 0;

            foreach ( CpEquipmentStatusInfo info in selected_list ) {
                // info.Level is read before the null check below, so a null entry throws here
                // rather than being skipped.
                lv = info.Level.Value - 1;
                if( lv < 0 ) {
                    lv = 0;
                }
                if ( info != null ) {
                    // Payout per item is base + base * (level - 1) * 0.5, indexed by RarityId into
                    // COST_LIST. Example: RarityId 2 (base 300) at level 5 gives 300 + 300*4*0.5 =
                    // 900. Level 1 or below pays exactly the base. A RarityId outside 0..7 throws
                    // IndexOutOfRangeException.
                    gil += (int)(COST_LIST[info.RarityId] + ( COST_LIST[info.RarityId]) * lv * 0.5);
                }
            }

            return gil;
        }

        /// <summary>
        /// Starts as "FINISHED". Select.Setup switches it to "GOTO_BACK", the event name Select
        /// uses to leave the scene and SortPopup uses to return.
        /// </summary>
        string back_event_name_for_sort = "FINISHED";
        public string BackEventNameForSort {
            get {
                return back_event_name_for_sort;
            }
            set{
                back_event_name_for_sort = value;
            }
        }

        /// <summary>
        /// Filled from the ExpendBonusList response in ApiGetBonusList. CheckBonusItem calls
        /// FindAll on it, so it must be set before Confirm runs.
        /// </summary>
        public List<FusionSellBonusItemList> SellBonusItemList {get;set;}

		protected override void InitStateTableImpl_()
		{
			// Flow: Initialize, then the bonus list fetch, then Select. From Confirm the sale
			// passes the closet check and the rarity check in that order before Selling. A cancel
			// in either check returns to Confirm, not to Select.
			state_machine_.AddTransition<Initialize,      ApiGetBonusList>( (int)StateEvent.Finished );
			state_machine_.AddTransition<ApiGetBonusList,      Select      >( (int)StateEvent.Finished );

			// Select leaves for Confirm through OK or auto-select. An auto-select that finds
			// nothing goes to AutoSelectError, which either opens the auto-select settings or
			// returns to Select.
			state_machine_.AddTransition<Select,      SortPopup   >( (int)StateEvent.GOTO_SORT_POPUP );
			state_machine_.AddTransition<Select,      AutoSelectError   >( (int)StateEvent.AUTO_SELECT_ERROR );
			state_machine_.AddTransition<AutoSelectError,      SettingAutoSelect   >( (int)StateEvent.SETTING_AUTOSELECT );
			state_machine_.AddTransition<AutoSelectError,      Select   >( (int)StateEvent.Finished );
			state_machine_.AddTransition<Select,      Confirm     >( (int)StateEvent.TO_CONFIRM );
			state_machine_.AddTransition<SortPopup,   Select      >( (int)StateEvent.GOTO_BACK );
			state_machine_.AddTransition<SettingAutoSelect,   Select      >( (int)StateEvent.Finished );
			state_machine_.AddTransition<Confirm,     Select      >( (int)StateEvent.CANCEL );
			state_machine_.AddTransition<Confirm,     ConfirmCheckCloset      >( (int)StateEvent.CHECK_CLOSET );
			state_machine_.AddTransition<ConfirmCheckCloset,     ConfirmCheckRarity      >( (int)StateEvent.CHECK_RARITY );
			state_machine_.AddTransition<ConfirmCheckRarity,     Selling      >( (int)StateEvent.TO_SELL );
			// Finished from either check means the player cancelled. Confirm is entered again and
			// rebinds its handlers, and the dialog is still open at that point.
			state_machine_.AddTransition<ConfirmCheckCloset,     Confirm      >( (int)StateEvent.Finished );
			state_machine_.AddTransition<ConfirmCheckRarity,     Confirm      >( (int)StateEvent.Finished );
			// Selling returns to Select on success, on a failed Validate and on CACHE_INVALIDATION
			// alike. Select then runs Enter again and rebuilds the list from the current
			// inventory.
			state_machine_.AddTransition<Selling,     Select      >( (int)StateEvent.Finished );
			// Back from Select is the only path that leaves the scene.
			state_machine_.AddTransition<Select,     ExitScene      >( (int)StateEvent.GOTO_BACK );

			state_machine_.SetStartState<Initialize>();
		}

        /// <summary>
        /// Fixed depth for this scene's canvas, handed to the base class through this override.
        /// </summary>
        protected override float GetCanvasDepth() {
            return 5f;
        }

        /// <summary>
        /// Clears the selection marks before teardown so the shared equipment info objects are not
        /// left marked as selected.
        /// </summary>
        protected override void OnDestroy() {
            AllUnSelectMaterials();
            base.OnDestroy();
        }

        /// <summary>
        /// Leaves the scene. It drops every selection, closes the title panel and the list, plays
        /// the cancel sound and fades out. The canvas is released and the scene popped only once
        /// the fade has finished.
        /// </summary>
        protected class ExitScene : CpSceneBaseFsm.StateBase {
            protected CpSellItemSceneFsm scene;
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;
                scene.SelectItemUI.ResetSelect();
                scene.AllUnSelectMaterials();

                scene.SceneTitleBinderScript.Close();
                scene.SelectItemUI.Close();
                scene.PlaySE(CpSoundEnum.kCancelSoundId);
                scene.SceneTitleBinderScript.Close();

                scene.FadeOut(() => {
                    scene.ReleaseCanvas();
                    scene.PopScene();
                });
            }

            public override void Exit() {
            }
        }

        /// <summary>
        /// Fetches the sell bonus table once, after Initialize and before the first Select.
        /// </summary>
        protected class ApiGetBonusList : StateBase {
            public override void Enter() {
                DoRequest();
            }

            /// <summary>
            /// The request callback adds no fields. The true passed last is handed through to
            /// GenericClient as given.
            /// </summary>
            private void DoRequest(){
                var scene = Owner as CpSellItemSceneFsm;
                GenericClient<ExpendBonusListRequest, ExpendBonusListResponse>.DoRequest(
                    (request) => {

                    },
                    (response) => {
                        // Finished is sent only from this response callback, so Select is not
                        // reached until the bonus list has been stored.
                        scene.SellBonusItemList = response.fusionSellBonusItemList;

                        Fsm.SendEvent( (int)StateEvent.Finished );
                    }
                , true);
            }
        }

        /// <summary>
        /// Builds the merged bonus list for the given items. Returns true only if at least one
        /// bonus applies, and bonus_item is never null on return.
        /// </summary>
        public bool CheckBonusItem(List<CpEquipmentStatusInfo> equipment_status_info, out List<BonusItem> bonus_item) {
            // A fresh list on every call, so merges from an earlier Confirm entry never carry over
            // into this one.
            List<BonusItem> bonus_list = new List<BonusItem>();

            foreach (var equipment_info in equipment_status_info) {
                // Every bonus row that matches this item counts, so one item can yield several
                // bonus rows. SellBonusItemList is filled by ApiGetBonusList, which runs before
                // Select, so it is set before Confirm can call this.
                var result_list = SellBonusItemList.FindAll(e =>
                    CheckStatusInfo(equipment_info, e)
                );

                result_list.ForEach(e => {
                    // bonus_result is built before the duplicate check, but it is added only when
                    // no entry with the same acid and aid already exists.
                    BonusItem bonus_result = new BonusItem();
                    bonus_result.acid = e.acid;
                    bonus_result.aid = e.aid;
                    bonus_result.num = e.num;

                    bool is_already = false;
                    // Bonuses with the same acid and aid merge into one entry with their num
                    // summed. Example: two items each giving (acid 1, aid 5, num 2) end as a
                    // single entry with num 4.
                    for (int i = 0; i < bonus_list.Count; ++i) {
                        if(bonus_list[i].acid == e.acid && bonus_list[i].aid == e.aid) {
                                bonus_list[i].num += e.num;
                                is_already = true;
                        }
                    }

                    if(is_already == false){
                        bonus_list.Add(bonus_result);
                    }
                });
            }

            // The out parameter is assigned on every path. With no matches or an empty selection
            // it is an empty list and the method returns false.
            bonus_item = bonus_list;

            // 報酬アイテムあり
            return bonus_item.Count > 0;
        }

        /// <summary>
        /// Every rule below must pass for a bonus row to apply to an item. Guns and shields never
        /// earn a sell bonus.
        /// </summary>
        private bool CheckStatusInfo(CpEquipmentStatusInfo info, FusionSellBonusItemList e)
        {
            // レアリティ
            if (e.rarity_id != info.EquipmentData.RarityId) {
                return false;
            }
            // 特殊ルート
            if (e.spent_type != (info.IsSpecialRoute ? 1 : 0)) {
                return false;
            }
            // 銃は対象外
            if (info.EquipmentData.EquipmentType == 3) {
                return false;
            }
            // 盾は対象外
            if (info.EquipmentData.EquipmentKind == 3) {
                return false;
            }
            // 売却 通常と倍の合成素材
            if(e.fusion_sell_type != 1 &&
                e.fusion_sell_type != 2 ) {
                return false;
            }
            // 装備種別 0=全部
            if (e.equipment_type != 0 && e.equipment_type != info.EquipmentData.EquipmentType) {
                return false;
            }
            // Example: a row with rarity_id equal to the item's RarityId, spent_type 0,
            // fusion_sell_type 1 and equipment_type 0 matches any normal-route item of that rarity
            // that is neither a gun nor a shield.
            return true;
        }

        /// <summary>
        /// Shows the sale summary and waits for OK or cancel. OK does not close the dialog. It
        /// passes control to the checks, which close it only when the sale proceeds.
        /// </summary>
        protected class Confirm : StateBase {
            private CpSellItemSceneFsm scene;
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;
                if( scene.ConfirmUI == null ){
                    // The confirm UI is created once and then reused on later entries. Closed()
                    // puts it in its closed state so that Open() below shows it.
                    scene.ConfirmUI = Object.Instantiate(scene.ConfirmBase.gameObject).GetComponent<CpSellItemConfirm>();
                    scene.Canvas.AddUI(scene.ConfirmUI.gameObject);
                    scene.ConfirmUI.Closed();
                }

                // コールバックの設定
                scene.ButtonEventBinderTitle.onclick_delegater_ += OnClickBack;
                
                // ボーナスアイテム
                List<BonusItem> result_bonus_item;
                // Bonus rows go to the dialog by position, starting at 0, in the order
                // CheckBonusItem merged them.
                if (scene.CheckBonusItem(scene.SelectedMaterials, out result_bonus_item))
                {
                    scene.ConfirmUI.ShowBonus(true);
                    for (var i = 0; i < result_bonus_item.Count; ++i)
                    {
                        scene.ConfirmUI.SetupBonus(i, result_bonus_item[i].acid, result_bonus_item[i].aid, result_bonus_item[i].num);
                    }
                }
                else
                {
                    scene.ConfirmUI.ShowBonus(false);
                }

                // The inventory count and maximum come from the user's equipment container. The
                // price is CalcSellCost over the same SelectedMaterials list that is shown.
                scene.ConfirmUI.SetUp(scene.SelectedMaterials, scene.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount, scene.GetGameMain().UserInfo.MaxEquipmentCount, scene.CalcSellCost(scene.SelectedMaterials) );

                // コールバックの設定
                scene.ConfirmUI.OnClickCloseEvent += OnClickCancel;
                scene.ConfirmUI.OnClickOKEvent += OnClickOk;
                scene.SetOnPressBackKeyCallback(OnClickCancel);

                // Assigned with = rather than +=, so each entry replaces the previous handler. The
                // data must be an int array of at least three values: the first is cast to
                // ASSET_CATEGORY and the other two are passed on as they are.
                scene.ConfirmUI.OnLongTapEvent = (object data) => {
                    int[] param = (int[])data;
                    scene.ShowAssetDetail((EnumDefine.ASSET_CATEGORY)param[0], param[1], param[2]);
                };

                // Coming back from a cancelled check, the dialog is still open, so Open is skipped
                // and only its contents and handlers are refreshed.
                if(!scene.ConfirmUI.IsOpened){
                    scene.ConfirmUI.Open();
                } 
            }
            public override void Exit() {
                // イベント削除
                scene.SetOnPressBackKeyCallback(null);
                scene.ConfirmUI.OnClickCloseEvent -= OnClickCancel;
                scene.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBack;
                scene.ConfirmUI.OnClickOKEvent -= OnClickOk;
            }

            private void OnClickBack(GameObject item) {
                OnClickCancel();
            }

            private void OnClickCancel() {
                // Guard so that the title back button and the back key do not close the dialog or
                // send CANCEL twice.
                if(!scene.ConfirmUI.IsOpened){
                    return;
                } 
                // The back key is cleared before Close, so a second press during the close
                // animation has no handler to reach.
                scene.SetOnPressBackKeyCallback(null);
                scene.ConfirmUI.Close();

                scene.PlaySE( CpSoundEnum.kCancelSoundId );
                Fsm.SendEvent( (int)StateEvent.CANCEL );
            }
            /// <summary>
            /// The back key is cleared here. Each check state installs its own back-key handler if
            /// it shows a popup.
            /// </summary>
            private void OnClickOk() {
                scene.SetOnPressBackKeyCallback(null);
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                Fsm.SendEvent( (int)StateEvent.CHECK_CLOSET );
            }

        }

        /// <summary>
        /// Warns when any selected item sits in a closet. OK moves on to the rarity check. Cancel
        /// or the back key returns to Confirm with Finished. With no closet item it moves on at
        /// once without showing anything.
        /// </summary>
        protected class ConfirmCheckCloset : StateBase {

            /// <summary>
            /// Created on first need and then reused while this state object lives, so later
            /// entries only re-run SetUp and Open.
            /// </summary>
            CpCommonPopS2Btn alert_pop_;
            CpSellItemSceneFsm scene;
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;

                CheckCloset();
            }

            private void CheckCloset(){
                if( CheckInCloset() ) {
                    // The warning text comes from CpDefine. The title and button labels are fixed
                    // in the SetUp call below.
                    string msg = CpDefine.IsInClosetErrMsg;

                    if(alert_pop_==null){
                        alert_pop_ = Object.Instantiate(scene.GetCommonPopS2Btn());
                        scene.AddForeGroundCanvas(alert_pop_);
                        alert_pop_.Closed();
                    }
                    alert_pop_.SetUp("売却の再確認", msg, "ＯＫ", "キャンセル");
                    // Removes the handler before adding it so that reusing the same popup keeps a
                    // single subscription.
                    alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                    alert_pop_.OnClickOkEvent += OnClickOkPopup;
                    alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                    alert_pop_.OnClickCancelEvent += OnClickClosePopup;
                    alert_pop_.Open();
                    scene.SetOnPressBackKeyCallback(OnClickClosePopup);
                } else {
                    Next();
                }
            }

            private void OnClickClosePopup() {
                if(!alert_pop_.IsOpened){
                    return;
                }

                // Both handlers are removed before Close, so a tap during the close animation
                // cannot fire OK or cancel a second time.
                alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                scene.SetOnPressBackKeyCallback(null);
                scene.PlaySE( CpSoundEnum.kCancelSoundId );
                // The state changes only after the close animation ends.
                alert_pop_.Close(() => {
                    Back();
                });
            }
            /// <summary>
            /// Same order as the cancel path: handlers off, back key cleared and sound played
            /// first, and the state changes only in the close callback.
            /// </summary>
            private void OnClickOkPopup() {
                alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                scene.SetOnPressBackKeyCallback(null);
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                alert_pop_.Close(() => {
                    Next();
                });
            }

            private void Next() {
                Fsm.SendEvent( (int)StateEvent.CHECK_RARITY );
            }

            private void Back() {
                Fsm.SendEvent( (int)StateEvent.Finished );
            }

            /// <summary>
            /// Stops at the first closet item. An empty selection returns false, which skips the
            /// popup.
            /// </summary>
            private bool CheckInCloset() {
                bool is_in_closet = false;
                foreach( CpEquipmentStatusInfo info in scene.SelectedMaterials ) {
                    if( info.IsInCloset ) {
                        is_in_closet = true;
                        break;
                    }
                }
                return is_in_closet;
            }
            /// <summary>
            /// Removes the popup handlers again in case the state is left while they are still
            /// attached. Removing a delegate that is not attached does nothing in C#.
            /// </summary>
            public override void Exit() {
                scene.SetOnPressBackKeyCallback(null);
                if(alert_pop_ != null){
                    alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                    alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                }
            }
        }

        /// <summary>
        /// Second check. When the confirm UI reports IsOverRarity it asks again before selling.
        /// Otherwise it closes the confirm dialog and sends TO_SELL straight away.
        /// </summary>
        protected class ConfirmCheckRarity : StateBase {

            CpCommonPopS2Btn alert_pop_;
            CpSellItemSceneFsm scene;
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;

                CheckRarityAndAlert();
            }

            /// <summary>
            /// Uses the same popup pattern as ConfirmCheckCloset: created once, handlers removed
            /// and re-added so there is only one of each, then opened with the back key set to
            /// cancel.
            /// </summary>
            private void CheckRarityAndAlert(){
                // IsOverRarity is taken from the confirm UI that SetUp filled in, so Confirm must
                // run before this check.
                if( scene.ConfirmUI.IsOverRarity) {
                    string msg = "売却したものは元には戻せません\n本当に売却しますか？";

                    if(alert_pop_==null){
                        alert_pop_ = Object.Instantiate(scene.GetCommonPopS2Btn());
                        scene.AddForeGroundCanvas(alert_pop_);
                        alert_pop_.Closed();
                    }
                    alert_pop_.SetUp("売却の再確認", msg, "ＯＫ", "キャンセル");
                    alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                    alert_pop_.OnClickOkEvent += OnClickOkPopup;
                    alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                    alert_pop_.OnClickCancelEvent += OnClickClosePopup;
                    alert_pop_.Open();
                    scene.SetOnPressBackKeyCallback(OnClickClosePopup);
                } else {
                    Next();
                }
            }

            private void OnClickClosePopup() {
                if(!alert_pop_.IsOpened){
                    return;
                }

                alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                scene.SetOnPressBackKeyCallback(null);
                scene.PlaySE( CpSoundEnum.kCancelSoundId );
                alert_pop_.Close(() => {
                    Back();
                });
            }
            private void OnClickOkPopup() {
                alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                scene.SetOnPressBackKeyCallback(null);
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                alert_pop_.Close(() => {
                    Next();
                });
            }
            
            private void Next() {
                // The confirm dialog stays open through both checks and closes only when the sale
                // goes ahead.
                scene.ConfirmUI.Close();
                Fsm.SendEvent( (int)StateEvent.TO_SELL);
            }

            /// <summary>
            /// Back to Confirm with the confirm dialog still open, so Confirm skips its Open call.
            /// </summary>
            private void Back() {
                Fsm.SendEvent( (int)StateEvent.Finished );
            }

            private bool CheckInCloset() {
                bool is_in_closet = false;
                foreach( CpEquipmentStatusInfo info in scene.SelectedMaterials ) {
                    if( info.IsInCloset ) {
                        is_in_closet = true;
                        break;
                    }
                }
                return is_in_closet;
            }
            /// <summary>
            /// Mirrors ConfirmCheckCloset.Exit: the back key is cleared and the popup handlers are
            /// detached if the popup was ever created.
            /// </summary>
            public override void Exit() {
                scene.SetOnPressBackKeyCallback(null);
                if(alert_pop_ != null){
                    alert_pop_.OnClickOkEvent -= OnClickOkPopup;
                    alert_pop_.OnClickCancelEvent -= OnClickClosePopup;
                }
            }
        }

        /// <summary>
        /// Pushes the SortAndFilter scene over this one and waits for its completion callback.
        /// Input is off until that scene reports it has initialized.
        /// </summary>
        protected class SortPopup : StateBase {
            private CpSellItemSceneFsm scene;
            /// <summary>
            /// The lists limit which sort keys and filters the pushed scene offers. Their order is
            /// the order handed to it.
            /// </summary>
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;

                // 並べ替えのタイプ
                List<SortAndFilterInfo.SORT_TYPE> sortlist = new List<SortAndFilterInfo.SORT_TYPE>{
                    SortAndFilterInfo.SORT_TYPE.GET_DATE,
                    SortAndFilterInfo.SORT_TYPE.EQUIPPED,
                    SortAndFilterInfo.SORT_TYPE.LEVEL,
                    SortAndFilterInfo.SORT_TYPE.RARITY,
                    SortAndFilterInfo.SORT_TYPE.IL,
                    SortAndFilterInfo.SORT_TYPE.HP,
                    SortAndFilterInfo.SORT_TYPE.STR,
                    SortAndFilterInfo.SORT_TYPE.INT,
                    SortAndFilterInfo.SORT_TYPE.VIT,
                    SortAndFilterInfo.SORT_TYPE.MND,
                    SortAndFilterInfo.SORT_TYPE.AGI,
                    SortAndFilterInfo.SORT_TYPE.HIT,
                    SortAndFilterInfo.SORT_TYPE.DODGE,
                    SortAndFilterInfo.SORT_TYPE.CRI,
                    SortAndFilterInfo.SORT_TYPE.FIRE,
                    SortAndFilterInfo.SORT_TYPE.WIND,
                    SortAndFilterInfo.SORT_TYPE.THUNDER,
                    SortAndFilterInfo.SORT_TYPE.ICE,
                    SortAndFilterInfo.SORT_TYPE.LIGHT,
                    SortAndFilterInfo.SORT_TYPE.DARK
                };

                // 絞り込みのタイプ
                List<SortAndFilterInfo.FILTER_TYPE> filterlist = new List<SortAndFilterInfo.FILTER_TYPE> {
                    SortAndFilterInfo.FILTER_TYPE.JOB,
                    SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_POSITION,
                    SortAndFilterInfo.FILTER_TYPE.ELEMENT,
                    SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_TYPE
                };

                // 表示中は入力を止め、初期化完了後に有効へ
                scene.GetSceneRenderer().EventSystem.enabled = false;
                // The current SortInfo is passed in, so the popup opens showing the saved
                // settings.
                var param = new SortAndFilterScene.SceneStartParameter{
                    SortAndFilterInfo = scene.SortInfo,
                    EnableSortList = sortlist,
                    EnableFilterList = filterlist,
                    InitializedCallback = () => {
                        scene.GetSceneRenderer().EventSystem.enabled = true;
                    },
                    CompleteCallback = OnComplete
                };
                // This state stays active while the pushed scene is shown. OnComplete is the only
                // way out of it.
                scene.PushScene("SortAndFilter",param);
            }
            private void OnComplete(bool is_success, SortAndFilterInfo info) {
                // A cancelled sort keeps the old settings, and the flow still returns to Select.
                if (is_success) {
                    // Assigning through the setter writes the settings to local data and saves
                    // them, unlike the in-place change in OnClickUpdown.
                    scene.SortInfo = info;
                }

                Fsm.SendEvent( (int)StateEvent.GOTO_BACK );
            }
        }

        /// <summary>
        /// One-time setup. It hides the canvas, creates the title panel in its closed state and
        /// prepares the environment, then moves straight on to the bonus list fetch.
        /// </summary>
        protected class Initialize : StateBase {
            protected CpSellItemSceneFsm scene;
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;
                // The canvas is hidden here and shown again by Select one frame after its setup.
                scene.Canvas.CanvasEnable = false;
                scene.InstantiateTitlePanel();
                scene.SceneTitleBinderScript.Closed();
                
                scene.SetupEnvironment();
                // Sent inside Enter, so ApiGetBonusList begins as soon as setup returns.
                Fsm.SendEvent( (int)StateEvent.Finished );
            }
        }

        /// <summary>
        /// Shown when auto-select picked nothing. "設定" opens the auto-select settings and "閉じる"
        /// returns to Select.
        /// </summary>
        protected class AutoSelectError : StateBase {
            private CpCommonPopS2Btn alert_pop_;
            private CpSellItemSceneFsm scene;
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;
                // The popup is created by the scene. The states track it only to check IsOpened
                // for the back key.
                alert_pop_ = scene.ShowCommonPopS2Btn(
                    "注意",
                    CpDefine.AutSelectErrMsg,
                    OnClickSettingAutoSelect, OnClickClose,
                    "設定", "閉じる");
                scene.SetOnPressBackKeyCallback(OnClickClosePop);
            }

            /// <summary>
            /// Leads to SettingAutoSelect, which pushes the Omakase scene and comes back to Select
            /// when it closes.
            /// </summary>
            void OnClickSettingAutoSelect() {
                scene.SetOnPressBackKeyCallback(null);
                scene.SendEvent((int)StateEvent.SETTING_AUTOSELECT);
            }

            /// <summary>
            /// Back-key path. It closes the shown popup through the scene and clears the back key,
            /// but only while the popup is open.
            /// </summary>
            void OnClickClosePop() {
                if(!alert_pop_.IsOpened){
                    return;
                }
                scene.ShowedCommonPopS2BtnClose();
                scene.SetOnPressBackKeyCallback(null);
            }

            /// <summary>
            /// Finished from this state returns to Select, which requests special effects again and
            /// rebuilds the list.
            /// </summary>
            void OnClickClose() {
                scene.SetOnPressBackKeyCallback(null);
                scene.SendEvent((int)StateEvent.Finished);
            }

            public override void Exit() {
                scene.SetOnPressBackKeyCallback(null);
            }
        }

        /// <summary>
        /// Main picking screen. Enter waits for the special effects response, then builds the list,
        /// opens the UI a frame later and attaches all list and title handlers.
        /// </summary>
        protected class Select : StateBase {
            private CpEquipmentStatusInfo long_tapped_status_;
            CpSellItemSceneFsm scene;
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;

                //特殊効果の取得
				CpEquipmentDetailClient client = new CpEquipmentDetailClient();
				// The list is built only after the special effects response arrives.
				client.DoRequestSpecialEffects((response) => {
                    Setup();
                });
            }

            /// <summary>
            /// Runs on every entry, including returns from Confirm, SortPopup, AutoSelectError and
            /// Selling. Only the UI clone is kept between entries, and the list is rebuilt each
            /// time.
            /// </summary>
            public void Setup() {
                if(scene.SelectItemUI==null){
                    scene.SelectItemUI = Object.Instantiate(scene.SelectItemUIBase.gameObject).GetComponent<CpSellItemSelect>();
                    scene.Canvas.AddUI(scene.SelectItemUI.gameObject);
                    scene.SelectItemUI.Closed();
                }

                scene.ChangeTitlePanel("売却装備品選択");

                // Rebuilt before Open runs, so the UI opens already filled with the current sort
                // and inventory.
                UpdateList();
                scene.BackEventNameForSort = "GOTO_BACK";
                // Opening is deferred through Wait, after UpdateList has filled the UI.
                scene.Wait(0, ()=>{
                    scene.SelectItemUI.Open();
                    scene.SceneTitleBinderScript.Open();
                });
                scene.GetFooter().AllButtonEnable = true;
                scene.GetHeader().SetInputGuard(false);

                // Paired with ClearEvent in Exit. Without that pairing each return to Select would
                // add another copy of every handler.
                AddEvent();
                scene.FadeIn();

                scene.StartCoroutineCall(EnableCanvasDelay());
            }

            /// <summary>
            /// Sorts and filters the full inventory by SortInfo, lets SetUpEquipType adjust the
            /// list, and hands it to the UI with the current sort and order.
            /// </summary>
            private void UpdateList() {
                // status_list is passed by ref to SetUpEquipType, so the UI gets whatever list
                // that call leaves in it.
                List<CpEquipmentStatusInfo> status_list = ExecSortAndFilter(scene.GetGameMain().UserInfo.EquipmentContainer.List);
                scene.SetUpEquipType(ref status_list);

                scene.SelectItemUI.SetSortType(scene.SortInfo.SortType);
                scene.SelectItemUI.SetOrderType(scene.SortInfo.OrderType);
                
                // CalcCost is handed over as the callback that keeps the scene's selection and the
                // shown total in step with the UI.
                scene.SelectItemUI.SetUp(status_list, 
                    scene.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount,
                    scene.GetGameMain().UserInfo.MaxEquipmentCount,
                    CalcCost,
                    scene.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount,
                    scene.GetGameMain().UserInfo.MaxEquipmentCount);
            }

            /// <summary>
            /// Converts the equipment list to sort keys, sorts and filters those, then rebuilds the
            /// list in key order. The result has one entry per surviving key.
            /// </summary>
            public List<CpEquipmentStatusInfo> ExecSortAndFilter(List<CpEquipmentStatusInfo> equipment_list) {
                var key_info_list = SortAndFilterUtil.ExecSortAndFilter(scene.SortInfo, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(equipment_list, scene.GetGameMain().UserInfo));
                
                List<CpEquipmentStatusInfo> result_list = new List<CpEquipmentStatusInfo>();
                key_info_list.ForEach(key_info => {
                    // Maps the sorted keys back to the equipment objects by UserEquipmentId. Find
                    // returns null when no entry has that id.
                    result_list.Add( equipment_list.Find( item_info => (item_info.UserEquipmentId == key_info.UniqueId)));
                });
                
                // Example: three items whose keys come back in the order 7, 2, 5 give a list with
                // the item whose UserEquipmentId is 7 first, then 2, then 5.
                return result_list;
            }

            /// <summary>
            /// Waits to the end of the frame before enabling the canvas, so the first drawn frame
            /// already shows the laid-out list.
            /// </summary>
            IEnumerator EnableCanvasDelay() {
                yield return new WaitForEndOfFrame();
                scene.Canvas.CanvasEnable = true;
            }

            /// <summary>
            /// Drops any manual choice, asks the saved auto-select settings to pick from the list
            /// the UI currently shows, and goes straight to Confirm when anything is picked.
            /// </summary>
            private void OnClickAutoSelectEvent() {
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                // Auto-select replaces the current selection rather than adding to it.
                foreach( CpEquipmentStatusInfo data in scene.SelectedMaterials ){
                    data.SelectedIndex = -1;
                }
                scene.SelectedMaterials.Clear();

                List<CpEquipmentStatusInfo> auto_selected;
                // The candidates are the UI's current, already sorted and filtered list, not the
                // whole inventory.
                List<CpEquipmentStatusInfo> eq_list = scene.SelectItemUI.EquipmentList;
                
                // 売却画面はサポートセットのオートセットはなし
                //　通常売却は必ずオート好みで選ぶ
                auto_selected = scene.GetGameMain().LocalData.AutoSelectInfo.AutoSelectMaterial( null, null, eq_list, 10, null);
                
                // result 検査
                if (auto_selected.Count > 0 ) {
                    // The UI marks the picks first, then the scene adopts the UI's selection, so
                    // Confirm shows what the list shows.
                    scene.SelectItemUI.SelectMaterials(auto_selected);
                    scene.SelectedMaterials = scene.SelectItemUI.SelectedMaterials;
                    scene.BeforeSelectedMaterials.Clear();
                    scene.SetOnPressBackKeyCallback(null);

                    Fsm.SendEvent( (int)StateEvent.TO_CONFIRM );
                } else {
                    scene.SetOnPressBackKeyCallback(null);
                    // The back key is cleared first, because AutoSelectError installs its own.
                    scene.SendEvent( (int)StateEvent.AUTO_SELECT_ERROR );
                }
            }

            /// <summary>
            /// Called by the select UI whenever the selection changes. It syncs the scene's list
            /// and shows the total price and item count.
            /// </summary>
            private void CalcCost() {
                scene.SelectedMaterials = scene.SelectItemUI.SelectedMaterials;
                scene.SelectItemUI.SetCalcResult(scene.CalcSellCost(scene.SelectItemUI.SelectedMaterials), scene.SelectItemUI.SelectedMaterials.Count);
            }

            /// <summary>
            /// The selection is stored on the scene before leaving, because SortPopup and the next
            /// Select entry work from the scene's fields.
            /// </summary>
            private void OnClickSort() {
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                scene.SelectedMaterials = scene.SelectItemUI.SelectedMaterials;
                Fsm.SendEvent( (int)StateEvent.GOTO_SORT_POPUP );
            }

            /// <summary>
            /// Reorders the list in place without leaving the state, so the handlers stay attached.
            /// </summary>
            private void OnClickUpdown() {
                scene.PlaySE( CpSoundEnum.kTapSoundId );
                // Flips between ascending and descending. Through the SortInfo getter the object
                // is changed in place, so the setter's save does not run here.
                scene.SortInfo.OrderType = scene.SortInfo.OrderType == SortAndFilterInfo.ORDER_TYPE.ASC ? SortAndFilterInfo.ORDER_TYPE.DESC : SortAndFilterInfo.ORDER_TYPE.ASC ;
                UpdateList();
            }

            /// <summary>
            /// Only the UI's marks are reset. The scene's list is updated through CalcCost if the
            /// UI calls it back.
            /// </summary>
            private void OnClickReset() {
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                scene.SelectItemUI.ResetSelect();
            }

            /// <summary>
            /// BeforeSelectedMaterials is cleared and SelectedMaterials refreshed from the UI
            /// before TO_CONFIRM, so Confirm prices exactly what is marked.
            /// </summary>
            private void OnClickOk() {
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                scene.BeforeSelectedMaterials.Clear();
                scene.SelectedMaterials = scene.SelectItemUI.SelectedMaterials;

                Fsm.SendEvent( (int)StateEvent.TO_CONFIRM );
            }

            /// <summary>
            /// The tapped item is kept for ClosedDetailUI. List handlers are removed while the
            /// detail view is open and restored when it closes.
            /// </summary>
            private void OnLongTapCell(CpEquipmentStatusInfo status) {
                // 装備品一覧オープン中は開かない
                if(!CpMyEquipmentSceneFsm.Opened){
                    long_tapped_status_ = status;

                    ClearEvent ();
				    scene.ShowEquipmentDetail (status, ClosedDetailUI, false, true);
                }
            }

            private void ClosedDetailUI() {
                // An item marked as a favorite in the detail view is taken out of the selection,
                // because Selling refuses any favorite.
                if(long_tapped_status_.IsFavorite){
                // 詳細画面中にお気に入りにしたとき選択から外しておく (装備自体は売却一覧に残ります)
                if(scene.SelectItemUI.SelectedMaterials.Contains(long_tapped_status_)){
                    // 選択リストから削除
                    long_tapped_status_.SelectedIndex = -1;
                    scene.SelectItemUI.SelectedMaterials.Remove(long_tapped_status_);
                }
				long_tapped_status_=null;
                }
                // The layout and total are refreshed after every detail view, whether or not an
                // item left the selection, and then the handlers are attached again.
                scene.SelectItemUI.ReLayout();
                scene.SelectItemUI.CalcResult();
                AddEvent();
            }

            /// <summary>
            /// Plays a sound only. Price updates come through the CalcCost callback.
            /// </summary>
            private void OnSelectedEquip(CpEquipmentStatusInfo eq) {
                scene.PlaySE( CpSoundEnum.kOkSoundId );
            }

            /// <summary>
            /// Title back from Select goes to ExitScene, which closes the list again and pops the
            /// scene.
            /// </summary>
            private void OnClickBackScene(GameObject item) {
                scene.SelectItemUI.Close();
                Fsm.SendEvent( (int)StateEvent.GOTO_BACK );
            }

            public override void Exit() {
                ClearEvent();
            }

            /// <summary>
            /// Removes every handler that AddEvent attaches, including the title back button.
            /// </summary>
            private void ClearEvent(){
                scene.SelectItemUI.OnSelectedEvent -= OnSelectedEquip;
                scene.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBackScene;
                scene.SelectItemUI.SortBtnEvent -= OnClickSort;
                scene.SelectItemUI.UpdownBtnEvent -= OnClickUpdown;
                scene.SelectItemUI.ResetBtnEvent -= OnClickReset;
                scene.SelectItemUI.OkBtnEvent -= OnClickOk;
                scene.SelectItemUI.OnLongTapEvent -= OnLongTapCell;
                scene.SelectItemUI.OnClickAutoSelectEvent -= OnClickAutoSelectEvent;
            }

            /// <summary>
            /// Every handler is added exactly once per call. Calls must alternate with ClearEvent
            /// to avoid duplicates.
            /// </summary>
            private void AddEvent(){
                scene.SelectItemUI.OnSelectedEvent += OnSelectedEquip;
                scene.SelectItemUI.SortBtnEvent += OnClickSort;
                scene.SelectItemUI.UpdownBtnEvent += OnClickUpdown;
                scene.SelectItemUI.ResetBtnEvent += OnClickReset;
                scene.SelectItemUI.OkBtnEvent += OnClickOk;
                scene.SelectItemUI.OnLongTapEvent += OnLongTapCell;
                scene.SelectItemUI.OnClickAutoSelectEvent += OnClickAutoSelectEvent;

                scene.ButtonEventBinderTitle.onclick_delegater_ += OnClickBackScene;
            }
        }

        /// <summary>
        /// Pushes the Omakase scene without closing this one. Its close callback sends Finished,
        /// which returns to Select.
        /// </summary>
        protected class SettingAutoSelect : StateBase {
            private CpSellItemSceneFsm scene;

            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;

                CpOmakaseSceneFsm.CpOmakaseSceneParam param = new CpOmakaseSceneFsm.CpOmakaseSceneParam();
                param.closed_callback = OnCloseOmakase;
                // The parameter carries only the close callback. The false argument is passed
                // through to PushScene as given.
                scene.PushScene("Omakase", param, false);
            }

            private void OnCloseOmakase() {
                scene.SendEvent((int)StateEvent.Finished);
            }

            public override void Exit() {

            }
        }

        /// <summary>
        /// Checks the selection, sends the sale request, and on success removes the sold items from
        /// closets and inventory and sets gil from the response. Failures show a one-button retry
        /// dialog.
        /// </summary>
        protected class Selling : StateBase {
            private CpCommonPopS1Btn common_dialog;
            private CpExecuteSellEquipClient client_;
            /// <summary>
            /// Holds the ids from the latest request. Success handling walks this list to clear the
            /// closets.
            /// </summary>
            private List<ulong> material_user_equipment_id_list_;
            private CpSellItemSceneFsm scene;

            /// <summary>
            /// common_dialog is created on first need and kept. client_ is created again after each
            /// Exit.
            /// </summary>
            public override void Enter() {
                scene = Owner as CpSellItemSceneFsm;
                // Any favorite or equipped item cancels the sale without a request, and the flow
                // returns to Select.
                if (!Validate()) {
                    Fsm.SendEvent( (int)StateEvent.Finished );
                    return;
                }
                if(common_dialog == null){
                    common_dialog = Object.Instantiate(scene.GetCommonPopS1Btn());
                    scene.AddForeGroundCanvas(common_dialog);
                    common_dialog.Closed();
                }

                if ( client_ == null ) {
                    client_ = new CpExecuteSellEquipClient();
                }
                SellRequest();
            }

            /// <summary>
            /// Shows the transparent loading overlay and sends the ids. OnCompleteRequest hides the
            /// overlay on every outcome.
            /// </summary>
            private void SellRequest() {
                // The id list is rebuilt on every try, retries included, from the current
                // selection.
                material_user_equipment_id_list_ = new List<ulong>();
                scene.SelectedMaterials.ForEach(status => {
                    material_user_equipment_id_list_.Add(status.UserEquipmentId);
                });
                
                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                client_.DoRequest(material_user_equipment_id_list_, OnCompleteRequest);
            }

            /// <summary>
            /// A null response or a nonzero result counts as failure. Only result 0 changes local
            /// data.
            /// </summary>
            private void OnCompleteRequest(ExecuteSellEquipResponse res) {
                scene.GetCommonLoading().Hide();

                if (res == null || res.result != 0) {
                    // CACHE_INVALIDATION ends the flow without touching local inventory or showing
                    // the error dialog.
                    if (res != null && res.result == (int)CpDefine.ApiResultCode.CACHE_INVALIDATION) {
                        Finish();
                        return;
                    }

                    common_dialog.SetUp(scene.GetNetworkErrMsg(), "ＯＫ");
                    // The retry handler removes itself before resending. Each failure therefore
                    // adds exactly one subscription.
                    common_dialog.OnClickOkEvent += HandleOnClickOkRetryEvent;
                    common_dialog.Open();
                } else {
                    // Each sold id is removed from every closet that holds it, before the
                    // equipment itself leaves the container.
                    material_user_equipment_id_list_.ForEach(uid => {
                        //クローゼットからアイテムを削除
                        scene.GetGameMain().UserInfo.ClosetContainer.List.ForEach(closet_info => {
                            if (closet_info.IsContainsUserEquipmentId(uid)) {
                                closet_info.RemoveEquipment(uid);
                            }
                        });
                    });
                    // Removal uses the same SelectedMaterials the ids were built from, so closets
                    // and inventory lose the same items.
                    scene.GetGameMain().UserInfo.EquipmentContainer.RemoveEquipments(scene.SelectedMaterials);
                    // Gil is set to the server's total, not added to the local value.
                    scene.GetGameMain().UserInfo.UserGil.Value = res.gil;

                    Finish();
                }
            }

            /// <summary>
            /// Clears the selection marks before returning, so Select opens with nothing chosen.
            /// </summary>
            private void Finish() {
                scene.AllUnSelectMaterials();
                Fsm.SendEvent( (int)StateEvent.Finished );
            }

            /// <summary>
            /// The dialog finishes closing before the request is sent again with a rebuilt id list.
            /// </summary>
            private void HandleOnClickOkRetryEvent() {
                common_dialog.OnClickOkEvent -= HandleOnClickOkRetryEvent;
                common_dialog.Close(() =>{
                    SellRequest();
                } );
            }

            /// <summary>
            /// Favorites and equipped items block the sale here, although the closet check only
            /// warns. An empty selection passes.
            /// </summary>
            private bool Validate() {
                foreach ( CpEquipmentStatusInfo info in scene.SelectedMaterials ) {
                    // お気に入り
                    if ( info.IsFavorite ) {
                        return false;
                    }
                    // 装備付き
                    if ( info.IsEquiped ) {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Only the client is dropped. The dialog and the id list stay on the state object.
            /// </summary>
            public override void Exit() {
                client_ = null;
            }
        }
    }
}
