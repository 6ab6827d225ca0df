/*
 * Runs the guild ("link shell") popups of a Unity UI: a searchable list, a detail view with join
 * and cancel, a create-or-update window with withdraw and dissolve, and a member-management window
 * for promoting, kicking and approving applicants. Each screen instantiates a prefab and wires its
 * buttons by transform path through TryFind/TryGetComponent callbacks. It reads or changes server
 * data with GenericClient requests, whose response callbacks hide the loading overlay and usually
 * show a one-button result popup. State lives in fields: attached_scene_ is set by each entry
 * point and read by later callbacks, and ls_name_, ls_info_ and ls_type_ are filled by input
 * events and read by create and update. linkshell_id_ and close_action_ must be set by
 * CreateLinkShellEstablishment before its buttons fire, and ls_mem_context_ is filled by
 * CreateLinkShellMembers for all member actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class LinkShell : MonoBehaviour
	{
		#region Member Variable
		/// <summary>
		/// Page size of each list request: RequestList sends it as request.cnt, together with
		/// current_page_ as request.page.
		/// </summary>
		public const int CellsPerPage = 10;

		/// <summary>
		/// PlayerPrefs key that holds the pending join request. SaveJoinRequest writes it,
		/// LoadJoinRequest reads it, and an empty value means no request is pending.
		/// </summary>
		private const string LinkShellPrefKey = "a4MDjsbU";
		[SerializeField]
		private GameObject		link_shell_list_pop_prefab_;			// ギルドリストポップアッププレハブ
		[SerializeField]
		private GameObject		link_shell_list_cell_prefab_;			// ギルドリストポップアップセルプレハブ
		[SerializeField]
		private GameObject		link_shell_detail_pop_prefab_;			// ギルド詳細プレハブ
		[SerializeField]
		private GameObject		link_shell_create_pop_prefab_;			// ギルド作成ポップアッププレハブ
		[SerializeField]
		private GameObject		link_shell_member_config_pop_prefab_;	// ギルドメンバー管理プレハブ

		/// <summary>
		/// Scene stored by CreateLinkShellList, CreateLinkShellDetail and
		/// CreateLinkShellEstablishment. Callbacks that get no scene parameter use it, such as
		/// RequestList, CellTap, Join and the create/update handlers. Each entry point overwrites
		/// it, so the most recent caller's scene wins.
		/// </summary>
		private CpSceneBaseWithTitlePanelFsm	attached_scene_;		// リンクシェル画面建げたシーンへの参照
		/// <summary>
		/// Taken from the detail response when the update window opens. LinkShellUpdate sends it as
		/// room_id.
		/// </summary>
		private string	ls_id_ = string.Empty;						// リンクシェルID
		/// <summary>
		/// Set only by the name field's onEndEdit in create mode and sent by LinkShellCreate. It
		/// stays empty if editing never ends.
		/// </summary>
		private string	ls_name_ = string.Empty;					// リンクシェル名
		/// <summary>
		/// Set by the introduction field's onEndEdit. Both LinkShellCreate and LinkShellUpdate send
		/// it.
		/// </summary>
		private string	ls_info_ = string.Empty;					// リンクシェルのコメント
		/// <summary>
		/// Holds the dropdown index plus one, so it matches RECRUIT_TYPE, whose values start at 1.
		/// It starts at ANY (2) until the dropdown changes.
		/// </summary>
		private int		ls_type_ = (int)RECRUIT_TYPE.ANY;			// 加入設定

		/// <summary>
		/// Assigned inside the CpDynamicScrollRectRecycle.Create callback. RequestList's response
		/// uses it, which is why the first request is only issued from inside that callback.
		/// </summary>
		private CpDynamicScrollRectRecycle	scroll_list_;				// リンクシェルリスト
		/// <summary>
		/// Found when the list popup is built. Each list response shows it only when there are no
		/// results.
		/// </summary>
		private Text						scroll_list_empty_txt_;		// リンクシェルリスト空の時に表示するテキスト
		/// <summary>
		/// Reset to 0 every time the list popup is created and sent as request.page.
		/// </summary>
		private int							current_page_;				// 現在のページ

		/// <summary>
		/// Replaced as a whole by every list response. CellShow indexes it by each cell's
		/// DataIndex.
		/// </summary>
		private List<LinkShellSummary>		summaries_;					// リンクシェル一覧データ

		/// <summary>
		/// Instance of the create/update popup. close_action_ destroys whatever this field holds
		/// when it runs.
		/// </summary>
		private GameObject			window_;							// 作成画面ウインドウ
		/// <summary>
		/// Embedded summary cell, shared by the detail view (Setup) and the update window.
		/// Whichever builds one last owns this reference, and SetupUpdateWindow fills it.
		/// </summary>
		private LinkShellListCell	ls_cell_;							// リンクシェル一覧で使ってるやつと同じ

		/// <summary>
		/// Copied from GameMain().LinkShell[0] in CreateLinkShellEstablishment, only when that list
		/// is non-empty; otherwise it keeps its earlier value. BelongLS tests it for non-empty.
		/// Withdraw, dissolution and the update-mode detail fetch send it as room_id.
		/// </summary>
		private string					linkshell_id_ = string.Empty;	// 属しているリンクシェルのID
		/// <summary>
		/// Built anew by each CreateLinkShellEstablishment call. It closes and destroys window_,
		/// then reports true to that call's callback. The close buttons use it, and so do create,
		/// update, withdraw and dissolution after their requests.
		/// </summary>
		private Action					close_action_;					// 作成画面クローズ時コールバック
		/// <summary>
		/// Values start at 1 so a Dropdown index n maps to type n+1. WELCOME_NOOB=1, ANY=2,
		/// INVITATION_ONLY=3, NON=4.
		/// </summary>
		enum RECRUIT_TYPE {
			WELCOME_NOOB = 1,
			ANY,
			INVITATION_ONLY,
			NON
		};

		/// <summary>
		/// Compared against own_authority_level and authority_level from server data, and sent as
		/// authority_level in change-authority requests: MEMBER=0, SUB=1, LEADER=2.
		/// </summary>
		private enum LS_Authority {
			MEMBER = 0,
			SUB,
			LEADER
		};

		/// <summary>
		/// State of the member-management popup, held in the field ls_mem_context_. Because it is a
		/// struct, the code reads and writes it through that field, so the lambdas that read
		/// ls_mem_context_ see later changes such as the current selection.
		/// </summary>
		private struct LinkShellMembersContext
		{
			public CpSceneBaseWithTitlePanelFsm	 		scene;
			public CpApplicationPopupUIBase				pop;
			public LinkShellDetailResponse 				detail;
			public CpDynamicScrollRectRecycle			list;
			/// <summary>
			/// Member chosen by tapping a cell. Null means nothing is chosen, and every confirm
			/// method then returns without doing anything. In applicant mode it is a fresh
			/// LinkShellMember that carries only user_id and user_name.
			/// </summary>
			public LinkShellMember						selected_user;
		};

		private LinkShellMembersContext ls_mem_context_ = new LinkShellMembersContext();
		#endregion

		/// =============================================================================
		/// <summary>
		/// リンクシェルイメージプレハブから復元、初期化
		/// </summary>
		public static LinkShell Instantiate()
		{
			// Loads the "UI/LinkShell" prefab from Resources. The instance must carry a LinkShell
			// component, or the return value is null.
			var prefab = (Resources.Load("UI/LinkShell"));
			var obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
			return obj.GetComponent<LinkShell>();
		}

		/// =============================================================================
		/// <summary>
		/// ギルド確定ポップアップ
		/// </summary>
		private void LinkShellConfirm(CpSceneBaseWithTitlePanelFsm scene, string body, Action action)
		{
			// ギルド確定
			CpCommonPopS2Btn confirm = scene.GetCommonPopS2Btn();
			// While the dialog is open, the device back key goes to the scene's back-key handler.
			confirm.TransferBackKeyAction (scene.BackKeyAction);
			// Shared two-button confirmation, used by dissolution, promotion and kick.
			confirm.SetUp("確認", body, "ＯＫ", "キャンセル");
			confirm.OnClickCancelEvent +=()=>
			{
				confirm.Close(()=>
				{
				});
			};
			// The action runs in Close's completion callback, that is, only after OK and after the
			// dialog has finished closing. Cancel only closes.
			confirm.OnClickOkEvent +=()=>
			{
				confirm.Close(()=>
				{
					action();
				});
			};
			confirm.Open(()=>
			{
			});
		}

		#region ギルドリスト
		/// =============================================================================
		/// <summary>
		/// ギルドリスト起動
		/// </summary>
		/// <param name="scene">シーン</param>
		/// <param name="on_close_action">リスト削除通知コールバック</param>
		public GameObject CreateLinkShellList(CpSceneBaseWithTitlePanelFsm scene, Action on_close_action)
		{
			// The page resets on each open, so every new list starts from page 0.
			current_page_ = 0;
			// Stored for the scroll-list callbacks and for RequestList, which take no scene
			// parameter.
			attached_scene_ = scene;

			// ギルドリストの生成
			var window = UnityEngine.Object.Instantiate(link_shell_list_pop_prefab_);
			// This popup component plays the open and close of the list window, and
			// CloseLinkShellList destroys its GameObject.
			var pop = window.GetComponent<CpApplicationPopupUIBase>();

			// ギルドリストを閉じるボタン
			window.transform.TryFind("lsl_win/cgl_0903_win_btn", (t)=>
			{
				t.TryGetComponent<Button>((c)=>
				{
					// Clears any listeners already on the freshly instantiated button, so only
					// this close handler runs.
					c.onClick.RemoveAllListeners();
					c.onClick.AddListener(()=>
					{
						CloseLinkShellList(pop, on_close_action);
					});
				});
			});

			// リストに項目が無い時に表示するテキスト
			window.transform.TryFind("TableView/lsl_empty_tx_var", (t)=>
			{
				t.TryGetComponent<Text>((c)=>
				{
					// Kept for RequestList, which toggles it after each response.
					scroll_list_empty_txt_ = c;
				});
			});

			// ギルド作成ボタン
			window.transform.TryFind ("lsl_win/lsl_btn_new", (t) => {

				// ギルド所属済みなら作成できない
				if( scene.GetGameMain().JoinedLinkShell() )
				{
					// A player who already belongs to a guild gets no create button.
					t.gameObject.SetActive(false);
				}
				else
				{
					t.TryGetComponent<Button>((c)=>
					{
						c.onClick.RemoveAllListeners();
						c.onClick.AddListener(()=>
						{
							// Chain: close and destroy the list, open the create window, and when
							// that window closes, call the caller's on_close_action. The bool
							// reported by the create window is ignored here.
							CloseLinkShellList(pop, ()=>
							{
								CreateLinkShellEstablishment(scene, (end)=>
								{
									on_close_action();
								});
							});
						});
					});
				}
			});

			// リンクシェル検索キーワード入力
			window.transform.TryFind ("lsl_search_btn", (t) => {

				t.TryGetComponent<InputField>((c)=>
				{
					c.onEndEdit.RemoveAllListeners();
					// onEndEdit passes the typed text as the keyword, so a finished edit issues a
					// new request with that word and the current page. The initial load passes
					// string.Empty.
					c.onEndEdit.AddListener(RequestList);
				});
			});

			// ポップアップを開く
			pop.Open(()=>
			{
				// The scroll list is built only after the open animation completes. Building it
				// triggers the first RequestList.
				CreateLinkShellList(window.transform.Find("TableView").gameObject);
			});

			scene.AddForeGroundCanvas(window);

			// Returns at once; the list contents arrive later through the async callbacks.
			return window;
		}

		/// =============================================================================
		/// <summary>
		/// ギルドリストを閉じる
		/// </summary>
		/// <param name="pop">ギルドリストポップアップ</param>
		/// <param name="on_close_action">リスト削除時に通知</param>
		private void CloseLinkShellList(CpApplicationPopupUIBase pop, Action on_close_action)
		{
			// ギルド一覧クローズ
			pop.Close (()=>
			{
				// The popup object is destroyed before the caller is notified, so on_close_action
				// never sees the old window alive.
				Destroy(pop. gameObject);
				on_close_action();
			});
		}

		/// =============================================================================
		/// <summary>
		/// リンクシェルのスクロールリスト作成
		/// </summary>
		/// <param name="attache_point">リスト表示領域</param>
		private void CreateLinkShellList(GameObject attache_point)
		{
			// Create hands back the list through a callback. The cell callbacks are registered
			// before RequestList, so the cells added by its response are already wired.
			CpDynamicScrollRectRecycle.Create(attache_point, link_shell_list_cell_prefab_, (list) =>
			{
				// Stored first, because RequestList's response calls ClearCell and AddCell on this
				// field.
				scroll_list_ = list;
				// 生成後にセルが生成された時のコールバック登録
				scroll_list_.SetCellInstantiateCallback(CellInstantiate);
				scroll_list_.SetCellShowCallback(CellShow);
				scroll_list_.SetCellHideCallback(CellHide);

				// リクエスト発行
				RequestList(string.Empty);
			});
		}

		/// =============================================================================
		/// <summary>
		/// リンクシェルリストセル生成
		/// </summary>
		/// <param name="go">生成オブジェクト</param>
		private void CellInstantiate(GameObject go)
		{
			// Runs once per pooled cell. The tap handler captures the cell component rather than a
			// data row, so a recycled cell opens whatever ID it shows at tap time.
			go.gameObject.TryGetComponent<LinkShellListCell>((c) =>
				{
					go.TryGetComponent<Button>((b)=>
					{
						// タップされた時に詳細を開くコールバック登録
						b.onClick.RemoveAllListeners();
						b.onClick.AddListener(()=>
						{
							// LinkShellListCell is passed where a CpScrollRectRecycleCellBase is
							// expected, so it derives from that base.
							CellTap(c);
						});
					});
				});
		}

		/// =============================================================================
		/// <summary>
		/// セルが画面外に位置して非表示の時
		/// </summary>
		/// <param name="cellbase">非表示になったセル</param>
		private void CellHide(CpScrollRectRecycleCellBase cellbase)
		{
			cellbase.gameObject.TryGetComponent<LinkShellListCell>((c) =>
				{
				});

		}

		/// =============================================================================
		/// <summary>
		/// セルが表示された時
		/// </summary>
		/// <param name="cellbase">表示されたセル</param>
		private void CellShow(CpScrollRectRecycleCellBase cellbase)
		{
			// Ignores cells whose index is past the current data. For example, with 7 summaries
			// only indices 0 to 6 are filled.
			if (cellbase.DataIndex >= summaries_.Count)
			{
				return;
			}
			// Each time a cell comes into view it is refilled from summaries_, so its contents
			// follow the latest response.
			cellbase.gameObject.TryGetComponent<LinkShellListCell>((c) =>
				{
					// データをセットする
					c.Set(summaries_[cellbase.DataIndex]);
				});
		}

		/// =============================================================================
		/// <summary>
		/// セルタップされたら詳細を出す
		/// </summary>
		/// <param name="cellbase">タップされたセル</param>
		private void CellTap(CpScrollRectRecycleCellBase cellbase)
		{
			cellbase.gameObject.TryGetComponent<LinkShellListCell>((c) =>
			{
				// root is left at its default false, so the detail view opened from the list hides
				// its manage and back-to-list buttons.
				CreateLinkShellDetail(attached_scene_, OnCloseDetail, c.ID);
			});
		}

		/// =============================================================================
		/// <summary>
		/// リンクシェル詳細がクローズされた時
		/// </summary>
		private void OnCloseDetail()
		{
		}

		/// =============================================================================
		/// <summary>
		/// リンクシェルリスト要求
		/// </summary>
		/// <param name="key_word">検索キーワード</param>
		private void RequestList(string key_word)
		{
			// The translucent loading overlay covers the screen until the response handler hides
			// it.
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

			GenericClient<LinkShellListRequest, LinkShellListResponse>.DoRequest (
				(request) =>
				{
					request.word = key_word;
					request.page = current_page_;
					// Requests one page of CellsPerPage (10) entries at current_page_.
					request.cnt = CellsPerPage;
				},
				(response) =>
				{
					// Replaces the data before the cells are rebuilt, so CellShow reads the new
					// list.
					summaries_ = response.list;
					scroll_list_.ClearCell();
					// Rebuilds the list with one cell per summary: an empty response gives zero
					// cells.
					scroll_list_.AddCell(summaries_.Count, false);
					// The empty-list text shows only when the response has no entries.
					scroll_list_empty_txt_.gameObject.SetActive(summaries_.Count <= 0);
					attached_scene_.GetCommonLoading().Hide();
				});
		}
		#endregion

		#region リンクシェル加入申請のやりとり
		public void SaveJoinRequest(string room_id)
		{
			// Overwrites any earlier value, so only one pending request is remembered at a time.
			// Saving string.Empty clears it.
			PlayerPrefs.SetString(LinkShellPrefKey, room_id);
			// Writes the preferences to disk now rather than waiting for application exit.
			PlayerPrefs.Save();
		}

		public string LoadJoinRequest()
		{
			// Returns string.Empty when the key has never been written.
			return PlayerPrefs.GetString(LinkShellPrefKey, string.Empty);
		}

		public bool IsJoinRequested()
		{
			string local_data = LoadJoinRequest();
			// True for any stored non-empty value. The same check is used for every guild's detail
			// view, not per room.
			return !string.IsNullOrEmpty(local_data);
		}
		#endregion

		#region 単独で呼ばれて表示するリンクシェル詳細
		/// =============================================================================
		/// <summary>
		/// リンクシェル詳細画面
		/// </summary>
		/// <param name="scene">シーン</param>
		/// <param name="on_close_action">クローズ時に通知するコールバック</param>
		/// <param name="target_ls">詳細を参照したいリンクシェルID</param>
		/// <param name="root">ルートから表示しているか</param>
		public void CreateLinkShellDetail(CpSceneBaseWithTitlePanelFsm scene, Action on_close_action, string target_ls, bool root = false)
		{
			// Replaces the stored scene, because Setup and the join handlers read attached_scene_.
			attached_scene_ = scene;
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

			// ギルド詳細情報を取得
			GenericClient<LinkShellDetailRequest, LinkShellDetailResponse>.DoRequest (
				(request)=>
				{
					request.room_id = target_ls;
				},
				(response)=>
				{
					attached_scene_.GetCommonLoading().Hide();
					// A non-zero result is a failure: an error popup shows the code, and its OK
					// closes it and then runs on_close_action. No detail window is created in that
					// case.
					if( response.result != 0 )
					{
						//取得に失敗
						var compop = attached_scene_.GetCommonPopS1Btn ();
						compop.SetUp("ギルド詳細の取得に失敗[" + response.result + "]", "ＯＫ");
						compop.TransferBackKeyAction (scene.BackKeyAction);
						compop.OnClickOkEvent += ()=>
						{
							compop.Close (on_close_action);
						};
						compop.Open (()=>
						{
						});
					}
					else 
					{
						// Only a successful response (result 0) builds the detail window.
						Setup(scene, response, on_close_action, root);
					}
				}
			);
		}

		/// =============================================================================
		/// <summary>
		/// リンクシェル詳細を閉じる
		/// </summary>
		/// <param name="pop">クローズしたいポップアップ</param>
		/// <param name="on_close_action">クローズ時に通知するアクション</param>
		private void CloseDetail(CpApplicationPopupUIBase pop, Action on_close_action)
		{
			// クローズ
			pop.Close (()=>
			{
				// Destroys the detail popup before notifying, matching CloseLinkShellList.
				Destroy(pop.gameObject);
				on_close_action();
			});
		}

		/// =============================================================================
		/// <summary>
		/// ギルド詳細画面を構築する
		/// </summary>
		private void Setup(CpSceneBaseWithTitlePanelFsm scene, LinkShellDetailResponse detail, Action on_close_action, bool root)
		{
			// ギルド詳細のpop生成
			var window = UnityEngine.Object.Instantiate (link_shell_detail_pop_prefab_);
			// Popup component used by the close, manage and back-to-list buttons and by the member
			// list cells.
			var pop = window.GetComponent<CpApplicationPopupUIBase> ();

			// ギルドに属していた場合は加入申請をリセットする
			if( scene.GetGameMain().JoinedLinkShell() )
			{
				// Membership replaces any pending application, so the stored join request is
				// cleared.
				SaveJoinRequest(string.Empty);
			}

			// ギルド詳細を閉じるボタン
			window.transform.TryFind ("lsdp_btns_1/lsdp_btns1_btn_close", (t)=> {
				
				t.TryGetComponent<Button> ((btn)=>
				{
					btn.onClick.RemoveAllListeners ();
					btn.onClick.AddListener (()=>
					{
						CloseDetail (pop, on_close_action);
					});
				});
			});

			// リンクシェル一覧のセルを配置する
			window.transform.TryFind ("LinkShellListCell_locator", (t) => {

				// リンクシェル一覧セル=>ダウンキャストしてデータ入れ替えて使える
				var list_cell = UnityEngine.Object.Instantiate (link_shell_list_cell_prefab_);
				// Disabling the embedded cell's Button stops it from acting as a list entry that
				// opens another detail on tap.
				list_cell.TryGetComponent<Button> ((c)=>
				{
					c.enabled = false;
				});
				// Passing false keeps the cell's local layout under the locator instead of its
				// world position.
				list_cell.transform.SetParent (t, false);
				ls_cell_ = list_cell.GetComponent<LinkShellListCell> ();
				// リクエスト戻り値用のデータ構造に置き換え
				LinkShellSummary summary = new LinkShellSummary();
				// LinkShellListCell.Set takes a LinkShellSummary, so the detail fields it needs
				// are copied into a new one.
				summary.name = detail.name;
				summary.info = detail.info;
				summary.max_member_cnt = detail.max_member_cnt;
				summary.member_cnt = detail.member_cnt;
				summary.type = detail.type;
				summary.total_pow_ave = detail.total_pow_ave;
				ls_cell_.Set(summary);
			});

			// ギルド管理ボタ
			window.transform.TryFind ("lsdp_conf_btn", (t)=>
			{
				// ギルド無し、又はリンクシェルのIDが違う　又は　自分のギルド画像出ない時
				if( root == false || scene.GetGameMain().JoinedLinkShell() == false || scene.GetGameMain().LinkShell[0] != detail.room_id )
				{
					// Shown only when root is true, the player has joined a guild, and their first
					// guild ID equals detail.room_id. For example, a detail opened from the list
					// (root false) always hides this button.
					t.gameObject.SetActive(false);
				}
				else
				{
					// ギルドメンバー管理画面を出す
					t.TryGetComponent<Button> ((b)=>
					{
						b.onClick.RemoveAllListeners();
						b.onClick.AddListener (()=>
						{
							// Opens the update window over this one. The detail closes only if
							// that window reports true.
							OpenEstablishment (scene, pop, on_close_action);
						});
					});
				}
			});

			// リストへ戻る
			window.transform.TryFind ("lsdp_btn_search", (t)=>{
				// ギルド無し、又はリンクシェルのIDが違う　又は　自分のギルド画像出ない時
				if( root == false || scene.GetGameMain().JoinedLinkShell () == false || scene.GetGameMain().LinkShell[0] != detail.room_id )
				{
					// Same visibility rule as the manage button: the button appears only for the
					// player's own guild opened as root.
					t.gameObject.SetActive (false);
				}
				else
				{
					t.TryGetComponent<Button> ((b)=>
					{
						b.onClick.RemoveAllListeners();
						b.onClick.AddListener (()=>
						{
							// Closes this detail first, then reopens the list with the same
							// on_close_action, so the caller is notified when that list finally
							// closes.
							CloseDetail (pop, ()=> {
								CreateLinkShellList (scene, on_close_action);
							});
						});
					});
				}

			});

			// 加入申請/取消し
			if( attached_scene_.GetGameMain().JoinedLinkShell() )
			{
				// ギルド所属済みの人は加入申請するボタンいらない
				window.transform.TryFind ("lsdp_btnandlist/lsdp_apply", (t)=>{
					// Members of a guild cannot apply anywhere, so the apply area is hidden.
					t.gameObject.SetActive(false);
				});
			}
			else
			{
				// Any stored request puts the button into the "applied" state with a cancel
				// action, whichever guild this detail shows.
				if(IsJoinRequested())
				{
					// 申請済み状態にする
					RequestButtonSetup(window, detail, false);
				}
				else
				{
					// まだ未申請状態にする
					RequestButtonSetup(window, detail, true);
				}
			}

			// 設定
			window.transform.TryFind ("lsdp_btnandlist/lsdp_listcontent_bg/listtitle/lsdp_memberconf_btn", (t)=>{
				// 管理者以外は表示しない
				if( detail.own_authority_level == (int)LS_Authority.MEMBER )
				{
					// Plain members (authority 0) get no settings button. SUB and LEADER do.
					t.gameObject.SetActive(false);
				}
				else
				{
					t.TryGetComponent<Button>((c)=>
					{
						// Activated explicitly so the button shows for SUB and LEADER.
						c.gameObject.SetActive(true);
						c.onClick.RemoveAllListeners();
						c.onClick.AddListener(()=>
						{
							// ギルドメンバー状態管理
							CreateLinkShellMembers(scene, detail);
						});
					});

					t.TryFind("lsmcp_aplistbtn_badge", (badge) => 
					{
						// The badge shows only when there are applicants, with their count as
						// text, e.g. 3 pending gives "3".
						badge.gameObject.SetActive(detail.approval_list.Count > 0);
						badge.TryGetComponentInChildren<Text>((badge_txt) =>
						{
							badge_txt.text = detail.approval_list.Count.ToString();
						});
					});
				}
			});

			// プレイヤーリスト
			pop.Open (()=>
			{
				// The member list is created after the open animation ends.
				CreateMemberList(scene, window, detail);
			});

			// Adds the detail window to the scene's foreground canvas.
			attached_scene_.AddForeGroundCanvas(window);
		}

		/// <summary>
		/// When can_apply is true the button shows "apply" and sends Join. When it is false it shows
		/// "applied" and sends JoinCancel. Both labels are toggled and the listener is replaced, so
		/// calling it again flips the state cleanly.
		/// </summary>
		private void RequestButtonSetup(GameObject window, LinkShellDetailResponse detail, bool can_apply)
		{
			if( can_apply )
			{
				// 加入申請ボタン
				window.transform.TryFind("lsdp_btnandlist/lsdp_apply/lsdp_btn_apply/lsdp_apply_tx1_var", (t)=>{
					t.gameObject.SetActive(true);
				});

				// 加入申請中
				window.transform.TryFind("lsdp_btnandlist/lsdp_apply/lsdp_btn_apply/lsdp_apply_tx2_var", (t)=>{
					t.gameObject.SetActive(false);
				});

				// The button keeps a single listener: the old one is removed before Join is
				// attached.
				window.transform.TryFind("lsdp_btnandlist/lsdp_apply/lsdp_btn_apply", (t)=>{
					t.TryGetComponent<Button>((c)=>{
						c.onClick.RemoveAllListeners();
						c.onClick.AddListener(()=>
						{
							Join(window, detail);
						});
					});
				});

			}
			else
			{
				// 申請済み状態
				window.transform.TryFind("lsdp_btnandlist/lsdp_apply/lsdp_btn_apply/lsdp_apply_tx1_var", (t)=>{
					t.gameObject.SetActive(false);
				});

				window.transform.TryFind("lsdp_btnandlist/lsdp_apply/lsdp_btn_apply/lsdp_apply_tx2_var", (t)=>{
					t.gameObject.SetActive(true);
				});

				// Same button as the apply case, now wired to JoinCancel.
				window.transform.TryFind("lsdp_btnandlist/lsdp_apply/lsdp_btn_apply", (t)=>{
					t.TryGetComponent<Button>((c)=>
					{
						c.onClick.RemoveAllListeners();
						c.onClick.AddListener(()=>
						{
							JoinCancel (window, detail);
						});
					});
				});
			}
		}

		/// <summary>
		/// Opens the create/update window above the detail. When that window reports true, which
		/// close_action_ always passes, the detail closes and its own on_close_action runs.
		/// </summary>
		private void OpenEstablishment(CpSceneBaseWithTitlePanelFsm scene, CpApplicationPopupUIBase pop, Action on_close_action)
		{
			CreateLinkShellEstablishment(scene, (end)=> {
				if (end) {
					CloseDetail (pop, on_close_action);
				}
			});
		}

		private void OpenList(CpSceneBaseWithTitlePanelFsm scene, LinkShellDetailResponse detail)
		{
			CreateLinkShellList(scene, ()=> {
			});
		}

		/// <summary>
		/// Sends a join request for detail.room_id. On success it records the request locally,
		/// flips the button to its cancel state and clears GameMain's LinkShell list. Either way it
		/// shows a result popup.
		/// </summary>
		private void Join(GameObject window, LinkShellDetailResponse detail)
		{
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

			GenericClient<LinkShellJoinRequest, LinkShellJoinResponse>.DoRequest (
				(request) => {
					request.room_id = detail.room_id;
				},
				(response) => {
					attached_scene_.GetCommonLoading().Hide();
					var pop = attached_scene_.GetCommonPopS1Btn ();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					// On failure the scene supplies the message for the result code, and the
					// button and stored state stay unchanged.
					if(response.result != 0)
					{
						pop.SetUp(attached_scene_.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					else
					{
						// 加入申請ポップアップ出して申請状態へ遷移
						SaveJoinRequest(detail.name);
						// Switches the same window's button to the "applied" state, so the next
						// tap cancels.
						RequestButtonSetup(window, detail, false);
						// GameMain's joined-guild list is emptied after a successful application.
						attached_scene_.GetGameMain().LinkShell.Clear();
						// The stored value is detail.name, not the room ID; JoinCancel reads it
						// back for its message.
						pop.SetUp(detail.name + "に加入申請しました", "ＯＫ");
					}
					pop.OnClickOkEvent += ()=>
					{
						pop.Close(()=>
						{
						});
					};
					pop.Open(()=>
					{
					});
				}
			);
		}

		/// <summary>
		/// Cancels the pending join. The request callback sets no fields. On success it clears the
		/// stored request and flips the button back to "apply".
		/// </summary>
		private void JoinCancel(GameObject window, LinkShellDetailResponse detail)
		{
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellJoinCancelRequest, LinkShellJoinCancelResponse>.DoRequest (
				(request) => {
				},
				(response) => {
					attached_scene_.GetCommonLoading().Hide();
					var pop = attached_scene_.GetCommonPopS1Btn ();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if(response.result != 0)
					{
						pop.SetUp(attached_scene_.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					else
					{
						// Read before clearing so the message can name the guild. For example, a
						// stored "Alpha" gives "Alphaへの加入申請を取り消しました".
						string ls_name = LoadJoinRequest();
						SaveJoinRequest(string.Empty);
						RequestButtonSetup(window, detail, true);
						pop.SetUp(ls_name + "への加入申請を取り消しました", "ＯＫ");
					}
					pop.OnClickOkEvent += ()=>
					{
						pop.Close(()=>
						{
						});
					};
					pop.Open(()=>
					{
					});
				}
			);
		}
		#endregion

		#region リンクシェル詳細

		/// =============================================================================
		/// <summary>
		/// リストをスクロールリストで作る
		/// </summary>
		/// <param name="window">ウインドウ</param>
		/// <param name="detail">詳細情報</param>
		private void CreateMemberList(CpSceneBaseWithTitlePanelFsm scene, GameObject window, LinkShellDetailResponse detail)
		{
			// Builds the detail's member list inside the TableView found in the window.
			window.transform.TryFind("lsdp_btnandlist/lsdp_listcontent_bg/TableView", (t) =>
			{
				// Cells come from the "UI/Common/PlayerSummary" prefab, and each new cell gets a
				// PlayerSummary component added at instantiation.
				CpDynamicScrollRectRecycle.Create(t.gameObject, "UI/Common/PlayerSummary", (_list) => {
					_list.SetCellInstantiateCallback((go)=>
					{
						go.AddComponent<PlayerSummary>();
					});
				// Runs inside the Create callback, after the list exists.
				SetupMembersList(scene, window, detail, _list);
				});
			});
		}

		/// =============================================================================
		/// <summary>
		/// メンバー一覧整形
		/// </summary>
		private void SetupMembersList(CpSceneBaseWithTitlePanelFsm scene, GameObject window, LinkShellDetailResponse detail, CpDynamicScrollRectRecycle list)
		{
			// Server time source handed to each PlayerSummary.Show.
			CpServerTimeUpdater time = scene.GetGameMain().GetComponent<CpServerTimeUpdater>();

			// The list is cleared before the show callback is replaced, so no cell keeps a stale
			// binding.
			list.ClearCell();
			list.SetCellShowCallback((cb) => {
				// Skips cells whose index is past member_list.
				if (detail.member_list.Count <= cb.DataIndex)
				{
					return;
				}
				cb.TryGetComponent<PlayerSummary>((ps)=>
				{
					// ギルド詳細情報構成値になるべく寄せる
					LinkShellMember mem = detail.member_list[cb.DataIndex];
					FollowerInfo info = new FollowerInfo();
					info.UserId = mem.user_id;
					info.UserName = mem.user_name;
					info.TotalPow = mem.total_pow;
					info.LastLoginDate = mem.last_login_date;
					info.SetMainJobExp(mem.main_job_exp);
					info.SetSubJobExp(mem.sub_job_exp);
					info.SetUserExp(mem.user_exp);
					info.UserRank = mem.user_rank;
					// condition_status is a bit set: 1 online, 2 follow, 4 follower, 8 scout, 16
					// blacklist. For example, 5 (1+4) gives online and follower, with the others
					// false.
					info.IsOnline = (mem.condition_status & 1) != 0;
					info.IsFollow = (mem.condition_status & 2) != 0;
					info.IsFollower = (mem.condition_status & 4) != 0;
					info.IsScout = (mem.condition_status & 8) != 0;
					info.IsBlacklistUser = (mem.condition_status & 16) != 0;
					// FollowerInfoデータをセット
					ps.Show(info, time.ServerTime, window.GetComponent<CpApplicationPopupUIBase>(), -1, true);
					// ユーザー詳細を表示する
					ps.SetOnClickPlayerSummary((sum)=>
					{
						// Tapping a member opens that user's detail through the scene. mem is
						// captured per show, so it follows the cell's current row.
						scene.ShowUserDetail(mem.user_id, null, false, true, true, null);
					});
				});
			});
			// One cell per member in the detail response.
			list.AddCell(detail.member_list.Count, false);
		}
		#endregion

		#region !ギルド作成ウインドウ
		/// =============================================================================
		/// <summary>
		/// ギルド作成・変更ウインドウ生成
		/// </summary>
		/// <param name="scene">こいつらを貼り付けるシーン</param>
		/// <param name="on_close_action">ウインドウ削除時のアクション</param>
		/// <returns>生成したウインドウ</returns>
		public GameObject CreateLinkShellEstablishment(CpSceneBaseWithTitlePanelFsm scene, Action<bool> on_close_action)
		{
			// Stored for the request handlers below, which use attached_scene_.
			attached_scene_ = scene;

			// The first entry of GameMain's LinkShell list is taken as the player's guild ID.
			var ll = attached_scene_.GetGameMain ().LinkShell;
			if (ll != null && ll.Count > 0) {
				linkshell_id_ = ll [0];
			}

			// popアップ生成
			window_ = UnityEngine.Object.Instantiate (link_shell_create_pop_prefab_);

			// Popup component captured by close_action_ and opened at the end of this method.
			var pop	= window_.GetComponent<CpApplicationPopupUIBase>();

			// ウインドウ顔削除アクション
			close_action_ = new Action(()=>
			{
				// Calls Opened() before Close, paired with the Closed() call below. When Close
				// completes it destroys window_ and reports true.
				pop.Opened();
				pop.Close(()=>
				{
					Destroy(window_.gameObject);
					on_close_action(true);
				});
			}
			);
			// ★かならずいれる
			pop.Closed ();

			// 所属している時は変更画面、していない時は作成画面
			if( BelongLS )
			{
				// メニュー画面表示
				window_.transform.TryFind("lsc_win/lsc_win_title/lsc_title_tx_var", (t)=>
				{
					// Update mode swaps the title: the create title is hidden and the second title
					// shown.
					t.gameObject.SetActive(false);
				});
				window_.transform.TryFind("lsc_win/lsc_win_title/lsc_title_tx_2_var", (t)=>
				{
					t.gameObject.SetActive(true);
				});
				// リストから持ってきたギルドセルを配置する
				window_.transform.TryFind("lsc_win/lsc_detail", (t)=>
				{
					// Shows the detail area and places a non-clickable summary cell in it.
					// SetupUpdateWindow fills that cell later.
					t.gameObject.SetActive(true);
					// リンクシェルリストのセルを配置する
					var list_cell = UnityEngine.Object.Instantiate (link_shell_list_cell_prefab_);
					t.TryFind("LinkShellListCell_locator", (_t)=> {
						list_cell.transform.SetParent (_t, false);
					});
					ls_cell_ = list_cell.GetComponent<LinkShellListCell> ();
					list_cell.TryGetComponent<Button>((c)=>
					{
						c.enabled = false;
					});
				});
				// Shows the update-mode action buttons (dissolution and withdrawal area).
				window_.transform.TryFind("lsc_win/lsc_win_btns_d", (t)=>
				{
					t.gameObject.SetActive(true);
				});
				window_.transform.TryFind("lsc_win/lsc_name", (t)=>
				{
					// The name field is hidden, because update requests carry no name.
					t.gameObject.SetActive(false);
				});
				window_.transform.TryFind("lsc_win/lsc_win_btns_1", (t)=>
				{
					// Hides the create-mode button row and shows the update-mode row below.
					t.gameObject.SetActive(false);
				});
				window_.transform.TryFind("lsc_win/lsc_win_btns_2", (t)=>
				{
					t.gameObject.SetActive(true);
				});
				window_.transform.TryFind("lsc_win/lsc_win_btns_2/lsc_win_btn_close", (t)=>
				{
					t.TryGetComponent<Button>((c)=>
					{
						c.onClick.RemoveAllListeners();
						c.onClick.AddListener(()=>
						{
							// クローズ
							close_action_();
						});
					});
				}
				);
				// OKボタン
				window_.transform.TryFind("lsc_win/lsc_win_btns_2/lsc_win_btn_yes", (t)=>
				{
					t.TryGetComponent<Button>((c)=>
					{
						c.onClick.RemoveAllListeners();
						// OK sends an update using ls_id_, ls_info_ and ls_type_.
						c.onClick.AddListener(LinkShellUpdate);
					});
				}
				);
			}
			else
			{
				// 閉じるボタン
				window_.transform.TryFind("lsc_win/lsc_win_btns_1/lsc_win_btn_no", (t)=>
				{
					t.TryGetComponent<Button>((c)=>
					{
						c.onClick.RemoveAllListeners();
						c.onClick.AddListener(()=>
						{
							close_action_();
						});
					});
				});
				// 確定ボタン
				window_.transform.TryFind("lsc_win/lsc_win_btns_1/lsc_win_btn_yes", (t)=>
				{
					t.TryGetComponent<Button>((c)=>
					{
						c.onClick.RemoveAllListeners();
						// Confirm sends a create request using ls_name_, ls_info_ and ls_type_.
						c.onClick.AddListener(LinkShellCreate);
					});
				});
				// ギルド名(新規作成時のみ入力)
				window_.transform.TryFind("lsc_win/lsc_name/lsc_msg_btn_name_var", (t)=>
				{
					t.TryGetComponent<InputField>((c)=>
					{
						c.onEndEdit.RemoveAllListeners();
						c.onEndEdit.AddListener((name)=>
						{
							// The name is captured only when editing ends. Tapping confirm first
							// sends the previous value.
							ls_name_ = name;
						});
					});
				});
			}

			// ギルド紹介文
			window_.transform.TryFind("lsc_win/lsc_msg_type/lsc_msg_btn_int_var", (t)=>
			{
				t.TryGetComponent<InputField>((c)=>
				{
					c.onEndEdit.RemoveAllListeners();
					c.onEndEdit.AddListener((info)=>
					{
						// Intro text is shared by both modes.
						ls_info_ = info;
					});
				});
			});

			// ギルド登録形式
			window_.transform.TryFind("lsc_win/lsc_msg_type/lsc_type", (t)=>
			{
				t.TryGetComponent<Dropdown>((c)=>
				{
					c.onValueChanged.RemoveAllListeners();
					c.onValueChanged.AddListener((n)=>
					{
						// Picking INVITATION_ONLY is redirected to NON. Traced: n=0 gives 1, n=1
						// gives 2, n=2 becomes 3 and gives 4, n=3 gives 4. Only the stored value
						// changes; the dropdown's shown choice is not touched here.
						if( n + 1 == (int)RECRUIT_TYPE.INVITATION_ONLY )
						{
							// まだないので選ばせない
							n = (int)RECRUIT_TYPE.NON - 1;
						}
						ls_type_ = n+1;
					});
				});
			});


			// Added to the foreground canvas before opening, so the popup is in place whichever
			// branch opens it.
			scene.AddForeGroundCanvas(window_);

			// リンクシェルの作成か変更かのポップアップ開く
			if( BelongLS )
			{
				// リンクシェル情報取得
				attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
				// In update mode the popup opens only after the guild detail for linkshell_id_
				// arrives, because SetupUpdateWindow needs that data.
				GenericClient<LinkShellDetailRequest, LinkShellDetailResponse>.DoRequest (
					(request)=>
					{
						request.room_id = linkshell_id_;
					},
					(response)=>
					{
						attached_scene_.GetCommonLoading().Hide();
						if( response.result != 0 )
						{
							//取得に失敗
							var compop = attached_scene_.GetCommonPopS1Btn ();
							compop.SetUp("Error [" + response.result + "]", "ＯＫ");
							compop.TransferBackKeyAction (attached_scene_.BackKeyAction);
							compop.OnClickOkEvent += ()=>
							{
								// On failure, OK closes the error and then runs close_action_,
								// which destroys the never-opened window and reports true.
								compop.Close (close_action_);
							};
							// Opens the error popup with no completion callback.
							compop.Open ();
						}
						else {
							// Keeps the room ID for LinkShellUpdate.
							ls_id_ = response.room_id;
							SetupUpdateWindow (response);
							pop.Open (()=>
							{
								// After the open completes, the foreground canvas is asked to
								// reorder its UI.
								scene.GetForeGroundCanvas().ReorderUI();
							});
						}
					}
				);
			}
			else
			{
				pop.Open (()=>
				{
					scene.GetForeGroundCanvas().ReorderUI();
				});
			}

			// The window is returned before any update-mode data has arrived.
			return window_;
		}

		/// <summary>
		/// Fills the update window from a detail response. It must run after the update branch of
		/// CreateLinkShellEstablishment has set ls_cell_.
		/// </summary>
		private void SetupUpdateWindow(LinkShellDetailResponse response)
		{
			// 情報を元にポップアップの中身整形
			LinkShellSummary summary = new LinkShellSummary();
			summary.name = response.name;
			summary.info = response.info;
			summary.max_member_cnt = response.max_member_cnt;
			summary.member_cnt = response.member_cnt;
			summary.type = response.type;
			summary.total_pow_ave = response.total_pow_ave;
			// Fills the summary cell with the guild data copied from the response.
			ls_cell_.Set(summary);

			// ギルド解散ボタン
			window_.transform.TryFind("lsc_win/lsc_win_btns_d/btns/lsc_win_btn_dissolution", (t)=>{
				// Only the leader (authority 2) sees the dissolution button.
				if( response.own_authority_level != (int)LS_Authority.LEADER )
				{
					t.gameObject.SetActive(false);
				}
				else
				{
					t.TryGetComponent<Button>((c)=>
					{
						c.onClick.RemoveAllListeners();
						c.onClick.AddListener(LinkShellDissolutionConfirm);
					});
				}
			});
			// ギルド脱退ボタン
			window_.transform.TryFind("lsc_win/lsc_win_btns_d/btns/lsc_win_btn_withdrawal", (t)=>{
				// Withdrawal is wired for every authority level.
				t.TryGetComponent<Button>((c)=>
				{
					c.onClick.RemoveAllListeners();
					c.onClick.AddListener(LinkShellWithdraw);
				});
			});

			// Plain members lose the type/intro settings and the OK button, leaving withdrawal and
			// close.
			if (response.own_authority_level == (int)LS_Authority.MEMBER)
			{
				// メンバーには設定を見せない
				window_.transform.TryFind("lsc_win/lsc_msg_type", (t)=>
				{
					t.gameObject.SetActive(false);
				});
				window_.transform.TryFind("lsc_win/lsc_win_btns_2/lsc_win_btn_yes", (t)=>
				{
					t.gameObject.SetActive(false);
				});
			}
		}

		/// =============================================================================
		/// <summary>
		/// ギルド脱退依頼作成
		/// </summary>
		private void LinkShellWithdraw()
		{
			// Sends a withdraw request for linkshell_id_. The window closes when the response
			// arrives, whatever its result.
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellWithdrawRequest, LinkShellWithdrawResponse>.DoRequest ((request)=>
				{
					request.room_id = linkshell_id_;
				},
				(response)=>
				{
					attached_scene_.GetCommonLoading().Hide();
					// The window closes before the result popup shows, on success and failure
					// alike.
					close_action_();
					var pop = attached_scene_.GetCommonPopS1Btn();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if (response.result == 0) {
						// On success GameMain's joined-guild list is emptied.
						attached_scene_.GetGameMain ().LinkShell.Clear ();
						pop.SetUp ("ギルドから脱退しました", "ＯＫ");
					} else {
						pop.SetUp(attached_scene_.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					pop.OnClickOkEvent += () => {
						pop.Close (() => {
						});
					};
					pop.Open (() => {
					});
				});
		}

		/// =============================================================================
		/// <summary>
		/// ギルド解散確認
		/// </summary>
		private void LinkShellDissolutionConfirm()
		{
			// Asks for confirmation first. LinkShellDissolution runs only after OK and after the
			// dialog has closed.
			LinkShellConfirm (attached_scene_, "ギルドを解散してもよろしいですか？", LinkShellDissolution);
		}

		/// =============================================================================
		/// <summary>
		/// ギルド解散
		/// </summary>
		private void LinkShellDissolution()
		{
			// Unlike withdrawal, the window closes before the request is sent.
			close_action_ ();
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellDissolutionRequest, LinkShellDissolutionResponse>.DoRequest ((request)=>
				{
					request.room_id = linkshell_id_;
				},
				(response)=>
				{
					attached_scene_.GetCommonLoading().Hide();
					var pop = attached_scene_.GetCommonPopS1Btn();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if (response.result == 0) {
						// On success GameMain's joined-guild list is emptied, as after withdrawal.
						attached_scene_.GetGameMain ().LinkShell.Clear ();
						pop.SetUp ("ギルドが解散されました", "ＯＫ");
					} else {
						pop.SetUp(attached_scene_.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					pop.OnClickOkEvent += () => {
						pop.Close (() => {
						});
					};
					pop.Open (() => {
					});
				});
		}

		/// =============================================================================
		/// <summary>
		/// ギルド作成リクエスト
		/// </summary>
		private void LinkShellCreate()
		{
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellCreateRequest, LinkShellCreateResponse>.DoRequest ((request)=>
				{
					// Values come from the input events, so fields never edited keep their initial
					// or earlier values.
					request.name = ls_name_;
					request.info = ls_info_;
					request.type = ls_type_;
				},
				(response)=>
				{
					attached_scene_.GetCommonLoading().Hide();
					// The window closes once the response arrives. Either result then gets a
					// one-button popup.
					close_action_ ();
					var pop = attached_scene_.GetCommonPopS1Btn();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if (response.result == 0) {
						pop.SetUp ("ギルドが設立されました", "ＯＫ");
					} else {
						pop.SetUp(attached_scene_.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					pop.OnClickOkEvent += () => {
						pop.Close (() => {
						});
					};
					pop.Open (() => {
					});
				});
		}

		/// <summary>
		/// Sends ls_id_ with the current intro and type. The name is not part of an update.
		/// </summary>
		private void LinkShellUpdate()
		{
			attached_scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellUpdateRequest, LinkShellUpdateResponse>.DoRequest((request) => {
				request.room_id = ls_id_;
				request.info = ls_info_;
				request.type = ls_type_;
				},
				(response)=>
				{
					attached_scene_.GetCommonLoading().Hide();
					close_action_ ();
					var pop = attached_scene_.GetCommonPopS1Btn();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if (response.result == 0) {
						pop.SetUp ("ギルド情報が更新されました", "ＯＫ");
					} else {
						pop.SetUp(attached_scene_.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					pop.OnClickOkEvent += () => {
						pop.Close (() => {
						});
					};
					pop.Open (() => {
					});
				});
		}
		#endregion

		// 管理画面
		private bool BelongLS{get{return linkshell_id_.Length > 0;}}

		#region ギルドメンバー管理
		/// <summary>
		/// Opens the member-management popup for detail. It stores scene and detail in
		/// ls_mem_context_, which all later member actions read. The detail object is the same
		/// reference the detail window holds, so kicks and approvals change that object too.
		/// </summary>
		public void CreateLinkShellMembers(CpSceneBaseWithTitlePanelFsm scene, LinkShellDetailResponse detail)
		{
			ls_mem_context_.scene = scene;
			ls_mem_context_.detail = detail;
			var window = UnityEngine.Object.Instantiate(link_shell_member_config_pop_prefab_);

			// Stored in the context because the close button and the result handlers reach the
			// popup through it.
			ls_mem_context_.pop = window.GetComponent<CpApplicationPopupUIBase>();

			window.transform.TryFind("lsmcp_win/lsl_win_title/lsmcp_btn_close", (t) =>
			{
				t.TryGetComponent<Button>((c) =>
				{
					c.onClick.RemoveAllListeners();
					c.onClick.AddListener(() =>
					{
						// Closing destroys the window. The context keeps its references until the
						// next call overwrites them.
						ls_mem_context_.pop.Close(()=>
						{
							Destroy(window.gameObject);
						});
					});
				});
			});

			// Called before opening, as in CreateLinkShellEstablishment.
			ls_mem_context_.pop.Closed();
			window.transform.TryFind("lsmcp_list/TableView", (t) =>
			{
				// The list arrives through the Create callback. The toggles and the first contents
				// are set up inside it, once ls_mem_context_.list exists.
				CpDynamicScrollRectRecycle.Create(t.gameObject, "UI/Common/PlayerSummary", (_list) => {
					ls_mem_context_.list = _list;
					ls_mem_context_.list.SetCellInstantiateCallback((go)=>
					{
						go.AddComponent<PlayerSummary>();
					});

					window.transform.TryFind("lsmcp_list_toggle_g/lsmcp_btn_memberlist", (tgl) =>
					{
						tgl.TryGetComponent<Toggle>((c) =>
						{
							// Reacts only when a toggle turns on, so switching tabs rebuilds the
							// list once, for the tab being entered.
							c.onValueChanged.AddListener((b)=>
							{
								if(b)
								{
									SetupMembersDefault();
								}
							});
						});
					});
					window.transform.TryFind("lsmcp_list_toggle_g/lsmcp_btn_appuserlist", (tgl) =>
					{
						tgl.TryGetComponent<Toggle>((c) =>
						{
							c.onValueChanged.AddListener((b)=>
							{
								if(b)
								{
									SetupMembersApplicant();
								}
							});
						});
					});

					// ギルド長で無ければ申請者一覧だけを見せる
					if (ls_mem_context_.detail.own_authority_level != (int)LS_Authority.LEADER)
					{
						// Non-leaders see only applicants: the member tab is hidden, the applicant
						// tab locked, and the content panels swapped from 1 to 2.
						window.transform.TryFind("lsmcp_list_toggle_g/lsmcp_btn_memberlist", (tgl) =>
						{
							tgl.gameObject.SetActive(false);
						});
						window.transform.TryFind("lsmcp_list_toggle_g/lsmcp_btn_appuserlist", (tgl) =>
						{
							tgl.TryGetComponent<Toggle>((c) =>
							{
								c.interactable = false;
							});
						});
						window.transform.TryFind("lsmcp_contents_1", (contents) =>
						{
							contents.gameObject.SetActive(false);
						});
						window.transform.TryFind("lsmcp_contents_2", (contents) =>
						{
							contents.gameObject.SetActive(true);
						});

						SetupMembersApplicant();
					}
					else
					{
						// The leader starts on the member list.
						SetupMembersDefault();
					}
				});

				ls_mem_context_.pop.Open(() =>
				{
				});
			});

			// 副ギルマス変更
			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_1/lsmcp_c1_actionbtns/lsmcp_action_btn_1", (t) =>
			{
				t.TryGetComponent<Button>((btn) => 
				{
					btn.onClick.AddListener(()=>
					{
						// The confirm method returns early when no member is selected.
						LinkShellMemberSubleaderConfirm();
					});
				});
			});

			// ギルマス変更
			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_1/lsmcp_c1_actionbtns/lsmcp_action_btn_2", (t) =>
			{
				t.TryGetComponent<Button>((btn) => 
				{
					btn.onClick.AddListener(()=>
					{
						LinkShellMemberLeaderConfirm();
					});
				});
			});

			// メンバー除名
			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_1/lsmcp_c1_actionbtns/lsmcp_action_btn_3", (t) =>
			{
				t.TryGetComponent<Button>((btn) => 
				{
					btn.onClick.AddListener(()=>
					{
						LinkShellMemberKickConfirm();
					});
				});
			});

			// 申請中バッヂ
			ls_mem_context_.pop.transform.TryFind("lsmcp_list_toggle_g/lsmcp_btn_appuserlist/lsmcp_aplistbtn_badge", (t) =>
			{
				// Badge shows the applicant count and hides at zero.
				t.gameObject.SetActive(ls_mem_context_.detail.approval_list.Count > 0);
				t.TryGetComponentInChildren<Text>((c) =>
				{
					c.text = ls_mem_context_.detail.approval_list.Count.ToString();
				});
			});

			// 加入を認める
			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_2/lsmcp_c2_actionbtns/lsmcp_c2_action_btn_1", (t) =>
			{
				t.TryGetComponent<Button>((btn) => 
				{
					btn.onClick.AddListener(()=>
					{
						LinkShellJoinAllowConfirm();
					});
				});
			});

			// 加入拒否
			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_2/lsmcp_c2_actionbtns/lsmcp_c2_action_btn_2", (t) =>
			{
				t.TryGetComponent<Button>((btn) => 
				{
					btn.onClick.AddListener(()=>
					{
						// Deny uses the same selected_user as the other actions.
						LinkShellJoinDenyConfirm(ls_mem_context_);
					});
				});
			});
			scene.AddForeGroundCanvas(window);
		}

		/// =============================================================================
		/// <summary>
		/// リストをデフォルトで初期化
		/// </summary>
		private void SetupMembersDefault()
		{
			// Rebuilds the list as every member except the viewer. A tap records the tapped member
			// as selected_user.
			CpServerTimeUpdater time = ls_mem_context_.scene.GetGameMain().GetComponent<CpServerTimeUpdater>();
			// Copies the list, so removing the viewer does not touch detail.member_list.
			List<LinkShellMember> members = new List<LinkShellMember>(ls_mem_context_.detail.member_list);

			// The viewer's own entry must be in member_list: FindIndex returns -1 when it is not,
			// and RemoveAt(-1) throws.
			int my_index = members.FindIndex (e => e.user_id == ls_mem_context_.scene.GetGameMain().UserInfo.UserId);
			members.RemoveAt (my_index);
			// Cleared before the show callback is swapped, so no cell keeps the applicant binding.
			ls_mem_context_.list.ClearCell();
			ls_mem_context_.list.SetCellShowCallback((cb) => {
				if (members.Count <= cb.DataIndex)
				{
					return;
				}
				cb.TryGetComponent<PlayerSummary>((ps)=>
					{
						LinkShellMember mem = members[cb.DataIndex];
						FollowerInfo info = new FollowerInfo();
						info.UserId = mem.user_id;
						info.UserName = mem.user_name;
						info.TotalPow = mem.total_pow;
						info.LastLoginDate = mem.last_login_date;
						info.SetMainJobExp(mem.main_job_exp);
						info.SetSubJobExp(mem.sub_job_exp);
						info.SetUserExp(mem.user_exp);
						info.UserRank = mem.user_rank;
						info.IsOnline = (mem.condition_status & 1) != 0;
						info.IsFollow = (mem.condition_status & 2) != 0;
						info.IsFollower = (mem.condition_status & 4) != 0;
						info.IsScout = (mem.condition_status & 8) != 0;
						info.IsBlacklistUser = (mem.condition_status & 16) != 0;
						// FollowerInfoデータをセット
						ps.Show(info, time.ServerTime, ls_mem_context_.pop, -1, true);

						// ユーザーデータを貰う
						ps.SetOnClickPlayerSummary((sum)=>
							{
								// Clears the highlight on every cell, then highlights the tapped
								// one, so only one is marked at a time.
								ls_mem_context_.list.TraverseCells((c)=>
								{
									c.GetComponent<PlayerSummary>().Deselect();
								});
								sum.Selected(0);
								// mem is the member behind this cell, with its server
								// authority_level, which the kick confirm reads.
								ls_mem_context_.selected_user = mem;
							});
					});
			});
			// One cell per member excluding the viewer. For example, 5 members give 4 cells.
			ls_mem_context_.list.AddCell(members.Count, false);

			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_1/lsmcp_c1_nolist_tx_var", (t) =>
			{
				// The "no members" text shows when only the viewer remains.
				t.gameObject.SetActive(members.Count <= 0);
			});

			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_1/lsmcp_c1_list_num", (num) =>
			{
				num.TryFind ("lsmcp_c1_list_num_2_var", (current) => {
					current.TryGetComponent<Text>((c) =>
						{
							// The _2 field shows member_cnt and the _1 field max_member_cnt, both
							// from the server response rather than from the filtered list.
							c.text = ls_mem_context_.detail.member_cnt.ToString();
						});
				});

				num.TryFind("lsmcp_c1_list_num_1_var", (current) =>
					{
						current.TryGetComponent<Text>((c) =>
						{
							c.text = ls_mem_context_.detail.max_member_cnt.ToString();
						});
					});
			});
		}

		/// =============================================================================
		/// <summary>
		/// リストを申請者用に
		/// </summary>
		private void SetupMembersApplicant()
		{
			// Clears the selection, so an action cannot target a member chosen on the other tab.
			ls_mem_context_.selected_user = null;
			CpServerTimeUpdater time = ls_mem_context_.scene.GetGameMain().GetComponent<CpServerTimeUpdater>();
			ls_mem_context_.list.ClearCell();
			ls_mem_context_.list.SetCellShowCallback((cb) => {
				if (ls_mem_context_.detail.approval_list.Count <= cb.DataIndex)
				{
					return;
				}
				cb.TryGetComponent<PlayerSummary>((ps) =>
					{
						// Applicants use the same cell layout as members, with the same
						// condition_status bits.
						LinkShellApplicant mem = ls_mem_context_.detail.approval_list[cb.DataIndex];
						FollowerInfo info = new FollowerInfo();
						info.UserId = mem.user_id;
						info.UserName = mem.user_name;
						info.TotalPow = mem.total_pow;
						info.LastLoginDate = mem.last_login_date;
						info.SetMainJobExp(mem.main_job_exp);
						info.SetSubJobExp(mem.sub_job_exp);
						info.SetUserExp(mem.user_exp);
						info.UserRank = mem.user_rank;
						info.IsOnline = (mem.condition_status & 1) != 0;
						info.IsFollow = (mem.condition_status & 2) != 0;
						info.IsFollower = (mem.condition_status & 4) != 0;
						info.IsScout = (mem.condition_status & 8) != 0;
						info.IsBlacklistUser = (mem.condition_status & 16) != 0;

						// FollowerInfoデータをセット
						ps.Show(info, time.ServerTime, ls_mem_context_.pop, -1, true);

						// ユーザーデータを貰う
						ps.SetOnClickPlayerSummary((sum) =>
							{
								ls_mem_context_.list.TraverseCells((c) =>
									{
										c.GetComponent<PlayerSummary>().Deselect();
									});
								sum.Selected(0);
								// Builds a minimal LinkShellMember holding only the applicant's ID
								// and name, which is all that allow, deny and their messages use.
								ls_mem_context_.selected_user = new LinkShellMember();
								ls_mem_context_.selected_user.user_id = mem.user_id;
								ls_mem_context_.selected_user.user_name = mem.user_name;
							});
					});
			});
			// One cell per applicant; zero gives an empty list.
			ls_mem_context_.list.AddCell(ls_mem_context_.detail.approval_list.Count, false);

			ls_mem_context_.pop.transform.TryFind("lsmcp_contents_2/lsmcp_c2_nolist_tx_var", (t) =>
				{
					// The "no applicants" text shows when approval_list is empty.
					t.gameObject.SetActive(ls_mem_context_.detail.approval_list.Count <= 0);
				});

			// The badge is refreshed here, so it follows changes after allow or deny.
			ls_mem_context_.pop.transform.TryFind("lsmcp_list_toggle_g/lsmcp_btn_appuserlist/lsmcp_aplistbtn_badge", (t) =>
				{
					t.gameObject.SetActive(ls_mem_context_.detail.approval_list.Count > 0);
					t.TryGetComponentInChildren<Text>((c) =>
						{
							c.text = ls_mem_context_.detail.approval_list.Count.ToString();
						});
				});
		}

		/// <summary>
		/// Asks to make the selected member sub-leader. It does nothing without a selection.
		/// </summary>
		private void LinkShellMemberSubleaderConfirm()
		{
			if (ls_mem_context_.selected_user == null)
			{
				return;
			}
			LinkShellConfirm (ls_mem_context_.scene, ls_mem_context_.selected_user.user_name + "をサブリーダーにしますか？", LinkShellMemberSubleader);
		}

		private void LinkShellMemberSubleader()
		{
			ls_mem_context_.scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellChangeAuthorityRequest, LinkShellChangeAuthorityResponse>.DoRequest (
				(request) => {
					request.room_id = ls_mem_context_.detail.room_id;
					request.user_id = ls_mem_context_.selected_user.user_id;
					// Requests authority SUB (1) for the selected user.
					request.authority_level = (int)LS_Authority.SUB;
				},
				(response) => {
					ls_mem_context_.scene.GetCommonLoading().Hide();
					var pop = ls_mem_context_.scene.GetCommonPopS1Btn ();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if(response.result != 0)
					{
						pop.SetUp(ls_mem_context_.scene.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					else
					{
						// The success message names the user still held in selected_user.
						pop.SetUp(ls_mem_context_.selected_user.user_name + "がサブリーダーになりました", "ＯＫ");
					}
					pop.OnClickOkEvent += ()=>
					{
						pop.Close(()=>
						{
						});
					};
					pop.Open(()=>
					{
					});
				}
			);
		}

		/// <summary>
		/// Asks to make the selected member leader. It does nothing without a selection.
		/// </summary>
		private void LinkShellMemberLeaderConfirm()
		{
			if (ls_mem_context_.selected_user == null)
			{
				return;
			}
			LinkShellConfirm (ls_mem_context_.scene, ls_mem_context_.selected_user.user_name + "をリーダーにしますか？", LinkShellMemberLeader);
		}

		private void LinkShellMemberLeader()
		{
			ls_mem_context_.scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellChangeAuthorityRequest, LinkShellChangeAuthorityResponse>.DoRequest (
				(request) => {
					request.room_id = ls_mem_context_.detail.room_id;
					request.user_id = ls_mem_context_.selected_user.user_id;
					// Requests authority LEADER (2) for the selected user.
					request.authority_level = (int)LS_Authority.LEADER;
				},
				(response) => {
					ls_mem_context_.scene.GetCommonLoading().Hide();
					var pop = ls_mem_context_.scene.GetCommonPopS1Btn ();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if(response.result != 0)
					{
						pop.SetUp(ls_mem_context_.scene.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					else
					{
						pop.SetUp(ls_mem_context_.selected_user.user_name + "がリーダーになりました", "ＯＫ");
					}
					pop.OnClickOkEvent += ()=>
					{
						pop.Close(()=>
						{
						});
					};
					pop.Open(()=>
					{
					});
				}
			);
		}

		/// <summary>
		/// Chooses the wording from the selected member's authority: MEMBER gets a removal prompt,
		/// any other level a demotion prompt. Both confirm the same kick request.
		/// </summary>
		private void LinkShellMemberKickConfirm()
		{
			if (ls_mem_context_.selected_user == null)
			{
				return;
			}

			if(ls_mem_context_.selected_user.authority_level == (int)(LS_Authority.MEMBER))
			{
				LinkShellConfirm (ls_mem_context_.scene, ls_mem_context_.selected_user.user_name + "を除名しますか？", LinkShellMemberKick);
			}
			else
			{
				LinkShellConfirm (ls_mem_context_.scene, ls_mem_context_.selected_user.user_name + "を降格しますか？", LinkShellMemberKick);
			}
		}

		/// <summary>
		/// Sends a kick for the selected user. On success it drops that user from
		/// detail.member_list and rebuilds the member list.
		/// </summary>
		private void LinkShellMemberKick()
		{
			ls_mem_context_.scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellMemberKickRequest, LinkShellMemberKickResponse>.DoRequest (
				(request) => {
					request.room_id = ls_mem_context_.detail.room_id;
					request.user_id = ls_mem_context_.selected_user.user_id;
				},
				(response) => {
					ls_mem_context_.scene.GetCommonLoading().Hide();
					var pop = ls_mem_context_.scene.GetCommonPopS1Btn ();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if(response.result != 0)
					{
						pop.SetUp(ls_mem_context_.scene.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					else
					{
						pop.SetUp(ls_mem_context_.selected_user.user_name + "を除名しました", "ＯＫ");
						// Finds the kicked member by user_id in the shared detail object and
						// removes it there.
						var item = ls_mem_context_.detail.member_list.Find ((e)=>{
							return e.user_id == ls_mem_context_.selected_user.user_id;
						});
						ls_mem_context_.detail.member_list.Remove (item);
						// Rebuilds from the updated list. The old selected_user object is kept,
						// though it is no longer listed.
						SetupMembersDefault();
					}
					pop.OnClickOkEvent += ()=>
					{
						pop.Close(()=>
						{
						});
					};
					pop.Open(()=>
					{
					});
				}
			);

		}

		/// <summary>
		/// Asks to approve the selected applicant with its own two-button dialog, which has a
		/// different title from LinkShellConfirm. The request runs only after OK and after the
		/// dialog has closed.
		/// </summary>
		private void LinkShellJoinAllowConfirm()
		{
			if (ls_mem_context_.selected_user == null)
			{
				return;
			}
			// ギルド申請
			CpCommonPopS2Btn confirm = ls_mem_context_.scene.GetCommonPopS2Btn();
			confirm.TransferBackKeyAction (ls_mem_context_.scene.BackKeyAction);
			confirm.SetUp("リンシェルメンバーの追加", ls_mem_context_.selected_user.user_name + "の加入を許可しますか？", "ＯＫ", "キャンセル");
			confirm.OnClickCancelEvent +=()=>
			{
				confirm.Close(()=>
					{
					});
			};
			confirm.OnClickOkEvent +=()=>
			{
				confirm.Close(()=>
					{
						LinkShellJoinAllow ();
					});
			};
			confirm.Open(()=>
				{
				});

		}
		/// <summary>
		/// Sends approval for the selected user. On success the applicant moves from approval_list
		/// into member_list and the applicant view is rebuilt.
		/// </summary>
		private void LinkShellJoinAllow()
		{
			ls_mem_context_.scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellJoinAllowRequest, LinkShellJoinAllowResponse>.DoRequest (
				(request) => {
					request.room_id = ls_mem_context_.detail.room_id;
					request.user_id = ls_mem_context_.selected_user.user_id;
				},
				(response) => {
					ls_mem_context_.scene.GetCommonLoading().Hide();
					var pop = ls_mem_context_.scene.GetCommonPopS1Btn ();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if(response.result != 0)
					{
						pop.SetUp(ls_mem_context_.scene.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					else
					{
						pop.SetUp(ls_mem_context_.selected_user.user_name + "がリンクシェルに加入しました", "ＯＫ");

						// Looks the applicant up by user_id, because selected_user holds only the
						// ID and name.
						var item = ls_mem_context_.detail.approval_list.Find (
							(e) => {
								return e.user_id == ls_mem_context_.selected_user.user_id;
							});
						ls_mem_context_.detail.approval_list.Remove (item);

						// Copies the applicant's fields into a new member entry, so the member tab
						// shows the newcomer without a refetch. authority_level is left at its
						// default.
						LinkShellMember member = new LinkShellMember();
						member.user_id = item.user_id;
						member.user_name = item.user_name;
						member.user_exp = item.user_exp;
						member.user_rank = item.user_rank;
						member.total_pow = item.total_pow;
						member.last_login_date = item.last_login_date;
						member.condition_status = item.condition_status;
						member.main_job_id = item.main_job_id;
						member.main_job_exp = item.main_job_exp;
						member.sub_job_id = item.sub_job_id;
						member.sub_job_exp = item.sub_job_exp;
						ls_mem_context_.detail.member_list.Add (member);

						// Rebuilding the applicant view also clears the selection and updates the
						// badge.
						SetupMembersApplicant ();
					}
					pop.OnClickOkEvent += ()=>
					{
						pop.Close(()=>
							{
							});
					};
					pop.Open(()=>
						{
						});
				}
			);

		}

		/// <summary>
		/// Same flow as the approval confirm, but the OK button leads to LinkShellJoinDeny.
		/// </summary>
		private void LinkShellJoinDenyConfirm(LinkShellMembersContext context)
		{
			if (ls_mem_context_.selected_user == null)
			{
				return;
			}
			// ギルド申請
			CpCommonPopS2Btn confirm = ls_mem_context_.scene.GetCommonPopS2Btn();
			confirm.TransferBackKeyAction (ls_mem_context_.scene.BackKeyAction);
			confirm.SetUp("リンシェルメンバーの追加", ls_mem_context_.selected_user.user_name + "の加入を拒否しますか？", "ＯＫ", "キャンセル");
			confirm.OnClickCancelEvent +=()=>
			{
				confirm.Close(()=>
					{
					});
			};
			confirm.OnClickOkEvent +=()=>
			{
				confirm.Close(()=>
					{
						LinkShellJoinDeny ();
					});
			};
			confirm.Open(()=>
				{
				});

		}

		/// <summary>
		/// Sends a denial for the selected user. On success the applicant is removed from
		/// approval_list and the view rebuilt.
		/// </summary>
		private void LinkShellJoinDeny()
		{
			ls_mem_context_.scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<LinkShellJoinDenyRequest, LinkShellJoinDenyResponse>.DoRequest (
				(request) => {
					request.room_id = ls_mem_context_.detail.room_id;
					request.user_id = ls_mem_context_.selected_user.user_id;
				},
				(response) => {
					ls_mem_context_.scene.GetCommonLoading().Hide();
					var pop = ls_mem_context_.scene.GetCommonPopS1Btn ();
					pop.TransferBackKeyAction (attached_scene_.BackKeyAction);
					if(response.result != 0)
					{
						pop.SetUp(ls_mem_context_.scene.GetNetworkErrMsg(response.result), "ＯＫ");
					}
					else
					{
						pop.SetUp(ls_mem_context_.selected_user.user_name + "のリンクシェル加入を拒否しました", "ＯＫ");

						var item = ls_mem_context_.detail.approval_list.Find (
							e => {
								return e.user_id == ls_mem_context_.selected_user.user_id;
							});
						// Removing by the found object drops only that applicant, and nothing is
						// added to member_list.
						ls_mem_context_.detail.approval_list.Remove (item);
						SetupMembersApplicant ();
					}
					pop.OnClickOkEvent += ()=>
					{
						pop.Close(()=>
							{
							});
					};
					pop.Open(()=>
						{
						});
				}
			);
		}

		/// =============================================================================
		/// <summary>
		/// ギルド管理ウインドウ
		/// </summary>
		/// <param name="context">ウインドウ参照構造</param>
		private void SetupLinkShellMembers(LinkShellMembersContext context)
		{
			context.pop.Open(()=>
			{
			});
		}
		#endregion
	}
}
