// Stand-in for Photon Unity Networking (PUN) and its realtime server: not the real protocol. The
// server (PhotonServer) keeps lobbies, rooms and players in memory in this process; PhotonNetwork is
// this process's client of it. As in PUN, answers come later: the callbacks (OnConnectedToMaster,
// OnJoinedRoom, OnPhotonPlayerConnected ...) are called by name on every live MonoBehaviour, and
// events (OnEventCall) and RPCs reach this client on the following frames.
// PUN's older name of ClientState, which the networking peer's State is compared with as well.
global using PeerState = ClientState;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joined, Disconnected }

public enum ConnectionState { Disconnected, Connecting, Connected }

public enum LobbyType : byte { Default = 0 }

public class PunRPC : Attribute {}

public class ServerSettings
{
	public enum HostingOption { NotSet = 0, PhotonCloud = 1, SelfHosted = 2 }

	public HostingOption HostType = HostingOption.NotSet;
	public string ServerAddress = "127.0.0.1";
	public string AppID = string.Empty;
}

public class AuthenticationValues
{
	public string UserId { get; set; }

	public AuthenticationValues() {}
	public AuthenticationValues(string userId) { UserId = userId; }
}

public class TypedLobby
{
	public string Name;
	public LobbyType Type;

	public TypedLobby() { Name = string.Empty; }
	public TypedLobby(string name, LobbyType type) { Name = name ?? string.Empty; Type = type; }
}

public class RoomOptions
{
	public bool IsOpen = true;
	public bool IsVisible = true;
	public byte MaxPlayers;
	public int PlayerTtl;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class RaiseEventOptions
{
	public ReceiverGroup Receivers;
	public int[] TargetActors;
	public byte InterestGroup;
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string UserId { get; internal set; }
	public bool IsLocal { get; private set; }
	public Hashtable CustomProperties { get; private set; }

	public PhotonPlayer(bool isLocal, int actorId, string userId)
	{
		IsLocal = isLocal;
		ID = actorId;
		UserId = userId;
		CustomProperties = new Hashtable();
	}

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		// expectedValues and webForward are ignored here, so the change is never conditional. In
		// PUN the server applies it only when the current values match expectedValues.
		PhotonServer.Merge(CustomProperties, propertiesToSet);
		PhotonServer.ToRoomOf(this, "OnPhotonPlayerPropertiesChanged", new object[] { this, PhotonServer.Copy(propertiesToSet) });
	}

	public override string ToString() { return "#" + ID + " " + UserId; }
}

public class RoomInfo
{
	public string Name { get; protected set; }
	public int MaxPlayers { get; protected set; }
	public bool IsOpen { get; set; }
	public bool IsVisible { get; set; }
	public Hashtable CustomProperties { get; protected set; }
	public virtual int PlayerCount { get { return 0; } }

	// PUN's older names.
	public int playerCount { get { return PlayerCount; } }
	public int maxPlayers { get { return MaxPlayers; } }
	public string name { get { return Name; } }
}

public class Room : RoomInfo
{
	internal readonly string LobbyName;
	internal readonly int PlayerTtl;
	internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
	internal int LastActorId;

	internal Room(string name, RoomOptions options, string lobbyName)
	{
		options = options ?? new RoomOptions();
		Name = name;
		LobbyName = lobbyName;
		MaxPlayers = options.MaxPlayers;
		PlayerTtl = options.PlayerTtl;
		IsOpen = options.IsOpen;
		IsVisible = options.IsVisible;
		CustomProperties = PhotonServer.Copy(options.CustomRoomProperties) ?? new Hashtable();
	}

	public override int PlayerCount { get { return Players.Count; } }

	public PhotonPlayer MasterClient { get { return Players.Count == 0 ? null : Players[0]; } }

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		PhotonServer.Merge(CustomProperties, propertiesToSet);
		PhotonServer.ToRoom(this, "OnPhotonCustomRoomPropertiesChanged", PhotonServer.Copy(propertiesToSet));
	}
}

public delegate void EventCallback(byte eventCode, object content, int senderId);

public class NetworkingPeer
{
	public ClientState State { get; internal set; }
	public readonly Dictionary<int, PhotonView> photonViewList = new Dictionary<int, PhotonView>();

