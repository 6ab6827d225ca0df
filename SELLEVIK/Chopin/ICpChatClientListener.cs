/*
 * One callback per chat client outcome: OnStateChanged reports the connection state, and there is
 * one method for each response type (messages, sends, room lists, room create, join and exit,
 * member lists and notifications).
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Receives every state change and chat response of a CpChatClient.
	/// </summary>
	public interface ICpChatClientListener
	{
		void OnStateChanged(CpWebApiPeerState state);
		void OnReceiveMessage(ChatReceiveMessageResponse response);
		void OnFinishedSend(ChatSnedMessageResponse response);
		void OnReceiveRoomList(ChatRoomListResponse response);
		void OnCreateRoom(CreateChatRoomResponse response);
		void OnJoinRoom(JoinChatRoomResponse response);
		void OnExitRoom(ExitChatRoomResponse response);
		void OnRoomMeberList(ChatRoomMemberListResponse response);
		void OnNewNotification(ChatNewNotificationResponse response);
	}
}
