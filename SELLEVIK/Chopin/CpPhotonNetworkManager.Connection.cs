using System;
using ExitGames.Client.Photon;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The connection side of the manager: connects to the master server, joins a map's lobby and
	/// its rooms, and tells the reconnection and teleport scenes how it went through the actions.
	/// </summary>
	public partial class CpPhotonNetworkManager
	{
		/// <summary>A room was joined; the argument is this player's actor id.</summary>
		public Action<int> OnCompleteAction;
		/// <summary>The connection to the server failed; the argument is the cause.</summary>
		public Action<int> OnFailedAction;
		public Action OnJoinedLobyAction;
		/// <summary>A room join failed; the argument is the server's error code.</summary>
		public Action<int> OnJoinedRoomFailedAction;
		/// <summary>The connection was lost.</summary>
		public Action OnDisConectAction;
		/// <summary>Run by the teleport scene once the old room's chat is left.</summary>
		public Action OnTelepoAction;

		/// <summary>The lobby's room list has arrived since the last connect.</summary>
		public bool room_list_updateed_;
		public int last_targeted_id_ = -1;

		/// <summary>The room joined last, or to join next.</summary>
		public string LastRoomName { get; set; }
		/// <summary>The room this client is in.</summary>
		public string JoinRoomName { get; set; }
		/// <summary>The room left last.</summary>
		public string BeforeRoomName { get; set; }

		bool connecting_;
		Action on_left_;

		public void StartConectionMasterForTelepo( string lobby_name, string user_name )
		{
			PhotonNetwork.playerName = user_name;
			ConnectLobby( lobby_name );
		}

		/// <summary>Connects again to the lobby the client was in.</summary>
		public void Reconnection()
		{
			ConnectLobby( PhotonNetwork.lobby.Name );
		}

		/// <summary>Connects to the lobby; ReJoinRoom then returns to the room.</summary>
		public void Reconnection( string lobby_name, string room_name, int actor_id )
		{
			LastRoomName = room_name;
			ConnectLobby( lobby_name );
		}

		public void StartJoinRoom()
		{
			PhotonNetwork.JoinRoom( LastRoomName );
		}

		public void ReJoinRoom()
		{
			PhotonNetwork.ReJoinRoom( LastRoomName );
		}

		/// <summary>Any open room of the lobby that is for random joining and not in a boss battle.</summary>
		public void StartJoinRandomRoom()
		{
			var properties = new Hashtable();
			properties.Add( "restriction", (int)PhotonRxStream.ConnectionType.Rundom );
			properties.Add( "locked", false );
			PhotonNetwork.JoinRandomRoom( properties, 0 );
		}

		/// <summary>
		/// Stops the connect in progress and leaves the room, staying in it as inactive when
		/// become_inactive (so that ReJoinRoom can return); on_left runs once the room is left.
		/// </summary>
		public void Exit( Action on_left, bool become_inactive )
		{
			connecting_ = false;
			room_list_updateed_ = false;
			on_left_ = on_left;
			if( PhotonNetwork.room == null || !PhotonNetwork.LeaveRoom( become_inactive ) )
			{
				on_left_ = null;
				if( on_left != null ) on_left();
			}
		}

		void ConnectLobby( string lobby_name )
		{
			room_list_updateed_ = false;
			connecting_ = true;
			PhotonNetwork.lobby = new TypedLobby( lobby_name, LobbyType.Default );
			PhotonNetwork.ConnectUsingSettings( CpDefine.PhotonGameServerVersion );
		}

		void OnConnectedToMaster()
		{
			if( connecting_ && !PhotonNetwork.autoJoinLobby )
			{
				PhotonNetwork.JoinLobby( PhotonNetwork.lobby );
			}
		}

		void OnJoinedLobby()
		{
			connecting_ = false;
			if( OnJoinedLobyAction != null ) OnJoinedLobyAction();
		}

		void OnReceivedRoomListUpdate()
		{
			room_list_updateed_ = true;
		}

		void OnJoinedRoom()
		{
			JoinRoomName = LastRoomName = PhotonNetwork.room.Name;
			if( OnCompleteAction != null ) OnCompleteAction( PhotonNetwork.player.ID );
		}

		void OnLeftRoom()
		{
			BeforeRoomName = JoinRoomName;
			JoinRoomName = string.Empty;
			var on_left = on_left_;
			on_left_ = null;
			if( on_left != null ) on_left();
		}

		void OnPhotonJoinRoomFailed( object[] code_and_message )
		{
			if( OnJoinedRoomFailedAction != null ) OnJoinedRoomFailedAction( Convert.ToInt32( code_and_message[0] ) );
		}

		void OnPhotonRandomJoinFailed( object[] code_and_message )
		{
			OnPhotonJoinRoomFailed( code_and_message );
		}

		void OnFailedToConnectToPhoton( object cause )
		{
			connecting_ = false;
			if( OnFailedAction != null ) OnFailedAction( Convert.ToInt32( cause ) );
		}

		void OnConnectionFail( object cause )
		{
			if( OnDisConectAction != null ) OnDisConectAction();
		}
	}
}
