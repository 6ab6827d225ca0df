// Stand-in for the Photon realtime server that PUN talks to: rooms and players kept in memory in
// this process, with the local client (PhotonNetwork) as one of the players. A test may join other
// players (JoinRemote) and send events as them (RaiseEvent); what this client sent is kept in
// SentEvents / SentRpcs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonServer
{
	public sealed class SentEvent
	{
		public PhotonPlayer Sender;
		public byte Code;
		public object Content;
		public RaiseEventOptions Options;
	}

	public static readonly List<Room> Rooms = new List<Room>();
	public static readonly List<SentEvent> SentEvents = new List<SentEvent>();
	public static readonly List<KeyValuePair<string, object[]>> SentRpcs = new List<KeyValuePair<string, object[]>>();
	internal static int LastViewId;

	static readonly Queue<Action> pending_ = new Queue<Action>();
	static Handler handler_;

	// Runs the answers on the frames, as PUN's dispatch does, while the message queue runs.
	sealed class Handler : MonoBehaviour
	{
		void Update()
		{
			while (PhotonNetwork.isMessageQueueRunning && pending_.Count > 0) pending_.Dequeue()();
		}
	}

	internal static void Later(Action answer)
	{
		if (handler_ == null)
		{
			var host = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(host);
			handler_ = host.AddComponent<Handler>();
		}
		pending_.Enqueue(answer);
	}

	// Calls the method of that name on every live MonoBehaviour that has it, with the arguments it takes.
	internal static void SendMonoMessage(string methodName, params object[] args)
	{
		foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) continue;
			int count = method.GetParameters().Length;
			if (count == 0) method.Invoke(behaviour, null);
			else if (count == args.Length) method.Invoke(behaviour, args);
		}
	}

	internal static Room Find(string roomName) { return Rooms.FirstOrDefault(r => r.Name == roomName); }

	internal static bool CanJoin(Room room) { return room.IsOpen && (room.MaxPlayers == 0 || room.PlayerCount < room.MaxPlayers); }

	internal static void Enter(Room room, bool created)
	{
		Later(() =>
		{
			PhotonPlayer local = PhotonNetwork.player;
			local.ID = ++room.LastActorId;
			room.Players.Add(local);
			PhotonNetwork.room = room;
			PhotonNetwork.networkingPeer.State = ClientState.Joined;
			if (created) SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
	}

	// Takes the player out of its room; an emptied room closes. False when it was in none.
	internal static bool LeaveRoom(PhotonPlayer player)
	{
		Room room = Rooms.FirstOrDefault(r => r.Players.Contains(player));
		if (room == null) return false;
		room.Players.Remove(player);
		if (room.Players.Count == 0) Rooms.Remove(room);
		if (player.IsLocal)
		{
			PhotonNetwork.room = null;
			player.ID = -1;
		}
		else ToRoom(room, "OnPhotonPlayerDisconnected", player);
		return true;
	}

	internal static void ToRoom(Room room, string callback, object arg)
	{
		if (PhotonNetwork.room == room && room != null) Later(() => SendMonoMessage(callback, arg));
	}

	internal static void ToRoomOf(PhotonPlayer player, string callback, object arg)
	{
		ToRoom(Rooms.FirstOrDefault(r => r.Players.Contains(player)), callback, arg);
	}

	internal static void Merge(Hashtable target, Hashtable changes)
	{
		if (changes == null) return;
		foreach (KeyValuePair<object, object> pair in changes.ToArray())
		{
			if (pair.Value == null) target.Remove(pair.Key);
			else target[pair.Key] = pair.Value;
		}
	}

	internal static Hashtable Copy(Hashtable table) { return (Hashtable)PhotonPeer.Transfer(table); }

	// Another player (not this process's client) joins the room.
	public static PhotonPlayer JoinRemote(string roomName, string userId)
	{
		Room room = Find(roomName);
		var player = new PhotonPlayer(false, ++room.LastActorId, userId);
		room.Players.Add(player);
		ToRoom(room, "OnPhotonPlayerConnected", player);
		return player;
	}

	public static void LeaveRemote(PhotonPlayer player) { LeaveRoom(player); }

	// Sends an event from a player of a room to that room's receivers; this client gets it through
	// PhotonNetwork.OnEventCall when it is one of them. An event that this client sends to the others
	// with itself as the only target is a request to the game's server on the room (not rebuilt): it is
	// kept in SentEvents, and a test answers it.
	public static void RaiseEvent(PhotonPlayer sender, byte eventCode, object content, RaiseEventOptions options)
	{
		options = options ?? new RaiseEventOptions();
		SentEvents.Add(new SentEvent { Sender = sender, Code = eventCode, Content = content, Options = options });
		PhotonPlayer local = PhotonNetwork.player;
		Room room = PhotonNetwork.room;
		if (room == null || !room.Players.Contains(sender)) return;
		if (sender == local && options.Receivers == ReceiverGroup.Others && options.TargetActors != null && options.TargetActors.SequenceEqual(new[] { local.ID })) return;
		bool receives = options.TargetActors != null ? options.TargetActors.Contains(local.ID)
			: options.Receivers == ReceiverGroup.All || (options.Receivers == ReceiverGroup.Others && sender != local)
			|| (options.Receivers == ReceiverGroup.MasterClient && room.MasterClient == local);
		if (!receives) return;
		object received = PhotonPeer.Transfer(content);
		Later(() => { if (PhotonNetwork.OnEventCall != null) PhotonNetwork.OnEventCall(eventCode, received, sender.ID); });
	}

	// Back to no rooms and a client that never connected.
	public static void Reset()
	{
		Rooms.Clear();
		SentEvents.Clear();
		SentRpcs.Clear();
		pending_.Clear();
		LastViewId = 0;
		PhotonNetwork.room = null;
		PhotonNetwork.ResetClient();
	}
}
