/*
 * Runs the guild screen as a state machine whose transitions are registered in
 * InitStateTableImpl_. InitializeState asks the server for the player's group membership and fills
 * the cached guild in UserInfo and the shared guild_info_. A member goes through MoveTopState to
 * TopState; anyone else sees a one-time tutorial and then the entrance popup. From the entrance,
 * nested states create a guild, browse and search the guild list, review invitations and join
 * requests, or join a beginner guild. Each of these returns to the entrance, or moves to the top
 * page once membership is gained. ExitState reads from_top_exit_ to choose between starting Home
 * and popping this scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Each nested state class reaches this scene through Owner and stores it in its own scene_
    /// field on Enter. Popups, prefabs, guild_info_ and the exit flags live on the scene, so every
    /// state sees the same instances.
    /// </summary>
    public class GuildScene : CpSceneBaseWithTitlePanelFsm
    {
        #region 列挙
        /// <summary>
        /// 加入タイプ
        /// </summary>
        public enum JoinType
        {
            /// <summary>
            /// JoinType values are stored as ints in GuildInfo.join and sent to the server
            /// unchanged in create and list requests, so reordering these members changes the
            /// numbers sent.
            /// </summary>
            NONE,
            /// <summary>
            /// OPEN is the default join type of a newly constructed GuildInfo; GuildListState
            /// replaces it with NONE in its starting search terms.
            /// </summary>
            OPEN,
            REQUEST,
            CLOSE,
            CLOSE_REQUEST
        }


        /// <summary>
        /// ムードタイプ
        /// </summary>
        public enum MoodType
        {
            /// <summary>
            /// MoodType values are stored as ints in GuildInfo.mood and sent as is in
            /// GroupCreateRequest and GroupListRequest, so the member order fixes the numbers on
            /// the wire.
            /// </summary>
            NONE,
            /// <summary>
            /// RELAX is the default mood of a newly constructed GuildInfo; NONE is used only in
            /// GuildListState's starting search terms.
            /// </summary>
            RELAX,
            NORMAL,
            HARD
        }


        /// <summary>
        /// 加入確認ステップ
        /// </summary>
        public enum JoinStep
        {
            NONE,
            WAIT_CONFIRM,
            COMPLETE_JOIN
        }


        /// <summary>
        /// メンバー権限
        /// </summary>
        public enum MemberAuthLevel
        {
            MEMBER,
            SUBLEADER,
            LEADER
        }

        #endregion


        /// <summary>
        /// マイギルド情報構造体
        /// </summary>
        public class GuildInfo
        {
            #region フィールド
            /// <summary>
            /// ギルド名
            /// </summary>
            public string name = "";


            /// <summary>
            /// ギルドコメント
            /// </summary>
            public string comment = "";


            /// <summary>
            /// ムード
            /// </summary>
            public int mood = (int)MoodType.RELAX;


            /// <summary>
            /// 加入形態
            /// </summary>
            public int join = (int)JoinType.OPEN;
            #endregion

            #region パブリック関数
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public GuildInfo()
            {
            }


            /// <summary>
            /// コンストラクタ
            /// </summary>
            public GuildInfo(GuildInfo info)
            {
                // Copies the four fields one by one. The strings are shared references, but C#
                // strings are immutable, so editing either object never changes the other. A null
                // argument throws.
                this.name = info.name;
                this.comment = info.comment;
                this.mood = info.mood;
                this.join = info.join;
            }
            

            /// <summary>
            /// 等しい？
            /// </summary>
            public bool Equals(GuildInfo info)
            {
                // Compares the name, comment, mood and join type by value; an argument of null
                // throws.
                return string.Compare(this.name, info.name) == 0 && string.Compare(this.comment, info.comment) == 0 && this.mood == info.mood && this.join == info.join;
            }
            #endregion
        }


        #region 変数
        /// <summary>
        /// Prefab for the entrance popup; EntranceState instantiates it once and keeps the instance
        /// in GuildEntrance.
        /// </summary>
        [SerializeField]
        private GuildEntrancePopup guild_enterance_popup_ui_ = null;
        /// <summary>
        /// Prefab for the create form; CrateGuildState instantiates it once and keeps the instance
        /// in SetupGuild.
        /// </summary>
        [SerializeField]
        private SetupGuildPopup guild_setup_popup_ui_ = null;
        /// <summary>
        /// A plain GameObject prefab, not a typed component. GuildListState and SolicitationState
        /// each instantiate it and add their own component, GuildListPopup or
        /// GuildSolicitationPopup, to the copy.
        /// </summary>
        [SerializeField]
        private GameObject guild_list_popup_ui_ = null;
        /// <summary>
        /// Prefab for the search-terms popup; GuildListState instantiates it the first time the
        /// search button is pressed.
        /// </summary>
        [SerializeField]
        private SearchGuildTermsPopup guild_search_terms_popup_ui_ = null;
        /// <summary>
        /// Prefab for the top page; TopState instantiates it only after the background asset has
        /// loaded.
        /// </summary>
        [SerializeField]
        private GuildTop guild_top_ui_ = null;
        #endregion


        #region プロパティ
        /// <summary>
        /// Null until TopState's background load succeeds. TopState.Enter tests this property to
        /// decide whether to load the background and build the top page, so these happen once per
        /// scene.
        /// </summary>
        public GuildTop GuildTopUI
        {
            get;
            set;
        }


        /// <summary>
        /// Created on the first entry to EntranceState and reused on every later entry, with Setup
        /// called again each time.
        /// </summary>
        public GuildEntrancePopup GuildEntrance
        {
            get;
            set;
        }


        /// <summary>
        /// Created on the first entry to CrateGuildState; the same form is set up again after a
        /// cancelled or failed create.
        /// </summary>
        public SetupGuildPopup SetupGuild
        {
            get;
            set;
        }


        /// <summary>
        /// Holds the component that GuildListState adds to a copy of guild_list_popup_ui_; it is
        /// null until the list is first opened.
        /// </summary>
        public GuildListPopup GuildList
        {
            get;
            set;
        }


        /// <summary>
        /// Created on the first search-button press in GuildListState and set up again with the
        /// current terms on each later press.
        /// </summary>
        public SearchGuildTermsPopup SearchGuildTerms
        {
            get;
            set;
        }


        /// <summary>
        /// Holds the GuildSolicitationPopup component added to a separate copy of
        /// guild_list_popup_ui_, so it never shares an object with GuildList.
        /// </summary>
        public GuildSolicitationPopup GuildSolicitation
        {
            get;
            set;
        }


        /// <summary>
        /// Cache shared by all states. It is rewritten by each GroupInfo response handler and read
        /// by the entrance, top page, detail scene and reward logic.
        /// </summary>
        public SceneInfo guild_info_ = new SceneInfo();


        /// <summary>
        /// Set in InitializeState.Enter to the caller's parameter or to a new empty one, so
        /// ExitState can read close_callback from it without a null check.
        /// </summary>
        public SceneStartParameter SceneStartParam_
        {
            get;
            set;
        }


        /// <summary>
        /// Defaults to false. TopState sets it to true on the back button, on a failed background
        /// load, and when a refresh finds no membership. When it is true, ExitState goes to Home
        /// instead of popping the scene.
        /// </summary>
        public bool from_top_exit_
        {
            get;
            set;
        }


        /// <summary>
        /// Per-scene data derived from GroupInfo responses; the badges are stored as booleans
        /// computed from the server's counts being above zero.
        /// </summary>
        public class SceneInfo
        {
            /// <summary>
            /// 申請バッジ表示？
            /// </summary>
            public bool guild_badge_ = false;


            /// <summary>
            /// 申請バッジ表示？
            /// </summary>
            public bool beginner_badge_ = false;


            /// <summary>
            /// 入団編出来る初心者ギルドヒット数
            /// </summary>
            public int can_join_beginner = 0;


            /// <summary>
            /// 初心者ギルド？
            /// </summary>
            public bool is_beginner = false;


            /// <summary>
            /// Null until a GroupInfo response lists a guild. It is then replaced with a new
            /// GroupExtraDetail on each such response, holding the max rank, a beginner flag and
            /// the beginner badge. TopState passes it to GuildTop.Setup and calls MaxGuildRank on
            /// it for rewards.
            /// </summary>
            public GuildTop.GroupExtraDetail DetailSetting
            {
                get;
                set;
            }


            public GroupDetailResponse Detail = new GroupDetailResponse();
        }


        /// <summary>
        /// Optional parameter passed in by the code that starts this scene; only the close callback
        /// is read here.
        /// </summary>
        public class SceneStartParameter
        {
            /// <summary>
            /// Run by ExitState's PopSceneCoroutine just before PopScene. It is not run when the
            /// scene leaves to Home.
            /// </summary>
            public Action close_callback = null;
        }


        #endregion


        #region イベント
        /// <summary>
        /// ステートイベント
        /// </summary>
        private enum StateEvent
        {
            /// <summary>
            /// Event ids are cast to int for SendEvent. One id can lead to different targets
            /// depending on the current state: Top takes CrateGuildState to MoveTopState, but takes
            /// MoveTopState to TopState.
            /// </summary>
            Finished,


            /// <summary>
            /// 画面表示後に呼び出されるステート
            /// </summary>
            CheckTutorial,


            /// <summary>
            /// サブチュートリアル
            /// </summary>
            SubTutorial,


            /// <summary>
            /// エントランス確認へ遷移
            /// </summary>
            Entrance,


            /// <summary>
            /// ギルド作成
            /// </summary>
            CreateGuild,


            /// <summary>
            /// ギルド検索リストへ遷移
            /// </summary>
            GuildList,


            /// <summary>
            /// 初心者ギルドへの入団
            /// </summary>
            JoinBegginer,


            /// <summary>
            /// 入り申請画面
            /// </summary>
            Solicitation,


            /// <summary>
            /// Topへ移動
            /// </summary>
            MoveTop,


            /// <summary>
            /// Topへ遷移
            /// </summary>
            Top,


            /// <summary>
            /// 画面終了
            /// </summary>
            Exit
        }
        #endregion


        #region オーバライド関数


        /// <summary>
        /// Each AddTransition call pairs a source state, a target state and an event id. The listed
        /// pairs are the routes a SendEvent from each state can take.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // On the non-member route, InitializeState hands off to CheckSubTutorial, which picks
            // either the tutorial or the entrance.
            state_machine_.AddTransition<InitializeState, CheckSubTutorial>((int)StateEvent.CheckTutorial);
            state_machine_.AddTransition<CheckSubTutorial, SubTutorial>((int)StateEvent.SubTutorial);
            state_machine_.AddTransition<CheckSubTutorial, EntranceState>((int)StateEvent.Entrance);
            // SubTutorial leaves with Finished, which ShowTutorialPopup's close callback sends.
            state_machine_.AddTransition<SubTutorial, EntranceState>((int)StateEvent.Finished);


            // On the member route, InitializeState goes straight to the fade-out before the top
            // page and skips the entrance.
            state_machine_.AddTransition<InitializeState, MoveTopState>((int)StateEvent.MoveTop);


            // Create, list, solicitation and beginner-join each have a paired Entrance transition
            // back, so closing a sub-popup returns to the entrance popup.
            state_machine_.AddTransition<EntranceState, CrateGuildState>((int)StateEvent.CreateGuild);
            state_machine_.AddTransition<CrateGuildState, EntranceState>((int)StateEvent.Entrance);


            state_machine_.AddTransition<EntranceState, ExitState>((int)StateEvent.Exit);


            state_machine_.AddTransition<EntranceState, GuildListState>((int)StateEvent.GuildList);
            state_machine_.AddTransition<GuildListState, EntranceState>((int)StateEvent.Entrance);


            state_machine_.AddTransition<EntranceState, SolicitationState>((int)StateEvent.Solicitation);
            state_machine_.AddTransition<SolicitationState, EntranceState>((int)StateEvent.Entrance);


            state_machine_.AddTransition<EntranceState, EnterBegginerGuild>((int)StateEvent.JoinBegginer);
            state_machine_.AddTransition<EnterBegginerGuild, EntranceState>((int)StateEvent.Entrance);


            // CrateGuildState reaches MoveTopState with the Top event, while the list,
            // solicitation and beginner states use MoveTop for the same move.
            state_machine_.AddTransition<CrateGuildState, MoveTopState>((int)StateEvent.Top);
            state_machine_.AddTransition<GuildListState, MoveTopState>((int)StateEvent.MoveTop);
            state_machine_.AddTransition<SolicitationState, MoveTopState>((int)StateEvent.MoveTop);
            state_machine_.AddTransition<EnterBegginerGuild, MoveTopState>((int)StateEvent.MoveTop);


            // TopState is reached only through MoveTopState, so a fade-out always comes before the
            // top page is built.
            state_machine_.AddTransition<MoveTopState, TopState>((int)StateEvent.Top);
            // The remaining routes into ExitState: from the top page, from the list, from
            // solicitation and from the create form.
            state_machine_.AddTransition<TopState, ExitState>((int)StateEvent.Exit);
            state_machine_.AddTransition<GuildListState, ExitState>((int)StateEvent.Exit);
            state_machine_.AddTransition<SolicitationState, ExitState>((int)StateEvent.Exit);
            state_machine_.AddTransition<CrateGuildState, ExitState>((int)StateEvent.Exit);


            // The start state runs the first GroupInfo request, so the route depends on the
            // server's answer.
            state_machine_.SetStartState<InitializeState>();
        }


        /// <summary>
        /// Builds the GuildDetail start parameter from the given id and the current guild_info_,
        /// then pushes that scene on top of this one. ExitState's coroutine waits for GuildScene to
        /// be the top scene again before popping.
        /// </summary>
        public void ShowGuildDetail(int guild_id, System.Action close_callback = null)
        {
            GuildDetailScene.SceneStartParameter param = new GuildDetailScene.SceneStartParameter();
            param.guild_id = guild_id;
            param.close_callback = close_callback;
            // The invitation badge is passed on to the detail scene as its management badge.
            param.management_badge = guild_info_.guild_badge_;
            // The group type follows is_beginner at the moment of the call; for example, after a
            // beginner-guild response it is 3.
            param.group_type = GetGroupType();
            PushScene("GuildDetail", param, false);
        }


        /// <summary>
        /// Reads is_beginner, which every GroupInfo response handler in this file sets, so the
        /// result reflects the most recent response.
        /// </summary>
        public int GetGroupType()
        {
            // Returns 1 for a regular guild and 3 for a beginner guild; this value is passed to
            // the detail scene and matches the group_type sent in the detail requests.
            return guild_info_.is_beginner == false ? 1 : 3;
        }


        #endregion


        #region　ステート
        /// <summary>
        /// 初期化ステート
        /// </summary>
        protected class InitializeState : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner; the response handlers and MoveState use it later.
            /// </summary>
            private GuildScene scene_ = null;


            /// <summary>
            /// Sorting order given to the scene canvas on entry.
            /// </summary>
            private readonly int kCanvasSortingOrder = 1;
            #endregion


            #region パブリック関数


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // The owner cast is stored first, because the request and the parameter setup both
                // go through scene_.
                scene_ = Owner as GuildScene;


                // A scene started without parameters gets an empty parameter object, so ExitState
                // can read close_callback without a null check on the parameter.
                scene_.SceneStartParam_ = scene_.StartParameter as GuildScene.SceneStartParameter;
                if (scene_.SceneStartParam_ == null)
                {
                    scene_.SceneStartParam_ = new GuildScene.SceneStartParameter();
                }
                
                // The request is sent before the canvas sorting order is set.
                ReqeustGuildInfo();


                scene_.Canvas.SortingOrder = kCanvasSortingOrder;
            }
            #endregion


            #region プライベート関数
            /// <summary>
            /// ステート移動
            /// </summary>
            private void MoveState()
            {
                // The route depends on the guild cache that was just filled from the response: a
                // member goes straight to the top page, anyone else goes through the tutorial
                // check.
                if (scene_.GetGameMain().UserInfo.JoinedGuild())
                {
                    // MoveTop leads to MoveTopState, then TopState.
                    scene_.SendEvent((int)StateEvent.MoveTop);
                }
                else
                {
                    // CheckTutorial leads to CheckSubTutorial, which chooses between the tutorial
                    // and the entrance.
                    scene_.SendEvent((int)StateEvent.CheckTutorial);
                }
            }
                

            /// <summary>
            /// ギルド情報リクエスト
            /// </summary>
            private void ReqeustGuildInfo()
            {
                // The loading overlay is shown before each attempt, including retries, and hidden
                // first in the response handler on both success and failure.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                // The request lambda is empty: GroupInfoRequest is sent with no fields set.
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (response) =>
                    {
                        // Hidden before any branch, so the error popup on failure is not covered
                        // by the overlay.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // エクストラ専用ギルドに参加している
                            if (response.beginner_list.Count > 0)
                            {
                                // beginner_list is checked before guild_list, so if a response
                                // lists both, only the beginner guild is cached. Only the first
                                // entry of each list is read.
                                scene_.GetGameMain().UserInfo.Guild.name = response.beginner_list[0].name;
                                // A beginner guild has no group id or authority of its own here,
                                // so both are zeroed; its max rank comes from the server response
                                // and not from the constant table.
                                scene_.GetGameMain().UserInfo.Guild.user_group_id = 0;
                                scene_.GetGameMain().UserInfo.Guild.authority_level = 0;
                                // The beginner guild's rank is cached, but no ranking is written
                                // for it, unlike the regular-guild branch.
                                scene_.GetGameMain().UserInfo.Guild.rank = response.beginner_list[0].rank;
                                // Arguments: the max rank from the response, true for a beginner
                                // guild, and the beginner badge as a boolean.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail(response.beginner_list[0].max_rank, true, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = true;
                            }
                            // ユニオンギルドに参加している
                            else if (response.guild_list.Count > 0)
                            {
                                // A regular guild fills name, group id, authority, rank and
                                // ranking from the first guild_list entry.
                                scene_.GetGameMain().UserInfo.Guild.name = response.guild_list[0].name;
                                scene_.GetGameMain().UserInfo.Guild.user_group_id = response.guild_list[0].user_group_id;
                                scene_.GetGameMain().UserInfo.Guild.authority_level = response.guild_list[0].authority_level;
                                scene_.GetGameMain().UserInfo.Guild.rank = response.guild_list[0].rank;
                                scene_.GetGameMain().UserInfo.Guild.ranking = response.guild_list[0].ranking;
                                // For a regular guild the max rank comes from the GUILD_MAX_RANK
                                // constant, and false marks it as not a beginner guild.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_MAX_RANK), false, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = false;
                            }
                            // どこにも所属していない
                            else
                            {
                                // No membership clears the cached guild, so JoinedGuild in
                                // MoveState routes the player to the entrance.
                                scene_.GetGameMain().UserInfo.ClearGuildInfo();
                                // DetailSetting is left as it was in this branch; only the
                                // beginner flag is reset.
                                scene_.guild_info_.is_beginner = false;
                            }
                            
                            // パーティ情報
                            if (response.party_list.Count > 0)
                            {
                                // Party membership is refreshed from the same response, with only
                                // the first party used. An empty party_list clears the cached
                                // party.
                                scene_.GetGameMain().UserInfo.Party.name = response.party_list[0].name;
                                scene_.GetGameMain().UserInfo.Party.user_group_id = response.party_list[0].user_group_id;
                                scene_.GetGameMain().UserInfo.Party.authority_level = response.party_list[0].authority_level;
                            }
                            else
                            {
                                scene_.GetGameMain().UserInfo.ClearPartyInfo();
                            }
                            

                            // Badges are turned on by any count above zero: a guild_badge of 3
                            // gives true, and 0 gives false.
                            scene_.guild_info_.guild_badge_ = response.guild_badge > 0;
                            // can_join_beginner is kept as a count; EntranceState only checks
                            // whether it is above zero.
                            scene_.guild_info_.can_join_beginner = response.can_join_beginner;
                            scene_.guild_info_.beginner_badge_ = response.beginner_badge > 0;


                            // The state changes only on a successful response; on failure the
                            // server message is shown and OK sends the request again.
                            MoveState();
                        }
                        else
                        {
                            // There is no limit on retries: each OK press shows the overlay and
                            // sends the same request again, and the state stays in InitializeState
                            // until a success.
                            scene_.ShowCommonPopS1Btn(response.detail, () =>
                            {
                                ReqeustGuildInfo();
                            }, "ＯＫ");
                        }
                    }
                , true);
            }
            #endregion
        }


        /// <summary>
        /// サブチュートリアルをチェックする
        /// </summary>
        protected class CheckSubTutorial : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner; used to send the next event.
            /// </summary>
            private GuildScene scene_ = null;
            /// <summary>
            /// Must match the flag key in SubTutorial; CpGameEventFlagAccessor reads and writes the
            /// flag under this key.
            /// </summary>
            readonly string kVisitedEventFlagSearchKey = "TUTORIAL_GUILD_000";
            #endregion


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // Enter decides at once and sends exactly one event, so this state never waits.
                scene_ = Owner as GuildScene;


                // The flag is set locally before the transition; SubTutorial saves it to the
                // server before showing the popup, so the tutorial is shown once per player.
                if (CpGameEventFlagAccessor.GetFlag(kVisitedEventFlagSearchKey) == false)
                {
                    // フラグを立てる
                    CpGameEventFlagAccessor.SetFlag(kVisitedEventFlagSearchKey, true);


                    // サブチュートリアルを表示するステートに移行
                    scene_.SendEvent((int)StateEvent.SubTutorial);
                }
                else
                {
                    // A player who has already seen the tutorial goes directly to the entrance
                    // popup.
                    scene_.SendEvent((int)StateEvent.Entrance);
                }
            }
        }


        /// <summary>
        /// サブチュートリアル表示ステート
        /// </summary>
        protected class SubTutorial : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner; used by the popup and the save request.
            /// </summary>
            private GuildScene scene_ = null;
            /// <summary>
            /// This key is not read in this class; CheckSubTutorial sets the flag under the same
            /// key before this state runs.
            /// </summary>
            readonly string kVisitedEventFlagSearchKey = "TUTORIAL_GUILD_000";
            /// <summary>
            /// Key used to look up the tutorial popup content passed to ShowTutorialPopup.
            /// </summary>
            readonly string kSubTutorialPopupSearchKey = "TUTORIAL_GUILD_000";
            #endregion


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // Enter only starts the save; the popup and the Finished event follow from its
                // callback.
                scene_ = Owner as GuildScene;


                // The flag is saved before the popup appears. A failed save shows the error and
                // retries with the same callback, so the tutorial is shown once the save succeeds.
                SaveEventFlg(() =>
                {
                    ShowTutorialPopup();
                });
            }


            /// <summary>
            /// チュートリアルポップアップを表示する
            /// </summary>
            private void ShowTutorialPopup()
            {
                // Closing the tutorial popup sends Finished, which moves to EntranceState.
                scene_.ShowTutorialPopup(kSubTutorialPopupSearchKey, () =>
                {
                    scene_.SendEvent((int)StateEvent.Finished);
                }, false, null);
            }


            /// <summary>
            /// CpGameEventフラグを保存する
            /// </summary>
            private void SaveEventFlg(Action complete_callback = null)
            {
                // The overlay covers the save request and is hidden in the callback whether the
                // save succeeded or failed.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);


                // The callback receives a success flag and the message shown on failure.
                scene_.RequestEventFlgSave((result, result_message) =>
                {
                    scene_.GetCommonLoading().Hide();


                    if (result)
                    {
                        // The callback is optional, and no popup is shown when it is null.
                        if (complete_callback != null)
                        {
                            complete_callback();
                        }
                    }
                    else
                    {
                        // On failure the server message is shown, and OK repeats the save with the
                        // same callback; retries are not limited.
                        scene_.ShowCommonPopS1Btn(result_message, () =>
                        {
                            SaveEventFlg(complete_callback);
                        }, "ＯＫ");
                    }
                }
                );
            }
        }


        /// <summary>
        /// ギルド作成状態
        /// </summary>
        protected class CrateGuildState : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner; used by the form callbacks and the requests.
            /// </summary>
            private GuildScene scene_ = null;
            #endregion


            #region パブリック関数


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // Enter also runs again after a failed create, so every step below must be safe to
                // repeat.
                scene_ = Owner as GuildScene;


                // The form is created and added to the foreground canvas only once; later entries
                // reuse it.
                if (scene_.SetupGuild == null)
                {
                    // Instantiate<SetupGuildPopup> already returns the component, and GetComponent
                    // fetches the same component type from the new object.
                    scene_.SetupGuild = UnityEngine.Object.Instantiate<SetupGuildPopup>(scene_.guild_setup_popup_ui_).GetComponent<SetupGuildPopup>();
                    scene_.AddForeGroundCanvas(scene_.SetupGuild.gameObject);
                }


                // The form is set up in CREATE mode with OnConfirm for submit and OnClose for
                // cancel each time the state is entered.
                scene_.SetupGuild.Setup(scene_, SetupGuildPopup.Type.CREATE, OnConfirm, OnClose, null);
                scene_.SetupGuild.Open();


                // While the form is open, the back key closes it in the same way as the cancel
                // button.
                scene_.SetOnPressBackKeyCallback(OnClose);
            }
            #endregion


            #region プライベート関数
            /// <summary>
            /// 確定
            /// </summary>
            private void OnConfirm(GuildInfo guild_info)
            {
                // Plays the confirm sound before the confirmation popup appears.
                scene_.PlaySE(CpSoundEnum.kOkSoundId);


                // The back key is cleared while the confirmation popup is open, and restored to
                // closing the form if the player cancels.
                scene_.SetOnPressBackKeyCallback();


                // Two-button confirmation; only OK goes on to send the create request with the
                // form's values.
                scene_.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008), TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95014),
                () =>
                {
                    // The GuildInfo from the form is passed through unchanged to build the
                    // request.
                    RequestCreate(guild_info);
                },
                () =>
                {
                    // Cancel leaves the form open, so the back key goes back to closing it.
                    scene_.SetOnPressBackKeyCallback(OnClose);
                }, "ＯＫ", "キャンセル");
            }


            /// <summary>
            /// 作成リクエスト
            /// </summary>
            private void RequestCreate(GuildInfo guild_info)
            {
                // The overlay covers the create request and is hidden first in the response
                // handler.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupCreateRequest, GroupCreateResponse>.DoRequest(
                (request) =>
                {
                    // Name, comment, join type and mood come from the form's GuildInfo. The join
                    // and mood ints are the JoinType and MoodType values.
                    request.name = guild_info.name;
                    request.info = guild_info.comment;
                    request.join = guild_info.join;
                    request.mood = guild_info.mood;
                    // The member limit comes from the constant table, and group_type 1 creates a
                    // regular guild.
                    request.max_member_cnt = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_116);
                    request.group_type = 1;
                },
                (response) =>
                {
                    scene_.GetCommonLoading().Hide();


                    // 通信に成功
                    if (response.result == (int)CpClientError.ClientErrorType.Success)
                    {
                        // The new CpGroupInfo holds only group id, name and authority from the
                        // response, so no rank is set on it.
                        CpGroupInfo created_info = new CpGroupInfo();
                        created_info.user_group_id = response.user_group_id;
                        created_info.name = response.name;
                        created_info.authority_level = response.authority_level;


                        // The cached guild is replaced by the newly created one before the info
                        // refresh, so later steps see the player as a member.
                        scene_.GetGameMain().UserInfo.Guild = created_info;
                        // A new guild leader has no pending invitation badge, so it is turned off
                        // here.
                        scene_.guild_info_.guild_badge_ = false;


                        // The success popup must be confirmed before guild_info_ is refreshed and
                        // the scene moves on.
                        scene_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95000), () =>
                        {
                            ReqeustGuildInfo();
                        }, "ＯＫ");
                    }
                    else
                    {
                        scene_.ShowCommonPopS1Btn(response.detail, () =>
                        {
                            // On failure the state is entered again, which sets the form up again
                            // with the same popup.
                            Enter();
                        }, "ＯＫ");
                    }
                }, true);
            }


            /// <summary>
            /// クローズ
            /// </summary>
            private void OnClose()
            {
                // Plays the cancel sound; OnClose is used both by the form's close button and by
                // the back key.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);


                // The Entrance event is sent only after the form's close animation finishes, so
                // the entrance popup does not open over the form.
                scene_.SetupGuild.Close(() =>
                {
                    scene_.SendEvent((int)StateEvent.Entrance);
                });
            }
            

            /// <summary>
            /// ギルド詳細リクエスト
            /// </summary>
            private void ReqeustGuildInfo()
            {


                // Refreshes guild_info_ after a successful create; UserInfo.Guild was already set
                // from the create response.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (response) =>
                    {
                        // Hidden before the result is checked.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // エクストラ専用ギルドに参加している
                            if (response.beginner_list.Count > 0)
                            {
                                // If the refreshed membership is a beginner guild, its max rank
                                // from the response is used.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail(response.beginner_list[0].max_rank, true, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = true;
                            }
                            // ユニオンギルドに参加している
                            else if (response.guild_list.Count > 0)
                            {
                                // A regular guild uses the GUILD_MAX_RANK constant as its max
                                // rank.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_MAX_RANK), false, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = false;
                            }
                            // どこにも所属していない
                            else
                            {
                                // If the refresh shows no membership after creation, the scene
                                // exits instead of showing the top page.
                                scene_.GetGameMain().UserInfo.ClearGuildInfo();
                                scene_.guild_info_.is_beginner = false;
                                // from_top_exit_ is not set on this path, so ExitState pops the
                                // scene unless the flag was set earlier.
                                scene_.SendEvent((int)StateEvent.Exit);
                                return;
                            }


                            // The beginner count and badge come from the response, while the
                            // invitation badge is turned off as in RequestCreate.
                            scene_.guild_info_.can_join_beginner = response.can_join_beginner;
                            scene_.guild_info_.beginner_badge_ = response.beginner_badge > 0;
                            scene_.guild_info_.guild_badge_ = false;


                            // The form is closed without waiting for its animation; Top then goes
                            // to MoveTopState, which fades out before the top page.
                            scene_.SetupGuild.Close();
                            // From CrateGuildState, Top is registered to MoveTopState, so the
                            // fade-out runs before TopState.
                            scene_.SendEvent((int)StateEvent.Top);
                        }
                    }
                , true);
            }
            #endregion
        }


        /// <summary>
        /// トップへ移動するステート
        /// </summary>
        protected class MoveTopState : StateBase
        {
            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // MoveTopState keeps no fields; it only waits for the fade.
                GuildScene scene = Owner as GuildScene;


                // The fade finishes before Top is sent, so the entrance popups are hidden before
                // the top page is built.
                scene.FadeOut(() =>
                {
                    // Top from MoveTopState leads to TopState, which fades in again in SetTopUI
                    // once its data is ready.
                    scene.SendEvent((int)StateEvent.Top);
                }, false);
            }
        }


        /// <summary>
        /// トップ通信中ステート
        /// </summary>
        protected class TopState : StateBase, ICpResourceEventListener
        {
            #region 変数


            /// <summary>
            /// Set on Enter from Owner; the resource and response callbacks use it.
            /// </summary>
            private GuildScene scene_ = null;
            /// <summary>
            /// Null until RequestDetailInfo succeeds. After that, ReqeustMyGuildInfo writes name,
            /// group id and authority into this same response object instead of replacing it.
            /// </summary>
            private GroupDetailResponse guild_detail_;


            /// <summary>
            /// Instance of the loaded background prefab; it is handed to GuildTop.Setup on every
            /// SetTopUI call.
            /// </summary>
            private GameObject background_object_ = null;


            /// <summary>
            /// Not null only while a webview opened from the top page is showing. The click
            /// handlers test it to avoid opening a second webview.
            /// </summary>
            private CpWebViewController webview_controller_;
            #endregion


            #region 定数
            /// <summary>
            /// Asset-bundle path of the background prefab loaded through CpResourceManager; the
            /// result arrives in OnResourceLoadSuccess or OnResourceLoadFailed.
            /// </summary>
            private readonly string kBackgroundPath = "AssetBundle://2017-ver210_guildtopbg/Package/2017-ver210/Sprite/GuildTopBg/GuildTopBg.prefab";
            #endregion


            #region パブリック関数


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // Enter runs each time TopState is entered; the title panel, header and back
                // handlers are set again on each entry.
                scene_ = Owner as GuildScene;


                // タイトルパネルのセットアップ
                scene_.InstantiateTitlePanel();
                // The title text comes from the text table by key.
                scene_.SceneTitleBinderScript.ChangeSceneTitle(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95011));
                // Opened is called on the title panel right after its title is set.
                scene_.SceneTitleBinderScript.Opened();


                // ヘッダータイプを指定
                scene_.GetHeader().SetHeaderType(CpHeader.HeaderType.Normal);


                // The background and the top UI are loaded and created only once. After that, the
                // top screen is refreshed from ReqeustMyGuildInfo, which updates guild_detail_ in
                // place, so the first detail request must have succeeded before that refresh.
                if (scene_.GuildTopUI == null)
                {
                    // The resource manager is a component on the game main object.
                    var resource_manager = scene_.GetGameMain().GetComponent<CpResourceManager>();
                    // null is passed as user data and this state as the listener, so the load
                    // result comes back to the two ICpResourceEventListener methods below.
                    resource_manager.LoadAsync<GameObject>(kBackgroundPath, null, this);
                }


                // The title's back button and the device back key both lead to OnClickBackButton,
                // which leaves to Home.
                scene_.ButtonEventBinderTitle.SetOnClickDelegater(OnClickBackButton);
                scene_.SetOnPressBackKeyCallback(() =>
                {
                    OnClickBackButton(null);
                }, false);
            }



            /// <summary>
            /// Builds the top page in order: background, GuildTop instance, added to the scene
            /// canvas, then the detail request. SetTopUI runs only after that request succeeds.
            /// </summary>
            public void OnResourceLoadSuccess(object resource, object user_data)
            {
                background_object_ = UnityEngine.Object.Instantiate((GameObject)resource);
                // The GuildTop instance is stored on the scene, so the next TopState.Enter skips
                // loading.
                scene_.GuildTopUI = UnityEngine.Object.Instantiate<GuildTop>(scene_.guild_top_ui_);
                scene_.Canvas.AddUI(scene_.GuildTopUI.gameObject);


                // The detail request needs UserInfo.Guild.user_group_id and is_beginner, both set
                // before TopState is reached.
                RequestDetailInfo();
            }


            /// <summary>
            /// If the background cannot be loaded there is no top screen to show, so the scene
            /// leaves to Home through the top-exit path.
            /// </summary>
            public void OnResourceLoadFailed(string uri, object user_data)
            {
                // Setting the flag first makes ExitState start the Home scene rather than pop this
                // one.
                scene_.from_top_exit_ = true;
                scene_.SendEvent((int)StateEvent.Exit);
            }
            #endregion


            #region プライベート関数


            /// <summary>
            /// トップ画面を設定
            /// </summary>
            private void SetTopUI()
            {
                // Called both after the first detail load and after each refresh when the detail
                // scene closes; guild_detail_ must already be set.
                scene_.GuildTopUI.Setup(guild_detail_, scene_.guild_info_.DetailSetting, background_object_, OnEvent);
                // The detail badge follows guild_badge_, which each successful refresh recomputes.
                scene_.GuildTopUI.SetGuildDetailBadge(scene_.guild_info_.guild_badge_);


                // FadeIn reverses MoveTopState's FadeOut; it runs on every call, including
                // refreshes after the detail scene closes.
                scene_.FadeIn();
            }


            /// <summary>
            /// トップ画面でのイベント
            /// </summary>
            private void OnEvent(GuildTop.EventId event_id)
            {
                // Dispatches the event ids raised by GuildTop; any id not listed here is ignored.
                switch (event_id)
                {
                    // Opens the player's own guild in the detail scene, with OnGuildDetailClose
                    // run when it closes.
                    case GuildTop.EventId.Guild_Detail:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // The id comes from the cached guild. For example, it is 0 after
                        // InitializeState cached a beginner guild, and 1 after EnterBegginerGuild
                        // joined one.
                        int guild_id = scene_.GetGameMain().UserInfo.Guild.user_group_id;
                        // Closing the detail scene triggers a GroupInfo refresh, because
                        // membership or rank may have changed there.
                        scene_.ShowGuildDetail(guild_id, OnGuildDetailClose);
                    }
                    break;


                    // Mission, ranking and reward-list taps share one pattern: grab the
                    // controller, subscribe both handlers, open the URL and take over the back
                    // key.
                    case GuildTop.EventId.Click_Mission:
                    {
                        // The webview opens only when no webview is open already and the URL is
                        // present, so a repeated tap cannot subscribe the handlers twice.
                        if(webview_controller_ == null && string.IsNullOrEmpty(guild_detail_.mission_url) == false)
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);


                            // The controller is stored first, so a second tap while it is open
                            // fails the null check above.
                            webview_controller_ = scene_.GetWebViewController();
                            webview_controller_.OnBackPage += OnBackPage_WebView;
                            webview_controller_.OnClose += OnClose_WebView;
                            webview_controller_.Open(guild_detail_.mission_url);


                            // While the webview is open, the back key closes it instead of leaving
                            // the top page.
                            scene_.SetOnPressBackKeyCallback(OnClose_WebView);
                        }
                    }
                    break;


                    // Opens ranking_url from the detail response; an empty URL makes the tap do
                    // nothing, not even play a sound.
                    case GuildTop.EventId.Click_Ranking:
                    {
                        if(webview_controller_ == null && string.IsNullOrEmpty(guild_detail_.ranking_url) == false)
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);


                            webview_controller_ = scene_.GetWebViewController();
                            webview_controller_.OnBackPage += OnBackPage_WebView;
                            webview_controller_.OnClose += OnClose_WebView;
                            webview_controller_.Open(guild_detail_.ranking_url);


                            scene_.SetOnPressBackKeyCallback(OnClose_WebView);
                        }
                    }
                    break;


                    // The beginner ranking shows only an informational popup whose OK does
                    // nothing, and no sound is played for it.
                    case GuildTop.EventId.Click_BegginerRanking:
                    {
                        scene_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95027), () =>
                        {
                            // 何もしない
                        }, "ＯＫ");
                    }
                    break;


                    // The reward list opens beginner_mission_url with the same webview pattern as
                    // missions and ranking.
                    case GuildTop.EventId.Click_RewardList:
                    {
                        if(webview_controller_ == null && string.IsNullOrEmpty(guild_detail_.beginner_mission_url) == false)
                        {
                            scene_.PlaySE(CpSoundEnum.kOkSoundId);


                            webview_controller_ = scene_.GetWebViewController();
                            webview_controller_.OnBackPage += OnBackPage_WebView;
                            webview_controller_.OnClose += OnClose_WebView;
                            webview_controller_.Open(guild_detail_.beginner_mission_url);


                            scene_.SetOnPressBackKeyCallback(OnClose_WebView);
                        }
                    }
                    break;


                    case GuildTop.EventId.RewardRecieve:
                    {
                        // A beginner guild whose rank has reached the max rank given by the server
                        // shows the final popup and leaves the scene; any other reward only closes
                        // the completion animation.
                        if (scene_.guild_info_.DetailSetting.MaxGuildRank() <= guild_detail_.rank && scene_.guild_info_.is_beginner)
                        {
                            // For example, with a max rank of 10 from the server, a beginner guild
                            // at rank 10 gets this popup and then Exit. from_top_exit_ is not set
                            // here, so ExitState follows whatever the flag already holds.
                            scene_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95029), () =>
                            {
                                scene_.SendEvent((int)StateEvent.Exit);
                            }, "ＯＫ");
                        }
                        else
                        {
                            // For a regular guild, or a beginner guild below its max rank, OK only
                            // closes the completion animation and the top page stays.
                            scene_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95028), () =>
                            {
                                scene_.GuildTopUI.CloseCompleteAnimation();
                            }, "ＯＫ");
                        }
                    }
                    break;


                    // Shown when GuildTop reports a first join; OK records the description flag.
                    case GuildTop.EventId.FirstJoined:
                    {
                        scene_.ShowCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95030), () =>
                        {
                            // The flag is set locally and saved; the result of the save is
                            // ignored.
                            CpGameEventFlagAccessor.SetFlag("BEGINNER_UNION_DESCRIPTION_SHOWED", true);


                            // The empty callback ignores both the result and the message, and no
                            // loading overlay is shown for this save.
                            scene_.RequestEventFlgSave((flg, msg) =>
                            {
                            });
                        },
                            "ＯＫ");
                    }
                    break;


                }
            }


            /// <summary>
            /// ブラウザバック
            /// </summary>
            private void OnBackPage_WebView()
            {
                // Only plays the cancel sound; page navigation itself is left to the webview.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
            }


            /// <summary>
            /// Webviewを閉じる
            /// </summary>
            private void OnClose_WebView()
            {
                // The handlers are unsubscribed and the reference cleared, so the next tap can
                // open a webview again; the back key then goes back to leaving the top screen.
                if(webview_controller_ != null)
                {
                    // Both handlers are removed before the reference is cleared, so closing and
                    // reopening never leaves duplicate subscriptions.
                    webview_controller_.OnBackPage -= OnBackPage_WebView;
                    webview_controller_.OnClose -= OnClose_WebView;
                    webview_controller_ = null;
                }


                // Restores the same back-key handler that Enter installs.
                scene_.SetOnPressBackKeyCallback(() =>
                {
                    OnClickBackButton(null);
                }, false);


                // The cancel sound plays on every close, including when no controller was open.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
            }


            /// <summary>
            /// ギルド詳細表示画面を閉じた時に呼ばれるコールバック
            /// </summary>
            private void OnGuildDetailClose()
            {
                // No callback is passed, so the refresh only rebuilds the top page.
                ReqeustMyGuildInfo();
            }


            /// <summary>
            /// 戻るボタンクリック
            /// </summary>
            private void OnClickBackButton(GameObject ob)
            {
                // Used by both the title back button, which passes its GameObject, and the back
                // key, which passes null; the argument is not read.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);


                // Marks this exit as coming from the top page, so ExitState fades out and starts
                // Home.
                scene_.from_top_exit_ = true;


                // Exit from TopState is registered to ExitState.
                scene_.SendEvent((int)StateEvent.Exit);
            }


            /// <summary>
            /// 自身所属ギルド情報リクエスト
            /// </summary>
            private void ReqeustMyGuildInfo(Action callback = null)
            {


                // Refreshes after the detail scene closes. It writes into guild_detail_ and
                // guild_info_, but not into UserInfo.Guild.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (response) =>
                    {
                        // Hidden first; a failed response ends the handler here, so neither
                        // SetTopUI nor the callback runs.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // エクストラ専用ギルドに参加している
                            if (response.beginner_list.Count > 0)
                            {
                                // Modifies fields of the stored detail response. It must already
                                // exist, and it does once RequestDetailInfo has succeeded.
                                guild_detail_.name = response.beginner_list[0].name;
                                // A beginner guild is stored with the invalid group id and
                                // authority 0, because only a regular guild carries its own group
                                // id and authority.
                                guild_detail_.user_group_id = CpDefine.INVALID_USER_GROUP;
                                guild_detail_.own_authority_level = 0;
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail(response.beginner_list[0].max_rank, true, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = true;
                            }
                            // ユニオンギルドに参加している
                            else if (response.guild_list.Count > 0)
                            {
                                // A regular guild copies its name, group id and authority from the
                                // first guild_list entry into the stored detail.
                                guild_detail_.name = response.guild_list[0].name;
                                guild_detail_.user_group_id = response.guild_list[0].user_group_id;
                                guild_detail_.own_authority_level = response.guild_list[0].authority_level;
                                // The regular-guild max rank comes from the GUILD_MAX_RANK
                                // constant, as in the other GroupInfo handlers.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_MAX_RANK), false, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = false;
                            }
                            // どこにも所属していない
                            else
                            {
                                // Losing membership while on the top page clears the cached guild
                                // and leaves through the Home route.
                                scene_.GetGameMain().UserInfo.ClearGuildInfo();
                                scene_.from_top_exit_ = true;
                                scene_.guild_info_.is_beginner = false;
                                scene_.SendEvent((int)StateEvent.Exit);
                                return;
                            }


                            // All three badge and count fields are recomputed from this response,
                            // so an invitation answered in the detail scene updates the top badge.
                            scene_.guild_info_.guild_badge_ = response.guild_badge > 0;
                            scene_.guild_info_.beginner_badge_ = response.beginner_badge > 0;
                            scene_.guild_info_.can_join_beginner = response.can_join_beginner;


                            // Rebuilds the top page from the edited guild_detail_ and the new
                            // DetailSetting, then fades in.
                            SetTopUI();


                            // The optional callback runs only after a successful refresh that
                            // still shows membership.
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                    }, true);
            }


            /// <summary>
            /// 詳細情報を通信
            /// </summary>
            private void RequestDetailInfo()
            {
                // Fetches the full detail used by the top page; it runs once, after the first
                // background load.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupDetailRequest, GroupDetailResponse>.DoRequest(
                    (request) =>
                    {
                        // Group type 3 is used for a beginner guild and 1 otherwise, the same
                        // mapping as GetGroupType.
                        request.group_type = scene_.guild_info_.is_beginner ? 3 : 1;
                        // The group id comes from the cached guild, set either by InitializeState
                        // or by the create and join flows.
                        request.user_group_id = scene_.GetGameMain().UserInfo.Guild.user_group_id;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // The whole response is kept, including the mission, ranking and
                            // reward URLs that the click handlers read.
                            guild_detail_ = response;


                            SetTopUI();
                        }
                        else
                        {
                            // On failure only the server message is shown, with no retry; SetTopUI
                            // does not run for this entry.
                            scene_.ShowCommonPopS1Btn(response.detail, null, "ＯＫ");
                        }
                    }
            , true);
            }
            #endregion
        }


        /// <summary>
        /// 初心者ギルド参加ステート
        /// </summary>
        protected class EnterBegginerGuild : StateBase
        {
            #region プライベート関数


            /// <summary>
            /// 初心者ギルドに参加する
            /// </summary>
            private void RequestJoinBeginnerGuild()
            {
                // Sent with no request fields, after the player confirms in Enter's two-button
                // popup.
                GenericClient<BeginnerGroupJoinRequest, BeginnerGroupJoinResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (response) =>
                    {
                        // Hides the loading overlay although this method does not show it;
                        // ReqeustGuildInfo shows it again on success.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // A successful join is followed by a membership refresh and then by
                            // the beginner-guild detail request.
                            ReqeustGuildInfo();
                        }
                        else
                        {
                            // On failure the message is shown, and OK returns to the entrance
                            // popup.
                            scene_.ShowCommonPopS1Btn(response.detail, () =>
                            {
                                scene_.SendEvent((int)StateEvent.Entrance);
                            }, "ＯＫ");
                        }
                    }, true);
            }

                
            /// <summary>
            /// 参加前のギルド情報リクエスト
            /// </summary>
            private void ReqeustGuildInfo()
            {


                // Refreshes guild_info_ after the join; UserInfo.Guild is filled later, in
                // RequestGetBeginnerGuildInfo.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (response) =>
                    {
                        // Hidden before checking the result; a failed response ends the chain
                        // here.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // エクストラ専用ギルドに参加している
                            if (response.beginner_list.Count > 0)
                            {
                                // After a successful beginner join this branch is expected; the
                                // max rank comes from the response.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail(response.beginner_list[0].max_rank, true, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = true;
                            }
                            // ユニオンギルドに参加している
                            else if (response.guild_list.Count > 0)
                            {
                                // If the response lists a regular guild instead, it takes the
                                // constant max rank and the chain still goes on to the beginner
                                // detail request.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_MAX_RANK), false, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = false;
                            }
                            // どこにも所属していない
                            else
                            {
                                // With no membership in the response, the cached guild is cleared
                                // and Exit is sent instead of fetching any detail.
                                scene_.GetGameMain().UserInfo.ClearGuildInfo();
                                scene_.guild_info_.is_beginner = false;
                                scene_.SendEvent((int)StateEvent.Exit);
                                return;
                            }


                            // The invitation badge is turned off here, as in the create flow.
                            scene_.guild_info_.can_join_beginner = response.can_join_beginner;
                            scene_.guild_info_.beginner_badge_ = response.beginner_badge > 0;
                            scene_.guild_info_.guild_badge_ = false;


                            // Membership and badges are refreshed first, and only then is the
                            // beginner guild's detail fetched, which fills the cached guild.
                            RequestGetBeginnerGuildInfo();
                        }
                    }, true);
            }


            /// <summary>
            /// ギルド情報リクエスト
            /// </summary>
            private void RequestGetBeginnerGuildInfo()
            {
                // Each link in the chain shows its own overlay and hides it in its own response
                // handler.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupDetailRequest, GroupDetailResponse>.DoRequest(
                    (request) =>
                    {
                        // Only the group type is sent; this request does not set user_group_id.
                        request.group_type = 3;
                    },
                    (response) =>
                    {
                        // Hidden before the result check, so the result popup is not covered.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // The back key is cleared before the join result popup, so it cannot
                            // interrupt the move to the top page.
                            scene_.SetOnPressBackKeyCallback();


                            // The joined guild's name from the response is inserted into the
                            // GUILD_95007 text.
                            string text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95007), response.name);
                            // A new CpGroupInfo replaces the cached guild entirely; fields not set
                            // here keep their defaults.
                            CpGroupInfo guild_info = new CpGroupInfo();
                            // The cached beginner guild is given group id 1 from
                            // BEGGINER_GUILD_GROUP_ID, which is not the id that InitializeState
                            // stores for a beginner guild (0).
                            guild_info.user_group_id = BEGGINER_GUILD_GROUP_ID;
                            // Rank, name and authority come from the detail response; authority is
                            // the response's own_authority_level.
                            guild_info.rank = response.rank;
                            guild_info.name = response.name;
                            guild_info.authority_level = response.own_authority_level;
                            scene_.GetGameMain().UserInfo.Guild = guild_info;


                            // OK sends MoveTop, which fades out before TopState builds or
                            // refreshes the top page.
                            scene_.ShowCommonPopS1Btn(text, () =>
                            {
                                scene_.SendEvent((int)StateEvent.MoveTop);
                            }, "ＯＫ");
                        }
                        else
                        {
                            // On failure the message is shown, and OK returns to the entrance
                            // without changing the cached guild.
                            scene_.ShowCommonPopS1Btn(response.detail, () =>
                            {
                                scene_.SendEvent((int)StateEvent.Entrance);
                            }, "ＯＫ");
                        }
                    }, true);
            }
            #endregion


            #region 変数
            /// <summary>
            /// Set on Enter from Owner; used by all three requests.
            /// </summary>
            private GuildScene scene_;


            /// <summary>
            /// Fixed group id written into the cached guild after a beginner join.
            /// </summary>
            private static readonly int BEGGINER_GUILD_GROUP_ID = 1;
            #endregion


            #region パブリック関数


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // The state only asks for confirmation on entry; no request is sent until OK is
                // pressed.
                scene_ = Owner as GuildScene;


                // Two-button popup with title and body from the text table; OK starts the join
                // chain and cancel returns to the entrance.
                scene_.ShowCommonPopS2Btn(
                    TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95025),
                    TextTablePeer.GetText(TextTablePeer.KEY.GUILD_95026),
                () =>
                {
                    // RequestJoinBeginnerGuild does not show the overlay itself; the next requests
                    // in the chain do.
                    RequestJoinBeginnerGuild();
                }, () =>
                {
                    // Cancel sends Entrance, which reopens the entrance popup.
                    scene_.SendEvent((int)StateEvent.Entrance);
                }, "ＯＫ", "キャンセル");
            }
            #endregion
        }


        /// <summary>
        /// ギルド一覧状態
        /// </summary>
        protected class GuildListState : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner; used by the list, search and close handlers.
            /// </summary>
            private GuildScene scene_ = null;
            /// <summary>
            /// Rows accumulated across pages; the same list object is passed to
            /// GuildListPopup.Setup, so cells read rows appended later.
            /// </summary>
            private List<GroupSummary> guild_summry_list_;
            /// <summary>
            /// Current search terms. The name is sent as the search word, and the mood and join
            /// ints as filters.
            /// </summary>
            private GuildInfo now_search_terms_;
            /// <summary>
            /// Page number of the next or last list request, counted from kStartPage.
            /// </summary>
            private int request_page_;
            /// <summary>
            /// hit_cnt from the latest list response; it is compared with the row count to decide
            /// whether another page exists.
            /// </summary>
            private int all_count_by_now_search_terms_;


            /// <summary>
            /// Pages start at 1; Enter resets request_page_ to this value.
            /// </summary>
            private readonly int kStartPage = 1;
            #endregion


            #region パブリック関数


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // Enter runs on entry from the entrance and again after a search is confirmed.
                scene_ = Owner as GuildScene;


                // The popup, the result list and the default search terms are created only once
                // per scene. Re-entering this state keeps the last search terms, with mood and
                // join type NONE as the starting filter.
                if (scene_.GuildList == null)
                {
                    // The plain prefab gets GuildListPopup added at runtime rather than carrying
                    // the component itself.
                    var obj = UnityEngine.Object.Instantiate<GameObject>(scene_.guild_list_popup_ui_);
                    scene_.GuildList = obj.AddComponent<GuildListPopup>();
                    // Attach receives the Image and RectTransform found on the same object.
                    scene_.GuildList.Attach(scene_.GuildList.GetComponent<Image>(), scene_.GuildList.GetComponent<RectTransform>());
                    // Added to the foreground canvas once; later entries reuse this popup.
                    scene_.AddForeGroundCanvas(scene_.GuildList.gameObject);


                    // These are set only while the popup does not exist yet, so later entries use
                    // the values this state object already holds.
                    guild_summry_list_ = new List<GroupSummary>();
                    now_search_terms_ = new GuildInfo();
                    now_search_terms_.mood = (int)GuildScene.MoodType.NONE;
                    now_search_terms_.join = (int)GuildScene.JoinType.NONE;
                }


                // Each entry restarts from the first page with an empty list, so results from an
                // earlier search are not mixed in.
                request_page_ = kStartPage;
                guild_summry_list_.Clear();
                // Setup is given the emptied list before the popup opens.
                scene_.GuildList.Setup(guild_summry_list_, OnEvent);
                // The first page is requested only after the open callback, once the popup has
                // finished opening.
                scene_.GuildList.Open(() =>
                {
                    RequestList();
                });


                // While the list is open, the back key closes it and returns to the entrance.
                scene_.SetOnPressBackKeyCallback(Close);
            }
            #endregion


            #region プライベート関数

            /// <summary>
            /// ギルドリストでのイベント
            /// </summary>
            private void OnEvent(GuildListPopup.EventId event_id, int param)
            {
                // param carries the guild id for Select_Guild and is ignored by the other events.
                switch (event_id)
                {
                    // Tapping a row opens that guild's detail scene.
                    case GuildListPopup.EventId.Select_Guild:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // If the player joins from the detail scene, OnDetailPopupClose moves them
                        // to the top page.
                        scene_.ShowGuildDetail(param, OnDetailPopupClose);
                    }
                    break;


                    case GuildListPopup.EventId.Request_NextPage:
                    {
                        // A next page is requested only while the server's hit count is above the
                        // number of rows held so far. With a hit count of 45 and 20 rows per page,
                        // pages 1 to 3 load and the request for a fourth page is ignored.
                        if (all_count_by_now_search_terms_ > guild_summry_list_.Count)
                        {
                            // The page number is advanced before the request, so a failed request
                            // leaves it one page ahead.
                            request_page_++;
                            RequestList();
                        }
                    }
                    break;


                    // Opens the search popup over the list, set up with the current terms.
                    case GuildListPopup.EventId.Search_Guild:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // 検索条件ポップアップが生成されていない場合
                        if (scene_.SearchGuildTerms == null)
                        {
                            // Created and added to the foreground canvas once, on the first search
                            // press.
                            scene_.SearchGuildTerms = UnityEngine.Object.Instantiate<SearchGuildTermsPopup>(scene_.guild_search_terms_popup_ui_);
                            scene_.AddForeGroundCanvas(scene_.SearchGuildTerms.gameObject);
                        }


                        // The current terms object is handed to the popup; OnSearchConfirm
                        // replaces it with the terms the popup returns.
                        scene_.SearchGuildTerms.Setup(scene_, now_search_terms_, OnSearchConfirm, OnSearchClose);
                        scene_.SearchGuildTerms.Open();


                        // While the search popup is open, the back key closes only the search
                        // popup.
                        scene_.SetOnPressBackKeyCallback(OnSearchClose);
                    }
                    break;


                    // The list's own close button and the back key share Close.
                    case GuildListPopup.EventId.Close:
                    {
                        Close();
                    }
                    break;
                }
            }


            /// <summary>
            /// 検索設定で検索を押された
            /// </summary>
            private void OnSearchConfirm(GuildInfo terms)
            {
                // Plays the confirm sound before the search popup closes.
                scene_.PlaySE(CpSoundEnum.kOkSoundId);


                // The new terms are stored only after the close animation, just before the list is
                // reloaded.
                scene_.SearchGuildTerms.Close(() =>
                {
                    // Replaces the reference; the popup's returned object becomes the terms used
                    // by later requests.
                    now_search_terms_ = terms;
                    // Running Enter again reloads the list from page 1 with the new terms, using
                    // the popup that already exists.
                    Enter();
                });
            }


            /// <summary>
            /// 検索設定で閉じるを押された
            /// </summary>
            private void OnSearchClose()
            {
                // Cancelling the search keeps the previous terms and the current list.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);


                // Closed without a callback, so nothing waits for the animation.
                scene_.SearchGuildTerms.Close();


                // Hands the back key back to closing the list.
                scene_.SetOnPressBackKeyCallback(Close);
            }


            /// <summary>
            /// ギルド詳細ポップアップを閉じた時
            /// </summary>
            private void OnDetailPopupClose()
            {
                // 今回ギルドに参加してきた？
                if(scene_.GetGameMain().UserInfo.JoinedGuild())
                {
                    // After joining, the list closes first and then the membership refresh decides
                    // the next state. If the player did not join, the list stays open unchanged.
                    scene_.GuildList.Close(() =>
                    {
                        ReqeustGuildInfo();
                    });
                }
            }


            /// <summary>
            /// ギルド一覧 クローズ
            /// </summary>
            private void Close()
            {
                // Plays the cancel sound, then closes the list with its animation.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);


                // Entrance is sent only after the close animation, so the entrance popup opens on
                // a clear screen.
                scene_.GuildList.Close(() =>
                {
                    scene_.SendEvent((int)StateEvent.Entrance);
                });
            }


            /// <summary>
            /// リスト情報をリクエスト
            /// </summary>
            private void RequestList()
            {
                // The overlay covers each page request and is hidden first in the handler.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupListRequest, GroupListResponse>.DoRequest(
                (request) =>
                {
                    // The current page number is sent; Enter starts it at 1 and each next-page
                    // request adds one.
                    request.page = request_page_;
                    // The page size comes from the constant table.
                    request.cnt = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.REQUEST_GUILD_LIST_PER_PAGE_COUNT);
                    // Group type 1 limits the list to regular guilds.
                    request.group_type = 1;
                    // The name field of the terms is sent as the search word.
                    request.word = now_search_terms_.name;
                    request.mood = now_search_terms_.mood;
                    request.join = now_search_terms_.join;
                },
                (response) =>
                {
                    scene_.GetCommonLoading().Hide();


                    // 通信に成功
                    if (response.result == (int)CpClientError.ClientErrorType.Success)
                    {
                        // Results are appended rather than replaced, because the list accumulates
                        // page after page; Enter clears it and resets the page to the start when
                        // the search terms change.
                        for (int i = 0; i < response.list.Count; ++i)
                        {
                            // Rows are appended in the order the server returns them.
                            guild_summry_list_.Add(response.list[i]);
                        }


                        // Cells are added only for the rows that arrived, so an empty page adds
                        // nothing to the popup.
                        if (response.list.Count > 0)
                        {
                            // The popup adds exactly as many cells as rows arrived, matching the
                            // rows just appended to the shared list.
                            scene_.GuildList.AddGuildCell(response.list.Count);
                        }


                        // The total hit count is updated after every page; a failed response
                        // leaves both the count and the list unchanged.
                        all_count_by_now_search_terms_ = response.hit_cnt;
                    }
                }, true);
            }


            
            /// <summary>
            /// 自身所属ギルド情報リクエスト
            /// </summary>
            private void ReqeustGuildInfo()
            {


                // Runs after a join from the detail scene to rebuild guild_info_ before moving to
                // the top page.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (response) =>
                    {
                        // Hidden first; a failed response ends here and the list is already
                        // closed.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // エクストラ専用ギルドに参加している
                            if (response.beginner_list.Count > 0)
                            {
                                // A beginner guild takes its max rank from the response.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail(response.beginner_list[0].max_rank, true, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = true;
                            }
                            // ユニオンギルドに参加している
                            else if (response.guild_list.Count > 0)
                            {
                                // A regular guild takes the GUILD_MAX_RANK constant as its max
                                // rank.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_MAX_RANK), false, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = false;
                            }
                            // どこにも所属していない
                            else
                            {
                                // If the refresh shows no membership after all, the cached guild
                                // is cleared and the scene exits.
                                scene_.GetGameMain().UserInfo.ClearGuildInfo();
                                scene_.guild_info_.is_beginner = false;
                                scene_.SendEvent((int)StateEvent.Exit);
                                return;
                            }


                            // The invitation badge is turned off after a join, as in the create
                            // flow.
                            scene_.guild_info_.can_join_beginner = response.can_join_beginner;
                            scene_.guild_info_.beginner_badge_ = response.beginner_badge > 0;
                            scene_.guild_info_.guild_badge_ = false;


                            // MoveTop from GuildListState leads to MoveTopState and then TopState.
                            scene_.SendEvent((int)StateEvent.MoveTop);
                        }
                    }, true);
            }
            #endregion
        }


        /// <summary>
        /// ギルド入団、申請状況
        /// </summary>
        protected class SolicitationState : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner.
            /// </summary>
            private GuildScene scene_;
            /// <summary>
            /// Guilds that invited the player; its count decides the entrance badge when the popup
            /// closes.
            /// </summary>
            private List<GroupSummary> rev_invitation_list_;
            /// <summary>
            /// Guilds the player has asked to join.
            /// </summary>
            private List<GroupSummary> req_join_list_;
            /// <summary>
            /// Becomes true right after the first BOTH request is sent in the open callback;
            /// OnEvent ignores everything until then.
            /// </summary>
            private bool init_request_;


            /// <summary>
            /// Only the first page is ever requested for either list.
            /// </summary>
            private readonly int kRequestPage = 1;
            #endregion


            #region パブリック関数


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // Enter runs on each entry from the entrance.
                scene_ = Owner as GuildScene;


                if (scene_.GuildSolicitation == null)
                {
                    // The solicitation popup is built from the same prefab as the guild list, with
                    // a different component added to it.
                    var obj = UnityEngine.Object.Instantiate<GameObject>(scene_.guild_list_popup_ui_);
                    // GuildSolicitationPopup is added at runtime to a fresh copy of the list
                    // prefab.
                    scene_.GuildSolicitation = obj.AddComponent<GuildSolicitationPopup>();
                    // Attach receives the Image and RectTransform found on the same object.
                    scene_.GuildSolicitation.Attach(scene_.GuildSolicitation.GetComponent<Image>(), scene_.GuildSolicitation.GetComponent<RectTransform>());
                    // Added to the foreground canvas once; later entries reuse the same popup.
                    scene_.AddForeGroundCanvas(scene_.GuildSolicitation.gameObject);
                }


                // The lists are recreated on every entry, and no event is handled until the first
                // fetch has been sent.
                rev_invitation_list_ = new List<GroupSummary>();
                req_join_list_ = new List<GroupSummary>();
                init_request_ = false;
                // Only the event handler is passed to Setup; the lists are handed over after each
                // response through SetRevInvitationList and SetReqJoinList.
                scene_.GuildSolicitation.Setup(OnEvent);


                scene_.GuildSolicitation.Open(() =>
                {
                    // BOTH fills both tabs with one request.
                    RequestList(EnumDefine.GROUP_APPLICATION_TYPE.BOTH);
                    // Set after the call returns, not after the response arrives, so tab changes
                    // are accepted while the first response is still pending.
                    init_request_ = true;
                });


                // While the popup is open, the back key runs the same Close as the close button.
                scene_.SetOnPressBackKeyCallback(Close);
            }
            #endregion


            #region プライベート関数


            /// <summary>
            /// イベント
            /// </summary>
            private void OnEvent(GuildSolicitationPopup.EventId event_id, int param)
            {
                // Events that arrive before the first BOTH request has been sent are dropped, so a
                // tab change cannot start a second list request while the popup is still opening.
                if (init_request_ == false)
                {
                    // Returning here drops the event completely, with no sound.
                    return;
                }


                // param is the guild id for Select_Guild and is unused by the other events.
                switch (event_id)
                {
                    // Switching to the invitations tab fetches that list again from page 1.
                    case GuildSolicitationPopup.EventId.Change_Tab_Rev_Invitation:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // Only the invitation list is cleared and sent to the popup for this type.
                        RequestList(EnumDefine.GROUP_APPLICATION_TYPE.REV_INVITATION);
                    }
                    break;


                    // Switching to the join-requests tab fetches that list again from page 1.
                    case GuildSolicitationPopup.EventId.Change_Tab_Req_Join:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // Only the join-request list is cleared and sent to the popup for this
                        // type.
                        RequestList(EnumDefine.GROUP_APPLICATION_TYPE.REQ_JOIN);
                    }
                    break;


                    // Opening a guild from either tab pushes the detail scene, with
                    // OnDetailPopupClose run when it closes.
                    case GuildSolicitationPopup.EventId.Select_Guild:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // The detail scene may accept an invitation or cancel a request, so its
                        // close callback reloads or leaves.
                        scene_.ShowGuildDetail(param, OnDetailPopupClose);
                    }
                    break;


                    // The close button shares Close with the back key.
                    case GuildSolicitationPopup.EventId.Close:
                    {
                        Close();
                    }
                    break;
                }
            }
            


            /// <summary>
            /// リスト情報をリクエスト
            /// </summary>
            private void RequestList(EnumDefine.GROUP_APPLICATION_TYPE type)
            {
                // The overlay covers each list request and is hidden first in the response
                // handler.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupApplicationRequest, GroupApplicationResponse>.DoRequest(
                    (request) =>
                    {
                        // The type is sent as its int value.
                        request.type = (int)type;
                        if (type == EnumDefine.GROUP_APPLICATION_TYPE.REV_INVITATION)
                        {
                            // The invitations count limit comes from MAX_GUILD_INVITATION in the
                            // constant table.
                            request.cnt = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.MAX_GUILD_INVITATION);
                            // The list is cleared while the request is built, before any response
                            // arrives.
                            rev_invitation_list_.Clear();
                        }
                        else if (type == EnumDefine.GROUP_APPLICATION_TYPE.REQ_JOIN)
                        {
                            // The join-request count limit comes from MAX_REQUEST_GUILD_JOIN in
                            // the constant table.
                            request.cnt = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.MAX_REQUEST_GUILD_JOIN);
                            // Cleared while the request is built, like the invitation list.
                            req_join_list_.Clear();
                        }
                        else if (type == EnumDefine.GROUP_APPLICATION_TYPE.BOTH)
                        {
                            // BOTH uses the invitation limit as its count and clears both lists;
                            // each list is filled from its own part of the response.
                            request.cnt = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.MAX_GUILD_INVITATION);
                            rev_invitation_list_.Clear();
                            req_join_list_.Clear();
                        }
                        // Both lists use page 1 only.
                        request.page = kRequestPage;
                        // Group type 1 asks about regular guilds.
                        request.group_type = 1;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // invited_list is appended to the invitation list whatever type was
                            // requested.
                            for (int i = 0; i < response.invited_list.Count; ++i)
                            {
                                rev_invitation_list_.Add(response.invited_list[i]);
                            }


                            // request_list is appended to the join-request list whatever type was
                            // requested.
                            for (int i = 0; i < response.request_list.Count; ++i)
                            {
                                req_join_list_.Add(response.request_list[i]);
                            }


                            // Only the list that matches the requested type is handed to the
                            // popup; BOTH hands over both.
                            if (type == EnumDefine.GROUP_APPLICATION_TYPE.REV_INVITATION)
                            {
                                scene_.GuildSolicitation.SetRevInvitationList(rev_invitation_list_);
                            }
                            else if (type == EnumDefine.GROUP_APPLICATION_TYPE.REQ_JOIN)
                            {
                                scene_.GuildSolicitation.SetReqJoinList(req_join_list_);
                            }
                            else if (type == EnumDefine.GROUP_APPLICATION_TYPE.BOTH)
                            {
                                scene_.GuildSolicitation.SetRevInvitationList(rev_invitation_list_);
                                scene_.GuildSolicitation.SetReqJoinList(req_join_list_);
                            }
                        }
                    }, true);
            }


            /// <summary>
            /// ギルド詳細のクローズ時に呼ばれるメソッド
            /// </summary>
            private void OnDetailPopupClose()
            {
                // 今回ギルドに参加してきた？
                if (scene_.GetGameMain().UserInfo.JoinedGuild())
                {
                    // After a join, the popup closes first and then membership is refreshed to
                    // move to the top page.
                    scene_.GuildSolicitation.Close(() =>
                    {
                        RequestGuildInfo();
                    });
                }
                else
                {
                    // Without a join, both lists are reloaded, so an invitation declined or a
                    // request withdrawn in the detail scene disappears.
                    RequestList(EnumDefine.GROUP_APPLICATION_TYPE.BOTH);
                }
            }


            /// <summary>
            /// 申請管理を閉じる
            /// </summary>
            private void Close()
            {
                // Plays the cancel sound, then updates the badge before the popup closes.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);


                // The entrance badge is derived from the received invitation list: one or more
                // pending invitations, for example 2, turn it on, and an empty list turns it off.
                // Requests to join do not count.
                scene_.guild_info_.guild_badge_ = (rev_invitation_list_.Count > 0) ? true : false;


                // Entrance is sent only after the close animation, and EntranceState reads the
                // badge just set.
                scene_.GuildSolicitation.Close(() =>
                    {
                        scene_.SendEvent((int)StateEvent.Entrance);
                    });
            }


            /// <summary>
            /// ギルド情報を再度リクエストする
            /// </summary>
            private void RequestGuildInfo()
            {
                // Refreshes after a join from the detail scene, before the move to the top page.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (response) =>
                    {
                        // Hidden first; on failure the handler ends and the popup is already
                        // closed.
                        scene_.GetCommonLoading().Hide();


                        // 通信に成功
                        if (response.result == (int)CpClientError.ClientErrorType.Success)
                        {
                            // エクストラ専用ギルドに参加している
                            if (response.beginner_list.Count > 0)
                            {
                                // A beginner guild takes its max rank from the response.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail(response.beginner_list[0].max_rank, true, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = true;
                            }
                            // ユニオンギルドに参加している
                            else if (response.guild_list.Count > 0)
                            {
                                // A regular guild takes the GUILD_MAX_RANK constant.
                                scene_.guild_info_.DetailSetting = new GuildTop.GroupExtraDetail((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.GUILD_MAX_RANK), false, response.beginner_badge > 0);
                                scene_.guild_info_.is_beginner = false;
                            }
                            // どこにも所属していない
                            else
                            {
                                // No membership clears the cached guild and exits the scene.
                                scene_.GetGameMain().UserInfo.ClearGuildInfo();
                                scene_.guild_info_.is_beginner = false;
                                scene_.SendEvent((int)StateEvent.Exit);
                                return;
                            }


                            // Here the invitation badge comes from the response instead of being
                            // forced off as in the list and create flows.
                            scene_.guild_info_.guild_badge_ = response.guild_badge > 0;
                            scene_.guild_info_.can_join_beginner = response.can_join_beginner;
                            scene_.guild_info_.beginner_badge_ = response.beginner_badge > 0;


                            // MoveTop from SolicitationState leads to MoveTopState and then
                            // TopState.
                            scene_.SendEvent((int)StateEvent.MoveTop);
                        }
                    }
            , true);
            }
            #endregion
        }
        /// <summary>
        ///  基本入口画面のステート
        /// </summary>
        protected class EntranceState : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner.
            /// </summary>
            private GuildScene scene_ = null;


            /// <summary>
            /// Event flag that records the first time guild creation was unlocked; it keeps the
            /// unlock animation from playing again.
            /// </summary>
            readonly string kUnlockGuildEventFlagKey = "UNLOCK_CREATE_GUILD";
            #endregion


            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // Enter runs on the first visit and each time a sub-state returns with Entrance.
                scene_ = Owner as GuildScene;


                // The entrance popup is created and added to the foreground canvas once.
                if (scene_.GuildEntrance == null)
                {
                    scene_.GuildEntrance = UnityEngine.Object.Instantiate<GuildEntrancePopup>(scene_.guild_enterance_popup_ui_);
                    scene_.AddForeGroundCanvas(scene_.GuildEntrance.gameObject);
                }


                // The beginner entry is offered only when the server reports at least one joinable
                // beginner guild.
                scene_.GuildEntrance.Setup(scene_.guild_info_.can_join_beginner > 0, OnEvent);
                // The badge shown on the solicitation button reflects guild_badge_.
                // SolicitationState.Close recomputes it from the invitation list.
                scene_.GuildEntrance.SetSolicitationBadge(scene_.guild_info_.guild_badge_);


                // Creation stays locked below the user level set in the constant table. The first
                // time the level is reached, the flag is set and saved and the unlock animation
                // plays once.
                if(scene_.GetGameMain().UserInfo.UserLv.Value < (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.CREATE_GUILD_RANK))
                {
                    // For example, with CREATE_GUILD_RANK at 10, a level 9 player sees the create
                    // button locked on every entry.
                    scene_.GuildEntrance.LockCreateButton();
                }
                else if(CpGameEventFlagAccessor.GetFlag(kUnlockGuildEventFlagKey) == false)
                {
                    // The flag is set locally before saving, so even a pending save never plays
                    // the animation twice.
                    CpGameEventFlagAccessor.SetFlag(kUnlockGuildEventFlagKey, true);
                    SaveEventFlg(()=>
                    {
                        scene_.GuildEntrance.ShowUnlockButtonAnimation();
                    });
                }


                // The popup opens straight away; the unlock animation starts only after the save
                // callback reports success.
                scene_.GuildEntrance.Open();


                // On the entrance, the back key runs Close and leaves the scene.
                scene_.SetOnPressBackKeyCallback(Close);
            }


            /// <summary>
            /// CpGameEventフラグを保存する
            /// </summary>
            private void SaveEventFlg(Action complete_callback = null)
            {
                // The overlay covers the save and is hidden in the callback whatever the result.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);


                // The callback receives a success flag and a message to show on failure.
                scene_.RequestEventFlgSave((result, result_message) =>
                {
                    // Hidden before checking the result, so the error popup is not covered.
                    scene_.GetCommonLoading().Hide();


                    // On success the optional callback runs, which here plays the unlock
                    // animation.
                    if (result)
                    {
                        if (complete_callback != null)
                        {
                            complete_callback();
                        }
                    }
                    else
                    {
                        scene_.ShowCommonPopS1Btn(result_message, () =>
                        {
                            // A retry after a failure keeps the callback, so the unlock animation
                            // plays once the save succeeds.
                            SaveEventFlg(complete_callback);
                        }, "ＯＫ");
                    }
                }
                );
            }

            
            /// <summary>
            /// イベントを処理する
            /// </summary>
            private void OnEvent(GuildEntrancePopup.EventId event_id)
            {
                // Each navigation case closes the entrance first and sends its event from the
                // close callback, so the next state's popup opens only after the entrance is gone.
                switch (event_id)
                {
                    // ギルド作成ボタンを押された
                    case GuildEntrancePopup.EventId.Create:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // Leads to CrateGuildState.
                        scene_.GuildEntrance.Close(() =>
                        {
                            scene_.SendEvent((int)StateEvent.CreateGuild);
                        });
                    }
                    break;


                    // ギルド検索ボタンを押された
                    case GuildEntrancePopup.EventId.Join:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // Leads to GuildListState.
                        scene_.GuildEntrance.Close(() =>
                        {
                            scene_.SendEvent((int)StateEvent.GuildList);
                        });
                    }
                    break;


                    // 現在の申請状況ボタンを押された
                    case GuildEntrancePopup.EventId.Solicitation:
                    {
                        scene_.PlaySE(CpSoundEnum.kOkSoundId);


                        // Leads to SolicitationState.
                        scene_.GuildEntrance.Close(() =>
                        {
                            scene_.SendEvent((int)StateEvent.Solicitation);
                        });
                    }
                    break;


                    // このポップアップに関してのヘルプボタンを押された
                    case GuildEntrancePopup.EventId.Help:
                    {
                        // The help view is shown over the entrance, which stays open; its close
                        // callback does nothing.
                        scene_.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_GUILD_95, () =>
                        {
                        }, false);
                    }
                    break;


                    // 閉じるボタンを押された
                    case GuildEntrancePopup.EventId.Close:
                    {
                        Close();
                    }
                    break;


                    // 初心者ギルド入団画面へ
                    case GuildEntrancePopup.EventId.Begginer:
                    {
                        // Leads to EnterBegginerGuild, which asks for confirmation first.
                        scene_.GuildEntrance.Close(() =>
                        {
                            scene_.SendEvent((int)StateEvent.JoinBegginer);
                        });
                    }
                    break;
                }
            }


            /// <summary>
            /// ポップアップを閉じる
            /// </summary>
            private void Close()
            {
                // Shared by the close button and the back key.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);


                // Exit from the entrance goes to ExitState with from_top_exit_ as already set,
                // which is false unless a top-page exit set it.
                scene_.GuildEntrance.Close(() =>
                {
                    scene_.SendEvent((int)StateEvent.Exit);
                });
            }
        }


        /// <summary>
        /// シーン終了ステート
        /// </summary>
        protected class ExitState : StateBase
        {
            #region 変数
            /// <summary>
            /// Set on Enter from Owner; the coroutine reads it after waiting.
            /// </summary>
            private GuildScene scene_ = null;
            #endregion
            

            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                // ExitState has no outgoing transitions; it ends the scene one of two ways.
                scene_ = Owner as GuildScene;


                // Leaving from the top page or after losing membership goes to the Home scene;
                // leaving from the entrance pops this scene and runs the caller's close callback.
                if (scene_.from_top_exit_)
                {
                    // The Home route fades out first and starts Home in the fade callback, with no
                    // start parameter.
                    scene_.FadeOut(() =>
                    {
                        // The close callback in SceneStartParam_ is not run on this route.
                        scene_.StartScene("Home", null);
                    }, false);
                }
                else
                {
                    // The pop route runs as a coroutine so it can wait for any pushed scene to go
                    // away first.
                    scene_.StartCoroutineCall(PopSceneCoroutine());
                }
            }

            /// <summary>
            /// シーンを戻る時に修了コールバックを管理する用
            /// </summary>
            private System.Collections.IEnumerator PopSceneCoroutine()
            {
                // Waits until this scene is again the top scene, so that a pushed scene such as
                // GuildDetail has been popped first; popping earlier would remove the wrong scene.
                // The close callback runs before PopScene, while this scene is still on the stack.
                while (!(scene_.GetGameMain().TopScene is GuildScene))
                {
                    // Yields one frame per check until the game main's top scene is a GuildScene
                    // again.
                    yield return null;
                }


                // The callback is optional; SceneStartParam_ itself is never null after
                // InitializeState.
                if (scene_.SceneStartParam_.close_callback != null)
                {
                    scene_.SceneStartParam_.close_callback();
                }


                // PopScene comes last, after the callback has run.
                scene_.PopScene();
            }
        }
        #endregion
    }
}
