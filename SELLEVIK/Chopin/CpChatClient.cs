/*
 * Wraps the chat commands of the shared VenusClient. Each public method builds a request with a
 * fresh command key and sends it, and OnResponse routes each reply by command ID to every
 * registered ICpChatClientListener. Setup must run first: it creates the listener list and the
 * pending-request dictionary, registers this object as a resolver, and registers the receive-only
 * new-notification response. Send, create, join and exit requests are also kept in request_queue_
 * with the method that sends them, so each Connected state sends them again until their reply
 * removes them. A reply with a nonzero ErrorCode reaches listeners as null.
 */
using SELLEVIK.Chopin.Network;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpChatClient : CpClientBase, ICpWebApiResponseResolver
	{
		/// <summary>
		/// Holds what is needed to send a request again: the request object, the Post method that
		/// sends it, and the value that method returned on the first send. Each Post method here
		/// returns 0, so RequestIssueId is 0 and a resend takes the issue_id == 0 branch.
		/// </summary>
		protected class RequestInfo
		{
			private object						user_data_;
			private System.Func<object, uint, uint>	callback_;
			private uint						request_issue_id_;
			/// <summary>
			/// The private parameterless constructor means an instance can only be built with all
			/// three values.
			/// </summary>
			private RequestInfo(){}
			public RequestInfo( object user_data , System.Func<object, uint, uint> callback , uint request_issue_id )
			{
				user_data_ = user_data;
				callback_ = callback;
				request_issue_id_ = request_issue_id;
			}
			public object UserData{ get{return user_data_;} }
			public System.Func<object, uint, uint> CallbackTarget{ get{return callback_;} }
			public uint RequestIssueId{ get{return request_issue_id_;} }
		}

		
		/// <summary>
		/// Null until Setup runs, so AddListener and RemoveListener throw NullReferenceException if
		/// called before it.
		/// </summary>
		protected List<ICpChatClientListener> list_listener_ ;
		/// <summary>
		/// Keyed by command ID, so only one resendable request per command can be pending. A request
		/// sent again before its response replaces the entry where it is stored by index, and
		/// throws where it is stored with Add.
		/// </summary>
		protected Dictionary<int, RequestInfo> request_queue_ ;
		
		public CpChatClient()
			: base()
		{
		}

		/// <summary>
		/// Can be called again: the list and the dictionary are only created when null, so
		/// listeners and pending requests from an earlier call are kept.
		/// </summary>
		public void Setup()
		{	
			// リゾルバとして登録
			this.VenusClient.AddResolver(this);
			
			// 初期化
			if( null == list_listener_)
			{
				list_listener_ = new List<ICpChatClientListener>();
			}
			
			if( null == request_queue_)
			{
				request_queue_ = new Dictionary<int, RequestInfo>();
			}

			// 受信専用レスポンスの登録
			this.VenusClient.RegisterResponse<ChatNewNotificationResponse>(ChatNewNotificationRequest.CommandID);
		}

		/// <summary>
		/// The Contains check drops duplicates, so a listener is called once per event however
		/// often it is added.
		/// </summary>
		public void AddListener( ICpChatClientListener listener )
		{
			if( false == list_listener_.Contains(listener))
			{
				list_listener_.Add(listener);
			}
		}
		
		public void RemoveListener( ICpChatClientListener listener )
		{
			if( true == list_listener_.Contains(listener))
			{
				list_listener_.Remove(listener);
			}
		}
		
		/// <summary>
		/// The timestamp is passed to the server unchanged. The reply arrives in the
		/// ChatReceiveMessage branch of OnResponse, and the request is not queued for resend.
		/// </summary>
		public void RequestReceiveMessage( string room_id , uint unixtime_stamp )
		{
			ChatReceiveMessageRequest request = new ChatReceiveMessageRequest();
			request.commandkey		= CpTcpClientUtil.GetCommandKey();
			request.room_id			= room_id;
			request.unixtime_stamp	= unixtime_stamp;
			
			this.VenusClient.Request<ChatReceiveMessageResponse>(ChatReceiveMessageRequest.CommandID, request );
		}

		/// <summary>
		/// Sends the same command as RequestReceiveMessage with unixtime_stamp fixed at 0. Its
		/// reply therefore reaches listeners through the same OnReceiveMessage call and cannot be
		/// told apart there.
		/// </summary>
		public void RequestReceiveMessageFull( string room_id = "" )
		{
			ChatReceiveMessageRequest request = new ChatReceiveMessageRequest();
			request.commandkey		= CpTcpClientUtil.GetCommandKey();
			request.room_id			= room_id;
			request.unixtime_stamp	= 0;
			
			this.VenusClient.Request<ChatReceiveMessageResponse>(ChatReceiveMessageRequest.CommandID, request );
		}
		
		/// <summary>
		/// PostSendMessage(request) in the last line is evaluated before the store, so the request
		/// is sent first and then recorded with its resend callback. Because the indexer is used, a
		/// second send before the first reply overwrites the pending entry, and only the newer
		/// request is resent on reconnect.
		/// </summary>
		public void RequestSendMessage( string room_id , int type , string message , int notice , long target_user_id = 0 )
		{	
			ChatSnedMessageRequest request = new ChatSnedMessageRequest();
			request.commandkey		= CpTcpClientUtil.GetCommandKey();
			request.message_type	= type;
			request.room_id			= room_id;
			request.to_user		= target_user_id;
			request.message_text	= message;
			// os_type is the platform value cast to int.
			request.os_type = (int)CpChopinGameUtility.GetPlatForm();
			request.notice_message	= notice;
			request_queue_[(int)ChatSnedMessageRequest.CommandID] = new RequestInfo(request, this.PostSendMessage , PostSendMessage(request));
		}
		
		/// <summary>
		/// Used both for the first send and for resends from OnStateChanged. user_data has to be a
		/// ChatSnedMessageRequest: anything else makes the cast give null, and the next line
		/// throws. A new command key is taken on every call, so a resend does not carry the
		/// previous key. Both branches send the same way and return 0.
		/// </summary>
		protected uint PostSendMessage( object user_data , uint issue_id = 0 )
		{
			ChatSnedMessageRequest request = user_data as ChatSnedMessageRequest;
			request.commandkey		= CpTcpClientUtil.GetCommandKey();

			if( issue_id == 0)
			{
				this.VenusClient.Request<ChatSnedMessageResponse>(ChatSnedMessageRequest.CommandID, request );
				return 0;
			}
			
			this.VenusClient.Request<ChatSnedMessageResponse>(ChatSnedMessageRequest.CommandID, request );
			return 0;
		}
		
		/// <summary>
		/// Not queued, so a room-list request lost across a reconnect is not sent again.
		/// </summary>
		public void RequestGetChatRoomList()
		{
			ChatRoomListRequest request = new ChatRoomListRequest();
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			this.VenusClient.Request<ChatRoomListResponse>(ChatRoomListRequest.CommandID, request );
		}
		
		public void CreateChatRom( int type )
		{
			CreateChatRoomRequest request = new CreateChatRoomRequest();
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			request.chat_type = type;
			// The argument PostCreateChatRom(request) runs before Add. A second create before the
			// first reply therefore sends its request and then throws.
			request_queue_.Add( (int)CreateChatRoomRequest.CommandID , new RequestInfo(request, this.PostCreateChatRom , PostCreateChatRom(request)) );
		}
		
		/// <summary>
		/// Turns on IsDetectConnectError before each send, resends included. The create-room branch
		/// of OnResponse turns it off when the reply arrives.
		/// </summary>
		protected uint PostCreateChatRom( object user_data , uint issue_id = 0  )
		{
			CreateChatRoomRequest request = user_data as CreateChatRoomRequest;
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			this.VenusClient.IsDetectConnectError = true;
			
			if( issue_id == 0)
			{
				this.VenusClient.Request<CreateChatRoomResponse>(CreateChatRoomRequest.CommandID, request );
				return 0;
			}
			
			this.VenusClient.Request<CreateChatRoomResponse>(CreateChatRoomRequest.CommandID, request );
			return 0;
		}
		public void RequestJoinChatRoom( string room_id  )
		{
			JoinChatRoomRequest request = new JoinChatRoomRequest();
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			request.room_id = room_id;
			// As with create, the request goes out before Add, so a repeated join sends and then
			// throws while the first entry is still pending.
			request_queue_.Add( (int)JoinChatRoomRequest.CommandID , new RequestInfo(request, this.PostJoinChatRoom , PostJoinChatRoom(request)) );
		}
		
		protected uint PostJoinChatRoom( object user_data , uint issue_id = 0  )
		{
			JoinChatRoomRequest request = user_data as JoinChatRoomRequest;
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			this.VenusClient.IsDetectConnectError = true;
			
			if( issue_id == 0)
			{
				this.VenusClient.Request<JoinChatRoomResponse>(JoinChatRoomRequest.CommandID, request );
				return 0;
			}
			
			this.VenusClient.Request<JoinChatRoomResponse>(JoinChatRoomRequest.CommandID, request );
			return 0;
		}
		
		public void RequestExitChatRoom( string room_id )
		{
			ExitChatRoomRequest request = new ExitChatRoomRequest();
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			request.room_id = room_id;
			// Stored by index like RequestSendMessage, so a repeated exit replaces the pending one
			// without throwing.
			request_queue_[(int)ExitChatRoomRequest.CommandID] = new RequestInfo(request, this.PostExitChatRoom , PostExitChatRoom(request));
		}
		
		/// <summary>
		/// Same steps as PostJoinChatRoom: new command key, IsDetectConnectError on, send, return
		/// 0.
		/// </summary>
		protected uint PostExitChatRoom( object user_data , uint issue_id = 0 )
		{
			ExitChatRoomRequest request = user_data as ExitChatRoomRequest;
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			this.VenusClient.IsDetectConnectError = true;
			
			if( issue_id == 0)
			{
				this.VenusClient.Request<ExitChatRoomResponse>(ExitChatRoomRequest.CommandID, request );
				return 0;
			}
			
			this.VenusClient.Request<ExitChatRoomResponse>(ExitChatRoomRequest.CommandID, request );
			return 0;
		}

		public void RequestChatRoomMemberList( string room_id )
		{
			ChatRoomMemberListRequest request = new ChatRoomMemberListRequest();
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			request.room_id = room_id;
			this.VenusClient.Request<ChatRoomMemberListResponse>(ChatRoomMemberListRequest.CommandID, request );
		}

		/// <summary>
		/// Builds the same ChatRoomMemberListRequest under the same command ID as
		/// RequestChatRoomMemberList. Its reply is therefore delivered through OnRoomMeberList as
		/// well.
		/// </summary>
		public void RequestChatDirectMemberList( string room_id )
		{
			ChatRoomMemberListRequest request = new ChatRoomMemberListRequest();
			request.commandkey = CpTcpClientUtil.GetCommandKey();
			request.room_id = room_id;
			this.VenusClient.Request<ChatRoomMemberListResponse>(ChatRoomMemberListRequest.CommandID, request );
		}

		/// <summary>
		/// On Connected, every entry still in request_queue_ is sent again through its stored
		/// callback. Dictionary order is not defined, so resends can go out in any order. The Post
		/// callbacks only send and leave request_queue_ unchanged, so calling them does not break
		/// the enumeration. After the switch, every listener is told of each state, and the method
		/// returns false in all cases.
		/// </summary>
		public bool OnStateChanged(CpWebApiPeerState state)
		{
			switch( state)
			{
			case CpWebApiPeerState.Disconnected:
				break;
			case CpWebApiPeerState.Connecting:
				break;
			case CpWebApiPeerState.Connected:
				using( var itr = request_queue_.GetEnumerator())
				{
					while( itr.MoveNext())
					{
						if( null != itr.Current.Value.CallbackTarget )
						{
							itr.Current.Value.CallbackTarget.Invoke(itr.Current.Value.UserData , itr.Current.Value.RequestIssueId);
						}
					}
				}
				break;
			case CpWebApiPeerState.Disconnecting:
				break;
			}
			
			using( var itr = list_listener_.GetEnumerator())
			{
				while( itr.MoveNext())
				{
					itr.Current.OnStateChanged(state);
				}
			}
			
			return false;
		}

		/// <summary>
		/// Compares command.Id with each chat command ID in turn. It returns true for the first
		/// match, and false for null or any other ID. In every branch, a nonzero ErrorCode or a
		/// Parameter of another type leaves the response null, and listeners are called with that
		/// null.
		/// </summary>
		public bool OnResponse(CpWebApiCommand command)
		{
			if( null == command)
			{
				return false;
			}
			
			if( ChatReceiveMessageRequest.CommandID == command.Id)
			{
				ChatReceiveMessageResponse response = null;
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as ChatReceiveMessageResponse;
				}
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnReceiveMessage(response);
				}
				
				return true;
			}

			if( ChatSnedMessageRequest.CommandID == command.Id)
			{
				// The entry is removed before listeners are notified, even for an error reply, so
				// the send is not repeated on the next Connected state.
				if( true == request_queue_.ContainsKey((int)ChatSnedMessageRequest.CommandID))
				{
					request_queue_.Remove((int)ChatSnedMessageRequest.CommandID);
				}
				ChatSnedMessageResponse response = null;
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as ChatSnedMessageResponse;
				}
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnFinishedSend( response );
				}
				return true;
			}
			
			if( ChatRoomListRequest.CommandID == command.Id )
			{
				ChatRoomListResponse response = null;
				
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as ChatRoomListResponse;
				}
				
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnReceiveRoomList(response);
				}
				return true;
			}
			
			if( CreateChatRoomRequest.CommandID == command.Id)
			{
				// Clears the flag set in PostCreateChatRom; the join and exit branches below do
				// the same.
				this.VenusClient.IsDetectConnectError = false;
				if( true == request_queue_.ContainsKey((int)CreateChatRoomRequest.CommandID))
				{
					request_queue_.Remove((int)CreateChatRoomRequest.CommandID);
				}
				
				CreateChatRoomResponse response = null;
				
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as CreateChatRoomResponse;
				}
				
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnCreateRoom(response);
				}
				return true;
			}
			
			if( JoinChatRoomRequest.CommandID == command.Id)
			{
				this.VenusClient.IsDetectConnectError = false;
				if( true == request_queue_.ContainsKey((int)JoinChatRoomRequest.CommandID))
				{
					request_queue_.Remove((int)JoinChatRoomRequest.CommandID);
				}
				
				JoinChatRoomResponse response = null;
				
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as JoinChatRoomResponse;
				}
				
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnJoinRoom(response);
				}
				return true;
			}
			
			if( ExitChatRoomRequest.CommandID == command.Id)
			{
				this.VenusClient.IsDetectConnectError = false;
				if( true == request_queue_.ContainsKey((int)ExitChatRoomRequest.CommandID))
				{
					request_queue_.Remove((int)ExitChatRoomRequest.CommandID);
				}
				
				ExitChatRoomResponse response = null;
				
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as ExitChatRoomResponse;
				}
				
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnExitRoom(response);
				}
				return true;
			}
			
			if( ChatRoomMemberListRequest.CommandID == command.Id)
			{
				ChatRoomMemberListResponse response = null;
				
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as ChatRoomMemberListResponse;
				}
				
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnRoomMeberList(response);
				}
				
				return true;
			}

			// チャット新着通知を受信
			if( ChatNewNotificationRequest.CommandID == command.Id)
			{
				ChatNewNotificationResponse response = null;
				
				if( 0 == command.ErrorCode)
				{
					response = command.Parameter as ChatNewNotificationResponse;
					// When Parameter is not a ChatNewNotificationResponse, it is read as a
					// Dictionary<object, object>. Response stays null, so listeners still receive
					// null even with ErrorCode 0.
					if( null == response)
					{
						var notification = command.Parameter as Dictionary<object, object>;
						foreach( var pair in notification)
						{
						}
					}
				}
				
				for( int i = 0; i < list_listener_.Count; i++)
				{
					list_listener_[i].OnNewNotification(response);
				}
				return true;
			}
			
			// IDs not handled above return false.
			return false;
		}
	}
}
