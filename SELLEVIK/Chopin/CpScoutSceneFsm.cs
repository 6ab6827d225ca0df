/*
 * Runs the scout screen as a two-state machine. Initialize creates the screen from the prefab,
 * hooks the back key and sends Next to move into Main. Main.Enter looks up the text and list nodes
 * under scout_top_, wires the mail, LINE and Twitter buttons, sets up the tab bar, loads the
 * invite details and fades in. Switching to the LIST tab fetches the scouted users into
 * scouted_users_, and the recycling list reads that list by each cell's DataIndex. An SNS button
 * asks the server for a URL, shows a confirm popup, and then opens the external app or page. The
 * game-main flag FollowUpdateListFlg is cleared when Main is entered, is checked when a user
 * detail closes to decide whether to refetch, and is set again in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin{
    public partial class CpScoutSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Next is the only local event. Initialize sends it, and the table in InitStateTableImpl_
        /// maps it to the Initialize→Main transition.
        /// </summary>
        private enum StateEvent
        {
            Next = 0,
        }

        /// <summary>
        /// Set in the inspector. Each pass through Initialize instantiates a fresh copy of it into
        /// scout_top_.
        /// </summary>
        [SerializeField]
        private GameObject prefab_scout_top_;
        /// <summary>
        /// The live instance of the prefab. Main.Enter returns early when it is null, and every
        /// Find path in Main is relative to its transform.
        /// </summary>
        private GameObject scout_top_;

        protected class Initialize : StateBase
        {
            public override void Enter()
            {
                // Runs once when the scene starts or is entered again through Resume: builds the
                // title panel and the scout prefab, hooks the back key, then moves straight to
                // Main.
                CpScoutSceneFsm scene = Owner as CpScoutSceneFsm;
                scene.InstantiateTitlePanel();
                // The copy is parented into the scene canvas through AddUI so that it is drawn
                // with the title panel.
                scene.scout_top_ = GameObject.Instantiate( scene.prefab_scout_top_ );
                scene.Canvas.AddUI(scene.scout_top_);

                scene.ChangeTitlePanel("スカウト");

                // The action in place before this scene is captured so that the handler can put it
                // back before leaving, instead of staying installed after the scene changes.
                var cachedBackAction = scene.BackKeyAction.GetCurrentAction();
                scene.BackKeyAction.SetBackKeyAction(()=>
                {
                    scene.BackKeyAction.SetBackKeyAction(cachedBackAction);
                    scene.PlaySE( CpSoundEnum.kCancelSoundId );
                    scene.FadeOut(()=>
                    {
                        // The scene switch runs inside the FadeOut callback, so it happens only
                        // once the fade calls back.
                        scene.ChangeScene("Other");
                    });
                });

                scene.SceneTitleBinderScript.Open();

                // Sent from Enter itself, so Initialize hands over to Main at once and Main.Enter
                // runs next.
                Fsm.SendEvent((int)StateEvent.Next);
            }


            public override void Exit()
            {
            }


            public override bool Event(int event_id)
            {
                return false;
            }


            public override void Update()
            {
            }
        }

        protected class Main : StateBase
        {
			/// <summary>
			/// The placeholder inside a scout message's Description. Each SNS handler replaces it
			/// with the URL returned by the server.
			/// </summary>
			static readonly string replace_code_ = "{scout_url}";
            
            /// <summary>
            /// These values go to the server as req.st in GetScoutURL. Because LINE is 1, the
            /// others follow as FACEBOOK 2, TWITTER 3 and MAIL 4.
            /// </summary>
            public enum SNSTYPE
            {
                LINE = 1,
                FACEBOOK,
                TWITTER,
                MAIL,
            }

            /// <summary>
            /// SEND is 0 and LIST is 1, matching the tab index passed to OnClickTab. Only LIST
            /// triggers loading.
            /// </summary>
            private enum TABTYPE
            {
                SEND,
                LIST
            }

            /// <summary>
            /// Starts at 0 (SEND), is passed to tab.Setup as the initially selected tab, and lets
            /// OnClickTab ignore a repeat click on the current tab.
            /// </summary>
            int current_tab_;
            /// <summary>
            /// Both the click callback and the show callback read this list by cell DataIndex. It
            /// must therefore always hold as many entries as the cells added with AddCell, in the
            /// same order.
            /// </summary>
            List<FollowerInfo> scouted_users_ = new List<FollowerInfo>();
            /// <summary>
            /// Assigned only inside the Create callback, so it can still be null when a response
            /// arrives; SetupScoutUsersList checks for that.
            /// </summary>
            CpDynamicScrollRectRecycle ps_list_;

            /// <summary>
            /// Captured from CpServerTimeUpdater each time the LIST tab is opened. Each cell uses
            /// it to work out how long ago an offline user last logged in.
            /// </summary>
            long server_time_;

            GameObject nouser_tx_var_;
            Text ticket_1_now_tx_var;
            Text ticket_1_max_tx_var;
            Text ticket_2_now_tx_var;
            Text ticket_2_max_tx_var;
            Text joined_count_text_var;
            Text follow_max_tx_var;
            Image scoutimg_var_;
            Text tx1_var_;
            Text tx2_var_;

            public override void Enter()
            {
                CpScoutSceneFsm scene = Owner as CpScoutSceneFsm;

                // Without the instance, no Find path can resolve, so everything is skipped,
                // including the FadeIn.
                if(scene.scout_top_ == null)
                {
                    return;
                }

                Transform ps_list = scene.scout_top_.transform.Find("content/tab_content_header/header_1/PlayerSummaryList");
                // Cleared on entry so that a later true value means something changed while a user
                // detail was open; the detail-close callback below then refetches the list.
                scene.GetGameMain().FollowUpdateListFlg = false;
                // Builds a recycling scroll list under PlayerSummaryList that uses the
                // "UI/Common/PlayerSummary" cell. The callback receives the list and installs how
                // cells are created and shown.
                CpDynamicScrollRectRecycle.Create(ps_list.gameObject, "UI/Common/PlayerSummary",
                (CpDynamicScrollRectRecycle list) =>
                {
                    ps_list_ = list;

                    list.SetCellInstantiateCallback((GameObject gameobject) =>
                    {
                        // AddComponent runs PlayerSummary.Awake, which binds the cell's child
                        // references before any Show call.
                        var ps = gameobject.AddComponent<PlayerSummary>();
                        ps.SetOnClick((CpScrollRectRecycleCellBase cell) =>
                        {
                            // DataIndex is read at click time, so a recycled cell always resolves
                            // to the row it currently shows.
                            var info = scouted_users_[cell.DataIndex];
                            scene.ShowUserDetail(info.UserId , null , false , true ,true, ()=>
                            {
                                scene.PlaySE(CpSoundEnum.kOkSoundId);
                                // When the flag was set while the detail was open, it is cleared
                                // and the list is emptied and fetched again from the server.
                                if (scene.GetGameMain().FollowUpdateListFlg) {
                                    scene.GetGameMain().FollowUpdateListFlg = false;
                                    scouted_users_.Clear();
                                    SetupScoutUsersList();
                                }
                            });
                        });
                    });
                    // Runs whenever a cell is shown for a row. The list itself is passed as the
                    // owner that PlayerSummary.Show uses to load the job icon.
                    list.SetCellShowCallback((CpScrollRectRecycleCellBase cell) =>
                    {
                        PlayerSummary summary_cell = cell as PlayerSummary;
                        var info = scouted_users_[summary_cell.DataIndex];
                        summary_cell.Show(info, server_time_, list );
                    });
                }, true);

                // Keys are button GameObject names. Buttons whose names are not in this map keep
                // whatever listeners they already have.
                Dictionary<string, Action<Button>> button_actions = new Dictionary<string, Action<Button>>()
                {
                    { "mail", ( Button btn ) => {
                        btn.onClick.AddListener( OnClickMailButton );
                    } },
                    { "line", ( Button btn ) => {
                        btn.onClick.AddListener( OnClickLineButton );
                    } },
                    { "twitter", ( Button btn ) => {
                        btn.onClick.AddListener( OnClickTwitterButton );
                    } },
                };


                var buttons = scene.scout_top_.GetComponentsInChildren< Button >();
                foreach( var btn in buttons)
                {
                    if ( ! button_actions.ContainsKey( btn.name ))
                    {
                        continue;
                    }
                    
                    // RemoveAllListeners clears only listeners added from code, not persistent
                    // ones set in the inspector, before the single handler from the map is added.
                    btn.onClick.RemoveAllListeners();
                    button_actions[btn.name]( btn );
                }
                nouser_tx_var_ = scene.scout_top_.transform.Find("content/tab_content_header/header_1/scroll_area_bg/nouser_tx_var").gameObject;
                ticket_1_now_tx_var = scene.scout_top_.transform.Find("content/tab_content_header/header_1/st_1_ticket_1/ticket_1_now_tx_var").GetComponent<Text>();
                ticket_1_max_tx_var = scene.scout_top_.transform.Find("content/tab_content_header/header_1/st_1_ticket_1/ticket_1_max_tx_var").GetComponent<Text>();
                // The second group sits under st_1_ticket_2 but uses the same child names as the
                // first group.
                ticket_2_now_tx_var = scene.scout_top_.transform.Find("content/tab_content_header/header_1/st_1_ticket_2/ticket_1_now_tx_var").GetComponent<Text>();
                ticket_2_max_tx_var = scene.scout_top_.transform.Find("content/tab_content_header/header_1/st_1_ticket_2/ticket_1_max_tx_var").GetComponent<Text>();
                joined_count_text_var = scene.scout_top_.transform.Find("content/tab_content_header/header_1/st_1_follow/joined_count_text_var").GetComponent<Text>();
                follow_max_tx_var = scene.scout_top_.transform.Find("content/tab_content_header/header_1/st_1_follow/follow_max_tx_var").GetComponent<Text>();
                scoutimg_var_ = scene.scout_top_.transform.Find("content/tab_content_header/header_0/txbg/mask/content/scoutimg_var").GetComponent<Image>();
                tx1_var_ = scene.scout_top_.transform.Find("content/tab_content_header/header_0/txbg/mask/content/tx1_var").GetComponent<Text>();
                tx2_var_ = scene.scout_top_.transform.Find("content/tab_content_header/header_0/txbg/mask/content/tx2_var").GetComponent<Text>();

                // The tab bar is optional. Without it, OnClickTab is never called and the users
                // list is never loaded.
                CpTab tab = scene.scout_top_.GetComponentInChildren<CpTab>();
                if(tab)
                {
                    tab.Setup( OnClickTab, current_tab_);
                }

                //招待文を表示する
                SetupInviteInfo();

                // SetupInviteInfo has already hidden scout_top_, so the fade runs over the loading
                // overlay while the invite request is still pending.
                scene.FadeIn();
                scene.AbleDestroy();
            }

            void SetRequest(GetInviteInfoRequest res)
            {

            }

            /// <summary>
            /// Hides the screen and shows the loading overlay during the request. scout_top_
            /// becomes visible again only inside the LoadSprite callback, so after an error result
            /// the screen stays hidden behind the error popup.
            /// </summary>
            public void SetupInviteInfo()
            {
                CpScoutSceneFsm scene = Owner as CpScoutSceneFsm;
                scene.scout_top_.SetActive(false);
                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // SetRequest is the request builder and adds no fields.
                GenericClient<GetInviteInfoRequest, GetInviteInfoResponse >.DoRequest(SetRequest, (GetInviteInfoResponse res) =>
                {
                    scene.GetCommonLoading().Hide();

                    if (res.result != CpExceptionCode.NoException)
                    {
                        var error_msg = scene.GetNetworkErrMsg(res.result);
                        var popup = scene.GetNewCommonPopS1Btn(error_msg, "ＯＫ");
                        popup.OnClickOkEvent += () =>
                        {
                            scene.PlaySE(CpSoundEnum.kOkSoundId);
                            popup.Close();
                        };
                        popup.Open(() => { });
                        return;
                    }

                    Map59_inviteInfo invite_info = res.inviteInfo;

                    // Both server values are Unix timestamps, converted by CpGlobalTime to JST.
                    // The format below prints month, day and hour without leading zeros and
                    // minutes with two digits.
                    DateTime time_stamp_open = CpGlobalTime.convertJSTDateTimeFromUnixtimeStamp(invite_info.open_date_time);
                    DateTime time_stamp_close = CpGlobalTime.convertJSTDateTimeFromUnixtimeStamp(invite_info.close_date_time);

                    tx1_var_.text = time_stamp_open.ToString("yyyy/M/d H:mm") + " ～ " + time_stamp_close.ToString("yyyy/M/d H:mm");
                    // The five invite fields are joined with newlines, and a newline is also added
                    // after the last one.
                    tx2_var_.text = invite_info.name + "\n" + invite_info.title + "\n" + invite_info.message + "\n" + invite_info.notice +  "\n" + invite_info.notice_message + "\n";

                    scene.LoadSprite(invite_info.img_path, (Sprite[] sprites) =>
                    {
                        // An empty sprite array leaves the previous image in place, but the screen
                        // is still made visible.
                        if (sprites.Length > 0)
                        {
                            scoutimg_var_.overrideSprite = sprites[0];
                        }

                        scene.scout_top_.SetActive(true);
                    });
                } , true );
            }


            public override void Exit()
            {
            }


            public override bool Event(int event_id)
            {
                return false;
            }

            //-----------------------------------------------
            void OnClickTab(int index, GameObject target)
            {
                CpScoutSceneFsm scene = Owner as CpScoutSceneFsm;

                // A click on the tab that is already current does nothing, not even play a sound.
                if(current_tab_ == index)
                {
                    return;
                }
                current_tab_ = index;
                scene.PlaySE(CpSoundEnum.kOkSoundId);
                switch( index )
                {
                    // Opening LIST refetches the list every time and refreshes server_time_ first,
                    // so the login ages are computed against the time of that switch.
                    case (int)TABTYPE.LIST:
                        server_time_ = scene.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime;
                        SetupScoutUsersList();
                        break;

                    default:
                        break;
                }

            }


            /// <summary>
            /// Requests the scouted users and refreshes the list and the counter texts from the
            /// response.
            /// </summary>
            void SetupScoutUsersList()
            {
                CpScoutSceneFsm scene = Owner as CpScoutSceneFsm;
                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GetScoutedUsersRequest, GetScoutedUsersResponse >.DoRequest( ( GetScoutedUsersRequest res) =>
                {
                }, delegate( GetScoutedUsersResponse res )
                {
                    scene.GetCommonLoading().Hide();
                    // On a null response, only the overlay is hidden. The list and counters keep
                    // their previous content.
                    if ( res == null )
                    {
                        return;
                    }
                    // Everything is reset before the result is checked, so after an error the list
                    // is empty and every counter shows "-".
                    scouted_users_.Clear();
                    if( ps_list_ != null )
                    {
                        ps_list_.ClearCell();
                    }
                    ticket_1_now_tx_var.text = "-";
                    ticket_1_max_tx_var.text = "-";
                    ticket_2_now_tx_var.text = "-";
                    ticket_2_max_tx_var.text = "-";
                    joined_count_text_var.text = "-";
                    follow_max_tx_var.text = "-";
                    if (res.result != CpExceptionCode.NoException)
                    {
                            var error_msg = scene.GetNetworkErrMsg(res.result);
                            var popup = scene.GetNewCommonPopS1Btn(error_msg, "ＯＫ");
                            popup.OnClickOkEvent += () =>
                            {
                                scene.PlaySE( CpSoundEnum.kOkSoundId );
                                popup.Close();
                            };
                             popup.Open(() => { });
                        return;
                    }
                    int number = res.userList.Count;
                    // The "no users" node is shown only when the response holds 0 users.
                    nouser_tx_var_.SetActive(number <= 0);

                    ticket_1_now_tx_var.text = res.user_normal_gift_count.ToString();
                    ticket_1_max_tx_var.text = res.normal_gift_max_number.ToString();
                    ticket_2_now_tx_var.text = res.user_scout_gift_count.ToString();
                    ticket_2_max_tx_var.text = res.scout_gift_max_number.ToString();
                    joined_count_text_var.text = res.follow_number.ToString();
                    follow_max_tx_var.text = res.follow_max.ToString();

                    // Entries are converted in server order, so index i here matches cell
                    // DataIndex i after AddCell.
                    foreach ( var data in res.userList )
                    {
                        FollowerInfo info = new FollowerInfo();
                        info.Import(data);
                        scouted_users_.Add(info);
                    }

                    if( ps_list_ != null )
                    {
                        // The list is cleared again before AddCell, so the cell count equals
                        // exactly the users added above. For example, 3 users give cells 0, 1 and
                        // 2.
                        ps_list_.ClearCell();
                        ps_list_.AddCell(res.userList.Count);
                    }

                } ,true );

            }

            /// <summary>
            /// Sends the scout content type as ct and the SNS kind as st. Only on a NoException
            /// result does the returned URL reach Confirm, which in turn passes it to the button's
            /// action; on any other result Confirm is not called.
            /// </summary>
            void GetScoutURL( SNSTYPE type, string txt, Action< string >action )
            {
                CpScoutSceneFsm scene = Owner as CpScoutSceneFsm;

                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient< ScoutURLRequest, ScoutURLResponse >.DoRequest(( ScoutURLRequest req ) =>
                {
                    req.ct = (int)ContentTypeId.Scout;
                    req.st = (int)type;
                }, delegate( ScoutURLResponse res )
                {
                    scene.GetCommonLoading().Hide();
                    if ( res.result != CpExceptionCode.NoException )
                    {
                        var error_msg = scene.GetNetworkErrMsg(res.result);
                        scene.GetNewCommonPopS1Btn(error_msg, "ＯＫ");
                        return;
                    }
                    Confirm(txt, action, res.url);
                } , true );

            }

            /// <summary>
            /// Shows a two-button confirm popup and routes the back key to the same close path as
            /// Cancel. OK runs action with the URL, and both paths restore the back action that was
            /// current before the popup.
            /// </summary>
            void Confirm( string txt, Action< string >action, string url )
            {
                CpScoutSceneFsm scene = Owner as CpScoutSceneFsm;
                scene.PlaySE( CpSoundEnum.kOkSoundId );
                var popup = scene.GetNewCommonPopS2Btn( "確認", txt, "起動する","キャンセル" );
                // Must be read before SetBackKeyAction(closeAction) below, or it would capture
                // closeAction itself and the previous handler could not be restored.
                var cachedBackAction = scene.BackKeyAction.GetCurrentAction();
                popup.OnClickOkEvent += () => {
                    scene.BackKeyAction.SetBackKeyAction(cachedBackAction);
                    scene.PlaySE( CpSoundEnum.kOkSoundId );
                    action( url );
                    popup.Close();
                };
                Action closeAction = ()=>
                {
                    scene.BackKeyAction.SetBackKeyAction(cachedBackAction);
                    scene.PlaySE( CpSoundEnum.kCancelSoundId );
                    popup.Close();
                };
                scene.BackKeyAction.SetBackKeyAction(closeAction);
                popup.OnClickCancelEvent += closeAction;
                // The popup is opened only if it is not already open.
                if(!popup.IsOpened)
                {
                    popup.Open(()=>{});
                }
            }

            void OnClickMailButton()
            {
                GetScoutURL( SNSTYPE.MAIL, "Mailを起動します", (string url ) =>
                {
                    // Mail uses the row with SnsType.None. When no row matches, the subject and
                    // body stay empty.
                    var message = ScoutMessageTablePeer.GetBySnsType( EnumDefine.SnsType.None );
                    string subject = string.Empty;
                    string body = string.Empty;
                    if(message != null)
                    {
                        subject = message.Title;
                        body = message.Description.Replace(replace_code_, url);
                    }
                    string to = string.Empty;

                    // EscapeDataString percent-encodes reserved characters and spaces, so the
                    // subject and body cannot break the mailto query. Because to is empty, the
                    // mail client opens with no recipient.
                    subject = System.Uri.EscapeDataString(subject);
                    body = System.Uri.EscapeDataString(body);

                    Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" +  body);
                });
            }

            void OnClickLineButton()
            {
                GetScoutURL( SNSTYPE.LINE, "LINEを起動します",  (string url ) =>
                {
                    var message = ScoutMessageTablePeer.GetBySnsType( EnumDefine.SnsType.Line );
                    string body = string.Empty;
                    if(message != null)
                    {
                        body += message.Description.Replace(replace_code_, url);
                    }
                    // The LINE text is URL-encoded as UTF-8 and appended as the query of the share
                    // URL.
                    Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(body, System.Text.Encoding.UTF8));
                });
            }

            void OnClickTwitterButton()
            {
                GetScoutURL( SNSTYPE.TWITTER, "Twitterを起動します", (string url ) =>
                {
                    var message = ScoutMessageTablePeer.GetBySnsType( EnumDefine.SnsType.Twitter );
                    string body = string.Empty;
                    if(message != null)
                    {
                        body += message.Description.Replace(replace_code_, url);
                    }
                    // Twitter receives the message as the text parameter of the tweet intent URL.
                    Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(body));
                });

            }
        }//Main

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Leaves the flag true after the scene is destroyed. Main.Enter clears it again on the
            // next entry.
            GetGameMain().FollowUpdateListFlg = true;
        }

        protected override void InitStateTableImpl_()
        {
            state_machine_.AddTransition<Initialize,    Main>               ((int)StateEvent.Next);
            state_machine_.SetStartState<               Initialize>         ();
            // Any Resume event restarts the scene at Initialize, whatever state it is in.
            state_machine_.AddAnyTransition<            Initialize>         ((int)CpSceneBaseFsm.StateEvent.Resume);
        }


        protected override float GetCanvasDepth()
        {
            return 5f;
        }
    }
}
