/*
 * A debug scene state machine for running save-sync and chat requests by hand. OnGUI draws four
 * buttons, each sending an event that moves the machine from InitState into one action state; that
 * state starts its work in a coroutine run by the owner and sends Finished to return to InitState.
 * Every action state reaches the owner by casting Owner with as, so the states need this class as
 * their owner. CreateRoomState keeps its chat client between entries, while the save-sync states
 * look up their manager on every entry.
 */
#pragma warning disable 219

using UnityEngine;

namespace SELLEVIK.Chopin
{
	//----------------------------------
	public class CpPostSaveTcpTestFsm : CpSceneBaseFsm
	{
		public CpPostSaveTcpTestFsm( )
		{
		}

		protected override void InitStateTableImpl_( )
		{
			#pragma warning disable 162

			// The transitions form a star: each action state is reached only from InitState by its
			// own event and leaves only by Finished, so a new test can start only after the
			// previous one reports back.
			state_machine_.AddTransition<InitState, PostState>( 	(int)StateEvent.Post		);
			state_machine_.AddTransition<PostState, InitState>( 	(int)StateEvent.Finished	);
			state_machine_.AddTransition<InitState, GetState>( 		(int)StateEvent.Get			);
			state_machine_.AddTransition<GetState, InitState>( 		(int)StateEvent.Finished	);
			state_machine_.AddTransition<InitState, PostPHPState>( 	(int)StateEvent.PostPHP		);
			state_machine_.AddTransition<PostPHPState, InitState>( 	(int)StateEvent.Finished	);
			state_machine_.AddTransition<InitState, PostPHPState>( 	(int)StateEvent.PostPHP		);
			state_machine_.AddTransition<PostPHPState, InitState>( 	(int)StateEvent.Finished	);

        state_machine_.AddTransition<InitState,      CreateRoomState>(              (int)StateEvent.CreateRoom);
        state_machine_.AddTransition<CreateRoomState,      InitState>(              (int)StateEvent.Finished);

			// The machine starts idle in InitState, which sends no requests by itself.
			state_machine_.SetStartState<InitState>( );
			
			#pragma warning restore 162
		}

		/// <summary>
		/// Unity can call OnGUI several times per frame; GUI.Button returns true only for the click
		/// itself, so each press sends its event once. Rects are x, y, width, height in pixels:
		/// Post, Get and PostPHP stack down the left at y 64, 224 and 416, and CreateRoom sits
		/// right of Post at x 224.
		/// </summary>
		void OnGUI( )
		{
			//----------
			Rect wbtn = new Rect( 64, 64, 128, 128 );
			if( GUI.Button( wbtn, "Post" ) )
			{
				state_machine_.SendEvent( (int)StateEvent.Post );
			}

			//----------
			Rect wbtn_2 = new Rect( 64, 224, 128, 128 );
			if( GUI.Button( wbtn_2, "Get" ) )
			{
				state_machine_.SendEvent( (int)StateEvent.Get );
			}

			//----------
			Rect wbtn_3 = new Rect( 64, 416, 128, 128 );
			if( GUI.Button( wbtn_3, "PostPHP" ) )
			{
				state_machine_.SendEvent( (int)StateEvent.PostPHP );
			}

			//----------
			Rect item_request_btn = new Rect( 224, 64, 128, 128 );
			if( GUI.Button( item_request_btn, "CreateRoom" ) )
			{
				state_machine_.SendEvent( (int)StateEvent.CreateRoom );
			}
		}

		/// <summary>
		/// The events are cast to int for the machine; Finished, value 0, is the one return event
		/// shared by all four action states.
		/// </summary>
		private enum StateEvent 
		{	
			Finished , 
			Post ,
			Get,
			PostPHP ,
            CreateRoom,
		};
		
		//----------
		protected class CreateRoomState : StateBase , ICpChatRoomManagedListener
		{
			protected CpPostSaveTcpTestFsm post_save_tcp_fsm_ = null;

			/// <summary>
			/// Kept across entries, so only the first entry searches the scene, registers the
			/// listener, starts the client and waits for it.
			/// </summary>
			protected CpChatClientFsm	chat_client_fsm_ = null;

			public CreateRoomState(){}


