// Stand-in for PhotonRx (PUN callbacks as UniRx observables): a hidden trigger component receives
// the callbacks that PhotonNetwork calls by name and passes them on to its subscribers.
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace PhotonRx
{
	public class ObservablePhotonTrigger : MonoBehaviour
	{
		internal readonly Subject<Unit> ConnectedToMaster = new Subject<Unit>();
		internal readonly Subject<Unit> DisconnectedFromPhoton = new Subject<Unit>();
		internal readonly Subject<Unit> FailedToConnectToPhoton = new Subject<Unit>();
		internal readonly Subject<Unit> JoinedLobby = new Subject<Unit>();
		internal readonly Subject<Unit> ReceivedRoomListUpdate = new Subject<Unit>();
		internal readonly Subject<Unit> JoinedRoom = new Subject<Unit>();
		internal readonly Subject<object[]> RandomJoinFailed = new Subject<object[]>();
		internal readonly Subject<object[]> JoinRoomFailed = new Subject<object[]>();
		internal readonly Subject<object[]> CreateRoomFailed = new Subject<object[]>();
		internal readonly Subject<PhotonPlayer> PlayerConnected = new Subject<PhotonPlayer>();
		internal readonly Subject<PhotonPlayer> PlayerDisconnected = new Subject<PhotonPlayer>();

		void OnConnectedToMaster() { ConnectedToMaster.OnNext(Unit.Default); }
		void OnDisconnectedFromPhoton() { DisconnectedFromPhoton.OnNext(Unit.Default); }
		void OnFailedToConnectToPhoton() { FailedToConnectToPhoton.OnNext(Unit.Default); }
		void OnJoinedLobby() { JoinedLobby.OnNext(Unit.Default); }
		void OnReceivedRoomListUpdate() { ReceivedRoomListUpdate.OnNext(Unit.Default); }
		void OnJoinedRoom() { JoinedRoom.OnNext(Unit.Default); }
		void OnPhotonRandomJoinFailed(object[] codeAndMessage) { RandomJoinFailed.OnNext(codeAndMessage); }
		void OnPhotonJoinRoomFailed(object[] codeAndMessage) { JoinRoomFailed.OnNext(codeAndMessage); }
		void OnPhotonCreateRoomFailed(object[] codeAndMessage) { CreateRoomFailed.OnNext(codeAndMessage); }
		void OnPhotonPlayerConnected(PhotonPlayer player) { PlayerConnected.OnNext(player); }
		void OnPhotonPlayerDisconnected(PhotonPlayer player) { PlayerDisconnected.OnNext(player); }
	}

	public static class PhotonRxExtensions
	{
		static ObservablePhotonTrigger Trigger(Component component)
		{
			ObservablePhotonTrigger trigger = component.GetComponent<ObservablePhotonTrigger>();
			return trigger != null ? trigger : component.gameObject.AddComponent<ObservablePhotonTrigger>();
		}

		public static IObservable<Unit> OnConnectedToMasterAsObservable(this Component component) { return Trigger(component).ConnectedToMaster; }
		public static IObservable<Unit> OnDisconnectedFromPhotonAsObservable(this Component component) { return Trigger(component).DisconnectedFromPhoton; }
		public static IObservable<Unit> OnFailedToConnectToPhotonAsObservable(this Component component) { return Trigger(component).FailedToConnectToPhoton; }
		public static IObservable<Unit> OnJoinedLobbyAsObservable(this Component component) { return Trigger(component).JoinedLobby; }
		public static IObservable<Unit> OnReceivedRoomListUpdateAsObservable(this Component component) { return Trigger(component).ReceivedRoomListUpdate; }
		public static IObservable<Unit> OnJoinedRoomAsObservable(this Component component) { return Trigger(component).JoinedRoom; }
		public static IObservable<object[]> OnPhotonRandomJoinFailedAsObservable(this Component component) { return Trigger(component).RandomJoinFailed; }
		public static IObservable<object[]> OnPhotonJoinRoomFailedAsObservable(this Component component) { return Trigger(component).JoinRoomFailed; }
		public static IObservable<object[]> OnPhotonCreateRoomFailedAsObservable(this Component component) { return Trigger(component).CreateRoomFailed; }

		// The players of the current room, kept up to date as players join and leave, until the
		// component's object is destroyed.
		public static ReactiveCollection<PhotonPlayer> ReactivePhotonPlayers(this Component component)
		{
			var players = new ReactiveCollection<PhotonPlayer>(PhotonNetwork.room == null ? new PhotonPlayer[0] : PhotonNetwork.room.Players.ToArray());
			ObservablePhotonTrigger trigger = Trigger(component);
			trigger.PlayerConnected.Subscribe(players.Add).AddTo(component);
			trigger.PlayerDisconnected.Subscribe(p => players.Remove(p)).AddTo(component);
			return players;
		}
	}
}
