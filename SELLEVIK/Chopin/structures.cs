
namespace SELLEVIK.Chopin
{
	public class Map0_list
	{
		public int i;
		public uint v;

	}

	/// <summary>
	/// acid and aid use the same names as in Map20_presentBoxList, where they are documented as
	/// item kind ID and master asset ID.
	/// </summary>
	public class Map1_ticket
	{
		public int acid;
		public int num;
	 	public int aid;

	}

	public class Map2_gacha_hit
	{
		public int location;
		public int acid;
	 	public int aid;
		public bool is_bonus;
		public int num;
		/// <summary>
		/// Created non-null, so a hit without equipment still reads as an object rather than null.
		/// </summary>
		public Map2_equipment equipment = new Map2_equipment();

	}

	/// <summary>
	/// Same fields as Map13_whereabouts, but the two are separate types, so a change to one does
	/// not carry to the other.
	/// </summary>
	public class Map4_whereabouts
	{
		/// <summary>
		/// クエストステータスID
		/// </summary>
		public int quest_status_id;
		/// <summary>
		/// バトルステータスID
		/// </summary>
		public int battle_status_id;
		/// <summary>
		/// 進捗ID
		/// </summary>
		public int progress_id;
		/// <summary>
		/// ダンジョンID
		/// </summary>
		public int dungeon_id;
		/// <summary>
		/// サーバ
		/// </summary>
		public string server;
		/// <summary>
		/// ロビー
		/// </summary>
		public string lobby;
		/// <summary>
		/// ルーム
		/// </summary>
		public string room;
		/// <summary>
		/// アクター
		/// </summary>
		public int actor;
		/// <summary>
		/// セッション
		/// </summary>
		public string session;

	}

	/// <summary>
	/// Map5_rw to Map10_be share one shape, ci plus ei, as separate types, one per slot field of
	/// Map5_equipment_info.
	/// </summary>
	public class Map5_rw
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map6_lw
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map7_he
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map8_ae
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map9_ge
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map10_be
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	/// <summary>
	/// All six slots are created non-null, so every slot reads with ci and ei at 0 until data is
	/// filled in.
	/// </summary>
	public class Map5_equipment_info
	{
		/// <summary>
		/// コンテナID & 個体ID
		/// </summary>
		public Map5_rw rw = new Map5_rw();
		/// <summary>
		/// コンテナID & 個体ID
		/// </summary>
		public Map6_lw lw = new Map6_lw();
		/// <summary>
		/// コンテナID & 個体ID
		/// </summary>
		public Map7_he he = new Map7_he();
		/// <summary>
		/// コンテナID & 個体ID
		/// </summary>
		public Map8_ae ae = new Map8_ae();
		/// <summary>
		/// コンテナID & 個体ID
		/// </summary>
		public Map9_ge ge = new Map9_ge();
		/// <summary>
		/// コンテナID & 個体ID
		/// </summary>
		public Map10_be be = new Map10_be();

	}

	/// <summary>
	/// Fuller counterpart of Map13_userList: adds job level and experience, room, follow, blacklist
	/// and equipment_info.
	/// </summary>
	public class Map4_userList
	{
		public long user_id;
		/// <summary>
		/// キャラクター総合力
		/// </summary>
		public int total_pow;
		public string user_name;
		/// <summary>
		/// キャラクターランク
		/// </summary>
		public int user_rank;
		/// <summary>
		/// 表示中のメインJob ID
		/// </summary>
		public int main_job_id;
		/// <summary>
		/// 表示中のメインJob レベル
		/// </summary>
		public int main_job_lv;
		/// <summary>
		/// 表示中のメインJobの累計経験値
		/// </summary>
		public int main_job_exp;
		/// <summary>
		/// 表示中のサブJob ID
		/// </summary>
		public int sub_job_id;
		/// <summary>
		/// 表示中のサブJobの累計経験値
		/// </summary>
		public int sub_job_exp;
		/// <summary>
		/// ユーザーの最終ログイン日付
		/// </summary>
		public long last_login_date;
		/// <summary>
		/// キャラクター経験値
		/// </summary>
		public int user_exp;
		public bool is_online;
		public string room;
		public bool is_follow;
		/// <summary>
		/// ブラックリストかどうか.
		/// </summary>
		public bool is_blacklist;
		/// <summary>
		/// 現在位置.
		/// </summary>
		public Map4_whereabouts whereabouts = new Map4_whereabouts();
		/// <summary>
		/// 装備情報.
		/// </summary>
		public Map5_equipment_info equipment_info = new Map5_equipment_info();

	}

	public class Map13_whereabouts
	{
		/// <summary>
		/// クエストステータスID
		/// </summary>
		public int quest_status_id;
		/// <summary>
		/// バトルステータスID
		/// </summary>
		public int battle_status_id;
		/// <summary>
		/// 進捗ID
		/// </summary>
		public int progress_id;
		/// <summary>
		/// ダンジョンID
		/// </summary>
		public int dungeon_id;
		/// <summary>
		/// サーバ
		/// </summary>
		public string server;
		/// <summary>
		/// ロビー
		/// </summary>
		public string lobby;
		/// <summary>
		/// ルーム
		/// </summary>
		public string room;
		/// <summary>
		/// アクター
		/// </summary>
		public int actor;
		/// <summary>
		/// セッション
		/// </summary>
		public string session;

	}