			public override void Enter()
			{
				post_save_tcp_fsm_ = this.Owner as CpPostSaveTcpTestFsm;
				post_save_tcp_fsm_.DumpNowState( );

				// The work runs as a coroutine on the owner, so Enter returns at once and the
				// waits below can span frames.
				post_save_tcp_fsm_.StartCoroutineCall( DelayEnter() );
			}

			public override void Exit()
			{
				if( null != chat_client_fsm_ )
				{
					chat_client_fsm_.RemoveListener( this );
				}
			}

			protected System.Collections.IEnumerator DelayEnter()
			{
				// If no CpChatClientFsm exists in the scene, the coroutine ends here without
				// sending Finished, and the machine stays in this state.
				if( null == chat_client_fsm_ )
				{
					chat_client_fsm_ = Object.FindObjectOfType<CpChatClientFsm>();
					if( null == chat_client_fsm_ )
					{
						yield break;
					}

					chat_client_fsm_.AddListener( this );
					chat_client_fsm_.StartClient( );

					// Polls once per frame until the client reports ready.
					while( false == chat_client_fsm_.IsReady( ) )
					{
						yield return new WaitForEndOfFrame();
					}
				}

				// This one-frame wait happens on every entry, including later ones that skip the
				// setup above.
				yield return new WaitForEndOfFrame();

				chat_client_fsm_.CreateRoom( 4 );

				// Finished is sent right after the create call, not from OnCreatedRoom, so the
				// return to InitState does not wait for the room result.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}

			/// <summary>
			/// The listener callbacks are required by the interface and do nothing here.
			/// </summary>
			public void OnCreatedRoom( bool state , string room_id )
			{
			}

			public void OnJoinedRoom( bool state )
			{
			}

			public void OnLeavedRoom( bool state )
			{
			}
		}

		//----------
		protected class GetState : StateBase , ICpSaveSyncListener
		{
			private CpPostSaveTcpTestFsm post_save_tcp_fsm_ = null;

			public GetState(){}
			
			/// <summary>
			/// Requests a full TCP get through the scene's CpSaveSyncFsm and returns to InitState
			/// from the get callbacks.
			/// </summary>
			public override void Enter()
			{
				post_save_tcp_fsm_ = this.Owner as CpPostSaveTcpTestFsm;
				post_save_tcp_fsm_.DumpNowState( );

				post_save_tcp_fsm_.StartCoroutineCall( DelayEnter() );
			}

			public override void Exit()
			{
			}
		
			protected System.Collections.IEnumerator DelayEnter()
			{
				// The manager is searched on each entry; without one no request is made and
				// Finished is never sent.
				CpSaveSyncFsm savesync_fsm  = Object.FindObjectOfType<CpSaveSyncFsm>( );
				if( null == savesync_fsm )
				{
					yield break;
				}

				// Passes itself as the listener, so the return to InitState comes from the
				// callbacks below rather than from this coroutine.
				savesync_fsm.Request( CpSaveSyncFsm.RequestType.TcpGetAll , this );
			}

			/// <summary>
			/// The post callbacks belong to the listener interface; this state issues only a get
			/// request and leaves them empty.
			/// </summary>
			public void OnSuccessed_PostSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
			}
			public void OnFailed_PostSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
			}

