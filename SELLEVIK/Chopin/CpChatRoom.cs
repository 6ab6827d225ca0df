/*
 * Keeps the state of one chat room: its numeric type, its id, the last receive time, a buffer of
 * received messages and a queue of outgoing entries. The Is* properties and RoomTypeName turn the
 * stored int into a room kind. SendMessage and SendEmotion add to the end of the outgoing queue.
 * SendMessageTop reads the front entry and PopCachingMessage removes it, so the queue drains first
 * in, first out. ParseRecieveMessage fills the received buffer, which GetMessageBuffer exposes and
 * ClearBuffer empties.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;

    public class CpChatRoom
    {
        /// <summary>
        /// These values are stored as a plain int in room_type_, and the Is* properties compare
        /// against casts of them.
        /// </summary>
        public enum Type
        {
            Invalid = 0,
            Global = 1,
            Party = 2,
            Direct = 3,
            Area = 4,
            Guild = 5,
        };

        protected int room_type_ = 0;
        protected string room_id_ = string.Empty;
        protected UInt32 unixtime_stamp_ = 0;
        protected List<CpChatMessage> chat_message_buffer_ = null;
        protected List<SendInfo> send_message_list_ = null;

        /// <summary>
        /// One queued outgoing entry. The private parameterless constructor means every entry has a
        /// category and a text. The two-argument constructor leaves the target user id at 0.
        /// </summary>
        public class SendInfo
        {
            private CpChatMessage.CategoryType type_;
            private string message_ = string.Empty;
            private long target_user_id_ = 0;

            private SendInfo()
            {
            }

            public SendInfo(CpChatMessage.CategoryType t, string msg)
            {
                this.type_ = t;
                this.message_ = msg;
            }

            public SendInfo(CpChatMessage.CategoryType t, string msg, long target_user_id)
            {
                this.type_ = t;
                this.message_ = msg;
                this.target_user_id_ = target_user_id;
            }

            public CpChatMessage.CategoryType Type { get { return type_; } }
            public string Message { get { return this.message_; } }
            public long TargetUserId { get { return this.target_user_id_; } }
        }

        /// <summary>
        /// Keeping this constructor private means every instance goes through the public
        /// constructor, which creates both lists.
        /// </summary>
        private CpChatRoom()
        {
        }

        public CpChatRoom(string room_id, int type)
        {
            this.room_id_ = room_id;
            this.room_type_ = type;
            this.chat_message_buffer_ = new List<CpChatMessage>();
            this.send_message_list_ = new List<SendInfo>();
        }

        /// <summary>
        /// Reads the oldest queued entry without removing it, and returns null instead of throwing
        /// when the queue is empty.
        /// </summary>
        public SendInfo SendMessageTop { get { if (0 < this.send_message_list_.Count) { return this.send_message_list_[0]; } return null; } }
        public string ID { get {  return room_id_; } }
        /// <summary>
        /// Any int is accepted here; a value such as 9 matches no Is* property, so RoomTypeName
        /// gives "unknown".
        /// </summary>
        public int RoomType { get { return room_type_; } set { room_type_ = value; } }
        public UInt32 UnixtimeStamp { get { return unixtime_stamp_; } }
        public bool IsGlobal { get {  return (int)Type.Global == room_type_; } }
        public bool IsParty { get { return (int)Type.Party == room_type_; } }
        public bool IsGuild { get { return (int)Type.Guild == room_type_; } }
        public bool IsDirect { get {  return (int)Type.Direct == room_type_; } }
        public bool IsArea { get {  return (int)Type.Area == room_type_; } }
        /// <summary>
        /// Only 0 counts as unknown, so a value like 9 is neither unknown nor any known type.
        /// </summary>
        public bool IsUnknownRoom { get { return 0 == this.room_type_; } }

        public string RoomTypeName()
        {
            if (this.IsGlobal) return "global";
            if (this.IsParty) return "party";
            if (this.IsGuild) return "guild";
            if (this.IsDirect) return "direct";
            if (this.IsArea) return "area";
            return "unknown";
        }

        public bool IsCachingMessage()
        {
            return 0 < this.send_message_list_.Count;
        }

        /// <summary>
        /// Check IsCachingMessage first, because RemoveAt(0) throws ArgumentOutOfRangeException on
        /// an empty list.
        /// </summary>
        public void PopCachingMessage()
        {
            this.send_message_list_.RemoveAt(0);
        }
        
        public void ClearCachingMessage()
        {
            this.send_message_list_.Clear();
        }

        /// <summary>
        /// メッセージを送信する
        /// </summary>
        /// <param name="message"></param>
        /// <param name="user_id">対象のユーザーがいるならそのユーザーIDを送る</param>
        public void SendMessage(string message, long user_id = 0)
        {
            // The default user_id of 0 is stored exactly as the two-argument SendInfo constructor
            // leaves it.
            this.send_message_list_.Add(new SendInfo(CpChatMessage.CategoryType.Normal, message, user_id));
        }
        

        /// <summary>
        /// エモーションを送信する
        /// </summary>
        /// <param name="emotion_no"></param>
        public void SendEmotion(int emotion_no)
        {
            // The emotion number is queued as decimal text, so 12 becomes "12", with target user
            // id 0.
            this.send_message_list_.Add(new SendInfo(CpChatMessage.CategoryType.Emotion, emotion_no.ToString()));
        }

        public List<CpChatMessage> GetMessageBuffer()
        {
            // Returns the list itself, so changes made by the caller and ClearBuffer both affect
            // this same list.
            return this.chat_message_buffer_;
        }

        public void ClearBuffer()
        {
            this.chat_message_buffer_.Clear();
        }

        public void ParseRecieveMessage(CpChatMessage chat_msg)
        {
            // Appends the message as it is, in arrival order; duplicates are kept.
            this.chat_message_buffer_.Add(chat_msg);
        }

        public void UpdateLastReceiveUnixTime(UInt32 unixtime)
        {
            // Overwrites the stored time with no comparison, so passing an older time replaces a
            // newer one.
            this.unixtime_stamp_ = unixtime;
        }
        
        public void DumpSendMessageBuffer(string indent)
        {
            foreach(SendInfo it in this.send_message_list_)
            {
            }
        }

        private string GeneratorDummyId(int type)
        {
            return string.Format("{0}_dummuy_id", type);
        }

    } // End of class CpChatRoom

} // End of namespace SELLEVIK.Chopin