	// Sends an event through the server to the room's receivers.
	public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
	{
		if (PhotonNetwork.room == null) return false;
		// sendReliable is ignored here; in PUN an unreliable event may be lost.
		PhotonServer.RaiseEvent(PhotonNetwork.player, eventCode, customEventContent, raiseEventOptions);
		return true;
	}
}

public static class PhotonNetwork
{
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static AuthenticationValues AuthValues;
	public static EventCallback OnEventCall;
	public static bool autoJoinLobby = true;
	public static bool isMessageQueueRunning = true;
	public static TypedLobby lobby = new TypedLobby();
	public static string playerName;

	static PhotonPlayer player_;
	public static PhotonPlayer player
	{
		get { return player_ ?? (player_ = new PhotonPlayer(true, -1, AuthValues == null ? null : AuthValues.UserId)); }
	}

	public static Room room { get; internal set; }

	public static ClientState connectionStateDetailed { get { return networkingPeer.State; } }

	public static ConnectionState connectionState
	{
		get
		{
			switch (networkingPeer.State)
			{
			case ClientState.PeerCreated:
			case ClientState.Disconnected: return ConnectionState.Disconnected;
			case ClientState.ConnectingToMasterserver: return ConnectionState.Connecting;
			default: return ConnectionState.Connected;
			}
		}
	}

	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static bool connectedAndReady { get { return OnMaster || inRoom; } }
	public static bool inRoom { get { return networkingPeer.State == ClientState.Joined; } }

	static bool OnMaster { get { return networkingPeer.State == ClientState.ConnectedToMaster || networkingPeer.State == ClientState.JoinedLobby; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		// gameVersion is ignored here, while PUN keeps clients of different versions apart.
		if (connectionState != ConnectionState.Disconnected) return false;
		networkingPeer.State = ClientState.ConnectingToMasterserver;
		player.UserId = AuthValues == null ? null : AuthValues.UserId;
		PhotonServer.Later(() =>
		{
			networkingPeer.State = ClientState.ConnectedToMaster;
			PhotonServer.SendMonoMessage("OnConnectedToPhoton");
			// Both messages are sent here even when autoJoinLobby is on. In PUN,
			// OnConnectedToMaster comes only when autoJoinLobby is off, and otherwise
			// OnJoinedLobby is the next callback.
			PhotonServer.SendMonoMessage("OnConnectedToMaster");
			if (autoJoinLobby) JoinLobby(lobby);
		});
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected) return;
		bool wasInRoom = PhotonServer.LeaveRoom(player);
		networkingPeer.State = ClientState.Disconnected;
		PhotonServer.Later(() =>
		{
			if (wasInRoom) PhotonServer.SendMonoMessage("OnLeftRoom");
			PhotonServer.SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		if (!OnMaster) return false;
		lobby = typedLobby ?? new TypedLobby();
		networkingPeer.State = ClientState.JoinedLobby;
		PhotonServer.Later(() =>
		{
			PhotonServer.SendMonoMessage("OnJoinedLobby");
			PhotonServer.SendMonoMessage("OnReceivedRoomListUpdate");
		});
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		if (networkingPeer.State != ClientState.JoinedLobby) return new RoomInfo[0];
		return PhotonServer.Rooms.Where(r => r.LobbyName == lobby.Name && r.IsVisible).ToArray<RoomInfo>();
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!OnMaster) return false;
		Room found = PhotonServer.Rooms.FirstOrDefault(r => r.LobbyName == lobby.Name && r.IsVisible && PhotonServer.CanJoin(r)
			&& (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
			&& (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(p => Equals(r.CustomProperties[p.Key], p.Value))));
		if (found == null) PhotonServer.Later(() => PhotonServer.SendMonoMessage("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" }));
		else PhotonServer.Enter(found, false);
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!OnMaster) return false;
		Room found = PhotonServer.Find(roomName);
		if (found == null || !PhotonServer.CanJoin(found)) PhotonServer.Later(() => PhotonServer.SendMonoMessage("OnPhotonJoinRoomFailed", (object)new object[] { (short)(found == null ? 32758 : 32765), found == null ? "Game does not exist" : "Game closed or full" }));
		else PhotonServer.Enter(found, false);
		return true;
	}

