/*
 * Runs a scene, driven by a table of state transitions, in which a player browses party
 * recruitments for a quest, joins one as a guest or posts one as host, and waits in a lobby until
 * the party moves on. Each nested state class reaches the scene through Owner. It reads and writes
 * the shared SelectData, MemberListResponse and SelectIndex, and moves on by sending StateEvent
 * values or kBackKeyEvent, often passing a member-list response or a bool as the transition
 * parameter. API states wrap GenericClient requests and route on the result. Popup states load a
 * prefab once, keep it, and send events from its callbacks. The caller's ContentFinderSceneParam
 * picks the entry path and receives the outcome through Callback or RecruitCallback, usually after
 * PreExit has released the canvas and popped the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {

/// <summary>
/// コンテンツファインダーシーン
/// </summary>
public class ContentFinderSceneFsm : CpSceneBaseWithTitlePanelFsm
{
	/// <summary>
	/// Result codes passed to ContentFinderSceneParam.Callback as an int: Failed is -1, Success 0
	/// and Cancel 1. PreExit passes Cancel with finder id -1 when the player backs out. The lobby
	/// states pass a literal 0 together with the current finder id.
	/// </summary>
	public enum CALLBACK_CODE {
		Failed = -1,
		Success, // 接続成功
		Cancel, // キャンセル
	}


	/// <summary>
	/// 次ステート
	/// </summary>
	public enum NEXT_STATE {
		/// <summary>
		/// クエスト選択からの募集から
		/// </summary>
		Default = 0,
		/// <summary>
		/// クエスト選択から
		/// </summary>
		Recruiting,
		/// <summary>
		/// クエスト一覧から
		/// </summary>
		DungeonList,
	}

	/// <summary>
	/// Events sent into the state machine. Their int values run from Finished 0 up to Cancel 7, so
	/// kBackKeyEvent at -100 never collides with any of them. The same event leads to different
	/// states depending on the current state, as the table in InitStateTableImpl_ shows.
	/// </summary>
	private enum StateEvent {
		Finished, // イベント終了
		Next, // 次へ
		Recruit, // 募集へ
		Back, // 戻る
		Reload, // リロード
		DungeonList, // ダンジョン一覧
		Recovery, // 回復
		Cancel,  //キャンセル
	}

	/// <summary>
	/// 戻る操作のイベント
	/// </summary>
	private const int kBackKeyEvent = -100;


	/// <summary>
	/// 送られてきたパラメーター
	/// </summary>
	public class ContentFinderSceneParam {

		/// <summary>
		/// Chooses the first route after loading in InitializeState. Recruiting goes straight to
		/// the host's recruit form, and DungeonList loads the recruitment list for WorldAreaID and
		/// WorldDungeonID. Any other value starts at the quest list. Many later states also branch
		/// on whether this is DungeonList.
		/// </summary>
		public ContentFinderSceneFsm.NEXT_STATE NextState {
			get;
			set;
		}

		/// <summary>
		/// Copied into SelectData on the DungeonList route, and used again to restore SelectData
		/// after a host cancels or the application quits. ApiRecruitState sends WorldDungeonID from
		/// here rather than from SelectData.
		/// </summary>
		public int WorldAreaID {
			get;
			set;
		}

		public int WorldDungeonID {
			get;
			set;
		}

		public bool	IsHost {
			get;
			set;
		}

		/// <summary>
		/// Invoked with a CALLBACK_CODE value, or 0, and a user finder id when the scene finishes;
		/// every call site checks it for null first. RecruitCallback is reached only through the
		/// lobby Next helpers, and only when Callback is also set and ReRecruitment is true.
		/// </summary>
		public System.Action<int,int> Callback;
		public System.Action<int,int> RecruitCallback;
	}

	/// <summary>
	/// 募集人数
	/// </summary>
	public const int kRecruitingNum = 4;

	/// <summary>
	/// 募集リストポップアップ
	/// </summary>
	public RecruitingQuestListPopup UIRecruitingQuestListPopup 
	{
		get;
		set;
	}

	/// <summary>
	/// 募集一覧ポップアップ
	/// </summary>
	public RecruitmentListPopup	UIRecruitmentListPopup
	{
		get;
		set;
	}

	/// <summary>
	/// 参加するポップアップ
	/// </summary>
	public RecruitingJoinPartyPopup UIJoinPartyPopup
	{
		get;
		set;
	}

	/// <summary>
	/// Advanced every frame by Update, and set back to zero by ApiRecruitingListState each time a
	/// fresh member list is passed on.
	/// </summary>
	public float ElapsedTime
	{
		get;
		set;
	}

	/// <summary>
	/// Set true when the player starts a new recruitment from the recruitment list, and cleared
	/// whenever InitializeState or RecruitingListState enters. The lobby Next helpers use it to
	/// choose RecruitCallback over Callback.
	/// </summary>
	public bool ReRecruitment
	{
		get;
		set;
	}

	/// <summary>
	/// Created once in InitializeState and shared by every state for one-button error notices. Each
	/// state adds its own OK handler and removes it on close or in Exit, so a handler from another
	/// state does not fire.
	/// </summary>
	public CpCommonPopS1Btn CommonPopup
	{
		get;
		set;
	}

	public CpCommonPopS2Btn CommonPopupS2Btn
	{
		get;
		set;
	}

	/// <summary>
	/// ユーザーの選択情報
	/// </summary>
	public UserSelectData SelectData
	{
		get;
		set;
	}

	/// <summary>
	/// ジョブアイコン群
	/// </summary>
	public List<JobIconData> JobIconContainer
	{
		get;
		set;
	}

	/// <summary>
	/// ジョブカテゴリジョブアイコン群
	/// </summary>
	public List<JobIconData> JobCategoryIconContainer
	{
		get;
		set;
	}

	public List<JobCategory> JobCategoryContainer
	{
		get;
		set;
	}

	/// <summary>
	/// Member list from which a row was last picked in RecruitingListState. States reached without
	/// that response as the transition parameter, for example after Back from a detail popup, fall
	/// back to this copy.
	/// </summary>
	public ContentsFinderRecruitmentMemberListResponse MemberListResponse
	{
		get;
		set;
	}

	/// <summary>
	/// Index into recruitList of the recruitment the player picked. RecruitState,
	/// RecruitingJoinState and both detail states index recruitList with it, so it must stay valid
	/// for whichever list they read.
	/// </summary>
	public int SelectIndex
	{
		get;
		set;
	}

	/// <summary>
	/// Registers every edge from a state and an event to a state, plus the start state. Guest path:
	/// InitializeState, ApiQuestListState, RecruitingQuestState, ApiRecruitingListState,
	/// RecruitingListState, RecruitingJoinState, ApiJoinPartyState, GuestLobbyState. Host path:
	/// InitializeState with Recruit, or RecruitingListState with Next through ReRecruitState, then
	/// RecruitState, ApiRecruitState, LobbyState and LobbyGoCheckState. Any event a state sends
	/// needs a matching edge here from that state.
	/// </summary>
	protected override void InitStateTableImpl_()
	{
		state_machine_.AddTransition<InitializeState, ApiQuestListState>((int)StateEvent.Finished);
		state_machine_.AddTransition<ApiQuestListState, RecruitingQuestState>((int)StateEvent.Finished);
		state_machine_.AddTransition<RecruitingQuestState, ApiRecruitingListState>((int)StateEvent.Finished);
		state_machine_.AddTransition<ApiRecruitingListState, RecruitingListState>((int)StateEvent.Finished);
		state_machine_.AddTransition<RecruitingListState, RecruitingJoinState>((int)StateEvent.Finished);
		state_machine_.AddTransition<RecruitingJoinState, ApiJoinPartyState>((int)StateEvent.Finished);
		state_machine_.AddTransition<ApiJoinPartyState, GuestLobbyState>((int)StateEvent.Finished);
		// BackGuestLobbyState and BackLobbyState both send Back with a bool parameter.
		// ApiCancelState unboxes it to decide whether to return to RecruitState as host or to
		// ApiRecruitingListState as guest.
		state_machine_.AddTransition<BackGuestLobbyState, ApiCancelState>((int)StateEvent.Back);
		state_machine_.AddTransition<ApiCancelState, ApiRecruitingListState>((int)StateEvent.Cancel);
		state_machine_.AddTransition<RecoveryState, RecruitingJoinState>((int)StateEvent.Back);
		state_machine_.AddTransition<BackRecruitingListState, ApiQuestListState>((int)StateEvent.Back);
		state_machine_.AddTransition<BackRecruitingJoinState, ApiRecruitingListState>((int)StateEvent.Back);
		state_machine_.AddTransition<ApiJoinPartyState, ApiRecruitingListState>((int)StateEvent.Back);
		state_machine_.AddTransition<RecruitingListState, ApiRecruitingListState>((int)StateEvent.Reload);
		state_machine_.AddTransition<InitializeState, RecruitState>((int)StateEvent.Recruit);
		state_machine_.AddTransition<RecruitState, RecruitDeteilState>((int)StateEvent.Finished);
		state_machine_.AddTransition<RecruitState, ApiRecruitState>((int)StateEvent.Next);
		state_machine_.AddTransition<RecruitDeteilState, RecruitState>((int)StateEvent.Back);
		state_machine_.AddTransition<ApiRecruitState, RecruitState>((int)StateEvent.Back);
		state_machine_.AddTransition<ApiRecruitState, LobbyState>((int)StateEvent.Finished);
		state_machine_.AddTransition<LobbyState, LobbyGoCheckState>((int)StateEvent.Next);
		state_machine_.AddTransition<ApiUpdateRecruitState, LobbyState>((int)StateEvent.Finished);
		state_machine_.AddTransition<LobbyState, ApiCancelState>((int)StateEvent.Back);
		state_machine_.AddTransition<ApiCancelState, RecruitState>((int)StateEvent.Back);
		state_machine_.AddTransition<InitializeState, ApiRecruitingListState>((int)StateEvent.DungeonList);
		state_machine_.AddTransition<RecruitingJoinState, ApiCancelState>((int)StateEvent.Cancel);
		state_machine_.AddTransition<RecruitingJoinState, RecruitState>((int)StateEvent.Next);
		state_machine_.AddTransition<RecruitState, ApiRecruitState>((int)StateEvent.Recruit);
		state_machine_.AddTransition<RecruitState, RecruitingJoinState>((int)StateEvent.Reload);
		state_machine_.AddTransition<ApiRecruitState, ApiRecruitingListState>((int)StateEvent.Reload);
		state_machine_.AddTransition<RecruitingListState, ReRecruitState>((int)StateEvent.Next);
		state_machine_.AddTransition<ReRecruitState, RecruitingListState>((int)StateEvent.Reload);
		state_machine_.AddTransition<ReRecruitState, ReRecruitDeteilState>((int)StateEvent.Finished);
		state_machine_.AddTransition<ReRecruitState, ApiRecruitState>((int)StateEvent.Next);
		state_machine_.AddTransition<ReRecruitState, ApiRecruitState>((int)StateEvent.Recruit);
		state_machine_.AddTransition<ReRecruitDeteilState, ReRecruitState>((int)StateEvent.Back);
		// Back-key edges: kBackKeyEvent from each popup state leads to a matching Back state. That
		// state closes its UI and then sends Back, sends Reload or exits through PreExit.
		state_machine_.AddTransition<RecruitingQuestState, BackRecruitingQuestState>(kBackKeyEvent);
		state_machine_.AddTransition<RecruitingListState, BackRecruitingListState>(kBackKeyEvent);
		state_machine_.AddTransition<RecruitingJoinState, BackRecruitingJoinState>(kBackKeyEvent);
		state_machine_.AddTransition<GuestLobbyState, BackGuestLobbyState>(kBackKeyEvent);
		state_machine_.AddTransition<RecruitState, BackRecruitState>(kBackKeyEvent);
		state_machine_.AddTransition<RecruitDeteilState, BackRecruitDeteilState>(kBackKeyEvent);
		state_machine_.AddTransition<BackRecruitDeteilState, RecruitState>((int)StateEvent.Back);
		state_machine_.AddTransition<LobbyState, BackLobbyState>(kBackKeyEvent);
		state_machine_.AddTransition<BackLobbyState, ApiCancelState>((int)StateEvent.Back);
		state_machine_.AddTransition<LobbyGoCheckState, BackLobbyGoCheckState>(kBackKeyEvent);
		state_machine_.AddTransition<BackLobbyGoCheckState, LobbyState>((int)StateEvent.Back);
		state_machine_.SetStartState<InitializeState>();
	}

	/// <summary>
	/// Keeps the base scene updating and adds each frame's delta time to ElapsedTime in seconds.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		ElapsedTime += Time.deltaTime;
	}

	/// <summary>
	/// ジョブIDを表示用の値に変換
	/// </summary>
	public int Change(int job_id, ref bool is_job)
	{
		// Maps the listed special ids to small display values and passes any other id through,
		// flagging it as a real job through is_job. Trace: 10000 gives 2 with is_job false, 0
		// gives 0, and -1 gives -1, also false; 57 gives 57 with is_job true. is_job is reset to
		// false first, so a caller's earlier value never survives.
		int result = 0;
		is_job = false;
		switch(job_id) {
		case -1:
			result = -1;
			break;
		case 10001:
			result = 1;
			break;
		case 10000:
			result = 2;
			break;
		case 10002:
			result = 3;
			break;
		case 0:
			result = 0;
			break;
		default:
			result = job_id;
			is_job = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Leaves the scene. The canvas is released and the scene popped before Callback runs, so the
	/// caller is notified only after this scene is off the stack. StartParameter must be a
	/// ContentFinderSceneParam, since param is dereferenced without a null check.
	/// </summary>
	private void PreExit(CALLBACK_CODE code, int finder_id)
	{
		ReleaseCanvas();
		PopScene();
		ContentFinderSceneParam param = StartParameter as ContentFinderSceneParam;
		if(param.Callback != null) {
			param.Callback((int)code, finder_id);
		}
	}

	/// <summary>
	/// Handler for job icons in list and entrance cells. cell_id picks the recruitment and id picks
	/// a member slot, with a negative id meaning the host. Trace: id 2 reads
	/// memmberList[2].join_user_id, and id -1 reads recruitList[cell_id].user_id. A user id of 0 or
	/// below shows nothing.
	/// </summary>
	private void OnClickJobIcon(int cell_id, int id)
	{
		// Falls back to the stored MemberListResponse when the current transition carried no
		// member list.
		var chk_data = state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
		if(chk_data == null) {
			chk_data = MemberListResponse;
		}
		int user_id = 0;
		if(id >= 0) {
			user_id = chk_data.recruitList[cell_id].memmberList[id].join_user_id;
		} else {
			user_id = chk_data.recruitList[cell_id].user_id;
		}
		if(user_id <= 0) {
			return;
		}
		ShowUserDetail(user_id, null, false, false, true, null);
	}

	/// <summary>
	/// Pops only when the mini user detail scene is on top, so calling it with no detail open
	/// leaves this scene in place; the static Opened flag is cleared either way.
	/// </summary>
	private void HideUserDetail()
	{
		ICpScene top_scene = GetGameMain().TopScene;
		if((top_scene as CpMiniUserDetailSceneFsm) != null) {
			PopScene();
		}
		CpMiniUserDetailSceneFsm.Opened = false;
	}

	/// <summary>
	/// Unity calls this when the application quits. If SelectData holds a finder id above zero, a
	/// cancel request is sent for it, and the response resets SelectData to the start parameters
	/// with the finder id cleared.
	/// </summary>
	private void OnApplicationQuit()
	{
		if(SelectData.UserFinderID > 0) {
			GenericClient<ContentsFinderCancelRecruitmentPartyRequest, ContentsFinderCancelRecruitmentPartyResponse>
				.DoRequest( (request) => {
					request.user_finder_id = SelectData.UserFinderID;
			},  (response) => {
				ContentFinderSceneParam param = StartParameter as ContentFinderSceneParam;
				SelectData.WorldAreaID = param.WorldAreaID;
				SelectData.WorldDungeonID = param.WorldDungeonID;
				SelectData.UserFinderID = 0;
			}, true);
		}
	}

	/// <summary>
	/// Choices the player has made, shared across states: the quest area and dungeon, the
	/// recruitment being viewed or owned (UserFinderID, zero when none), the room to join, the
	/// recruitment text and the per-slot job lists.
	/// </summary>
	public class UserSelectData
	{
		/// <summary>
		/// Both lists start with kRecruitingNum zero entries, four in all, one per party slot, so
		/// code that indexes slots 0 to 3 works before any selection is made.
		/// </summary>
		public UserSelectData() {
			SelectJobId = new List<int>(kRecruitingNum);
			Use = new List<int>(kRecruitingNum);
			for (int i = 0; i < kRecruitingNum; ++ i) {
				SelectJobId.Add(0);
				Use.Add(0);
			}
		}

		public int	WorldAreaID
		{
			get;
			set;
		}

		public int	WorldDungeonID
		{
			get;
			set;
		}

		public int	RecruitNumber
		{
			get;
			set;
		}

		public int	UserFinderID
		{
			get;
			set;
		}

		public string	JoinRoomName
		{
			get;
			set;
		}

		/// <summary>
		/// Job requested for each slot; ApiRecruitState sends this list as recruitJobIdList. Use
		/// holds, per slot, the job of a member who has already joined, or 0 for an open slot.
		/// </summary>
		public List<int>	SelectJobId
		{
			get;
			set;
		}

		public List<int>	Use
		{
			get;
			set;
		}

		public string	Description
		{
			get;
			set;
		}

		public long	CloseDateTime
		{
			get;
			set;
		}
	}

	/// <summary>
	/// One job under a job category, built by SetupJobCategory from master data.
	/// </summary>
	public class JobCategory
	{
		public int category_id_ = 0;
		public int job_id_ = 0;
		public string job_name_ = string.Empty;
		public JobCategory(int category_id, int job_id, string name) {
			category_id_ = category_id;
			job_id_ = job_id;
			job_name_ = name;
		}
	}

	/// <summary>
	/// Sprite and labels for one icon. Job entries carry the job id, and category entries carry 0
	/// in job_id_.
	/// </summary>
	public class JobIconData
	{
		public Sprite	sprite_ = null;
		public int		job_id_ = -1;
		public int		job_category_id_ = -1;
		public string text_ = string.Empty;

		public JobIconData(Sprite sp, int id, int category_id, string text) {
			sprite_ = sp;
			job_id_ = id;
			job_category_id_ = category_id;
			text_ = text;
		}
	}

	/// <summary>
	/// 初期化ステート
	/// </summary>
	protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;

		private int job_icon_count_ = 0;

		/// <summary>
		/// Replaces all shared containers and SelectData, so each run through this state starts
		/// clean. The two common popups are created only the first time and are then attached to
		/// the foreground canvas again. The loading overlay stays up until the last job icon
		/// finishes loading in Load.
		/// </summary>
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			fsm_.JobIconContainer = new List<JobIconData>();
			fsm_.JobCategoryIconContainer = new List<JobIconData>();
			fsm_.JobCategoryContainer = new List<JobCategory>();
			fsm_.SelectData = new UserSelectData();
			
			fsm_.ReRecruitment = false;
			
			if (fsm_.CommonPopup == null) {
				fsm_.CommonPopup = UnityEngine.GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
			}
			fsm_.AddForeGroundCanvas(fsm_.CommonPopup);
			
			if (fsm_.CommonPopupS2Btn == null) {
				fsm_.CommonPopupS2Btn = UnityEngine.GameObject.Instantiate(fsm_.GetCommonPopS2Btn());
			}
			fsm_.AddForeGroundCanvas(fsm_.CommonPopupS2Btn);

			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent,CpCommonLoading.CpStateTextType.Loading);

			SetupJobCategory();
			LoadJobCategoryIcon();
		}

		/// <summary>
		/// Builds JobCategoryContainer by pairing each category with every sorted job whose
		/// JobCategoryId matches, in category order and then in job order.
		/// </summary>
		private void SetupJobCategory() {
			var sortJobs = JobTablePeer.GetSortedJobList();
			var categories = fsm_.GetMasterData().JobCategoryTable.GetAllData;
			foreach (var category in categories)
			{
				foreach (var job in sortJobs)
				{
					if(category.JobCategoryId == job.JobCategoryId) {
						ContentFinderSceneFsm.JobCategory data  = new ContentFinderSceneFsm.JobCategory(category.job_category_id_,job.JobId,job.JobName);
						fsm_.JobCategoryContainer.Add(data);
					}
				}
			}
		}

		private void LoadJobCategoryIcon() {

			// Counts finished category sprite loads, starting at -1. A category icon is added when
			// the counter equals that category's JobCategoryId, so the pairing follows the order
			// in which loads complete rather than the order of the loop.
			job_icon_count_ = -1;

			var data = fsm_.GetMasterData().JobCategoryTable.GetAllData;

			foreach (var job in data)
			{
				fsm_.LoadSprite(job.ThumbPath, (Sprite[] sps) => {

					foreach (var category_data in fsm_.GetMasterData().JobCategoryTable.GetAllData) {
						if(job_icon_count_ == category_data.JobCategoryId) {
							ContentFinderSceneFsm.JobIconData job_data =
								new ContentFinderSceneFsm.JobIconData(sps[0], 0, category_data.JobCategoryId,category_data.JobCategoryName);
							fsm_.JobCategoryIconContainer.Add(job_data);
						}
					}
					job_icon_count_ ++;
					// Trace with three categories: after the third callback the counter is 2, 3
					// equals 2 + 1, and job icon loading starts. With an empty table no callback
					// runs and LoadJobIcon is not reached.
					if(data.Count == job_icon_count_+1) {
						 LoadJobIcon();
					}
                    
                });
			}
		}

		/// <summary>
		/// Resets the counter to 0 and starts one sprite load per sorted job. Load compares the
		/// counter with the job count to detect the last one.
		/// </summary>
		private void LoadJobIcon() {
			job_icon_count_ = 0;

			var sortJobs = JobTablePeer.GetSortedJobList();
			foreach (var job in sortJobs)
			{
				Load(job, sortJobs.Count());
			}
		}

		private void Load(JobTable.JobData job_data, int count) {

			var param = fsm_.StartParameter as ContentFinderSceneParam;
			fsm_.LoadSprite(job_data.ThumbPath, (Sprite[] sps) => {
		
                    ContentFinderSceneFsm.JobIconData data =
						new ContentFinderSceneFsm.JobIconData(sps[0], job_data.JobId, job_data.JobCategoryId,job_data.JobName);
					fsm_.JobIconContainer.Add(data);

					job_icon_count_ ++;
					// True only in the callback that brings the counter up to the job count, for
					// example the fifth of five loads. The overlay is hidden and NextState picks
					// the first event: Recruit leads to RecruitState, DungeonList copies area and
					// dungeon then leads to ApiRecruitingListState, and anything else sends
					// Finished to ApiQuestListState.
					if (count == job_icon_count_) {
                        fsm_.GetCommonLoading().Hide();
						switch(param.NextState) {
						case NEXT_STATE.Recruiting:
							Fsm.SendEvent((int)StateEvent.Recruit);
							break;
						case NEXT_STATE.DungeonList:
							fsm_.SelectData.WorldAreaID = param.WorldAreaID;
							fsm_.SelectData.WorldDungeonID = param.WorldDungeonID;
							Fsm.SendEvent((int)StateEvent.DungeonList);
							break;
						default:
							Fsm.SendEvent((int)StateEvent.Finished);
							break;
						}
					}   
			});
		}
	}


	/// <summary>
	/// クエスト一覧
	/// </summary>
	protected class ApiQuestListState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		/// <summary>
		/// Requests the quest list with no request fields set, and passes the whole response as the
		/// transition parameter to RecruitingQuestState.
		/// </summary>
		public override void Enter ()
		{
			GenericClient<ContentsFinderRecruitmentQuestListRequest, ContentsFinderRecruitmentQuestListResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
			},  (response) => {
				Fsm.SendEvent((int)StateEvent.Finished, response);
			}, true);
		}
	}

	/// <summary>
	/// Shows the quest list popup and lets the player pick a quest, which fills SelectData before
	/// ApiRecruitingListState loads its recruitments.
	/// </summary>
	protected class RecruitingQuestState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;

		/// <summary>
		/// The popup prefab is instantiated on first entry and kept inactive until Open. On later
		/// entries InvalidScrollRect(false) is called here, and UpdateList calls it with true once
		/// the list has been filled again.
		/// </summary>
		public override void Enter()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			// クエストポップ表示
			if(fsm_.UIRecruitingQuestListPopup == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load(
				    "UI/ContentsFinder/ContentsFinderRecruitmentQuestListPop") as UnityEngine.GameObject;
				    
                UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
                fsm_.UIRecruitingQuestListPopup = lobby_go.GetComponent<RecruitingQuestListPopup>();
                // 最初は非表示にしておく
                lobby_go.SetActive(false);
                
                fsm_.AddForeGroundCanvas(lobby_go);
			} else {
				fsm_.UIRecruitingQuestListPopup.InvalidScrollRect(false);
			}
			
			if(fsm_.UIRecruitingQuestListPopup != null) {
				// キャンセルに対する処理を設定
				fsm_.UIRecruitingQuestListPopup.CloseCallbackEvent = Closed;
				// リストのアイテムをクリックした時の処理
				fsm_.UIRecruitingQuestListPopup.SelectItemCallbackEvent = OnClick;
			}
			
			// ポップの表示
			fsm_.UIRecruitingQuestListPopup.Open(Opened);
		}

		/// <summary>
		/// Refreshes the popup's time-dependent text every frame from the game clock.
		/// </summary>
		public override void Update()
		{
			if(fsm_.UIRecruitingQuestListPopup != null) {
				// 時間関係の処理
				fsm_.UIRecruitingQuestListPopup.SetupTimeData(fsm_.GetNowGameDateTime());
			}
		}

		/// <summary>
		/// Clears both callbacks so a popup still on screen cannot send events once another state
		/// is current.
		/// </summary>
		public override void Exit()
		{
			// 参照は切る
			fsm_.UIRecruitingQuestListPopup.CloseCallbackEvent = null;
			// リストのアイテムをクリックした時の処理
			fsm_.UIRecruitingQuestListPopup.SelectItemCallbackEvent = null;
		}

		/// <summary>
		/// 開けた後
		/// </summary>
		private void Opened() {
			// ポップで開けた直後にリストを作ると頂点のズレが生じる、回避策
			fsm_.StartCoroutine(UpdateList());
		}

		/// <summary>
		/// リスト更新
		/// </summary>
		/// <returns>The list.</returns>
		private IEnumerator UpdateList() {
			
			// Waits 0.1 seconds after the open before filling the list, then reads the quest
			// response from the transition parameter.
			yield return new WaitForSeconds(0.1f);

			// クエスト一覧
			ContentsFinderRecruitmentQuestListResponse response_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentQuestListResponse;

			// セットアップ
			fsm_.UIRecruitingQuestListPopup.SetUp(fsm_,response_data);

			fsm_.UIRecruitingQuestListPopup.InvalidScrollRect(true);
		}
		/// <summary>
		/// 募集クエスト一覧画面への戻る
		/// </summary>
		private void Closed() {
			// Routes closing through kBackKeyEvent, so BackRecruitingQuestState ends the scene
			// with Cancel.
			Fsm.SendEvent(kBackKeyEvent);
		}

		/// <summary>
		/// クリック時の処理
		/// </summary>
		/// <param name="id">Identifier.</param>
		private void OnClick(int id){
			
			// id indexes questList. WorldDungeonID is set to 0 so the next member list request
			// covers the whole area. If the response or its list is missing, SelectData keeps its
			// earlier values but the state still advances.
			fsm_.UIRecruitingQuestListPopup.Close();

			ContentsFinderRecruitmentQuestListResponse chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentQuestListResponse;

			if(chk_data != null) {
				if(chk_data.questList != null){

					fsm_.SelectData.WorldAreaID = chk_data.questList[id].world_area_id;
					fsm_.SelectData.WorldDungeonID = 0;
					fsm_.SelectData.RecruitNumber = chk_data.questList[id].recruitNumber;
					fsm_.SelectData.CloseDateTime = chk_data.questList[id].close_date_time;
				}
			}
			Fsm.SendEvent((int)StateEvent.Finished);
		}

	}

	/// <summary>
	/// 参加者一覧に渡す
	/// </summary>
	protected class RecruitingListState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		/// <summary>
		/// Number of title cells built up front, one for each dungeon group shown in the list.
		/// </summary>
		private const int kTitle_Cell_Max = 10;
		private ContentFinderSceneFsm fsm_;
		private UnityEngine.GameObject cell_base_;
		private UnityEngine.GameObject title_cell_base_;
		private WorldAreaTable.WorldAreaData area_data_;
		/// <summary>
		/// Row cells are grown on demand and kept across visits; Opened reuses cell i for row i.
		/// </summary>
		private List<RecruitmentListCell>	cell_list_ = new List<RecruitmentListCell>();
		private List<RecruitmentListTitleCell>	title_cell_list_ = new List<RecruitmentListTitleCell>(kTitle_Cell_Max);
		/// <summary>
		/// Created in Opened and hidden on the next Enter before the popup is set up again.
		/// </summary>
		private QuestStaminaBar	stamina_bar_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			fsm_.ReRecruitment = false;

			// Sorting must run before anything reads recruitList: Opened relies on rows of one
			// dungeon being adjacent, and Enter reads entry 0 below.
			sort();

			if(fsm_.UIRecruitmentListPopup == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderRecruitmentListPop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				fsm_.UIRecruitmentListPopup = lobby_go.GetComponent<RecruitmentListPopup>();
				fsm_.AddForeGroundCanvas(lobby_go);

				RecruitmentListTitleCell title_cell = null;
				if(title_cell_base_ == null) {
					title_cell_base_ = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderRecruitmentListPopTitleCell") as UnityEngine.GameObject;
				}

				// Title cells are parked under the popup's hidden container until Opened moves the
				// ones it needs into the visible list.
				for(int i = 0; i < kTitle_Cell_Max; ++ i) {
					lobby_go = UnityEngine.GameObject.Instantiate(title_cell_base_);
					fsm_.AddForeGroundCanvas(lobby_go);
					title_cell = lobby_go.GetComponent<RecruitmentListTitleCell>();
					lobby_go.transform.SetParent(fsm_.UIRecruitmentListPopup.HideContents());
					title_cell_list_.Add(title_cell);
				}
			}

			// Picks the area entry whose id matches SelectData.WorldAreaID; the last match wins,
			// and area_data_ stays null when none match.
			area_data_ = null;
			foreach(var tmp_data in WorldAreaTablePeer.GetTable().AllData) {
				if(fsm_.SelectData.WorldAreaID == tmp_data.WorldAreaId) {
					area_data_ = tmp_data;
				}
			}

			// With a non-empty list, the dungeon shown is that of the first sorted entry and
			// is_work is true. With an empty list neither is set. Without a response, the dungeon
			// comes from SelectData.
			bool is_work = false;
			WorldDungeonTable.WorldDungeonData dungeon_data = null;
			ContentsFinderRecruitmentMemberListResponse chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
			if(chk_data != null && chk_data.recruitList != null) {
				if(chk_data.recruitList.Count > 0) {
					dungeon_data = fsm_.GetMasterData().GetWorldDungeonData(chk_data.recruitList[0].world_dungeon_id);
					is_work = true;
				}
			} else {
				dungeon_data = fsm_.GetMasterData().GetWorldDungeonData(fsm_.SelectData.WorldDungeonID);
			}

			var param = fsm_.StartParameter as ContentFinderSceneParam;

			bool is_recruiting = false;
			var member_list = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
			// On the DungeonList route is_recruiting is true only when no listed recruitment is
			// hosted by the current user, for example a list holding two other hosts' entries. On
			// other routes it stays false.
			if(param.NextState == NEXT_STATE.DungeonList) { 
				bool is_host = false;
				if(member_list != null) {
					if(member_list.recruitList != null) {
						for(int i = 0; i < member_list.recruitList.Count; i++) {
							if(fsm_.GetGameMain().UserInfo.UserId == member_list.recruitList[i].user_id) {
								is_host = true;
							}
						}
					}
				}
				if(!is_host) {
					is_recruiting = true;
				}
			}

			if(stamina_bar_ != null) {
				stamina_bar_.gameObject.SetActive(false);
			}
			// OnClickRecruit, Closed and UpdateList become the popup's recruit, close and reload
			// handlers. Rows are built only after the open finishes, in Opened.
			fsm_.UIRecruitmentListPopup.SetUp(fsm_, area_data_, dungeon_data, is_work, is_recruiting, OnClickRecruit,	Closed, UpdateList);
			fsm_.UIRecruitmentListPopup.Open(Opened);
		}

		/// <summary>
		/// Moves every title and row cell back under the hidden container, so the next Opened
		/// starts from an empty visible list.
		/// </summary>
		public override void Exit ()
		{
			foreach(var tmp_cell in title_cell_list_) {
				tmp_cell.transform.SetParent(fsm_.UIRecruitmentListPopup.HideContents());
			}
			foreach(var tmp_cell in cell_list_) {
				tmp_cell.transform.SetParent(fsm_.UIRecruitmentListPopup.HideContents());
			}
		}

		/// <summary>
		/// 開けた後
		/// </summary>
		private void Opened() {
			// Hides the loading overlay first, then stops if there is no list to draw.
			fsm_.GetCommonLoading().Hide();

			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
			if(chk_data == null || chk_data.recruitList == null) {
				return;
			}

			RecruitmentListCell cell = null;

			WorldDungeonTable.WorldDungeonData dungeon_data = null;
			int dungeon_id = -1;
			int title_index = 0;

			bool is_active = true;

			int recruit_group_count = 0;

			// A new stamina bar is created each time the popup opens.
			stamina_bar_ = QuestStaminaBar.Create(fsm_.UIRecruitmentListPopup.BarLocatorContents().gameObject, fsm_.GetGameMain().UserInfo.StaminaInfo, 0);
			stamina_bar_.gameObject.SetActive(true);

			if(cell_base_ == null) {
				cell_base_ = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderRecruitmentListPopCell") as UnityEngine.GameObject;
			}

			// Walks the sorted list once and places a title cell whenever the dungeon id changes,
			// then the row. Trace for dungeon ids 7, 7, 3: title 0 counts two rows, and rows 0 and
			// 1 get TitleID 0; title 1 counts one row, and row 2 gets TitleID 1.
			for(int i = 0; i < chk_data.recruitList.Count; i++) {
				recruit_group_count = 0;

				if(dungeon_id != chk_data.recruitList[i].world_dungeon_id) {
					dungeon_id = chk_data.recruitList[i].world_dungeon_id;

					// Counts every row with this dungeon id, which equals the group size because
					// sort keeps each dungeon's rows together.
					for(int j = 0; j < chk_data.recruitList.Count; j++) {
						if(dungeon_id == chk_data.recruitList[j].world_dungeon_id) {
							recruit_group_count ++;	
						}
					}

					dungeon_data = fsm_.GetMasterData().GetWorldDungeonData(chk_data.recruitList[i].world_dungeon_id);
					// Uses the group's dungeon name, stamina cost and row count for the heading.
					title_cell_list_[title_index].SetupParamater(fsm_, title_index, dungeon_data.WorldDungeonName,dungeon_data.StaminaNumber,recruit_group_count,null);
					title_cell_list_[title_index].transform.SetParent(fsm_.UIRecruitmentListPopup.Contents());
					// Post-increment: after title n is placed, title_index is n + 1, which is why
					// rows store title_index - 1.
					title_cell_list_[title_index ++].transform.localScale = UnityEngine.Vector3.one;
				}

				// Rows up to the number already built are reused and bound again; any further row
				// is instantiated and added to cell_list_. Both branches set the same fields.
				if(i < cell_list_.Count) {
					cell = cell_list_[i];
					cell.transform.SetParent(fsm_.UIRecruitmentListPopup.Contents());
					cell.ID = i;
					cell.TitleID = title_index -1;
					cell.SetupParamater(fsm_, chk_data, fsm_.OnClickJobIcon, true);
					cell.transform.localScale = UnityEngine.Vector3.one;
					cell.AddCallback(OnClick);
				} else {
					UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(cell_base_);
					fsm_.AddForeGroundCanvas(lobby_go);
					lobby_go.transform.SetParent(fsm_.UIRecruitmentListPopup.Contents());
					cell = lobby_go.GetComponent<RecruitmentListCell>();
					cell.ID = i;
					cell.TitleID = title_index -1;
					cell.SetupParamater(fsm_, chk_data, fsm_.OnClickJobIcon, true);
					cell.transform.localScale = UnityEngine.Vector3.one;
					cell.AddCallback(OnClick);

					cell_list_.Add(cell);
				}

				// is_active is always true here, so every row is shown.
				cell.gameObject.SetActive(is_active);
			}

		}

		/// <summary>
		/// Closing goes through kBackKeyEvent, which leads to BackRecruitingListState and ends the
		/// scene with Cancel.
		/// </summary>
		private void Closed() {
			Fsm.SendEvent(kBackKeyEvent);
		}

		/// <summary>
		/// Shows only the rows whose TitleID equals id and hides the rest, checking activeSelf to
		/// avoid redundant SetActive calls.
		/// </summary>
		private void OnClickTitleCell(int id) {

			foreach(var tmp_cell in cell_list_) {
				if(tmp_cell.TitleID == id) {
					if(!tmp_cell.gameObject.activeSelf) {
						tmp_cell.gameObject.SetActive(true);
					}
				} else {
					if(tmp_cell.gameObject.activeSelf) {
						tmp_cell.gameObject.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// 募集と状態と繋がる
		/// </summary>
		private void OnClickRecruit() {
			// Starts a fresh recruitment. ReRecruitment makes the lobby use RecruitCallback, the
			// job and join lists are reset to four zero slots, and UserFinderID 0 marks that no
			// recruitment exists yet, before Next opens ReRecruitState.
			fsm_.ReRecruitment = true;
			List<int> job = new List<int>(kRecruitingNum);
			List<int> use = new List<int>(kRecruitingNum);
			for(int i = 0; i < kRecruitingNum; ++ i) {
				job.Add(0);
				use.Add(0);
			}
			fsm_.SelectData.SelectJobId = job;
			fsm_.SelectData.Use = use;
			fsm_.SelectData.UserFinderID = 0;
			Fsm.SendEvent((int)StateEvent.Next);
		}

		/// <summary>
		/// クリック　参加へ
		/// </summary>
		/// <param name="id">Identifier.</param>
		private void OnClick(int id){
			// Records the picked row's finder id, dungeon id, index and the whole response, so
			// later states can reach them without a transition parameter. The response is then
			// passed on to RecruitingJoinState.
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.UIRecruitmentListPopup.Close();

			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
			fsm_.SelectData.UserFinderID = chk_data.recruitList[id].user_finder_id;
			fsm_.SelectData.WorldDungeonID = chk_data.recruitList[id].world_dungeon_id;
			fsm_.SelectIndex = id;
			fsm_.MemberListResponse = chk_data;
			Fsm.SendEvent((int)StateEvent.Finished, chk_data); 
		}

		/// <summary>
		/// Reload leads to ApiRecruitingListState, which fetches a new list.
		/// </summary>
		private void UpdateList() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			Fsm.SendEvent((int)StateEvent.Reload);
		}

		/// <summary>
		/// ソート
		/// </summary>
		private void sort() {
			// Sorts the list in place inside the transition parameter, so later states that read
			// the same response see this order and SelectIndex refers to it.
			var chek_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;

			if(chek_data == null || chek_data.recruitList == null) {
				return;
			}

			// ダンジョン別にタイトル追加
			chek_data.recruitList.Sort(
				(data1, data2) =>
				(data2.remainTime - data1.remainTime));
			// Both comparators return data2 minus data1, which gives descending order. The second
			// sort, by dungeon id, groups each dungeon's rows together; for example ids 3, 7, 3
			// become 7, 3, 3.
			chek_data.recruitList.Sort(
				(data1, data2) =>
				(data2.world_dungeon_id - data1.world_dungeon_id));
			
			//ユーザのIDと一致するのをリストの一番上に変える
			RecrutmentData sort_data = null;
			// A row hosted by the current user is taken out and reinserted at index 0, so the
			// player's own recruitment is listed first.
			for(int i = 0; i < chek_data.recruitList.Count; i ++) {
				if(chek_data.recruitList[i].user_id == fsm_.GetGameMain().UserInfo.UserId) {
					sort_data = chek_data.recruitList[i];
					chek_data.recruitList.Remove(chek_data.recruitList[i]);
				}
			}
			if(sort_data != null) {
				chek_data.recruitList.Insert(0,sort_data);
			}	
		}
	}

	/// <summary>
	/// Host's recruitment form. It shows the party popup with four job slots and a description,
	/// then sends the recruitment through ApiRecruitState or opens the slot editor.
	/// </summary>
	protected class RecruitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm	fsm_ = null;
		/// <summary>
		/// Restricts loading the recruitment's stored description into the popup to the first
		/// entry, so coming back from the slot editor does not load it again.
		/// </summary>
		private bool init_ = false;
		RecruitingJoinPartyPopup join_popup_;
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			List<int> job = new List<int>();
			List<int> use = new List<int>();

			// The transition parameter is null after Back from the detail state or on arrival from
			// InitializeState, so the stored MemberListResponse is used. That is also null on the
			// Recruiting route, where the lists keep their defaults.
			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			// When the popup is first created and a list is present, SelectJobId is seeded with
			// each member slot's recruit_job_id, so the host's earlier choices are shown.
			if(join_popup_ == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderRecPartyPop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				join_popup_ = lobby_go.GetComponent<RecruitingJoinPartyPopup>();

				fsm_.AddForeGroundCanvas(lobby_go);

				if(chk_data != null) {
					if(chk_data.recruitList != null) {
						// 募集者であれば前回選択していたジョブを表示する
						for(int i = 0; i < chk_data.recruitList[fsm_.SelectIndex].memmberList.Count; ++ i) {
							job.Add(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].recruit_job_id);
						}

						fsm_.SelectData.SelectJobId = job;
					}
				}
			}
			// Use is rebuilt on every entry: a slot whose join_user_id is above 0 records that
			// member's join_job_id, and an open slot records 0. For example, joined users 12, 0,
			// 0, 40 with jobs 5 and 9 give 5, 0, 0, 9.
			if(chk_data != null) {
				if(chk_data.recruitList != null) {
					for(int i = 0; i < chk_data.recruitList[fsm_.SelectIndex].memmberList.Count; ++ i) {
						if(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].join_user_id > 0) {
							use.Add(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].join_job_id);
						} else {
							use.Add(0);
						}
					}
					fsm_.SelectData.Use = use;
				}
			}

			// Member select opens RecruitDeteilState, join submits, cancel sends the back key, and
			// end edit stores the description.
			join_popup_.SetUp(fsm_, OnSelectMember, OnJoin, OnCancel, OnEndEdit);

			if(!init_) {
				if(chk_data != null) {
					if(chk_data.recruitList != null) {
						join_popup_.SetDescription(chk_data.recruitList[fsm_.SelectIndex].description);
					}
				}
				init_ = true;
			}

			// Also exposed through UIJoinPartyPopup, so ApiRecruitState can reset the description
			// after a failed request.
			join_popup_.Open(Opened);
			fsm_.UIJoinPartyPopup = join_popup_;
		}

		private void Opened() {
		}
			
		private void OnSelectMember() {

			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			Fsm.SendEvent((int)StateEvent.Finished);
		}

		/// <summary>
		/// キャンセル
		/// </summary>
		private void OnCancel() {
			// kBackKeyEvent leads to BackRecruitState.
			Fsm.SendEvent(kBackKeyEvent);
		}

		/// <summary>
		/// 募集
		/// </summary>
		private void OnJoin() {

			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			// On DungeonList the party's current room must leave space for kRecruitingNum more
			// players. With MaxPlayers 8, a count of 5 exceeds 4 and Reload returns to
			// RecruitingJoinState, while a count of 4 sends Recruit. With no room nothing is sent.
			// Other routes go straight to ApiRecruitState with Next.
			if(param.NextState == NEXT_STATE.DungeonList) { 
				if(PhotonNetwork.room != null) {
					if(PhotonNetwork.room.PlayerCount > PhotonNetwork.room.MaxPlayers - kRecruitingNum) {
						Fsm.SendEvent((int)StateEvent.Reload);
					} else {
						Fsm.SendEvent((int)StateEvent.Recruit);
					}
				} 

			} else {
				Fsm.SendEvent((int)StateEvent.Next);
			}
		}

		/// <summary>
		/// 募集内容変更イベント
		/// </summary>
		/// <param name="description">Description.</param>
		private void OnEndEdit(string description) {
			// Half-width spaces are replaced with full-width ideographic spaces before storing, so
			// the stored description contains no ASCII spaces.
			var str = description.Replace(" ", "　");
			fsm_.SelectData.Description =  str;
		}
	}

	/// <summary>
	/// Slot editor opened from RecruitState. It shows the job selection popup for the picked
	/// recruitment and writes the result into SelectData.SelectJobId before going Back.
	/// </summary>
	protected class RecruitDeteilState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		
		private ContentFinderSceneFsm fsm_ = null;
		RecruitingJoinPartyDetailPopup popup_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			if(popup_ == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderRecPartySelectPop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				popup_ = lobby_go.GetComponent<RecruitingJoinPartyDetailPopup>();
				fsm_.AddForeGroundCanvas(lobby_go);
			}

			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			popup_.SetUp(fsm_, chk_data, OnSelect, OnCancel);

			popup_.Open(Opened);
		}
	
		private void Opened() {

		}

		/// <summary>
		/// kBackKeyEvent leads to BackRecruitDeteilState, which closes the popup and returns to
		/// RecruitState.
		/// </summary>
		private void OnCancel() {
			Fsm.SendEvent(kBackKeyEvent);
		}
	
		private void OnSelect() {

			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			List<int> job = new List<int>();

			if(chk_data != null) {
				if(chk_data.recruitList != null) {

					// Slots already taken by a joined member keep their recruit job, and each open
					// slot takes the next value from the popup's selection in order. Trace: join
					// jobs 5, 0, 0, 9 with selection a, b give recruit job 0, a, b, recruit job 3.
					// The selection must therefore hold at least as many values as there are open
					// slots.
					int array_count = 0;
					for(int i = 0; i < chk_data.recruitList[fsm_.SelectIndex].memmberList.Count; ++ i) {
						if(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].join_job_id > 0) {
							job.Add(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].recruit_job_id);
						} else {
							job.Add(popup_.GetSelectJoblist()[array_count]);
							array_count ++;
						}
					}
					// 募集者であれば前回選択していたジョブを表示する
					fsm_.SelectData.SelectJobId = job;
				} else {
					// A response without recruitList, or no response at all, hands the popup's
					// whole selection over.
					fsm_.SelectData.SelectJobId = popup_.GetSelectJoblist();
				}
			} else {
				fsm_.SelectData.SelectJobId = popup_.GetSelectJoblist();
			} 

            
			Fsm.SendEvent((int)StateEvent.Back);
		}

	}

	/// <summary>
	/// Entrance popup for one chosen recruitment. It shows the recruitment's details and members,
	/// checks stamina before joining, and lets the host edit or cancel their own recruitment.
	/// </summary>
	protected class RecruitingJoinState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm	fsm_ = null;
		RecruitingJoinEntrancePopup join_popup_;

		WorldAreaTable.WorldAreaData area_data_;
		WorldDungeonTable.WorldDungeonData dungeon_data_;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			if(join_popup_ == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderJoinEntrancePop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				join_popup_ = lobby_go.GetComponent<RecruitingJoinEntrancePopup>();
				fsm_.AddForeGroundCanvas(lobby_go);
			}

			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			// Needs a member list, from the transition or MemberListResponse, and a SelectIndex
			// that is valid for it.
			dungeon_data_ = fsm_.GetMasterData().GetWorldDungeonData(chk_data.recruitList[fsm_.SelectIndex].world_dungeon_id);

			// Falls back to the first area in the table when SelectData.WorldAreaID matches none.
			area_data_ = WorldAreaTablePeer.GetTable().AllData[0];
			foreach(var tmp_data in WorldAreaTablePeer.GetTable().AllData) {
				if(fsm_.SelectData.WorldAreaID == tmp_data.WorldAreaId) {
					area_data_ = tmp_data;
				}
			}

			// The current user is host when their id equals the recruitment's user_id.
			bool is_host = fsm_.GetGameMain().UserInfo.UserId == chk_data.recruitList[fsm_.SelectIndex].user_id;

			join_popup_.SetUp(fsm_, fsm_.SelectIndex, is_host,chk_data, area_data_, dungeon_data_, fsm_.OnClickJobIcon,
			                  OnJoin, OnEdit, OnCancel);

			join_popup_.Open(Opened);
		}

		/// <summary>
		/// Removes this state's handlers from the shared two-button popup and closes it if it is
		/// still open, so a stamina prompt does not outlive the state.
		/// </summary>
		public override void Exit ()
		{
			fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnClickPopupOk;
			fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCancel;
			if(fsm_.CommonPopupS2Btn.IsOpened) {
				fsm_.CommonPopupS2Btn.Close();
			}
		}

		/// <summary>
		/// Refreshes the popup's time display every frame.
		/// </summary>
		public override void Update() {
			join_popup_.SetupTimeData(fsm_.GetNowGameDateTime());
		}

		private void Opened() {

		}

		private void OnCancel() {
			Fsm.SendEvent(kBackKeyEvent);
		}

		private void OnJoin() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			// Joining needs at least the dungeon's stamina cost. With a cost of 10 and 9 stamina
			// the recovery prompt opens; with 10 or more the join goes ahead.
			if(dungeon_data_.StaminaNumber > fsm_.GetGameMain().UserInfo.StaminaInfo.Stamina.Value) {
				NgStamina();
			} else {
				Next();
			}
		}

		/// <summary>
		/// スタミナ足りない
		/// </summary>
		private void NgStamina() {
			// Returns while the prompt is already open, so repeated taps do not subscribe the
			// handlers twice.
			if (fsm_.CommonPopupS2Btn.IsOpened) {
				return;
			}
			fsm_.CommonPopupS2Btn.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_23000),TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23017), "回復","戻る", false);
			
			fsm_.CommonPopupS2Btn.OnClickOkEvent += OnClickPopupOk;
			fsm_.CommonPopupS2Btn.OnClickCancelEvent += OnClickCancel;
			// Moved to the last sibling so it renders above the other UI under the same parent.
			fsm_.CommonPopupS2Btn.transform.SetAsLastSibling();

			fsm_.CommonPopupS2Btn.Open();
		}

		/// <summary>
		/// Unsubscribes and closes the prompt before pushing the recovery scene. When recovery
		/// completes, the entrance popup's stamina figure is refreshed from the dungeon found by
		/// FindDungeonId; the state itself does not change.
		/// </summary>
		private void OnClickPopupOk() {
			fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnClickPopupOk;
			fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCancel;
			fsm_.CommonPopupS2Btn.Close();

			var gamemain = fsm_.GetGameMain();
			WorldTable.WorldData dummy1 = new WorldTable.WorldData();
			WorldAreaTable.WorldAreaData dummy2 = new WorldAreaTable.WorldAreaData();
			WorldDungeonTable.WorldDungeonData dungeon = new WorldDungeonTable.WorldDungeonData();
			gamemain.MasterData.FindDungeonId(fsm_.SelectData.WorldDungeonID, true, out dummy1, out dummy2,
			                                  out dungeon);

			var param = new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
			param.CompleteCallback = () => {
				join_popup_.SetupStaminaNumber(dungeon.StaminaNumber);
			};
			fsm_.PushScene("RecoveryMedicineUse", param,false);
		}

		/// <summary>
		/// Dismisses the stamina prompt and stays in this state.
		/// </summary>
		private void OnClickCancel() {
			fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnClickPopupOk;
			fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCancel;
			fsm_.CommonPopupS2Btn.Close();
		}

		/// <summary>
		/// UserFinderID is set to the chosen recruitment in every case. On DungeonList the host
		/// goes to RecruitState with Next, keeping the recruitment's description for editing. A
		/// guest, and any player on other routes, goes to ApiJoinPartyState with Finished.
		/// </summary>
		private void Next() {
			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			join_popup_.Close();
			bool is_host = fsm_.GetGameMain().UserInfo.UserId == chk_data.recruitList[fsm_.SelectIndex].user_id;
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			fsm_.SelectData.UserFinderID = chk_data.recruitList[fsm_.SelectIndex].user_finder_id;
			if(param.NextState == NEXT_STATE.DungeonList) {
				if (is_host) {
					fsm_.SelectData.Description = chk_data.recruitList[fsm_.SelectIndex].description;
					fsm_.SelectData.UserFinderID = chk_data.recruitList[fsm_.SelectIndex].user_finder_id;
					Fsm.SendEvent((int)StateEvent.Next);
				} else {
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			} else {
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// メンバー編集へ
		/// </summary>
		private void OnEdit() {

			// On DungeonList the host cancels their recruitment through ApiCancelState, passing
			// true so it returns to RecruitState. Otherwise Finished continues to
			// ApiJoinPartyState, the same as a join.
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			join_popup_.Close();
			bool is_host = fsm_.GetGameMain().UserInfo.UserId == chk_data.recruitList[fsm_.SelectIndex].user_id;
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				if (is_host) {
					Fsm.SendEvent((int)StateEvent.Cancel, true);
				} else {
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			} else {
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}

	/// <summary>
	/// Posts the recruitment (dungeon, description, job per slot and finder id) while the loading
	/// overlay is shown, then moves on or shows the server's error.
	/// </summary>
	protected class ApiRecruitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm	fsm_ = null;

		private ContentsFinderRecruitmentPartyResponse response_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;
			response_ = null;

			var param = fsm_.StartParameter as ContentFinderSceneParam;


			fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent,CpCommonLoading.CpStateTextType.Loading);
			GenericClient<ContentsFinderRecruitmentPartyRequest, ContentsFinderRecruitmentPartyResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.world_dungeon_id = param.WorldDungeonID;
					// UserFinderID is zero for a new recruitment and the existing id when editing
					// one.
					request.description = fsm_.SelectData.Description;
					request.recruitJobIdList = fsm_.SelectData.SelectJobId;
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {
				response_ = response;

				// A result of 0 counts as success; any other value shows response.detail.
				if (response.result == 0) {
					fsm_.SelectData.WorldDungeonID = param.WorldDungeonID;
					Next();
				} else {
					Back();
				}
			}, true);
		}
		/// <summary>
		/// Removes OnClickOk in case the state is left while the error popup is still subscribed.
		/// </summary>
		public override void Exit ()
		{
			fsm_.CommonPopup.OnClickOkEvent -= OnClickOk;
		}

		/// <summary>
		/// On DungeonList Reload returns to ApiRecruitingListState. Elsewhere the new finder id
		/// from the response is stored, or 0 without a response, and Finished opens LobbyState.
		/// </summary>
		private void Next() {
			fsm_.GetCommonLoading().Hide();
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				Fsm.SendEvent((int)StateEvent.Reload);
			} else {
				fsm_.SelectData.UserFinderID = response_ != null ? response_.user_finder_id : 0;
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// The loading overlay is hidden only after the error popup has opened.
		/// </summary>
		private void Back() {
			fsm_.CommonPopup.OnClickOkEvent += OnClickOk;
			fsm_.CommonPopup.SetUp(response_.detail,"戻る");
			fsm_.CommonPopup.Open();
			fsm_.GetCommonLoading().Hide();
		}

		/// <summary>
		/// Resets the party popup's description, then Back returns to RecruitState.
		/// </summary>
		private void OnClickOk() {
			if(fsm_.UIJoinPartyPopup != null) {
				fsm_.UIJoinPartyPopup.RestDescription();
			}
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.CommonPopup.OnClickOkEvent -= OnClickOk;
			fsm_.CommonPopup.Close();
			Fsm.SendEvent((int)StateEvent.Back);			
		}
	}

	/// <summary>
	/// Refreshes the member list for the current recruitment and hands it to LobbyState. The area
	/// id is derived from the dungeon first, so only WorldDungeonID needs to be set beforehand.
	/// </summary>
	protected class ApiUpdateRecruitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm	fsm_ = null;
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			WorldTable.WorldData world_data = null;
			WorldAreaTable.WorldAreaData area_data = null;
			WorldDungeonTable.WorldDungeonData dungeon_data = null;

			fsm_.GetMasterData().FindDungeonId(fsm_.SelectData.WorldDungeonID, true, out world_data, out area_data,
			                                  out dungeon_data);

			fsm_.SelectData.WorldAreaID = area_data.AreaId;

			GenericClient<ContentsFinderRecruitmentMemberListRequest, ContentsFinderRecruitmentMemberListResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.world_area_id = fsm_.SelectData.WorldAreaID;
					request.world_dungeon_id = fsm_.SelectData.WorldDungeonID;
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {
				Fsm.SendEvent((int)StateEvent.Finished, response);
			},true);
		}
	}

	/// <summary>
	/// Loads the recruitments for SelectData's area and dungeon, and makes sure the current user is
	/// in none of them before the list is shown.
	/// </summary>
	protected class ApiRecruitingListState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;
		ContentsFinderRecruitmentMemberListResponse			memberlist_response_ = null;

		/// <summary>
		/// Finder id of a recruitment the current user hosts or has joined in the latest response,
		/// or -1 when there is none.
		/// </summary>
		int								finder_id_ = -1;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			RecruitmentMemberListRequest();
		}

		/// <summary>
		/// 募集詳細一覧リクエスト
		/// </summary>
		private void RecruitmentMemberListRequest() {
			// Reset before each request, so an id from the previous pass does not trigger another
			// cancel.
			finder_id_ = -1;
			GenericClient<ContentsFinderRecruitmentMemberListRequest, ContentsFinderRecruitmentMemberListResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.world_area_id = fsm_.SelectData.WorldAreaID;
					request.world_dungeon_id = fsm_.SelectData.WorldDungeonID;
					request.user_finder_id = 0;
			},  (response) => {

				// Checks each recruitment's host and every member slot against the current user;
				// the last match found wins.
				if(response.recruitList != null) {
					for(int query_count = 0; query_count < response.recruitList.Count; query_count ++) {
						if(response.recruitList[query_count].user_id == fsm_.GetGameMain().UserInfo.UserId) {
							finder_id_ = response.recruitList[query_count].user_finder_id;
						}

						for(int finder_count = 0; finder_count < response.recruitList[query_count].memmberList.Count; finder_count ++) {
							if(response.recruitList[query_count].memmberList[finder_count].join_user_id ==fsm_.GetGameMain().UserInfo.UserId) {
								finder_id_ = response.recruitList[query_count].user_finder_id;
							}
						}
					}
				}
				memberlist_response_ = response;
				// With no match the list is passed on. Otherwise Cancel withdraws that recruitment
				// and the request is repeated, looping until the user appears in no entry.
				if(finder_id_ < 0) {
					Next();
				} else {
					Cancel();
				}
			},true);
		}

		/// <summary>
		/// 既存の募集を取り消してから
		/// </summary>
		private void Cancel() {
			// The cancel response is not inspected; the list is fetched again regardless.
			GenericClient<ContentsFinderCancelRecruitmentPartyRequest, ContentsFinderCancelRecruitmentPartyResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.user_finder_id = finder_id_;
			},  (response) => {
				RecruitmentMemberListRequest();
			},true);
		}

		/// <summary>
		/// ElapsedTime restarts at zero each time a list is delivered to RecruitingListState.
		/// </summary>
		private void Next() {
			fsm_.ElapsedTime = 0.0f;
			Fsm.SendEvent((int)StateEvent.Finished, memberlist_response_);
		}
	}

	/// <summary>
	/// 参加者一覧をリロードする
	/// </summary>
	protected class ApiJoinPartyState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;
		/// <summary>
		/// Asks to join the recruitment in SelectData.UserFinderID. Result 0 opens GuestLobbyState;
		/// any other result shows detail and, on OK, returns to ApiRecruitingListState.
		/// </summary>
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			GenericClient<ContentsFinderJoinPartyRequest, ContentsFinderJoinPartyResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {
				if(response.result == 0) {
					Next();
				} else {
					Back(response.detail);
				}

			},true);
		}

		/// <summary>
		/// Removes OnClickOk in case the state is left while the error popup is still subscribed.
		/// </summary>
		public override void Exit ()
		{
			fsm_.CommonPopup.OnClickOkEvent -= OnClickOk;
		}

		private void Next() {
			Fsm.SendEvent((int)StateEvent.Finished);
		}

		private void Back(string detail) {
			fsm_.CommonPopup.OnClickOkEvent += OnClickOk;
			fsm_.CommonPopup.SetUp(detail,"戻る");
			fsm_.CommonPopup.Open();
		}

		private void OnClickOk() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);

			fsm_.CommonPopup.OnClickOkEvent -= OnClickOk;
			fsm_.CommonPopup.Close();
			Fsm.SendEvent((int)StateEvent.Back);			
		}
	}


	/// <summary>
	/// 参加からのキャンセル
	/// </summary>
	protected class ApiCancelState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;
		/// <summary>
		/// True when reached from the host side (LobbyState, BackLobbyState or an edit in
		/// RecruitingJoinState), and false when reached from BackGuestLobbyState.
		/// </summary>
		private bool is_host_ = false;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			// Every transition into this state must carry a bool, since unboxing null or a value
			// of another type throws.
			is_host_ = (bool)fsm_.state_machine_.TransitionParameter;

			// A finder id of zero means there is nothing to withdraw, so Next runs at once.
			if(fsm_.SelectData.UserFinderID > 0) {
				GenericClient<ContentsFinderCancelRecruitmentPartyRequest, ContentsFinderCancelRecruitmentPartyResponse>
					.DoRequest( (request) => {
						// リクエストに入れる値を記載
						// 結果は結果ハンドラに渡ってくるので、そこで取得
						request.user_finder_id = fsm_.SelectData.UserFinderID;
				},  (response) => {
					Next();				
				}, true);
			} else {
				Next();
			}
		}

		private void Next() {
			// The host restores area and dungeon from the start parameters, clears the finder id
			// and goes Back to RecruitState. A guest clears the dungeon id, so the next list
			// covers the whole area, and goes to ApiRecruitingListState with Cancel.
			if(is_host_) {
				ContentFinderSceneParam param = fsm_.StartParameter as ContentFinderSceneParam;
				fsm_.SelectData.WorldAreaID = param.WorldAreaID;
				fsm_.SelectData.WorldDungeonID = param.WorldDungeonID;
				fsm_.SelectData.UserFinderID = 0;
				Fsm.SendEvent((int)StateEvent.Back);			
			} else {
				fsm_.SelectData.WorldDungeonID = 0;
				Fsm.SendEvent((int)StateEvent.Cancel);			
			}
		}
	}

	/// <summary>
	/// Pushes the recovery medicine scene and returns to RecruitingJoinState with Back when it
	/// completes.
	/// </summary>
	protected class RecoveryState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;
			var gamemain = fsm_.GetGameMain();
			WorldTable.WorldData dummy1 = new WorldTable.WorldData();
			WorldAreaTable.WorldAreaData dummy2 = new WorldAreaTable.WorldAreaData();
			WorldDungeonTable.WorldDungeonData dungeon = new WorldDungeonTable.WorldDungeonData();
			gamemain.MasterData.FindDungeonId(fsm_.SelectData.WorldDungeonID, true, out dummy1, out dummy2,
			                                  out dungeon);

			var param = new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
			param.CompleteCallback = () => Fsm.SendEvent((int)StateEvent.Back);
			fsm_.PushScene("RecoveryMedicineUse", param,false);

			}
	}

	/// <summary>
	/// Ends the scene from the quest list with Cancel, waiting for the popup to close when it is
	/// still open.
	/// </summary>
	protected class BackRecruitingQuestState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			// The close handler is swapped to this state's Closed, so OnClick_Close exits instead
			// of sending the back key again.
			if(fsm_.UIRecruitingQuestListPopup.IsOpened) {
				fsm_.UIRecruitingQuestListPopup.CloseCallbackEvent = Closed;
				fsm_.UIRecruitingQuestListPopup.OnClick_Close();
			} else {
				Closed();
			}
		}

		private void Closed() {
			fsm_.PreExit(CALLBACK_CODE.Cancel, -1);
		}
	}

	/// <summary>
	/// Ends the scene from the recruitment list with Cancel, after the popup's close finishes if it
	/// is open.
	/// </summary>
	protected class BackRecruitingListState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;
		
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			if(fsm_.UIRecruitmentListPopup.IsOpened) {
				fsm_.UIRecruitmentListPopup.Close(Closed);
			}else {
				Closed();
			}
		}

		public override void Exit ()
		{
		}

		private void Closed() {
			fsm_.PreExit(CALLBACK_CODE.Cancel, -1);
		}
	}

	/// <summary>
	/// Closes any lobby popup still in the scene and sends Back with false, so ApiCancelState
	/// withdraws as a guest.
	/// </summary>
	protected class BackGuestLobbyState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		
		private ContentFinderSceneFsm fsm_ = null;
		RecruitingJoinLobbyPopup popup_;
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			popup_ = GameObject.FindObjectOfType<RecruitingJoinLobbyPopup>();
			if(popup_ != null) {
				popup_.Close();
			}
			fsm_.PlaySE (CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Back, false);
		}
	}

	/// <summary>
	/// Closes any lobby popup and sends Back with true, so ApiCancelState cancels the recruitment
	/// and returns to RecruitState.
	/// </summary>
	protected class BackLobbyState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{

		private ContentFinderSceneFsm fsm_ = null;
		RecruitingJoinLobbyPopup popup_;
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			popup_ = GameObject.FindObjectOfType<RecruitingJoinLobbyPopup>();
			if(popup_ != null) {
				popup_.Close();
			}
			fsm_.PlaySE (CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Back, true);
		}
	}

	/// <summary>
	/// Plays the cancel sound and returns from the start confirmation to LobbyState.
	/// </summary>
	protected class BackLobbyGoCheckState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Back);
		}
	}

	/// <summary>
	/// On DungeonList it sends Reload; elsewhere the scene ends with Cancel.
	/// </summary>
	protected class BackRecruitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				Fsm.SendEvent((int)StateEvent.Reload);
			} else {
				fsm_.PreExit(CALLBACK_CODE.Cancel, -1);
			}
		}
	}

	/// <summary>
	/// Closes the entrance popup and any open error popup, then returns to ApiRecruitingListState.
	/// </summary>
	protected class BackRecruitingJoinState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		
		private ContentFinderSceneFsm fsm_ = null;
		RecruitingJoinEntrancePopup join_popup_;
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			join_popup_ = GameObject.FindObjectOfType<RecruitingJoinEntrancePopup>();
			if(join_popup_ != null) {
				join_popup_.Close();
			}

			if(fsm_.CommonPopup.IsOpened) {
				fsm_.CommonPopup.Close();
			}
			OnCancel();
		}

		private void OnCancel() {
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			// Outside DungeonList the dungeon filter is cleared, so the reloaded list covers the
			// whole area as it did after the quest list.
			if(param.NextState != NEXT_STATE.DungeonList) { 
				fsm_.SelectData.WorldDungeonID = 0;
			}
			Fsm.SendEvent((int)StateEvent.Back);						
		}
	}

	/// <summary>
	/// Closes the slot editor and returns to RecruitState.
	/// </summary>
	protected class BackRecruitDeteilState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{

		private ContentFinderSceneFsm fsm_ = null;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			RecruitingJoinPartyDetailPopup popup = GameObject.FindObjectOfType<RecruitingJoinPartyDetailPopup>();
			if(popup != null) {
				popup.Close();
			}
			Fsm.SendEvent((int)StateEvent.Back);
		}
	}

	/// <summary>
	/// Asks the host to confirm starting the quest. OK starts it, calls Callback and pops the
	/// scene; cancel returns to LobbyState through BackLobbyGoCheckState.
	/// </summary>
	protected class LobbyGoCheckState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;
		public override void Enter()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			CheckGoField();
		}
		/// <summary>
		/// Handlers are removed only while the prompt is open; OnGoField and OnClickCheckCancel
		/// unsubscribe themselves when they close it.
		/// </summary>
		public override void Exit ()
		{
			if(fsm_.CommonPopupS2Btn.IsOpened) {
				fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnGoField;
				fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCheckCancel;
				fsm_.CommonPopupS2Btn.Close();
			}
		}

		/// <summary>
		/// Guarded so a second call while the prompt is open does not subscribe the handlers twice.
		/// </summary>
		private void CheckGoField() {
			if(fsm_.CommonPopupS2Btn.IsOpened) {
				return;
			}
			fsm_.CommonPopupS2Btn.OnClickOkEvent += OnGoField;
			fsm_.CommonPopupS2Btn.OnClickCancelEvent += OnClickCheckCancel;
			fsm_.CommonPopupS2Btn.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23021),TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23022), "ＯＫ", "キャンセル", false);
			fsm_.CommonPopupS2Btn.Open();
			fsm_.GetForeGroundCanvas().ReorderUI();
		}

		private void OnGoField() {
			if(fsm_.CommonPopupS2Btn.IsOpened) {
				fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnGoField;
				fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCheckCancel;
				fsm_.CommonPopupS2Btn.Close();
			}
			
			// The start request's response is not awaited. Callback is called with 0 and the
			// finder id straight after the request is issued, and the scene is popped only when
			// Callback is set.
			GenericClient<ContentsFinderHostQuestStartRequest, ContentsFinderHostQuestStartResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {
			}, true);

			ContentFinderSceneParam param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param != null) {
				if(param.Callback != null) {
					param.Callback(0, fsm_.SelectData.UserFinderID);
					fsm_.PopScene();
				}
			}


		}

		/// <summary>
		/// Closes the prompt if open, then the back key leads through BackLobbyGoCheckState to
		/// LobbyState.
		/// </summary>
		private void OnClickCheckCancel() {
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

			if(fsm_.CommonPopupS2Btn.IsOpened) {
				fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnGoField;
				fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCheckCancel;
				fsm_.CommonPopupS2Btn.Close();
			}
			Fsm.SendEvent(kBackKeyEvent);			
		}
	}

	/// <summary>
	/// On DungeonList the scene ends with Success and the finder id. Otherwise the dungeon's world,
	/// area and dungeon data go into BattleSceneInfo, and the connect scene is pushed with
	/// SelectData.JoinRoomName as the room.
	/// </summary>
	protected class GotoFieldState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm		fsm_ = null;

		WorldTable.WorldData world_data_;
		WorldAreaTable.WorldAreaData area_data_;
		WorldDungeonTable.WorldDungeonData dungeon_data_;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			var gamemain = fsm_.GetGameMain();
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				fsm_.PreExit(ContentFinderSceneFsm.CALLBACK_CODE.Success,fsm_.SelectData.UserFinderID);
				return;
			}
			gamemain.MasterData.FindDungeonId(fsm_.SelectData.WorldDungeonID, out world_data_, out area_data_,
			                                  out dungeon_data_);
			gamemain.BattleSceneInfo.WorldData = world_data_;
			gamemain.BattleSceneInfo.WorldAreaData = area_data_;
			gamemain.BattleSceneInfo.WorldDungeonData = dungeon_data_;

			var next_scene_info = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();
			next_scene_info.MapAssetID = dungeon_data_.FieldMapAssetId.ToString();
			next_scene_info.UserName = gamemain.UserInfo.UserName.Value;
			next_scene_info.EndCallback = (int code) => { };
			next_scene_info.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.ContentFinder;
			next_scene_info.SelectRoomName = fsm_.SelectData.JoinRoomName;
			next_scene_info.BeforeMapAssetId = dungeon_data_.FieldMapAssetId.ToString();

			fsm_.PushScene("ConnectPhoton", next_scene_info, false);
		}

		/// <summary>
		/// Fades out, then GotoField stores the field data again and starts the field teleport
		/// scene.
		/// </summary>
		private void OnCompleteConnection(int code) {
			fsm_.FadeOut(GotoField, false);
		}

		private void GotoField() {
			var gamemain = fsm_.GetGameMain();
			gamemain.BattleSceneInfo.WorldData = world_data_;
			gamemain.BattleSceneInfo.WorldAreaData = area_data_;
			gamemain.BattleSceneInfo.WorldDungeonData = dungeon_data_;
			fsm_.StartScene("FieldTelepo", null);
		}
	}

	/// <summary>
	/// Host's lobby. It polls the member list and room data on a timer and shows the party, and it
	/// leaves when the server reports a room or the host starts or cancels.
	/// </summary>
	protected class LobbyState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		
		private ContentFinderSceneFsm		fsm_ = null;

		RecruitingJoinLobbyPopup popup_;
		WorldTable.WorldData world_data_;
		WorldAreaTable.WorldAreaData area_data_;
		WorldDungeonTable.WorldDungeonData dungeon_data_;
		ContentsFinderRecruitmentMemberListResponse				response_ = null;
		/// <summary>
		/// Seconds between polls, while interval_count_ holds the time since the last poll.
		/// room_update_ turns polling off while a prompt or an exit is in progress.
		/// </summary>
		float interval_ = 5.0f;
		float interval_count_ = 0.0f;
		bool room_update_ = true;
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			interval_count_ = 0.0f;
			interval_ = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.CONTENT_FINDER_107);
			// Polling runs every 3 seconds, since this assignment replaces the table value read
			// just above.
			interval_ = 3.0f;

			// The area is derived from the dungeon, so the polling requests carry a matching pair.
			fsm_.GetGameMain().MasterData.FindDungeonId(fsm_.SelectData.WorldDungeonID, out world_data_, out area_data_,
			                                           out  dungeon_data_);
			fsm_.SelectData.WorldAreaID = area_data_.WorldAreaId;

			if(popup_ == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderLobbyPop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				popup_ = lobby_go.GetComponent<RecruitingJoinLobbyPopup>();
				fsm_.AddForeGroundCanvas(lobby_go);

				// The lobby popup's OK button is disabled when the popup is first created.
				popup_.SetActiveOkButton(false);
			}

			// First poll at once on entry, before the timer starts counting.
			Request();

			room_update_ = true;
		}

		public override void Exit ()
		{
		
		}

		public override void Update ()
		{
			if(!room_update_) {
				return;
			}
			// The count is compared before it is increased, so a poll fires on the first frame
			// after the count exceeds the interval, a little over 3 seconds apart; the count then
			// restarts from zero.
			if(interval_ < interval_count_) {
				Request();
				interval_count_ = 0;
			}
			interval_count_ += Time.deltaTime;
		}
		/// <summary>
		/// Opens the popup on the first response and refreshes it with each later response.
		/// </summary>
		private void Show() {
			if(!popup_.IsOpened) {
				popup_.Open();
			}

			popup_.SetUp(fsm_, area_data_, dungeon_data_, response_, OnClickOk, OnClickCancel);
		}

		/// <summary>
		/// Stops polling and asks for confirmation in LobbyGoCheckState.
		/// </summary>
		private void OnClickOk() {
			
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			room_update_ = false;
			Fsm.SendEvent((int)StateEvent.Next);
		}

		private void CheckGoField() {
			if(fsm_.CommonPopupS2Btn.IsOpened) {
				return;
			}
			fsm_.CommonPopupS2Btn.OnClickOkEvent += OnGoField;
			fsm_.CommonPopupS2Btn.OnClickCancelEvent += OnClickCheckCancel;
			fsm_.CommonPopupS2Btn.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23021),TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23022), "ＯＫ", "キャンセル", false);
			fsm_.CommonPopupS2Btn.Open();
			fsm_.GetForeGroundCanvas().ReorderUI();
		}

		/// <summary>
		/// Stops polling and sends the start request without waiting for its response, then calls
		/// Callback with 0 and the finder id; the scene is not popped here.
		/// </summary>
		private void OnGoField() {
			room_update_ = false;
			if(fsm_.CommonPopupS2Btn.IsOpened) {
				fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnGoField;
				fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCheckCancel;
				fsm_.CommonPopupS2Btn.Close();
			}

			GenericClient<ContentsFinderHostQuestStartRequest, ContentsFinderHostQuestStartResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {
			}, true);

			ContentFinderSceneParam param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param != null) {
				if(param.Callback != null) {
					param.Callback(0, fsm_.SelectData.UserFinderID);
				}
			}
		}

		/// <summary>
		/// Closes the lobby and passes true to ApiCancelState, which withdraws the recruitment and
		/// returns to RecruitState.
		/// </summary>
		private void OnClickCancel() {
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			popup_.Close();
			Fsm.SendEvent((int)StateEvent.Back, true);
		}

		private void OnClickCheckCancel() {
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			room_update_ = true;
			if(fsm_.CommonPopupS2Btn.IsOpened) {
				fsm_.CommonPopupS2Btn.OnClickOkEvent -= OnGoField;
				fsm_.CommonPopupS2Btn.OnClickCancelEvent -= OnClickCheckCancel;
				fsm_.CommonPopupS2Btn.Close();
			}
		}

		/// <summary>
		/// Uses RecruitCallback when the recruitment was started from the list (ReRecruitment), and
		/// Callback otherwise; neither runs unless Callback is set.
		/// </summary>
		private void Next() {
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param != null) {
				if(param.Callback != null) {
					if(fsm_.ReRecruitment) {
						if(param.RecruitCallback != null) {
							param.RecruitCallback(0, fsm_.SelectData.UserFinderID);
						}
					} else {
						param.Callback(0, fsm_.SelectData.UserFinderID);
					}
				}
			}
		}

		/// <summary>
		/// Each poll issues two independent requests: the member list, which refreshes the popup or
		/// shows an error, and the room data, which starts the connection once a room name is
		/// present.
		/// </summary>
		private void Request() {
			GenericClient<ContentsFinderRecruitmentMemberListRequest, ContentsFinderRecruitmentMemberListResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.world_area_id = fsm_.SelectData.WorldAreaID;
					request.world_dungeon_id = fsm_.SelectData.WorldDungeonID;
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {

				response_ = response;

					// On failure polling stops and the error popup opens; Show still runs
					// afterwards, so the lobby is refreshed with the failed response.
					if(response.result != 0) {
						Back(response.detail);
					}

					Show();
			},true);

			GenericClient<ContentsFinderGetRoomDataRequest, ContentsFinderGetRoomDataResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {

					// A non-empty room name starts the connection, after any open user detail has
					// been closed.
					if(response.whereabouts != null) {
						if(!string.IsNullOrEmpty(response.whereabouts.room)) {
							fsm_.HideUserDetail();
							ConnectPhoton(response);
						}
					}
				
			},true);
		}

		/// <summary>
		/// Polling stops first. On DungeonList the scene ends with Success and the finder id;
		/// otherwise battle info is filled and the connect scene is pushed for the reported room.
		/// </summary>
		private void ConnectPhoton(ContentsFinderGetRoomDataResponse res ) {

			var gamemain = fsm_.GetGameMain();
			room_update_ = false;

			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				fsm_.PreExit(ContentFinderSceneFsm.CALLBACK_CODE.Success,fsm_.SelectData.UserFinderID);
			} else {
				gamemain.MasterData.FindDungeonId(fsm_.SelectData.WorldDungeonID, out world_data_, out area_data_,
				                                          out   dungeon_data_);
				gamemain.BattleSceneInfo.WorldData = world_data_;
				gamemain.BattleSceneInfo.WorldAreaData = area_data_;
				gamemain.BattleSceneInfo.WorldDungeonData = dungeon_data_;

				var next_scene_info = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();
				next_scene_info.MapAssetID = dungeon_data_.FieldMapAssetId.ToString();
				next_scene_info.UserName = gamemain.UserInfo.UserName.Value;
				next_scene_info.EndCallback = (int code) => { };
				next_scene_info.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.ContentFinder;
				next_scene_info.SelectRoomName = res.whereabouts.room;
				next_scene_info.BeforeMapAssetId = dungeon_data_.FieldMapAssetId.ToString();

				fsm_.PushScene("ConnectPhoton", next_scene_info, false);
			}
		}

		private void OnCompleteConnection(int code) {

			fsm_.FadeOut(GotoField, false);
		}
		
		private void GotoField() {
			var gamemain = fsm_.GetGameMain();
			gamemain.BattleSceneInfo.WorldData = world_data_;
			gamemain.BattleSceneInfo.WorldAreaData = area_data_;
			gamemain.BattleSceneInfo.WorldDungeonData = dungeon_data_;
			fsm_.StartScene("FieldTelepo", null);
		}

		/// <summary>
		/// Stops polling and shows detail with one button; OK closes everything and leaves as host
		/// through ApiCancelState.
		/// </summary>
		private void Back(string detail) {
			room_update_ = false;
			fsm_.CommonPopup.OnClickOkEvent += OnClickPopupOk;
			fsm_.CommonPopup.SetUp(detail,"戻る");
			fsm_.CommonPopup.Open();
		}

		/// <summary>
		/// Closes the error popup, the lobby and any user detail, then Back with true withdraws the
		/// recruitment.
		/// </summary>
		private void OnClickPopupOk() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.CommonPopup.OnClickOkEvent -= OnClickPopupOk;
			fsm_.CommonPopup.Close();
			popup_.Close();
			fsm_.HideUserDetail();
			Fsm.SendEvent((int)StateEvent.Back, true);	
		}
	}

	/// <summary>
	/// Guest's lobby. It polls room data and the member list, waits for the host to start, and
	/// connects once a room is reported.
	/// </summary>
	protected class GuestLobbyState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		
		private ContentFinderSceneFsm		fsm_ = null;

		RecruitingJoinLobbyPopup popup_;
		WorldTable.WorldData world_data_;
		WorldAreaTable.WorldAreaData area_data_;
		WorldDungeonTable.WorldDungeonData dungeon_data_;
		ContentsFinderRecruitmentMemberListResponse				response_ = null;
		float interval_ = 5.0f;
		float interval_count_ = 0.0f;
		/// <summary>
		/// Time allowed after the host starts before the join counts as failed; the count runs only
		/// while is_join_ is set.
		/// </summary>
		float join_interval_ = 5.0f;
		float join_interval_count_ = 0.0f;
		bool room_update_ = true;
		/// <summary>
		/// Set when room data first reports StartWait. It shows the Communicating overlay, stops
		/// member-list requests and starts the join timer.
		/// </summary>
		bool is_join_ = false;

		/// <summary>
		/// Errors from member-list responses are queued here and shown from Update.
		/// </summary>
		Queue<string> error_queue_ = new Queue<string>();

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			interval_count_ = 0.0f;
			interval_ = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.CONTENT_FINDER_107);
			join_interval_ = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.CONTENT_FINDER_108);
			is_join_ = false;

			// The timings in effect are a 3-second poll and a 15-second join limit, replacing the
			// table values read above.
			interval_ = 3.0f;
			join_interval_ = 15.0f;
			join_interval_count_ = 0.0f;

			if(popup_ == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderLobbyPop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				popup_ = lobby_go.GetComponent<RecruitingJoinLobbyPopup>();
				fsm_.AddForeGroundCanvas(lobby_go);
			}

			fsm_.GetMasterData().FindDungeonId(fsm_.SelectData.WorldDungeonID, true, out world_data_, out area_data_,
				out  dungeon_data_);
			// The area is derived from the dungeon, so the polling requests carry a matching pair.
			fsm_.SelectData.WorldAreaID = area_data_.WorldAreaId;

			// Buttons are wired before the first request, so the popup responds as soon as Show
			// opens it.
			popup_.SetCallBack(OnClickOk, OnClickCancel);
			SetRoomUpdate(true);
			Request();
		}

		/// <summary>
		/// Closes the lobby popup on every way out of the state.
		/// </summary>
		public override void Exit ()
		{
			if(popup_.IsOpened){
				popup_.Close();
			}
		}

		private void SetRoomUpdate(bool flg) {
			room_update_ = flg;
		}

		public override void Update ()
		{
			if(!room_update_) {
				return;
			}

			if(interval_ < interval_count_) {
				Request();
				interval_count_ = 0;
			}

			// After StartWait, 15 seconds without a room report opens the failure popup. Back
			// turns polling off, so Update returns early from then on and this fires once.
			if(is_join_) {
				if(join_interval_count_ > join_interval_) {
					Back("接続に失敗しました");
				}
				join_interval_count_ += Time.deltaTime;
			}

			// Only the oldest queued error is shown and the rest are dropped; Back also stops
			// polling, so no more requests add to the queue.
			if(error_queue_.Count > 0) {
				Back(error_queue_.Dequeue());
				error_queue_.Clear();
			}
			interval_count_ += Time.deltaTime;
		}
		private void Show() {
			if(!popup_.IsOpened) {
				popup_.Open();
			}

			popup_.SetUp(fsm_, area_data_, dungeon_data_, response_, OnClickOk, OnClickCancel);
			// The guest lobby disables the popup's button on each refresh.
			popup_.DisableButton();
		}

		/// <summary>
		/// Stops polling and sends the start request without awaiting its reply, then calls
		/// Callback with 0 and the finder id.
		/// </summary>
		private void OnClickOk() {
			
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			SetRoomUpdate(false);

			GenericClient<ContentsFinderHostQuestStartRequest, ContentsFinderHostQuestStartResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {
			}, true);

			ContentFinderSceneParam param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param != null) {
				if(param.Callback != null) {
					param.Callback(0, fsm_.SelectData.UserFinderID);
				}
			}
		}

		private void OnGoField() {
			SetRoomUpdate (false);
			ContentFinderSceneParam param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param != null) {
				if(param.Callback != null) {
					param.Callback(0, fsm_.SelectData.UserFinderID);
				}
			}
		}

		/// <summary>
		/// The back key leads to BackGuestLobbyState, which withdraws the join.
		/// </summary>
		private void OnClickCancel() {
			Fsm.SendEvent(kBackKeyEvent);
		}


		private void Next() {
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param != null) {
				if(param.Callback != null) {
					if(fsm_.ReRecruitment) {
						if(param.RecruitCallback != null) {
							param.RecruitCallback(0, fsm_.SelectData.UserFinderID);
						}
					} else {
						param.Callback(0, fsm_.SelectData.UserFinderID);
					}
				}
			}
		}
		/// <summary>
		/// Room data is requested on every poll; the member list is requested only while is_join_
		/// is false.
		/// </summary>
		private void Request() {
			GenericClient<ContentsFinderGetRoomDataRequest, ContentsFinderGetRoomDataResponse>
				.DoRequest( (request) => {
					// リクエストに入れる値を記載
					// 結果は結果ハンドラに渡ってくるので、そこで取得
					request.user_finder_id = fsm_.SelectData.UserFinderID;
			},  (response) => {
				
					if(response.whereabouts != null) {
						// Status values come from SituationHost: Wait 1, StartWait 2, Quest 3.
						// StartWait marks joining once, and Quest with a room name starts the
						// connection.
						if(response.status == (int)SituationHost.StartWait) {
							if(!is_join_) {
								is_join_ = true;
								fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent,CpCommonLoading.CpStateTextType.Communicating);
							}
						} else if(response.status == (int)SituationHost.Quest) {
							if(!string.IsNullOrEmpty(response.whereabouts.room)) {
								fsm_.HideUserDetail();
								ConnectPhoton(response);
							}
						}
					}
				
			},true);
			if(!is_join_) {
				GenericClient<ContentsFinderRecruitmentMemberListRequest, ContentsFinderRecruitmentMemberListResponse>
					.DoRequest( (request) => {
						// リクエストに入れる値を記載
						// 結果は結果ハンドラに渡ってくるので、そこで取得
						request.world_area_id = fsm_.SelectData.WorldAreaID;
						request.world_dungeon_id = fsm_.SelectData.WorldDungeonID;
						request.user_finder_id = fsm_.SelectData.UserFinderID;
				},  (response) => {

					response_ = response;
						// A failure detail is queued rather than shown here; Show still refreshes
						// the popup with the response.
						if(response.result != 0) {
							error_queue_.Enqueue(response.detail);
						}

						Show();
					
				},true);
			}
			
		}

		/// <summary>
		/// Polling stops first. On DungeonList the scene ends with Success and the finder id;
		/// otherwise battle info is filled and the connect scene is pushed for the reported room.
		/// </summary>
		private void ConnectPhoton(ContentsFinderGetRoomDataResponse res ) {

			var gamemain = fsm_.GetGameMain();
			SetRoomUpdate (false);

			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				fsm_.PreExit(ContentFinderSceneFsm.CALLBACK_CODE.Success,fsm_.SelectData.UserFinderID);
			} else {
				gamemain.MasterData.FindDungeonId(fsm_.SelectData.WorldDungeonID, out world_data_, out area_data_,
				                                          out   dungeon_data_);
				gamemain.BattleSceneInfo.WorldData = world_data_;
				gamemain.BattleSceneInfo.WorldAreaData = area_data_;
				gamemain.BattleSceneInfo.WorldDungeonData = dungeon_data_;

				var next_scene_info = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater();
				next_scene_info.MapAssetID = dungeon_data_.FieldMapAssetId.ToString();
				next_scene_info.UserName = gamemain.UserInfo.UserName.Value;
				next_scene_info.EndCallback = (int code) => { };
				next_scene_info.NextState = CpConnectPhotonSceneFsm.NEXT_STATE.ContentFinder;
				next_scene_info.SelectRoomName = res.whereabouts.room;
				next_scene_info.BeforeMapAssetId = dungeon_data_.FieldMapAssetId.ToString();

				fsm_.PushScene("ConnectPhoton", next_scene_info, false);
			}
		}
		/// <summary>
		/// Host progress codes compared with the status in the room data.
		/// </summary>
		private enum SituationHost {
			Wait = 1,
			StartWait = 2,
			Quest = 3
		}

		private void OnCompleteConnection(int code) {
			fsm_.FadeOut(GotoField, false);
		}
		
		private void GotoField() {
			var gamemain = fsm_.GetGameMain();
			gamemain.BattleSceneInfo.WorldData = world_data_;
			gamemain.BattleSceneInfo.WorldAreaData = area_data_;
			gamemain.BattleSceneInfo.WorldDungeonData = dungeon_data_;
			fsm_.StartScene("FieldTelepo", null);
		}
		/// <summary>
		/// Stops polling and shows detail on top, moving it to the last sibling and reordering the
		/// canvas, then waits for OK.
		/// </summary>
		private void Back(string detail) {
			SetRoomUpdate(false);
			fsm_.CommonPopup.OnClickOkEvent += OnClickPopupOk;
			fsm_.CommonPopup.SetUp(detail,"戻る");
			fsm_.CommonPopup.transform.SetAsLastSibling();
			fsm_.CommonPopup.Open();
			fsm_.GetForeGroundCanvas().ReorderUI();
		}

		/// <summary>
		/// Closes the error popup, the lobby and any user detail. The back key with false then
		/// leads through BackGuestLobbyState to ApiCancelState as a guest.
		/// </summary>
		private void OnClickPopupOk() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.CommonPopup.OnClickOkEvent -= OnClickPopupOk;
			fsm_.CommonPopup.Close();
			popup_.Close();
			fsm_.HideUserDetail();
			Fsm.SendEvent(kBackKeyEvent, false);	
		}
	}

	/// <summary>
	/// Recruitment form reached from the recruitment list. It works like RecruitState, but its
	/// cancel and full-room paths return to the list.
	/// </summary>
	protected class ReRecruitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		private ContentFinderSceneFsm fsm_ = null;
		private bool init_ = false;
		RecruitingJoinPartyPopup join_popup_;

		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			List<int> job = new List<int>();
			List<int> use = new List<int>();
			
			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			// When the popup is first created and a list is present, SelectJobId is seeded from
			// each member slot's recruit_job_id; Use is rebuilt on every entry from the slots
			// already joined.
			if(join_popup_ == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderRecPartyPop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				join_popup_ = lobby_go.GetComponent<RecruitingJoinPartyPopup>();

				fsm_.AddForeGroundCanvas(lobby_go);

				if(chk_data != null) {
					if(chk_data.recruitList != null) {
						for(int i = 0; i < chk_data.recruitList[fsm_.SelectIndex].memmberList.Count; ++ i) {
							job.Add(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].recruit_job_id);
						}
						fsm_.SelectData.SelectJobId = job;
					}
				}
			}
			if(chk_data != null) {
				if(chk_data.recruitList != null) {
					for(int i = 0; i < chk_data.recruitList[fsm_.SelectIndex].memmberList.Count; ++ i) {
						if(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].join_user_id > 0) {
							use.Add(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].join_job_id);
						} else {
							use.Add(0);
						}
					}
					fsm_.SelectData.Use = use;
				}
			}

			join_popup_.SetUp(fsm_, OnSelectMember, OnJoin, OnCancel, OnEndEdit);

			// The stored description is loaded into the popup only on the first entry, so
			// returning from the slot editor does not load it again.
			if(!init_) {
				if(chk_data != null) {
					if(chk_data.recruitList != null) {
						join_popup_.SetDescription(chk_data.recruitList[fsm_.SelectIndex].description);
					}
				}
				init_ = true;
			}

			join_popup_.Open(Opened);
		}

		private void Opened() {
		}
			
		private void OnSelectMember() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			Fsm.SendEvent((int)StateEvent.Finished);
		}

		/// <summary>
		/// Cancel reloads the list on DungeonList and otherwise ends the scene with Cancel.
		/// </summary>
		private void OnCancel() {
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				Fsm.SendEvent((int)StateEvent.Reload);
			} else {
				fsm_.PreExit(CALLBACK_CODE.Cancel, -1);				
			}
		}
		private void OnJoin() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			var param = fsm_.StartParameter as ContentFinderSceneParam;
			if(param.NextState == NEXT_STATE.DungeonList) {
				if(PhotonNetwork.room != null) {
					// Same capacity rule as RecruitState: with MaxPlayers 8, a count of 5 exceeds
					// 4 and shows the full notice, while a count of 4 sends Recruit. With no room
					// nothing is sent.
					if(PhotonNetwork.room.PlayerCount > PhotonNetwork.room.MaxPlayers - kRecruitingNum) {
						FailedRecruit();
					} else {
						Fsm.SendEvent((int)StateEvent.Recruit);
					}
				} 
				
			} else {
				Fsm.SendEvent((int)StateEvent.Next);
			}
		}
		private void OnEndEdit(string description) {
			var str = description.Replace(" ", "　");
			fsm_.SelectData.Description =  str;	
		}
		/// <summary>
		/// Subscribes OnClickOk, which unsubscribes itself and sends Reload back to
		/// RecruitingListState.
		/// </summary>
		private void FailedRecruit() {
			fsm_.CommonPopup.OnClickOkEvent += OnClickOk;
			fsm_.CommonPopup.SetUp("募集人数が一杯のため募集できません","戻る");
			fsm_.CommonPopup.Open();
		}
		private void OnClickOk() {
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.CommonPopup.OnClickOkEvent -= OnClickOk;
			fsm_.CommonPopup.Close();
			Fsm.SendEvent((int)StateEvent.Reload);
		}
	}
	
	/// <summary>
	/// Slot editor for ReRecruitState. It uses the same merge of joined and selected jobs, and both
	/// confirm and cancel return with Back.
	/// </summary>
	protected class ReRecruitDeteilState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		
		private ContentFinderSceneFsm fsm_ = null;
		RecruitingJoinPartyDetailPopup popup_ = null;
		public override void Enter ()
		{
			fsm_ = Owner as ContentFinderSceneFsm;

			if(popup_ == null) {
				UnityEngine.GameObject lobby_base = UnityEngine.Resources.Load("UI/ContentsFinder/ContentsFinderRecPartySelectPop") as UnityEngine.GameObject;
				UnityEngine.GameObject lobby_go = UnityEngine.GameObject.Instantiate(lobby_base);
				popup_ = lobby_go.GetComponent<RecruitingJoinPartyDetailPopup>();
				fsm_.AddForeGroundCanvas(lobby_go);
			}

			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			popup_.SetUp(fsm_, chk_data, OnSelect, OnCancel);

			popup_.Open(Opened);
		}
	
		private void Opened() {

		}

		/// <summary>
		/// Cancel goes straight Back to ReRecruitState, without a back-key state in between.
		/// </summary>
		private void OnCancel() {
			fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			Fsm.SendEvent((int)StateEvent.Back);
		}
	
		private void OnSelect() {

			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			var chk_data = fsm_.state_machine_.TransitionParameter as ContentsFinderRecruitmentMemberListResponse;
            if (chk_data == null)
            {
                chk_data = fsm_.MemberListResponse;
            }

			List<int> job = new List<int>();

			if(chk_data != null) {
				if(chk_data.recruitList != null) {

					// Slots with a joined member keep their recruit job, and open slots take the
					// popup's selections in order, so the selection must cover every open slot.
					int array_count = 0;
					for(int i = 0; i < chk_data.recruitList[fsm_.SelectIndex].memmberList.Count; ++ i) {
						if(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].join_job_id > 0) {
							job.Add(chk_data.recruitList[fsm_.SelectIndex].memmberList[i].recruit_job_id);
						} else {
							job.Add(popup_.GetSelectJoblist()[array_count]);
							array_count ++;
						}
					}
					// 募集者であれば前回選択していたジョブを表示する
					fsm_.SelectData.SelectJobId = job;
				} else {
					fsm_.SelectData.SelectJobId = popup_.GetSelectJoblist();
				}
			} else {
				fsm_.SelectData.SelectJobId = popup_.GetSelectJoblist();
			} 

            
			Fsm.SendEvent((int)StateEvent.Back);
		}
	}

}

}
