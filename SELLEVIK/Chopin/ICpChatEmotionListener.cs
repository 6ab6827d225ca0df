/*
 * Receives chat messages with room type, sender ID and text, and emotions as a sender ID and an
 * emotion ID.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チャットのメッセージ・エモーション受信を受け取るインターフェース
    /// </summary>
    public interface ICpChatEmotionListener
    {
        void OnReceiveMessage(int room_type, long user_id, string message);
        void OnReceiveEmotion(long user_id, int emotion_id);
    }
}
