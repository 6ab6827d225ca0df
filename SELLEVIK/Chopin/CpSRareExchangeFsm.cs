/*
 * Runs a blacksmith exchange scene as a state machine in which the player picks a reward item from
 * a server-supplied exchange list, chooses owned S-rarity equipment that was obtained by exchange
 * as materials, confirms, and receives new equipment with an effect animation. The flow is
 * Initialize, then SelectDest, then Confirm, which can go to SelectSrc and back; a confirmed
 * exchange goes to Result, which returns to SelectDest. The nested states share the scene's
 * fields. destination_item_ must be set in SelectDest before Confirm, SelectSrc or Result read its
 * first requirement's count. selected_ carries the chosen materials from SelectSrc into Confirm
 * and the exchange request.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Scene owner whose nested state classes cast Owner back to this type to reach the shared
    /// prefabs, panels and selection fields below.
    /// </summary>
    public class CpSRareExchangeFsm : CpSceneBaseWithTitlePanelFsm
    {
        [SerializeField]
        private GameObject top_prefab_;
        [SerializeField]
        private GameObject strengthening_prefab_;
        [SerializeField]
        private GameObject sort_prefab_;
        [SerializeField]
        private GameObject skip_prefab_;
        /// <summary>
        /// Material picker prefab; SelectSrc instantiates a fresh copy on every entry and destroys
        /// it in its OK handler.
        /// </summary>
        [SerializeField]
        public GameObject select_materials_;

        /// <summary>
        /// Created once in Initialize; SelectDest shows it on Enter and hides it on Exit, and looks
        /// up its children by fixed paths, so the prefab must contain those paths.
        /// </summary>
        public GameObject top_;
        /// <summary>
        /// Confirmation panel built in Initialize and left inactive; only Confirm activates it, and
        /// Confirm's Exit deactivates it again.
        /// </summary>
        public CpStrengtheningConfirm strengthening_;
        public CpDynamicScrollRectRecycle dest_list_;
        public GameObject noitem_tx_var_;

        /// <summary>
        /// Set when a destination cell is tapped and read later through
        /// require_list[0].require_number by SelectSrc, Confirm and Result, so those states assume
        /// it is non-null with at least one requirement.
        /// </summary>
        public EquipmentExchangeItem destination_item_;
        /// <summary>
        /// Null means no materials are chosen. Initialize, SelectDest.Enter and a successful
        /// exchange reset it to null; SelectSrc's OK replaces it with a new list.
        /// </summary>
        public List<CpEquipmentStatusInfo> selected_;

        /// <summary>
        /// Cache for SortInfo2; stays null until first read.
        /// </summary>
        CpSortAndFilterInfo sort_info_2_;
        /// <summary>
        /// The getter reads the value from local data on first use; if that value is null, the
        /// getter reads local data again on the next call. The setter writes through to local data
        /// and saves immediately, so every assignment is persisted.
        /// </summary>
        public CpSortAndFilterInfo SortInfo2
        {
            get
            {
                if (sort_info_2_ == null)
                {
                    sort_info_2_ = GetGameMain().LocalData.SortSRareExchange;
                }
                return this.sort_info_2_;
            }
            set
            {
                this.sort_info_2_ = value;
                GetGameMain().LocalData.SortSRareExchange = value;
                GetGameMain().SaveLocalData();
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        
        /// <summary>
        /// Next leads to a different state depending on the current one: Initialize to SelectDest,
        /// SelectDest to Confirm, Confirm to SelectSrc, and Result to SelectDest. Prev returns from
        /// Confirm to SelectDest and from SelectSrc to Confirm. Only Confirm can raise Result.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            state_machine_.AddTransition<Initialize, SelectDest>((int)StateEvent.Next);

            state_machine_.AddTransition<SelectDest, Confirm>((int)StateEvent.Next);
            state_machine_.AddTransition<Confirm, SelectDest>((int)StateEvent.Prev);
            state_machine_.AddTransition<Confirm, SelectSrc>((int)StateEvent.Next);
            state_machine_.AddTransition<Confirm, Result>((int)StateEvent.Result);
            state_machine_.AddTransition<SelectSrc, Confirm>((int)StateEvent.Prev);
            state_machine_.AddTransition<Result, SelectDest>((int)StateEvent.Next);

            state_machine_.SetStartState<Initialize>();

            // Scene changes jump back to Initialize from any state; the base enum is named in full
            // because this class's private StateEvent hides it here.
            state_machine_.AddAnyTransition<Initialize>((int)CpSceneBaseFsm.StateEvent.ChangeScene);
        }

        protected override float GetCanvasDepth()
        {
            return 5f;
        }

        /// <summary>
        /// Local event ids cast to int for SendEvent; Next, Prev and Result take the implicit
        /// values 0, 1 and 2.
        /// </summary>
        private enum StateEvent
        {
            Next,
            Prev,
            Result
        }
        /// <summary>
        /// Builds the scene's UI objects, installs a back-key handler, then lets a data-rewriting
        /// check decide whether the flow continues to SelectDest.
        /// </summary>
        protected class Initialize : StateBase
        {
            public override void Enter()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.InstantiateTitlePanel();

                // Instantiated prefabs are only usable after AddUI puts them on the scene canvas;
                // SelectDest relies on top_ existing from here on.
                scene.top_ = Object.Instantiate(scene.top_prefab_);
                scene.Canvas.AddUI(scene.top_);

                GameObject str_go = Object.Instantiate(scene.strengthening_prefab_);
                scene.strengthening_ = str_go.GetComponent<CpStrengtheningConfirm>();
                // The panel is laid out for this exchange and then hidden until Confirm enters.
                scene.strengthening_.LayoutForSRareExchange();
                scene.Canvas.AddUI(str_go);
                scene.strengthening_.SetActive(false);

                scene.ChangeTitlePanel("S装備交換");

                // The back key plays the cancel sound and returns to the BlacksmithMenu scene only
                // after the fade-out finishes.
                System.Action backkey = () => {
                    scene.PlaySE(CpSoundEnum.kCancelSoundId);
                    scene.FadeOut(() => {
                        scene.ChangeScene("BlacksmithMenu");
                    });
                };
                scene.SceneTitleBinderScript.Open();
                // Clears any material selection left over from an earlier pass through the scene.
                scene.selected_ = null;
                scene.SetOnPressBackKeyCallback(backkey);
                scene.FadeIn();
                scene.AbleDestroy();

                // The response decides the next step. A data_rewriting of 0 returns without an
                // event, so the machine remains in Initialize. A value of 2 with non-zero
                // pass_init sends Next. A value of 2 with pass_init 0 shows text 20006 and
                // restarts at Boot after OK. Any other value shows text 20005 and returns to
                // BlacksmithMenu after OK.
                GenericClient<DataRewritingCheckRequest, DataRewritingCheckResponse>.DoRequest
                (
                    req => { },
                    res =>
                    {
                        if (res.data_rewriting == 0)
                        {
                            return;
                        }
                        else if (res.data_rewriting == 2)
                        {
                            if (res.pass_init == 0)
                            {
                                CpCommonPopS1Btn pop = scene.GetCommonPopS1Btn();
                                pop.SetUp(TextTablePeer.GetText(20006), "ＯＫ");
                                pop.OnClickOkEvent += () => {
                                        scene.PlaySE(CpSoundEnum.kOkSoundId);
                                        pop.Close(() => {
                                            scene.ChangeScene("Boot");
                                        });
                                    };
                                pop.Open();
                            }
                            else
                            {
                                // This branch is the only place that moves Initialize on to
                                // SelectDest.
                                Fsm.SendEvent((int)StateEvent.Next);
                            }
                        }
                        else
                        {
                            CpCommonPopS1Btn pop = scene.GetCommonPopS1Btn();
                            pop.SetUp(TextTablePeer.GetText(20005), "ＯＫ");
                            pop.OnClickOkEvent += () => {
                                scene.PlaySE(CpSoundEnum.kOkSoundId);
                                pop.Close(() => {
                                    scene.ChangeScene("BlacksmithMenu");
                                });
                            };
                            pop.Open();
                        }
                    }
                );
            }

            /// <summary>
            /// Initialize needs no teardown or per-frame work; the objects it creates belong to the
            /// scene.
            /// </summary>
            public override void Exit()
            {
            }

            public override void Update()
            {
            }
        }

        /// <summary>
        /// Lists the exchangeable destination items in a recycling scroll view. Tapping a cell
        /// detaches it as the chosen destination and moves to Confirm; a long tap previews the item
        /// at max level.
        /// </summary>
        protected class SelectDest : StateBase
        {
            /// <summary>
            /// Held only between list creation and Exit; Exit closes it and drops the reference.
            /// </summary>
            CpDynamicScrollRectRecycle scroll_list_;
            /// <summary>
            /// Local to this state; the scene's field of the same name is not touched here.
            /// </summary>
            GameObject noitem_tx_var_;
            /// <summary>
            /// Server list indexed by each cell's DataIndex. It is null until a successful download
            /// and is set back to null on Exit.
            /// </summary>
            EquipmentExchangeItem[] exchange_items_;

            public override void Enter()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                scene.top_.SetActive(true);

                // Transform.Find returns null for a missing path, so a prefab without this path
                // fails at .gameObject.
                var list_go = scene.top_.transform.Find("ret_list_win/Content/TableView");

                // The list is not used directly here; SetupList receives it through the callback
                // and starts the download.
                CpDynamicScrollRectRecycle.Create(list_go.gameObject, "UI/RewardExchange/SRareExchangeCell",
                    list => SetupList(list));

                noitem_tx_var_ = scene.top_.transform.Find("ret_list_win/Content/ret_noitem_tx_var").gameObject;

                // Listeners are removed before one is added, so entering this state again does not
                // stack duplicate help handlers.
                var btn_help = scene.top_.transform.Find("btn_help").GetComponentInChildren<Button>();
                if (btn_help)
                {
                    btn_help.onClick.RemoveAllListeners();
                    btn_help.onClick.AddListener(() =>
                    {
                        // Input stays locked while the help detail is shown, and the close
                        // callback unlocks it.
                        Permit(false);
                        scene.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_SRARE_EXCHANGE, () =>
                        {
                            Permit(true);
                        });
                    });
                }

                scene.selected_ = null;

                // Locks the footer, header and back key until the list response calls
                // Permit(true).
                Permit(false);
            }

            /// <summary>
            /// Toggles input for this state: footer buttons follow permit, the header guard takes
            /// the opposite value, and the back key either returns to BlacksmithMenu or is cleared.
            /// </summary>
            private void Permit(bool permit)
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.GetFooter().AllButtonEnable = permit;
                scene.GetHeader().SetInputGuard(!permit);

                System.Action backkey = () =>
                {
                    scene.PlaySE(CpSoundEnum.kCancelSoundId);
                    scene.FadeOut(() =>
                    {
                        scene.ChangeScene("BlacksmithMenu");
                    });
                };

                if (permit)
                {
                    scene.SetOnPressBackKeyCallback(backkey);
                }
                else
                {
                    scene.SetOnPressBackKeyCallback(null);
                }
            }

            /// <summary>
            /// TransferCell hands back a cell that Confirm receives as the transition parameter and
            /// re-parents into its panel. Its button is stripped and disabled so taps on it there
            /// do nothing. destination_item_ is set before the event so Confirm sees the new
            /// choice.
            /// </summary>
            private void OnTapDestinationCell(CpScrollRectRecycleCellBase cell_base)
            {
                SRareExchangeCell cell = cell_base as SRareExchangeCell;

                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                scene.PlaySE(CpSoundEnum.kOkSoundId);

                CpScrollRectRecycleCellBase transfered_cell = scroll_list_.TransferCell(cell_base);
                Button button = transfered_cell.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.enabled = false;

                scene.destination_item_ = exchange_items_[cell.DataIndex];

                scene.SendEvent((int)StateEvent.Next, transfered_cell);
            }

            /// <summary>
            /// Builds a preview at level 0, which the inline note says stands for max level. Each
            /// of the five ability ids is swapped for its max-level id, and zero ids stay zero
            /// without a table lookup. For example, ability_status_id2 = 0 puts 0 in the second
            /// slot.
            /// </summary>
            private void OnLongtapDestinationCell(GameObject go)
            {
                SRareExchangeCell cell = go.GetComponentInParent<SRareExchangeCell>();
                if (cell != null)
                {
                    CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                    var item = exchange_items_[cell.DataIndex];
                    CpEquipmentStatusInfo info = new CpEquipmentStatusInfo(
                                                        exchange_items_[cell.DataIndex].equipment_id,
                                                        0,                              // 確認時は、装備LVはMaxとして扱う
                                                        new List<int>
                                                        {
                                                            item.ability_status_id1 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id1).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id2 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id2).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id3 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id3).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id4 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id4).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id5 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id5).AbilityStatusId :
                                                                0
                                                        });
                    // Recomputes parameters from the max-level values before the detail popup
                    // shows them.
                    info.RecalculateLvMaxParameter();   // LVをMAX相当に

                    scene.PlaySE(CpSoundEnum.kOkSoundId);
                    // The popup gets an empty close callback, and once it has opened it shows the
                    // max-level notice.
                    scene.ShowEquipmentDetail(
                        info,
                        () => { },
                        opened_callback: popup => popup.ShowLvMaxAttension()
                    );
                }
            }

            /// <summary>
            /// Fills a cell from the item at its DataIndex. It returns early while no items have
            /// loaded, because AddCell only runs after the array is stored.
            /// </summary>
            private void OnShowDestinationCell(CpScrollRectRecycleCellBase cell_base)
            {
                if (exchange_items_ == null || exchange_items_.Length <= 0) { return; }

                SRareExchangeCell cell = cell_base as SRareExchangeCell;
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                cell.Setup(scene, exchange_items_[cell.DataIndex]);
            }

            /// <summary>
            /// Wires the instantiate and show callbacks before DownloadList, so every cell that
            /// AddCell later creates already has its tap, long-tap and fill handlers.
            /// </summary>
            private void SetupList(CpDynamicScrollRectRecycle list)
            {
                scroll_list_ = list;
                scroll_list_.SetActive(true);
                scroll_list_.SetCellInstantiateCallback((gameobject) =>
                {
                    var cell = gameobject.GetComponent<SRareExchangeCell>();
                    cell.SetOnClick(OnTapDestinationCell);
                    cell.SetOnLongTap(OnLongtapDestinationCell);
                    cell.DisableLimit();
                });
                scroll_list_.SetCellShowCallback(OnShowDestinationCell);

                DownloadList();
            }

            /// <summary>
            /// Clears the list and requests the exchange list, with a loading overlay during the
            /// request. The response handler hides the overlay, shows the tutorial popup and
            /// unlocks input before checking the result, so a failure still leaves the screen
            /// usable.
            /// </summary>
            public void DownloadList()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
                scroll_list_.ClearCell();

                GenericClient<GetEquipmentExchangeListRequest, GetEquipmentExchangeListResponse>.DoRequest(
                   request => { },
                   response =>
                   {
                       scene.GetCommonLoading().Hide();

                       scene.ShowTutorialPopupAndSaveFlag("TUTORIAL_EQUIPMENT_EXCHANGE", null, false);

                       Permit(true);
                       // On failure an error popup is shown and the method returns.
                       // exchange_items_ keeps its previous value, which is null on a first load,
                       // and no cells are added.
                       if (response.result != (int)CpMessage.kSuccess)
                       {
                           string err_msg = scene.GetNetworkErrMsg(response.result);
                           CpCommonPopS1Btn popup1 = scene.GetNewCommonPopS1Btn(err_msg, "ＯＫ");
                           popup1.OnClickOkEvent += () =>
                           {
                               scene.PlaySE(CpSoundEnum.kOkSoundId);
                               popup1.Close();
                           };

                           popup1.Open(() => { });
                           return;
                       }
                       // The array must be stored before AddCell, because the show callback
                       // indexes into it. An empty list shows the no-item text; any other length
                       // hides it.
                       exchange_items_ = response.exchangeList.ToArray();
                       scroll_list_.AddCell(exchange_items_.Length);
                       noitem_tx_var_.SetActive(exchange_items_.Length <= 0);

                   }, true
                );
            }

            /// <summary>
            /// Closes and hides the scroll list if it was created, and drops the item array so the
            /// long-tap and show handlers cannot use stale data.
            /// </summary>
            public override void Exit()
            {
                if (scroll_list_ != null)
                {
                    scroll_list_.Close();
                    scroll_list_.SetActive(false);
                }
                scroll_list_ = null;
                exchange_items_ = null;

                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                scene.top_.SetActive(false);
            }
        }

        /// <summary>
        /// Lets the player pick material equipment for the chosen destination. The selection is
        /// written to the scene when the picker is closed with OK or the back key.
        /// </summary>
        protected class SelectSrc : StateBase
        {
            CpStrengtheningSelectMaterials src_list_;
            public override void Enter()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                // A new picker is instantiated on each entry and destroyed in OnOK's close
                // callback.
                src_list_ = Object.Instantiate(scene.select_materials_).GetComponent<CpStrengtheningSelectMaterials>();
                scene.Canvas.AddUI(src_list_.gameObject);
                // Lowers the picker by one sibling index, so the sibling it swaps with renders
                // above it, because later UGUI siblings draw on top.
                src_list_.transform.SetSiblingIndex(src_list_.transform.GetSiblingIndex() - 1);

                // 要らないので削除
                Transform content;
                // Each optional part of the shared picker prefab is hidden only if its path
                // exists, so prefabs without these children are accepted.
                if ((content = src_list_.transform.Find("content/status_container")) != null)
                {
                    content.gameObject.SetActive(false);
                }
                if ((content = src_list_.transform.Find("content/win_tx_bg 1")) != null)
                {
                    content.gameObject.SetActive(false);
                }
                if ((content = src_list_.transform.Find("content/btn_omakase_var")) != null)
                {
                    content.gameObject.SetActive(false);
                }

                // ExecSort fills the picker and replaces SelectedMaterials with an empty list, so
                // it must run before any earlier selection is restored below.
                ExecSort();

                // Caps the selection at the first requirement's count; for example, a requirement
                // of 3 allows at most three picks.
                src_list_.ChangeMaxSelectCount(scene.destination_item_.require_list[0].require_number);
                src_list_.OnTapChangeViewModeEvent += () =>
                {
                    scene.PlaySE(CpSoundEnum.kOkSoundId);
                    src_list_.ChangeViewType();
                };
                src_list_.ResetBtnEvent += () =>
                {
                    scene.PlaySE(CpSoundEnum.kOkSoundId);
                    src_list_.ResetSelect();
                };
                src_list_.SortBtnEvent += PopupSort;
                src_list_.OkBtnEvent += OnOK;
                src_list_.OnTapEvent += (info) =>
                {
                    scene.PlaySE(CpSoundEnum.kOkSoundId);
                };

                // When returning here from Confirm, the previously committed materials are
                // selected again; otherwise the picker starts empty.
                if (scene.selected_ != null)
                {
                    src_list_.SelectMaterials(scene.selected_);
                }
                else
                {
                    src_list_.ResetSelect();
                }

                // The back key is cleared during the open animation and then set to OnOK, so
                // pressing back commits the current selection instead of discarding it.
                Permit(false);
                src_list_.Open(() =>
                {
                    Permit(true);
                });
            }

            private void Permit(bool permit)
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                if (permit)
                {
                    scene.SetOnPressBackKeyCallback(OnOK);
                }
                else
                {
                    scene.SetOnPressBackKeyCallback(null);
                }
            }

            /// <summary>
            /// Copies SelectedMaterials into a new list so the later ResetSelect on the picker does
            /// not empty the scene's selection. The picker is destroyed and the reference cleared
            /// before Prev returns to Confirm, so Exit finds nothing left to reset.
            /// </summary>
            private void OnOK()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.PlaySE(CpSoundEnum.kOkSoundId);
                
                scene.selected_ = new List<CpEquipmentStatusInfo>(src_list_.SelectedMaterials);

                src_list_.Close(() =>
                {
                    src_list_.ResetSelect();
                    UnityEngine.Object.Destroy(src_list_.gameObject);
                    src_list_ = null;
                    scene.SendEvent((int)StateEvent.Prev);
                });
            }

            /// <summary>
            /// Sorts and filters all owned equipment with the saved settings and the current
            /// character's main and sub job ids, then keeps only items whose rarity is S and whose
            /// get route is Exchange. For example, an S item obtained any other way is dropped. The
            /// sound also plays when this runs from Enter.
            /// </summary>
            void ExecSort()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.PlaySE(CpSoundEnum.kOkSoundId);

                List<CpEquipmentStatusInfo> list = null;

                list = scene.SortInfo2.ExecSortAndFilter(
                    scene.GetGameMain().EquipmentContainer.List,
                    scene.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value,
                    scene.GetGameMain().UserInfo.CurrentCharacter.SubJobId.Value
                );

                // Passed by ref, so this call may replace the list as well as change it.
                scene.SetUpEquipType(ref list);

                // 指定レアリティのs装備のみ表示。
                list.RemoveAll(e => e.RarityId != (int)EnumDefine.RARITY.S);                // レアr装備は対象外(現状はレアSしか取れないので、コードでSに固定しておく)
                list.RemoveAll(e => e.GetRoute != (int)CpConstData.EquipGet.Exchange);      // 交換しか対象でない。
                src_list_.SelectedMaterials = new System.Collections.Generic.List<CpEquipmentStatusInfo>();

                src_list_.SetUp
                (list,
                    null,
                    scene.GetGameMain().EquipmentContainer.EquipmentCount,
                    scene.GetGameMain().UserInfo.MaxEquipmentCount,
                    () => { },
                    scene.GetGameMain().UserInfo,
                    false);
            }

            /// <summary>
            /// Opening the sort popup first clears the current picks. Both the popup's OK and the
            /// back key run the same action: it saves the new filter through SortInfo2, which
            /// persists it, rebuilds the list with ExecSort, and after closing destroys the popup
            /// and restores the picker's back key.
            /// </summary>
            void PopupSort()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.PlaySE(CpSoundEnum.kOkSoundId);
                src_list_.ResetSelect();

                CpSortPopup sort = Object.Instantiate(scene.sort_prefab_).GetComponent<CpSortPopup>();
                scene.AddForeGroundCanvas(sort);

                // ok_act and cancel_act only play sounds; saving and rebuilding happen in the
                // shared back-key action.
                System.Action ok_act = () =>
                {
                    scene.PlaySE(CpSoundEnum.kOkSoundId);
                };

                System.Action cancel_act = () =>
                {
                    scene.PlaySE(CpSoundEnum.kCancelSoundId);
                };

                sort.SetUp(scene.SortInfo2, ok_act, cancel_act);
                System.Action backkey = () =>
                {
                    // The back key is cleared first so that a second press during the close
                    // animation cannot run this action again.
                    scene.SetOnPressBackKeyCallback(null);
                    scene.SortInfo2 = sort.FilterInfo;
                    this.ExecSort();
                    sort.Close(() =>
                        {
                            Permit(true);
                            Object.Destroy(sort.gameObject);
                        });
                };

                scene.SetOnPressBackKeyCallback(backkey);
                sort.OnOkClickEvent += backkey;
                sort.Open();

                // Footer and header input stay enabled while the sort popup is open.
                scene.GetFooter().AllButtonEnable = true;
                scene.GetHeader().SetInputGuard(false);
            }

            /// <summary>
            /// Resets the picker only if OnOK has not already destroyed it; OnOK clears src_list_
            /// before sending Prev, so the normal path skips this.
            /// </summary>
            public override void Exit()
            {
                if (src_list_ != null)
                {
                    src_list_.ResetSelect();
                }

                src_list_ = null;
            }
        }

        /// <summary>
        /// Shows the confirmation panel with the destination cell, the required material slots and
        /// the selected materials. From here the player can exchange, pick materials (Next) or go
        /// back to the list (Prev).
        /// </summary>
        protected class Confirm : StateBase
        {
            RectTransform attach_point_;

            public override void Enter()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                // The as cast gives null for any other transition parameter, so the cell is
                // attached only when Confirm is entered with a cell, as after a tap in SelectDest.
                SRareExchangeCell cell = scene.state_machine_.TransitionParameter as SRareExchangeCell;


                attach_point_ = scene.strengthening_.transform.Find("status_locator_var").GetComponent<RectTransform>();
                if (cell != null && attach_point_ != null)
                {
                    // 不要となったセルを破棄
                    for (int i = 0; i < attach_point_.childCount; i++)
                    {
                        Object.Destroy(attach_point_.GetChild(i).gameObject);
                    }
                    attach_point_.DetachChildren();

                    if (attach_point_ != null)
                    {
                        RectTransform transform = cell.GetComponent<RectTransform>();
                        transform.SetParent(attach_point_, false);
                        // Keeps the layout from its old parent (worldPositionStays false), then
                        // places the cell 70 units above the locator's origin.
                        transform.localPosition = new Vector3(0, 70, 0);
                    }


                    // 交換先セルにlongtap時割り当て
                    cell.SetOnLongTap(OnLongtapDestinationCell);
                }

                var yes_go = scene.strengthening_.transform.Find("content/exchange_btns_var/material_btn_yes");
                if (yes_go != null)
                {
                    Button yes_btn = yes_go.GetComponent<Button>();
                    yes_btn.onClick.RemoveAllListeners();
                    yes_btn.onClick.AddListener(OnFinalConfirm);

                    // Exchange is enabled only when the selection meets the first requirement. For
                    // example, with a requirement of 3, two picks leave it disabled and three
                    // enable it. A null selection always disables it.
                    yes_btn.interactable = scene.selected_ != null && !(scene.selected_.Count < scene.destination_item_.require_list[0].require_number);
                }

                var no_go = scene.strengthening_.transform.Find("content/exchange_btns_var/material_btn_no");
                if (no_go != null)
                {
                    Button no_btn = no_go.GetComponent<Button>();
                    no_btn.onClick.RemoveAllListeners();
                    no_btn.onClick.AddListener(OnCancel);
                }

                // Row0 enables each child whose index is below the required count. Row1 appears
                // only for counts above 5 and enables count minus 5 children; for example, 7 shows
                // row1 with its first 2 slots.
                int material_count = scene.destination_item_.require_list[0].require_number;
                // 素材表示
                var mat_go0 = scene.strengthening_.transform.Find("content/materials/thum_bg_var/row0");
                if (mat_go0 != null)
                {
                    for (int i = 0; i < mat_go0.childCount; i++)
                    {
                        var t = mat_go0.GetChild(i);
                        t.gameObject.SetActive(i < material_count);
                    }
                }

                var mat_go1 = scene.strengthening_.transform.Find("content/materials/thum_bg_var/row1");
                if (mat_go1 != null)
                {
                    if (material_count > 5)
                    {
                        mat_go1.gameObject.SetActive(true);
                        int subtractCount = material_count - 5;
                        for (int i = 0; i < mat_go1.childCount; i++)
                        {
                            var t = mat_go1.GetChild(i);
                            t.gameObject.SetActive(i < subtractCount);
                        }
                    }
                    else
                    {
                        mat_go1.gameObject.SetActive(false);
                    }
                }

                // Fills the panel with the current selection, which may be null when no materials
                // have been chosen yet.
                scene.strengthening_.SetUp(null, scene.selected_, scene.GetGameMain().UserInfo, 0, 0, 0);
                // The panel's select button sends Next to open SelectSrc.
                scene.strengthening_.OnClickSelectEvent += () =>
                {
                    scene.SendEvent((int)StateEvent.Next);
                };
                scene.strengthening_.SetActive(true);
                // The back key becomes OnCancel only after the open animation; footer and header
                // are enabled at once.
                scene.strengthening_.Open(() =>
                {
                    Permit(true);
                });

                scene.GetFooter().AllButtonEnable = true;
                scene.GetHeader().SetInputGuard(false);
            }

            private void Permit(bool permit)
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                if (permit){
                    scene.SetOnPressBackKeyCallback(OnCancel);
                }
                else
                {
                    scene.SetOnPressBackKeyCallback(null);
                }
            }

            /// <summary>
            /// Asks for a second confirmation because the materials are consumed. OK closes the
            /// popup, calls OnYes after the close and clears the back key. Cancel, the close button
            /// and the back key close the popup and put OnCancel back on the back key.
            /// </summary>
            private void OnFinalConfirm()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                // 確認
                var popup = scene.GetCommonPopS2Btn();
                popup.SetUp("交換の確認", "素材にしたものは失ってしまいます\n本当によろしいですか？", "ＯＫ", "キャンセル");
                popup.SetEvent(
                    () => {
                        popup.ClearEvent();
                        popup.Close(OnYes);
                        scene.PlaySE(CpSoundEnum.kOkSoundId);

                        Permit(false);
                    },
                    () => {
                        popup.ClearEvent();
                        popup.Close();
                        scene.PlaySE(CpSoundEnum.kCancelSoundId);

                        Permit(true);
                    });
                popup.OnClickCloseEvent += (
                    () => {
                        popup.ClearEvent();
                        popup.Close();
                        scene.PlaySE(CpSoundEnum.kCancelSoundId);

                        Permit(true);
                    }
                );

                popup.Open(() =>
                    {
                        System.Action backKey = () => { popup.Close(() => { Permit(true); }); };
                        scene.SetOnPressBackKeyCallback(backKey);
                    });

                // This sound plays when the popup opens; the OK and cancel handlers play their own
                // sounds.
                scene.PlaySE(CpSoundEnum.kOkSoundId);
            }

            /// <summary>
            /// Sends the exchange with the destination's exchange id and the container index of
            /// each selected item. On failure it shows text 20000 plus the result code (for
            /// example, result 12 uses text 20012) and stays in Confirm. On success it updates
            /// local equipment and moves to Result.
            /// </summary>
            private void OnYes()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<EquipmentExchangeRequest, EquipmentExchangeResponse>.DoRequest
                (
                    request =>
                    {
                        request.equipment_exchange_id = scene.destination_item_.equipment_exchange_id;

                        request.consume_container_id_list = new List<int>();
                        // Indexes are looked up while the request is built, before the materials
                        // are removed below, so they refer to the container as it was when the
                        // exchange was sent.
                        scene.selected_.ForEach(e =>
                            request.consume_container_id_list.Add(scene.GetGameMain().EquipmentContainer.GetContainerIndex(e))
                            );
                    },
                    response =>
                    {
                        scene.GetCommonLoading().Hide();
                        if (response.result != (int)CpMessage.kSuccess)
                        {
                            CpCommonPopS1Btn popup = scene.GetNewCommonPopS1Btn(TextTablePeer.GetText(20000 + response.result), "ＯＫ");
                            popup.OnClickOkEvent += () =>
                            {
                                scene.PlaySE(CpSoundEnum.kOkSoundId);
                                popup.Close();
                            };
                            popup.Open(() =>
                            {
                            });
                            return;
                        }
                        // Rebuilds the new equipment from the response's short fields, copying its
                        // plus points, five ability ids, get route and timestamp, then
                        // recalculates all parameters.
                        CpEquipmentStatusInfo info = new CpEquipmentStatusInfo(response.equipment.ei);
                        info.PlusPoint.PlusHP = response.equipment.ph;
                        info.PlusPoint.PlusStr = response.equipment.ps;
                        info.PlusPoint.PlusInt = response.equipment.pi;
                        info.PlusPoint.PlusVit = response.equipment.pv;
                        info.PlusPoint.PlusMnd = response.equipment.pm;
                        info.PlusPoint.PlusAgi = response.equipment.pa;
                        info.PlusPoint.PlusHit = response.equipment.pt;
                        info.PlusPoint.PlusDodge = response.equipment.pd;
                        info.PlusPoint.PlusCri = response.equipment.pc;
                        info.AbilityStatusIdList[0] = response.equipment.a1;
                        info.AbilityStatusIdList[1] = response.equipment.a2;
                        info.AbilityStatusIdList[2] = response.equipment.a3;
                        info.AbilityStatusIdList[3] = response.equipment.a4;
                        info.AbilityStatusIdList[4] = response.equipment.a5;
                        info.GetRoute = response.equipment.gr;
                        // 入手日時を取得
                        info.GetTimestamp = (ulong)response.equipment.ts;
                        // ステータスの再計算
                        info.RecalculateAllParameter();

                        // The consumed materials are removed from every container and the
                        // selection is cleared, so later states start with nothing selected.
                        scene.GetGameMain().RemoveEquipmentsFromAllContainers(scene.selected_);
                        scene.selected_ = null;

                        // 交換で得た装備品は選択リストの指定位置に返す。
                        int eqInUserContainer = scene.GetGameMain().EquipmentContainer.AddEquipment(info, response.equipment.ci);
                        CpEquipmentStatusInfo manually_equip_equipment = scene.GetGameMain().EquipmentContainer.GetEquipmentStatusInfoAtIndex(eqInUserContainer);

                        // Closes the panel before the transition; Exit then deactivates it.
                        scene.strengthening_.Close();

                        scene.SendEvent((int)StateEvent.Result, manually_equip_equipment);
                    }, true
                );
            }

            /// <summary>
            /// Returns to SelectDest, whose Enter clears selected_ and downloads the list again.
            /// </summary>
            private void OnCancel()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                scene.PlaySE(CpSoundEnum.kCancelSoundId);
                scene.strengthening_.Close();

                scene.SendEvent((int)StateEvent.Prev);
            }

            /// <summary>
            /// Same max-level preview as in SelectDest, built from destination_item_ because the
            /// list array is gone by now.
            /// </summary>
            private void OnLongtapDestinationCell(GameObject go)
            {
                SRareExchangeCell cell = go.GetComponentInParent<SRareExchangeCell>();
                if (cell != null)
                {
                    CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                    var item = scene.destination_item_;
                    CpEquipmentStatusInfo info = new CpEquipmentStatusInfo(
                                                        scene.destination_item_.equipment_id,
                                                        0,                              // 確認時は、装備LVはMaxとして扱う
                                                        new List<int>
                                                        {
                                                            item.ability_status_id1 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id1).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id2 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id2).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id3 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id3).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id4 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id4).AbilityStatusId :
                                                                0,
                                                            item.ability_status_id5 > 0 ?
                                                                CpAbilityTableAccessor.GetLevelMaxAbilityStatusInfoByStatusID(item.ability_status_id5).AbilityStatusId :
                                                                0
                                                        });
                    info.RecalculateLvMaxParameter();   // LVをMAX相当に

                    scene.PlaySE(CpSoundEnum.kOkSoundId);
                    scene.ShowEquipmentDetail(
                        info,
                        () => { },
                        opened_callback: popup => popup.ShowLvMaxAttension()
                    );
                }
            }

            /// <summary>
            /// Only hides the panel; the attached cell stays under the locator until a later entry
            /// with a new cell destroys it.
            /// </summary>
            public override void Exit()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.strengthening_.SetActive(false);
            }
        }

        /// <summary>
        /// Plays the exchange effect with quieter BGM and hidden header, footer and title. A skip
        /// button or the 5-second timer can cut the effect short. When the effect ends, the new
        /// equipment's detail is shown, and closing it returns to SelectDest.
        /// </summary>
        protected class Result : StateBase
        {
            /// <summary>
            /// BGM volume from before the effect, restored when the effect finishes and again on
            /// Exit.
            /// </summary>
            float bgm_vol;
            /// <summary>
            /// Set during Enter so that Update waits for the effect to end, and cleared once it
            /// does so the finish steps run only once.
            /// </summary>
            bool is_effect_anim_ = false;
            CpStrengtheningEffectSkip skip_;

            public override void Enter()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                CpEquipmentStatusInfo info = scene.state_machine_.TransitionParameter as CpEquipmentStatusInfo;


                // スキップボタン
                skip_ = Object.Instantiate(scene.skip_prefab_).GetComponent<CpStrengtheningEffectSkip>();
                skip_.GetComponent<RectTransform>().SetAsLastSibling();
                // Removing before adding keeps OnTapSkip subscribed exactly once.
                skip_.OnClickEvent -= OnTapSkip;
                skip_.OnClickEvent += OnTapSkip;
                skip_.SetUp();


                // 演出準備
                CpStagingBinder effect = scene.GetGameMain().BlacksmithEffectModel;
                if (effect != null)
                {
                    effect.SetAttr(info.Attribute);
                    scene.LoadSprite(info.ThumbnailPath, sprites =>
                    {
                        if (sprites != null && sprites.Length > 0)
                        {
                            effect.SetThumbnailTexture(sprites[0].texture);
                        }
                    });

                    if (effect != null)
                    {
                        effect.AnimatorList[0].SetBool("MoveEndTrriger", false);
                        effect.AnimatorList[1].SetBool("MoveEndTrriger", false);
                        effect.AnimatorList[2].SetBool("MoveEndTrriger", false);
                        // Material animations use the destination's first required count, the same
                        // count the confirmation panel showed.
                        effect.SetLottery(3); // S固定

                        int materialCount = scene.destination_item_.require_list[0].require_number;
                        effect.SetMaterialNum(materialCount);
                        effect.PlayMaterialAnim(materialCount, "EffectStart");

                        effect.AnimatorList[0].Play("EffectStart");
                        effect.AnimatorList[1].Play("EffectStart");
                        effect.AnimatorList[2].Play("EffectStart");
                    }
                }


                // 演出開始
                bgm_vol = scene.GetAudioManager().GetVolume(Audio.CpAudioCategory.CpBgm);
                scene.GetAudioManager().SetVolume(bgm_vol * 0.2f, Audio.CpAudioCategory.CpBgm);

                scene.GetHeader().Close();
                scene.GetFooter().Close();
                scene.SceneTitleBinderScript.Close();
                // Header values are refreshed while it is closed so it shows current user data
                // when Exit reopens it.
                scene.GetHeader().UpdateParam(scene.GetGameMain().UserInfo);

                skip_.Open();
                scene.FadeIn();
                is_effect_anim_ = true;
                scene.SetOnPressBackKeyCallback(null);
                // The effect skips itself after 5 seconds even with no tap. The coroutine is not
                // stopped, so it may also fire after a manual skip, but not once this state exits.
                scene.StartCoroutineCall(DelaySkip());

            }
            
            /// <summary>
            /// Remembers which skip button was current and waits 5 seconds. It skips only if that
            /// same instance is still current: Exit sets skip_ to null and a later Enter creates a
            /// new one, so a timer from an earlier run cannot skip a newer effect.
            /// </summary>
            private IEnumerator DelaySkip()
            {
                CpStrengtheningEffectSkip skip = skip_;
                yield return new WaitForSeconds(5.0f);
                if (skip_ != null && skip_ == skip)
                {
                    OnTapSkip();
                }
            }

            /// <summary>
            /// Polls the first animator for the End state with normalizedTime at or above 1,
            /// meaning End has played through once. The other animators are not checked.
            /// </summary>
            public override void Update()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                if (is_effect_anim_)
                {
                    if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).IsName("End"))
                    {
                        if (scene.GetGameMain().BlacksmithEffectModel.AnimatorList[0].GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                        {
                            is_effect_anim_ = false;
                            skip_.Close();
                            scene.GetAudioManager().SetVolume(bgm_vol, Audio.CpAudioCategory.CpBgm);

                            CpEquipmentStatusInfo info = scene.state_machine_.TransitionParameter as CpEquipmentStatusInfo;
                            // The detail popup's close callback and the back key both call OnOK,
                            // so either one leaves the result screen.
                            scene.ShowEquipmentDetail(
                                info,
                                () =>
                                {
                                    OnOK();
                                },
                                opened_callback: null
                            );
                            scene.SetOnPressBackKeyCallback(OnOK);
                        }
                    }
                }
            }

            /// <summary>
            /// Jumps all three animators to End, so Update's check completes once End plays
            /// through; the material count is reset to 0 afterwards. The skip button is closed even
            /// if the effect model is missing.
            /// </summary>
            void OnTapSkip()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                CpStagingBinder effect = scene.GetGameMain().BlacksmithEffectModel;
                if (effect != null)
                {
                    int materialCount = scene.destination_item_.require_list[0].require_number;
                    effect.PlayMaterialAnim(materialCount, "EffectSkip");
                    effect.AnimatorList[0].Play("End");
                    effect.AnimatorList[1].Play("End");
                    effect.AnimatorList[2].Play("End");

                    effect.SetMaterialNum(0);
                }
                skip_.Close();
            }

            /// <summary>
            /// Next from Result goes to SelectDest, which reloads the exchange list.
            /// </summary>
            void OnOK()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;

                scene.SendEvent((int)StateEvent.Next);
            }

            /// <summary>
            /// Destroys the skip button and clears skip_ so pending DelaySkip calls do nothing. It
            /// returns the animators to Idle, restores the saved BGM volume and reopens the header,
            /// footer and title hidden in Enter.
            /// </summary>
            public override void Exit()
            {
                CpSRareExchangeFsm scene = (CpSRareExchangeFsm)Owner;
                Object.Destroy(skip_.gameObject);
                skip_ = null;

                CpStagingBinder effect = scene.GetGameMain().BlacksmithEffectModel;
                if (effect != null)
                {
                    effect.AnimatorList[0].Play("Idle");
                    effect.AnimatorList[1].Play("Idle");
                    effect.AnimatorList[2].Play("Idle");
                }

                scene.GetAudioManager().SetVolume(bgm_vol, Audio.CpAudioCategory.CpBgm);

                scene.GetHeader().Open();
                scene.GetFooter().Open();
                scene.SceneTitleBinderScript.Open();
            }
        }
    }
}
