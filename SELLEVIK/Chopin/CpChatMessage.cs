/*
 * Holds one chat remark as the client keeps it: the ids of the remark, its sender and its
 * recipient, a numeric category, the room id, the text, a unix time and tap-action data. Category
 * is a plain uint that holds CategoryType values, and the Is...Remark properties compare it with
 * those numbers. The copy constructor lets one received message be placed in several rooms, and
 * each copy gets its own TapActionData.
 */
namespace SELLEVIK.Chopin
{
    public class CpChatMessage
    {
        /// <summary>
        /// Values count up from 0: None 0, System 1, Operation 2, Normal 3, Emotion 4, Invite 5,
        /// Faith 6. The Is...Remark properties depend on these numbers.
        /// </summary>
        public enum CategoryType : uint
        {
            None = 0,
            System,
            Operation,
            Normal,
            Emotion,
            Invite,
            Faith,
        }

        /// <summary>
        /// The type of action a remark triggers when tapped, plus a parameter id and name. The
        /// default is type 0, id 0 and an empty name.
        /// </summary>
        public class TapActionData
        {
            protected int tap_action_type_;
            protected int tap_action_param_id_;
            protected string tap_action_param_name_ = string.Empty;
            public TapActionData()
            {
                tap_action_type_ = 0;
                tap_action_param_id_ = 0;
                tap_action_param_name_ = string.Empty;
            }

            public TapActionData(int type, int param_id, string param_name)
            {
                tap_action_type_ = type;
                tap_action_param_id_ = param_id;
                tap_action_param_name_ = param_name;
            }

            public int TapActType { get { return tap_action_type_; } set { tap_action_type_ = value; } }
            public int TapActionParamId { get { return tap_action_param_id_; } set { tap_action_param_id_ = value; } }
            public string TapActionParamName { get { return tap_action_param_name_; } set { tap_action_param_name_ = value; } }
        }

        /// <summary>
        /// CpChatClientFsm sets RemarkUserId to 1, the value of GM_USER_ID, on Operation copies
        /// placed in non-direct rooms.
        /// </summary>
        public const int GM_USER_ID = 1;
        public const int GM_JOB_ID = 99;
        public const string GM_NAME = "ＧＭ";
        protected uint remark_id_ = 0;
        public uint RemarkId { get { return remark_id_; } set { remark_id_ = value; } }

        protected long remark_user_id_ = 0;
        public long RemarkUserId { get { return remark_user_id_; } set { remark_user_id_ = value; } }

        protected bool remark_user_guest_flg = false;
        public bool RemarkUserGuestFlg { get { return remark_user_guest_flg; } set { remark_user_guest_flg = value; } }

        protected long target_user_id_ = 0;
        public long TargetUserId { get { return target_user_id_; } set { target_user_id_ = value; } }

        protected uint category_ = (uint)CategoryType.None;
        public uint Category { get { return category_; } set { category_ = value; } }

        protected string target_room_id_ = string.Empty;
        public string TargetRoomId { get { return target_room_id_; } set { target_room_id_ = value; } }

        protected string message_ = string.Empty;
        public string Message { get { return message_; } set { message_ = value; } }

        protected uint unixtime_ = 0;
        public uint Unixtime { get { return unixtime_; } set { unixtime_ = value; } }

        protected TapActionData tap_action_data_ = null;
        public TapActionData TapActData { get { return tap_action_data_; } set { tap_action_data_ = value; } }

        /// <summary>
        /// These compare with literal numbers that match System, Operation, Normal and Faith in
        /// CategoryType.
        /// </summary>
        public bool IsSystemRemark { get { return 1 == category_; } }
        public bool IsOperationRemark { get { return 2 == category_; } }
        public bool IsNormalRemark { get { return 3 == category_; } }
        public bool IsFaithRemark { get { return 6 == category_; } }

        /// <summary>
        /// Every field starts at zero or empty, and TapActData gets a new object, so callers can
        /// set its members right away, as the receive code does.
        /// </summary>
        public CpChatMessage()
        {
            remark_id_ = 0;
            remark_user_id_ = 0;
            remark_user_guest_flg = false;
            target_user_id_ = 0;
            category_ = 0;
            target_room_id_ = string.Empty;
            message_ = string.Empty;
            unixtime_ = 0;
            tap_action_data_ = new TapActionData();
        }

        /// <summary>
        /// Copies field by field. TapActionData is rebuilt rather than shared, so changing a copy's
        /// tap data leaves the source alone. The source's tap data is read directly, so it must not
        /// be null.
        /// </summary>
        public CpChatMessage(CpChatMessage msg)
        {
            remark_id_ = msg.RemarkId;
            remark_user_id_ = msg.RemarkUserId;
            remark_user_guest_flg = msg.RemarkUserGuestFlg;
            target_user_id_ = msg.TargetUserId;
            category_ = msg.Category;
            target_room_id_ = msg.TargetRoomId;
            message_ = msg.Message;
            unixtime_ = msg.Unixtime;
            tap_action_data_ = new TapActionData();
            tap_action_data_.TapActType = msg.tap_action_data_.TapActType;
            tap_action_data_.TapActionParamId = msg.tap_action_data_.TapActionParamId;
            tap_action_data_.TapActionParamName = msg.tap_action_data_.TapActionParamName;
        }
    }
}
