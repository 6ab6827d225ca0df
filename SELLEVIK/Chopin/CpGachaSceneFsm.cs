/*
 * Runs the gacha scene as a state machine of nested state classes that load assets, fetch and
 * filter the gacha master, show the page list and top page, confirm a draw, call the draw API and
 * present the results, in either equipment or ability mode. InitStateTableImpl_ lists the allowed
 * moves, and states advance by sending StateEvent numbers through Fsm.SendEvent. States share data
 * only through this scene object: the filtered master, the chosen page, gacha and action, the
 * result list and the opened-result index. A finished draw sets ReloadAfterExec and returns to
 * GetGachaMaster, which then picks Top or the page list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK;

namespace SELLEVIK.Chopin
{
    using CpStateBase = SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase;

    /// <summary>
    /// Every nested state casts Owner to this class and reads or writes its fields, so those fields
    /// are how one state hands data to the next. A value cleared by one state is gone for the
    /// states after it; for example, EquipmentResult clears ExecuteGachaAction, and later equipment
    /// states use LastGachaAction instead.
    /// </summary>
    public class CpGachaSceneFsm : CpSceneBaseWith3DModel, IGachaScene, ICpCharacterModelBuilderListener
    {
        /// <summary>
        /// Prefab for the ability close-up panel. InitAbilityGacha instantiates it on every entry
        /// into ability mode and keeps the copy in new_manipulator_. DestroyBgModel destroys that
        /// copy when the mode is left.
        /// </summary>
        [SerializeField] GameObject		    gacha_new_prefab_;

        /// <summary>
        /// Not set in the inspector. InitAbilityGacha fills both book references from named
        /// children of the loaded ability background, so they stay null until that load succeeds.
        /// AbilityAnimation clones the gold book for results of rarity S and above.
        /// </summary>
        GameObject                  book_gold_prefab_;
        /// <summary>
        /// Silver counterpart, found in the same background. AbilityAnimation clones it for every
        /// result below rarity S.
        /// </summary>
        GameObject                  book_silver_prefab_;


        /// <summary>
        /// Exists only in ability mode. It is created by InitAbilityGacha and destroyed by
        /// DestroyBgModel, so it is null while equipment mode runs. AbilityResultLoop uses it
        /// without a null check.
        /// </summary>
        AbilityGachaNewManipulator	new_manipulator_;
        /// <summary>
        /// Component added to the instantiated ability background. PageList, Top and the ability
        /// states call it without null checks, so they depend on ability mode and on a successful
        /// background load in InitAbilityGacha.
        /// </summary>
        AbilityGachaBGManipulator	bg_manipulator_;
        /// <summary>
        /// Result UI used only by the ability states. Equipment mode uses the separate instance in
        /// gacha_result_ui_, created from the same prefab. DestroyBgModel destroys this one, so
        /// every ability init builds it again.
        /// </summary>
        CpGachaResult				gacha_result_;

        /// <summary>
        /// Built by Execute from each draw response. The equipment states read it by
        /// CurrentOpenedIndex and leave it intact. AbilityResultLoop removes entries as it shows
        /// them, so the list is empty once the ability results end.
        /// </summary>
        List<CpGachaResultInfo>		gacha_results_;
        /// <summary>
        /// Written by Top before it sends ERROR; the Error state reads it to choose the dialog. It
        /// is NON when the last check passed.
        /// </summary>
        GACHA_ERROR					gacha_error_;

        /// <summary>
        /// Built once by InitEquipmentGacha and reused on later equipment inits. PageList shows it
        /// on the staging model and Top hides it. Mode switches and OnDestroy destroy it along with
        /// its material copies.
        /// </summary>
        GameObject					default_background_;		// デフォルトガチャ背景.
        /// <summary>
        /// Background of the selected equipment page, loaded by LoadBgModel. PageList destroys it
        /// when the list is shown again, and LoadBgModel destroys the previous one before loading
        /// the next.
        /// </summary>
        GameObject                  current_gacha_background_;	// ガチャ背景.

        #region Staging
        //--------------------------------
        // ガチャ演出Prefab.
        //--------------------------------
        [SerializeField]
        CpGachaStagingBinder gacha_stage_base_;
        #endregion

        #region PageList.
        //--------------------------------
        // ガチャ一覧Prefab.
        //--------------------------------
        [SerializeField]
        CpGachaPageList gacha_page_list_base_;

        /// <summary>
        /// Created by PageList on its first entry and kept for the life of the scene, across mode
        /// switches. PageList calls Setup on every entry to refill it from the current master.
        /// </summary>
        CpGachaPageList gacha_page_list_;
        #endregion

        #region Top.
        //--------------------------------
        // ガチャトップPrefab.
        //--------------------------------
        [SerializeField]
        CpGachaTop gacha_top_ui_base_;

        /// <summary>
        /// Created once in Initialize and closed at once, so it exists before PageList fills its
        /// detail cells. Top opens it and rebuilds it when needed.
        /// </summary>
        CpGachaTop gacha_top_ui_;
        /// <summary>
        /// Cleared when a page is selected so that Top rebuilds the top UI for the new page. Top
        /// sets it once the build is done, so returning from a popup keeps the UI as it was.
        /// </summary>
        bool top_inited_;

        /// <summary>
        /// Set by whichever init state ran last. Most states branch on it between equipment and
        /// ability behaviour, and GetGachaMaster uses it to filter the menus.
        /// </summary>
        GACHA_TYPE now_gacha_type_;


        #endregion

        #region Confirm
        //--------------------------------
        // ガチャ実行確認ポップアップPrefab.
        //--------------------------------
        [SerializeField]
        CpGachaConfirmPopup gacha_confirm_ui_base_;

        /// <summary>
        /// Created by Confirm on its first entry and reused by later draws.
        /// </summary>
        CpGachaConfirmPopup gacha_confirm_ui_;

        /// <summary>
        /// Each ...Base property returns the inspector prefab, and the matching property without
        /// Base holds the live copy that a state creates from it on first use and keeps afterwards.
        /// </summary>
        public CpGachaConfirmPopup GachaConfirmPopupBase
        {
            get { return gacha_confirm_ui_base_; }
        }

        public CpGachaConfirmPopup GachaConfirmPopup
        {
            get { return gacha_confirm_ui_; }
            set { gacha_confirm_ui_ = value; }
        }
        #endregion

        #region Result.
        //--------------------------------
        // 獲得結果PrefabUI.
        //--------------------------------
        [SerializeField]
        CpGachaResult gacha_result_ui_base_;

        /// <summary>
        /// Equipment-mode result UI, created by EquipmentResult on its first entry. The ability
        /// flow uses gacha_result_ instead.
        /// </summary>
        CpGachaResult gacha_result_ui_;

        public CpGachaResult GachaResultUIBase
        {
            get { return gacha_result_ui_base_; }
        }

        public CpGachaResult GachaResultUI
        {
            get { return gacha_result_ui_; }
            set { gacha_result_ui_ = value; }
        }
        #endregion

        #region EffectSkip.
        //--------------------------------
        // 演出スキップPrefab.
        //--------------------------------
        [SerializeField]
        CpGachaEffectSkip effect_skip_base_;

        /// <summary>
        /// Skip button shared by the equipment animation and both close-up states. AbilityAnimation
        /// makes and destroys its own separate copy instead of using this one.
        /// </summary>
        CpGachaEffectSkip effect_skip_;

        public CpGachaEffectSkip EffectSkipUIBase
        {
            get { return effect_skip_base_; }
        }

        public CpGachaEffectSkip EffectSkipUI
        {
            get { return effect_skip_; }
            set { effect_skip_ = value; }
        }
        #endregion

        #region Agreement.
        //--------------------------------
        // 約款ポップアップPrefab.
        //--------------------------------
        [SerializeField]
        CpCommonAgreementPopup agreement_popup_base_;

        /// <summary>
        /// Created on the first Agreement entry and kept inactive until that state opens it.
        /// </summary>
        CpCommonAgreementPopup agreement_popup_;

        public CpCommonAgreementPopup AgreementPopupBase
        {
            get { return agreement_popup_base_; }
        }

        public CpCommonAgreementPopup AgreementPopup
        {
            get { return agreement_popup_; }
            set { agreement_popup_ = value; }
        }
        #endregion

        #region NewGet.
        //--------------------------------
        // 新規獲得演出Prefab.
        //--------------------------------
        [SerializeField]
        CpGachaNewGetFade fade_base_;

        /// <summary>
        /// Fade layer over the equipment result list, created in EquipmentResult on first use. The
        /// close-up states open it to cover the scene change and close it when their effect starts;
        /// EquipmentResult closes it again on return.
        /// </summary>
        CpGachaNewGetFade fade_;

        public CpGachaNewGetFade NewGetFadeBase
        {
            get { return fade_base_; }
        }

        public CpGachaNewGetFade NewGetFade
        {
            get { return fade_; }
            set { fade_ = value; }
        }

        [SerializeField]
        CpItemGetEffect effect_base_;

        /// <summary>
        /// Close-up effect for new equipment and faith results. Whichever close-up state runs first
        /// creates it under EffectLocator, and both states reuse it after that.
        /// </summary>
        CpItemGetEffect effect_;

        public CpItemGetEffect ItemGetEffectBase
        {
            get { return effect_base_; }
        }

        public CpItemGetEffect ItemGetEffect
        {
            get { return effect_; }
            set { effect_ = value; }
        }
        #endregion

        #region Ticket.
        //--------------------------------
        // チケット選択ポップアップPrefab.
        //--------------------------------
        [SerializeField]
        CpGachaTicketSelectPopup select_ticket_ui_base_;

        /// <summary>
        /// Created by SelectTicket on its first entry and reused by later ticket draws.
        /// </summary>
        CpGachaTicketSelectPopup select_ticket_ui_;

        public CpGachaTicketSelectPopup SelectTicketUIBase
        {
            get { return select_ticket_ui_base_; }
        }

        public CpGachaTicketSelectPopup SelectTicketUI
        {
            get { return select_ticket_ui_; }
            set { select_ticket_ui_ = value; }
        }
        #endregion

        /// <summary>
        /// Exposed only through IGachaScene.GachaContentsListPopPrefab. GachaLineup instantiates a
        /// fresh popup from it each time the lineup is opened by the popup path.
        /// </summary>
        [SerializeField]
        CpGachaContentsListPop gacha_line_up_ui_base_;

        /// <summary>
        /// Parent transform under which the item close-up effect is placed, at zero local offset
        /// and unit scale.
        /// </summary>
        [SerializeField]
        GameObject effect_locator_;

        /// <summary>
        /// Mannequin builder that BackupCharacterEquip creates when equipment mode starts. The
        /// close-up dresses it in the drawn item and then restores it. A mode switch and OnDestroy
        /// destroy it and set it to null.
        /// </summary>
        CpModelBuilder modelbuilder_;
        /// <summary>
        /// Cached reference to the shared character model container, used only for the faith
        /// close-up.
        /// </summary>
        CpCharacterModelContainer faith_model_builder_;

        /// <summary>
        /// Animator controller that CharacterChangeEquip puts on the mannequin for the new-item
        /// close-up.
        /// </summary>
        [SerializeField]
        RuntimeAnimatorController itemget_animation_controller_prefab_;

        public GameObject EffectLocator
        {
            get { return effect_locator_; }
        }

        public CpModelBuilder ModelBuilder
        {
            get { return modelbuilder_; }
        }

        public CpCharacterModelContainer FaithModelBuilder
        {
            get
            {
                // The container singleton is looked up on first use and cached. If Instance is
                // null at that moment, nothing is cached, and the next access looks it up again.
                if (faith_model_builder_ == null)
                {
                    faith_model_builder_ = CpCharacterModelContainer.Instance;
                }
                return faith_model_builder_;
            }
        }

        public RuntimeAnimatorController AnimationControllerBase
        {
            get { return itemget_animation_controller_prefab_; }
        }


        /// <summary>
        /// Initialize reads it from the scene's start parameter and replaces a missing one with a
        /// default, so it is never null after that; the default is ability mode.
        /// </summary>
        public CpGachaSceneFsm.SceneStartParameter SceneStartParam_ { get; set; }
        /// <summary>
        /// The gacha about to be drawn. Top sets it, and Confirm, Execute and the result states
        /// read it. The ability flow and Lineup also pass it onward.
        /// </summary>
        public GachaInfo		ExecuteGachaInfo { get; set; }
        /// <summary>
        /// The action for the next draw. Top sets it; SelectTicket replaces it with the chosen
        /// ticket action; EquipmentResult clears it after copying it to LastGachaAction.
        /// </summary>
        public GachaActionInfo	ExecuteGachaAction { get; set; }
        public CpEquipmentStatusInfo PickupEquipment { get; set; }		// ガチャ一覧用ピックアップ装備.

        public List<CpGachaResultInfo> GachaResults {
            get { return gacha_results_; }
            set { gacha_results_ = value; }
        }
        public GACHA_ERROR GachaError {
            get { return gacha_error_; }
            set { gacha_error_ = value; }
        }
        public GameObject DefaultBackground {
            get { return default_background_; }
            set { default_background_ = value; }
        }
        public GameObject GachaBackground {
            get { return current_gacha_background_; }
            set { current_gacha_background_ = value; }
        }
        public CpGachaStagingBinder GachaStageBase
        {
            get { return gacha_stage_base_; }
        }

        public CpGachaPageList GachaPageListUIBase
        {
            get { return gacha_page_list_base_; }
        }

        public CpGachaPageList GachaPageListUI
        {
            get { return gacha_page_list_; }
            set { gacha_page_list_ = value; }
        }

        public CpGachaTop GachaTopUIBase
        {
            get { return gacha_top_ui_base_; }
        }

        public CpGachaTop GachaTopUI
        {
            get { return gacha_top_ui_; }
            set { gacha_top_ui_ = value; }
        }

        /// <summary>
        /// Set after a mode switch, or after a draw whose reload returns to Top or the page list.
        /// Top rebuilds its UI when this is set and then clears it.
        /// </summary>
        public bool RefreshGachaUI { get; set; }

        /// <summary>
        /// Set only by a mode switch in PageList. Top passes it to GachaTopUI.SetUp during the next
        /// rebuild and then clears it.
        /// </summary>
        public bool IsChangeGachaType { get; set; }

        public bool TopInited {
            get { return top_inited_;}
            set { top_inited_ = value;}
        }

        /// <summary>
        /// An index into the filtered gachaMenuList. PageList resets it to -1 on every entry, and
        /// OnSelectPage sets it from the tapped cell before Top or LoadBgModel read it.
        /// </summary>
        public int SelectPageIndex {
            get { return select_page_index_;}
            set { select_page_index_ = value;}
        }

        public GACHA_TYPE NowGachaType {
            get { return now_gacha_type_;}
            set { now_gacha_type_ = value;}
        }

        /// <summary>
        /// The IGachaScene members below are implemented explicitly, so they are reached only
        /// through an IGachaScene reference; this is why the states cast the scene before using
        /// them. GachaMaster holds the latest master response after the mode filter.
        /// </summary>
        GachaMasterResponse IGachaScene.GachaMaster {
            get;
            set;
        }

        /// <summary>
        /// Returns the scene itself, so code that only holds an IGachaScene, such as ErrorDialog
        /// and GachaLineup, can still open popups, play sounds and change scenes.
        /// </summary>
        CpSceneBaseWithTitlePanelFsm IGachaScene.Base {
            get { return this; }
        }


        CpGachaContentsListPop IGachaScene.GachaContentsListPopPrefab {
            get { return gacha_line_up_ui_base_; }
        }

        /// <summary>
        /// Set by both result-end paths just before the master is fetched again.
        /// GetGachaMaster.NextState reads it once and clears it, so only the first fetch after a
        /// draw counts as a reload.
        /// </summary>
        bool IGachaScene.ReloadAfterExec {
            get;
            set;
        }

        /// <summary>
        /// Set when a reload finds the menu set changed, or when a draw response reports a new
        /// gacha. NextState then shows the page list instead of returning to Top.
        /// </summary>
        bool IGachaScene.ForceMovePageList {
            get;
            set;
        }


        /// <summary>
        /// Records the gacha that was just drawn, taken when its results are shown. NextState looks
        /// up its gacha_id in the new master to decide whether Top can be shown again.
        /// </summary>
        GachaInfo IGachaScene.LastGacha {
            get;
            set;
        }

        /// <summary>
        /// The action of the last draw. It is recorded alongside LastGacha, and EquipmentResult
        /// reads its lot_times after ExecuteGachaAction has been cleared.
        /// </summary>
        GachaActionInfo IGachaScene.LastGachaAction {
            get;
            set;
        }

        /// <summary>
        /// Exposes the current mode to code that only holds an IGachaScene.
        /// </summary>
        GACHA_TYPE IGachaScene.Mode()
        {
            return now_gacha_type_;
        }

        /// <summary>
        /// Each AddTransition call links a source state, a target state and the event number that
        /// moves from one to the other. The same number can lead to different targets from
        /// different sources; TOP, for example, returns to Top from most popup states. Each
        /// SendEvent in the nested states below has a matching row here for the state that sends
        /// it, so adding a new send needs a new row as well.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            //--------------------------------
            // Init State.
            //--------------------------------
            state_machine_.AddTransition<Initialize, InitAbilityGacha>((int)StateEvent.INIT_ABILITY_GACHA);
            // Initialize leaves through one of these two rows, according to the mode in the start
            // parameter.
            state_machine_.AddTransition<Initialize, InitEquipmentGacha>((int)StateEvent.INIT_EQUIPMENT_GACHA);

            state_machine_.AddTransition<InitAbilityGacha, GetGachaMaster>((int)StateEvent.GET_GACHAMASTER);
            state_machine_.AddTransition<InitEquipmentGacha, GetGachaMaster>((int)StateEvent.GET_GACHAMASTER);

            //--------------------------------
            // Update State.
            //--------------------------------
            state_machine_.AddTransition<GetGachaMaster, PageList>((int)StateEvent.PAGELIST);
            // GetGachaMaster goes straight to Top only on a reload after a draw, when the menus
            // are unchanged and the last gacha still exists; every other fetch goes to the page
            // list.
            state_machine_.AddTransition<GetGachaMaster, Top>((int)StateEvent.TOP);

            state_machine_.AddTransition<PageList, LoadBgModel>((int)StateEvent.LOAD_BG_MODEL);
            state_machine_.AddTransition<PageList, Top>((int)StateEvent.TOP);
            // The page list switches modes through these two rows. It runs the other mode's init
            // state, which loads that mode's assets and fetches the master again.
            state_machine_.AddTransition<PageList, InitAbilityGacha>((int)StateEvent.INIT_ABILITY_GACHA);
            state_machine_.AddTransition<PageList, InitEquipmentGacha>((int)StateEvent.INIT_EQUIPMENT_GACHA);

            state_machine_.AddTransition<LoadBgModel, Top>((int)StateEvent.TOP);

            state_machine_.AddTransition<Top, PageList>((int)StateEvent.PAGELIST);
            state_machine_.AddTransition<Top, Error>((int)StateEvent.ERROR);
            state_machine_.AddTransition<Top, Confirm>((int)StateEvent.CONFIRM);
            state_machine_.AddTransition<Top, Agreement>((int)StateEvent.AGREEMENT);
            state_machine_.AddTransition<Top, GetGachaMaster>((int)StateEvent.GET_GACHAMASTER);
            // Ticket draws go from Top to SelectTicket, then ConfirmTicket, then Execute. A cancel
            // in ConfirmTicket returns to SelectTicket, not to Top.
            state_machine_.AddTransition<Top, SelectTicket>((int)StateEvent.SELECT_TICKET);
            state_machine_.AddTransition<SelectTicket, Top>((int)StateEvent.TOP);
            state_machine_.AddTransition<SelectTicket, ConfirmTicket>((int)StateEvent.CONFIRM_TICKET);
            state_machine_.AddTransition<ConfirmTicket, SelectTicket>((int)StateEvent.SELECT_TICKET);
            state_machine_.AddTransition<ConfirmTicket, Execute>((int)StateEvent.EXECUTE);

            state_machine_.AddTransition<Top, History>((int)StateEvent.HISTORY);
            state_machine_.AddTransition<Top, Lineup>((int)StateEvent.LINEUP);
            state_machine_.AddTransition<History, Top>((int)StateEvent.TOP);
            state_machine_.AddTransition<Lineup, Top>((int)StateEvent.TOP);
            // Currency draws go from Confirm to ConfirmNoJob and then Execute. ConfirmNoJob moves
            // on during its own Enter when the job check passes.
            state_machine_.AddTransition<Confirm, ConfirmNoJob>((int)StateEvent.CONFIRM_NOJOB);
            state_machine_.AddTransition<ConfirmNoJob, Execute>((int)StateEvent.EXECUTE);

            state_machine_.AddTransition<Confirm, Top>((int)StateEvent.TOP);
            state_machine_.AddTransition<ConfirmNoJob, Top>((int)StateEvent.TOP);

            //--------------------------------
            // Finish State.
            //--------------------------------
            state_machine_.AddTransition<Agreement, Top>((int)StateEvent.TOP);
            state_machine_.AddTransition<Error, Top>((int)StateEvent.TOP);

            //--------------------------------
            // Execute State.
            //--------------------------------
            state_machine_.AddTransition<Execute, Error>((int)StateEvent.ERROR);

            //--------------------------------
            // Equipment State.
            //--------------------------------
            state_machine_.AddTransition<Execute, EquipmentAnimation>((int)StateEvent.EQUIPMENT_ANIMATION);
            // The equipment results cycle between EquipmentResult and EquipmentResultNext. Side
            // trips go to the close-up states and the all-open state, and each of them returns to
            // EquipmentResult.
            state_machine_.AddTransition<EquipmentAnimation, EquipmentResult>((int)StateEvent.EQUIPMENT_RESULT);
            state_machine_.AddTransition<EquipmentResult, EquipmentResultNext>((int)StateEvent.EQUIPMENT_RESULT_NEXT_OPEN);
            state_machine_.AddTransition<EquipmentResultNext, EquipmentResultNewGet>((int)StateEvent.EQUIPMENT_RESULT_NEWGET);
            state_machine_.AddTransition<EquipmentResultNext, EquipmentResult>((int)StateEvent.EQUIPMENT_RESULT);
            state_machine_.AddTransition<EquipmentResultNext, EquipmentResultAllOpen>((int)StateEvent.EQUIPMENT_RESULT_NEXT_ALL_OPEN);
            state_machine_.AddTransition<EquipmentResult, EquipmentResultAllOpen>((int)StateEvent.EQUIPMENT_RESULT_NEXT_ALL_OPEN);
            state_machine_.AddTransition<EquipmentResultAllOpen, EquipmentResult>((int)StateEvent.EQUIPMENT_RESULT);
            state_machine_.AddTransition<EquipmentResultNewGet, EquipmentResult>((int)StateEvent.EQUIPMENT_RESULT);
            state_machine_.AddTransition<EquipmentResultNext, EquipmentResultFaithGet>((int)StateEvent.EQUIPMENT_RESULT_FAITHGET);
            state_machine_.AddTransition<EquipmentResultFaithGet, EquipmentResult>((int)StateEvent.EQUIPMENT_RESULT);

            //--------------------------------
            // Ability State.
            //--------------------------------
            state_machine_.AddTransition<Execute, AbilityAnimation>((int)StateEvent.ABILITY_ANIMATION);


            // The ability results run from AbilityResultBegin into AbilityResultLoop. The loop
            // re-enters itself once per remaining result and then moves to AbilityResultEnd.
            state_machine_.AddTransition<AbilityAnimation, AbilityResultBegin>((int)StateEvent.ABILITY_RESULT_BEGIN);
            state_machine_.AddTransition<AbilityResultBegin, AbilityResultLoop>((int)StateEvent.ABILITY_RESULT_LOOP);
            // This row is a self-transition: each ABILITY_RESULT_LOOP sent from inside the loop
            // state enters the same state again to show the next result.
            state_machine_.AddTransition<AbilityResultLoop, AbilityResultLoop>((int)StateEvent.ABILITY_RESULT_LOOP);
            state_machine_.AddTransition<AbilityResultLoop, AbilityResultEnd>((int)StateEvent.ABILITY_RESULT_END);

            // Both result-end states return to the master fetch with ReloadAfterExec set;
            // NextState then decides between Top and the page list.
            state_machine_.AddTransition<EquipmentResult, Top>((int)StateEvent.TOP);
            state_machine_.AddTransition<EquipmentResult, GetGachaMaster>((int)StateEvent.GET_GACHAMASTER);
            state_machine_.AddTransition<AbilityResultEnd, Top>((int)StateEvent.TOP);
            state_machine_.AddTransition<AbilityResultEnd, GetGachaMaster>((int)StateEvent.GET_GACHAMASTER);

            //--------------------------------
            // END.
            //--------------------------------
            state_machine_.AddTransition<PageList, ExitScene>((int)CpSceneBaseFsm.StateEvent.Back);

            // The Back row above uses the base scene's event enum and leads to ExitScene, which is
            // only reachable from the page list. Initialize is the start state and branches at
            // once to one of the two init states.
            state_machine_.SetStartState<Initialize>();
        }

        /// <summary>
        /// Fixed canvas depth for this scene, overriding the base scene's value.
        /// </summary>
        protected override float GetCanvasDepth()
        {
            return 5.0f;
        }

        /// <summary>
        /// The states below only use these members cast to int in AddTransition and SendEvent.
        /// Finished and this enum's Back are not sent by any state here, because leaving the scene
        /// uses the base enum's Back.
        /// </summary>
        public enum StateEvent
        {
            Finished = 0,
            Back,
            INIT_ABILITY_GACHA, // 能力値ガチャ初期化
            INIT_EQUIPMENT_GACHA, // 装備ガチャ初期化
            PAGELIST, // ページ一覧遷移
            GET_GACHAMASTER,
            LOAD_BG_MODEL, // 背景モデル生成
            TOP,   // Topページビュー.
            ERROR,  // エラー.
            CONFIRM, // 確認
            CONFIRM_NOJOB, // 確認ジョブ
            EXECUTE, // ガチャ実行.
            AGREEMENT, // 約款　
            EQUIPMENT_ANIMATION, // 装備演出
            EQUIPMENT_RESULT, // 装備結果確認
            EQUIPMENT_RESULT_NEXT_OPEN,
            EQUIPMENT_RESULT_NEXT_ALL_OPEN,
            EQUIPMENT_RESULT_NEWGET,
            EQUIPMENT_RESULT_FAITHGET,
            ABILITY_ANIMATION, // 能力値演出
            ABILITY_RESULT_BEGIN, // 能力値結果UI
            ABILITY_RESULT_LOOP, // 能力値結果ループ
            ABILITY_RESULT_END, // 能値結果終了
            HISTORY, // ガチャ履歴
            LINEUP, // ラインナップ
            SELECT_TICKET,
            CONFIRM_TICKET,
        }

        /// <summary>
        /// NON means the draw may go ahead. Top routes any other value to the Error state, where
        /// ErrorDialog.Open picks one dialog per value; BOX_COUNT_ZERO and BOX_SHORTAGE share a
        /// single branch.
        /// </summary>
        public enum GACHA_ERROR
        {
            NON,
            OVER_EQUIP,
            GIL,
            GEM,
            GACHA_TICKET,
            API,
            ENDED, // ガチャ終了
            INVALID_ACCESS,
            BOX_COUNT_ZERO,
            BOX_SHORTAGE,
        }

        /// <summary>
        /// The cast values are compared with the server's gacha_type during menu filtering:
        /// EQUIPMENT is 1 and ABILITY is 2, so equipment mode keeps type 1 menus and ability mode
        /// keeps type 2 menus.
        /// </summary>
        public enum GACHA_TYPE
        {
            NONE,
            EQUIPMENT,
            ABILITY
        }

        /// <summary>
        /// Passed to the scene as its start parameter. If it is missing or of another type,
        /// Initialize builds a default one, which starts ability mode.
        /// </summary>
        public class SceneStartParameter
        {
            public GACHA_TYPE init_gacha_type = GACHA_TYPE.ABILITY;
        }

#region ErrorDialog
        // エラーダイアログ.
        public class ErrorDialog
        {
            /// <summary>
            /// Holds the state of one open dialog. Open fills these fields, the button handlers
            /// read them, and Close releases them when the Error state exits.
            /// </summary>
            private IGachaScene scene_;
            private CpApplicationPopupUIBase pop_;
            private Action on_close_;
            /// <summary>
            /// The back-key handler that was active before the dialog opened. The cancel handlers
            /// restore it, while the reload handler clears the back key instead.
            /// </summary>
            private Action prev_backke_action_;

            /// <summary>
            /// Error.Exit calls this after the dialog has done its work; it drops the scene, popup
            /// and callback references taken by Open.
            /// </summary>
            public void Close()
            {
                scene_ = null;
                pop_ = null;
                on_close_ = null;
            }

            // OpenWindow.
            public void Open(IGachaScene scene, GACHA_ERROR error, Action on_close)
            {
                // In each branch below, the back key is set to the same handler as the dialog's
                // negative or only button, so the back key and the button follow one path.
                scene_ = scene;
                on_close_ = on_close;
                // Saved before any branch replaces the back-key handler, so the cancel handlers
                // can restore it later.
                prev_backke_action_ = scene_.Base.BackKeyEventCallback;

                // A gem shortage offers the shop and a gil shortage offers selling items; both
                // also offer a cancel. The remaining errors show one button that closes the dialog
                // and returns through on_close.
                if (error == GACHA_ERROR.GEM)
                {
                    // ジェム不足.
                    CpCommonPopS2Btn compop = scene_.Base.GetCommonPopS2Btn();

                    // pop_ lets each handler ignore a click or back press that arrives while the
                    // popup is already closing, by checking IsOpened.
                    pop_ = compop;
                    compop.OnClickCancelEvent += HandleOnClickCancelEvent;
                    compop.OnClickOkEvent += HandleOnClickShopEvent;
                    compop.SetUp(
                        TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
                        string.Format(
                            "{0}\n{1}",
                            TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51015),
                            TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51016)
                        ),
                        TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51017), "キャンセル", false);

                    compop.Open(() => { });
                    // The back key acts as the Cancel button, restoring the earlier back key and
                    // returning to Top.
                    scene_.Base.SetOnPressBackKeyCallback(HandleOnClickCancelEvent, false);
                }
                else if (error == GACHA_ERROR.GIL)
                {
                    // ギル不足.
                    CpCommonPopS2Btn compop = scene_.Base.GetCommonPopS2Btn();

                    pop_ = compop;
                    compop.OnClickCancelEvent += HandleOnClickCancelEvent;
                    // OK leaves the gacha scene for the sell-item screen, with no return to Top.
                    compop.OnClickOkEvent += HandleOnClickSellItemEvent;
                    compop.SetUp(
                        TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
                        string.Format("{0}\n{1}",
                            TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51012),
                            TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51013)
                        ),
                        TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51014), "キャンセル", false);
                    compop.Open();
                    scene_.Base.SetOnPressBackKeyCallback(HandleOnClickCancelEvent, false);
                }
                else if (error == GACHA_ERROR.GACHA_TICKET)
                {
                    // ガチャチケット不足.
                    CpCommonPopS1Btn compop = scene_.Base.GetCommonPopS1Btn();
                    pop_ = compop;
                    // The single button restores the earlier back key, calls on_close at once, and
                    // then closes the popup.
                    compop.OnClickOkEvent += HandleOnClickCancelAndGetSaveEvent;
                    compop.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51018),
                                 TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10005));
                    compop.Open();
                    scene_.Base.SetOnPressBackKeyCallback(HandleOnClickCancelAndGetSaveEvent, false);
                }
                else if (error == GACHA_ERROR.OVER_EQUIP)
                {
                    // 新仕様による獲得制限オーバー遷移.
                    scene_.Base.PushScene("EquipmentPossessionOver");
                }
                else if (error == GACHA_ERROR.ENDED)
                {
                    // ガチャ終了.
                    CpCommonPopS1Btn compop = scene_.Base.GetCommonPopS1Btn();
                    pop_ = compop;
                    // An ended gacha reloads the whole gacha scene through
                    // HandleOnClickCancelReloadEvent, so the old master is dropped and fetched
                    // again.
                    compop.OnClickOkEvent += HandleOnClickCancelReloadEvent;
                    compop.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51019),
                                  TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10005));
                    compop.Open();
                    scene_.Base.SetOnPressBackKeyCallback(HandleOnClickCancelReloadEvent, false);
                }
                else if(error == GACHA_ERROR.API)
                {
                    // API and INVALID_ACCESS show fixed text with one close button and return
                    // through the same handler as the ticket shortage.
                    CpCommonPopS1Btn compop = scene_.Base.GetCommonPopS1Btn();
                    pop_ = compop;
                    compop.OnClickOkEvent += this.HandleOnClickCancelAndGetSaveEvent;
                    compop.SetUp("サーバとの通信に失敗しました", "閉じる");
                    compop.Open();
                    scene_.Base.SetOnPressBackKeyCallback(this.HandleOnClickCancelAndGetSaveEvent, false);
                }
                else if (error == GACHA_ERROR.INVALID_ACCESS)
                {
                    CpCommonPopS1Btn compop = scene_.Base.GetCommonPopS1Btn();
                    pop_ = compop;
                    compop.OnClickOkEvent += this.HandleOnClickCancelAndGetSaveEvent;
                    compop.SetUp("サーバとの通信に失敗しました.", "閉じる");
                    compop.Open();
                    scene_.Base.SetOnPressBackKeyCallback(this.HandleOnClickCancelAndGetSaveEvent, false);
                }
                else if (error == GACHA_ERROR.BOX_COUNT_ZERO ||
                         error == GACHA_ERROR.BOX_SHORTAGE)
                {
                    // The box errors differ only in message text: GACHA_51025 for BOX_COUNT_ZERO
                    // and GACHA_51024 for BOX_SHORTAGE. The button and the back key both return to
                    // Top.
                    CpCommonPopS1Btn compop = scene_.Base.GetCommonPopS1Btn();
                    pop_ = compop;
                    compop.OnClickOkEvent += this.HandleOnClickCancelAndGetSaveEvent;
                    string msg = string.Empty;
                    if(error == GACHA_ERROR.BOX_COUNT_ZERO)
                    {
                        msg = TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51025);
                    }else
                    {
                        msg = TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51024);
                    }

                    compop.SetUp(msg, TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10005));
                    compop.Open();
                    scene_.Base.SetOnPressBackKeyCallback(this.HandleOnClickCancelAndGetSaveEvent, false);
                }

                // Runs for every error. OVER_EQUIP pushes a scene without opening a popup and sets
                // no handler, so nothing in this class calls on_close for that case.
                scene_.Base.FadeIn(null, false);
            }

            /// <summary>
            /// OK on the gem-shortage popup. on_close is handed to the purchase scene as its
            /// completion callback, so the Error state returns to Top when that scene completes;
            /// this method does not call it directly.
            /// </summary>
            private void HandleOnClickShopEvent()
            {
                this.scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
                if (this.pop_ != null)
                {
                    this.pop_.Close();
                }


                CpCrystalBuySceneFsm.SceneParam param = new CpCrystalBuySceneFsm.SceneParam()
                {
                    CompleteCallback = this.on_close_
                };
                this.scene_.Base.PushScene("CrystalBuy", param);
            }

            /// <summary>
            /// The IsOpened guard drops a second click or back press that arrives while the popup
            /// is closing. The back key is cleared rather than restored, because the whole scene is
            /// replaced by a fresh gacha scene after the fade.
            /// </summary>
            private void HandleOnClickCancelReloadEvent()
            {
                if (this.pop_ != null && !this.pop_.IsOpened)
                {
                    return;
                }
                this.scene_.Base.SetOnPressBackKeyCallback(null, false);
                this.scene_.Base.PlaySE(CpSoundEnum.kCancelSoundId);
                if (this.pop_ != null)
                {
                    this.pop_.Close();
                }

                this.scene_.Base.FadeOut(() =>
                {
                    scene_.Base.ChangeScene("Gacha");
                });
            }

            /// <summary>
            /// Cancel on the two-button popups. It restores the earlier back key and calls on_close
            /// only after the close animation ends; with no popup, on_close runs immediately.
            /// </summary>
            private void HandleOnClickCancelEvent()
            {
                if (this.pop_ != null && !pop_.IsOpened)
                {
                    return;
                }
                scene_.Base.SetOnPressBackKeyCallback(prev_backke_action_, false);
                scene_.Base.PlaySE(CpSoundEnum.kCancelSoundId);

                if (this.pop_ != null)
                {
                    this.pop_.Close(() =>
                    {
                        on_close_();
                    });
                }
                else
                {
                    this.on_close_();
                }
            }

            /// <summary>
            /// Unlike HandleOnClickCancelEvent, this calls on_close before the popup starts
            /// closing, so the Error state sends TOP while the popup is still animating out.
            /// </summary>
            private void HandleOnClickCancelAndGetSaveEvent()
            {
                if (this.pop_ != null && !pop_.IsOpened)
                {
                    return;
                }
                scene_.Base.SetOnPressBackKeyCallback(prev_backke_action_, false);
                scene_.Base.PlaySE(CpSoundEnum.kCancelSoundId);
                on_close_();
                if (this.pop_ != null)
                {
                    this.pop_.Close(() =>
                    {
                    });
                }
            }

            private void OnClickRetry()
            {
                this.on_close_();
            }

            private void OnCompleteSaveGet(bool success)
            {
                scene_.Base.GetCommonLoading().Hide();
                if (!success)
                {
                    scene_.Base.ShowCommonPopS1Btn(scene_.Base.GetNetworkErrMsg(), this.OnClickRetry, "ＯＫ");
                }
                else if (this.pop_ != null)
                {
                    this.pop_.Close(() =>
                    {
                        on_close_();
                    });
                }
                else
                {
                    this.on_close_();
                }
            }

            private void HandleOnClickBlackSmithEvent()
            {
                scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
                if (pop_ != null)
                {
                    pop_.Close();
                }

                scene_.Base.FadeOut(() =>
                {
                    scene_.Base.ChangeScene("BlackSmithMenu");
                });
            }

            /// <summary>
            /// OK on the gil-shortage popup. After the fade, the scene changes to BlackSmithMenu
            /// with SellItem as its next scene and no equipment preselected. on_close is not
            /// called, so the Error state ends only through the scene change.
            /// </summary>
            private void HandleOnClickSellItemEvent()
            {
                scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
                if (pop_ != null)
                {
                    pop_.Close();
                }

                scene_.Base.FadeOut(() =>
                {
                    CpBlacksmithMenuSceneFsm.SceneParam p = new CpBlacksmithMenuSceneFsm.SceneParam();
                    p.next_scene_name = "SellItem";
                    p.equip = null;

                    scene_.Base.ChangeScene("BlackSmithMenu", p);
                });
            }
        }
#endregion

        // 初期化 Fsm.
        protected class Initialize : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Runs once, as the start state. The top UI is created here, before either init state,
            /// because PageList writes detail cells into GachaTopUI.GachaDetails before Top ever
            /// opens it.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                // The `as` cast yields null for a missing parameter and also for a parameter of
                // another type, and both cases take the default.
                scene_.SceneStartParam_ = scene_.StartParameter as CpGachaSceneFsm.SceneStartParameter;
                if (scene_.SceneStartParam_ == null)
                {
                    scene_.SceneStartParam_ = new CpGachaSceneFsm.SceneStartParameter();
                }

                if (scene_.GachaTopUI == null)
                {
                    scene_.GachaTopUI = GameObject.Instantiate<GameObject>(scene_.GachaTopUIBase.gameObject).GetComponent<CpGachaTop>();
                    // The top UI is added to the canvas and closed at once, so it exists but stays
                    // hidden until Top opens it.
                    scene_.Canvas.AddUI(scene_.GachaTopUI.gameObject);
                    scene_.GachaTopUI.Close();
                }
                // Any value other than ABILITY, including NONE, starts equipment mode.
                if (scene_.SceneStartParam_.init_gacha_type == CpGachaSceneFsm.GACHA_TYPE.ABILITY)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.INIT_ABILITY_GACHA);
                }
                else
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.INIT_EQUIPMENT_GACHA);
                }
            }

            public override void Exit()
            {
            }
        }

        // 能力値ガチャ 初期化 Fsm.
        protected class InitAbilityGacha : CpStateBase, ICpResourceEventListener
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// The sound load and the background load run in parallel and each sets its own flag;
            /// Update waits until both are set before the state moves on.
            /// </summary>
            bool load_resource_;
            bool load_audio_;

            /// <summary>
            /// Starts both loads, then builds the ability-only UI synchronously. The state moves on
            /// from Update and not from either load callback, so it does not matter which load
            /// finishes first.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.NowGachaType = CpGachaSceneFsm.GACHA_TYPE.ABILITY;

                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

                // Sound effects for the ability draw and the close-up, loaded before the state
                // advances so they are ready when the animation plays them.
                var au = new Queue<string>();
                {
                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kAbiGachaSoundId1));
                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kAbiGachaSoundId2));
                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kAbiGachaSoundId3));
                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kAbiGachaSoundId4));
                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kAbiGachaSoundId4a));

                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kSe_TreasureOpenId));

                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaNewGetRareSoundId));
                    au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaNewGetSPRareSoundId));
                }
                scene_.LoadAudio(au,
                           () =>
                           {
                               load_audio_ = true;
                           });

                var res_mgr = scene_.GetGameMain().GetComponent<CpResourceManager>();
                // The listener is this state and the user data is null; the success handler builds
                // the background and the cameras.
                res_mgr.LoadAsync<GameObject>("AssetBundle://standard_abgacha/Package/Standard/ABgacha/BG_ABgacha.prefab", null, this);

                // A new close-up panel is made on every entry. On a mode switch, the previous one
                // has already been destroyed by DestroyBgModel before this runs.
                scene_.new_manipulator_ = GameObject.Instantiate<GameObject>(scene_.gacha_new_prefab_).GetComponent<AbilityGachaNewManipulator>();
                scene_.AddForeGroundCanvas(scene_.new_manipulator_.gameObject);
                scene_.new_manipulator_.gameObject.SetActive(false);

                // The ability result UI, kept hidden until AbilityResultBegin fills and opens it.
                scene_.gacha_result_ = GameObject.Instantiate<GameObject>(scene_.GachaResultUIBase.gameObject).GetComponent<CpGachaResult>();
                scene_.AddForeGroundCanvas(scene_.gacha_result_);
                scene_.gacha_result_.Hide(true);
                // Ability mode creates the title panel here; equipment mode does this in
                // SetGachaModel.
                scene_.InstantiateTitlePanel();
                scene_.SceneTitleBinderScript.Open();
            }


            public override void Exit()
            {

            }

            /// <summary>
            /// Builds the 3D ability background: it instantiates the prefab, adds the animator
            /// wrapper, wires the animation-event relays to this scene, captures the book templates
            /// and sets up the cameras. load_resource_ is set only after all of that.
            /// </summary>
            void ICpResourceEventListener.OnResourceLoadSuccess(object resource, object user_data)
            {
                GameObject bg_object = GameObject.Instantiate<GameObject>(resource as GameObject);

                // The same post-load shader step is applied to every model loaded in this scene.
                CpChopinGameUtility.ReAttachShaderForRendererAll(bg_object);

                scene_.bg_manipulator_ = bg_object.AddComponent<AbilityGachaBGManipulator>();


                // The true argument includes inactive children, so event relays on hidden parts of
                // the background are wired as well.
                var event_objs = bg_object.GetComponentsInChildren<AbilityGachaAnimationEvent>(true);
                foreach(var e in event_objs)
                {
                    e.SetSceneBase(scene_);
                }


                bg_object.transform.TryFind("ABgacha_book_mob_gold", t => scene_.book_gold_prefab_ = t.gameObject);
                bg_object.transform.TryFind("ABgacha_book_mob_silver", t =>
                {
                    scene_.book_silver_prefab_ = t.gameObject;
                });

                // The main camera is set up as the UI camera, and the camera inside the background
                // prefab becomes both the 3D camera and the glow camera.
                Camera cam = Camera.main;
                scene_.SetupUICamera(ref cam);
                bg_object.transform.TryFind("ABgacha_setCam/AB_camera_rot/AB_camera_locator/Main Camera", (t) =>
                {
                    t.TryGetComponent<Camera>(c => {
                        Camera cam3d = c;
                        scene_.Setup3DCamera(ref cam3d);
                        scene_.SetupGlowCamera(cam3d);
                    });
                });


                load_resource_ = true;
                
            }

            // Without its background there is no ability gacha to show (the top and the draw run its
            // animator), so the scene leaves for Home, as its back button does.
            void ICpResourceEventListener.OnResourceLoadFailed(string uri, object user_data)
            {
                scene_.GetCommonLoading().Hide();
                scene_.ChangeScene("Home");
            }


            
            /// <summary>
            /// Polled every frame. Once both loads are done, it starts the gacha BGM, hides the
            /// loading overlay and moves on to the master fetch.
            /// </summary>
            public override void Update()
            {
                if(!this.load_resource_ || !this.load_audio_)
                {
                    return;
                }
                scene_.ChangeBGM(CpSoundEnum.kGachaBgmId, 0.0f, 1.0f);
                scene_.GetCommonLoading().Hide();
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.GET_GACHAMASTER);
            }
        }

        // 装備ガチャ 初期化 Fsm.
        protected class InitEquipmentGacha : CpStateBase, ICpResourceEventListener
        {
            public enum LoadId
            {
                eq_gacha_model = 1,
                default_bg = 2
            };

            CpGachaSceneFsm scene_;

            /// <summary>
            /// Equipment init is a chain of callbacks: back up the character onto a mannequin, load
            /// the staging model, load the sounds, load the default background if it is missing,
            /// then fetch the master.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.NowGachaType = CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT;

                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

                // The staging-model load starts only after the mannequin build finishes or fails,
                // through the scene's build listener running this callback.
                scene_.BackupCharacterEquip(() =>
                {
                    scene_.GetResourceManager().LoadAsync<UnityEngine.Object>(EQUPMENT_GACHA_MODEL_PATH, LoadId.eq_gacha_model, this);
                });

            }

            /// <summary>
            /// Runs after the staging model has loaded. The staging object is created only once per
            /// scene; later equipment inits, after a mode switch, reuse it and queue only the fixed
            /// sound list.
            /// </summary>
            private void SetGachaModel(GameObject model_ob)
            {
                var au = new Queue<string>();
                scene_.InstantiateTitlePanel();
                // GachaEffectModel is not destroyed by a mode switch, so this block runs only on
                // the first equipment init of the scene.
                if (scene_.GachaEffectModel == null)
                {
                    // １度だけの設定用.
                    GameObject ob = GameObject.Instantiate<GameObject>(model_ob);
                    CpChopinGameUtility.ReAttachShaderForRendererAll(ob);
                    scene_.GachaEffectModel = ob.GetComponent<CpGachaStagingBinder>();
                    // Parented under the scene so that it lives as long as the scene.
                    scene_.GachaEffectModel.transform.SetParent(scene_.transform);
                    // Placed at a fixed local offset under the scene and then activated together
                    // with its camera.
                    scene_.GachaEffectModel.transform.localPosition = new Vector3(-1000, 1000, 1000);
                    scene_.GachaEffectModel.ChangeActivity(true);
                    scene_.GachaEffectModel.Camera.gameObject.SetActive(true);

                    // Sounds named by the staging model's own sound bindings are queued along with
                    // the fixed list that follows.
                    foreach (var s in scene_.GachaEffectModel.SoundBindList)
                    {
                        foreach (var n in s.SoundNameList)
                        {
                            au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(n));
                        }
                    }

                    // The staging model plays its sounds through this scene.
                    scene_.GachaEffectModel.SetAudioManager(scene_);
                }

                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaSoundId1));
                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaSoundId2));
                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaSoundId3));
                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaSoundId4));
                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaSoundId5));
                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaSoundId6));
                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaSoundId7));

                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kSe_TreasureOpenId));

                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaNewGetRareSoundId));
                au.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kGachaNewGetSPRareSoundId));
                // The gacha BGM is queued as the last item, which is why the completion handler
                // carries the BGM name.
                au.Enqueue(scene_.GetGameMain().MasterData.GetBgmUriPath(CpSoundEnum.kGachaBgmId));

                scene_.LoadAudio(au,
                           CompleteBgmLoad);
            }

            /// <summary>
            /// The default background is loaded only once. When it already exists, init finishes
            /// here; otherwise the load runs first and its handler finishes init.
            /// </summary>
            private void CompleteBgmLoad()
            {
                if (scene_.DefaultBackground == null)
                {
                    LoadDefaultBgModel();
                    return;
                }
                FinishInit();
            }

            private void LoadDefaultBgModel()
            {
                scene_.GetResourceManager().LoadAsync<UnityEngine.Object>(DEFAULT_BG_MODEL_PATH, LoadId.default_bg, this);
            }

            /// <summary>
            /// Dispatches on LoadId. The cast expects user_data to be one of the two boxed LoadId
            /// values passed by this state.
            /// </summary>
            public void OnResourceLoadSuccess(object resource, object load_id)
            {
                if ((LoadId)load_id == LoadId.default_bg)
                {
                    scene_.DefaultBackground = GameObject.Instantiate<GameObject>(resource as GameObject);
                    if (scene_.DefaultBackground != null)
                    {
                        CpChopinGameUtility.ReAttachShaderForRendererAll(scene_.DefaultBackground);
                    }

                    // Init finishes even when the instantiated background is null.
                    FinishInit();
                }
                else if ((LoadId)load_id == LoadId.eq_gacha_model)
                {
                    SetGachaModel(resource as GameObject);
                }
            }

            /// <summary>
            /// Either load failing finishes init. A failed staging-model load skips the sound load
            /// and the default background; a failed default background leaves DefaultBackground
            /// null.
            /// </summary>
            public void OnResourceLoadFailed(string uri, object user_data)
            {
                FinishInit();
            }

            /// <summary>
            /// Hides the overlay and moves on to the master fetch; both the success and failure
            /// paths end here.
            /// </summary>
            private void FinishInit()
            {
                scene_.GetCommonLoading().Hide();
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.GET_GACHAMASTER);
            }

            public override void Exit()
            {
            }
        }

        /// <summary>
        /// Fetches the gacha master, keeps only the current mode's menus, compares them with the
        /// previous master and routes to the page list or Top.
        /// </summary>
        protected class GetGachaMaster : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// A separate copy of the common one-button popup, kept by this state for its retry
            /// dialog.
            /// </summary>
            CpCommonPopS1Btn common_dialog_;

            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

                // Created only while null, so later entries of the same state object reuse the
                // copy.
                if (common_dialog_ == null)
                {
                    common_dialog_ = GameObject.Instantiate<CpCommonPopS1Btn>(scene_.GetCommonPopS1Btn());
                    scene_.AddForeGroundCanvas(common_dialog_);
                    common_dialog_.Closed();
                }


                this.RequestGetMaster();
            }

            /// <summary>
            /// Shows the communicating overlay and sends a master request with no parameters. The
            /// response handler does the rest of the work. The retry button calls this method
            /// again.
            /// </summary>
            private void RequestGetMaster()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GachaMasterRequest, GachaMasterResponse>.DoRequest(
                    (request) =>
                    {
                        
                    },
                    (response) =>
                    {
                        OnCompleteCallback(response);
                    },
                    true);
            }

            private void OnCompleteCallback(GachaMasterResponse res)
            {
                // A null response or a nonzero result code shows a retry dialog, and the state
                // stays here until a request succeeds.
                if (res == null || res.result != 0)
                {
                    // Re-enables the event system so that the retry button can be tapped.
                    scene_.EventSystem.enabled = true;
                    scene_.GetCommonLoading().Hide();
                    common_dialog_.SetUp(scene_.GetNetworkErrMsg(), "ＯＫ");
                    // HandleOnClickOkRetryEvent removes itself when clicked, so each failure adds
                    // one subscription and each retry removes it.
                    common_dialog_.OnClickOkEvent += HandleOnClickOkRetryEvent;
                    common_dialog_.Open();
                }
                else
                {
                    IGachaScene iscene = scene_;
                    // Keeps only menus whose gacha_type matches the current mode, and drops every
                    // gacha under each dropped menu, so both lists stay consistent; the cast
                    // relies on GACHA_TYPE values matching the server's gacha_type numbering.
                    res.gachaOpenList.gachaMenuList.RemoveAll((GachaMenuInfo m) =>
                    {
                        // Example: in ability mode, a type 1 menu with id 3 and a type 2 menu with
                        // id 7 leave only menu 7, and every gacha whose gacha_menu_id is 3 is
                        // removed from gachaList.
                        if (m.gacha_type != (int)scene_.NowGachaType)
                        {
                            res.gachaOpenList.gachaList.RemoveAll(_ => _.gacha_menu_id == m.gacha_menu_id);
                            return true;
                        }
                        return false;
                    });

                    // Only on a reload, not the first fetch: if the menu count or the order of
                    // menu ids differs from the previous master, the page list must be shown again
                    // because the saved page index may no longer point at the same menu.
                    if (iscene.GachaMaster != null)
                    {
                        iscene.ForceMovePageList = false;
                        var before = iscene.GachaMaster.gachaOpenList.gachaMenuList;
                        var after = res.gachaOpenList.gachaMenuList;

                        // Example: before [3, 5] and after [3, 5, 8] differ in count, and before
                        // [3, 5] and after [5, 3] differ at index 0; both set ForceMovePageList.
                        if (before.Count != after.Count)
                        {
                            iscene.ForceMovePageList = true;
                        }
                        else
                        {
                            for (int i = 0; i < before.Count; i++)
                            {
                                if (before[i].gacha_menu_id != after[i].gacha_menu_id)
                                {
                                    iscene.ForceMovePageList = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The master is replaced only after the comparison, since the comparison needs
                    // the old menu list.
                    iscene.GachaMaster = res;

                    NextState();
                }
            }

            /// <summary>
            /// Plays the OK sound, unhooks this handler, closes the dialog and sends the same
            /// request again.
            /// </summary>
            private void HandleOnClickOkRetryEvent()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                common_dialog_.OnClickOkEvent -= HandleOnClickOkRetryEvent;
                common_dialog_.Close();
                RequestGetMaster();
            }

            /// <summary>
            /// Picks the next state after a fetch. The default is the page list; a reload after a
            /// draw returns to Top only when the menus are unchanged and the last drawn gacha still
            /// exists in the new master.
            /// </summary>
            private void NextState()
            {
                scene_.GetCommonLoading().Hide(); 

                IGachaScene iscene = scene_;
                StateEvent event_no = StateEvent.PAGELIST;
                // Consumed at this point, so only the first fetch after a draw is treated as a
                // reload.
                if (iscene.ReloadAfterExec)
                {
                    iscene.ReloadAfterExec = false;

                    // When the menu set changed, the UI is flagged for a refresh and the page list
                    // is shown even though a draw just finished.
                    if (iscene.ForceMovePageList)
                    {
                        iscene.ForceMovePageList = false;
                        scene_.RefreshGachaUI = true;
                        event_no = StateEvent.PAGELIST;
                    }
                    else if (iscene.LastGachaAction != null && iscene.LastGacha != null)
                    {
                        // If the last drawn gacha is gone from the new master, event_no stays
                        // PAGELIST.
                        GachaInfo ginf = iscene.GachaMaster.gachaOpenList.gachaList.Find(g => g.gacha_id == iscene.LastGacha.gacha_id);
                        if (ginf != null)
                        {
                            scene_.RefreshGachaUI = true;
                            event_no = StateEvent.TOP;
                        }
                    }
                }

                Fsm.SendEvent((int)event_no);
            }

            public override void Exit()
            {
            }
        }

        protected class PageList : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Rebuilds the page list from the current master on every entry and resets the page
            /// selection to -1. A frame later, the Wait callback destroys the page background and
            /// shows the default one.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.ChangeBGM(CpSoundEnum.kGachaBgmId, 0.0f, 1.0f);

                if (scene_.GachaPageListUI == null)
                {
                    scene_.GachaPageListUI = GameObject.Instantiate<CpGachaPageList>(scene_.GachaPageListUIBase);
                    scene_.Canvas.AddUI(scene_.GachaPageListUI.gameObject);
                    scene_.GachaPageListUI.Close();
                }

                GachaMasterResponse master = ((IGachaScene)scene_).GachaMaster;
                // The menus have already been filtered to the current mode by GetGachaMaster.
                scene_.GachaPageListUI.Setup(master.gachaOpenList.gachaMenuList, scene_);

                if (scene_.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.ABILITY)
                {
                    // 装備内にあるFaithの所持有無を引き渡し.
                    scene_.GachaPageListUI.SetInFaithMark(master.gachaOpenList.faithInEquipmentGacha > 0);
                }

                // イベント設定.
                scene_.GachaPageListUI.OnSelectPage -= this.OnSelectPage;
                // Each handler is removed before it is added, so repeated entries keep a single
                // subscription.
                scene_.GachaPageListUI.OnSelectPage += this.OnSelectPage;
                scene_.GachaPageListUI.OnChangeGachaType -= OnChangeGachaType;
                scene_.GachaPageListUI.OnChangeGachaType += OnChangeGachaType;
                scene_.GachaPageListUI.Open();
                scene_.SceneTitleBinderScript.Open();

                // 初期化.
                scene_.SelectPageIndex = -1;

                // isGetExp is true only in ability mode; it switches on the experience viewer in
                // the top UI.
                bool isGetExp = false;
                if (scene_.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT)
                {
                    scene_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51005));
                    isGetExp = false;
                }
                else if (scene_.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.ABILITY)
                {
                    scene_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51006));
                    isGetExp = true;

                    // Ability mode only; bg_manipulator_ comes from InitAbilityGacha.
                    scene_.bg_manipulator_.AnimatorIdling();
                }

                // 新しいガチャ一覧表示Prefabの初期化.
                int maxBoxNum = 0;
                // Finds the largest number of gachas under any single menu, so that the top UI can
                // build that many detail cells in advance. Example: menus holding 2, 5 and 3
                // gachas give maxBoxNum 5, and an empty menu list gives 0.
                foreach(GachaMenuInfo menu in master.gachaOpenList.gachaMenuList)
                {
                    List<GachaInfo> gachaInfo = master.gachaOpenList.gachaList.FindAll(e => e.gacha_menu_id == menu.gacha_menu_id);
                    if (gachaInfo == null)
                    {
                        continue;
                    }
                    if (gachaInfo.Count > maxBoxNum)
                    {
                        maxBoxNum = gachaInfo.Count;
                    }
                }

                // Detail cells are built in the top UI while it is still closed.
                scene_.GachaTopUI.GachaDetails.MakeDetailCell(maxBoxNum);
                scene_.GachaTopUI.SetActiveGetExpViewer(isGetExp);

                // The title back button leaves the scene from the page list.
                scene_.ButtonEventBinderTitle.SetOnClickDelegater(OnClickBackScene);
                scene_.FadeIn();

                // A zero-second wait defers this to a later frame, as in Top. The page background
                // is destroyed, and the default background is shown on the staging model.
                scene_.Wait(0.0f, () =>
                {
                    Camera.main.clearFlags = CameraClearFlags.Depth;
                    if (scene_.GachaBackground != null)
                    {
                        GameObject.Destroy(scene_.GachaBackground);
                        scene_.GachaBackground = null;
                    }
                    if (scene_.DefaultBackground != null)
                    {
                        // DefaultBackground is only created in equipment init after SetGachaModel,
                        // so whenever it exists, GachaEffectModel exists too.
                        scene_.GachaEffectModel.BackGroundObject = scene_.DefaultBackground;
                        scene_.DefaultBackground.SetActive(true);
                    }
                });
            }

            /// <summary>
            /// Ignored while a model is loading; otherwise it sends the base Back event, which
            /// leads to ExitScene.
            /// </summary>
            private void OnClickBackScene(GameObject item)
            {
                if (!scene_.NowModelLoading)
                {
                    Fsm.SendEvent((int)CpSceneBaseFsm.StateEvent.Back);
                }
            }

            /// <summary>
            /// Equipment pages load their page background first, while ability pages go straight to
            /// Top. TopInited is cleared so that Top rebuilds its UI for the new page.
            /// </summary>
            private void OnSelectPage(CpGachaPageListCell cell)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.GachaPageListUI.Close();

                scene_.SelectPageIndex = cell.PageIndex;
                scene_.TopInited = false;
                if (scene_.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.LOAD_BG_MODEL);
                }
                else if (scene_.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.ABILITY)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
                }
            }

            /// <summary>
            /// Tears down the current mode behind a fade and then runs the other mode's init, which
            /// loads that mode's assets and fetches the master again.
            /// </summary>
            private void OnChangeGachaType()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                scene_.FadeOut(() =>
                {
                    // 背景をDestroyしないと重なってしまう.
                    scene_.DestroyBgModel();
                    scene_.DestroyDefaultBgModel(); // 本当は不要だけど処理共通化のため実行.

                    // The callback calls AbleDestroy once the user's model is restored, the same
                    // step OnDestroy uses after its own undo. When the container is missing, the
                    // callback runs at once.
                    scene_.UndoCharacterEquip(() =>
                    {
                        scene_.AbleDestroy();
                    });
                    // The mannequin is destroyed right after the undo request is made. Equipment
                    // init builds a new one in BackupCharacterEquip.
                    if (scene_.modelbuilder_ != null)
                    {
                        scene_.modelbuilder_.DestroyModel();
                        scene_.modelbuilder_ = null;
                    }

                    // Together these make the next Top entry rebuild its UI with the mode-change
                    // flag.
                    scene_.RefreshGachaUI = true;
                    scene_.IsChangeGachaType = true;
                    scene_.GachaPageListUI.ResetScrollPos();

                    // The init event chosen is always the opposite of the current mode.
                    if(scene_.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT)
                    {
                        Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.INIT_ABILITY_GACHA);
                    }else if(scene_.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.ABILITY)
                    {
                        Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.INIT_EQUIPMENT_GACHA);
                    }
                });
            }

            public override void Exit()
            {
            }
        }

        // 背景モデル読み込み Fsm.
        protected class LoadBgModel : CpStateBase, ICpResourceEventListener
        {
            CpGachaSceneFsm scene_;
            /// <summary>
            /// Destroys any previous page background and loads the selected menu's background.
            /// Every outcome ends in FinishInit, which sends TOP.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                // This also destroys any ability-mode objects, but those are already null in
                // equipment mode, the only mode that reaches this state.
                scene_.DestroyBgModel();

                // バイナリ配信の背景モデルの取得（通常ガチャの場合のみ）.
                int page_index = scene_.SelectPageIndex;
                string back_model_path = string.Empty;
                // SelectPageIndex must be a valid menu index here; it is -1 until a page is
                // chosen, so this state is reached only through OnSelectPage.
                GachaMenuInfo menu = ((IGachaScene)scene_).GachaMaster.gachaOpenList.gachaMenuList[page_index];
                if (menu != null && !string.IsNullOrEmpty(menu.bg_model_path))
                {
                    back_model_path = menu.bg_model_path;
                }

                // An empty path is still passed to the loader; a failed load still reaches
                // FinishInit, so Top opens without a background.
                scene_.GetResourceManager().LoadAsync<UnityEngine.Object>(back_model_path, null, this);
                // Every requested path is recorded so OnDestroy can unload it, including repeats
                // of the same path.
                scene_.SetLoadedModel(back_model_path);
            }

            /// <summary>
            /// The page background is instantiated inactive; Top activates it and hands it to the
            /// staging model.
            /// </summary>
            public void OnResourceLoadSuccess(object resource, object user_data)
            {
                scene_.GachaBackground = GameObject.Instantiate<GameObject>(resource as GameObject);
                if (scene_.GachaBackground != null)
                {
                    // Only the root object's MeshRenderer has its shaders looked up again; child
                    // renderers keep theirs.
                    var mr = scene_.GachaBackground.GetComponent<MeshRenderer>();
                    if(mr != null)
                    {
                        foreach (Material mat in mr.sharedMaterials)
                        {
                            // Shaders are looked up again by name after the bundle load, so the
                            // materials use the shader the runtime has available.
                            mat.shader = Shader.Find(mat.shader.name);
                        }
                    }

                    scene_.GachaBackground.SetActive(false);
                }

                FinishInit();
            }

            public void OnResourceLoadFailed(string uri, object user_data)
            {
                FinishInit();
            }

            /// <summary>
            /// Hides the overlay and shows Top, whether or not a background was loaded.
            /// </summary>
            private void FinishInit()
            {
                scene_.GetCommonLoading().Hide();
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
            }

            public override void Exit()
            {
            }
        }

        /// <summary>
        /// The gacha top page. It also acts as the IGachaExecuter passed to GachaTopUI.SetUp, so
        /// the UI's draw buttons call Exec here, which checks the draw and picks the next state.
        /// </summary>
        protected class Top : CpStateBase, IGachaExecuter
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// A null gacha or a null action is ignored without any message.
            /// </summary>
            void IGachaExecuter.Exec(GachaInfo ginf, GachaActionInfo ainf)
            {
                if (ginf == null || ainf == null)
                {
                    return;
                }

                // A box gacha cannot draw more than remains: with 3 left and lot_times 10 this
                // reports BOX_SHORTAGE, and with 0 left it reports BOX_COUNT_ZERO, before any cost
                // check.
                if (ginf.boxInfo != null && ginf.boxInfo.totalRemainNumber < ainf.lot_times)
                {
                    GACHA_ERROR error = GACHA_ERROR.NON;
                    if(ginf.boxInfo.totalRemainNumber == 0)
                    {
                        error = GACHA_ERROR.BOX_COUNT_ZERO;
                    }else
                    {
                        error = GACHA_ERROR.BOX_SHORTAGE;
                    }
                    // Box errors use the normal execute path, which sends any value other than NON
                    // to the Error state.
                    HandleOnClickExecuteEvent(ginf, ainf, error);
                    return;
                }

                bool isEquipment = scene_.NowGachaType == GACHA_TYPE.EQUIPMENT;
                // The top UI checks whether the action can be paid for in the current mode; Top
                // treats NON as permission to continue.
                GACHA_ERROR gacha_error = scene_.GachaTopUI.CheckProperty(ainf, isEquipment);
                // Ticket actions go to ticket selection, not the cost confirmation, but the
                // CheckProperty result is still applied first.
                if (ainf.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_GACHA_TICKET) // ガチャチケット.
                {
                    HandleOnTicketExecuteEvent(ginf, ainf, gacha_error);
                    return;
                }
                HandleOnClickExecuteEvent(ginf, ainf, gacha_error);
            }

            /// <summary>
            /// Every entry sets the title, the back handlers and the UI hooks again. The heavier UI
            /// rebuild runs only when needed, and the 3D background switch runs a frame later.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.ChangeBGM(CpSoundEnum.kGachaBgmId, 0.0f, 1.0f);

                if (scene_.NowGachaType == GACHA_TYPE.EQUIPMENT)
                {
                    scene_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51005));
                }
                else if (scene_.NowGachaType == GACHA_TYPE.ABILITY)
                {
                    scene_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51006));
                }

                // Added on every entry and removed by ClearEvent, which runs on every way out,
                // including Exit.
                scene_.ButtonEventBinderTitle.onclick_delegater_ += OnClickBackScene;

                // SetupEvent runs now and again once the top UI is open; ClearEvent removes its
                // handlers.
                SetupEvent();

                // The top UI is rebuilt only on the first entry after a page is chosen or when a
                // refresh was requested, so returning from popups keeps its current state.
                if (!scene_.TopInited || scene_.RefreshGachaUI)
                {
                    int page_index = scene_.SelectPageIndex;
                    // The current character's main job id is passed to the top UI for its page
                    // setup.
                    int main_job = scene_.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value;
                    scene_.GachaTopUI.SetUp(scene_, this, Fsm, main_job, page_index, scene_.RefreshGachaUI, scene_.IsChangeGachaType);

                    // This is added on every rebuild and never removed.
                    scene_.GachaTopUI.OnClickGachaLineUpEvenet += OnGachaLineUp;


                    scene_.RefreshGachaUI = false;
                    scene_.TopInited = true;
                    scene_.IsChangeGachaType = false;
                }

                if (!scene_.SceneTitleBinderScript.IsOpened)
                {
                    scene_.SceneTitleBinderScript.Open();
                }
                scene_.FadeIn();

                // A zero-second wait defers the work to a later frame, after the fade and title
                // panel have started.
                scene_.Wait(0.0f, () =>
                {
                    if (scene_.GachaTopUI.IsOpened)
                    {
                        SetupEvent();
                    }
                    else
                    {
                        scene_.GachaTopUI.Open(() =>
                        {
                            SetupEvent();
                        });
                    }

                    // Equipment mode puts the page background on the staging model, hides the
                    // default room and styles the room from the current gacha. Ability mode only
                    // returns its background animator to idle.
                    if (scene_.NowGachaType == GACHA_TYPE.EQUIPMENT)
                    {
                        Camera.main.clearFlags = CameraClearFlags.Depth;
                        if (scene_.GachaBackground != null)
                        {
                            scene_.GachaEffectModel.BackGroundObject = scene_.GachaBackground;
                            scene_.GachaBackground.SetActive(true);
                        }
                        if (scene_.DefaultBackground != null)
                        {
                            scene_.DefaultBackground.SetActive(false);
                        }

                        // Applies the gacha glow settings and shows the player glow model.
                        scene_.SetupGlowScene();

                        SetRoomType(scene_.GachaTopUI.GachaDetails.GetCurrentGachaInfo());
                    }
                    else
                    {
                        scene_.bg_manipulator_.AnimatorIdling();
                    }
                });
            }

            /// <summary>
            /// Called when the top UI switches the gacha on display; only equipment mode restyles
            /// the room.
            /// </summary>
            void HandleOnChangePanel(GachaInfo gacha)
            {
                if (scene_.NowGachaType == GACHA_TYPE.EQUIPMENT)
                {
                    SetRoomType(gacha);
                }
            }

            /// <summary>
            /// The staging model is restarted on every call, even when the gacha has no actions and
            /// the room rarity is therefore left unchanged.
            /// </summary>
            void SetRoomType(GachaInfo gacha)
            {
                List<GachaActionInfo> actions = gacha.gachaActionList;

                scene_.GachaEffectModel.Restart();
                if (actions.Count > 0)
                {
                    // An acid of 2 or a ticket action selects room rarity 1; any other first
                    // action selects 0. With no actions the room rarity is left as it was.
                    if (actions[0].acid == (int)EnumDefine.ASSET_CATEGORY.GEM || actions[0].acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_GACHA_TICKET)
                    {
                        scene_.GachaEffectModel.SetRoomRarity(1);
                    }
                    else
                    {
                        scene_.GachaEffectModel.SetRoomRarity(0);
                    }
                }
            }

            /// <summary>
            /// An error goes to the Error state. Otherwise the gacha and action are stored and
            /// ticket selection opens; the UI hooks are then removed by Exit rather than here.
            /// </summary>
            private void HandleOnTicketExecuteEvent(GachaInfo ginf, GachaActionInfo ainf, GACHA_ERROR error)
            {
                scene_.GachaError = error;
                if (scene_.GachaError != GACHA_ERROR.NON)
                {
                    ClearEvent();
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.ERROR);
                    return;
                }


                scene_.ExecuteGachaInfo = ginf;
                scene_.ExecuteGachaAction = ainf;
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.SELECT_TICKET);
            }

            /// <summary>
            /// On success, the chosen gacha and action are stored on the scene for Confirm and
            /// Execute, and Confirm is opened.
            /// </summary>
            private void HandleOnClickExecuteEvent(GachaInfo ginf, GachaActionInfo ainf, GACHA_ERROR error)
            {
                scene_.GachaError = error;
                if (scene_.GachaError != GACHA_ERROR.NON)
                {
                    ClearEvent();
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.ERROR);
                    return;
                }


                scene_.ExecuteGachaInfo = ginf;
                scene_.ExecuteGachaAction = ainf;
                ClearEvent();
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.CONFIRM);
            }

            private void OnGachaHistory()
            {
                ClearEvent();
                Fsm.SendEvent((int)StateEvent.HISTORY);
            }

            /// <summary>
            /// Requests the lineup of this gacha with type, rarity and extra flag all set to 0, and
            /// passes the parameters along with the event for Lineup to read.
            /// </summary>
            private void OnGachaLineUp(GachaInfo g)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                LineupParam param = new LineupParam();
                param.LineupGachaId = g.gacha_id;
                param.LineupType = 0;
                param.RarityID = 0;
                param.ExtraFlag = 0;

                ClearEvent();
                Fsm.SendEvent((int)StateEvent.LINEUP, param);
            }

            /// <summary>
            /// Back-key handler; it follows the same path as the title back button.
            /// </summary>
            private void OnTapBack()
            {
                OnClickBackScene(null);
            }

            /// <summary>
            /// Ignored while a model is loading. Otherwise it closes the top UI and returns to the
            /// page list, which destroys the page background.
            /// </summary>
            private void OnClickBackScene(GameObject item)
            {
                if (!scene_.NowModelLoading)
                {
                    scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                    ClearEvent();
                    scene_.GachaTopUI.Close();
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.PAGELIST);
                }
            }

            public override void Exit()
            {
                ClearEvent();
            }

            /// <summary>
            /// Back key and the top UI's panel-change and history hooks.
            /// </summary>
            void SetupEvent()
            {
                scene_.SetOnPressBackKeyCallback(OnTapBack, false);
                scene_.GachaTopUI.OnChangePanel += HandleOnChangePanel;
                scene_.GachaTopUI.OnClickGachaHistoryEvent += OnGachaHistory;
            }

            /// <summary>
            /// Removes the back key, the title button hook and the hooks added by SetupEvent. The
            /// lineup hook added during a rebuild is not removed here.
            /// </summary>
            void ClearEvent()
            {
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBackScene;
                scene_.GachaTopUI.OnChangePanel -= HandleOnChangePanel;
                scene_.GachaTopUI.OnClickGachaHistoryEvent -= OnGachaHistory;
            }
        }

        protected class SelectTicket : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Offers the gacha's ticket actions with the player's item counts. The top UI is
            /// closed behind the popup, and handlers are cleared before being added, so a return
            /// from ConfirmTicket keeps one subscription each.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                if (scene_.SelectTicketUI == null)
                {
                    scene_.SelectTicketUI = GameObject.Instantiate<CpGachaTicketSelectPopup>(scene_.SelectTicketUIBase);
                    scene_.AddForeGroundCanvas(scene_.SelectTicketUI);
                    scene_.SelectTicketUI.Closed();
                }

                GachaInfo info = this.scene_.ExecuteGachaInfo;
                // Only ticket actions of the gacha are offered for selection; the chosen one
                // replaces ExecuteGachaAction.
                var cells = info.gachaActionList.FindAll(e => e.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_GACHA_TICKET).ToArray();
                scene_.SelectTicketUI.SetUp(cells, scene_.GetGameMain().UserInfo.ItemContainer);
                scene_.SelectTicketUI.SetNoticeLabel(info.notes);
                // On a return from ConfirmTicket's cancel, the popup is still open, because only
                // its OK path closes it.
                if (!scene_.SelectTicketUI.IsOpened)
                {
                    scene_.SelectTicketUI.Open();
                }
                scene_.GachaTopUI.Close();
                ClearEvents();
                scene_.SelectTicketUI.OnTapCancelEvent += HandleOnTapCancelEvent;
                scene_.SelectTicketUI.OnTapCellEvent += HandleOnTapCellEvent;
                // The back key behaves like the popup's cancel.
                scene_.SetOnPressBackKeyCallback(OnBack);
            }

            void ClearEvents()
            {
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.SelectTicketUI.OnTapCancelEvent -= HandleOnTapCancelEvent;
                scene_.SelectTicketUI.OnTapCellEvent -= HandleOnTapCellEvent;
            }

            /// <summary>
            /// The tapped ticket action replaces the action Top stored. The popup stays open under
            /// the confirmation dialog.
            /// </summary>
            void HandleOnTapCellEvent(GachaActionInfo gacha_action)
            {
                ClearEvents();
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.ExecuteGachaAction = gacha_action;
                Fsm.SendEvent((int)StateEvent.CONFIRM_TICKET);
            }

            void OnBack()
            {
                HandleOnTapCancelEvent();
            }

            /// <summary>
            /// Closes the ticket list and returns to Top, which reopens its UI in its deferred
            /// step.
            /// </summary>
            void HandleOnTapCancelEvent()
            {
                this.scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                ClearEvents();
                scene_.SelectTicketUI.Close();
                Fsm.SendEvent((int)StateEvent.TOP);
            }

            public override void Exit()
            {
                ClearEvents();
            }
        }

        protected class ConfirmTicket : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Picks between two dialogs. If the gacha's job is usable, a confirmation naming the
            /// ticket is shown; otherwise the job warning appears. Both OK buttons start the draw
            /// and both cancels return to ticket selection.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;

                GachaInfo info = this.scene_.ExecuteGachaInfo;
                // A job_id of 0 or less means the gacha has no job restriction.
                bool is_open_job = info.job_id <= 0 || scene_.GetGameMain().UserInfo.UnlockJobSelect(info.job_id);
                if (is_open_job)
                {
                    this.ShowAlert();
                }
                else
                {
                    this.ShowAttension();
                }
            }

            /// <summary>
            /// This dialog sets no back-key handler; SelectTicket cleared its handler when the
            /// ticket was tapped.
            /// </summary>
            void ShowAttension()
            {
                scene_.ShowCommonPopS2Btn(
                    TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
                    TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51011),
                    this.OnClickOk, this.OnClickClose,
                    TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51000), "キャンセル", false, false);
            }

            /// <summary>
            /// Looks up the ticket by the chosen action's aid to show its name. The returned popup
            /// is kept so that its buttons can also unhook and clear the back key.
            /// </summary>
            void ShowAlert()
            {
                var data = GachaTicketTablePeer.GetByPk(scene_.ExecuteGachaAction.aid);

                this.alert_ = scene_.ShowCommonPopS2Btn(
                    TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
                    string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51010), data.Name),
                    this.OnClickOk, this.OnClickClose,
                    "ＯＫ", "キャンセル", false, false);
                // These run alongside the OnClickOk and OnClickClose handlers given to
                // ShowCommonPopS2Btn, and they remove themselves.
                alert_.OnClickCancelEvent += BeginCloseAlert;
                alert_.OnClickOkEvent += BeginCloseAlert;
                scene_.SetOnPressBackKeyCallback(this.OnClickCloseBack);
            }

            CpCommonPopS2Btn alert_;

            void BeginCloseAlert()
            {
                alert_.OnClickCancelEvent -= BeginCloseAlert;
                alert_.OnClickOkEvent -= BeginCloseAlert;
                scene_.SetOnPressBackKeyCallback(null, false);
            }

            /// <summary>
            /// Back key while the ticket confirmation is shown. It is ignored once the popup is
            /// closing; otherwise it unhooks the handlers and closes the popup through the scene.
            /// </summary>
            void OnClickCloseBack()
            {
                if (!alert_.IsOpened)
                {
                    return;
                }
                alert_.OnClickCancelEvent -= BeginCloseAlert;
                alert_.OnClickOkEvent -= BeginCloseAlert;
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.ShowedCommonPopS2BtnClose();
            }

            /// <summary>
            /// Closes the ticket list if it is still open, then starts the draw.
            /// </summary>
            void OnClickOk()
            {
                if (this.scene_.SelectTicketUI != null && this.scene_.SelectTicketUI.IsOpened)
                {
                    this.scene_.SelectTicketUI.Close();
                }
                Fsm.SendEvent((int)StateEvent.EXECUTE);
            }

            /// <summary>
            /// Returns to ticket selection, which fills the list again.
            /// </summary>
            void OnClickClose()
            {
                Fsm.SendEvent((int)StateEvent.SELECT_TICKET);
            }

            public override void Exit()
            {
            }
        }

        // 約款 Fsm.
        protected class Agreement : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Shows the commerce text selected for the current device. Enter adds the close
            /// handler and Exit removes it, so each entry keeps one handler.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                if (scene_.AgreementPopup == null)
                {
                    scene_.AgreementPopup = GameObject.Instantiate<GameObject>(scene_.AgreementPopupBase.gameObject).GetComponent<CpCommonAgreementPopup>();
                    scene_.AgreementPopup.gameObject.SetActive(false);
                    scene_.AddForeGroundCanvas(scene_.AgreementPopup);
                }

                SpecifiedCommercialTable.SpecifiedCommercialData data = SpecifiedCommercialTablePeer.GetByDevice();
                scene_.AgreementPopup.OnClickCloseEvent += OnClickClose;
                scene_.AgreementPopup.SetUp(data.SpecifiedCommercialTitle, data.SpecifiedCommercialDetail);
                scene_.AgreementPopup.Open();
            }

            /// <summary>
            /// Closes the popup and returns to Top.
            /// </summary>
            private void OnClickClose()
            {
                scene_.AgreementPopup.Close();
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
            }

            public override void Exit()
            {
                scene_.AgreementPopup.OnClickCloseEvent -= OnClickClose;
            }
        }

        protected class Confirm : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Shows the action's cost next to the matching balance; the top UI is closed behind
            /// the popup.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;

                if (scene_.GachaConfirmPopup == null)
                {
                    scene_.GachaConfirmPopup = GameObject.Instantiate<CpGachaConfirmPopup>(scene_.GachaConfirmPopupBase);
                    scene_.AddForeGroundCanvas(scene_.GachaConfirmPopup);
                }

                long hold_money = 0;
                // Currency code 1 is compared with gil; any other code shows the gem balance.
                if (scene_.ExecuteGachaAction.acid == (int)EnumDefine.ASSET_CATEGORY.GIL)
                {
                    hold_money = scene_.GetGameMain().UserInfo.UserGil.Value;
                }
                else
                {
                    hold_money = scene_.GetGameMain().UserInfo.UserGem.Value;
                }

                scene_.GachaTopUI.Close();
                // Handlers are removed before being added so repeated entries do not register them
                // twice.
                scene_.GachaConfirmPopup.OnClickOkEvent -= OnClickOk;
                scene_.GachaConfirmPopup.OnClickCloseEvent -= OnClickClose;
                scene_.GachaConfirmPopup.OnClickOkEvent += OnClickOk;
                scene_.GachaConfirmPopup.OnClickCloseEvent += OnClickClose;

                scene_.GachaConfirmPopup.SetUp(scene_.ExecuteGachaAction, hold_money, scene_.ExecuteGachaAction.name);
                scene_.GachaConfirmPopup.Open();
                scene_.SetOnPressBackKeyCallback(OnClickClose, false);
            }

            /// <summary>
            /// The back key is cleared first, and CONFIRM_NOJOB is sent only after the close
            /// animation finishes.
            /// </summary>
            private void OnClickOk()
            {
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.GachaConfirmPopup.Close(() =>
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.CONFIRM_NOJOB);
                });
            }

            private void OnClickClose()
            {
                // Ignores the back key while the popup is closing, so the TOP event is not sent
                // twice.
                if (!scene_.GachaConfirmPopup.IsOpened)
                {
                    return;
                }
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.GachaConfirmPopup.Close(() =>
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
                });
            }

            /// <summary>
            /// Clears the back key and unhooks both buttons whichever way the state is left.
            /// </summary>
            public override void Exit()
            {
                scene_.SetOnPressBackKeyCallback(null, false);
                scene_.GachaConfirmPopup.OnClickOkEvent -= OnClickOk;
                scene_.GachaConfirmPopup.OnClickCloseEvent -= OnClickClose;
            }
        }

        protected class ConfirmNoJob : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Acts as a pass-through when the job check passes, sending EXECUTE during its own
            /// Enter; otherwise it asks the player to confirm.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;

                GachaInfo info = scene_.ExecuteGachaInfo;
                bool is_open_job = info.job_id <= 0 || scene_.GetGameMain().UserInfo.UnlockJobSelect(info.job_id);
                if (is_open_job)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EXECUTE);
                }
                else
                {
                    ShowAlert();
                }
            }

            /// <summary>
            /// The job-warning dialog. No back-key handler is set here, since Confirm cleared it
            /// when OK was pressed.
            /// </summary>
            void ShowAlert()
            {
				scene_.ShowCommonPopS2Btn(
					TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
					TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51011),
					this.OnClickOk, this.OnClickClose,
					TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51000), "キャンセル", false, false);
			}

            private void OnClickOk()
            {
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EXECUTE);
            }

            private void OnClickClose()
            {
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
            }

            public override void Exit()
            {
            }
        }

        protected class Error : CpStateBase
        {
            CpGachaSceneFsm scene;

            CpGachaSceneFsm.ErrorDialog dialog_;

            /// <summary>
            /// A new dialog object is made on every entry, and its close callback returns to Top.
            /// </summary>
            public override void Enter()
            {
                scene = Owner as CpGachaSceneFsm;
                dialog_ = new CpGachaSceneFsm.ErrorDialog();
                dialog_.Open(scene, scene.GachaError, () =>
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
                });
            }

            /// <summary>
            /// Releases the dialog's references; the dialog object is discarded.
            /// </summary>
            public override void Exit()
            {
                dialog_.Close();
                dialog_ = null;
            }
        }

        protected class Execute : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Loads the draw BGM and starts it, then sends the draw request; everything after that
            /// happens in OnResnponceApi.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                var au = new Queue<string>();
                au.Enqueue(scene_.GetGameMain().MasterData.GetBgmUriPath(CpSoundEnum.kGachaExecBgmId));

                scene_.LoadAudio(au, CompleteBgmLoad);
            }

            private void CompleteBgmLoad()
            {
                scene_.ChangeBGM(CpSoundEnum.kGachaExecBgmId, 0f, 0f);
                this.Setup();
            }

            /// <summary>
            /// The request carries the gacha id, the action id and, when the gacha's menu is in the
            /// current master, that menu's event menu id.
            /// </summary>
            private void Setup()
            {
                // 010 ガチャを引く.
                GenericClient<GachaRequest, GachaResponse>.DoRequest(
                    (request) =>
                    {
						// parameterごとに格納
						// ページ id
						request.gacha_id = scene_.ExecuteGachaInfo.gacha_id;

						// アクション id
						request.gacha_action_id = this.scene_.ExecuteGachaAction.gacha_action_id;

						// イベントメニュー id
						GachaMenuInfo menu = ((IGachaScene)scene_).GachaMaster.gachaOpenList.gachaMenuList.Find(inf => inf.gacha_menu_id == scene_.ExecuteGachaInfo.gacha_menu_id);
						// Without a matching menu, gacha_event_menu_id keeps its default value.
						if (menu != null) {
							request.gacha_event_menu_id = menu.gacha_event_menu_id;
						}
                    },
                    (response) =>
                    {
                        OnResnponceApi(response);
                    },
                    true
                );
            }
            
            // api応答.
            private void OnResnponceApi(GachaResponse result)
            {
                // Handles the draw response. It updates the local state and then starts the mode's
                // animation.
                this.scene_.GetCommonLoading().Hide();

                // A server error shows its detail text. OK then restarts the whole gacha scene in
                // the current mode, so no result state is entered and the state machine does not
                // return to Top.
                if (result.result != 0)
                {
                    var compop = this.scene_.GetCommonPopS1Btn();
                    compop.SetUp(result.detail, "ＯＫ");
                    compop.OnClickOkEvent += () =>
                    {
                        compop.Close();
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);
                        CpGachaSceneFsm.SceneStartParameter param = new CpGachaSceneFsm.SceneStartParameter();
                        param.init_gacha_type = scene_.NowGachaType;
                        scene_.FadeOut(() =>
                        {
                            scene_.StartScene("Gacha", param);
                        });
                    };
                    compop.Open();
                    return;
                }

                // フリーガチャフラグを更新.
                scene_.GetFooter().EnableGachaFreeLabel(result.canFreeGachaFlg == 1);

                // 新ガチャの追加フラグを更新.
                if (result.newGachaFlg == 1)
                {
                    ((IGachaScene)scene_).ForceMovePageList = true;
                }

                // 獲得情報の作成.
                List<CpGachaResultInfo> cresults = new List<CpGachaResultInfo>();
                // Each hit becomes one result entry; hits of other categories are dropped, so the
                // result count can be smaller than the number of hits.
                for (int i = 0, end_i = result.gachaHitList.Count; i < end_i; i++)
                {
                    // The category checks below are separate if statements. Because a hit has one
                    // acid, at most one of them sets ret.
                    GachaHitInfo hit = result.gachaHitList[i];
                    CpGachaResultInfo ret = null;
                    if (hit.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_EQUIPMENT)
                    {
                        CpEquipmentStatusInfo instance = new CpEquipmentStatusInfo().ImportReflection(hit.equipment);
                        ret = new CpGachaResultInfo(instance, hit.equipment.is_new);
                    }
                    // Faith results are created with the new flag set to false.
                    if (hit.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_FAITH)
                    {
                        FaithInfo faith = new FaithInfo(hit.faith.ufid, hit.faith.fid, hit.faith.lb, hit.faith.exp);
                        ret = new CpGachaResultInfo(faith, false);
                    }
                    // ガチャマスター「gachaHitList」では「FAITH_LIMITBREAK」が取得できないため暫定処理.
                    if (hit.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_FAITH_LIMITBREAK)
                    {
                        ItemStatusInfo item = new ItemStatusInfo(hit.aid, hit.num, EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK);
                        ret = new CpGachaResultInfo(item, false);
                    }
                    if (hit.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_COMMAND_ABILITY ||
                        hit.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_PASSIVE_ABILITY)
                    {
                        AbilityInfo ability = new AbilityInfo(hit.aid, (EnumDefine.ASSET_CATEGORY)hit.acid, hit.num);
                        // Ability hits take is_new from hit.ability, so the response must include
                        // ability data for these categories.
                        ret = new CpGachaResultInfo(ability, hit.ability.is_new);
                    }
                    if (ret != null)
                    {
                        cresults.Add(ret);
                    }
                }

                // ボーナス対象の追加アイテムの獲得情報.
                if (result.gachaBonusList != null)
                {
                    // Bonus items are appended after the regular hits, and only equipment and
                    // ability bonuses are kept; result order therefore puts regular hits first.
                    for (int i = 0; i < result.gachaBonusList.Count; i++)
                    {
                        GachaBonusInfo bonus = result.gachaBonusList[i];
                        CpGachaResultInfo ret = null;

                        if (bonus.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_EQUIPMENT)
                        {
                            CpEquipmentStatusInfo instance = new CpEquipmentStatusInfo().ImportReflection(bonus.equipment);
                            ret = new CpGachaResultInfo(instance, bonus.equipment.is_new);
                        }

                        if (bonus.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_COMMAND_ABILITY ||
                            bonus.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_PASSIVE_ABILITY)
                        {
                            AbilityInfo ability = new AbilityInfo(bonus.aid, (EnumDefine.ASSET_CATEGORY)bonus.acid, bonus.num);
                            ret = new CpGachaResultInfo(ability, bonus.ability.is_new);
                        }

                        if (ret != null)
                        {
                            cresults.Add(ret);
                        }
                    }
                }

                // ガチャ対象BOX情報更新.
                this.scene_.GachaTopUI.GachaDetails.UpdateBoxArea(result, scene_.ExecuteGachaInfo);

                // アイテム情報の更新
                AddItem(cresults);

                // ギル/ジェム情報の更新.
                scene_.GetGameMain().UserInfo.UserGil.Value = result.gil;
                // Gil and gem balances are overwritten with the totals the server reports, not
                // adjusted locally.
                scene_.GetGameMain().UserInfo.UserGem.Value = result.gem;

                // ガチャチケット情報の更新.
                if (result.gachaTicket != null && result.gachaTicket.aid > 0)
                {
                    // Only the ticket stack reported by the response is set, to the count the
                    // server gives; an aid of 0 or less is skipped.
                    scene_.GetGameMain().UserInfo.ItemContainer.SetItem(result.gachaTicket.aid, (EnumDefine.ASSET_CATEGORY)result.gachaTicket.acid, result.gachaTicket.num);
                }
                // ページのチケット情報の更新.
                scene_.GachaTopUI.GachaDetails.UpdateTicketButton();
                // The results list is shared with later states; the ability result loop removes
                // entries from it as it shows them.
                this.scene_.GachaResults = cresults;

                scene_.GetCommonLoading().Hide();

                // Cleared on every draw; it is set again only when a new item of rarity S or
                // higher is shown close up.
                scene_.ReviewFlg = false;
                // The mode decides which animation state runs. With NONE, no event is sent and the
                // state stays in Execute.
                if (scene_.NowGachaType == GACHA_TYPE.EQUIPMENT)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_ANIMATION);
                }
                else if (scene_.NowGachaType == GACHA_TYPE.ABILITY)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.ABILITY_ANIMATION);
                }

            }

            // アイテム情報の更新
            private void AddItem(List<CpGachaResultInfo> gacha_infos)
            {
                // Adds equipment, faith and limit-break results to the local containers. Ability
                // results are not added by this method.
                foreach (CpGachaResultInfo item in gacha_infos)
                {
                    if (item.ItemType == EnumDefine.ASSET_CATEGORY.EQUIP)
                    {
                        scene_.GetGameMain().UserInfo.EquipmentContainer.AddEquipment(item.EquipmentStatusInfo);
                    }
                    else if (item.ItemType == EnumDefine.ASSET_CATEGORY.FAITH)
                    {
                        scene_.GetGameMain().UserInfo.FaithContainer.AddFaith(item.FaithInfo);
                    }
                    else if (item.ItemType == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
                    {
                        scene_.GetGameMain().UserInfo.ItemContainer.AddItemCount(item.ItemInfo.ItemId, EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK, item.ItemInfo.Count);
                    }
                }
            }

            public override void Exit()
            {
            }
        }

        // 装備ガチャ演出 Fsm.
        protected class EquipmentAnimation : CpStateBase
        {
            /// <summary>
            /// Cast to int and passed to the staging model as the room rarity, so each member's
            /// number is the value the model receives.
            /// </summary>
            enum RoomParam
            {
                None	= 0,
                White	= 1,
                Blue	= 2,
                Green	= 3,
                Faith	= 7,

            }
            /// <summary>
            /// Cast to int and passed to the staging model as the Mog rarity; only Mog1 and Mog3
            /// are chosen for draws with a rarity room.
            /// </summary>
            enum MogParam
            {
                None	= 0,
                Mog1	= 1,
                Mog3	= 3,

            }
            /// <summary>
            /// Cast to int and passed to the staging model as the special effect switch; only faith
            /// results turn on Moogle.
            /// </summary>
            enum SpecialParam
            {
                None	= 0,
                Moogle	= 1,

            }

            CpGachaSceneFsm	scene_;
            /// <summary>
            /// True from Enter until the end animation first completes; it keeps Update from
            /// showing results twice.
            /// </summary>
            bool			is_effect_anim_;

            protected static readonly int kMog3RandomRange = 100;	// Mogレアリティ算出用の乱数.
            protected static readonly int kMog3Rate        = 50;	// Mogレアリティ算出用のハードコード比較.

            /// <summary>
            /// Prepares the skip button and the staging model, hides the header, footer and title,
            /// and then fades in. The state moves on from Update once the staging animator
            /// finishes.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
				if (scene_.EffectSkipUI == null)
				{
                    scene_.EffectSkipUI = GameObject.Instantiate<GameObject>(scene_.EffectSkipUIBase.gameObject).GetComponent<CpGachaEffectSkip>();
                    scene_.AddForeGroundCanvas(scene_.EffectSkipUI);
				}

                // The skip UI is reused across draws, so the handler is removed before it is
                // added, leaving one subscription.
                scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                scene_.EffectSkipUI.OnClickEvent += OnClickSkip;

                scene_.EffectSkipUI.SetUp();
                // The staging model is given the result list before the animation starts.
                scene_.GachaEffectModel.SetGachaItemNum(scene_.GachaResults);


                // Gem and ticket draws get a room chosen by rarity. Every other currency gets the
                // plain room, with all three parameters set to 0.
                if (scene_.ExecuteGachaAction.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_GEM ||
                    scene_.ExecuteGachaAction.acid == (int)AssetCategoryTable.AssetCategoryTableBorders.ASSET_CATEGORY_GACHA_TICKET)
                {
                    // 通常ガチャはジェム演出 = レアリティ演出.
                    RoomParam	room_param		= RoomParam.None;
                    MogParam	mog_param		= MogParam.None;
                    SpecialParam special_param	= SpecialParam.None;

                    GetRoomParam(ref room_param, ref mog_param, ref special_param);

                    scene_.GachaEffectModel.SetRoomRarity(  (int)room_param    );
                    scene_.GachaEffectModel.SetMogRarity(   (int)mog_param     );
                    scene_.GachaEffectModel.SetSpecialEffectSwitch( (int)special_param);
                }
				else
				{
                    scene_.GachaEffectModel.SetRoomRarity(0);
                    scene_.GachaEffectModel.SetMogRarity(0);
                    scene_.GachaEffectModel.SetSpecialEffectSwitch(0);
                }


                scene_.GachaEffectModel.SetPlayStateAll("Start");

                // Header, footer and title are hidden during the animation;
                // EquipmentResult.OnClickOk brings them back.
                scene_.GetFooter().Close();
                scene_.GetHeader().Close();
                scene_.SceneTitleBinderScript.Close();

                scene_.FadeIn(() =>
                {
                    scene_.EffectSkipUI.Open();
                });

                is_effect_anim_ = true;

            }

            private void GetRoomParam(ref RoomParam room_param, ref MogParam mog_param, ref SpecialParam special_param)
            {
                // The room is chosen from the strongest result: any faith item wins at once,
                // otherwise the highest rarity wins, and on a tie an equipment type of 2 wins.
                // This needs at least one result and EquipmentStatusInfo on every compared
                // non-faith entry.
                CpGachaResultInfo max_rarity = scene_.GachaResults[0];
                foreach (CpGachaResultInfo gacha in scene_.GachaResults)
                {
                    if (gacha.ItemType == EnumDefine.ASSET_CATEGORY.FAITH ||
                        gacha.ItemType == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
                    {
                        max_rarity = gacha;
                        break;
                    }
                    else if (gacha.Rarity > max_rarity.Rarity)
                    {
                        max_rarity = gacha;
                    }
                    else if (gacha.Rarity == max_rarity.Rarity && gacha.EquipmentStatusInfo.EquipmentData.EquipmentType == (int)EnumDefine.EQUIPMENT_TYPE.JOB_EXCLUSIVE)
                    {
                        max_rarity = gacha;
                    }
                }

                // Example: results B, S and a job-exclusive S give a job-exclusive S as the
                // strongest, so the room is Green with a random Mog. Any faith or limit-break
                // result gives the Faith room with the Moogle special.
                if (max_rarity.ItemType == EnumDefine.ASSET_CATEGORY.FAITH ||
                    max_rarity.ItemType == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
                {
                    room_param = RoomParam.Faith;
                    mog_param = RandMogParam();
                    special_param = SpecialParam.Moogle;
                }else if (max_rarity.Rarity >= EnumDefine.RARITY.S && max_rarity.EquipmentStatusInfo.EquipmentData.EquipmentType == (int)EnumDefine.EQUIPMENT_TYPE.JOB_EXCLUSIVE)
                {
                    room_param = RoomParam.Green;
                    mog_param = RandMogParam();
                    special_param = SpecialParam.None;
                }
                else if (max_rarity.Rarity >= EnumDefine.RARITY.S)
                {
                    room_param = RoomParam.White;
                    mog_param = MogParam.Mog1;
                    special_param = SpecialParam.None;
                }
                else
                {
                    room_param = RoomParam.Blue;
                    mog_param = MogParam.Mog1;
                    special_param = SpecialParam.None;
                }
            }

            private MogParam RandMogParam()
            {
                MogParam mog_param = MogParam.Mog1;

                // Random.Range with ints excludes the upper bound, so the value is 0 to 99 and
                // values below 50 give Mog3, a 50 in 100 chance.
                int mog_r = UnityEngine.Random.Range(0, kMog3RandomRange);
                if (mog_r < kMog3Rate)
                {
                    mog_param = MogParam.Mog3;
                }

                return mog_param;
            }

            /// <summary>
            /// Setting CurrentOpenedIndex to -1 tells EquipmentResult that this is its first entry
            /// for this draw.
            /// </summary>
            private void ViewResult()
            {
                scene_.CurrentOpenedIndex = -1;
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT);
            }

            public override void Update()
            {
                // Results are shown only after the animator at index 2 has finished its End state
                // once; the flag stops a second ViewResult in later frames.
                if (scene_.GachaEffectModel.AnimatorList[2].GetCurrentAnimatorStateInfo(0).IsName("End"))
                {
                    if (scene_.GachaEffectModel.AnimatorList[2].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && is_effect_anim_)
                    {
                        is_effect_anim_ = false;
                        scene_.EffectSkipUI.Close();
                        ViewResult();
                    }
                }
            }

            /// <summary>
            /// Skipping only fast-forwards the staging model; Update still waits for the End state
            /// to finish before the results are shown.
            /// </summary>
            private void OnClickSkip()
            {
                if (scene_.GachaEffectModel != null)
                {
                    scene_.GachaEffectModel.SetPlayStateAll("Skip");
                }
                scene_.EffectSkipUI.Close();
            }
        }

        // 結果確認 Fsm.
        protected class EquipmentResult : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Restriction key that decides whether the OS review prompt is tried first.
            /// </summary>
            private readonly string kUseReviewNewAPI = "NEW_REVIEW_API";

            /// <summary>
            /// Builds the result list on the first entry of a draw. On later entries, it moves to
            /// the next result once the fade over the list has closed.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;

                if (scene_.GachaResultUI == null)
                {
                    scene_.GachaResultUI = GameObject.Instantiate<GameObject>(scene_.GachaResultUIBase.gameObject).GetComponent<CpGachaResult>();
                    scene_.AddForeGroundCanvas(scene_.GachaResultUI);
                }
                if (scene_.NewGetFade == null)
                {
                    scene_.NewGetFade = GameObject.Instantiate<GameObject>(scene_.NewGetFadeBase.gameObject).GetComponent<CpGachaNewGetFade>();
                    scene_.AddForeGroundCanvas(scene_.NewGetFade);
                    scene_.NewGetFade.Closed();

                    // Keeps the skip button above the new-item fade layer.
                    scene_.EffectSkipUI.GetComponent<RectTransform>().SetSiblingIndex(scene_.NewGetFade.GetComponent<RectTransform>().GetSiblingIndex() + 1);
                }

                // CurrentOpenedIndex is -1 only on the first entry after the animation; later
                // entries come back from the item screens and move to the next index after the
                // fade closes.
                if (scene_.CurrentOpenedIndex < 0)
                {
                    IGachaScene gachaScene = scene_;
                    // The index goes from -1 to 0 before the first NextOpen, so result 0 is the
                    // first one revealed.
                    ++scene_.CurrentOpenedIndex;
                    // The third argument is null here, while the ability flow passes the executed
                    // gacha.
                    scene_.GachaResultUI.SetUp(gachaScene, scene_.GachaResults.ToArray(), null);
                    if (scene_.GachaResultUI.activeSelf)
                    {
                        scene_.GachaResultUI.Closed();
                    }

                    // The drawn gacha and action are recorded for the reload that follows and for
                    // the lot_times check below.
                    gachaScene.LastGacha = scene_.ExecuteGachaInfo;
                    gachaScene.LastGachaAction = scene_.ExecuteGachaAction;
                    // ExecuteGachaAction is cleared here, so later equipment states must use
                    // LastGachaAction.
                    scene_.ExecuteGachaAction = null;
                    // For a single draw the OK button stays hidden until every result is open; for
                    // several draws it first acts as a skip.
                    if (gachaScene.LastGachaAction.lot_times <= 1)
                    {
                        scene_.GachaResultUI.OkBtnEnable = false;
                    }
                    else
                    {
                        scene_.GachaResultUI.OkBtnText = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10009);
                    }
                    // NextOpen runs once the result UI is open, and it reveals the first result.
                    scene_.GachaResultUI.Open(NextOpen);
                }
                else
                {
                    scene_.NewGetFade.Close(() =>
                    {
                        // Example with 3 results: returns raise the index to 1, then 2, then 3. At
                        // 3, NextOpen takes the finished branch. After all-open, the index is the
                        // count, and this raises it to count + 1, which is also finished.
                        ++scene_.CurrentOpenedIndex;
                        NextOpen();
                    });
                }
            }

            private void NextOpen()
            {
                // While unopened results remain, the next one is revealed; after the last one the
                // review request may be shown and OK leaves the results.
                if (scene_.GachaResults.Count > scene_.CurrentOpenedIndex)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT_NEXT_OPEN);
                }
                else
                {
                    // ReviewFlg is true only when an S or better close-up happened in this draw
                    // and no review has been recorded.
                    if (scene_.ReviewFlg)
                    {
                        // The OS review prompt is used only when this restriction is active and
                        // the prompt reports success; otherwise the game's own review scene is
                        // opened.
                        bool useNew = RestrictionTablePeer.IsActive(kUseReviewNewAPI);
                        if (useNew)
                        {
                            useNew = CpIOSUtility.ShowRequestReview();
                            if (useNew)
                            {
                                scene_.Reviewed();
                            }
                        }
                        if (!useNew)
                        {
                            CpReviewSceneFsm.CpReviewSceneParam param = new CpReviewSceneFsm.CpReviewSceneParam();
                            {
                                param.closed_callback = this.OnCompleteReviewPopup;
                            }
                            scene_.PushScene("Review", param);
                        }
                    }
                    // The OK button now reads as plain OK and leaves the results.
                    scene_.GachaResultUI.OkBtnText = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10000);
                    // OnClickOk and Exit both remove this handler.
                    scene_.GachaResultUI.OnClickOkEvent += OnClickOk;
                    scene_.GachaResultUI.OkBtnEnable = true;
                }
            }

            /// <summary>
            /// The answer is ignored; having shown the review scene counts as reviewed.
            /// </summary>
            private void OnCompleteReviewPopup(bool click_ok)
            {
                scene_.Reviewed();
            }

            /// <summary>
            /// Restores the header, footer and title behind a fade, resets the staging model and
            /// fetches the master again as a reload after a draw.
            /// </summary>
            private void OnClickOk()
            {
                scene_.GachaResultUI.OnClickOkEvent -= OnClickOk;
                if (scene_.GachaResultUI.gameObject.activeSelf)
                {
                    scene_.GachaResultUI.Close();
                }
                scene_.FadeOut(() =>
                {
                    scene_.GetFooter().Open();
                    scene_.GetHeader().Open();
                    scene_.SceneTitleBinderScript.Open();
                    scene_.GachaEffectModel.Restart();
                    ((IGachaScene)scene_).ReloadAfterExec = true;
                    Fsm.SendEvent((int)StateEvent.GET_GACHAMASTER);
                });
            }

            public override void Exit()
            {
                scene_.GachaResultUI.OnClickOkEvent -= OnClickOk;
            }
        }

        // 結果確認 全表示演出 Fsm.
        protected class EquipmentResultAllOpen : CpStateBase
        {
            CpGachaSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                // Setting the index to the count makes the next EquipmentResult entry take the
                // finished branch.
                scene_.CurrentOpenedIndex = scene_.GachaResults.Count;

                scene_.GachaResultUI.AllOpen(CompleteNextAnim);
            }

            /// <summary>
            /// can_next is ignored; the all-open animation always returns to EquipmentResult after
            /// the pause.
            /// </summary>
            private void CompleteNextAnim(bool can_next)
            {
                // After all results open, there is a 0.5 second pause before returning to the
                // result state.
                scene_.Wait(0.5f, () =>
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT);
                });
            }

            public override void Exit()
            {
            }
        }

        // 結果確認 次確認 Fsm.
        protected class EquipmentResultNext : CpStateBase
        {
            CpGachaSceneFsm scene_;
            CpGachaResultInfo res_;

            /// <summary>
            /// Reveals the result at CurrentOpenedIndex. While the reveal plays, OK skips to
            /// opening every remaining result.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                // The index is in range, because EquipmentResult sends NEXT_OPEN only while the
                // count is greater than the index.
                res_ = scene_.GachaResults[scene_.CurrentOpenedIndex];

                // Removed before being added, and removed again by OnClickSkip and Exit, so a
                // single subscription exists during the reveal.
                scene_.GachaResultUI.OnClickOkEvent -= OnClickSkip;
                scene_.GachaResultUI.OnClickOkEvent += OnClickSkip;
                if (res_.IsNew)
                {
                    scene_.GachaResultUI.NextOpen(CompleteNextAnim, NewGetBegin);
                }
                else
                {
                    scene_.GachaResultUI.NextOpen(CompleteNextAnim, null);
                }

            }

            private void OnClickSkip()
            {
                scene_.GachaResultUI.OnClickOkEvent -= OnClickSkip;
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT_NEXT_ALL_OPEN);
            }

            private void NewGetBegin() { }

            private void CompleteNextAnim(bool can_next)
            {
                // Items that are neither equipment nor faith send no event here.
                if (res_.ItemType == EnumDefine.ASSET_CATEGORY.EQUIP)
                {
                    // Equipment that does not qualify for a close-up returns to EquipmentResult,
                    // which advances the index.
                    if (IsNewGet())
                    {
                        Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT_NEWGET);
                    }
                    else
                    {
                        Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT);
                    }
                }
                else if (res_.ItemType == EnumDefine.ASSET_CATEGORY.FAITH ||
                        res_.ItemType == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT_FAITHGET);
                }
            }

            private bool IsNewGet()
            {
                // Example: a new item with RarityId 4 at position 1 gets a close-up; the same item
                // at position 5, or one that is not new, does not.
                bool is_positiong = false;
                int positiong_id = res_.EquipmentStatusInfo.EquipmentData.EquipmentPosition;
                // Position 0 and 5 are never shown on the model.
                if (positiong_id != 0 && positiong_id != 5)
                { // 0:未定義 5:曲剣
                    is_positiong = true;
                }

                // A new item is shown close up only with RarityId 4 or higher, a flag saying it is
                // new, and an equip position other than 0 or 5.
                if (res_.EquipmentStatusInfo.RarityId >= (int)EnumDefine.RARITY.A && res_.IsNew && is_positiong)
                { // Aランク以上.
                    return true;
                }
                return false;
            }

            public override void Exit()
            {
                scene_.GachaResultUI.OnClickOkEvent -= OnClickSkip;
            }
        }

        // 新規獲得演出 Fsm.
        protected class EquipmentResultNewGet : CpStateBase, ICpCharacterModelBuilderListener
        {
            CpGachaSceneFsm scene_;
            CpGachaResultInfo res_;

            /// <summary>
            /// The close-up starts only after the fade has covered the result list.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;

                scene_.NewGetFade.Open(NewGetFadeOpened);
            }

            /// <summary>
            /// Creates the shared effect and the rare overlays on first use, hides both overlays
            /// and dresses the mannequin. The effect itself starts in the build callback.
            /// </summary>
            private void NewGetFadeOpened()
            {
                if (scene_.ItemGetEffect == null)
                {
                    scene_.ItemGetEffect = GameObject.Instantiate<CpItemGetEffect>(scene_.ItemGetEffectBase);
                    scene_.ItemGetEffect.transform.SetParent(scene_.EffectLocator.transform, false);
                    scene_.ItemGetEffect.transform.localScale = Vector3.one;
                    scene_.ItemGetEffect.transform.localPosition = Vector3.zero;
                }

                res_ = scene_.GachaResults[scene_.CurrentOpenedIndex];

                // The SS overlay is created only for an SS result, and the other overlay only for
                // S or A. Either one may already exist from an earlier result.
                if (res_.Rarity == EnumDefine.RARITY.SS && scene_.RareEffectSS == null)
                {
                    scene_.RareEffectSS = GameObject.Instantiate<GameObject>(scene_.RareEffectSSBase);
                    scene_.RareEffectSS.GetComponent<CpSoundPlayBinder>().Scene = scene_;
                    scene_.Canvas.AddUI(scene_.RareEffectSS);
                    scene_.RareEffectSS.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -350);
                }

                if (res_.Rarity == EnumDefine.RARITY.S || res_.Rarity == EnumDefine.RARITY.A)
                {
                    if (scene_.RareEffectD == null)
                    {
                        scene_.RareEffectD = GameObject.Instantiate<GameObject>(scene_.RareEffectDBase);
                        scene_.RareEffectD.GetComponent<CpSoundPlayBinder>().Scene = scene_;
                        scene_.Canvas.AddUI(scene_.RareEffectD);
                        scene_.RareEffectD.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -350);
                    }
                }

                // Both overlays start hidden; the build callback shows the one that matches the
                // rarity.
                if (scene_.RareEffectSS != null)
                {
                    scene_.RareEffectSS.SetActive(false);
                }
                if (scene_.RareEffectD != null)
                {
                    scene_.RareEffectD.SetActive(false);
                }

                CharacterChangeEquip(res_.EquipmentStatusInfo.EquipmentData);
            }

            /// <summary>
            /// Tells OnComplete_CharacterModelBuild which of its two builds finished.
            /// CharacterChangeEquip and UndoCharacterEquip set it before requesting their build.
            /// </summary>
            private bool undo_character_;

            public void OnComplete_CharacterModelBuild(object user_data)
            {
                if (user_data == null)
                {
                    return;
                }
                CpCharacterModelBuilder model_builder = (CpCharacterModelBuilder)user_data;
                SELLEVIK.Chopin.Graphic.CpCharacter character = model_builder.Character;

                // The same callback handles two builds: the first dresses the mannequin in the new
                // item for the effect, and the second restores the user's equipment and then
                // returns to the result list.
                if (!undo_character_)
                {
                    model_builder.UpdateWhenOffScreen = true;
                    scene_.ItemGetEffect.Setup(model_builder, scene_.GachaBackground);
                    scene_.ItemGetEffect.Camera.enabled = true;
                    scene_.GachaEffectModel.Camera.enabled = false;

                    scene_.GachaResultUI.Hide(true);
                    scene_.NewGetFade.Close();
                    scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                    scene_.EffectSkipUI.OnClickEvent += OnClickSkip;
                    scene_.EffectSkipUI.Open();

                    scene_.ItemGetEffect.BeginEffect(res_.EquipmentStatusInfo.EquipmentData, OnCompleteEffect);

                    // Execute clears ReviewFlg on each draw; an S or better close-up sets it, so
                    // the results may ask for a review.
                    if (!scene_.ReviewFlg && res_.Rarity >= EnumDefine.RARITY.S)
                    {
                        scene_.ReviewFlg = true;
                    }
                    // SS shows the SS overlay. Any other rarity shows the other overlay, if it
                    // exists.
                    if (res_.Rarity == EnumDefine.RARITY.SS)
                    {
                        if (scene_.RareEffectSS != null)
                        {
                            scene_.RareEffectSS.SetActive(true);
                        }
                    }
                    else
                    {
                        if (scene_.RareEffectD != null)
                        {
                            scene_.RareEffectD.SetActive(true);
                        }
                    }
                }
                else
                {
                    // Second build: the user's equipment has been restored, so the character is
                    // hidden and detached and the state returns to the result list.
                    model_builder.UpdateWhenOffScreen = false;
                    character.gameObject.SetActive(false);
                    character.transform.SetParent(null);
                    character.transform.localScale = Vector3.one;

                    scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                    scene_.EffectSkipUI.Close();
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT);
                }
            }

            /// <summary>
            /// Skip jumps the fade to fully open and ends the effect at once.
            /// </summary>
            private void OnClickSkip()
            {
                scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                scene_.EffectSkipUI.Close();
                // Skipping jumps the fade to fully open, so OnCompleteEffect starts from a covered
                // screen.
                scene_.NewGetFade.Opened();
                OnCompleteEffect();
            }

            /// <summary>
            /// A failed build returns to the result list. EquipmentResult then closes the fade on
            /// its return path.
            /// </summary>
            public void OnFaild_CharacterModelBuild(object user_data)
            {
                scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                scene_.EffectSkipUI.Close();
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT);
            }

            /// <summary>
            /// Covers the screen with the fade, hands the background object back from the effect to
            /// the staging model, switches the cameras back, and starts the undo build whose
            /// callback ends the state.
            /// </summary>
            private void OnCompleteEffect()
            {
                scene_.NewGetFade.Open(() =>
                {
                    scene_.GachaEffectModel.BackGroundObject = scene_.ItemGetEffect.BackGroundObject;
                    scene_.ItemGetEffect.BackGroundObject = null;
                    scene_.GachaResultUI.Hide(false);

                    scene_.ItemGetEffect.IdleEffect();
                    scene_.ItemGetEffect.Camera.enabled = false;
                    scene_.GachaEffectModel.Camera.enabled = true;

                    UndoCharacterEquip();
                });
            }

            /// <summary>
            /// Reloads the mannequin with the current character's real equipment. Because this
            /// state is the listener, the undo branch of its build callback runs.
            /// </summary>
            private void UndoCharacterEquip()
            {
                undo_character_ = true;
                scene_.ModelBuilder.RequestReload(CpCharacterModelContainer.Instance.CreateModelBuildInfo(scene_.GetGameMain().UserInfo.CurrentCharacter), scene_.ModelBuilder, this);
            }
            /// <summary>
            /// Builds the mannequin with the user's appearance wearing only the drawn item.
            /// Example: a position 2 item fills only the armor slot, and every other slot keeps its
            /// default.
            /// </summary>
            private void CharacterChangeEquip(EquipmentTable.EquipmentData edata)
            {
                undo_character_ = false;
                CpModelBuildingInfomation modelbuildInfomation = new CpModelBuildingInfomationAvatar();
                modelbuildInfomation.EquipmentIdInfo.MainWeaponEquipmentId = 0;

                // The appearance is copied field by field from the mannequin's current build
                // information.
                modelbuildInfomation.AvatarInfo.Tribe = scene_.ModelBuilder.BuildingInformation.AvatarInfo.Tribe;
                modelbuildInfomation.AvatarInfo.HairType = scene_.ModelBuilder.BuildingInformation.AvatarInfo.HairType;
                modelbuildInfomation.AvatarInfo.EyeType = scene_.ModelBuilder.BuildingInformation.AvatarInfo.EyeType;
                modelbuildInfomation.AvatarInfo.SurfacePalette = scene_.ModelBuilder.BuildingInformation.AvatarInfo.SurfacePalette;
                modelbuildInfomation.AvatarInfo.HairPalette = scene_.ModelBuilder.BuildingInformation.AvatarInfo.HairPalette;
                modelbuildInfomation.AvatarInfo.EyePalette = scene_.ModelBuilder.BuildingInformation.AvatarInfo.EyePalette;
                modelbuildInfomation.AvatarInfo.Gender = scene_.ModelBuilder.BuildingInformation.AvatarInfo.Gender;
                CpEquipmentIdInfo info = new CpEquipmentIdInfo();
                // Positions 7, 9, 10 and 11 all fill the main weapon slot. Any other position
                // leaves the model with no equipment.
                switch (edata.EquipmentPosition)
                {
                    case 1:
                        info.HeadEquipmentId = edata.EquipmentId;
                        break;
                    case 2:
                        info.ArmorEquipmentId = edata.EquipmentId;
                        break;
                    case 3:
                        info.BootsEquipmentId = edata.EquipmentId;
                        break;
                    case 4:
                        info.GauntletEquipmentId = edata.EquipmentId;
                        break;
                    case 7:
                        info.MainWeaponEquipmentId = edata.EquipmentId;
                        break;
                    case 9:
                        info.MainWeaponEquipmentId = edata.EquipmentId;
                        break;
                    case 10:
                        info.MainWeaponEquipmentId = edata.EquipmentId;
                        break;
                    case 11:
                        info.MainWeaponEquipmentId = edata.EquipmentId;
                        break;
                    case 5:
                        info.ShieldEquipmentId = edata.EquipmentId;
                        break;
                }
                // The slot chosen above is imported into the build information before the reload
                // is requested.
                modelbuildInfomation.EquipmentIdInfo.Import(info);
                scene_.ModelBuilder.RequestReload(modelbuildInfomation, scene_.ModelBuilder, this);
                // Applied to the current character right after the reload request; whether the
                // reload has finished at this point is not checked.
                scene_.ModelBuilder.Character.SetAnimatorController(scene_.AnimationControllerBase);
            }

            /// <summary>
            /// Hides both rare overlays whichever way the state is left.
            /// </summary>
            public override void Exit()
            {
                if (scene_.RareEffectSS != null)
                {
                    scene_.RareEffectSS.SetActive(false);
                }
                if (scene_.RareEffectD != null)
                {
                    scene_.RareEffectD.SetActive(false);
                }
            }
        }

        // 新規獲得演出 Fsm.
        protected class EquipmentResultFaithGet : CpStateBase
        {
            CpGachaSceneFsm scene_;
            CpGachaResultInfo res_;

            /// <summary>
            /// The faith close-up starts only after the fade has covered the result list.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;

                scene_.NewGetFade.Open(NewGetFadeOpened);
            }

            /// <summary>
            /// Creates the shared effect on first use. Only a faith result gets the SS overlay,
            /// shown after loading; a limit-break item shows no overlay.
            /// </summary>
            private void NewGetFadeOpened()
            {
                if (scene_.ItemGetEffect == null)
                {
                    scene_.ItemGetEffect = GameObject.Instantiate<CpItemGetEffect>(scene_.ItemGetEffectBase);
                    scene_.ItemGetEffect.transform.SetParent(scene_.EffectLocator.transform, false);
                    scene_.ItemGetEffect.transform.localScale = Vector3.one;
                    scene_.ItemGetEffect.transform.localPosition = Vector3.zero;
                }

                res_ = scene_.GachaResults[scene_.CurrentOpenedIndex];

                if (res_.ItemType == EnumDefine.ASSET_CATEGORY.FAITH)
                {
                    if (scene_.RareEffectSS == null)
                    {
                        scene_.RareEffectSS = GameObject.Instantiate<GameObject>(scene_.RareEffectSSBase);
                        scene_.RareEffectSS.GetComponent<CpSoundPlayBinder>().Scene = scene_;
                        scene_.Canvas.AddUI(scene_.RareEffectSS);
                        scene_.RareEffectSS.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -350);
                    }
                    if (scene_.RareEffectSS != null)
                    {
                        scene_.RareEffectSS.SetActive(false);
                    }
                }

                // Runs as a coroutine on the scene, because the shared faith builder is polled
                // once per frame until it has loaded.
                scene_.StartCoroutine(LoadModel());

            }

            /// <summary>
            /// The container's builder for this faith, found after loading. Exit removes it from
            /// the container and destroys its character.
            /// </summary>
            private CpModelBuilder faith_model_builder_;

            /// <summary>
            /// Works out the faith id to show, loads its model through the shared container, then
            /// starts the close-up in the same way as the equipment path.
            /// </summary>
            IEnumerator LoadModel()
            {
                int faith_id = 0;
                if (res_.ItemType == EnumDefine.ASSET_CATEGORY.FAITH)
                {
                    faith_id = res_.FaithInfo.FaithId;
                }else if (res_.ItemType == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
                {
                    // A limit-break item is shown as its target faith.
                    faith_id = FaithLimitbreakTablePeer.GetData(res_.ItemInfo.ItemId).TargetId;
                }

                FaithTable.FaithData faith_data = FaithTablePeer.GetData(faith_id);

				scene_.FaithModelBuilder.ForceUpdateBuildInfo(faith_id, faith_data);
				scene_.FaithModelBuilder.RequestModelReload();
				// Polls once per frame until the shared faith builder has finished loading.
				while (!scene_.FaithModelBuilder.IsFinishedLoadModel())
                {
                    yield return new WaitForEndOfFrame();
                }

                // The builder is found by matching BuilderIndex against the faith id given to
                // ForceUpdateBuildInfo.
                int bidx = scene_.FaithModelBuilder.ListContainer.FindIndex(x => {
                    return x.BuilderIndex == faith_id;
                });
                // FindIndex returns -1 if no builder has this faith id, which makes this indexer
                // throw.
                faith_model_builder_ = scene_.FaithModelBuilder.ListContainer[bidx];
                faith_model_builder_.UpdateWhenOffScreen = true;
                // Like the equipment close-up, the effect is given the page background.
                scene_.ItemGetEffect.Setup(faith_model_builder_, scene_.GachaBackground);
                scene_.ItemGetEffect.Camera.enabled = true;
                scene_.GachaEffectModel.Camera.enabled = false;

                scene_.GachaResultUI.Hide(true);
				scene_.NewGetFade.Close();
                scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                scene_.EffectSkipUI.OnClickEvent += OnClickSkip;
				scene_.EffectSkipUI.Open();

                string motion = FaithTablePeer.GetData(faith_id).GachaMotion;
                // Faiths with no gacha motion fall back to Idle.
                if (motion == string.Empty)
                {
                    motion = "Idle";
                }
                scene_.ItemGetEffect.BeginEffect(motion, OnCompleteEffect);

                if (scene_.RareEffectSS != null)
                {
                    scene_.RareEffectSS.SetActive(true);
                }
            }


            private void OnClickSkip()
            {
                scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                scene_.EffectSkipUI.Close();
                scene_.NewGetFade.Opened();
                OnCompleteEffect();
            }

            /// <summary>
            /// Hides and detaches the faith character at once. There is no undo build for faiths,
            /// so the state returns as soon as the fade is up.
            /// </summary>
            private void OnCompleteEffect()
            {
                faith_model_builder_.Character.gameObject.SetActive(false);
                faith_model_builder_.Character.transform.SetParent(null);
                faith_model_builder_.Character.transform.localScale = Vector3.one;

                scene_.EffectSkipUI.OnClickEvent -= OnClickSkip;
                scene_.EffectSkipUI.Close();

                scene_.NewGetFade.Open(() =>
                {
                    scene_.GachaEffectModel.BackGroundObject = scene_.ItemGetEffect.BackGroundObject;
                    scene_.ItemGetEffect.BackGroundObject = null;
                    scene_.GachaResultUI.Hide(false);

                    scene_.ItemGetEffect.IdleEffect();
                    scene_.ItemGetEffect.Camera.enabled = false;
                    scene_.GachaEffectModel.Camera.enabled = true;

                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.EQUIPMENT_RESULT);
                });
            }

            public override void Exit()
            {
                // The builder is removed from the shared container and its character destroyed, so
                // the next faith result builds a fresh model.
                scene_.FaithModelBuilder.ListContainer.Remove(faith_model_builder_);
                GameObject.DestroyObject(faith_model_builder_.Character.gameObject);
                if (scene_.RareEffectSS != null)
                {
                    scene_.RareEffectSS.SetActive(false);
                }
            }
        }


        // アニメ初期化 Fsm.
        private class AbilityAnimation : CpStateBase
        {
            /// <summary>
            /// Ordered from weakest to strongest. The int value goes to the background animator, so
            /// Bomb_Blue is 0 and Chocobo_Red is 3.
            /// </summary>
            enum MainBookColor
            {
                Bomb_Blue,
                Bomb_Red,
                Mog_Red,
                Chocobo_Red,
                Chocobo,
            }

            /// <summary>
            /// Sent to the animator as 0, 1 or 2. Orange is chosen by any S or better result, and
            /// Rainbow only by the SS roll.
            /// </summary>
            enum CurtainColor
            {
                Blue,
                Orange,
                Rainbow,
            }

            /// <summary>
            /// The value is used both as the animator's GachaPattern and as the child index under
            /// the books node.
            /// </summary>
            enum GachaPattern : int
            {
                GachaCount_1 = 0,
                GachaCount_5 = 1,
                GachaCount_10 = 2,
            }

            /// <summary>
            /// Result counts matched against the three patterns.
            /// </summary>
            private const int GACHA_COUNT_1 = 1;
            private const int GACHA_COUNT_5 = 5;
            private const int GACHA_COUNT_10 = 10;

            /// <summary>
            /// Thresholds out of 100 for the two rolls made after an SS result.
            /// </summary>
            private const int RAINBOW_RATE = 50;
            private const int SPECIAL_DOOR_RATE = 50;

            /// <summary>
            /// Book instances made for this draw; Exit detaches and destroys them.
            /// </summary>
            List<GameObject> books_;
            /// <summary>
            /// This state's own skip button, made in Enter and destroyed in Exit.
            /// </summary>
            CpGachaEffectSkip skipper_;
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Picks the pattern, book colors, curtain and door from the results, places one book
            /// per result, and starts the background animation with its own skip button.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;

                scene_.SceneTitleBinderScript.Close();

                scene_.GetHeader().Close();
                scene_.GetFooter().Close();

                books_ = new List<GameObject>();

                // g is the root transform of the ability background.
                Transform g = scene_.bg_manipulator_.gameObject.transform;


                GachaPattern pat = GachaPattern.GachaCount_1;
                MainBookColor main_color = MainBookColor.Bomb_Blue;
                CurtainColor curtain_color = CurtainColor.Blue;
                var n_door = AbilityGachaBGManipulator.BoolParameter.NDoor;
                // Counts other than 1, 5 or 10 keep the single-draw pattern, while a book is still
                // created for every result.
                switch(scene_.GachaResults.Count)
                {
                    case GACHA_COUNT_1: pat = GachaPattern.GachaCount_1; break;
                    case GACHA_COUNT_5: pat = GachaPattern.GachaCount_5; break;
                    case GACHA_COUNT_10: pat = GachaPattern.GachaCount_10; break;
                }

                // Book slots sit three levels under the pattern's child; the results must not
                // outnumber the slots under this node.
                Transform da = g.Find("ABgacha_setBooks").GetChild((int)pat).GetChild(0).GetChild(0);

                int book_index = 0;

                bool found_ssr = false;
                // Example: a ten-draw with one S job ability and nine B results uses pattern 2, an
                // Orange curtain and Mog_Red as the main color, with one gold book and nine silver
                // ones.
                foreach (CpGachaResultInfo result in scene_.GachaResults)
                {
                    // ガチャ報酬毎の本オブジェクトの割り当て.
                    GameObject prefab = scene_.book_silver_prefab_;
                    if( result.Rarity >= EnumDefine.RARITY.S)
                    {
                        prefab = scene_.book_gold_prefab_;
                        curtain_color = CurtainColor.Orange;
                    }
                    if(result.Rarity == EnumDefine.RARITY.SS)
                    {
                        // An SS result raises the main book color to at least Chocobo_Red for
                        // either AbilityKind. Because the enum is ordered, the strongest color
                        // over all results is kept.
                        if(result.AbilityInfo.AbilityData.AbilityKind == (int)EnumDefine.ABILITY_KIND.JOB)
                        {
                            if (main_color < MainBookColor.Chocobo_Red)
                            {
                                main_color = MainBookColor.Chocobo_Red;
                            }
                            
                        }
                        else
                        {
                            if (main_color < MainBookColor.Chocobo_Red)
                            {
                                main_color = MainBookColor.Chocobo_Red;
                            }
                        }
                        found_ssr = true;
                    }else
                    if (result.Rarity == EnumDefine.RARITY.S)
                    {
                        if (result.AbilityInfo.AbilityData.AbilityKind == (int)EnumDefine.ABILITY_KIND.JOB)
                        {
                            if (main_color < MainBookColor.Mog_Red)
                            {
                                main_color = MainBookColor.Mog_Red;
                            }
                        }
                        else
                        {
                            if (main_color < MainBookColor.Bomb_Red)
                            {
                                main_color = MainBookColor.Bomb_Red;
                            }
                        }
                    }

                    GameObject book = GameObject.Instantiate<GameObject>(prefab);
                    // Book n is placed under the first child of slot n under the pattern's node.
                    book.transform.SetParent(da.GetChild(book_index).GetChild(0), false);
                    book.SetActive(true);
                    books_.Add(book);


                    book_index++;
                }

                // 背景演出の割り当て.
                if (found_ssr)
                {
                    // With an SS result, the curtain is rainbow 50 times in 100; otherwise the
                    // special door is chosen 50 times in 100, giving the special door about 25 in
                    // 100 overall.
                    int r = UnityEngine.Random.Range(0, 100);
                    if (r < RAINBOW_RATE)
                    {
                        curtain_color = CurtainColor.Rainbow;
                    }
                    else
                    {
                        r = UnityEngine.Random.Range(0, 100);
                        if (r < SPECIAL_DOOR_RATE)
                        {
                            n_door = AbilityGachaBGManipulator.BoolParameter.SDoor;
                        }

                    }
                }
                
                // Pattern, curtain and main color are written before the door and Start triggers
                // fire.
                scene_.bg_manipulator_.SetParameterValue(AbilityGachaBGManipulator.IntParameter.GachaPattern, (int)pat);
                scene_.bg_manipulator_.SetParameterValue(AbilityGachaBGManipulator.IntParameter.CurtainColor, (int)curtain_color);
                scene_.bg_manipulator_.SetParameterValue(AbilityGachaBGManipulator.IntParameter.MainBookColor, (int)main_color);
                scene_.bg_manipulator_.SetTrigger(n_door);
                scene_.bg_manipulator_.SetTrigger(AbilityGachaBGManipulator.BoolParameter.Start);

                // A separate skip button is made for this state and destroyed on Exit.
                this.skipper_ = GameObject.Instantiate<CpGachaEffectSkip>(scene_.EffectSkipUIBase);
                scene_.AddForeGroundCanvas(this.skipper_);
                this.skipper_.OnClickEvent += Skip;
                this.skipper_.SetUp();
                this.skipper_.Open();
            }

            /// <summary>
            /// Removes the skip button and every book, whether the state ended by skip or by the
            /// animation finishing.
            /// </summary>
            public override void Exit()
            {
                this.skipper_.OnClickEvent -= Skip;
                GameObject.DestroyObject(this.skipper_.gameObject);
                this.skipper_ = null;

                this.books_.ForEach(e =>
                {
                    e.transform.SetParent(null);
                    GameObject.DestroyObject(e);
                });
                this.books_.Clear();
                this.books_ = null;
            }

            /// <summary>
            /// Sends the skip trigger and moves on at once, without waiting for the animator to
            /// finish.
            /// </summary>
            void Skip()
            {
                this.scene_.bg_manipulator_.SetTrigger(AbilityGachaBGManipulator.BoolParameter.Skip);
                this.skipper_.OnClickEvent -= Skip;
                this.skipper_.Close();
                Fsm.SendEvent((int)StateEvent.ABILITY_RESULT_BEGIN);
            }

            public override void Update()
            {
                // If Skip has already sent the event, Update sends it again once the animator
                // ends; the state machine must tolerate that.
                if(this.scene_.bg_manipulator_.AnimatorIsEnd())
                {
                    Fsm.SendEvent((int)StateEvent.ABILITY_RESULT_BEGIN);
                }
            }
        }


        // 結果前 Fsm.
        private class AbilityResultBegin : CpStateBase
        {
            /// <summary>
            /// Fills the ability result UI with every result, clears OK handlers left from earlier
            /// draws and records the last gacha and action. Once the UI is open, the loop starts.
            /// </summary>
            public override void Enter()
            {
                CpGachaSceneFsm scene = Owner as CpGachaSceneFsm;
                
                // The OK button first reads as skip text; AbilityResultEnd changes it to plain OK.
                scene.gacha_result_.OkBtnText = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10009);

                scene.gacha_result_.SetUp(scene, scene.GachaResults.ToArray(), scene.ExecuteGachaInfo);
                scene.gacha_result_.Hide(false);
                scene.gacha_result_.Closed();
                scene.gacha_result_.ClearOnClickOkEvent();


                IGachaScene gachaScene = scene;
                gachaScene.LastGacha = scene.ExecuteGachaInfo;
                // ExecuteGachaAction is not cleared in this flow, because AbilityResultLoop still
                // reads its lot_times.
                gachaScene.LastGachaAction = scene.ExecuteGachaAction;

                scene.gacha_result_.Open(() =>
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.ABILITY_RESULT_LOOP);
                });
                
            }
        }

        // 結果 Fsm.
        private class AbilityResultLoop : CpStateBase
        {
            CpGachaEffectSkip skipper_;

            CpGachaSceneFsm scene_;

            /// <summary>
            /// Shows one result per entry. An empty list goes straight to the end state.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;


                scene_.gacha_result_.ClearOnClickOkEvent();
                // The list is empty after the last result or after Skip.
                if (scene_.GachaResults.Count <= 0)
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.ABILITY_RESULT_END);
                    return;
                }

                // Each loop entry shows the first remaining result and removes it, so repeated
                // ABILITY_RESULT_LOOP events walk the list until it is empty and the end state
                // follows.
                CpGachaResultInfo result_info = scene_.GachaResults[0];
                // OK during the loop empties the list and opens every result at once.
                scene_.gacha_result_.OnClickOkEvent += () =>
                {
                    Skip();
                };
                // 獲得 -> Downアニメーション.
                scene_.gacha_result_.NextOpen(
                    (bool b) =>
                    {
                        // A single draw always shows the close-up, even when the ability is not
                        // new.
                        if (result_info.IsNew || scene_.ExecuteGachaAction.lot_times <= 1)
                        {
                            scene_.new_manipulator_.gameObject.SetActive(true);
                            scene_.new_manipulator_.SetIcon(result_info.AbilityInfo.AssetCategory, result_info.AbilityInfo.AbilityId);
                            scene_.new_manipulator_.SetName(result_info.AbilityInfo.AbilityData.Name);
                            scene_.new_manipulator_.SetDescription(result_info.AbilityInfo.Description);
                            scene_.new_manipulator_.ResetBools();
                            if (result_info.IsNew)
                            {
                                scene_.new_manipulator_.SetNew();
                            }
                            // JOB abilities get the J variants for SS and S. A has a single
                            // variant, and any other rarity uses B.
                            switch (result_info.Rarity)
                            {
                                case EnumDefine.RARITY.SS:
                                    if (result_info.AbilityInfo.AbilityData.AbilityKind == (int)EnumDefine.ABILITY_KIND.JOB)
                                    {
                                        scene_.new_manipulator_.SetRarityParameter(AbilityGachaNewManipulator.RarityParameter.SSJ);
                                    }
                                    else
                                    {
                                        scene_.new_manipulator_.SetRarityParameter(AbilityGachaNewManipulator.RarityParameter.SS);
                                    }
                                    break;
                                case EnumDefine.RARITY.S:
                                    if (result_info.AbilityInfo.AbilityData.AbilityKind == (int)EnumDefine.ABILITY_KIND.JOB)
                                    {
                                        scene_.new_manipulator_.SetRarityParameter(AbilityGachaNewManipulator.RarityParameter.SJ);
                                    }
                                    else
                                    {
                                        scene_.new_manipulator_.SetRarityParameter(AbilityGachaNewManipulator.RarityParameter.S);
                                    }
                                    break;
                                case EnumDefine.RARITY.A:
                                    scene_.new_manipulator_.SetRarityParameter(AbilityGachaNewManipulator.RarityParameter.A);
                                    break;
                                default:
                                    scene_.new_manipulator_.SetRarityParameter(AbilityGachaNewManipulator.RarityParameter.B);
                                    break;
                            }


                            if (result_info.Rarity >= EnumDefine.RARITY.S)
                            {
                                scene_.PlaySE(CpSoundEnum.kGachaNewGetSPRareSoundId);
                            }
                            else
                            {
                                scene_.PlaySE(CpSoundEnum.kGachaNewGetRareSoundId);
                            }
                            // The next loop entry is sent when the close-up panel finishes
                            // opening.
                            scene_.new_manipulator_.Open(() =>
                            {
                                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.ABILITY_RESULT_LOOP);
                            });
                        }
                        else
                        {
                            Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.ABILITY_RESULT_LOOP);
                        }
                    },
                    null);

                // The entry is removed right away while the reveal callback still holds it through
                // result_info.
                scene_.GachaResults.Remove(result_info);
            }

            /// <summary>
            /// Clears the OK handlers this state added, so the next state starts without them.
            /// </summary>
            public override void Exit()
            {
                scene_.gacha_result_.ClearOnClickOkEvent();
            }

            void Skip()
            {
                // Skip empties the list so the next loop entry goes straight to the end state.
                scene_.GachaResults.Clear();

                if(this.skipper_ != null)
                {
                    this.skipper_.ClearEvents();
                }
                scene_.gacha_result_.ClearOnClickOkEvent();
                scene_.gacha_result_.AllOpen((bool b) => 
                {
                });
            }
        }

        // 結果後 Fsm.
        private class AbilityResultEnd : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Switches the OK button to plain OK text and makes it leave the results.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.gacha_result_.OkBtnText = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10000);
                scene_.gacha_result_.ClearOnClickOkEvent();
                scene_.gacha_result_.OnClickOkEvent += () =>
                {
                    OK();
                };
            }

            public override void Exit()
            {
            }

            /// <summary>
            /// After the result UI closes, the AbilityGet scene is pushed. When it completes, the
            /// scene fades out, restarts the background animator, restores the header and footer,
            /// and fetches the master as a reload after a draw.
            /// </summary>
            private void OK()
            {
                scene_.gacha_result_.Close(() =>
                {
                    scene_.gacha_result_.ClearOnClickOkEvent();

                    AbilityGetScene.SceneStartParameter param = new AbilityGetScene.SceneStartParameter();
                    param.CompleteCallback = () =>
                    {
                        scene_.FadeOut(() =>
                        {
                            scene_.bg_manipulator_.AnimatorRestart();
                            scene_.GetFooter().Open();
                            scene_.GetHeader().Open();
                            ((IGachaScene)scene_).ReloadAfterExec = true;
                            Fsm.SendEvent((int)StateEvent.GET_GACHAMASTER);
                        }, false);
                    };
                    scene_.PushScene("AbilityGet", param);
                });
            }
        }



        protected class ExitScene : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// Closes the title, plays the cancel sound and waits for any model load to finish
            /// before leaving for Home.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                scene_.SceneTitleBinderScript.Close();
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.StartCoroutine(WaiteLoadModelAndBackHome());
            }

            IEnumerator WaiteLoadModelAndBackHome()
            {
                // Leaving the scene waits until any model load has finished, showing the loading
                // overlay meanwhile.
                if (scene_.NowModelLoading)
                {
                    scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                }
                while (scene_.NowModelLoading)
                {
                    yield return new WaitForEndOfFrame();
                }
                scene_.GetCommonLoading().Hide();

                scene_.FadeOut(() =>
                {
                    scene_.ChangeScene("Home");
                }, false);
                yield break;
            }

            /// <summary>
            /// Releases the glow camera if Enter has run.
            /// </summary>
            public override void Exit()
            {
                if (scene_ != null)
                {
                    scene_.ReleaseGlowCamera();
                }
            }
        }

#region GachaLineup
        /// <summary>
        /// ガチャラインナップクラス.
        /// </summary>
        public class GachaLineup
        {
            /// <summary>
            /// Reaches the scene only through the interface, so this class works with any
            /// IGachaScene.
            /// </summary>
            private IGachaScene igscene_;
            private CpGachaContentsListPop pop_;
            /// <summary>
            /// Set only while a probability page is open in the in-app web view, and cleared when
            /// that view closes.
            /// </summary>
            private CpWebViewController webview_controller_;

            public GachaLineup(IGachaScene igscene)
            {
                igscene_ = igscene;
            }

            /// <summary>
            /// Requests the lineup from the server and acts on the response. ignoreProbabilityUrl
            /// forces the popup even when the server supplies a URL.
            /// </summary>
            public void Open(LineupParam param, System.Action on_close, bool ignoreProbabilityUrl = false)
            {
                igscene_.Base.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GachaLineUpRequest, GachaLineUpResponse>.DoRequest(
                    (request) =>
                    {
                        request.gachaId = param.LineupGachaId;
                        request.getType = param.LineupType;
                        request.rarity_id = param.RarityID;
                        request.extra_flag = param.ExtraFlag;
                    },
                    (response) =>
                    {
                        igscene_.Base.GetCommonLoading().Hide();
                        OnCompleteRequest(response, param, on_close, ignoreProbabilityUrl);
                    },
                    true);
            }

            public void Close(System.Action on_close)
            {
                pop_.Close(() =>
                {
                    on_close();
                });
            }

            private void OnBackPage_WebView()
            {
                igscene_.Base.PlaySE(CpSoundEnum.kCancelSoundId);
            }

            /// <summary>
            /// Unhooks both web view handlers and forgets the controller, so the next probability
            /// URL opens the view again.
            /// </summary>
            private void OnClose_WebView()
            {
                if (webview_controller_ != null)
                {
                    webview_controller_.OnBackPage -= OnBackPage_WebView;
                    webview_controller_.OnClose -= OnClose_WebView;
                    webview_controller_ = null;
                }
                igscene_.Base.PlaySE(CpSoundEnum.kCancelSoundId);
            }

            private void OnCompleteRequest(GachaLineUpResponse res, LineupParam param, System.Action on_close, bool ignoreProbabilityUrl = false)
            {
                // When the server gives a probability URL, it is opened instead of the popup and
                // the close callback runs at once: an in-app web view if webview is 1, the system
                // browser if 0.
                if (!ignoreProbabilityUrl && !string.IsNullOrEmpty(res.probability_url))
                {
                    if (res.webview == 1)
                    {
                        // A controller that is still open from an earlier request is not opened
                        // again.
                        if (webview_controller_ == null)
                        {
                            webview_controller_ = igscene_.Base.GetWebViewController();
                            webview_controller_.OnBackPage += OnBackPage_WebView;
                            webview_controller_.OnClose += OnClose_WebView;
                            webview_controller_.Open(res.probability_url);
                        }

                    }
                    else if (res.webview == 0)
                    {
                        Application.OpenURL(res.probability_url);
                    }
                    on_close();
                    return;
                }
                // A new popup is made on every open; the AutoDestroyer added at the end ties its
                // lifetime to the scene.
                pop_ = GameObject.Instantiate<CpGachaContentsListPop>(igscene_.GachaContentsListPopPrefab);
				pop_.AssignToScene(igscene_.Base);
				igscene_.Base.AddForeGroundCanvas(pop_);
                pop_.Closed();

                // The back key and the popup's close button both run this action, so they share
                // one close path.
                igscene_.Base.OverrideBackKeyAction(() =>
                {
                    igscene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
                    Close(on_close);
                });

                // The close button runs the scene's current back-key action, which is the one set
                // just above.
                pop_.OnClickCloseEvent += () =>
                {
                    igscene_.Base.BackKeyAction.Do();
                };
                // The lineup gacha must exist in the current master; g is used without a null
                // check.
                GachaInfo g = igscene_.GachaMaster.gachaOpenList.gachaList.Find(e => e.gacha_id == param.LineupGachaId);

                igscene_.Base.GetCommonLoading().Hide();
                pop_.Setup(g, res);
                // The attention text is visible only for gachas without box information.
                pop_.AttentionVisibility(g.boxInfo == null);
                pop_.Open();

                // お知らせの生存はシーンに一任する.
				pop_.gameObject.AddComponent<AutoDestroyer>();
            }
        }
#endregion

        protected class Lineup : CpStateBase
        {
            GachaLineup lineup_;

            /// <summary>
            /// The back key is set to OnClickClose first; on the popup path, GachaLineup replaces
            /// it with its own close action.
            /// </summary>
            public override void Enter()
            {
                CpGachaSceneFsm scene = Owner as CpGachaSceneFsm;

                // The Top state sends the lineup parameters with the LINEUP event.
                LineupParam param = Fsm.TransitionParameter as LineupParam;
                scene.OverrideBackKeyAction(OnClickClose);
                lineup_ = new GachaLineup(scene);
                lineup_.Open(param, OnClickClose);
            }

            /// <summary>
            /// Cancels pending sprite loads and plays the cancel sound, then returns to Top after
            /// the lineup closes.
            /// </summary>
            private void OnClickClose()
            {
                CpGachaSceneFsm scene = Owner as CpGachaSceneFsm;
                scene.CancelLoadSpriteAll();
                scene.PlaySE(CpSoundEnum.kCancelSoundId);
                lineup_.Close(() =>
                {
                    Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
                });
            }


            public override void Exit()
            {
            }
        }

        protected class History : CpStateBase
        {
            CpGachaSceneFsm scene_;

            /// <summary>
            /// History is a pushed scene; its callback sends this state back to Top.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpGachaSceneFsm;
                CpGachaHistorySceneFsm.CpGachaHistoryParam param = new CpGachaHistorySceneFsm.CpGachaHistoryParam()
                {
                    callback = OnClickClose
                };
                scene_.PushScene("GachaHistory", param);
            }

            private void OnClickClose()
            {
                Fsm.SendEvent((int)CpGachaSceneFsm.StateEvent.TOP);
            }

            public override void Exit()
            {
            }
        }

        /// <summary>
        /// Asset paths for equipment mode's default room and staging model. OnDestroy also unloads
        /// DEFAULT_BG_MODEL_PATH.
        /// </summary>
        public static readonly string DEFAULT_BG_MODEL_PATH = "AssetBundle://standard_eqgacha/Package/Standard/EQgacha/Gacha_room_rare.prefab";
        public static readonly string EQUPMENT_GACHA_MODEL_PATH = "AssetBundle://standard_eqgacha/Package/Standard/EQgacha/BG_Gacha.prefab";

        public static int UseCharacterIndex = 1;		// 特定キャラクターに専用の演出可能.

        #region レビュー依頼.
        /// <summary>
        /// PlayerPrefs key that is set to 1 once a review has been shown; any value other than 0
        /// blocks further requests.
        /// </summary>
        private const string GACHA_REVIEW_PREFS_KEY = "CpGachaSceneReviewPrefsKey";

        /// <summary>
        /// Session flag set by an S or better close-up and cleared at each draw.
        /// </summary>
        private bool review_flg_;
        private bool ReviewFlg
        {
            // A review is requested only if it was never recorded as done in PlayerPrefs and a
            // draw in this session set the flag.
            get { return PlayerPrefs.GetInt(GACHA_REVIEW_PREFS_KEY, 0) == 0 && review_flg_ ? true : false; }
            set { review_flg_ = value; }
        }

        /// <summary>
        /// Saves at once, so the review is not requested again in later sessions.
        /// </summary>
        private void Reviewed()
        {
            PlayerPrefs.SetInt(GACHA_REVIEW_PREFS_KEY, 1);
            PlayerPrefs.Save();
        }
        #endregion

        /// <summary>
        /// Starts at -1, the value meaning no page has been chosen.
        /// </summary>
        private int select_page_index_ = -1;
        private bool now_loading_;
        public bool NowModelLoading
        {
            get { return now_loading_; }
            set { now_loading_ = value; }
        }

        /// <summary>
        /// The equipment staging model, created once in SetGachaModel. PageList, Top and the
        /// equipment states use it without null checks.
        /// </summary>
        protected CpGachaStagingBinder  gacha_effect_model_;
        public CpGachaStagingBinder GachaEffectModel
        {
            get { return gacha_effect_model_; }
            set { gacha_effect_model_ = value; }
        }

        /// <summary>
        /// The equipment result being revealed: -1 before the first reveal, then 0 up to count - 1,
        /// and the count or more once all results are open.
        /// </summary>
        private int current_opened_idnex_;
        public int CurrentOpenedIndex
        {
            get { return current_opened_idnex_; }
            set { current_opened_idnex_ = value; }
        }

        #region レアエフェクト用.
        /// <summary>
        /// Overlay templates for SS and lower-rarity close-ups; their instances are created on
        /// first need and kept for the scene.
        /// </summary>
        [SerializeField]
        private GameObject rare_effect_ss_base;
        GameObject rare_effect_ss_;
        public GameObject RareEffectSSBase
        {
            get { return rare_effect_ss_base; }
        }
        public GameObject RareEffectSS
        {
            get { return rare_effect_ss_; }
            set { rare_effect_ss_ = value; }
        }

        [SerializeField]
        private GameObject rare_effect_d_base;
        GameObject rare_effect_d_;
        public GameObject RareEffectDBase
        {
            get { return rare_effect_d_base; }
        }
		public GameObject RareEffectD
		{
			get { return rare_effect_d_; }
			set { rare_effect_d_ = value; }
		}
        #endregion

        #region
        [TooltipAttribute("CommonAgreementWindowPrefab")]
        [SerializeField]
        private CpCommonAgreementPopup common_agreement_window_prefab_;
        CpCommonAgreementPopup common_agreement_ui_;		// 次回以降は使用しない.
                
        public CpCommonAgreementPopup CpCommonAgreementUIBase
        {
            get { return common_agreement_window_prefab_; }
        }

        public CpCommonAgreementPopup CpCommonAgreementUI
        {
            get { return common_agreement_ui_; }
            set { common_agreement_ui_ = value; }
        }
        #endregion

        /// <summary>
        /// Pending callback for the next mannequin build reported to the scene's listener. It runs
        /// once and is then cleared, whether the build succeeds or fails.
        /// </summary>
        private System.Action undo_equip_callback_;
        // 一時的にガチャ専用キャラクター内容に上書きする.
        private void BackupCharacterEquip(System.Action callback)
        {
            // Creates a hidden mannequin builder and reloads it with the user's appearance, with
            // this scene as the listener, so the callback runs when that build completes or fails.
            CpCharacterModelContainer container = CpCharacterModelContainer.Instance;
            List<CpModelBuilder> container_models = container.ListContainer;

            undo_equip_callback_ = callback;
			CpModelBuildingInfomation info = new CpModelBuildingInfomationAvatar();

            // The first container entry is taken as the user's model; its avatar is copied onto a
            // separate mannequin so the draw can swap gear without changing the player's own
            // model.
            CpModelBuilder user_model = container_models[0];
            // The tribe data supplies the mannequin's root bone, and the user's animator
            // controller is reused.
            TribeTable.TribeData tdata = TribeTableAccessor.GetTribeInfoAtTribeId(user_model.AvatarInfo.Tribe);
			modelbuilder_ = CpCharacterModelFactory.CreateCharacterModelBuilder(CpCharacterModelFactory.BuilderType.Equipment
			                                                    , "GachaMannequin", tdata.root_bone_, user_model.Character.ActiveAnimator.runtimeAnimatorController) as CpCharacterModelBuilder;

            // The mannequin stays hidden until a close-up shows it.
            modelbuilder_.Character.gameObject.SetActive(false);
			info.AvatarInfo.Copy(user_model.BuildingInformation.AvatarInfo);
            modelbuilder_.RequestReload(info, user_model, this);
        }

        private bool CheckReload(CpCharacterModelBuilder me, CpCharacterModelBuilder use)
        {
            return !me.AvatarInfo.Equals(use.AvatarInfo);
        }

        // 装備状態を戻す.
        protected void UndoCharacterEquip(System.Action callback = null)
        {
            // Stored before any early return so the build listener calls it when the reload
            // finishes.
            undo_equip_callback_ = callback;
            CpCharacterModelContainer container = CpCharacterModelContainer.Instance;
            // With no container, the callback runs immediately so the caller never waits for a
            // reload that will not happen.
            if (container == null)
            {  // ページ一覧戻りで消えたらAPI中の場合考慮が抜けるため.
                if (callback != null)
                {
                    callback();
                }
                return;
            }

			if (this.modelbuilder_ != null && this.modelbuilder_.Character != null)
            {
				this.modelbuilder_.Character.gameObject.SetActive(false);
				Transform ot = this.modelbuilder_.Character.transform;
				ot.SetParent(null);
				// The character is detached and reset to the origin before it is reloaded with the
				// current character's equipment.
				ot.position = Vector3.zero;
				ot.localPosition = Vector3.zero;
				ot.rotation = Quaternion.identity;
				this.UpdateCharacterMotion(this.modelbuilder_ as CpCharacterModelBuilder);

				this.modelbuilder_.RequestReload(container.CreateModelBuildInfo(this.GetGameMain().UserInfo.CurrentCharacter), this.modelbuilder_, this);
            }
        }

        /// <summary>
        /// Order of teardown: base teardown, the backgrounds, the undo build with destruction held
        /// until it finishes, the mannequin, the asset unloads and finally the glow camera.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.DestroyBgModel();
            this.DestroyDefaultBgModel();

            // The scene is kept alive until the undo reload completes; the callback then allows
            // destruction.
            this.DontDestroy();
            this.UndoCharacterEquip(() =>
            {
                // 呼び出し時には関数が終了している為、この時点で消せるはず.
                AbleDestroy();
            });

			if (this.modelbuilder_ != null)
			{
				this.modelbuilder_.DestroyModel();
               	this.modelbuilder_ = null;
			}

			// Unloads the default room path and every page background path recorded by
			// LoadBgModel, then forgets the list.
			if(GetResourceManager() != null)
			{
				// レジストリは登録し直し.
				GetResourceManager().Unload(DEFAULT_BG_MODEL_PATH);

				if(LoadedModelUris != null)
				{
					foreach(var uri in LoadedModelUris)
					{
						GetResourceManager().Unload(uri);
					}
				}
			}
			LoadedModelUris = null;

			gacha_stage_base_ = null;

			this.ReleaseGlowCamera();
		}

        /// <summary>
        /// Destroys the page background together with its material copies, and every ability-mode
        /// object. Each part is null-checked, so the method can run in either mode and more than
        /// once.
        /// </summary>
        public void DestroyBgModel()
        {
            if (GachaBackground != null)
            {
                MeshRenderer[] m_renderer = GachaBackground.GetComponentsInChildren<MeshRenderer>(true);

                for(int i = 0; i < m_renderer.Length; i++)
                {
                    if (m_renderer[i] == null)
                        continue;
                    // Each MeshRenderer.materials access returns instantiated copies; the loop
                    // destroys them so they do not outlive the object.
                    for (int m = 0; m < m_renderer[i].materials.Length; m++)
                    {
						if(m_renderer[i].materials[m] != null)
						{
							Destroy(m_renderer[i].materials[m]);
						}
                    }
                }

                GameObject.Destroy(GachaBackground);
                GachaBackground = null;
            }

            // The ability background, the close-up panel and the ability result UI are destroyed
            // together, so switching to ability mode rebuilds all three.
            if (bg_manipulator_ != null)
            {
                GameObject.DestroyObject(bg_manipulator_.gameObject);
                bg_manipulator_ = null;
            }
            if (new_manipulator_ != null)
            {
                GameObject.DestroyObject(new_manipulator_.gameObject);
                new_manipulator_ = null;
            }

            // The ability result UI is destroyed with the backgrounds, so switching modes creates
            // it again in InitAbilityGacha.
            if (gacha_result_ != null)
            {
                GameObject.DestroyObject(gacha_result_.gameObject);
                gacha_result_ = null;
            }
        }

        /// <summary>
        /// Destroys the default room and its material copies in the same way; the next equipment
        /// init loads it again.
        /// </summary>
        public void DestroyDefaultBgModel()
        {
            if (DefaultBackground != null)
            {
                var m_renderer = DefaultBackground.GetComponentsInChildren<MeshRenderer>(true);
                for (int i = 0; i < m_renderer.Length; i++)
                {
                    if (m_renderer[i] == null)
                        continue;
                    for (int m = 0; m < m_renderer[i].materials.Length; m++)
                    {
						if(m_renderer[i].materials[m] != null)
						{
							Destroy(m_renderer[i].materials[m]);
						}
                    }
                }
                GameObject.Destroy(DefaultBackground);
                DefaultBackground = null;
            }
        }

        /// <summary>
        /// Scene-level listener for mannequin builds: it hides and detaches the built character,
        /// refreshes the glow copy of the player, and then runs the pending callback once.
        /// </summary>
        public void OnComplete_CharacterModelBuild(object user_data)
        {
            if (user_data == null)
            {
                return;
            }
            // A null character ends the method early, and undo_equip_callback_ stays pending.
            CpCharacterModelBuilder model_builder = (CpCharacterModelBuilder)user_data;
            SELLEVIK.Chopin.Graphic.CpCharacter character = model_builder.Character;
            if (character == null)
            {
                return;
            }
            character.gameObject.SetActive(false);
            character.transform.SetParent(null);
            character.transform.localScale = Vector3.one;

			// The glow copy of the player is rebuilt from the fresh character.
			this.ReloadGlowScene_Player (character.gameObject);

            model_builder.UpdateWhenOffScreen = false;
            // Runs the pending callback once; later builds find it null unless a new one has been
            // stored.
            if(undo_equip_callback_ != null)
            {
                undo_equip_callback_();
                undo_equip_callback_ = null;
            }
        }

        /// <summary>
        /// A failed build still runs the pending callback, so callers waiting on it always
        /// continue.
        /// </summary>
        public void OnFaild_CharacterModelBuild(object user_data)
        {
            if (undo_equip_callback_ != null)
            {
                undo_equip_callback_();
                undo_equip_callback_ = null;
            }
        }


		/// <summary>
		/// Holds a gacha id, an equipment id and an element, which starts as INVALID.
		/// </summary>
		public class GachaPickupData
		{
			public int gacha_id;
			public int equipment_id;
			public EnumDefine.Element element = EnumDefine.Element.INVALID;
			public int a1;
			public int a2;
		}

		public List<GachaPickupData> GachaPickupDataList { get; set; }
        #region ガチャモデルロード周り.
		/// <summary>
		/// Created on the first add; duplicate paths are kept.
		/// </summary>
		private List<string> loaded_model_uris_;
		public List<string> LoadedModelUris
		{
			set { loaded_model_uris_ = value; }
			get { return loaded_model_uris_; }
		}

		/// <summary>
		/// Records a requested background path for OnDestroy to unload.
		/// </summary>
		public void SetLoadedModel(string uri)
		{
			if(loaded_model_uris_ == null)
			{
				loaded_model_uris_ = new List<string>();
			}
			loaded_model_uris_.Add(uri);
		}

        #endregion


		/// <summary>
		/// use_character is always true here, so the player glow model is always shown.
		/// </summary>
		protected override void SetupGlowScene()
		{
            bool use_character = true;

			ApplySceneGlowSettings(CpPostGlow.SceneType.Gacha);
			ShowGlowModels(use_character, PostGlow.ModelType.Player);
		}


		/// <summary>
		/// Rebuilds the player glow model from the given object, without updating its position or
		/// rotation.
		/// </summary>
		public void ReloadGlowScene_Player(GameObject goRootPlayer)
		{
			bool isPositionUpdate = false;
			bool isRotationUpdate = false;
			ReloadGlowModels(goRootPlayer,  isPositionUpdate, isRotationUpdate, PostGlow.ModelType.Player);
		}
	}
}