	/// <summary>
	/// This is a plain join here. PUN's ReJoinRoom brings the player back as an inactive actor with
	/// its earlier actor number within the room's PlayerTtl.
	/// </summary>
	public static bool ReJoinRoom(string roomName) { return JoinRoom(roomName); }

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!OnMaster) return false;
		if (PhotonServer.Find(roomName) != null) return JoinRoom(roomName);
		var created = new Room(roomName, roomOptions, (typedLobby ?? lobby).Name);
		PhotonServer.Rooms.Add(created);
		PhotonServer.Enter(created, true);
		return true;
	}

	public static bool LeaveRoom(bool becomeInactive = true)
	{
		// becomeInactive is ignored here, so the player always leaves for good. In PUN it keeps
		// the player inactive in the room for PlayerTtl.
		if (!PhotonServer.LeaveRoom(player)) return false;
		networkingPeer.State = ClientState.ConnectedToMaster;
		PhotonServer.Later(() =>
		{
			PhotonServer.SendMonoMessage("OnLeftRoom");
			PhotonServer.SendMonoMessage("OnConnectedToMaster");
			if (autoJoinLobby) JoinLobby(lobby);
		});
		return true;
	}

	// Instantiates a prefab that has a PhotonView, owned by this client.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (room == null) { Debug.LogError("PhotonNetwork.Instantiate needs a room: " + prefabName); return null; }
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null || prefab.GetComponent<PhotonView>() == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It must be in Resources and have a PhotonView."); return null; }
		// group is unused and no OnPhotonInstantiate message reaches the new object here; PUN sets
		// the view's group and sends OnPhotonInstantiate.
		GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
		int instantiationId = 0;
		foreach (PhotonView view in go.GetComponents<PhotonView>())
		{
			view.viewID = player.ID * 1000 + (++PhotonServer.LastViewId);
			if (instantiationId == 0) instantiationId = view.viewID;
			view.instantiationId = instantiationId;
			view.ownerId = player.ID;
			networkingPeer.photonViewList[view.viewID] = view;
		}
		return go;
	}

	public static void DestroyPlayerObjects(int playerId)
	{
		foreach (PhotonView view in networkingPeer.photonViewList.Values.Where(v => v.ownerId == playerId).ToArray())
		{
			networkingPeer.photonViewList.Remove(view.viewID);
			if (view != null) UnityEngine.Object.Destroy(view.gameObject);
		}
	}

	// The server is in this process.
	public static int GetPing() { return 0; }

	internal static void ResetClient()
	{
		player_ = null;
		lobby = new TypedLobby();
		networkingPeer.State = ClientState.PeerCreated;
		networkingPeer.photonViewList.Clear();
		OnEventCall = null;
		isMessageQueueRunning = true;
		autoJoinLobby = true;
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	public class PunBehaviour : MonoBehaviour {}
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public int instantiationId;

	public int OwnerActorNr { get { return ownerId; } }

	public PhotonPlayer owner
	{
		get { return PhotonNetwork.room == null ? null : PhotonNetwork.room.Players.FirstOrDefault(p => p.ID == ownerId); }
	}

	/// <summary>
	/// Only a matching ownerId counts here. PUN also treats a view whose owner is not active as the
	/// master client's.
	/// </summary>
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID; } }

	// Runs the [PunRPC] method on this object for the targets that are this client; the rest go to the server.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		bool local = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered
			&& (target != PhotonTargets.MasterClient || (PhotonNetwork.room != null && PhotonNetwork.room.MasterClient == PhotonNetwork.player));
		PhotonServer.SentRpcs.Add(new KeyValuePair<string, object[]>(methodName, parameters));
		if (!local) return;
		if (target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer) PhotonServer.Later(() => Invoke(methodName, parameters));
		else Invoke(methodName, parameters);
	}

	void Invoke(string methodName, object[] parameters)
	{
		if (this == null) return;
		foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Local calls get copies made through PhotonPeer.Transfer here, while PUN hands the
			// sender's own parameter objects to its local call.
			if (method != null && method.IsDefined(typeof(PunRPC), true)) method.Invoke(behaviour, (object[])PhotonPeer.Transfer(parameters));
		}
	}

	void OnDestroy()
	{
		PhotonView listed;
		if (PhotonNetwork.networkingPeer.photonViewList.TryGetValue(viewID, out listed) && listed == this) PhotonNetwork.networkingPeer.photonViewList.Remove(viewID);
	}
}
