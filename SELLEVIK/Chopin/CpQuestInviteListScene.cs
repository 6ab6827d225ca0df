/*
 * Runs the quest invite flow as a state machine. It shows the invite code popup, lets the user
 * copy the code or fetch a list of users, sends the code by direct chat to the users chosen, and
 * finally pops the scene. InitStateTableImpl_ maps events to transitions. Each state subscribes to
 * its popup's events on Enter and unsubscribes on Exit, so only the active state reacts to clicks.
 * The scene object holds the shared data: the start parameter, master data looked up from the
 * dungeon id, the fetched user list, the selected user list and the two popups, which are created
 * on first use and then reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// クエスト招待リストシーン
    /// </summary>
    public class CpQuestInviteListScene : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// This is only the prefab; InviteCodeConfirm instantiates it into
        /// InviteCodeConfirmPopupUi, which is the instance actually shown.
        /// </summary>
        [Tooltip("クエスト招待コード確認ポップアップ")]
        [SerializeField] CpQuestInviteCodeConfirmPopup invite_code_confirm_popup_ui_base_ = null;
        /// <summary>
        /// クエスト招待コード確認ポップアップ
        /// </summary>
        public CpQuestInviteCodeConfirmPopup InviteCodeConfirmPopupUi { get; set; } = null;

        /// <summary>
        /// This is only the prefab; InviteList instantiates it into InviteListPopupUi.
        /// </summary>
        [Tooltip("クエスト招待リストポップアップ")]
        [SerializeField] CpQuestInviteListPopup invite_list_ui_base_ = null;
        /// <summary>
        /// クエスト招待リストポップアップ
        /// </summary>
        public CpQuestInviteListPopup InviteListPopupUi { get; set; } = null;

        /// <summary>
        /// 招待できる最大人数
        /// </summary>
        public readonly int kInviteMaxNumber = 5;

        /// <summary>
        /// シーン開始情報
        /// </summary>
        /// <value>The scene start info.</value>
        public CpQuestInviteListScene.CpSceneStartParameter SceneStartInfo { get; set; }

        /// <summary>
        /// ワールドデータ
        /// </summary>
        public WorldTable.WorldData WorldData { get; private set; }

        /// <summary>
        /// エリアデータ
        /// </summary>
        public WorldAreaTable.WorldAreaData AreaData { get; private set; }
        
        /// <summary>
        /// ダンジョンデータ
        /// </summary>
        public WorldDungeonTable.WorldDungeonData DungeonData { get; private set; }

        /// <summary>
        /// ユーザーリスト
        /// </summary>
        public List<FollowerInfo> UserList { get; set; } = null;

        /// <summary>
        /// 選択されているユーザーリスト
        /// </summary>
        public List<FollowerInfo> SelectedUserList { get; set; } = null;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            invite_code_confirm_popup_ui_base_ = null;
            invite_list_ui_base_ = null;
        }

        /// <summary>
        /// シーン開始情報
        /// </summary>
        public class CpSceneStartParameter
        {
            /// <summary>
            /// クエスト招待コード
            /// </summary>
            public string QuestInviteCode { get; set; } = null;

            /// <summary>
            /// ルーム入室限界人数
            /// </summary>
            public int RoomLimitNumber { get; set; } = 0;

            /// <summary>
            /// ダンジョンID
            /// </summary>
            public int DungeonId { get; set; } = 0;

            /// <summary>
            /// フレームワークへの通知コールバック.
            /// </summary>
            Action complete_callback_ = null;
            /// <summary>
            /// フレームワークへの通知コールバック.
            /// </summary>
            public Action CompleteCallback
            {
                get
                {
                    return complete_callback_;
                }
                set
                {
                    complete_callback_ = value;
                }
            }
        }

        /// <summary>
        /// ステートイベント
        /// </summary>
        enum StateEvent : int
        {
            /// <summary>
            /// 終了する
            /// </summary>
            Finished = 0,

            /// <summary>
            /// クエスト招待コードコピー
            /// </summary>
            InviteCodeCopy,

            /// <summary>
            /// クエスト招待リスト取得
            /// </summary>
            GetInviteList,

            /// <summary>
            /// クエスト招待リストポップアップ
            /// </summary>
            InviteList,

            /// <summary>
            /// APIエラー
            /// </summary>
            ApiError,

            /// <summary>
            /// 招待送信
            /// </summary>
            SendInvite,

            /// <summary>
            /// ユーザー未選択
            /// </summary>
            NotSelectedUser,
        }

        #region  StateTable Initialize Methods

        /// <summary>
        /// Finished (value 0) is reused by many states, so its target depends on the current state.
        /// From Initialize it opens the code popup, from InviteCodeConfirm it leaves toward
        /// ExitScene, and from InviteCodeCopy, ApiError or CloseInviteList it returns to the code
        /// popup.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // 遷移とイベントの対応

            // クエスト招待リストの初期化
            this.AddTransition<Initialize, InviteCodeConfirm>((int)StateEvent.Finished);

            // クエスト招待コードポップアップ
            this.AddTransition<InviteCodeConfirm, GetInviteList>((int)StateEvent.GetInviteList);
            this.AddTransition<InviteCodeConfirm, InviteCodeCopy>((int)StateEvent.InviteCodeCopy);
            // Cancel and the back key both lead to CloseInviteCodeConfirm, the only path to
            // ExitScene.
            this.AddTransition<InviteCodeConfirm, CloseInviteCodeConfirm>((int)StateEvent.Finished);

            // クエスト招待リスト取得
            this.AddTransition<GetInviteList, InviteList>((int)StateEvent.InviteList);
            // After a failed fetch, the error popup returns to the code popup, where Send can
            // start the fetch again.
            this.AddTransition<GetInviteList, ApiError>((int)StateEvent.ApiError);

            // クエスト招待コードコピー
            this.AddTransition<InviteCodeCopy, InviteCodeConfirm>((int)StateEvent.Finished);

            // クエスト招待コードポップアップ閉じる
            this.AddTransition<CloseInviteCodeConfirm, ExitScene>((int)StateEvent.Finished);

            // エラーポップアップ
            this.AddTransition<ApiError, InviteCodeConfirm>((int)StateEvent.Finished);

            // クエスト招待リストポップアップ
            this.AddTransition<InviteList, SendInvite>((int)StateEvent.SendInvite);
            // An empty selection shows a notice and returns to InviteList, with the list popup
            // still open, instead of sending.
            this.AddTransition<InviteList, NotSelectedUser>((int)StateEvent.NotSelectedUser);
            this.AddTransition<InviteList, CloseInviteList>((int)StateEvent.Finished);

            // クエスト招待リストポップアップ閉じる
            this.AddTransition<CloseInviteList, InviteCodeConfirm>((int)StateEvent.Finished);

            // 招待送信
            this.AddTransition<SendInvite, CloseInviteList>((int)StateEvent.Finished);

            // ユーザー未選択
            this.AddTransition<NotSelectedUser, InviteList>((int)StateEvent.Finished);

            // クエスト招待コードポップアップで戻る
            this.AddTransition<InviteCodeConfirm, CloseInviteCodeConfirm>((int)CpSceneBaseFsm.StateEvent.OnBackKeyDown);

            // クエスト招待リストポップアップで戻る
            this.AddTransition<InviteList, CloseInviteList>((int)CpSceneBaseFsm.StateEvent.OnBackKeyDown);

            // No transition leads back to Initialize, so it runs once per scene start.
            this.SetStartState<Initialize>();
        }

        #endregion  StateTable Initialize Methods

        protected override float GetCanvasDepth()
        {
            return 5f;
        }

        #region  State Classes

        /// <summary>
        /// クエスト招待リストの初期化
        /// </summary>
        protected class Initialize : StateBase
        {
            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                // StartParameter is moved into SceneStartInfo and then cleared, so later states
                // read only SceneStartInfo.
                var fsm = Owner as CpQuestInviteListScene;
                var game_main = fsm.GetGameMain();
                fsm.SceneStartInfo = fsm.StartParameter as CpQuestInviteListScene.CpSceneStartParameter;
                fsm.StartParameter = null;

                // Without a start parameter of this type, WorldData, AreaData and DungeonData stay
                // unset; SendInvite later reads AreaData and DungeonData for its message.
                if (fsm.SceneStartInfo != null)
                {
                    WorldTable.WorldData world_data = null;
                    WorldAreaTable.WorldAreaData area_data = null;
                    WorldDungeonTable.WorldDungeonData dungeon_data = null;
                    game_main.MasterData.FindDungeonId(fsm.SceneStartInfo.DungeonId, out world_data, out area_data, out dungeon_data);

                    fsm.WorldData = world_data;
                    fsm.AreaData = area_data;
                    fsm.DungeonData = dungeon_data;
                }

                // Finished is sent straight from Enter, so this state passes on to
                // InviteCodeConfirm at once.
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit()
            {
            }
        }

        /// <summary>
        /// クエスト招待コードポップアップ
        /// </summary>
        protected class InviteCodeConfirm : StateBase
        {
            CpQuestInviteListScene fsm_ = null;

            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CpQuestInviteListScene;

                // The popup is created only on the first entry; later entries from InviteCodeCopy,
                // ApiError or CloseInviteList reuse the same instance.
                if (fsm_.InviteCodeConfirmPopupUi == null)
                {
                    fsm_.InviteCodeConfirmPopupUi = Instantiate(fsm_.invite_code_confirm_popup_ui_base_);
                    fsm_.AddForeGroundCanvas(fsm_.InviteCodeConfirmPopupUi);
                    fsm_.InviteCodeConfirmPopupUi.Closed();
                }

                // These handlers are removed again in Exit. Without that pairing, each re-entry
                // would add another handler and one click would send the event several times.
                fsm_.InviteCodeConfirmPopupUi.OnClickCopyButtonEvent += OnClick_CopyButton;
                fsm_.InviteCodeConfirmPopupUi.OnClickSendButtonEvent += OnClick_SendButton;
                fsm_.InviteCodeConfirmPopupUi.OnClickCancelButtonEvent += OnClick_CancelButton;

                // SetUp runs on every entry; it replaces its own button listeners, so repeated
                // calls do not stack them.
                fsm_.InviteCodeConfirmPopupUi.SetUp(fsm_.SceneStartInfo.QuestInviteCode, fsm_.SceneStartInfo.RoomLimitNumber);

                // This popup is closed only in CloseInviteCodeConfirm, so on a return from the
                // copy, error or list states it is still open and Open is skipped.
                if (!fsm_.InviteCodeConfirmPopupUi.IsOpened)
                {
                    fsm_.InviteCodeConfirmPopupUi.Open();
                }
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit()
            {
                if (fsm_.InviteCodeConfirmPopupUi != null)
                {
                    fsm_.InviteCodeConfirmPopupUi.OnClickCopyButtonEvent -= OnClick_CopyButton;
                    fsm_.InviteCodeConfirmPopupUi.OnClickSendButtonEvent -= OnClick_SendButton;
                    fsm_.InviteCodeConfirmPopupUi.OnClickCancelButtonEvent -= OnClick_CancelButton;
                }
            }

            /// <summary>
            /// Each button plays a sound and sends one event; the transition table decides the next
            /// state.
            /// </summary>
            void OnClick_CopyButton()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                Fsm.SendEvent((int)StateEvent.InviteCodeCopy);
            }

            void OnClick_SendButton()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                Fsm.SendEvent((int)StateEvent.GetInviteList);
            }

            void OnClick_CancelButton()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                // From this state, Finished leaves the scene through CloseInviteCodeConfirm.
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// クエスト招待リスト取得
        /// </summary>
        protected class GetInviteList : StateBase
        {
            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpQuestInviteListScene;
                // The overlay is hidden at the start of the response callback, on both success and
                // failure.
                fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // UserList is created once and emptied on each fetch, so entries from an earlier
                // fetch are not kept; the same list object is later handed to the list popup.
                if (fsm.UserList == null)
                {
                    fsm.UserList = new List<FollowerInfo>();
                }

                fsm.UserList.Clear();

                // The request callback leaves the request unchanged.
                GenericClient<GetQuestInviteListRequest, GetQuestInviteListResponse>.DoRequest(
                    (request) =>
                    {

                    },
                     (response) =>
                     {
                         fsm.GetCommonLoading().Hide();

                         // A null response, or any result other than SUCCESS, goes to ApiError,
                         // and UserList stays empty.
                         if (response == null || response.result != (int)ApiResult.SUCCESS)
                         {
                             Fsm.SendEvent((int)StateEvent.ApiError);
                         }
                         else
                         {
                             // Server entries are converted with FollowerInfo.Import in server
                             // order, which becomes the display order. If the server returns no
                             // users, the list popup still opens and shows its not-found text.
                             var max_index = response.userList.Count;

                             for (var i = 0; i < max_index; i++)
                             {
                                 var data = response.userList[i];
                                 var info = new FollowerInfo();
                                 info.Import(data);
                                 fsm.UserList.Add(info);
                             }

                             Fsm.SendEvent((int)StateEvent.InviteList);
                         }
                     });
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit() { }
        }

        /// <summary>
        /// クエスト招待コードコピー
        /// </summary>
        protected class InviteCodeCopy : StateBase
        {
            CpQuestInviteListScene fsm_ = null;
            CpCommonPopS1Btn popup_ = null;
            readonly string kClipboardCopyText = "クリップボードにコピーしました";

            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CpQuestInviteListScene;

                // The code is copied on entry; the popup that follows only shows a notice.
                Valvador.NpClipBoard.Save(fsm_.SceneStartInfo.QuestInviteCode);

                // The popup is created on the first entry and kept in this state object for later
                // entries.
                if (popup_ == null)
                {
                    popup_ = Instantiate(fsm_.GetCommonPopS1Btn());
                    fsm_.AddForeGroundCanvas(popup_);
                }

                popup_.SetUp(kClipboardCopyText, "ＯＫ");
                // The handler is added on each Enter and removed in Exit, so one handler is active
                // per visit.
                popup_.OnClickOkEvent += OnClick_PopupOkBtn;
                popup_.Open();
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit()
            {
                if (popup_ != null)
                {
                    popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
                }
            }

            void OnClick_PopupOkBtn()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                // Finished is sent only after Close reports completion, returning to
                // InviteCodeConfirm.
                popup_.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }
        /// <summary>
        /// クエスト招待コードポップアップ閉じる
        /// </summary>
        protected class CloseInviteCodeConfirm : StateBase
        {
            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpQuestInviteListScene;
                // Waits for the close to complete before sending Finished, which moves to
                // ExitScene.
                fsm.InviteCodeConfirmPopupUi.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit() { }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected class ExitScene : StateBase
        {
            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpQuestInviteListScene;

                // The owner's callback is invoked before the scene is popped, and SceneStartInfo
                // is cleared only in the branch that invokes it.
                if (fsm.SceneStartInfo != null)
                {
                    if (fsm.SceneStartInfo.CompleteCallback != null)
                    {
                        fsm.SceneStartInfo.CompleteCallback.Invoke();
                        fsm.SceneStartInfo = null;
                    }
                }

                fsm.PopScene();
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit() { }
        }

        /// <summary>
        /// APIエラーポップアップ.
        /// </summary>
        protected class ApiError : StateBase
        {
            CpQuestInviteListScene fsm_ = null;
            CpCommonPopS1Btn popup_ = null;

            public override void Enter()
            {
                fsm_ = Owner as CpQuestInviteListScene;

                if (popup_ == null)
                {
                    popup_ = Instantiate(fsm_.GetCommonPopS1Btn());
                    fsm_.AddForeGroundCanvas(popup_);
                }

                // The message comes from GetNetworkErrMsg; the response's result code is not shown
                // to the user.
                popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");
                popup_.OnClickOkEvent += OnClick_PopupOkBtn;
                popup_.Open();
            }

            public override void Exit()
            {
                if (popup_ != null)
                {
                    popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
                }
            }

            void OnClick_PopupOkBtn()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                popup_.Close(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }

        /// <summary>
        /// クエスト招待リストポップアップ
        /// </summary>
        protected class InviteList : StateBase
        {
            CpQuestInviteListScene fsm_ = null;
            CpGameMain game_main_ = null;
            CpServerTimeUpdater server_time_updater_ = null;

            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CpQuestInviteListScene;
                game_main_ = fsm_.GetGameMain();
                // The server time is read when the list popup finishes opening and passed to
                // SetRecord as the current date for the cells.
                server_time_updater_ = game_main_.GetComponent<CpServerTimeUpdater>();

                // The scene's selection is reset on every entry, including returns from
                // NotSelectedUser.
                if (fsm_.SelectedUserList == null)
                {
                    fsm_.SelectedUserList = new List<FollowerInfo>();
                }

                fsm_.SelectedUserList.Clear();

                // The popup is created once. SetUp runs only at creation because it builds the
                // table, while SetRecord is what loads the rows.
                if (fsm_.InviteListPopupUi == null)
                {
                    fsm_.InviteListPopupUi = Instantiate(fsm_.invite_list_ui_base_);
                    fsm_.AddForeGroundCanvas(fsm_.InviteListPopupUi.gameObject);
                    fsm_.InviteListPopupUi.SetUp();
                    fsm_.InviteListPopupUi.Closed();
                }

                fsm_.InviteListPopupUi.OnSelectedUserCellEvent += OnSelected_UserCell;
                fsm_.InviteListPopupUi.OnClickSendButtonEvent += OnClick_SendButton;
                fsm_.InviteListPopupUi.OnClickCancelButtonEvent += OnClick_CancelButton;

                // Rows load only when the popup opens, inside the Open completion callback. A
                // return from NotSelectedUser finds the popup still open, so the rows are not
                // reloaded.
                if (!fsm_.InviteListPopupUi.IsOpened)
                {
                    fsm_.InviteListPopupUi.Open(() =>
                    {
                        // kInviteMaxNumber is 5: once 5 users are selected, the popup disables
                        // every unselected cell.
                        fsm_.InviteListPopupUi.SetRecord(fsm_.UserList, server_time_updater_.ServerTime, fsm_.kInviteMaxNumber);
                    });
                }
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit()
            {
                if (fsm_.InviteListPopupUi != null)
                {
                    fsm_.InviteListPopupUi.OnSelectedUserCellEvent -= OnSelected_UserCell;
                    fsm_.InviteListPopupUi.OnClickSendButtonEvent -= OnClick_SendButton;
                    fsm_.InviteListPopupUi.OnClickCancelButtonEvent -= OnClick_CancelButton;
                }
            }

            /// <summary>
            /// Mirrors the popup's own toggle so that SelectedUserList follows the clicks: the
            /// first click adds a user and the second removes them.
            /// </summary>
            void OnSelected_UserCell(FollowerInfo user_info)
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                if (!fsm_.SelectedUserList.Contains(user_info))
                {
                    fsm_.SelectedUserList.Add(user_info);
                }
                else
                {
                    fsm_.SelectedUserList.Remove(user_info);
                }
            }

            void OnClick_SendButton()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                // With no one selected, NotSelectedUser shows a notice and comes back here;
                // otherwise SendInvite sends the messages and then closes the list.
                if (fsm_.SelectedUserList.Count > 0)
                {
                    Fsm.SendEvent((int)StateEvent.SendInvite);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.NotSelectedUser);
                }
            }

            void OnClick_CancelButton()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// クエスト招待リストポップアップ閉じる
        /// </summary>
        protected class CloseInviteList : StateBase
        {
            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpQuestInviteListScene;
                // Cleanup runs after the close completes. ClearRecord empties the popup's table
                // and lists, then both scene lists are cleared, and Finished returns to
                // InviteCodeConfirm.
                fsm.InviteListPopupUi.Close(() =>
                {
                    fsm.InviteListPopupUi.ClearRecord();

                    if (fsm.SelectedUserList != null)
                    {
                        fsm.SelectedUserList.Clear();
                    }

                    if (fsm.UserList != null)
                    {
                        fsm.UserList.Clear();
                    }

                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit() { }
        }

        /// <summary>
        /// 招待送信
        /// </summary>
        protected class SendInvite : StateBase
        {
            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpQuestInviteListScene;
                var chat_client = fsm.GetGameMain().GetComponent<CpChatClientFsm>();
                var room = chat_client.GetDirectChatRoom();

                // One message is sent per selected user. Text 50000 is formatted with the area
                // name, dungeon name and invite code as {0}, {1} and {2}, and sent through the
                // direct chat room to that user's id.
                var user_count = fsm.SelectedUserList.Count;
                for (int i = 0; i < user_count; i++)
                {
                    room.SendMessage(string.Format(TextTablePeer.GetText(50000),
                        fsm.AreaData.AreaName,
                        fsm.DungeonData.WorldDungeonName,
                        fsm.SceneStartInfo.QuestInviteCode),
                        fsm.SelectedUserList[i].UserId);
                }

                // Called once after the loop has passed every message to the room, not once per
                // user.
                chat_client.Force_SendMessage();

                // Finished goes to CloseInviteList, which clears the selection and then returns to
                // the code popup.
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit() { }
        }

        /// <summary>
        /// ユーザー未選択
        /// </summary>
        protected class NotSelectedUser : StateBase
        {
            CpQuestInviteListScene fsm_ = null;
            CpCommonPopS1Btn popup_ = null;

            /// <summary>
            /// 実行開始
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CpQuestInviteListScene;

                if (popup_ == null)
                {
                    popup_ = Instantiate(fsm_.GetCommonPopS1Btn());
                    fsm_.AddForeGroundCanvas(popup_);
                }

                popup_.SetUp(TextTablePeer.GetText(23005), "ＯＫ");
                popup_.OnClickOkEvent += OnClick_PopupOkBtn;
                popup_.Open();
            }

            /// <summary>
            /// 実行終了
            /// </summary>
            public override void Exit()
            {
                if (popup_ != null)
                {
                    popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
                }
            }

            void OnClick_PopupOkBtn()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                popup_.Close(() =>
                {
                    // Finished returns to InviteList, which finds the list popup still open and
                    // keeps its rows.
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }
        #endregion  State Classes
    }
}
