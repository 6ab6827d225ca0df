/*
 * Holds numeric constants from the master data in a static dictionary keyed by KEY. Initialize
 * copies each row's id and value into that cache and then empties the table's row list, so it has
 * to run before any lookup. GetValue and GetByPk read only the cache and give 0 for any key that
 * is absent. Calling Initialize again with a table replaces the whole cache.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public static class ConstantNumberTablePeer{

		//参照系：定数を取得
		private static readonly Dictionary<KEY,float> constant_number_cache_=new Dictionary<KEY,float>();
		/// <summary>
		/// The values are the constant ids of the table rows. Some ids are skipped (29, 34, 35, 65
		/// to 88, 156, 162), and a member without an initializer takes the previous value plus one.
		/// </summary>
		public enum KEY{
			INVALID                  =0  , 
			FUSION_1                 =1  , 
			FUSION_2                 =2  , 
			FUSION_3                 =3  , 
			AUXILIARY_EQUIPMENT_4    =4  , 
			EQUIPMENT_5              =5  , 
			EQUIPMENT_6              =6  , 
			FOLLOW_USER_7            =7  , 
			BLACK_USER_8             =8  , 
			CHAT_9                   =9  , 
			CHAT_10                  =10 , 
			BEGINNER_BONUS_11        =11 , 
			CHAT_12                  =12 , 
			QUEST_13                 =13 , 
			QUEST_14                 =14 , 
			QUEST_15                 =15 , 
			QUEST_16                 =16 , 
			QUEST_17                 =17 , 
			QUEST_18                 =18 , 
			QUEST_19                 =19 , 
			STATUS_PARAM_20          =20 , 
			STATUS_PARAM_21          =21 , 
			EVOLUTION_22             =22 , 
			MATERIA_23               =23 , 
			EVOLUTION_24             =24 , 
			MATERIA_EXCHANGE_25      =25 , 
			STATUS_PARAM_26          =26 , 
			STATUS_PARAM_27          =27 , 
			STATUS_PARAM_28          =28 , 
			STATUS_PARAM_30          =30 , 
			STATUS_PARAM_31          =31 , 
			STATUS_PARAM_32          =32 , 
			STATUS_PARAM_33          =33 , 
			STATUS_PARAM_36          =36 , 
			STATUS_PARAM_37          =37 , 
			STATUS_PARAM_38          =38 , 
			STATUS_PARAM_39          =39 , 
			STATUS_PARAM_40          =40 , 
			STATUS_PARAM_41          =41 , 
			STATUS_PARAM_42          =42 , 
			STATUS_PARAM_43          =43 , 
			BATTLE_44                =44 , 
			BATTLE_45                =45 , 
			BATTLE_46                =46 , 
			STATUS_PARAM_47          =47 , 
			STATUS_PARAM_48          =48 , 
			STATUS_PARAM_49          =49 , 
			STATUS_PARAM_50          =50 , 
			STATUS_PARAM_51          =51 , 
			STATUS_PARAM_52          =52 , 
			STATUS_PARAM_53          =53 , 
			STATUS_PARAM_54          =54 , 
			STATUS_PARAM_55          =55 , 
			STATUS_PARAM_56          =56 , 
			BATTLE_57                =57 , 
			BATTLE_58                =58 , 
			FOLLOW_USER_59           =59 , 
			FOLLOWER_USER_60         =60 , 
			BATTLE_61                =61 , 
			BEGGINER_UNION_RANK_MAX  =62, 
			ROOM_SELECT_MAX  =63 , 
			FINAL_EVENT_PROGRESS     =64, 
			CLOSET_89  =89, 
			ABILITY_INHERITANCE_90  =90, 
			ABILITY_INHERITANCE_91  =91, 
			ABILITY_INHERITANCE_92  =92, 
			ABILITY_INHERITANCE_93  =93, 
			ABILITY_INHERITANCE_94  =94, 
			BATTLE_95  =95, 
			STAMINA_96  =96, 
			STAMINA_RECOVERY_97  =97, 
			ABILITY_98  =98, 
			EQUIPMENT_STRENGTHEN_99  =99, 
			EQUIPMENT_STRENGTHEN_100  =100, 
			EQUIPMENT_STRENGTHEN_101  =101, 
			EQUIPMENT_STRENGTHEN_102  =102, 
			EQUIPMENT_STRENGTHEN_103  =103, 
			EQUIPMENT_STRENGTHEN_104  =104, 
			PHOTON_ROOM_OPTION_TTL  =105, 
			CONTENT_FINDER_106  =106, 
			CONTENT_FINDER_107  =107, 
			CONTENT_FINDER_108  =108, 
			HAPPY_POWER_109  =109, 
			HAPPY_POWER_110  =110, 
			HAPPY_POWER_111  =111, 
			HAPPY_POWER_112  =112, 
			HAPPY_POWER_113  =113, 
			CONTENT_FINDER_114  =114, 
			GUILD_115  =115, 
			GUILD_116  =116, 
			GUILD_117  =117, 
			GUILD_118  =118, 
			ABILITY_119  =119, 
			ABILITY_120  =120, 
			HOME_121  =121, 
			QUEST_122  =122, 
			JOB_123  =123, 
			QUEST_124  =124, 
			QUEST_125  =125, 
			SYSTEM_126  =126, 
			SYSTEM_127  =127, 
			SYSTEM_128  =128, 
			POST_GLOW_129  =129, 
			POST_GLOW_130  =130, 
			POST_GLOW_131  =131, 
			POST_GLOW_132  =132, 
			POST_GLOW_133  =133, 
			POST_GLOW_134  =134, 
			POST_GLOW_135  =135, 
			POST_GLOW_136  =136, 
			POST_GLOW_137  =137, 
			POST_GLOW_138  =138, 
			POST_GLOW_139  =139, 
			POST_GLOW_140  =140, 
			ROOM_PLAYER_MAX  =141, 
			ROOM_PLAYER_THRESHOLD  =142, 
			MAINTENANCE_ALERT_SEC  =143, 
			USER_RANK_MAX  =144, 
			JOB_LEVEL_MAX  =145, 
			FAITH_DEFAULT_LEVEL_MAX =146,
			EQUIPMENT_SET_NAME_LIMIT =147,
			FAITH_LIMIT_BREAK_LEVEL_MAX = 148,
			FAITH_STATUS_LEVEL_RATE = 149,
			PARTY_MIN_MEMBER_COUNT = 150,
			PARTY_MAX_MEMBER_COUNT = 151,
			PARTY_DEFULAT_MEMBER_COUNT = 152,
            FIELD_AUTO_BATTLE_INTERVAL = 153,
            BATTLE_AUTO_BATTLE_INTERVAL = 154,
            BUY_MAX_STAMINA_RECOVERY_ITEM = 155,
            CLOSET_LIST_CELL_MAX = 157,
            QUEST_FAITH_ENTER=158,//クエストのフェイスの最大参加人数。
            QUEST_VALOR = 159,
            FIELD_AUTOMODE_TIME_OUT = 160,
            FIELD_AUTOMODE_SUB_TUTORIAL = 161,
            FIELD_FAITH_EX_MOTION_WAIT = 163,
            /// <summary>
            /// Implicit value 164, followed by 165 and 166 for the next two members.
            /// </summary>
            FIELD_FAITH_EX_MOTION_WAIT_WIDTH,
            FIELD_FAITH_EX_MOTION_TIME,
            FIELD_FAITH_EX_MOTION_TIME_WIDTH,
            PARTY_REQUEST_COUNT=167,//パーティ申請の上限値。
			/// <summary>
			/// These three members take the implicit values 168, 169 and 170, following
			/// PARTY_REQUEST_COUNT.
			/// </summary>
			MAX_REQUEST_GUILD_JOIN,//ギルド参加申請中の上限数
			MAX_GUILD_INVITATION,//ギルド参加中の上限数
			ENTER_GUILD_TERM,//ギルド脱退後のギルド再参加(新規加入)までの日数。規定時間が過ぎるまでギルド再参加(新規加入)不可

			CREATE_GUILD_RANK =175,//ギルド作成可能ランク定義

			GUILD_MAX_RANK = 176,//ギルドの最大ランクを定義
			REQUEST_GUILD_LIST_PER_PAGE_COUNT = 177,//申請ギルド一覧取得で1ページに表示する申請ギルド数
			RAID_LIST_UPDATE_BTN_INTERVAL_TIME = 178,//RaidListScene 「更新」ボタンの押下許容下限秒数
			/// <summary>
			/// These six members take the implicit values 179 through 184, following
			/// RAID_LIST_UPDATE_BTN_INTERVAL_TIME at 178.
			/// </summary>
			WORLD_POS_Y1,
			WORLD_POS_Y2,
			WORLD_COORDINATE_X1,
			WORLD_COORDINATE_X2,
			WORLD_COORDINATE_Y1,
			WORLD_COORDINATE_Y2,
		};
/// <summary>
///		テーブル初期化
/// </summary>
static public void Initialize(ConstantNumberTable table){
	// A null table leaves the current cache as it is, keeping any values loaded earlier.
	if (table == null) {
		return;
	}

	// Clearing first lets a repeated call replace the old values instead of failing on keys that
	// are already present.
	constant_number_cache_.Clear();
	table.GetAllData.ForEach(delegate(ConstantNumberTable.ConstantNumberData data) {
		// Dictionary.Add throws ArgumentException if two rows share an id, which leaves the cache
		// half filled. The int cast does not check KEY membership, so ids not declared in KEY are
		// stored too.
		constant_number_cache_.Add((KEY)data.ConstantNumberId, data.Value);
	});
	
	//初期化が済んだら使わない変数を解放
	table.GetAllData.Clear();
	table = null;
}
		/// <summary>
		/// The row of an id, rebuilt from the cached value.
		/// </summary>
		static public float GetValue (int id){
			// Casts the int to KEY without a membership check; e.g. GetValue(153) reads the value
			// stored for FIELD_AUTO_BATTLE_INTERVAL.
			return GetValue((KEY)id);
		}

		static public ConstantNumberTable.ConstantNumberData GetByPk (int id){
			// Built fresh from the cache, because Initialize cleared the table rows. Only the id
			// and value fields are set.
			var data = new ConstantNumberTable.ConstantNumberData();
			data.constant_number_id_ = id;
			data.value_ = GetValue((KEY)id);
			return data;
		}

		/// <summary>
		/// 参照系：値を取得
		/// </summary>
		static public float GetValue (KEY key){
			float value;
			// A key that was never loaded, or any key before Initialize has run, yields 0, which
			// callers cannot tell apart from a stored 0.
			if (!constant_number_cache_.TryGetValue(key, out value)) {
				return 0.0f;
			}
			return value;
		}
	}
}
