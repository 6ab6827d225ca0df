/*
 * Builds a scrolling table of the current character's ten equipment slots, with each row showing
 * the equipped item and up to two abilities, and supplies that table with thumbnail images one at
 * a time. The state machine runs Init, then Setup, then Idle. InitState creates the table view and
 * its controller once. SetupState rebuilds the row data and waits for ten thumbnail loads to
 * finish. IdleState wires long taps to detail popups opened through the equipment change scene
 * FSM. The controller's thumbnail requests are queued, Update issues one LoadSprite at a time, and
 * a generation counter drops results from loads cleared by ClearThmbnailLoadRequestAll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 装備ガイドクラス
    /// </summary>
    public class CpAbilityListFsm : CpStateMachineBehaviourBaseWithManager
    {
        /// <summary>
        /// Instantiated once under tableview_root_ in SetupTableView; it must carry a RectTransform
        /// and a CpTableView.
        /// </summary>
        [SerializeField]
        private GameObject tableview_prefab_;
        /// <summary>
        /// Assigned in SetupTableView; once non-null, later calls to SetupTableView return at once,
        /// so the table view is built only once.
        /// </summary>
        protected CpTableView tableview_script_;
        [SerializeField]
        private GameObject  tableview_cell_prefab_;
        [SerializeField]
        private RectTransform tableview_root_;
        /// <summary>
        /// Handed to the controller as its empty icon, and also used by OnCompleteLoad_Sprite when
        /// a load returns no sprite.
        /// </summary>
        [SerializeField]
        private Sprite sprite_null_;
        [SerializeField]
        private List<Sprite> list_name_sprite_;
        [SerializeField]
        private List<Sprite> list_ability_sprite_;
        [SerializeField]
        private List<Sprite> list_position_bg_sprite_;

        /// <summary>
        /// Passed to CpAbilityListController.AddComponentTo as its cell limit.
        /// </summary>
        private static readonly int kLimitCellCount = 16;
        /// <summary>
        /// Game event flag that gates the tutorial popup; it is set only in OnCompletePopup, so the
        /// popup keeps appearing on each open until one run completes.
        /// </summary>
        private static readonly string TUTORIAL_KEY = "TUTORIAL_EQUIP_000";

        //TableView
        protected CpAbilityListController abilitylist_controller_;

        // サムネイルロード要求キュー
        private Queue<CpBaseItemThumbnailInfo> queue_load_thumbnail_;
        // リクエスト中か
        private bool is_requesting_;
        // サムネイルロード数
        private int thumbnail_load_count_;
        // サムネイルロード要求の世代
        private int load_generation_;

        //--------------------------------
        // Public functions.
        //--------------------------------
        public bool IsReady()
        {
            // True only in IdleState, so it stays false until InitState and SetupState, including
            // SetupState's thumbnail wait, have finished.
            if (typeof(IdleState) == state_machine_.CurrentStateType)
            {
                return true;
            }
            return false;
        }

        public void RequestSetup()
        {
            // The Setup event is an any-state transition, but it is sent only from Idle, so a
            // Setup that is still running is never restarted. From Idle it reruns SetupState,
            // which rebuilds the rows and waits for ten more loads.
            if (typeof(IdleState) == state_machine_.CurrentStateType)
            {
                state_machine_.SendEvent((int)StateEvent.Setup);
            }
        }

        /// <summary>
        /// Only ever written through EquipmentChangeSceneFsm. The tutorial coroutine, the save
        /// request and both detail popups call through it, so it must be set before
        /// StartOpenAnimation or any long tap.
        /// </summary>
        protected CpEquipmentChangeSceneFsm equipment_fsm_;
        public CpEquipmentChangeSceneFsm EquipmentChangeSceneFsm
        {
            set { equipment_fsm_ = value; }
        }

        /// <summary>
        /// Active from StartOpenAnimation until EndOpenAnimation.
        /// </summary>
        [SerializeField]
        private GameObject mask_image_;
        [SerializeField]
        protected Sprite base_sprite_;

        /// <summary>
        /// Pairs with EndOpenAnimation: scrolling stays disabled and the mask stays shown until
        /// EndOpenAnimation is called.
        /// </summary>
        public void StartOpenAnimation()
        {
            // 初期化
            abilitylist_controller_.TableView.ResetScrollableArea();
            abilitylist_controller_.TableView.ReLayout();
            abilitylist_controller_.TableView.ScrollRectScript.enabled = false;
            mask_image_.SetActive(true);

            if (!CpGameEventFlagAccessor.GetFlag(TUTORIAL_KEY))
            {
                // The coroutine runs on equipment_fsm_, so its lifetime follows that object rather
                // than this one.
                equipment_fsm_.StartCoroutine(WaitOpenTutorialPopup());
            }
        }

        private IEnumerator WaitOpenTutorialPopup()
        {
            // Waits 0.25 seconds after the open starts before requesting the tutorial popup.
            yield return new WaitForSeconds(0.25f);
            equipment_fsm_.ShowTutorialPopupCall(TUTORIAL_KEY, OnCompletePopup);
        }

        private void OnCompletePopup()
        {
            // The flag is set in memory first and then a save is requested, so the completed
            // tutorial is persisted.
            CpGameEventFlagAccessor.SetFlag(TUTORIAL_KEY, true);
            equipment_fsm_.RequestEventFlgSaveCall();
        }

        public void EndOpenAnimation()
        {
            abilitylist_controller_.TableView.ScrollRectScript.enabled = true;
            mask_image_.SetActive(false);
        }

        //--------------------------------
        // Private functions.
        //--------------------------------

        protected override bool SetupEnvironment()
        {
            // The queue is created first so that AddLoadThumbnail, which the table setup wires as
            // the request callback, and the per-frame load pump both have a queue to work with.
            SetupThmbnailLoadEnvironment();
            // テーブルビュー準備
            SetupTableView(tableview_root_);

            return true;
        }

        protected void SetupTableView(RectTransform trans)
        {
            // Guard that makes repeated calls, such as a second InitState entry, do nothing.
            if (null != tableview_script_)
            {
                return;
            }

            var go = Instantiate<GameObject>(tableview_prefab_);
            RectTransform rt = go.GetComponent<RectTransform>();
            // The false argument keeps the prefab's local layout relative to the root instead of
            // its world position.
            rt.SetParent(tableview_root_, false);

            tableview_script_ = go.GetComponent<CpTableView>();

            abilitylist_controller_ = CpAbilityListController.AddComponentTo(go,
                tableview_cell_prefab_, kLimitCellCount);

            // Row data must exist before the controller's Setup below.
            SetupCellParam();
            
            abilitylist_controller_.SpriteNullIcon = sprite_null_;
            abilitylist_controller_.ListAttributeIcon = list_ability_sprite_;
            abilitylist_controller_.ListPositionIcon = list_name_sprite_;
            abilitylist_controller_.ListPositionBGIcon = list_position_bg_sprite_;
            abilitylist_controller_.GetThumbnailPathFunction = GetEquipmentThumbnailSmallPath;
            // The ability icon path also needs the asset category, which is looked up from the
            // ability table using the same ability status id.
            abilitylist_controller_.GetAbilityPathFunction = (id) => GetAbilityIconPath(id, CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(id).AssetCategory);
            // Thumbnail requests from cells only enqueue work here; the actual loading happens in
            // Update_RequestThmbnailLoad.
            abilitylist_controller_.RequestThumbnailFunction = AddLoadThumbnail;
            
            // The area is sized from trans. SetupEnvironment passes tableview_root_, which is also
            // the parent the view was attached to.
            abilitylist_controller_.TableView.AreaWidth = trans.rect.width;
            abilitylist_controller_.TableView.AreaHeight = trans.rect.height;
            abilitylist_controller_.TableView.ContentsSizeBias = 8f;
            
            // The table view is set up before its controller, and both come after the delegates
            // and area size are in place.
            abilitylist_controller_.TableView.Setup();
            abilitylist_controller_.Setup();

            tableview_script_.ChangeViewMode(CpTableView.ViewMode.VerticalUpToDown, true);


            abilitylist_controller_.GetVisibilityContentsCount(true);

        }

        protected void SetupCellParam()
        {
            // Builds exactly ten rows in a fixed slot order: position 0 is the main weapon, 1 the
            // shield, 2 to 5 the four sub weapons, then head, armor, gauntlet and boots at 6 to 9.
            // An empty slot carries index -1.
            CpCharaSaveFormat data = GetGameMain().UserInfo.CurrentCharacter;

            // テーブルクリア
            abilitylist_controller_.ListItemCellParamInfo.Clear();

            // テーブルパラメータ追加
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.MainWeaponIndex, 0));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.ShieldEquipIndex, 1));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.SubWeaponIndex1, 2));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.SubWeaponIndex2, 3));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.SubWeaponIndex3, 4));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.SubWeaponIndex4, 5));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.HeadEquipIndex, 6));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.ArmorEquipIndex, 7));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.GauntletEquipIndex, 8));
            abilitylist_controller_.ListItemCellParamInfo.Add(
                CreateAbilityCellParam(data.EquipmentInfo.BootsEquipIndex, 9));

            // The sort list is the identity order, so rows display in slot order; ten rows give
            // [0, 1, …, 9].
            int list_cnt = abilitylist_controller_.ListItemCellParamInfo.Count;

            abilitylist_controller_.IndexSortList.Clear();
            for (int i = 0; i < list_cnt; i++)
            {
                abilitylist_controller_.IndexSortList.Add(i);
            }

        }

        // 装備からパラメータを作成
        private CpAbilityListCellParamInfo CreateAbilityCellParam(
            int equipment_index, int position)
        {
            // Both abilities start as empty entries, so an empty slot (-1) still yields a row with
            // blank abilities and no equipment lookup.
            var param = new CpAbilityListCellParamInfo(position);

            // 装備からステータス取得
            param.EquipmentIndex = equipment_index;
            param.Ability1 = CreateAbilityinfo(0);
            param.Ability2 = CreateAbilityinfo(0);

            // Slot indices that are not -1 index the equipment container.
            if (equipment_index != -1)
            {
                CpEquipmentStatusInfo esi =
                    GetGameMain().EquipmentContainer.GetEquipmentStatusInfoAtIndex(equipment_index);
                param.EquipmentId = esi.EquipmentId;
                param.Attribute = GetAttributeIconIndex(esi);
                // The first ability comes from AbilityStatusId. A second is filled only when
                // AbilityStatusIdList has more than one entry, taking element 1; with a single
                // entry, Ability2 stays empty.
                param.Ability1 = CreateAbilityinfo(esi.AbilityStatusId);

                if (1 < esi.AbilityStatusIdList.Count)
                {
                    param.Ability2 = CreateAbilityinfo(esi.AbilityStatusIdList[1]);
                }
            }

            return param;
        }

        // アビリティ情報作成
        private CpAbilityListCellParamInfo.AbilityInfo CreateAbilityinfo(int ability_status_id)
        {
            var param =  new CpAbilityListCellParamInfo.AbilityInfo();
            // Ids of zero or below give an AbilityInfo with default fields. Positive ids are
            // resolved through status master data to the ability's name, description and level.
            if (0 < ability_status_id)
            {
                // アビリティ情報取得
                AbilityStatusTable.AbilityStatusData asd =
                    GetGameMain().MasterData.GetAbilityStatusInfoAtAbilityId(ability_status_id);
                AbilityTable.AbilityData ad =
                    GetGameMain().MasterData.GetAbilityInfoAtAbilityId(asd.AbilityId);

                param.AbilityId = asd.AbilityId;
                param.AbilityStatusId = ability_status_id;
                param.AbilityName = ad.Name;
                param.AbilityDescription = asd.Description;
                param.AbilityLevel = asd.Level.ToString();

                // The level text becomes CpDefine.MaxString when this status is the ability's
                // highest level; for example, level 5 with a maximum of 5 shows MaxString, and
                // level 4 shows "4".
                if (CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfo(ad.AbilityId).Level
                    == asd.Level)
                {
                    param.AbilityLevel = CpDefine.MaxString;
                }
            }

            return param;
        }

        /// <summary>
        /// Maps element to icon index: FIRE 0, WIND 1, THUNDER 2, ICE 3, SHINE 4, DARK 5. A null
        /// info or any other attribute gives -1.
        /// </summary>
        protected int GetAttributeIconIndex(CpEquipmentStatusInfo esi)
        {
            if (null != esi)
            {
                switch (esi.Attribute)
                {
                    case EnumDefine.ATTRIBUTE.FIRE:                // 火
                        return 0;
                    case EnumDefine.ATTRIBUTE.ICE:                // 氷
                        return 3;
                    case EnumDefine.ATTRIBUTE.WIND:                // 風
                        return 1;
                    case EnumDefine.ATTRIBUTE.THUNDER:                // 雷
                        return 2;
                    case EnumDefine.ATTRIBUTE.SHINE:                // 光
                        return 4;
                    case EnumDefine.ATTRIBUTE.DARK:                // 闇
                        return 5;
                }
            }
            return -1;
        }
        //
        /// <summary>
        /// 更新処理
        /// </summary>
        protected override void Update()
        {
            // Runs the state machine first, then the thumbnail pump, so at most one new load
            // starts per frame.
            base.Update();

            // サムネイルロード時更新処理
            Update_RequestThmbnailLoad();
        }

        private enum StateEvent
        {
            Finished,
            Setup
        }


        //--------------------------------
        // 状態管理テーブル
        //--------------------------------

        protected override void InitStateTable()
        {
            // Init goes to Setup and Setup to Idle on Finished; the Setup event jumps to
            // SetupState from any state.
            state_machine_.AddTransition<InitState, SetupState>((int)StateEvent.Finished);
            state_machine_.AddTransition<SetupState, IdleState>((int)StateEvent.Finished);
            state_machine_.AddAnyTransition<SetupState>((int)StateEvent.Setup);

            state_machine_.SetStartState<InitState>();
        }


        //--------------------------------
        // サムネイルロード処理
        //--------------------------------

        public void SetupThmbnailLoadEnvironment()
        {
            // Creates the queue only once, with an initial capacity of 512; later calls keep the
            // existing queue and its contents.
            if (null == queue_load_thumbnail_)
            {
                queue_load_thumbnail_ = new Queue<CpBaseItemThumbnailInfo>(512);
            }
        }

        //
        /// <summary>
        /// 更新処理（サムネイルロード管理）
        /// </summary>
        private void Update_RequestThmbnailLoad()
        {
            // Starts a load only when none is in flight. Peek leaves the item at the head, and
            // OnCompleteLoad_Sprite removes it once the load finishes.
            if (false == is_requesting_ && 0 < queue_load_thumbnail_.Count)
            {
                is_requesting_ = true;   // リクエスト要求処理

                CpBaseItemThumbnailInfo info = queue_load_thumbnail_.Peek();

                // Captures the current generation. If ClearThmbnailLoadRequestAll runs before the
                // load returns, the values differ (for example 3 captured, 4 current) and the
                // result is dropped, so it cannot dequeue a newer request.
                int generation = load_generation_;
                LoadSprite(info.ResourceURI, (array_sprite) =>
                {
                    if (generation == load_generation_)
                    {
                        OnCompleteLoad_Sprite(array_sprite);
                    }
                });
            }
        }

        /// <summary>
        /// Counts every completion, including one that finds the queue empty; SetupState waits on
        /// that count. It then removes the head item that was peeked, delivers the sprite, and
        /// frees the pump for the next item.
        /// </summary>
        private void OnCompleteLoad_Sprite(Sprite[] array_sprite)
        {
            // ロードカウントアップ
            thumbnail_load_count_++;

            if (0 < queue_load_thumbnail_.Count)
            {
                CpBaseItemThumbnailInfo info = queue_load_thumbnail_.Dequeue();

                //なんだかしぶとくスプライトがヌルのままなので守る
                Sprite sprite = sprite_null_;
                // Falls back to sprite_null_ when the load returns null or an empty array, so the
                // callback always receives a sprite.
                if (array_sprite != null && array_sprite.Length > 0) {
                    sprite = array_sprite[0];
                }

                info.CallbackDelegater(sprite, true);
            }
            // Cleared last, so the next Update can start the following request.
            is_requesting_ = false;
        }

        // サムネイル要求追加
        public void AddLoadThumbnail(CpBaseItemThumbnailInfo info)
        {
            // Wired as the controller's RequestThumbnailFunction; it only queues the request.
            queue_load_thumbnail_.Enqueue(info);
        }
        public void ClearThmbnailLoadRequestAll()
        {
            // Drops all pending requests, and by bumping the generation it also makes any load
            // still outstanding be ignored. Clearing the busy flag lets the next Update start a
            // new load immediately.
            queue_load_thumbnail_.Clear();
            load_generation_++;
            is_requesting_ = false;
        }

        //--------------------------------
        // 状態
        //--------------------------------

        protected class IdleState : StateBase
        {
            CpAbilityListFsm ability_list_fsm_;
            /// <summary>
            /// Set while a detail popup is open; further long taps are ignored until the popup's
            /// close callback ClosedDetailUI resets it.
            /// </summary>
            private bool is_show_details_;

            public override void Enter()
            {
                ability_list_fsm_ = Owner as CpAbilityListFsm;
                ability_list_fsm_.DumpNowState();

                // Handlers are added on Enter and removed on Exit, so re-entering Idle after a
                // Setup does not stack duplicate handlers. Both ability taps share one handler.
                ability_list_fsm_.abilitylist_controller_.OnLongTapEquipment +=
                    ShowEquipmentDetail;
                ability_list_fsm_.abilitylist_controller_.OnLongTapAbility1 +=
                    ShowAbilityDetail;
                ability_list_fsm_.abilitylist_controller_.OnLongTapAbility2 +=
                    ShowAbilityDetail;
            }

            public override void Exit()
            {
                ability_list_fsm_.abilitylist_controller_.OnLongTapEquipment -=
                    ShowEquipmentDetail;
                ability_list_fsm_.abilitylist_controller_.OnLongTapAbility1 -=
                    ShowAbilityDetail;
                ability_list_fsm_.abilitylist_controller_.OnLongTapAbility2 -=
                    ShowAbilityDetail;
            }

            private void ClosedDetailUI()
            {
                is_show_details_ = false;
            }

            private void ShowEquipmentDetail(int equipment_index)
            {
                if (is_show_details_)
                {
                    return;
                }

                // -1 is an empty slot, so a long tap on it does nothing; any other index reads the
                // equipment container's list directly.
                if (-1 != equipment_index)
                {
                    ability_list_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                    CpEquipmentStatusInfo esi = ability_list_fsm_.GetGameMain()
                        .EquipmentContainer.List[equipment_index];

                    is_show_details_ = true;
                    ability_list_fsm_.equipment_fsm_
                        .ShowEquipmentDetailCall(esi, ClosedDetailUI, false, true,
                        "CharacterSet#EquipmentChange");
                }
            }

            private void ShowAbilityDetail(int ability_status_id)
            {
                if (is_show_details_)
                {
                    return;
                }

                // Ids of zero or below are empty abilities and are ignored.
                if (0 < ability_status_id)
                {
                    ability_list_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                    is_show_details_ = true;
                    ability_list_fsm_.equipment_fsm_
                        .ShowAbilityDetailCall(ability_status_id, ClosedDetailUI, false);
                }
            }
        }

        // 初期化状態
        protected class InitState : StateBase
        {
            CpAbilityListFsm ability_list_fsm_;

            public override void Enter()
            {
                ability_list_fsm_ = Owner as CpAbilityListFsm;
                ability_list_fsm_.DumpNowState();

                // Runs as a coroutine on the owner.
                ability_list_fsm_.StartCoroutineCall(DelayEnter());
            }

            public override void Exit()
            {
            }

            IEnumerator DelayEnter()
            {
                // Builds the queue and table, waits until the end of the frame, then sends
                // Finished to move to SetupState.
                ability_list_fsm_.SetupEnvironment();
                yield return new WaitForEndOfFrame();
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        // セットアップ状態
        protected class SetupState : StateBase
        {
            /// <summary>
            /// Number of thumbnail load completions SetupState waits for before going to Idle.
            /// </summary>
            static readonly int kThumbnailCount = 10;

            CpAbilityListFsm ability_list_fsm_;

            public override void Enter()
            {
                ability_list_fsm_ = Owner as CpAbilityListFsm;
                ability_list_fsm_.DumpNowState();

                ability_list_fsm_.StartCoroutineCall(DelayEnter());
            }

            public override void Exit()
            {
            }

            IEnumerator DelayEnter()
            {
                // Resets the completion count before rebuilding rows, so only loads completed
                // during this Setup count toward the ten.
                ability_list_fsm_.thumbnail_load_count_ = 0;
                ability_list_fsm_.SetupCellParam();

                // サムネイルロード
                while (kThumbnailCount > ability_list_fsm_.thumbnail_load_count_)
                {
                    // Checks once per frame; any queued thumbnail completion counts, whichever
                    // cell requested it.
                    yield return new WaitForEndOfFrame();
                }

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }
    }
}