	/// <summary>
	/// Shares its field names with Map4_userList but lists user_exp before user_rank.
	/// </summary>
	public class Map13_userList
	{
		public long user_id;
		/// <summary>
		/// キャラクター総合力
		/// </summary>
		public int total_pow;
		public string user_name;
		/// <summary>
		/// キャラクター経験値
		/// </summary>
		public int user_exp;
		/// <summary>
		/// キャラクターランク
		/// </summary>
		public int user_rank;
		/// <summary>
		/// 表示中のメインJob ID
		/// </summary>
		public int main_job_id;
		/// <summary>
		/// 表示中のサブJob ID
		/// </summary>
		public int sub_job_id;
		/// <summary>
		/// ユーザーの最終ログイン日付
		/// </summary>
		public long last_login_date;
		public bool is_online;
		/// <summary>
		/// 現在位置.
		/// </summary>
		public Map13_whereabouts whereabouts = new Map13_whereabouts();

	}

	public class Map15_info
	{
		public int total;
		public int pay;
		public int free;

	}

	/// <summary>
	/// user_id and recipient are long like user IDs elsewhere, and room_id is a string like
	/// Map17_room_list.room_id.
	/// </summary>
	public class Map16_message_list
	{
		public int chat_message_id;
		public int message_type;
		public string room_id;
		public long user_id;
		public long recipient;
		public string message_text;
		/// <summary>
		/// Unsigned 32-bit, range 0 to 4,294,967,295, the same type as
		/// JoinChatRoomResponse.server_time.
		/// </summary>
		public uint unixtime_stamp;

	}

	public class Map17_room_list
	{
		public int chat_type;
		public string room_id;

	}

	/// <summary>
	/// Holds only user_id, while Map19_member_list also carries name, job, online state and dates.
	/// </summary>
	public class Map18_member_list
	{
		public long user_id;
	}

	public class Map19_member_list
	{
		public long user_id;
		public string user_name;
		public int main_job_id;
		public bool is_online;
		/// <summary>
		/// Dates here are long, unlike the uint stamps used in chat messages.
		/// </summary>
		public long regist_follow_date;
		public long last_chat_exchange_date;
		public long last_login_date;
	}

	public class Map20_equipment
	{
		/// <summary>
		/// 装備マスタID
		/// </summary>
		public int ei;
		/// <summary>
		/// 装備ランク
		/// </summary>
		public int e;
		/// <summary>
		/// 限界突破値
		/// </summary>
		public int lb;
		/// <summary>
		/// 物パローパワー
		/// </summary>
		public int ph;
		/// <summary>
		/// 物パローセンス
		/// </summary>
		public int ps;
		/// <summary>
		/// 物パローインテリジェンス
		/// </summary>
		public int pi;
		/// <summary>
		/// 物パローバイタリティ
		/// </summary>
		public int pv;
		/// <summary>
		/// 物パローマジック
		/// </summary>
		public int pm;
		/// <summary>
		/// 物パローアグレッシブ
		/// </summary>
		public int pa;
		/// <summary>
		/// 物パローテクニック
		/// </summary>
		public int pt;
		/// <summary>
		/// 物パローディフェンス
		/// </summary>
		public int pd;
		/// <summary>
		/// 物パローコンセントレート
		/// </summary>
		public int pc;
		/// <summary>
		/// 覚醒能力
		/// </summary>
		public int a1;
		/// <summary>
		/// a2 to a5 continue the numbered series begun at a1 and take the same int form.
		/// </summary>
		public int a2;
		public int a3;
		public int a4;
		public int a5;

	}

	public class Map20_presentBoxList
	{
		/// <summary>
		/// ユーザーPresentBoxID
		/// </summary>
		public int user_present_box_id;
		/// <summary>
		/// 贈り主UserID
		/// </summary>
		public long from_user_id;
		/// <summary>
		/// メッセージ
		/// </summary>
		public string message;
		/// <summary>
		/// メッセージ受取期限
		/// </summary>
		public long receive_limit_date_time;
		/// <summary>
		/// アイテム種別ID
		/// </summary>
		public int acid;
	 	/// <summary>
	 	/// マスターアセットID
	 	/// </summary>
	 	public int aid;
		/// <summary>
		/// 数量
		/// </summary>
		public int num;
		/// <summary>
		/// Created non-null, so a present without equipment still reads as an object with all
		/// fields 0.
		/// </summary>
		public Map20_equipment equipment = new Map20_equipment();

	}

	/// <summary>
	/// Map22_rw to Map26_ge repeat the ci and ei shape of Map5_rw to Map9_ge as separate types.
	/// </summary>
	public class Map22_rw
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map23_lw
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map24_he
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map25_ae
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

	public class Map26_ge
	{
		/// <summary>
		/// コンテナID(必須)
		/// </summary>
		public int ci;
		/// <summary>
		/// 個体ID(必須)
		/// </summary>
		public int ei;

	}

}