			public void OnSuccessed_GetSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
				// Success and failure both send Finished, so either outcome returns to InitState.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}
			public void OnFailed_GetSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
				Fsm.SendEvent( (int)StateEvent.Finished );
			}
		}

		//----------
		protected class InitState : StateBase
		{
			protected CpPostSaveTcpTestFsm post_save_tcp_fsm_ = null;
			
			public InitState(){}
			
			/// <summary>
			/// The idle hub: entering it only dumps the current state, and all four button events
			/// leave from here.
			/// </summary>
			public override void Enter()
			{
				post_save_tcp_fsm_ = this.Owner as CpPostSaveTcpTestFsm;
				post_save_tcp_fsm_.DumpNowState( );
			}

			public override void Exit()
			{
			}
		}

		//----------
		protected class PostState : StateBase , ICpSaveSyncListener
		{
			private CpPostSaveTcpTestFsm post_save_tcp_fsm_ = null;
			
			public PostState(){}
			
			/// <summary>
			/// Mirrors GetState for a full TCP post: it requests TcpPostAll, and only the post
			/// callbacks send Finished.
			/// </summary>
			public override void Enter()
			{
				post_save_tcp_fsm_ = this.Owner as CpPostSaveTcpTestFsm;
				post_save_tcp_fsm_.DumpNowState( );

				post_save_tcp_fsm_.StartCoroutineCall( DelayEnter() );
			}
			public override void Exit()
			{
			}
		
			protected System.Collections.IEnumerator DelayEnter()
			{
				// As in GetState, a missing CpSaveSyncFsm ends the coroutine with no request and
				// no Finished.
				CpSaveSyncFsm savesync_fsm  = Object.FindObjectOfType<CpSaveSyncFsm>( );
				if( null == savesync_fsm )
				{
					yield break;
				}

				savesync_fsm.Request( CpSaveSyncFsm.RequestType.TcpPostAll , this );
			}

			public void OnSuccessed_PostSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
				// Either outcome of the post returns to InitState.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}
			public void OnFailed_PostSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
				Fsm.SendEvent( (int)StateEvent.Finished );
			}

			/// <summary>
			/// The get callbacks are part of the interface and left empty, since this state issues
			/// no get request.
			/// </summary>
			public void OnSuccessed_GetSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
			}
			public void OnFailed_GetSaveSync( CpSaveSyncFsm.RequestType type , object user_data )
			{
			}
		}

		//----------
		protected class PostPHPState : StateBase
		{
			public PostPHPState( ){}
			
			/// <summary>
			/// Unlike the other action states it uses no manager or listener: it waits one frame,
			/// decodes a fixed Base64 text into bytes, wraps them in a memory stream and finishes.
			/// </summary>
			public override void Enter()
			{
				var post_save_fsm	= this.Owner as CpPostSaveTcpTestFsm;
				post_save_fsm.DumpNowState( );

				post_save_fsm.StartCoroutineCall( DelayEnter() );
			}
			public override void Exit()
			{ 
			}

			protected System.Collections.IEnumerator DelayEnter()
			{
				yield return new WaitForEndOfFrame();

				var progress_base64 	= "gqRtYXJrpWNyb296sVVzZXJRdWVzdFByb2dyZXNzgbNsaXN0X3Byb2dyZXNzX2luZm9f3ABkgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAAIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAAGCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAACgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAA4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAASCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAFgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAABoKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAAeCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAIgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAACYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAAqCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAALgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAADIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAA2CqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAOgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAD4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAABCCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAARgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAEoKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAABOCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAUgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAFYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAABaCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAXgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAGIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAABmCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAagqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAG4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAByCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAdgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAHoKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAB+CqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAggqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAIYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAACKCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAjgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAJIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAACWCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAmgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAJ4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAACiCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAApgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAKoKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAACuCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAsgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAALYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAC6CqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAvgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAMIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAADGCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAAygqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAM4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAADSCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAA1gqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAANoKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAADeCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAA4gqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAOYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAADqCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAA7gqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAPIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAD2CqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAAA+gqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAP4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAECCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABBgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAQoKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAEOCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABEgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAARYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAEaCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABHgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAASIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAEmCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABKgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAS4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAEyCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABNgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAToKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAE+CqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABQgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAUYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAFKCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABTgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAVIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAFWCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABWgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAV4KpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAFiCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABZgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAWoKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAFuCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABcgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAXYKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAF6CqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABfgqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAYIKpcHJvZ3Jlc3Nf0gAAAACpcXVlc3RfaWRf0gAAAGGCqXByb2dyZXNzX9IAAAAAqXF1ZXN0X2lkX9IAAABigqlwcm9ncmVzc1/SAAAAAKlxdWVzdF9pZF/SAAAAYw==";
				// Convert.FromBase64String throws FormatException on malformed input, which would
				// end the coroutine before Finished is sent.
				var progress_data_byte	= System.Convert.FromBase64String( progress_base64 );

				// The using block disposes the stream as soon as its body ends.
				using( var progress_data_stream = new System.IO.MemoryStream( progress_data_byte ) )
				{
				}
				// Finished is sent with no check on the decoded data, so once the decode succeeds
				// this state returns to InitState.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}
		}
	}
}
