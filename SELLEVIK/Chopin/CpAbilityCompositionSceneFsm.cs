/*
 * Runs the ability inheritance screen as a state machine: the player picks a base weapon, then a
 * material weapon whose slot-1 ability is to be copied, confirms, and sends the request to the
 * server. On a successful response the local currency, items and equipment lists are updated and a
 * blacksmith effect with a result panel is played. The nested state classes share the owner's
 * BaseEquip, MaterialEquip and currentSort fields and the lazily created UI instances. They move
 * only by sending events through the table built in InitStateTableImpl_. Each state attaches its
 * input handlers after its UI has opened and detaches them before any popup or transition, then
 * clears its references in Dispose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    ///
    /// @brief  [シーン]  アビリティ継承
    ///
    public class CpAbilityCompositionSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// @name Inner Member
        /// @{

        /// ベース装備
        CpEquipmentStatusInfo mBaseEquip;

        /// 素材装備
        CpEquipmentStatusInfo mMaterialEquip;

        /// <summary>
        /// Inspector-assigned prefab for the equipment list; SelectBaseUI instantiates it only
        /// once, on first access, and caches the instance.
        /// </summary>
        [SerializeField]
        GameObject mSelectBaseUIPrefab;

        // ベース装備選択
        CpAbilityCompositionSelectBase mSelectBaseUI;

        /// <summary>
        /// ソートポップアップUIのPrefab
        /// </summary>
        [SerializeField]
        GameObject mSortPopUIPrefab;
        /// <summary>
        /// ソートポップアップUI
        /// </summary>
        CpSortPopup mSortPopUI;

        /// メインUIプレハブ
        [SerializeField]
        GameObject mMainUIPrefab;

        /// メインUI
        CpAbilityCompositionMainUI mMainUI;

        /// <summary>
        /// Prefab for the skip button shown while the inheritance effect plays; EffectSkipUI
        /// instantiates it onto the foreground canvas.
        /// </summary>
        [SerializeField]
        GameObject mSkipUIPrefab;

        /// <summary>
        /// Cached skip button instance; unlike the other lazily created UIs it is not closed right
        /// after creation, because the Result state calls SetUp and Open on it directly.
        /// </summary>
        CpStrengtheningEffectSkip mEffectSkipUI;

        /// <summary>
        /// Prefab for the panel that shows the base weapon after inheritance; ResultUI instantiates
        /// it onto the foreground canvas.
        /// </summary>
        [SerializeField]
        GameObject mResultUIPrefab;

        /// <summary>
        /// Cached result panel, created closed and opened by Result.Update once the effect
        /// animation has ended.
        /// </summary>
        CpAbilityCompositionResultUI mResultUI;

        /// <summary>
        /// Written by a list state just before it sends GOTO_SORT_POPUP; SortPop reads it to pick
        /// which saved sort setting to edit and which state to return to. It stays NONE until the
        /// first sort tap.
        /// </summary>
        SortType currentSort = SortType.NONE;

        /// <summary>
        /// Cached sort and filter settings for the two lists; null means not yet read from local
        /// data, see SortBase and SortMaterial.
        /// </summary>
        CpSortAndFilterInfo sort_info_base_ = null;
        CpSortAndFilterInfo sort_info_material_ = null;

        /// <summary>
        /// Event flag key checked when the base list first opens; while the flag is unset, the
        /// tutorial popup is shown before input is enabled.
        /// </summary>
        readonly string SUB_TUTO_KEY = "TUTORIAL_ABILITY_INHERITANCE";

        /// @}

        /// @name Property
        /// @{
        public CpEquipmentStatusInfo BaseEquip
        {
            get
            {
                return mBaseEquip;
            }
            set
            {
                // Assigned by SelectBaseEquipment when a weapon is confirmed and cleared by Idle
                // on back or base-icon tap; while it is non-null, SelectBaseEquipment.Enter skips
                // straight to Idle.
                mBaseEquip = value;
            }
        }
        public CpEquipmentStatusInfo MaterialEquip
        {
            get
            {
                return mMaterialEquip;
            }
            set
            {
                // Assigned by SelectMaterial on confirmation and cleared by Idle on back, on
                // base-icon tap, or when the weapon turns out to be a favorite after a detail
                // view. OnCompleteConnection reads its slot-1 ability and removes it from the
                // containers.
                mMaterialEquip = value;
            }
        }
        public CpAbilityCompositionSelectBase SelectBaseUI
        {
            get
            {
                // Created on first access and added to the main canvas in closed form; base and
                // material selection share this one instance.
                if (mSelectBaseUI == null)
                {
                    // The prefab root must carry the component; GetComponent would otherwise give
                    // null and the AddUI call on the next line would fail.
                    mSelectBaseUI = Instantiate(mSelectBaseUIPrefab).GetComponent<CpAbilityCompositionSelectBase>();
                    // The list is parented to the canvas named "Canvas", the same one as MainUI;
                    // the sort popup, skip button and result panel go to the foreground canvas
                    // instead.
                    GetCanvas("Canvas").AddUI(mSelectBaseUI.gameObject);
                    mSelectBaseUI.Closed();
                }
                return mSelectBaseUI;
            }
        }

        public CpSortPopup SortPopUI
        {
            get
            {
                if (mSortPopUI == null)
                {
                    // Same lazy pattern as SelectBaseUI, but the popup is placed on the foreground
                    // canvas so it draws over the lists.
                    mSortPopUI = Instantiate(mSortPopUIPrefab).GetComponent<CpSortPopup>();
                    AddForeGroundCanvas(mSortPopUI);
                    // Created closed; SortPop.Enter calls SetUp and Open on every entry.
                    mSortPopUI.Closed();
                }
                return mSortPopUI;
            }
        }

        public CpAbilityCompositionMainUI MainUI
        {
            get
            {
                if (mMainUI == null)
                {
                    // The main inheritance panel is created once and reused on every Idle entry,
                    // where SetUp refills it from the current base and material.
                    mMainUI = Instantiate(mMainUIPrefab).GetComponent<CpAbilityCompositionMainUI>();
                    GetCanvas("Canvas").AddUI(mMainUI.gameObject);
                    mMainUI.Closed();
                }
                return mMainUI;
            }
        }

        public CpStrengtheningEffectSkip EffectSkipUI
        {
            get
            {
                if (mEffectSkipUI == null)
                {
                    // Placed on the foreground canvas so the skip button sits above the effect and
                    // the other UI.
                    mEffectSkipUI = Instantiate(mSkipUIPrefab).GetComponent<CpStrengtheningEffectSkip>();
                    AddForeGroundCanvas(mEffectSkipUI);
                }
                return mEffectSkipUI;
            }
        }

        public CpAbilityCompositionResultUI ResultUI
        {
            get
            {
                if (mResultUI == null)
                {
                    // The result panel also goes to the foreground canvas; Result.Enter sets it up
                    // with the base weapon before the effect starts.
                    mResultUI = Instantiate(mResultUIPrefab).GetComponent<CpAbilityCompositionResultUI>();
                    AddForeGroundCanvas(mResultUI);
                    // Closed at creation; Result.Enter calls Closed again after SetUp and before
                    // the panel is opened in Update.
                    mResultUI.Close();
                }
                return mResultUI;
            }
        }

        public CpSortAndFilterInfo SortBase
        {
            get
            {
                // Loaded from local data on first read; the setter writes back to local data and
                // saves it.
                if (sort_info_base_ == null)
                {
                    // If local data itself holds null, the cache stays null and the next read goes
                    // back to local data again.
                    sort_info_base_ = GetGameMain().LocalData.SortAcBase;
                }
                return sort_info_base_;
            }
            set
            {
                sort_info_base_ = value;
                // Every assignment, including one from the sort popup's OK, is written into local
                // data and saved right away, so the chosen sort survives leaving the scene.
                GetGameMain().LocalData.SortAcBase = value;
                GetGameMain().SaveLocalData();
            }
        }

        public CpSortAndFilterInfo SortMaterial
        {
            get
            {
                if (sort_info_material_ == null)
                {
                    // Material list settings are stored apart from the base list settings, so the
                    // two lists can sort and filter differently.
                    sort_info_material_ = GetGameMain().LocalData.SortAcMaterial;
                }
                return sort_info_material_;
            }
            set
            {
                // Mirrors the SortBase setter: updates the cache, local data and the saved copy in
                // one step.
                sort_info_material_ = value;
                GetGameMain().LocalData.SortAcMaterial = value;
                GetGameMain().SaveLocalData();
            }
        }
        /// @}

        /// @name Method
        /// @{

        // ---------------------------------
        /// @brief  ステートテーブル定義
        // ---------------------------------
        protected override void InitStateTableImpl_()
        {
            // 初期化
            state_machine_.AddTransition<Initialize, SelectBaseEquipment>((int)StateEvent.Finished);

            // ベース選択
            state_machine_.AddTransition<SelectBaseEquipment, Idle>((int)StateEvent.Finished);

            // アイドル
            state_machine_.AddTransition<Idle, SelectMaterial>((int)StateEvent.Material);
            // Exec is sent only after the server confirms and local state is updated.
            state_machine_.AddTransition<Idle, Result>((int)StateEvent.Exec);
            // BACK is sent by Idle when its back handler runs with no material set; it also clears
            // BaseEquip, so SelectBaseEquipment shows the list instead of skipping to Idle.
            state_machine_.AddTransition<Idle, SelectBaseEquipment>((int)StateEvent.BACK);

            // 素材選択
            state_machine_.AddTransition<SelectMaterial, Idle>((int)StateEvent.Finished);

            // 結果
            state_machine_.AddTransition<Result, ExitScene>((int)StateEvent.Finished);

            // 戻る
            state_machine_.AddTransition<SelectBaseEquipment, ExitScene>(-100);
            // -100 is the back event, sent by the back handlers; from Idle it returns to base
            // selection, from material selection to Idle.
            state_machine_.AddTransition<Idle, SelectBaseEquipment>(-100);
            // Backing out of the material list returns to Idle and leaves MaterialEquip as it was;
            // for example, a material chosen earlier is still shown when the player opens the list
            // and backs out again.
            state_machine_.AddTransition<SelectMaterial, Idle>(-100);

            // ソートポップアップ
            state_machine_.AddTransition<SelectBaseEquipment, SortPop>((int)StateEvent.GOTO_SORT_POPUP);
            // Both list states can open the same SortPop state; currentSort, set just before this
            // event, tells SortPop where it came from.
            state_machine_.AddTransition<SelectMaterial, SortPop>((int)StateEvent.GOTO_SORT_POPUP);
            // Returning to SelectBaseEquipment with BaseEquip still null rebuilds the base list
            // with the new SortBase settings.
            state_machine_.AddTransition<SortPop, SelectBaseEquipment>((int)StateEvent.Finished);
            // Returning to SelectMaterial rebuilds the material list with the new SortMaterial
            // settings; since the shared list UI is still open, its handlers are attached at once.
            state_machine_.AddTransition<SortPop, SelectMaterial>((int)StateEvent.Material);


            // エントリーステートの設定
            state_machine_.SetStartState<Initialize>();
        }
        /// @}

        #region CpAbilityCompositionSceneFsm.State
        /// @name CpAbilityCompositionSceneFsm.State
        /// @{
        // ---------------------------------
        /// @brief  初期化
        // ---------------------------------
        private class Initialize : StateBase
        {
            /// <summary>
            /// The owner and the list UI are held only until the delayed coroutine has finished;
            /// Dispose then clears both.
            /// </summary>
            CpAbilityCompositionSceneFsm pFsm = null;
            CpAbilityCompositionSelectBase pSelectBaseUI = null;
            public override void Enter()
            {
                // Owner is the scene FSM that built this state table, so the cast gives access to
                // its UI properties and equipment fields.
                pFsm = Owner as CpAbilityCompositionSceneFsm;

                // Footer buttons stay disabled until SelectBaseEquipment's fade-in finishes and
                // re-enables them.
                pFsm.GetFooter().AllButtonEnable = false;

                // The canvas stays disabled until the end of the first frame, so the newly created
                // UI is not shown before its initial layout.
                pFsm.Canvas.CanvasEnable = false;

                // Called here, before any later state uses ChangeTitlePanel or
                // SceneTitleBinderScript.
                pFsm.InstantiateTitlePanel();

                //インスタンスを取得
                pSelectBaseUI = pFsm.SelectBaseUI;

                // Leaving the list closed makes the first SelectBaseEquipment.Enter take its Open
                // path, which is where the tutorial flag is checked.
                pSelectBaseUI.Closed();
                // Deactivated so the list is not visible while the canvas is still being
                // re-enabled.
                pSelectBaseUI.SetActive(false);

                // The state change happens inside the coroutine, after a frame, so Enter returns
                // with the machine still in Initialize.
                pFsm.StartCoroutineCall(DelayChangeState());
            }

            IEnumerator DelayChangeState()
            {
                // Waiting to the end of the frame lets the instantiated UI lay out before it is
                // shown.
                yield return new WaitForEndOfFrame();

                // The list is reactivated before the canvas is enabled, so it is in place on the
                // first visible frame.
                pSelectBaseUI.SetActive(true);

                pFsm.Canvas.CanvasEnable = true;
                // References are cleared before the event is sent, so nothing from this state is
                // kept after the transition to base selection.
                Dispose();
                // Finished moves to SelectBaseEquipment, which builds and opens the base list.
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            void Dispose()
            {
                pFsm = null;
                pSelectBaseUI = null;
            }
        }

        // ---------------------------------
        /// @brief  ベース選択
        // ---------------------------------
        private class SelectBaseEquipment : StateBase
        {
            /// <summary>
            /// References are taken in Enter and cleared in Dispose; they stay null when Enter
            /// skips straight to Idle because a base is already set.
            /// </summary>
            CpAbilityCompositionSceneFsm pFsm = null;
            /// <summary>
            /// The highlighted weapon waiting for a second tap; it is reset to null on every entry
            /// so the first tap after entry only highlights.
            /// </summary>
            CpEquipmentStatusInfo pSelectedEquip = null;
            CpAbilityCompositionSelectBase pSelectBaseUI = null;
            public override void Enter()
            {
                // Entry can come from Initialize, from SortPop, or from Idle after BaseEquip has
                // been cleared.
                pFsm = Owner as CpAbilityCompositionSceneFsm;

                // When returning from Idle with a base still set, for example after material
                // selection backs out, the list is skipped and the state moves straight to Idle.
                if (pFsm.BaseEquip != null)
                {
                    // Finished goes to Idle; the list UI is not touched and no handlers are
                    // attached on this path.
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }

                //インスタンスを取得
                pSelectBaseUI = pFsm.SelectBaseUI;

                // あらかじめアビリティ継承に使用できるか確認してる
                List<CpEquipmentStatusInfo> equip_list = pFsm.SortBase.ExecSortAndFilter(pFsm.GetGameMain().EquipmentContainer.List,
                                                                                        pFsm.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value,
                                                                                        pFsm.GetGameMain().UserInfo.CurrentCharacter.SubJobId.Value);

                //IL2CPP対応でIEnumerableをCopyできないバグnew List<T>（IEnumerable<T>）もできないので追加
                IEnumerable<CpEquipmentStatusInfo> equipTmp = equip_list.Where(x => x.EquipmentKind == EnumDefine.EQUIPMENT_KIND.WEAPON &&
                                                                                    x.EquipmentKindPos == EnumDefine.EQUIPMENT_KIND_POS.WEAPON);
                // The filter is materialised with ToList, because of an IL2CPP problem with
                // copying an IEnumerable and with new List<T>(IEnumerable<T>).
                equip_list = equipTmp.ToList();

                // Each candidate is updated in place, so the state computed here stays on the
                // equipment objects after the list closes.
                foreach (CpEquipmentStatusInfo equip in equip_list)
                {
                    // Each weapon is checked against the item container before the list is shown,
                    // so the cells can reflect whether the player has the materials.
                    equip.CheckMaterialsForAbilityComposition(pFsm.GetGameMain().ItemContainer);
                }

                // The list is passed by ref, so SetUpEquipType may replace it; SetUp below
                // receives whatever list it leaves.
                pFsm.SetUpEquipType(ref equip_list);

                // The title text switches between the base and material selection titles as the
                // states change, using one title panel.
                pFsm.ChangeTitlePanel("アビリティ継承 ベース選択");
                // The title panel may already be open when returning from the sort popup or from
                // Idle, so Open is called only when it is closed.
                if (!pFsm.SceneTitleBinderScript.IsOpened)
                {
                    pFsm.SceneTitleBinderScript.Open();
                }

                // The shared list is refilled with the current equipment count and the user's
                // maximum, and SortType.BASE selects its base mode; SelectMaterial makes the same
                // call with SortType.MATERIAL.
                pSelectBaseUI.SetUp(equip_list,
                                     pFsm.GetGameMain().EquipmentContainer.EquipmentCount,
                                     pFsm.GetGameMain().UserInfo.MaxEquipmentCount,
                                     SortType.BASE);

                // Clears any highlight left from an earlier visit together with the state's own
                // selection, so both agree that nothing is selected.
                pSelectBaseUI.CurrentSelected(null);
                pSelectedEquip = null;

                // Moving the list to the last sibling makes it draw above the main panel, which
                // sits on the same canvas.
                pSelectBaseUI.GetComponent<RectTransform>().SetAsLastSibling();

                // Handlers are removed first so re-entering this state never subscribes the same
                // delegates twice with +=.
                ClearEvent();
                if (!pSelectBaseUI.IsOpened)
                {
                    // The callback runs when the open finishes, so handlers are never attached
                    // while the list is still animating in.
                    pSelectBaseUI.Open(() => {

                        // On first use the tutorial is shown and its flag is saved to the server;
                        // input is enabled only if the save succeeds, so a failed save leaves the
                        // list without handlers.
                        if (!CpGameEventFlagAccessor.GetFlag(pFsm.SUB_TUTO_KEY))
                        {
                            // The tutorial popup's callback runs when the player dismisses it;
                            // only then does the flag save begin.
                            pFsm.ShowTutorialPopup(pFsm.SUB_TUTO_KEY, () => {

                                // A translucent communicating overlay blocks input while the flag
                                // save request is in flight.
                                pFsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

                                // The flag is set locally before the save request, so later checks
                                // in this session already see it as set.
                                CpGameEventFlagAccessor.SetFlag(pFsm.SUB_TUTO_KEY, true);
                                pFsm.RequestEventFlgSave((success, message) =>
                                {
                                    pFsm.GetCommonLoading().Hide();
                                    if (success)
                                    {

                                        // Input is restored only on a successful save; on failure
                                        // the overlay is hidden but the list keeps no handlers.
                                        AddEvent();
                                    }
                                });
                            });

                            return;
                        }

                        // The tutorial has already been seen, so input is enabled as soon as the
                        // list has opened.
                        AddEvent();
                    });
                }
                else
                {
                    // The list is already open, for example after the sort popup, so handlers are
                    // attached immediately.
                    AddEvent();
                }

                //フェードインをヘッダーフッターのボタン制御の後に変更
                pFsm.FadeIn(() => {
                    pFsm.GetFooter().AllButtonEnable = true;
                    pFsm.GetHeader().SetInputGuard(false);
                });

            }

            /// <summary>
            /// Every path that calls ClearEvent before showing a popup calls this again when the
            /// popup closes, through ClosedDetailUI or the tutorial save callback.
            /// </summary>
            void AddEvent()
            {
                pFsm.SetOnPressBackKeyCallback(OnClickBackScene);
                pSelectBaseUI.ChoicedEvent += OnSelectedEquipment;
                pSelectBaseUI.OnLongTapEvent += OnLongTapCell;
                pSelectBaseUI.SortBtnEvent += OnTapSort;
                pSelectBaseUI.OnTapChangeViewModeEvent += OnTapChangeViewMode;
                pSelectBaseUI.HelpBtnEvent += OnTapHelp;
            }

            /// <summary>
            /// Removing a handler that was never added has no effect, so this can run before the
            /// first AddEvent.
            /// </summary>
            void ClearEvent()
            {
                pFsm.SetOnPressBackKeyCallback(null);
                pSelectBaseUI.ChoicedEvent -= OnSelectedEquipment;
                pSelectBaseUI.OnLongTapEvent -= OnLongTapCell;
                pSelectBaseUI.SortBtnEvent -= OnTapSort;
                pSelectBaseUI.OnTapChangeViewModeEvent -= OnTapChangeViewMode;
                pSelectBaseUI.HelpBtnEvent -= OnTapHelp;
            }

            /// <summary>
            /// 選択アイコンがクリック
            /// </summary>
            void OnSelectedEquipment(CpEquipmentStatusInfo _selected)
            {
                // The confirm sound is played on both the highlighting tap and the confirming tap.
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                // A second tap on the already selected cell confirms it; the first tap only
                // highlights it.
                if (pSelectedEquip == _selected)
                {
                    ExecuteChoicedEquip(pSelectedEquip);
                    return;
                }

                // A tap on a different cell moves the highlight without confirming; for example,
                // tapping A, then B, then B again confirms B.
                pSelectedEquip = _selected;
                pSelectBaseUI.Select(pSelectedEquip);
            }

            /// <summary>
            /// OKボタンが押された
            /// </summary>
            void OnPressedButton()
            {
                // Confirms the highlighted weapon; with nothing highlighted it returns without
                // sound or state change.
                if (pSelectedEquip == null)
                {
                    return;
                }
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                ExecuteChoicedEquip(pSelectedEquip);
            }

            void ExecuteChoicedEquip(CpEquipmentStatusInfo _equip)
            {
                // Handlers are removed before the close animation so taps during it cannot fire a
                // second transition.
                ClearEvent();
                // BaseEquip is set before the close animation, so Idle.Enter can read it as soon
                // as the transition happens.
                pFsm.BaseEquip = _equip;
                // 一覧の処理が終わったら
                pSelectBaseUI.Close(() =>
                    {
                        // Dispose clears the handlers again and the references; the close callback
                        // still holds Fsm for the event.
                        Dispose();
                        Fsm.SendEvent((int)StateEvent.Finished);
                    });
            }

            /// <summary>
            /// Handlers are cleared while the help is shown and restored through ClosedDetailUI
            /// when it closes.
            /// </summary>
            private void OnTapHelp()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                ClearEvent();

                pFsm.ShowHelpDetail(CpHelpMasterAccessor.HelpType.ABILITY_COMPOSITE_BASE, () =>
                {
                    ClosedDetailUI();
                });
            }

            /// <summary>
            /// Long tap opens the equipment detail only when CpMyEquipmentSceneFsm.Opened is false;
            /// otherwise the tap is ignored and the handlers stay attached.
            /// </summary>
            private void OnLongTapCell(CpEquipmentStatusInfo _status)
            {
                if (!CpMyEquipmentSceneFsm.Opened)
                {
                    ClearEvent();
                    pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                    pFsm.ShowEquipmentDetail(_status, () =>
                    {
                        ClosedDetailUI();
                    });
                }
            }

            /// <summary>
            /// The list is laid out again before input returns, since the detail view may have
            /// changed how the cells are shown.
            /// </summary>
            private void ClosedDetailUI()
            {
                pSelectBaseUI.ReLayout();
                AddEvent();
            }

            /// <summary>
            /// ソートボタンが押された
            /// </summary>
            void OnTapSort()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                // Marks the base list as the source, so SortPop edits SortBase and returns with
                // Finished.
                pFsm.currentSort = SortType.BASE;

                Fsm.SendEvent((int)StateEvent.GOTO_SORT_POPUP);
            }

            /// <summary>
            /// ビュータイプ変更ボタンが押された
            /// </summary>
            void OnTapChangeViewMode()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                // Toggles the list's display mode in place; no state change or rebuild happens.
                pSelectBaseUI.ChangeViewType();
            }

            void OnClickBackScene()
            {
                pFsm.PlaySE(CpSoundEnum.kCancelSoundId);

                // Close is called without a callback, so the back event is sent right away and
                // ExitScene's fade-out runs while the list closes.
                pSelectBaseUI.Close();
                Dispose();
                // -100 from this state leads to ExitScene, which fades out and pops the scene.
                Fsm.SendEvent(-100);
            }

            /// <summary>
            /// ClearEvent runs first because it reads pFsm and pSelectBaseUI, which are nulled
            /// right after.
            /// </summary>
            void Dispose()
            {
                ClearEvent();

                pFsm = null;
                pSelectedEquip = null;
                pSelectBaseUI = null;
            }
        }

        // ---------------------------------
        /// @brief  アイドル
        // ---------------------------------
        private class Idle : StateBase
        {
            /// <summary>
            /// Idle holds the owner and the main panel only between Enter and Dispose.
            /// </summary>
            CpAbilityCompositionSceneFsm pFsm = null;
            CpAbilityCompositionMainUI pMainUI = null;
            public override void Enter()
            {
                pFsm = Owner as CpAbilityCompositionSceneFsm;
                // Reading the property creates the panel on first entry; later entries reuse it.
                pMainUI = pFsm.MainUI;
                // MaterialEquip is null on the first entry after base selection, and is set when
                // returning from the material list with a choice.
                pMainUI.SetUp(pFsm.GetMasterData(),
                              pFsm.BaseEquip,
                              pFsm.MaterialEquip,
                              pFsm.GetGameMain().UserInfo,
                              pFsm.GetGameMain().ItemContainer,
                              pFsm.GetGameMain().EquipmentContainer);

                // Closed and deactivated here, then reactivated one frame later in DelayActive so
                // the new setup is laid out first.
                pMainUI.Closed();
                pMainUI.SetActive(false);

                // Brings the main panel above the list UI that shares its canvas.
                pMainUI.GetComponent<RectTransform>().SetAsLastSibling();

                pFsm.ChangeTitlePanel("アビリティ継承");
                pFsm.SceneTitleBinderScript.Open();

                // Runs on the owner, so the coroutine continues after Enter returns.
                pFsm.StartCoroutine(DelayActive());
            }

            IEnumerator DelayActive()
            {
                yield return new WaitForEndOfFrame();

                pMainUI.SetActive(true);
                // The animation is prepared before Open is called, so the panel opens with it.
                pMainUI.SetAnimation();

                // Handlers are attached only after the open animation completes, so input during
                // the animation is ignored.
                pMainUI.Open(() =>
                    {
                        AddEvent();
                    });
            }

            void OnPressedMaterial()
            {
                // Handlers are cleared before the close animation so no second tap can fire during
                // it.
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                ClearEvent();
                pMainUI.Close(() =>
                    {
                        // Dispose runs in the close callback; the Material event then takes the
                        // player to SelectMaterial with the current base.
                        Dispose();
                        // 素材選択へ
                        Fsm.SendEvent((int)StateEvent.Material);
                    });
            }
            /// <summary>
            /// Asks for confirmation and, if the player accepts, sends the inheritance request;
            /// handlers stay cleared until the popup's cancel or the response handling restores
            /// them.
            /// </summary>
            void OnPressedButton()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                ClearEvent();

                // The warning that the material weapon will be lost is always shown; the slot 2
                // warning is appended below when it applies.
                string comment = "本当にアビリティ継承を実行しますか？\n\n" +
                                   "<color=#6B0707FF>素材となった武器は消失されます</color>";

                // Index 1 is the second ability slot; a value above 0 means it is occupied and
                // will be replaced.
                if (pFsm.BaseEquip.AbilityStatusIdList[1] > 0)
                {
                    comment += "\n<color=#6B0707FF>スロット２のアビリティが上書きされます</color>";
                }

                // The first callback runs on "継承する" and sends the request; the second runs on
                // "キャンセル" and only restores input.
                pFsm.ShowCommonPopS2Btn("アビリティ継承確認",
                                        comment,
                                        () =>
                                        {
                                            // The overlay is shown before the request and hidden
                                            // first thing in the response callback, before the
                                            // result is examined.
                                            pFsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent,CpCommonLoading.CpStateTextType.Communicating);

                                            // DoRequest takes one callback to fill the request and
                                            // one to receive the response; the response may be
                                            // null, which OnCompleteConnection handles.
                                            GenericClient<AbilityCompositionRequest, AbilityCompositionResponse>.DoRequest(
                                                (AbilityCompositionRequest req) =>
                                                {
                                                    // Both equipment are sent by container index, so the
                                                    // container must not change between confirmation and
                                                    // the response.
                                                    req.base_equip_index = pFsm.GetGameMain().EquipmentContainer.GetContainerIndex(pFsm.BaseEquip);
                                                    // GetContainerIndex is called with both the base and
                                                    // the material, so both must still be in the
                                                    // equipment container at this point.
                                                    req.material_index = pFsm.GetGameMain().EquipmentContainer.GetContainerIndex(pFsm.MaterialEquip);
                                                },
                                                (AbilityCompositionResponse res) =>
                                                {
                                                    pFsm.GetCommonLoading().Hide();

                                                    // Local state changes only inside
                                                    // OnCompleteConnection, after the server's answer.
                                                    OnCompleteConnection(res);
                                                });
                                        },
                                        () =>
                                        {

                                            // Cancelling restores the handlers, so the panel
                                            // accepts input again with the selection unchanged.
                                            AddEvent();
                                        },
                                        "継承する", "キャンセル",false);
            }

            /// <summary>
            /// Handlers are assigned with = instead of +=, so calling this twice replaces them and
            /// never stacks duplicates.
            /// </summary>
            void AddEvent()
            {
                pFsm.SetOnPressBackKeyCallback(OnClickBackScene);
                pMainUI.OnClickOkEvent = OnPressedButton;
                pMainUI.OnClickSelectEvent = OnPressedMaterial;
                pMainUI.OnLongTapBaseIconEvent = OnLongTapBaseIcon;
                pMainUI.OnLongTapMaterialIconEvent = OnLongTapMaterialIcon;
                pMainUI.OnLongTapMateria = OnLongTapMateria;
                pMainUI.OnTapHelp = OnTapHelp;
                pMainUI.OnClickBaseIconCallback = OnTapBaseIcon;
            }

            /// <summary>
            /// Setting each callback to null detaches it, so taps on the panel do nothing until
            /// AddEvent runs again.
            /// </summary>
            void ClearEvent()
            {
                pFsm.SetOnPressBackKeyCallback(null);
                pMainUI.OnClickOkEvent = null;
                pMainUI.OnClickSelectEvent = null;
                pMainUI.OnLongTapBaseIconEvent = null;
                pMainUI.OnLongTapMaterialIconEvent = null;
                pMainUI.OnTapHelp = null;
                pMainUI.OnLongTapMateria = null;
                pMainUI.OnClickBaseIconCallback = null;
            }

            /// <summary>
            /// ヘルプボタンが押された
            /// </summary>
            private void OnTapHelp()
            {
                // Uses the same help type as both list states.
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                ClearEvent();

                pFsm.ShowHelpDetail(CpHelpMasterAccessor.HelpType.ABILITY_COMPOSITE_BASE, () =>
                {
                    ClosedDetailUI();
                });
            }

            /// <summary>
            /// After a detail view closes, a material that is now a favorite is dropped; for
            /// example, if the player favorites the material from its detail, MaterialEquip becomes
            /// null and its cell is removed.
            /// </summary>
            private void ClosedDetailUI()
            {
                //素材が外されている場合があるため
                if ((pFsm.MaterialEquip != null) && pFsm.MaterialEquip.Favorite)
                {
                    pFsm.MaterialEquip = null;
                    pMainUI.RemoveMaterialCell();
                }
              
                // Input is restored whether or not the material was removed.
                AddEvent();
            }

            /// <summary>
            /// The tapped object is ignored; the detail always shows BaseEquip.
            /// </summary>
            private void OnLongTapBaseIcon(GameObject _equip)
            {
                if (!CpMyEquipmentSceneFsm.Opened)
                {
                    ClearEvent();
                    pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                    pFsm.ShowEquipmentDetail(pFsm.BaseEquip, () =>
                        {
                            ClosedDetailUI();
                        });
                }
            }
            /// <summary>
            /// With no material selected, a long tap on the material slot does nothing.
            /// </summary>
            private void OnLongTapMaterialIcon(GameObject _equip)
            {
                if ((!CpMyEquipmentSceneFsm.Opened) && pFsm.MaterialEquip != null)
                {
                    ClearEvent();
                    pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                    
                    pFsm.ShowEquipmentDetail(pFsm.MaterialEquip, () =>
                        {
                            ClosedDetailUI();
                        });
                }
            }
            /// <summary>
            /// The materia detail is shown without clearing the handlers and with no close
            /// callback, so the panel keeps accepting input.
            /// </summary>
            private void OnLongTapMateria(EnumDefine.ITEM_TYPE _type, int _id)
            {
                if (!CpMyEquipmentSceneFsm.Opened)
                {
                    pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                    // A display-only item is built from the id with a count of 0; the ITEM_TYPE
                    // value is cast to ASSET_CATEGORY by its numeric value.
                    ItemStatusInfo item_status = new ItemStatusInfo(_id, 0, (EnumDefine.ASSET_CATEGORY)_type);
                    pFsm.ShowMaterialDetail(item_status, null);
                }
            }

            /// <summary>
            /// Shows the base weapon's detail without clearing handlers and with an empty close
            /// callback.
            /// </summary>
            private void OnLongTapBaseIconConfirm(GameObject _equip)
            {
                if (!CpMyEquipmentSceneFsm.Opened)
                {
                    pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                    pFsm.ShowEquipmentDetail(pFsm.BaseEquip, () =>
                        {
                        });
                }
            }
            /// <summary>
            /// Tapping the base icon clears both selections; since the material is then null, the
            /// back handler returns to base selection instead of material selection.
            /// </summary>
            private void OnTapBaseIcon()
            {
                pFsm.BaseEquip = null;
                pFsm.MaterialEquip = null;
                // Reuses the back path, so the sound, handler clearing, close animation and event
                // choice all come from OnClickBackScene.
                OnClickBackScene();
            }

            void OnClickBackScene()
            {
                pFsm.PlaySE(CpSoundEnum.kCancelSoundId);

                ClearEvent();
                // With a material set, back only clears it and reopens material selection;
                // otherwise it clears the base and returns to base selection.
                pMainUI.Close(() =>
                    {
                        // The event is chosen only after the panel has closed, so it reflects the
                        // selection at that moment.
                        int stateEvent;
                        // 素材選択へ
                        if (pFsm.MaterialEquip != null)
                        {
                            // Example: with base A and material B set, back clears B and sends
                            // Material; backing out of that list returns here, and a further back
                            // clears A and sends BACK.
                            pFsm.MaterialEquip = null;
                            stateEvent = (int)StateEvent.Material;

                        }
                        else
                        {
                            // BACK leads to SelectBaseEquipment, and with BaseEquip cleared that
                            // state shows the list again.
                            stateEvent = (int)StateEvent.BACK;
                            pFsm.BaseEquip = null;
                        }
                        // Dispose runs before the event, so no handler of this state is left
                        // attached during the next state's Enter.
                        Dispose();
                        Fsm.SendEvent(stateEvent);
                    });
            }

            /// <summary>
            /// Applies a successful response to local data: it checks and deducts the inheritance
            /// cost, copies the material's ability, removes the material from closets and the
            /// container, then leaves for the Result state.
            /// </summary>
            void OnCompleteConnection(AbilityCompositionResponse _res)
            {
                // A null response or any nonzero result shows the server's detail text (empty when
                // the response is null) and re-enables input, leaving the base and material
                // unchanged so the player can retry.
                if (_res == null || _res.result != 0)
                {
                    // The popup's OK callback is the only place where input returns after a failed
                    // request.
                    pFsm.ShowCommonPopS1Btn(_res == null ? string.Empty : _res.detail,
                                           () =>
                                           {
                                               AddEvent();
                                           }, "ＯＫ");
                    return;
                }

                bool is_ok = true;
                // The cost row is looked up by the base weapon's attribute and rarity; the
                // material's attribute and rarity play no part.
                AbilityInheritanceTable.AbilityInheritanceData evo_data = AbilityInheritanceTablePeer.GetByParam((int)pFsm.BaseEquip.Attribute,
                                                                                                                 pFsm.BaseEquip.RarityId);
                // Without an inheritance row for this attribute and rarity the method returns
                // before touching local state, and handlers stay cleared, so the screen no longer
                // accepts input.
                if (evo_data == null)
                {
                    return;
                }

                //足りてるか
                if (pFsm.GetGameMain().UserInfo.UserGil.Value < evo_data.NeedPoint)
                {
                    // Being short of currency only clears is_ok; the five item slots are still
                    // checked and deducted below.
                    is_ok = false;
                }

                // Each MinusEvoItem call deducts its own cost as soon as it is affordable, so when
                // a later slot is short the earlier deductions have already been applied locally
                // before the early return below.
                MinusEvoItem(evo_data.ItemType1, evo_data.ItemId1, evo_data.ItemNum1, ref is_ok);
                // Slots run in table order 1 to 5, and each call reads is_ok only by reference, so
                // a shortfall in one slot does not stop the later slots from deducting.
                MinusEvoItem(evo_data.ItemType2, evo_data.ItemId2, evo_data.ItemNum2, ref is_ok);
                MinusEvoItem(evo_data.ItemType3, evo_data.ItemId3, evo_data.ItemNum3, ref is_ok);
                MinusEvoItem(evo_data.ItemType4, evo_data.ItemId4, evo_data.ItemNum4, ref is_ok);
                MinusEvoItem(evo_data.ItemType5, evo_data.ItemId5, evo_data.ItemNum5, ref is_ok);

                // Reaching this return leaves the handlers cleared and skips the ability copy and
                // material removal, even though currency or items from the earlier slots may
                // already be deducted.
                if (!is_ok)
                {
                    return;
                }

                //通貨をへらす
                pFsm.GetGameMain().UserInfo.UserGil.Value -= evo_data.NeedPoint;

                // The slot-2 ability (index 1) of the base is overwritten with the material's
                // slot-1 ability (index 0); the confirmation popup warns about this only when slot
                // 2 already holds a nonzero id.
                pFsm.BaseEquip.AbilityStatusIdList[1] = pFsm.MaterialEquip.AbilityStatusIdList[0];
                // The id is read before RemoveEquipment, while MaterialEquip is still in the
                // container.
                ulong material_id = pFsm.MaterialEquip.UserEquipmentId;
                // Every closet is checked, since a weapon may be listed in more than one.
                foreach (CpClosetInfo closettInfo in pFsm.GetGameMain().ClosetContainer.List)
                {
                    if (closettInfo.IsContainsUserEquipmentId(material_id))
                    {
                        // Each matching closet drops the material by its user equipment id.
                        closettInfo.RemoveEquipment(material_id);
                    }
                }

                // Removal happens after the closets are cleaned so no closet keeps an index
                // pointing at a removed weapon.
                pFsm.GetGameMain().EquipmentContainer.RemoveEquipment(pFsm.MaterialEquip);

                // The header is refreshed so the reduced currency shows before the effect.
                pFsm.GetHeader().UpdateParam(pFsm.GetGameMain().UserInfo);

                // The panel closes first; Exec is then sent from the close callback, which starts
                // the Result effect.
                pMainUI.Close(() =>
                {
                    // Dispose clears the handlers, so the panel stays inert during the Result
                    // state.
                    Dispose();

                    // 演出へ
                    Fsm.SendEvent((int)StateEvent.Exec);
                });
            }

            /// <summary>
            /// Deducts one cost slot from local state if the player owns enough, otherwise clears
            /// is_ok_. An item_type of 0 marks an unused slot and costs nothing. For example,
            /// owning 5 of a materia with need 3 leaves 2; owning 2 with need 3 leaves 2 and sets
            /// is_ok_ false.
            /// </summary>
            void MinusEvoItem(int item_type, int item_id, int item_num, ref bool is_ok_)
            {
                // own_num starts at 0 and is set only by the matching case; a type with no
                // matching case changes nothing and leaves is_ok_ as it is.
                int own_num = 0;
                int need_num = item_num;
                // Unused table slots carry type 0 and return before the switch.
                if(item_type == 0)
                {
                    return;
                }

                // The raw table value is cast to ITEM_TYPE; only the five cases below do anything.
                switch ((EnumDefine.ITEM_TYPE)item_type)
                {
                    case EnumDefine.ITEM_TYPE.CRYSTAL:
                        // Crystal cost: for example, owning 10 with need 4 leaves 6.
                        own_num = pFsm.GetGameMain().UserInfo.CurrentCrystal;
                        if (own_num >= need_num)
                        {
                            pFsm.GetGameMain().UserInfo.CurrentCrystal -= need_num;
                        }
                        else
                        {
                            is_ok_ = false;
                        }
                        break;

                    case EnumDefine.ITEM_TYPE.GIL:
                        // Gil here is a separate cost slot from NeedPoint, which
                        // OnCompleteConnection deducts after all slots pass.
                        own_num = (int)pFsm.GetGameMain().UserInfo.UserGil.Value;
                        if (own_num >= need_num)
                        {
                            pFsm.GetGameMain().UserInfo.UserGil.Value -= need_num;
                        }
                        else
                        {
                            is_ok_ = false;
                        }
                        break;

                    case EnumDefine.ITEM_TYPE.EQUIP:
                        // Equipment costs are only counted, with the base weapon passed to
                        // CountByEquipId; nothing is removed from the container here.
                        own_num = pFsm.GetGameMain().EquipmentContainer.CountByEquipId(item_id, true, true,pFsm.BaseEquip);
                        // Owning enough only leaves is_ok_ untouched; no equipment is removed in
                        // this branch.
                        if (own_num >= need_num)
                        {
                        }
                        else
                        {
                            is_ok_ = false;
                        }
                        break;

                    case EnumDefine.ITEM_TYPE.MATERIA:
                        // Materia is counted and deducted through the item container by id and
                        // type.
                        own_num = pFsm.GetGameMain().ItemContainer.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA);
                        if (own_num >= need_num)
                        {
                            // MinusItem removes exactly need_num of this item id and type.
                            pFsm.GetGameMain().ItemContainer.MinusItem(item_id, EnumDefine.ITEM_TYPE.MATERIA, need_num);
                        }
                        else
                        {
                            is_ok_ = false;
                        }
                        break;

                    case EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION:
                        // Same count-then-deduct rule as MATERIA, for the MATERIA_EVOLUTION type.
                        own_num = pFsm.GetGameMain().ItemContainer.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION);
                        if (own_num >= need_num)
                        {
                            pFsm.GetGameMain().ItemContainer.MinusItem(item_id, EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION, need_num);
                        }
                        else
                        {
                            is_ok_ = false;
                        }
                        break;

                    case EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE:
                        // Same count-then-deduct rule as MATERIA, for the MATERIA_EXCHANGE type.
                        own_num = pFsm.GetGameMain().ItemContainer.CountByItemId(item_id, EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE);
                        if (own_num >= need_num)
                        {
                            pFsm.GetGameMain().ItemContainer.MinusItem(item_id, EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE, need_num);
                        }
                        else
                        {
                            is_ok_ = false;
                        }
                        break;
                }
            }

            /// <summary>
            /// Called on every path that leaves Idle, after its handlers have been cleared once
            /// already.
            /// </summary>
            void Dispose()
            {
                ClearEvent();
                pFsm = null;
                pMainUI = null;
            }

        }
        // ---------------------------------
        /// @brief  素材選択
        // ---------------------------------
        private class SelectMaterial : StateBase
        {
            /// <summary>
            /// The material list reuses the owner's SelectBaseUI instance; the selection is kept
            /// per state in pSelectedMaterial.
            /// </summary>
            CpAbilityCompositionSceneFsm pFsm = null;
            CpAbilityCompositionSelectBase pSelectUI = null;
            CpEquipmentStatusInfo pSelectedMaterial = null;

            public override void Enter()
            {
                pFsm = Owner as CpAbilityCompositionSceneFsm;
                // The same list object as base selection, now refilled with materials.
                pSelectUI = pFsm.SelectBaseUI;

                pFsm.ChangeTitlePanel("アビリティ継承 素材選択");

                //あらかじめアビリティ継承に使用できるか確認してる
                List<CpEquipmentStatusInfo> equip_list = pFsm.SortMaterial.ExecSortAndFilter(pFsm.GetGameMain().EquipmentContainer.List,
                                                                                         pFsm.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value,
                                                                                         pFsm.GetGameMain().UserInfo.CurrentCharacter.SubJobId.Value);


                // The base weapon is removed so it cannot be picked as its own material.
                if (equip_list.Contains(pFsm.BaseEquip))
                {
                    // Remove here drops the first occurrence that Contains found.
                    equip_list.Remove(pFsm.BaseEquip);
                }

                //IL2CPP対応でIEnumerableをCopyできないバグnew List<T>（IEnumerable<T>）もできないので追加
                IEnumerable<CpEquipmentStatusInfo> equipTmp = equip_list.Where(x => x.EquipmentKind == EnumDefine.EQUIPMENT_KIND.WEAPON &&
                                                  x.EquipmentKindPos == EnumDefine.EQUIPMENT_KIND_POS.WEAPON &&
                                                  x.EquipmentKindJob == pFsm.BaseEquip.EquipmentKindJob &&
                                                  (x.AbilityId != pFsm.BaseEquip.AbilityId));

                // Same IL2CPP workaround as the base list: the filtered sequence is materialised
                // with ToList.
                equip_list = equipTmp.ToList();

                // The loop runs backwards so Remove does not shift the items still to be visited.
                // Passive abilities tied to a specific job kind are excluded from the material
                // list.
                for (int i = equip_list.Count - 1; i >= 0; i--)
                {
                    // Only slot 1 (index 0) of a candidate is checked, because that is the ability
                    // copied onto the base.
                    AbilityStatusTable.AbilityStatusData ability_status = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(equip_list[i].AbilityStatusIdList[0]);
                    // The ability row is found through the status row, so each candidate needs a
                    // status entry for its slot-1 id.
                    AbilityTable.AbilityData ability = CpAbilityTableAccessor.GetAbilityInfoAtAbilityId(ability_status.AbilityId);

                    // Only passive abilities with a nonzero job kind are removed; active abilities
                    // and job-free passives stay in the list.
                    if (ability.AbilityCommandTypeId == (int)EnumDefine.ABILITY_COMMAND_TYPE.PASSIVE && ability.EquipmentKindJob != 0)
                    {
                        equip_list.Remove(equip_list[i]);
                    }

                }

                // As in base selection, SetUpEquipType may replace the list through ref before
                // SetUp receives it.
                pFsm.SetUpEquipType(ref equip_list);
                // Moves the list above the main panel, which was the last sibling while Idle was
                // shown.
                pSelectUI.GetComponent<RectTransform>().SetAsLastSibling();
                // SortType.MATERIAL switches the shared list to its material mode.
                pSelectUI.SetUp(equip_list,
                                pFsm.GetGameMain().EquipmentContainer.EquipmentCount,
                                pFsm.GetGameMain().UserInfo.MaxEquipmentCount,
                                SortType.MATERIAL);

                // Clears the highlight left by base selection or an earlier visit.
                pSelectUI.Select(null);

                ClearEvent();
                // The select UI is shared with base selection; it stays open when returning from
                // the sort popup, so only a closed UI is hidden for a frame and reopened.
                if (!pSelectUI.IsOpened)
                {
                    // The list is reset to closed and hidden for one frame, then opened in
                    // DelayActive.
                    pSelectUI.Closed();
                    pSelectUI.SetActive(false);
                    // Handlers are attached only in the Open callback, after the list has opened.
                    pFsm.StartCoroutine(DelayActive());
                }
                else
                {
                    // Already open, for example after the sort popup, so input is enabled at once.
                    AddEvent();
                }
            }

            /// <summary>
            /// Waiting to the end of the frame lets the refilled list lay out before it becomes
            /// active and starts opening.
            /// </summary>
            IEnumerator DelayActive()
            {
                yield return new WaitForEndOfFrame();

                pSelectUI.SetActive(true);
                pSelectUI.Open(() =>
                {
                    AddEvent();
                });
            }

            /// <summary>
            /// Same handler set as base selection, but with the material confirm callback and this
            /// state's own help, sort and back handlers.
            /// </summary>
            void AddEvent()
            {
                pFsm.SetOnPressBackKeyCallback(OnClickBackScene);
                pSelectUI.ChoicedEvent += OnSelectedMaterial;
                pSelectUI.OnLongTapEvent += OnLongTapCell;
                pSelectUI.SortBtnEvent += OnTapSort;
                pSelectUI.OnTapChangeViewModeEvent += OnTapChangeViewMode;
                pSelectUI.HelpBtnEvent += OnTapHelp;
            }

            /// <summary>
            /// Clears every handler attached by AddEvent, so the shared list no longer calls this
            /// state's methods.
            /// </summary>
            void ClearEvent()
            {
                pFsm.SetOnPressBackKeyCallback(null);
                pSelectUI.ChoicedEvent -= OnSelectedMaterial;
                pSelectUI.OnLongTapEvent -= OnLongTapCell;
                pSelectUI.SortBtnEvent -= OnTapSort;
                pSelectUI.OnTapChangeViewModeEvent -= OnTapChangeViewMode;
                pSelectUI.HelpBtnEvent -= OnTapHelp;
            }

            /// <summary>
            /// 選択アイコンがクリック
            /// </summary>
            void OnSelectedMaterial(CpEquipmentStatusInfo _selected)
            {
                // The confirm sound plays for both the highlighting tap and the confirming tap.
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                // As in base selection, a second tap on the selected cell confirms it.
                if (pSelectedMaterial == _selected)
                {
                    ExecuteChoicedMaterial(pSelectedMaterial);
                    return;
                }

                // A tap on a different cell moves the highlight; only a repeat tap on the same
                // cell confirms it.
                pSelectedMaterial = _selected;
                pSelectUI.Select(pSelectedMaterial);
            }

            /// <summary>
            /// OKボタンが押された
            /// </summary>
            void OnPressedButton()
            {
                // Does nothing, and plays no sound, when no material is highlighted.
                if (pSelectedMaterial == null)
                {
                    return;
                }

                pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                ExecuteChoicedMaterial(pSelectedMaterial);
            }

            /// <summary>
            /// MaterialEquip is set before the close, so Idle.Enter passes it to MainUI.SetUp.
            /// </summary>
            void ExecuteChoicedMaterial(CpEquipmentStatusInfo _equip)
            {
                ClearEvent();
                pFsm.MaterialEquip = _equip;
                // 一覧の処理が終わったら
                pSelectUI.Close(() =>
                    {
                        Dispose();
                        // Finished goes to Idle, which shows the base and the chosen material
                        // together.
                        Fsm.SendEvent((int)StateEvent.Finished);
                    });
            }

            /// <summary>
            /// Handlers are cleared during the help and restored by ClosedDetailUI.
            /// </summary>
            private void OnTapHelp()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                ClearEvent();

                pFsm.ShowHelpDetail(CpHelpMasterAccessor.HelpType.ABILITY_COMPOSITE_BASE, () =>
                {
                    ClosedDetailUI();
                });
            }

            /// <summary>
            /// Unlike base selection, the list closes fully before the event is sent.
            /// </summary>
            void OnClickBackScene()
            {
                pFsm.PlaySE(CpSoundEnum.kCancelSoundId);

                ClearEvent();
                pSelectUI.Close(() =>
                    {
                        Dispose();
                        // -100 from here returns to Idle with MaterialEquip unchanged; for
                        // example, a material chosen on an earlier visit is still shown.
                        Fsm.SendEvent(-100);
                    });
            }

            /// <summary>
            /// Long tap shows the equipment detail only when CpMyEquipmentSceneFsm.Opened is false;
            /// otherwise handlers stay as they are.
            /// </summary>
            private void OnLongTapCell(CpEquipmentStatusInfo _status)
            {
                if (!CpMyEquipmentSceneFsm.Opened)
                {
                    ClearEvent();
                    pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                    pFsm.ShowEquipmentDetail(_status, () =>
                    {
                        ClosedDetailUI();

                    });
                }
            }

            /// <summary>
            /// The list is laid out again before input is re-enabled after the detail closes.
            /// </summary>
            private void ClosedDetailUI()
            {
                pSelectUI.ReLayout();
                AddEvent();
            }

            /// <summary>
            /// ソートボタンが押された
            /// </summary>
            void OnTapSort()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                // Marks the material list as the source, so SortPop edits SortMaterial and returns
                // with the Material event.
                pFsm.currentSort = SortType.MATERIAL;

                Fsm.SendEvent((int)StateEvent.GOTO_SORT_POPUP);
            }

            /// <summary>
            /// ビュータイプ変更ボタンが押された
            /// </summary>
            void OnTapChangeViewMode()
            {
                // Toggles the list's display mode without rebuilding the list or changing state.
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                pSelectUI.ChangeViewType();
            }

            /// <summary>
            /// ClearEvent runs before the references it reads are nulled.
            /// </summary>
            void Dispose()
            {
                ClearEvent();
                pFsm = null;
                pSelectUI = null;
                pSelectedMaterial = null;
            }
        }

        // ---------------------------------
        /// @brief  ソートポップアップ
        // ---------------------------------
        private class SortPop : StateBase
        {
            /// <summary>
            /// The owner and popup are held from Enter until GoBackScene calls Dispose.
            /// </summary>
            CpAbilityCompositionSceneFsm pFsm = null;
            CpSortPopup pSortPopUI = null;
            public override void Enter()
            {
                // SortPop is entered only from the two list states, which set currentSort first.
                pFsm = Owner as CpAbilityCompositionSceneFsm;

                //ここでポップアップのインスタンスを作成する
                pSortPopUI = pFsm.SortPopUI;

                // Which saved sort setting is edited depends on currentSort, set by the state that
                // opened the popup. With NONE the popup is opened without SetUp.
                if (pFsm.currentSort == SortType.BASE)
                {
                    // The popup receives the current settings object together with sound callbacks
                    // it can call on its own buttons.
                    pSortPopUI.SetUp(pFsm.SortBase, OnClickOkSound, OnClickCancelSound);
                }
                else if (pFsm.currentSort == SortType.MATERIAL)
                {
                    pSortPopUI.SetUp(pFsm.SortMaterial, OnClickOkSound, OnClickCancelSound);
                }

                // Opened on every entry, whether or not SetUp was called above.
                pSortPopUI.Open();

                // The back key is reassigned to this state while the popup is shown.
                AddEvent();
            }

            /// <summary>
            /// OnOkClickEvent is subscribed with +=, so ClearEvent must run before the next
            /// AddEvent to keep a single subscription.
            /// </summary>
            void AddEvent()
            {
                pFsm.SetOnPressBackKeyCallback(OnClickBackScene);
                pSortPopUI.OnOkClickEvent += OnClickSort;
            }

            /// <summary>
            /// Detaches the back key and the OK handler before leaving or while the filter
            /// sub-popup is closing.
            /// </summary>
            void ClearEvent()
            {
                pFsm.SetOnPressBackKeyCallback(null);
                pSortPopUI.OnOkClickEvent -= OnClickSort;
            }

            /// <summary>
            /// Stores the edited settings into the matching list's property, closes the popup and
            /// returns to that list.
            /// </summary>
            void OnClickSort()
            {
                // Assigning SortBase or SortMaterial also writes to local data and saves it, so
                // the choice persists.
                if (pFsm.currentSort == SortType.BASE)
                {
                    // Each assignment goes through the SortBase setter, which also saves local
                    // data.
                    pFsm.SortBase = pSortPopUI.FilterInfo;
                }
                else if (pFsm.currentSort == SortType.MATERIAL)
                {
                    pFsm.SortMaterial = pSortPopUI.FilterInfo;
                }

                //閉じる
                pSortPopUI.Close();

                // GoBackScene picks the return event from currentSort and then disposes the state.
                GoBackScene();
            }
            void OnClickBackScene()
            {
                // Handlers are cleared first; they are restored only if the back key closes the
                // filter sub-popup instead of leaving.
                ClearEvent();


                //フィルターポップアップが表示されているときは
                if (pSortPopUI.FilterPopup != null && pSortPopUI.FilterPopup.gameObject.activeSelf)
                {
                    // The back key closes only the filter sub-popup; the state stays in SortPop
                    // and handlers return when that close completes.
                    pSortPopUI.OnClickCancelFilterPopup(() =>
                    {
                        AddEvent();
                    });

                    return;
                }


                pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                // With no filter sub-popup showing, back leaves without saving the edited
                // settings, since only OnClickSort writes them.
                GoBackScene();
            }

            /// <summary>
            /// The null check lets the popup call this after Dispose has cleared pFsm without a
            /// null dereference.
            /// </summary>
            void OnClickOkSound()
            {
                if (pFsm != null)
                {
                    pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                }
            }

            /// <summary>
            /// Same guard as OnClickOkSound, for the cancel sound.
            /// </summary>
            void OnClickCancelSound()
            {
                if (pFsm != null)
                {
                    pFsm.PlaySE(CpSoundEnum.kCancelSoundId);
                }
            }

            /// <summary>
            /// Sends the return event first, then Dispose clears the handlers and references.
            /// </summary>
            void GoBackScene()
            {
                // The event chosen here returns to the list that opened the popup: Finished goes
                // to base selection, Material goes to material selection.
                if (pFsm.currentSort == SortType.BASE)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
                else
                {
                    // Any value other than BASE, including NONE, returns to SelectMaterial.
                    Fsm.SendEvent((int)StateEvent.Material);
                }
                // Dispose is called after SendEvent because GoBackScene still reads
                // pFsm.currentSort first.
                Dispose();
            }

            /// <summary>
            /// After this, the sound callbacks held by the popup find pFsm null and play nothing.
            /// </summary>
            void Dispose()
            {
                ClearEvent();
                pFsm = null;
                pSortPopUI = null;
            }

        }

        // ---------------------------------
        /// @brief  結果
        // ---------------------------------
        private class Result : StateBase
        {
            /// <summary>
            /// One material weapon is always used, so the effect is set up for one material.
            /// </summary>
            private int materialNum = 1;
            /// <summary>
            /// The lottery value passed to the effect is fixed at 1 for every inheritance.
            /// </summary>
            private const int lottery = 1;
            /// <summary>
            /// pSkipUI and mResultUI are not cleared by Dispose; only pFsm is.
            /// </summary>
            CpAbilityCompositionSceneFsm pFsm = null;
            CpStrengtheningEffectSkip pSkipUI = null;
            CpAbilityCompositionResultUI mResultUI = null;

            /// <summary>
            /// Music volume saved at entry and restored by Update when the effect ends.
            /// </summary>
            float bgm_vol;

            /// <summary>
            /// True from the end of Enter until Update sees the "End" state finish; Update does
            /// nothing while it is false.
            /// </summary>
            bool is_effect_anim_;
            /// <summary>
            /// Set by the first call to OnTapSkip; the timer and a manual tap each call it, and
            /// only the first one acts.
            /// </summary>
            bool is_tapped_skip;

            public override void Enter()
            {
                // Entered only through the Exec event, after OnCompleteConnection has applied the
                // inheritance locally.
                pFsm = Owner as CpAbilityCompositionSceneFsm;

                //Skipボタン
                pSkipUI = pFsm.EffectSkipUI;
                // The skip button is drawn above everything else on the foreground canvas.
                pSkipUI.GetComponent<RectTransform>().SetAsLastSibling();
                // The handler is removed before it is added so a repeated Enter does not subscribe
                // it twice.
                pSkipUI.OnClickEvent -= OnTapSkip;
                pSkipUI.OnClickEvent += OnTapSkip;

                // SetUp is called on every entry, since the skip UI is reused across visits.
                pSkipUI.SetUp();

                //アビリティ継承の結果
                mResultUI = pFsm.ResultUI;
                // BaseEquip already holds the copied slot-2 ability at this point, so the panel
                // shows the inherited result.
                mResultUI.SetUp(pFsm.BaseEquip, pFsm.GetMasterData());
                // Kept closed until Update sees the effect end.
                mResultUI.Closed();

                // The result panel is moved above the skip button, so it draws on top when it
                // opens.
                mResultUI.GetComponent<RectTransform>().SetAsLastSibling();


                //鍛冶屋エフェクト
                pFsm.GetGameMain().BlacksmithEffectModel.SetAttr(pFsm.BaseEquip.Attribute);

                //鍛冶屋エフェクトのサムネイル取得
                pFsm.LoadSprite(pFsm.BaseEquip.ThumbnailPath, (sprites) =>
                {
                    // スプライト反映
                    if (sprites != null && sprites.Length > 0)
                    {
                        // Only the first sprite's texture is used; a null or empty array leaves
                        // the thumbnail unchanged.
                        pFsm.GetGameMain().BlacksmithEffectModel.SetThumbnailTexture(sprites[0].texture);
                    }
                });

                //鍛冶屋エフェクト初期化
                if (pFsm.GetGameMain().BlacksmithEffectModel != null)
                {
                    //アニメーションのループを止める
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[0].SetBool("MoveEndTrriger",false);
                    // All three animators are reset the same way before the effect starts.
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[1].SetBool("MoveEndTrriger",false);
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[2].SetBool("MoveEndTrriger",false);

                    //当たりか外れか
                    pFsm.GetGameMain().BlacksmithEffectModel.SetLottery(lottery);

                    //素材の数を設定
                    pFsm.GetGameMain().BlacksmithEffectModel.SetMaterialNum(materialNum);

                    //素材エフェクト再生
                    pFsm.GetGameMain().BlacksmithEffectModel.PlayMaterialAnim(materialNum, "EffectStart");


                    //エフェクトの再生（差分情報かなにかのエフェクトの再生）
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("EffectStart");
                    // All three animators start the same "EffectStart" state together.
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("EffectStart");
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("EffectStart");
               
                }

                // Music is lowered to 20% during the effect, for example 1.0 becomes 0.2, and the
                // saved volume is restored in Update when the effect ends.
                bgm_vol = pFsm.GetAudioManager().GetVolume();

                // The music is lowered right after the effect starts.
                pFsm.GetAudioManager().SetVolume(bgm_vol * 0.2f);

                // Header and footer are closed while the effect plays.
                pFsm.GetHeader().Close();
                pFsm.GetFooter().Close();

                // The title panel is closed as well, so only the effect and the skip button
                // remain.
                pFsm.SceneTitleBinderScript.Close();
               
                // The header is refreshed while closed, so it shows current values if it is opened
                // again.
                pFsm.GetHeader().UpdateParam(pFsm.GetGameMain().UserInfo);
                // The skip button opens right away, so a skip can be requested from the start of
                // the effect.
                pSkipUI.Open();
                // The fade-in reveals the effect that has just started.
                pFsm.FadeIn();

                // Set after all setup, so Update starts watching the animators only after they
                // have been told to play.
                is_effect_anim_ = true;

                // The effect is skipped automatically after 5 seconds; is_tapped_skip keeps a
                // manual tap and the timer from skipping twice.
                pFsm.StartCoroutineCall(DelaySkip());
            }

            IEnumerator DelaySkip()
            {
                // WaitForSeconds uses scaled time, so the 5 seconds lengthen if the time scale is
                // lowered.
                yield return new WaitForSeconds(5.0f);
                // Calls the same method as a tap, so the timer and a tap share the once-only
                // guard.
                OnTapSkip();
            }

            public override void Update()
            {
                // The result UI opens once animator 0 has finished its "End" state (normalizedTime
                // at least 1), whether the effect played fully or was skipped.
                if(is_effect_anim_)
                {
                    // Only animator 0, layer 0, is watched; the other two animators are assumed to
                    // run in step with it.
                    if(pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("End"))
                    {
                        // normalizedTime at 1 or above means the "End" state has played at least
                        // once through.
                        if (pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
						{
                            // Cleared at once so the result panel opens only one time.
                            is_effect_anim_ = false;
                            // Close is called here even if OnTapSkip has already closed the
                            // button.
                            pSkipUI.Close();
                            // Restores the volume saved in Enter; for example, 0.2 goes back to
                            // 1.0.
                            pFsm.GetAudioManager().SetVolume(bgm_vol);

                            // The result buttons receive their callbacks only after the panel has
                            // opened.
                            mResultUI.Open( () =>
                                {
                                    mResultUI.AddEvent(OnTapOk, OnTapCancel, OnLongTapIcon);
                                });
                        }
                    }
                }
            }

            void OnTapSkip()
            {
                // A null pSkipUI means the state was never entered, so the timer or a tap does
                // nothing.
                if(pSkipUI == null)
                {
                    return;
                }

                if(is_tapped_skip)
                {
                    return;
                }

                // Set before the animations are changed, so a second call arriving during them
                // returns early.
                is_tapped_skip = true;

                // With no effect model, only the skip button is closed; the animators are not
                // changed.
                if (pFsm.GetGameMain().BlacksmithEffectModel != null)
                {
                    //素材エフェクトSkip再生
                    pFsm.GetGameMain().BlacksmithEffectModel.PlayMaterialAnim(materialNum, "EffectSkip");

                    //エフェクトの最終フレーム
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[0].Play("End");
                    // Jumping all three animators to "End" lets Update find the final state and
                    // open the result panel.
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[1].Play("End");
                    pFsm.GetGameMain().BlacksmithEffectModel.AnimatorList[2].Play("End");
                }

                // The button closes on either path, whether the tap or the timer caused the skip.
                pSkipUI.Close();
            }

            void OnTapOk()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);

                // The panel closes, the screen fades out, and only then is the next scene started.
                mResultUI.Close(() =>
                    {
                        pFsm.FadeOut(() =>
                        {
                            //装備カートリッジ画面の後にシーンスタック
                            CpBlacksmithMenuSceneFsm.SceneParam scene_param = new CpBlacksmithMenuSceneFsm.SceneParam();
                            // The blacksmith menu is started with the inherited weapon and
                            // "Strengthening" as its next scene.
                            scene_param.next_scene_name = "Strengthening";
                            scene_param.equip = pFsm.BaseEquip;
                            scene_param.back_scene_name = string.Empty;

                            // StartScene runs inside the fade-out callback, so the switch happens
                            // on a dark screen.
                            pFsm.StartScene("BlackSmithMenu",scene_param);
                            // Dispose runs after StartScene and removes the skip handler.
                            Dispose();
                        });
                    });
            }

            void OnTapCancel()
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                mResultUI.Close(() =>
                    {
                        pFsm.FadeOut(() =>
                        {
                            // Same path as OK, but with "AbilityComposition" as the next scene and
                            // no equipment passed.
                            CpBlacksmithMenuSceneFsm.SceneParam scene_param = new CpBlacksmithMenuSceneFsm.SceneParam();
                            scene_param.next_scene_name = "AbilityComposition";
                            scene_param.equip = null;
                            scene_param.back_scene_name = string.Empty;

                            // The blacksmith menu is started from the fade-out callback, as in
                            // OnTapOk.
                            pFsm.StartScene("BlackSmithMenu", scene_param);
                            Dispose();
                        });
                    });
            }

            /// <summary>
            /// Shows the base weapon's detail over the result panel and leaves the result buttons
            /// attached.
            /// </summary>
            void OnLongTapIcon(GameObject _obj)
            {
                pFsm.PlaySE(CpSoundEnum.kOkSoundId);
                pFsm.ShowEquipmentDetail(pFsm.BaseEquip, () =>
                    {
                    });
            }

            /// <summary>
            /// Only pFsm is cleared here; pSkipUI is kept, so ClearEvent can reach it.
            /// </summary>
            void Dispose()
            {
                ClearEvent();
                pFsm = null;
            }

            /// <summary>
            /// Removes only the skip handler; the result panel's callbacks are not touched here.
            /// </summary>
            void ClearEvent()
            {
                pSkipUI.OnClickEvent -= OnTapSkip;
            }
        }

        // ---------------------------------
        /// @brief  シーン終了
        // ---------------------------------
        private class ExitScene : StateBase
        {
            /// <summary>
            /// Reached by the back event from base selection; this state attaches no handlers and
            /// sends no events.
            /// </summary>
            public override void Enter()
            {
                // A local variable is enough, since the fade callback captures it.
                CpAbilityCompositionSceneFsm pFsm = Owner as CpAbilityCompositionSceneFsm;

                // The scene is popped only after the fade-out completes so the transition is not
                // cut off.
                pFsm.FadeOut(() =>
                {
                    // PopScene runs only when the fade-out completes.
                    pFsm.PopScene();
                });
            }
        }
        /// @}
        #endregion

        /// @name Inner Definition
        /// @{
        private enum StateEvent
        {
            //-------
            /// 終了 
            Finished,
            /// to素材選択
            Material,
            /// 継承演出
            Exec,
            /// ソート
            GOTO_SORT_POPUP,
            /// ヘルプ
            HELP,
            /// 戻る
            BACK,
        };

        /// <summary>
        /// Stored in currentSort to mark which list opened the sort popup; NONE is the value before
        /// any sort tap.
        /// </summary>
        public enum SortType
        {
            NONE = 0,
            BASE = 1,
            MATERIAL = 2
        }

        /// @}
    }
}
