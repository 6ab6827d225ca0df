/*
 * Runs the party screen as a state machine whose nested state classes share the scene's popup
 * instances and its start parameter. The start state reads the caller's options, updates the
 * user's guild and party records from the server, and moves on to the sub-tutorial, the party list
 * (Top) or straight to one party's detail. From Top the user can browse, sort and filter public
 * parties, create a party, or open a detail. From the detail they can join, leave, kick, hand over
 * leadership, or edit and dissolve the party through the Update state. Every server call shows a
 * blocking loading overlay and reports its result in a one-button message box, and ExitState pops
 * the scene once it is on top.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class PartyScene : CpSceneBaseWithTitlePanelFsm
	{
		/////////////
        //  state   //
        ////////////
        private enum StateEvent : int
        {
            /// <summary>
            /// Event ids for the transition table in InitStateTableImpl_. Finished leads to
            /// ExitState from SubTutorial, Top and Detail. Top, Create, Detail and Update are only
            /// valid from the source states registered there.
            /// </summary>
            Finished = 0,
            SubTutorial,
            Top,
            Create,
            Detail,
            Update,
        }

        /// <summary>
        /// Options the caller passes as StartParameter. When none is passed, or an object of
        /// another type, InitializeState substitutes a default instance, so later states find a
        /// parameter object here.
        /// </summary>
        public class SceneStartParameter
        {
            /// <summary>
            /// When true, initialization goes straight to Detail for open_group_id, and closing
            /// that detail exits the scene instead of returning to the list.
            /// </summary>
            public bool direct_open;
            /// <summary>
            /// Passed as the Detail transition parameter. DetailState finishes at once if it is
            /// zero or below, so leaving it at the default 0 with direct_open set simply exits.
            /// </summary>
            public int open_group_id;
            public bool sub_tutorial;
            /// <summary>
            /// A value of -1 keeps the detail popup's own render order. Any other value is written
            /// into its CpUIRenderOrder before setup.
            /// </summary>
            public int override_render_order = -1;
            /// <summary>
            /// Forwarded to the detail popup's Setup as its other-user flag.
            /// </summary>
            public bool show_member_detail = true;
            /// <summary>
            /// Called with the group id and the name whenever the user is found to be in a party or
            /// becomes a member: during initialization, after creating a party and after joining
            /// one.
            /// </summary>
            public System.Action<int, string> callback_party_join;
            /// <summary>
            /// Called with the id of the party that was left. During initialization this is the id
            /// still held locally, and after a withdraw request it is the id that was withdrawn
            /// from.
            /// </summary>
            public System.Action<int> callback_party_leave;
        };

        /// <summary>
        /// The start state. It either hands off to the sub-tutorial or fetches the user's group
        /// membership, stores it in UserInfo, and only then chooses the main state.
        /// </summary>
        protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            PartyScene scene_;

            public override void Enter()
            {
                scene_ = this.Owner as PartyScene;
                // An as cast yields null for a wrong type, and ?? turns that into a fresh default
                // instance.
                scene_.SceneStartParam_ = scene_.StartParameter as SceneStartParameter ?? new SceneStartParameter();
                // The sub-tutorial path skips the group info request entirely, so UserInfo is not
                // refreshed on that run.
                if (scene_.SceneStartParam_.sub_tutorial)
                {
                    Fsm.SendEvent((int)StateEvent.SubTutorial);
                    return;
                }
                RequestPartyInfo();
            }

            /// <summary>
            /// Sends Detail with open_group_id as the transition parameter for a direct open,
            /// otherwise Top. It is called only after UserInfo has been updated.
            /// </summary>
            void MoveMainState()
            {
                if (scene_.SceneStartParam_.direct_open)
                {
                    Fsm.SendEvent((int)StateEvent.Detail, scene_.SceneStartParam_.open_group_id);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Top);
                }
            }
            private void RequestPartyInfo()
            {
                // The transparent overlay blocks input while the request is in flight. The
                // response handler hides it before it does anything else.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                // The request needs no fields. The response carries the user's beginner, guild and
                // party lists, and only the first entry of each is read.
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                (request) =>
                {
                },
                (response) =>
                {
                    scene_.GetCommonLoading().Hide();
                    // The scene only moves on when the result is 0. On any other result the
                    // server message is shown and OK sends the request again.
                    if (response.result == 0)
                    {
                        // ギルド
                        if (response.beginner_list.Count > 0)
                        {
                            // A beginner entry is stored with INVALID_USER_GROUP and authority 0.
                            // If a guild entry also exists, the next block overwrites all three
                            // fields.
                            scene_.GetGameMain().UserInfo.Guild.name = response.beginner_list[0].name;
                            scene_.GetGameMain().UserInfo.Guild.user_group_id = CpDefine.INVALID_USER_GROUP;
                            scene_.GetGameMain().UserInfo.Guild.authority_level = 0; // default initial value
                        }
                        // A guild entry takes priority over a beginner entry, and the guild info
                        // is cleared only when both lists are empty. Example: with 1 beginner and
                        // 0 guild entries, the beginner's name is kept with the invalid group id.
                        if (response.guild_list.Count > 0)
                        {
                            scene_.GetGameMain().UserInfo.Guild.name = response.guild_list[0].name;
                            scene_.GetGameMain().UserInfo.Guild.user_group_id = response.guild_list[0].user_group_id;
                            scene_.GetGameMain().UserInfo.Guild.authority_level = response.guild_list[0].authority_level;
                        }
                        else if (response.beginner_list.Count == 0)
                        {
                            scene_.GetGameMain().UserInfo.ClearGuildInfo();
                        }

                        // パーティー
                        if (response.party_list.Count > 0)
                        {
                            // The join callback runs after the party fields are stored, so the
                            // JoinedParty check sees the new record.
                            scene_.GetGameMain().UserInfo.Party.name = response.party_list[0].name;
                            scene_.GetGameMain().UserInfo.Party.user_group_id = response.party_list[0].user_group_id;
                            scene_.GetGameMain().UserInfo.Party.authority_level = response.party_list[0].authority_level;
                            if (scene_.SceneStartParam_.callback_party_join != null && scene_.GetGameMain().UserInfo.JoinedParty())
                            {
                                scene_.SceneStartParam_.callback_party_join(response.party_list[0].user_group_id, response.party_list[0].name);
                            }
                        }
                        else
                        {
                            // The leave callback reports the party id that is still held locally,
                            // which is why it must run before ClearPartyInfo erases that id. It
                            // fires only if the old local record said the user was in a party.
                            if (scene_.SceneStartParam_.callback_party_leave != null && scene_.GetGameMain().UserInfo.JoinedParty())
                            {
                                scene_.SceneStartParam_.callback_party_leave(scene_.GetGameMain().UserInfo.Party.user_group_id);
                            }
                            scene_.GetGameMain().UserInfo.ClearPartyInfo();
                        }

                        // The transition comes last, so Top and Detail read membership that has
                        // already been refreshed.
                        MoveMainState();
                    }
                    else
                    {
                        // There is no retry limit. The scene stays in InitializeState until a
                        // request succeeds.
                        scene_.ShowCommonPopS1Btn(response.detail, () =>
                        {
                            RequestPartyInfo();
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Saves the sub-tutorial event flag on the server, then shows the tutorial popup for
        /// kPartySubTutorialFlag. Closing that popup sends Finished, which leads to ExitState.
        /// </summary>
        protected class SubTutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            PartyScene scene_;

            /// <summary>
            /// The key passed to the scene's tutorial popup.
            /// </summary>
            static readonly string kPartySubTutorialFlag = "PARTY_HOWTO_001";

            public override void Enter()
            {
                scene_ = this.Owner as PartyScene;
                // The flag save comes first, so the tutorial appears only after the server has
                // accepted the save.
                SaveEventFlg(() =>
                {
                    ShowTutorialPopup();
                });
            }

            private void ShowTutorialPopup()
            {
                scene_.ShowTutorialPopup(kPartySubTutorialFlag, () =>
                {
                    // Finished is registered from SubTutorial only to ExitState, so finishing the
                    // tutorial leaves the party scene without showing the list.
                    scene_.SendEvent((int)StateEvent.Finished);
                });
            }

            /// <summary>
            /// On failure, OK on the message box retries with the same callback. The callback
            /// therefore runs once, after the first successful save, and a null callback just ends
            /// the chain.
            /// </summary>
            private void SaveEventFlg(System.Action complete_callback = null)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                scene_.RequestEventFlgSave((result, result_message) =>
                {
                    scene_.GetCommonLoading().Hide();
                    if (result)
                    {
                        if (complete_callback != null) complete_callback();
                    }
                    else
                    {
                        scene_.ShowCommonPopS1Btn(result_message, () =>
                        {
                            SaveEventFlg(complete_callback);
                        });
                    }
                });
            }
        }

        /// <summary>
        /// The list screen. Each Enter starts a new empty summary list, rewires the popup callbacks
        /// and requests the first page of public parties. The popup opens only when that first
        /// response arrives.
        /// </summary>
        protected class TopState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            PartyScene scene_;

            /// <summary>
            /// Detail of the user's own party, filled by RequestDetailInfo after the popup opens.
            /// OnMyParty reads its user_group_id for the Detail transition.
            /// </summary>
            protected GroupDetailResponse my_party_detail_info_ = null;
            /// <summary>
            /// Backing list handed to the top popup through SetList. Sorting it in place and
            /// repainting changes the shown order, and a cell's DataIndex is an index into this
            /// list.
            /// </summary>
            private List<GroupSummary> party_summry_list_ = null;
            /// <summary>
            /// Page number sent with every list request. The page size comes from the
            /// PARTY_REQUEST_COUNT constant.
            /// </summary>
            private readonly int kRequestPage = 1;
            /// <summary>
            /// Holds the category, sort type and order. The category is sent as a server filter,
            /// while the sort type and order are applied only locally by SortList.
            /// </summary>
            private PartySortAndFilterInfo sort_and_filer_info_;

            public override void Enter()
            {
                scene_ = this.Owner as PartyScene;

                // A new list on every entry, so a list from an earlier visit to Top is not carried
                // over.
                party_summry_list_ = new List<GroupSummary>();
                // The popup is built once per scene, kept hidden until OpenTopPop, and reused on
                // later entries. The sort info is created in the same branch, only when the popup
                // is first built.
                if (scene_.party_top_popup_ == null)
                {
                    scene_.party_top_popup_ = GameObject.Instantiate(scene_.party_top_popup_ui_).GetComponent<PartyTopPopup>();
                    scene_.AddForeGroundCanvas(scene_.party_top_popup_.gameObject);
                    scene_.party_top_popup_.gameObject.SetActive(false);
                    sort_and_filer_info_ = new PartySortAndFilterInfo();
                }
                scene_.party_top_popup_.SetList(party_summry_list_, scene_.party_list_cell_ui_, null, OnPartyScrollCell);
                // Each callback is set to null before the handler is added, so re-entering Top
                // does not stack handlers from an earlier visit. Stacked handlers would make one
                // button press run twice.
                scene_.party_top_popup_.OnCreateNewPartyCallback = null;
                scene_.party_top_popup_.OnCloseCallback = null;
                scene_.party_top_popup_.OnSortAndFilterCallback = null;
                scene_.party_top_popup_.OnUpDownCallback = null;
                scene_.party_top_popup_.OnMyPartyCallback = null;
                scene_.party_top_popup_.OnHelpCallback = null;
                scene_.party_top_popup_.OnCreateNewPartyCallback += OnCreateNewParty;
                scene_.party_top_popup_.OnCloseCallback += OnClose;
                scene_.party_top_popup_.OnSortAndFilterCallback += OnSortAndFilter;
                scene_.party_top_popup_.OnUpDownCallback += OnUpDown;
                scene_.party_top_popup_.OnMyPartyCallback += OnMyParty;
                scene_.party_top_popup_.OnHelpCallback += OnHelp;
                // SetSortText and ResetList both need the popup to exist, which the block above
                // guarantees.
                SetSortText(sort_and_filer_info_);
                ResetList();
                // True marks this as the first load, so the response opens the popup instead of
                // only adding cells.
                RequestPartyList(true);
                // The back key behaves like the close button.
                scene_.SetOnPressBackKeyCallback(OnClose);
            }
            /// <summary>
            /// Shows the popup. When the open completes, it sorts the loaded data, creates cells
            /// for it, and then either fetches the user's party for the my-party slot or clears
            /// that slot.
            /// </summary>
            void OpenTopPop()
            {
                scene_.party_top_popup_.gameObject.SetActive(true);
                scene_.party_top_popup_.Open(() =>
                {
                    SortList();
                    // The list was empty before the first response, so its count equals the number
                    // of cells to create.
                    scene_.party_top_popup_.AddPartyCell(party_summry_list_.Count);
                    if (scene_.GetGameMain().UserInfo.JoinedParty())
                    {
                        RequestDetailInfo(scene_.GetGameMain().UserInfo.Party.user_group_id);
                    }
                    else
                    {
                        scene_.party_top_popup_.ClearMyParty();
                    }
                });
            }

            /// <summary>
            /// The transition runs in the close-completion callback, so the next state's popup
            /// appears only after this one has finished closing.
            /// </summary>
            void OnCreateNewParty()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.party_top_popup_.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Create);
                });
            }
            void OnClose()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.party_top_popup_.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }

            void OnSortAndFilter()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                if (scene_.party_sort_and_filter_popup_ == null)
                {
                    scene_.party_sort_and_filter_popup_ = GameObject.Instantiate(scene_.party_sort_and_filter_ui_).GetComponent<PartySortAndFilterPopup>();
                    scene_.AddForeGroundCanvas(scene_.party_sort_and_filter_popup_.gameObject);
                }
                scene_.party_sort_and_filter_popup_.Setup(sort_and_filer_info_, OnSortConfirm, OnSortClose);
                scene_.party_sort_and_filter_popup_.Open();
            }
            /// <summary>
            /// Only the order changes. The loaded data is re-sorted locally without a server
            /// request.
            /// </summary>
            void OnUpDown(PartySortAndFilterInfo.Order_Type order_type)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                sort_and_filer_info_.order_type_ = order_type;
                SortList();
            }

            /// <summary>
            /// Uses the cached my-party detail for the id of the party to open.
            /// </summary>
            void OnMyParty()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.party_top_popup_.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Detail, my_party_detail_info_.user_group_id);
                });
            }

            void OnHelp()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.ShowHelpDetail(HelpTablePeer.KEY.HELP_78, () =>
                {

                });
            }

            /// <summary>
            /// cell_index stays -1 when the object has no PartyListCell, and then the press only
            /// plays the sound.
            /// </summary>
            void OnPartyScrollCell(GameObject cell_object)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                int cell_index = -1;
                cell_object.TryGetComponent((PartyListCell cell) =>
                {
                    cell_index = cell.DataIndex;
                });
                // DataIndex is read against the current sort, so the party opened is the one at
                // that position of party_summry_list_ when the cell was pressed.
                if (cell_index >= 0)
                {
                    scene_.party_top_popup_.Close(() =>
                    {
                        Fsm.SendEvent((int)StateEvent.Detail, party_summry_list_[cell_index].user_group_id);
                    });
                }
            }

            /// <summary>
            /// Applies the confirmed category and sort type; the order type is not taken from info
            /// here.
            /// </summary>
            void OnSortConfirm(PartySortAndFilterInfo info)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                var search_flg = false;
                // Only a category change needs a new server query, because the category is the
                // request filter. Example: category A to B clears the list and requests again with
                // false, so the response sorts and appends cells without reopening the popup. A
                // change of sort type alone just re-sorts.
                if (sort_and_filer_info_.category_ != info.category_)
                {
                    search_flg = true;
                }
                sort_and_filer_info_.category_ = info.category_;
                sort_and_filer_info_.sort_type_ = info.sort_type_;
                SetSortText(info);

                scene_.party_sort_and_filter_popup_.Close();
                if (search_flg)
                {
                    ResetList();
                    RequestPartyList(false);
                }
                else
                {
                    SortList();
                }
            }
            /// <summary>
            /// Picks the button label from the text table for the two known sort types. Any other
            /// sort type leaves the label as an empty string.
            /// </summary>
            void SetSortText(PartySortAndFilterInfo info)
            {
                string sort_text = string.Empty;
                if (info.sort_type_ == PartySortAndFilterInfo.Sort_Type.CREATE_DATE)
                {
                    sort_text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90004);
                }
                else if (info.sort_type_ == PartySortAndFilterInfo.Sort_Type.MEMBER_COUNT)
                {
                    sort_text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90005);
                }

                scene_.party_top_popup_.SetSortButtonText(sort_text);
            }
            /// <summary>
            /// Discards the choices made in the popup. The stored sort info is left as it was.
            /// </summary>
            void OnSortClose()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.party_sort_and_filter_popup_.Close();
            }
            /// <summary>
            /// Data and cells are cleared together, so cell indexes stay in step with
            /// party_summry_list_.
            /// </summary>
            void ResetList()
            {
                party_summry_list_.Clear();
                scene_.party_top_popup_.ClearPartyList();
            }
            /// <summary>
            /// Sorts in place, then repaints. A comparison of x minus y gives ascending order and y
            /// minus x gives descending. Example: member counts 3, 5, 1 become 1, 3, 5 with ASC and
            /// 5, 3, 1 with DESC. An order type other than ASC or DESC leaves the list unsorted but
            /// still repaints.
            /// </summary>
            void SortList()
            {
                if (sort_and_filer_info_.sort_type_ == PartySortAndFilterInfo.Sort_Type.CREATE_DATE)
                {
                    if (sort_and_filer_info_.order_type_ == PartySortAndFilterInfo.Order_Type.ASC)
                    {
                        // The difference of the create_time values is cast to int to serve as the
                        // comparison result.
                        party_summry_list_.Sort((x, y) => { return (int)(x.create_time - y.create_time); });
                    }
                    else if (sort_and_filer_info_.order_type_ == PartySortAndFilterInfo.Order_Type.DESC)
                    {
                        party_summry_list_.Sort((x, y) => { return (int)(y.create_time - x.create_time); });
                    }
                }
                else if (sort_and_filer_info_.sort_type_ == PartySortAndFilterInfo.Sort_Type.MEMBER_COUNT)
                {
                    if (sort_and_filer_info_.order_type_ == PartySortAndFilterInfo.Order_Type.ASC)
                    {
                        party_summry_list_.Sort((x, y) => { return x.member_cnt - y.member_cnt; });
                    }
                    else if (sort_and_filer_info_.order_type_ == PartySortAndFilterInfo.Order_Type.DESC)
                    {
                        party_summry_list_.Sort((x, y) => { return y.member_cnt - x.member_cnt; });
                    }
                }
                scene_.party_top_popup_.RepaintPartyList();
            }
            /// <summary>
            /// Requests one page of public party-type groups in the current category. The response
            /// appends to party_summry_list_, so the caller must clear the list first.
            /// </summary>
            void RequestPartyList(bool is_init_request)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupListRequest, GroupListResponse>.DoRequest(
                (request) =>
                {
                    request.page = kRequestPage;
                    request.cnt = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.PARTY_REQUEST_COUNT);
                    request.category = (int)sort_and_filer_info_.category_;
                    request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    request.join = (int)PartyDefine.JoinType.PUBLIC;// 入会希望パーティー
                },
                (response) =>
                {
                    scene_.GetCommonLoading().Hide();
                    if (response.result == 0)
                    {
                        // ResetList runs before every call, which keeps these additions from
                        // duplicating earlier entries.
                        for (int i = 0; i < response.list.Count; ++i)
                        {
                            party_summry_list_.Add(response.list[i]);
                        }

                        // For the first load, OpenTopPop sorts and creates the cells once the
                        // popup has opened. For later loads the popup is already open, so the
                        // sorting and cell creation happen here.
                        if (is_init_request)
                        {
                            OpenTopPop();
                        }
                        else
                        {
                            SortList();
                            scene_.party_top_popup_.AddPartyCell(response.list.Count);
                        }

                    }
                    else
                    {
                        // The error box only closes itself. If the first load fails, OpenTopPop is
                        // never called and the list popup stays hidden.
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        msgbox.SetUp(response.detail, "ＯＫ");
                        msgbox.OnClickOkEvent += () =>
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);
                            msgbox.Close();
                        };
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    }
                });
            }

            /// <summary>
            /// Fetches the user's own party, caches the full response for OnMyParty, and copies the
            /// fields that a list cell shows into a GroupSummary for the my-party slot.
            /// </summary>
            protected void RequestDetailInfo(int group_id)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupDetailRequest, GroupDetailResponse>.DoRequest(
                (request) =>
                {
                    request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    request.user_group_id = group_id;
                },
                (response) => {

                    scene_.GetCommonLoading().Hide();

                    if (response.result == 0)
                    {
                        my_party_detail_info_ = response;

                        // Only name, leader name, member counts, category and join are copied.
                        // Fields such as user_group_id and create_time keep their defaults on this
                        // summary.
                        GroupSummary summary = new GroupSummary();
                        summary.name = my_party_detail_info_.name;
                        summary.leader.name = my_party_detail_info_.leader.name;
                        summary.member_cnt = my_party_detail_info_.member_cnt;
                        summary.max_member_cnt = my_party_detail_info_.max_member_cnt;
                        summary.category = my_party_detail_info_.category;
                        summary.join = my_party_detail_info_.join;
                        scene_.party_top_popup_.SetMyPartyInfo(summary);
                    }
                    else
                    {
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        msgbox.SetUp(response.detail, "ＯＫ");
                        msgbox.OnClickOkEvent += () =>
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);
                            msgbox.Close();
                        };
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    }
                });
            }
        }

        /// <summary>
        /// Shows the setup popup in CREATE mode. Submitting sends a create request; on success the
        /// new party becomes the user's party, the join callback fires, and the state returns to
        /// Top.
        /// </summary>
        protected class CreateState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            PartyScene scene_;

            public override void Enter()
            {
                scene_ = this.Owner as PartyScene;

                if (scene_.setup_party_popup_ == null)
                {
                    scene_.setup_party_popup_ = GameObject.Instantiate(scene_.setup_party_ui_).GetComponent<SetupPartyPopup>();
                    scene_.AddForeGroundCanvas(scene_.setup_party_popup_.gameObject);
                }
                // The popup is shared with UpdateState and reused, so it is moved to the end of
                // its parent's children to draw in front.
                scene_.setup_party_popup_.transform.SetAsLastSibling();
                scene_.setup_party_popup_.Setup(scene_, SetupPartyPopup.Type.CREATE, OnCreate, OnClose);
                scene_.setup_party_popup_.Open();
                // The back key behaves like the popup's close button.
                scene_.SetOnPressBackKeyCallback(OnClose);
            }

            private void OnCreate(PartyInfo party_info)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                RequestCreate(party_info);
            }

            private void OnClose()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                // The back-key callback is cleared before the popup starts closing, and Top sets
                // its own on entry.
                scene_.SetOnPressBackKeyCallback(null);
                scene_.setup_party_popup_.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Top);
                });
            }

            /// <summary>
            /// Sends the values from the popup. The info text is sent empty, and member_count is
            /// sent as max_member_cnt.
            /// </summary>
            void RequestCreate(PartyInfo party_info)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupCreateRequest, GroupCreateResponse>.DoRequest(
                    (request) =>
                    {
                        request.name = party_info.name;
                        request.info = string.Empty;
                        request.join = (int)party_info.join;
                        request.category = (int)party_info.category;
                        request.max_member_cnt = party_info.member_count;
                        request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;// パーティー
                    },
                (response) =>
                {
                    scene_.GetCommonLoading().Hide();
                    CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                    if (response.result == 0)
                    {
                        // Replaces UserInfo.Party with a new record built from the response. When
                        // Top is entered next, it finds the user in a party and requests this
                        // party's detail for the my-party slot.
                        CpGroupInfo party = new CpGroupInfo();
                        party.user_group_id = response.user_group_id;
                        party.name = response.name;
                        party.authority_level = response.authority_level;
                        scene_.GetGameMain().UserInfo.Party = party;

                        msgbox.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90010), "ＯＫ");
                        msgbox.OnClickOkEvent += () =>
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);
                            msgbox.Close(() =>
                            {
                                // The join callback runs only after the message box has closed.
                                // OnClose then closes the setup popup and sends Top.
                                if (scene_.SceneStartParam_.callback_party_join != null)
                                {
                                    scene_.SceneStartParam_.callback_party_join(party.user_group_id, party.name);
                                }
                                OnClose();
                            });
                        };
                    }
                    else
                    {
                        msgbox.SetUp(response.detail, "ＯＫ");
                        msgbox.OnClickOkEvent += () =>
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);
                            msgbox.Close();

                            // On failure the popup is set up again with the party_info that was
                            // submitted, so the user's entries come back and they stay in Create
                            // to try again.
                            scene_.setup_party_popup_.Setup(scene_, SetupPartyPopup.Type.CREATE, OnCreate, OnClose, party_info);
                            scene_.setup_party_popup_.Open();
                        };
                    }
                    // Shared tail for both branches: each message box is brought to the front,
                    // given the scene's back-key action, and opened.
                    msgbox.transform.SetAsLastSibling();
                    msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                    msgbox.Open();
                });
            }
        }

        /// <summary>
        /// Entered with a group id as the transition parameter. It finishes the scene if the id is
        /// missing or not positive. Otherwise it fetches the detail and then opens the popup, and
        /// its actions update both the server and UserInfo.
        /// </summary>
        protected class DetailState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            PartyScene scene_;

            int group_id_ = 0;
            GroupDetailResponse party_detail_info_ = null;

            public override void Enter()
            {
                scene_ = this.Owner as PartyScene;
                // Every Detail event sent in this scene carries an int id: from Init for a direct
                // open, from Top for a cell or my party, and from Update on close or save.
                if (scene_.state_machine_.TransitionParameter == null)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }
                group_id_ = (int)scene_.state_machine_.TransitionParameter;
                // Example: a direct open with open_group_id left at 0 sends Finished and reaches
                // ExitState.
                if (group_id_ <= 0)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }

                // The popup is not added to the foreground canvas here. That happens in
                // RequestDetailInfo after every successful fetch.
                if (scene_.party_detail_popup_ == null)
                {
                    scene_.party_detail_popup_ = GameObject.Instantiate(scene_.party_detail_ui_).GetComponent<PartyDetailPopup>();
                }
                // Defaults to showing member detail if no start parameter is set.
                bool other_user_show = true;
                if (scene_.SceneStartParam_ != null)
                {
                    if (scene_.SceneStartParam_.override_render_order != -1)
                    {
                        scene_.party_detail_popup_.GetComponent<CpUIRenderOrder>().Order = scene_.SceneStartParam_.override_render_order;
                    }
                    other_user_show = scene_.SceneStartParam_.show_member_detail;
                    
                }
                scene_.party_detail_popup_.Setup(scene_, scene_.member_list_cell_ui_, other_user_show);
                // Same reset pattern as in Top: each callback is cleared before a handler is
                // added, so re-entry does not stack handlers.
                scene_.party_detail_popup_.OnCloseCallback = null;
                scene_.party_detail_popup_.OnJoinCallback = null;
                scene_.party_detail_popup_.OnSecedeCallback = null;
                scene_.party_detail_popup_.OnUpdatePartyCallback = null;
                scene_.party_detail_popup_.OnMemberKickCallback = null;
                scene_.party_detail_popup_.OnTransferLeaderCallback = null;
                scene_.party_detail_popup_.OnCloseCallback += OnClose;
                scene_.party_detail_popup_.OnJoinCallback += OnJoin;
                scene_.party_detail_popup_.OnSecedeCallback += OnSecede;
                scene_.party_detail_popup_.OnUpdatePartyCallback += OnUpdateParty;
                scene_.party_detail_popup_.OnMemberKickCallback += OnMemberKick;
                scene_.party_detail_popup_.OnTransferLeaderCallback += OnTransferLeader;

                // The popup is opened only from the response, so nothing is shown until the detail
                // has arrived.
                RequestDetailInfo(group_id_);
                scene_.SetOnPressBackKeyCallback(OnClose);
            }

            /// <summary>
            /// For a direct open, closing exits the scene. Otherwise it returns to Top, including
            /// when Detail was reached from Update.
            /// </summary>
            private void OnClose()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.SetOnPressBackKeyCallback(null);
                scene_.party_detail_popup_.Close(() =>
                {
                    if (scene_.SceneStartParam_.direct_open)
                    {
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                    else
                    {
                        Fsm.SendEvent((int)StateEvent.Top);
                    }
                });
            }

            /// <summary>
            /// When the user is already in a party, RequestSecede runs with for_join true and, on
            /// success, chains straight into RequestJoin without a message of its own.
            /// </summary>
            void OnJoin()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                // すでに他のパーティに所属していたら、脱退通信から先に処理する
                if (scene_.GetGameMain().UserInfo.JoinedParty())
                {
                    // The id passed is the user's current party, not the party on display.
                    RequestSecede(true, scene_.GetGameMain().UserInfo.Party.user_group_id);
                }
                else
                {
                    RequestJoin();
                }
            }

            /// <summary>
            /// Asks for confirmation first. OK closes the box and then leaves the party on display.
            /// </summary>
            void OnSecede()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                CpCommonPopS2Btn msgbox = scene_.GetCommonPopS2Btn();
                msgbox.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008), TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90014), "ＯＫ", "キャンセル", false);
                msgbox.OnClickCancelEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                    msgbox.Close();
                };
                msgbox.OnClickOkEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kOkSoundId);
                    msgbox.Close(() =>
                    {
                        RequestSecede(false, 0);
                    });
                };
                msgbox.transform.SetAsLastSibling();
                msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                msgbox.Open();
            }

            /// <summary>
            /// Rebuilds a PartyInfo from the cached detail, sending max_member_cnt as member_count
            /// and casting category and join to their enums. It hands this to UpdateState as the
            /// transition parameter without closing the detail popup.
            /// </summary>
            void OnUpdateParty()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                PartyInfo party_info = new PartyInfo();
                party_info.name = party_detail_info_.name;
                party_info.member_count = party_detail_info_.max_member_cnt;
                party_info.category = (PartyDefine.Category)party_detail_info_.category;
                party_info.join = (PartyDefine.JoinType)party_detail_info_.join;
                Fsm.SendEvent((int)StateEvent.Update, party_info);
            }
            /// <summary>
            /// Selecting yourself is ignored silently, before any sound plays. Otherwise a
            /// confirmation box shows the member's name.
            /// </summary>
            void OnMemberKick(GroupMember member)
            {
                if (member.user_id == scene_.GetGameMain().UserInfo.UserId)
                {
                    return;
                }

                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                CpCommonPopS2Btn msgbox = scene_.GetCommonPopS2Btn();
                var message = String.Format(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90015), member.user_name);
                msgbox.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008), message, "ＯＫ", "キャンセル", false);
                msgbox.OnClickCancelEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                    msgbox.Close();
                };
                msgbox.OnClickOkEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kOkSoundId);
                    msgbox.Close(() =>
                    {
                        // The kick request is started and the selection cleared once the confirm
                        // box has closed. The request's result arrives later in its own message
                        // box.
                        RequestKickMember(member);
                        scene_.party_detail_popup_.DeselectMember();
                    });
                };
                msgbox.transform.SetAsLastSibling();
                msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                msgbox.Open();
            }
            /// <summary>
            /// Same flow as a kick: yourself is ignored, and other members need confirmation before
            /// the leadership request is sent.
            /// </summary>
            void OnTransferLeader(GroupMember member)
            {
                if (member.user_id == scene_.GetGameMain().UserInfo.UserId)
                {
                    return;
                }

                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                CpCommonPopS2Btn msgbox = scene_.GetCommonPopS2Btn();
                var message = String.Format(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90016), member.user_name);
                msgbox.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008), message, "ＯＫ", "キャンセル", false);
                msgbox.OnClickCancelEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                    msgbox.Close();
                };
                msgbox.OnClickOkEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kOkSoundId);
                    msgbox.Close(() =>
                    {
                        RequestTransferLeaderAuthority(member);
                        scene_.party_detail_popup_.DeselectMember();
                    });
                };
                msgbox.transform.SetAsLastSibling();
                msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                msgbox.Open();
            }


            /// <summary>
            /// 詳細を取得
            /// </summary>
            private void RequestDetailInfo(int group_id)
            {
                // The response is cached in party_detail_info_, which join, leave, update, kick
                // and leader transfer all read. The popup is told the user has joined only when
                // the user's party id equals this party's id.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupDetailRequest, GroupDetailResponse>.DoRequest(
                (request) =>
                {
                    request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    request.user_group_id = group_id;
                },
                (response) => {

                    scene_.GetCommonLoading().Hide();

                    if (response.result == 0)
                    {
                        party_detail_info_ = response;

                        // Checks both that the user is in a party and that it is this one.
                        // Example: a user in party 10 who views party 20 sees the non-member view.
                        bool is_joined = false;
                        if (scene_.GetGameMain().UserInfo.JoinedParty() &&
                            scene_.GetGameMain().UserInfo.Party.user_group_id == party_detail_info_.user_group_id)
                        {
                            is_joined = true;
                        }
                        scene_.party_detail_popup_.SetPartyInfo(party_detail_info_, is_joined);
                        // Runs on every successful fetch, including the refreshes after a join or
                        // a leader transfer.
                        scene_.AddForeGroundCanvas(scene_.party_detail_popup_.gameObject);
                        scene_.party_detail_popup_.Open();
                    }
                    else
                    {
                        // On failure the popup is not opened; only the message is shown.
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        msgbox.SetUp(response.detail, "ＯＫ");
                        // The Ret event passes the message box to its handler, so one shared
                        // method can close any of these boxes.
                        msgbox.OnClickOkEventRet += DefaultOkForCommonBtn1Pop;
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    }
                });
            }

            /// <summary>
            /// Joins the party held in the cached detail. On success, UserInfo.Party is set from
            /// that detail before the user presses OK.
            /// </summary>
            private void RequestJoin()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupJoinRequest, GroupJoinResponse>.DoRequest(
                    (request) =>
                    {
                        request.user_group_id = party_detail_info_.user_group_id;
                        request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        if (response.result == 0)
                        {
                            string message = String.Format(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90017), party_detail_info_.name);
                            msgbox.SetUp(message, "ＯＫ");
                            CpGroupInfo party = new CpGroupInfo();
                            party.user_group_id = party_detail_info_.user_group_id;
                            party.name = party_detail_info_.name;
                            // own_authority_level comes from the detail fetched before joining.
                            party.authority_level = party_detail_info_.own_authority_level;
                            scene_.GetGameMain().UserInfo.Party = party;
                            msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                msgbox.Close();
                                scene_.party_detail_popup_.Close(() =>
                                {
                                    // The popup closes and is refetched, so it reopens in the
                                    // member view. The join callback fires in the same close
                                    // callback.
                                    RequestDetailInfo(party_detail_info_.user_group_id);
                                    if (scene_.SceneStartParam_.callback_party_join != null && scene_.GetGameMain().UserInfo.JoinedParty())
                                    {
                                        scene_.SceneStartParam_.callback_party_join(party.user_group_id, party.name);
                                    }
                                });
                            };
                        }
                        else
                        {
                            msgbox.SetUp(response.detail, "ＯＫ");
                            msgbox.OnClickOkEventRet += DefaultOkForCommonBtn1Pop;
                        }
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    });
            }

            /// <summary>
            /// With for_join true it withdraws from now_group_id, the user's current party, so that
            /// a join can follow. With false it withdraws from the party on display.
            /// </summary>
            private void RequestSecede(bool for_join, int now_group_id)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupWithdrawRequest, GroupWithdrawResponse>.DoRequest(
                    (request) =>
                    {
                        // The target id is chosen when the request is built, from the arguments
                        // and the cached detail.
                        if (!for_join)
                        {
                            request.user_group_id = party_detail_info_.user_group_id;
                        }
                        else
                        {
                            request.user_group_id = now_group_id;
                        }
                        request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        if (response.result == 0)
                        {
                            // Party info is cleared first. The id given to the leave callback
                            // therefore comes from the arguments or the cached detail, not from
                            // UserInfo.
                            scene_.GetGameMain().UserInfo.ClearPartyInfo();
                            if (scene_.SceneStartParam_.callback_party_leave != null)
                            {
                                // Example: a user in party 10 who joins party 20 reports 10 here
                                // and then joins 20.
                                scene_.SceneStartParam_.callback_party_leave(for_join ? now_group_id : party_detail_info_.user_group_id);
                            }
                            if (!for_join)
                            {
                                string message = String.Format(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90018), party_detail_info_.name);
                                msgbox.SetUp(message, "ＯＫ");
                                msgbox.OnClickOkEvent += () =>
                                {
                                    msgbox.Close(() =>
                                    {
                                        OnClose();
                                    });
                                };
                            }
                            else
                            {
                                // The return skips opening the message box that was fetched but
                                // never set up. RequestJoin shows its own.
                                RequestJoin();
                                return;
                            }
                        }
                        else
                        {
                            msgbox.SetUp(response.detail, "ＯＫ");
                            msgbox.OnClickOkEventRet += DefaultOkForCommonBtn1Pop;
                        }
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    });
            }

            /// <summary>
            /// Hands leadership to the chosen member. On success the user's own authority level is
            /// lowered locally, then OK refetches the detail.
            /// </summary>
            private void RequestTransferLeaderAuthority(GroupMember member)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupChangeAuthorityRequest, GroupChangeAuthorityResponse>.DoRequest(
                    (request) =>
                    {
                        request.user_group_id = party_detail_info_.user_group_id;
                        request.user_id = member.user_id;
                        // Sent with Leader as the authority level, which hands the leadership over.
                        request.authority_level = (int)EnumDefine.UNION_AUTHORITY_LEVEL.Leader;
                        request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        if (response.result == 0)
                        {
                            string message = String.Format(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90019), member.user_name);
                            msgbox.SetUp(message, "ＯＫ");
                            // 自分のリーダー権限を降格
                            scene_.GetGameMain().UserInfo.Party.authority_level = 0;
                            // The detail popup closes and reopens through the refetch, so its
                            // controls reflect the new leader.
                            msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                msgbox.Close();
                                scene_.party_detail_popup_.Close(() =>
                                {
                                    RequestDetailInfo(party_detail_info_.user_group_id);
                                });
                            };
                        }
                        else
                        {
                            msgbox.SetUp(response.detail, "ＯＫ");
                            msgbox.OnClickOkEventRet += DefaultOkForCommonBtn1Pop;
                        }
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    });
            }

            /// <summary>
            /// On success the member is removed from the cached member_list instead of refetching,
            /// and the list is repainted when OK is pressed.
            /// </summary>
            private void RequestKickMember(GroupMember member)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GroupMemberKickRequest, GroupMemberKickResponse>.DoRequest(
                    (request) =>
                    {
                        request.user_group_id = party_detail_info_.user_group_id;
                        request.user_id = member.user_id;
                        request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        if (response.result == 0)
                        {
                            string message = String.Format(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90020), member.user_name);
                            msgbox.SetUp(message, "ＯＫ");

                            // Find returns null if the member is already gone from the cached
                            // list, and then nothing is removed.
                            var remove_target = party_detail_info_.member_list.Find((e) => { return e.user_id == member.user_id; });
                            if (remove_target != null)
                            {
                                party_detail_info_.member_list.Remove(remove_target);
                            }

                            msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                // The repaint reads the cached list that was just changed.
                                scene_.party_detail_popup_.RepaintPartyList();
                                msgbox.Close();
                            };
                        }
                        else
                        {
                            msgbox.SetUp(response.detail, "ＯＫ");
                            msgbox.OnClickOkEventRet += DefaultOkForCommonBtn1Pop;
                        }
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    });
            }

            /// <summary>
            /// Shared OK handler for error and plain result boxes: it plays the OK sound and closes
            /// the box it was given.
            /// </summary>
            void DefaultOkForCommonBtn1Pop(CpCommonPopS1Btn msgbox)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                msgbox.Close();
            }
        }

        /// <summary>
        /// Shows the setup popup in UPDATE mode, prefilled with the PartyInfo from Detail. Saving
        /// updates the party, and dissolution deletes it. Both act on the id in UserInfo.Party.
        /// </summary>
        protected class UpdateState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            PartyScene scene_;

            public override void Enter()
            {
                scene_ = this.Owner as PartyScene;

                // Only DetailState.OnUpdateParty sends Update, and it passes a PartyInfo.
                var party_info = (PartyInfo)scene_.state_machine_.TransitionParameter;
                if (scene_.setup_party_popup_ == null)
                {
                    scene_.setup_party_popup_ = GameObject.Instantiate(scene_.setup_party_ui_).GetComponent<SetupPartyPopup>();
                    scene_.AddForeGroundCanvas(scene_.setup_party_popup_.gameObject);
                }
                scene_.setup_party_popup_.transform.SetAsLastSibling();
                scene_.setup_party_popup_.Setup(scene_, SetupPartyPopup.Type.UPDATE, OnUpdate, OnClose, party_info);
                // Cleared before the handler is added so that re-entry does not stack dissolution
                // handlers.
                scene_.setup_party_popup_.OnDissolutionCallback = null;
                scene_.setup_party_popup_.OnDissolutionCallback += OnDissolution;
                scene_.setup_party_popup_.Open();
                scene_.SetOnPressBackKeyCallback(OnClose);
            }

            /// <summary>
            /// Asks for confirmation. The party dissolved is the user's own party from UserInfo,
            /// not the cached detail.
            /// </summary>
            private void OnDissolution()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                CpCommonPopS2Btn msgbox = scene_.GetCommonPopS2Btn();
                msgbox.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008), TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90011), "ＯＫ", "キャンセル", false);
                msgbox.OnClickCancelEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                    msgbox.Close();
                };
                msgbox.OnClickOkEvent += () =>
                {
                    scene_.PlaySE(CpSoundEnum.kOkSoundId);
                    msgbox.Close(() =>
                    {
                        // Nothing is sent if the user is no longer in a party when the box closes.
                        if (!scene_.GetGameMain().UserInfo.JoinedParty()) return;
                        int group_id = scene_.GetGameMain().UserInfo.Party.user_group_id;
                        RequestDissolution(group_id);
                    });
                };
                msgbox.transform.SetAsLastSibling();
                msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                msgbox.Open();
            }
            /// <summary>
            /// Uses the user's own party id. Nothing is sent if they are not in one.
            /// </summary>
            private void OnUpdate(PartyInfo party_info)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                if (!scene_.GetGameMain().UserInfo.JoinedParty()) return;
                int group_id = scene_.GetGameMain().UserInfo.Party.user_group_id;
                RequestUpdate(group_id, party_info);
            }
            /// <summary>
            /// Returns to Detail for the user's own party, and Detail refetches it.
            /// </summary>
            private void OnClose()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.setup_party_popup_.Close(() =>
                {
                    // Read when the close completes, so it is the id in UserInfo at that moment.
                    int group_id = scene_.GetGameMain().UserInfo.Party.user_group_id;
                    Fsm.SendEvent((int)StateEvent.Detail, group_id);
                });
            }

            /// <summary>
            /// Sends the dissolution request. On success, OK closes both the detail and setup
            /// popups and returns to Top.
            /// </summary>
            private void RequestDissolution(int group_id)
            {
                GenericClient<GroupDissolutionRequest, GroupDissolutionResponse>.DoRequest(
                    (request) =>
                    {
                        request.user_group_id = group_id;
                        request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                        if (response.result == 0)
                        {
                            // Party info is cleared first, so Top's next entry finds the user in
                            // no party and clears the my-party slot.
                            scene_.GetGameMain().UserInfo.ClearPartyInfo();

                            msgbox.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90012), "ＯＫ");
                            msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                msgbox.Close();
                                // The detail popup stays open under the setup popup while Update
                                // runs, so it has to be closed here too.
                                scene_.party_detail_popup_.Close();
                                scene_.setup_party_popup_.Close(() =>
                                {
                                    Fsm.SendEvent((int)StateEvent.Top);
                                });
                            };
                        }
                        else
                        {
                            msgbox.SetUp(response.detail, "ＯＫ");
                            msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                msgbox.Close();
                            };
                        }
                        msgbox.transform.SetAsLastSibling();
                        msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                        msgbox.Open();
                    });
            }

            /// <summary>
            /// Sends the edited fields for the given party. On success the setup popup closes and
            /// Detail is re-entered, which refetches the party.
            /// </summary>
            private void RequestUpdate(int group_id, PartyInfo party_info)
            {
                GenericClient<GroupUpdateRequest, GroupUpdateResponse>.DoRequest(
                request =>
                {
                    request.user_group_id = group_id;
                    request.name = party_info.name;
                    request.join = (int)party_info.join;
                    request.category = (int)party_info.category;
                    request.max_member_cnt = party_info.member_count;
                    request.group_type = (int)EnumDefine.GROUP_TYPE.PARTY;
                },
                response =>
                {
                    scene_.GetCommonLoading().Hide();
                    CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                    if (response.result == 0)
                    {
                        // Only the name is copied locally; the local party record holds just the
                        // id, the name and the authority level.
                        scene_.GetGameMain().UserInfo.Party.name = party_info.name;

                        msgbox.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90013), "ＯＫ");
                        msgbox.OnClickOkEvent += () =>
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);
                            msgbox.Close();
                            scene_.setup_party_popup_.Close(() =>
                            {
                                // The Detail transition carries the same id, which the refetch
                                // uses.
                                Fsm.SendEvent((int)StateEvent.Detail, scene_.GetGameMain().UserInfo.Party.user_group_id);
                            });
                        };
                    }
                    else
                    {
                        msgbox.SetUp(response.detail, "ＯＫ");
                        msgbox.OnClickOkEvent += () =>
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);
                            msgbox.Close();
                        };
                    }
                    msgbox.transform.SetAsLastSibling();
                    msgbox.TransferBackKeyAction(scene_.BackKeyAction);
                    msgbox.Open();
                });
            }
        }


        /// <summary>
        /// Waits one frame at a time until the game's top scene is a PartyScene, then pops this
        /// scene.
        /// </summary>
        protected class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private PartyScene scene_;
            public override void Enter()
            {
                scene_ = this.Owner as PartyScene;
                scene_.StartCoroutineCall(PopSceneCoroutine());
            }

            private IEnumerator PopSceneCoroutine()
            {
                // If another scene is still pushed above this one, the pop waits until that scene
                // is gone.
                while (!(scene_.GetGameMain().TopScene is PartyScene))
                {
                    yield return null;
                }
                scene_.PopScene();
            }
        }

        ////////////////
        //  variable  //
        ////////////////
        [SerializeField]
        private GameObject party_top_popup_ui_;
        /// <summary>
        /// The setup prefab is shared by CreateState and UpdateState. Whichever enters first
        /// instantiates it, and the instance is reused after that.
        /// </summary>
        [SerializeField]
        private GameObject setup_party_ui_;
        /// <summary>
        /// Instantiated on the first press of the sort button in Top and then reused.
        /// </summary>
        [SerializeField]
        private GameObject party_sort_and_filter_ui_;
        /// <summary>
        /// Unlike the other popups, its instance is added to the foreground canvas on every
        /// successful detail fetch, not when it is created.
        /// </summary>
        [SerializeField]
        private GameObject party_detail_ui_;
        /// <summary>
        /// Cell prefab that the top popup receives through SetList.
        /// </summary>
        [SerializeField]
        private GameObject party_list_cell_ui_;
        /// <summary>
        /// Member cell prefab that the detail popup receives through Setup.
        /// </summary>
        [SerializeField]
        private GameObject member_list_cell_ui_;

        /// <summary>
        /// The popup instances stay null until the state that owns them first needs them. They are
        /// then kept for the life of the scene and shared by every state that uses them.
        /// </summary>
        public PartyTopPopup party_top_popup_ { get; set; }
        public SetupPartyPopup setup_party_popup_ { get; set; }
        public PartySortAndFilterPopup party_sort_and_filter_popup_ { get; set; }
        public PartyDetailPopup party_detail_popup_ { get; set; }
        /// <summary>
        /// Set by InitializeState from StartParameter, or to a default instance.
        /// </summary>
        public SceneStartParameter SceneStartParam_ { get; set; }

        ////////////
        //  init  //
        ////////////
        protected override void InitStateTableImpl_()
        {
            // Only the pairs registered here are valid transitions. Example paths: Initialize to
            // Top to Detail to Update and back to Detail; Update to Top after a dissolution;
            // Create always returns to Top.
            this.state_machine_.AddTransition<InitializeState, SubTutorial>((int)StateEvent.SubTutorial);
            this.state_machine_.AddTransition<SubTutorial, ExitState>((int)StateEvent.Finished);
            this.state_machine_.AddTransition<InitializeState, TopState>((int)StateEvent.Top);
            this.state_machine_.AddTransition<TopState, ExitState>((int)StateEvent.Finished);
            this.state_machine_.AddTransition<TopState, CreateState>((int)StateEvent.Create);
            this.state_machine_.AddTransition<CreateState, TopState>((int)StateEvent.Top);
            this.state_machine_.AddTransition<TopState, DetailState>((int)StateEvent.Detail);
            this.state_machine_.AddTransition<DetailState, TopState>((int)StateEvent.Top);
            this.state_machine_.AddTransition<DetailState, UpdateState>((int)StateEvent.Update);
            this.state_machine_.AddTransition<UpdateState, DetailState>((int)StateEvent.Detail);
            this.state_machine_.AddTransition<UpdateState, TopState>((int)StateEvent.Top);
            // Used only for a direct open. In that case closing Detail sends Finished, which exits
            // the scene.
            this.state_machine_.AddTransition<InitializeState, DetailState>((int)StateEvent.Detail);
            this.state_machine_.AddTransition<DetailState, ExitState>((int)StateEvent.Finished);
            // InitializeState runs first, so SceneStartParam_ is set before any other state reads
            // it.
            this.state_machine_.SetStartState<InitializeState>();
        }
    }

}
