/*
 * Fetches other users' details one user at a time through a small state machine and hands each
 * result to every listener that asked for that user. Request queues listeners per user id, and
 * Update moves the machine from Idle to Inquiry while any are queued. Inquiry sends one detail
 * request and returns to Idle once the reply is handled. A success notifies and removes the user's
 * listeners; a failure notifies them and may keep them queued for another try. Awake must run
 * before Request or Update because it creates the dictionary both use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpSimpleUserInfoFsm : CpStateMachineBehaviourBase
	{
		//--------------------------------
		/// フレンドのキャッシュ管理クラス
		//--------------------------------
		protected class UserInfoCache
		{
			private long	lastaccess_unixtime_seconds_ = 0;
			private FollowerInfo			follower_info_ = null;
			
			//--------------------------------
			/// newの禁止
			//--------------------------------
			private UserInfoCache( ){}
			
			//--------------------------------
			/// コンストラクタ
			//--------------------------------
			public UserInfoCache(FollowerInfo fi){
				follower_info_ = fi;
				lastaccess_unixtime_seconds_ = CpGlobalTime.getUtcNowTimeSec();
			}
			
			public UserInfoCache(FollowerInfo fi, long t){
				follower_info_ = fi;
				lastaccess_unixtime_seconds_ = t;
			}
			
			//アクセッサ
			public FollowerInfo FollowerInfo{
				get{ return follower_info_; }
			}
			public long LastAccessUnixtimeSeconds{
				get{ return lastaccess_unixtime_seconds_; }
			}
			
			public void UpdateLastAccess(){
				lastaccess_unixtime_seconds_ = CpGlobalTime.getUtcNowTimeSec();
			}
		}

		//------------------------------------------------------------------
		/// ユーザー情報リクエスト用構造体
		/// 同一UserIDに対して複数リスナから要求を受けた時向けの構造
		//------------------------------------------------------------------
		protected class UserInfoRequest
		{
			/// <summary>
			/// One entry per waiting listener. Several entries may share a user id, and each is
			/// called back when that user's reply is handled.
			/// </summary>
			private ICpSimpleUserInfoListener		listener_ = null;
			private object							user_data_ = null;
			
			//--------------------------------
			/// newの禁止
			//--------------------------------
			private UserInfoRequest(){}
			
			public UserInfoRequest( ICpSimpleUserInfoListener listener, object user_data ){
				listener_ = listener;
				user_data_ = user_data;
			}

			public ICpSimpleUserInfoListener Listener {
				get{ return listener_; }
			}
			
			private object UserData {
				get{ return user_data_; }
			}
		}

		//--------------------------------
		/// FSM情報
		//--------------------------------
		protected enum StateEvent
		{
			Finished = 0,	// 定型文
		}

		
		//--------------------------------
		/// Idle
		//--------------------------------
		protected class IdleState : StateBase {}
		
		//--------------------------------
		// Init
		//--------------------------------
		protected class InitState : StateBase
		{
			/// <summary>
			/// Creates the client, then fires Finished at once, which moves the machine to Idle per
			/// InitStateTable.
			/// </summary>
			public override void Enter()
			{
				CpSimpleUserInfoFsm fsm = Owner as CpSimpleUserInfoFsm;
				
				fsm.SetupEnvironment();
				
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		
		//--------------------------------
		// Inquiry
		//--------------------------------
		protected class InquiryState : StateBase
		{
			private CpSimpleUserInfoFsm					simple_userinfo_fsm_ = null;
			private	long								inquery_user_id_ = 0;
			
			/// <summary>
			/// With requests pending, picks one user id and sends a single detail request whose
			/// reply arrives in OnResnponceApi. With nothing pending, it fires Finished straight
			/// back to Idle.
			/// </summary>
			public override void Enter()
			{
				simple_userinfo_fsm_ = Owner as CpSimpleUserInfoFsm;
				if( simple_userinfo_fsm_.InqueryInfo.Count > 0 ){
					// Takes the smallest key above the one last asked, wrapping round, so each
					// queued user gets a turn even when another keeps failing.
					var keys = simple_userinfo_fsm_.InqueryInfo.Keys;
					long last_id = simple_userinfo_fsm_.last_inquery_user_id_;
					// Example: with keys 5, 9 and 12 and last id 9, it picks 12. Next time no key
					// exceeds 12, so it wraps to 5. The last id starts at long.MinValue, so the
					// first pick is the smallest key.
					inquery_user_id_ = keys.Any( k => k > last_id ) ? keys.Where( k => k > last_id ).Min() : keys.Min();
					simple_userinfo_fsm_.last_inquery_user_id_ = inquery_user_id_;
					GenericClient<UserDetailRequest, UserDetailResponse>.DoRequest( request => request.userIdList = new List<long>{ inquery_user_id_ }, OnResnponceApi );
				}
				else{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
			
			public override void Exit() { }
			
			/// <summary>
			/// A null reply, a non-zero result code, an empty user list or a first user whose id
			/// differs from the one asked all count as failure. Finished is sent in every case, so
			/// the machine returns to Idle after each reply.
			/// </summary>
			private void OnResnponceApi( UserDetailResponse result )
			{
				if( result == null || result.result != 0 )
				{
					//通信失敗
					simple_userinfo_fsm_.RequestCallback_Failed( inquery_user_id_ );
				}
				else
				{
					//通信成功
					if( result.userList.Count > 0 && inquery_user_id_ == result.userList[0].user_id ){
						var fi = new FollowerInfo();
						fi.Import( result.userList[0] );
						simple_userinfo_fsm_.AdduserInfo( fi.UserId, fi );

						simple_userinfo_fsm_.Collect();
						simple_userinfo_fsm_.RequestCallback_Success( fi );
					}
					else{
						simple_userinfo_fsm_.RequestCallback_Failed( inquery_user_id_ );
					}
				}
				
				// @brief	通信処理完了
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		//--------------------------------
		// メンバ変数
		//--------------------------------
		private CpUserDetailClient								user_detail_client_ = null;	// 他ユーザー情報

		private Dictionary<long, List<UserInfoRequest>>		request_list_   = null;     // リクエスト要求者リスト
		private long						last_inquery_user_id_ = long.MinValue;	// 直前に問い合わせたユーザーID
		/// <summary>
		/// Shared by all users, not kept per user. Each Request call overwrites it, so the latest
		/// caller decides whether failed users stay queued.
		/// </summary>
		private bool						is_loop_request_ = true;
		//--------------------------------
		// メソッド
		//--------------------------------
		public CpSimpleUserInfoFsm() {}

		/// <summary>
		/// Adds the listener under user_id unless that same listener object is already waiting for
		/// it; in that case its user_data is not replaced. Nothing is sent here, because the
		/// request goes out once Update finds the machine idle.
		/// </summary>
		public void Request( long user_id, ICpSimpleUserInfoListener listener, object user_data, bool use_cache = true, bool isLoopRequest = true )
		{
			if( request_list_.ContainsKey( user_id ) )
			{
				// 同一リスナの存在する場合にはリクエストを発行しない
				var request_cache = request_list_[user_id].Find(x=> x.Listener == listener);
				if( request_cache == null ){
					request_list_[user_id].Add( new UserInfoRequest( listener, user_data ) );
				}
			}
			else{
				request_list_.Add( user_id, new List<UserInfoRequest>(){ new UserInfoRequest( listener, user_data ) } );
			}

			this.is_loop_request_=isLoopRequest;
		}
		
		public FollowerInfo GetCachedInfo( long user_id ){
			return null;
		}
		
		protected void Collect(){
		}
		
		protected void AdduserInfo( long user_id, FollowerInfo fi ){
		}
				
		private static List<KeyValuePair<uint, UserInfoCache>> sortByValue(Dictionary<uint, UserInfoCache> dict)
    	{
			List<KeyValuePair<uint, UserInfoCache>> pairs = new List<KeyValuePair<uint, UserInfoCache>>(dict);
			pairs.Sort((lhs, rhs) => (int)(rhs.Value.LastAccessUnixtimeSeconds - lhs.Value.LastAccessUnixtimeSeconds));
			return pairs;
		}
		
		/// <summary>
		/// Calls every listener waiting for fi.UserId, then drops the entry so the user is not
		/// asked again. A user id with no entry is ignored.
		/// </summary>
		protected void RequestCallback_Success( FollowerInfo fi ){
			if( request_list_.ContainsKey( fi.UserId ) ){
				var request = request_list_[fi.UserId];
				int cnt = request.Count;
				for( int i = 0; i < cnt; ++i ){
					request[i].Listener.OnSuccessedReceiveSimpleUserInfo( fi );
				}

				request_list_.Remove(fi.UserId);
			}
		}
		
		/// <summary>
		/// Calls every waiting listener's failure handler. While looping is on, the entry stays, so
		/// Update sends the machine back to Inquiry and the user is asked again in turn with the
		/// others.
		/// </summary>
		protected void RequestCallback_Failed( long user_id ){
			if( request_list_.ContainsKey( user_id ) ){
				var request = request_list_[user_id];
				int cnt = request.Count;
				for( int i = 0; i < cnt; ++i ){
					request[i].Listener.OnFailedReceiveSimpleUserInfo();
				}

				if(!is_loop_request_){
					request_list_.Remove(user_id);
				}
			}
		}
		
		/// <summary>
		/// Creates the detail client only once, so re-entering Init keeps the same instance. It
		/// always returns true.
		/// </summary>
		protected override bool SetupEnvironment()
		{
			if( user_detail_client_ == null ){
				user_detail_client_ = new CpUserDetailClient();
			}

			return true;
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			// ステートマシーン初期化
			request_list_ = new Dictionary<long, List<UserInfoRequest>>();
		}
		
		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			
			// Sending Finished while in Inquiry would move the machine to Idle, so checking for
			// Idle first keeps a request in flight from being abandoned.
			if( request_list_.Count > 0 && state_machine_.CurrentStateType == typeof(IdleState) ){
				state_machine_.SendEvent((int)StateEvent.Finished);
			}
		}
		
		
		//--------------------------------
		/// アクセッサ
		//--------------------------------
		protected CpUserDetailClient UserDetailClient {
			get{ return user_detail_client_; }
		}
		
		//--------------------------------
		/// 問い合わせ対象取得
		//--------------------------------
		protected Dictionary<long, List<UserInfoRequest>> InqueryInfo {
			get{ return request_list_; }
		}
		
		/// <summary>
		/// All three transitions share the Finished event, so each SendEvent's effect depends on
		/// the current state: Init goes to Idle, Idle to Inquiry, and Inquiry back to Idle.
		/// </summary>
		protected override void InitStateTable(){
			
			state_machine_.AddTransition<InitState, IdleState>( (int)StateEvent.Finished );
			state_machine_.AddTransition<IdleState,InquiryState>( (int)StateEvent.Finished );
			state_machine_.AddTransition<InquiryState, IdleState>( (int)StateEvent.Finished );
				
			state_machine_.SetStartState<InitState>();
		}
	}
}
