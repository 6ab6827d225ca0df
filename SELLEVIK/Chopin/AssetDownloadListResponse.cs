using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief アセットDL ダウンロードリストAPI
	 * @details
	 * <pre>
	 * 概要：ダウンロードリストを作成しJSONで返却する。
	 * 制限：なし
	 * 仕様：リクエストで対象ファイルパスを受けとり返却JSONをパースして最新情報をDLする。
	 *  [request]
	 *  :{"assets_group_1":[{"file_path":"Win_id_name_100.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":1},{"file_path":"Win_id_name_101.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":2}]}
	 *  [response]
	 *  :{"assets_group_1":[{"file_path":"Win_id_name_100.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":1},{"file_path":"Win_id_name_101.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":2}]}
	 * 
	 * </pre>
	 */
	public class AssetDownloadListResponse : ResponseBase
	{
		//! レスポンス：ダウンロードの件数数
        public int download_size;
        //! レスポンス：バイナリデータのDL対象ファイル群
		public List<AssetDownloadInfo> asset = new List<AssetDownloadInfo>();
		//! レスポンス：Luaの更新対象ファイル群
		public List<AssetDownloadInfo> lua = new List<AssetDownloadInfo>();
		//! レスポンス：バイナリデータのDL対象ファイル群
		public List<AssetDownloadInfo> master = new List<AssetDownloadInfo>();

	}

	/**
	 * @brief ゲームイベントフラグ
	 * @details
	 * </pre>
	 */
	public class GameEventFlgData
	{
		/// <summary>
		/// Field names are kept as they are sent, so renaming them would stop the values from
		/// matching.
		/// </summary>
		public int i;
		/// <summary>
		/// This field is unsigned, so negative values cannot be held in it.
		/// </summary>
		public uint v;
	}

	/**
	 * @brief ガチャで取得できるチケットのアイテム情報
	 * @details
	 * </pre>
	 */
	public class Map1_gachaTicket
	{
        //! レスポンス：アイテムスロットID
		public int acid;
        //! レスポンス：アイテムID
		public int aid;
        //! レスポンス：所持数
		public long num;
	}

	/**
	 * @brief ガチャで取得できる装備の情報
	 * @details
	 * </pre>
	 */
	public class Map2_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;
        //! レスポンス：基本装備ID
		public int ei;
        //! レスポンス：装備レベル
		public int el;
        //! レスポンス：装備伝承経験値
		public int exp;
        //! レスポンス：伝承ボーナス補正値
		public int es;
        //! レスポンス：選定フラグ
		public int f;
        //! レスポンス：限界突破回数
		public int lb;
        //! レスポンス：物理補正値
		public int ph;
        //! レスポンス：移動距離補正値
		public int ps;
        //! レスポンス：状態異常値
		public int pi;
        //! レスポンス：生命力
		public int pv;
        //! レスポンス：精神力
		public int pm;
        //! レスポンス：攻撃力
		public int pa;
        //! レスポンス：魔力
		public int pt;
        //! レスポンス：守備力
		public int pd;
        //! レスポンス：機動力
		public int pc;
        //! レスポンス：強化値
		public int gr;
        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief ガチャから能力で取得できる装備の情報
	 * @details
	 * </pre>
	 */
	public class Map3_ability
	{
        //! レスポンス：能力ID
		public ulong uaid;
        //! レスポンス：新規取得フラグ
		public bool is_new;
        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief ガチャで取得できる信仰の情報
	 * @details
	 * </pre>
	 */
	public class Map4_faith
	{
        //! レスポンス：信仰ユーザーID
		public ulong ufid;
        //! レスポンス：信仰ID
		public int fid;
        //! レスポンス：限界突破回数
		public int lb;
        //! レスポンス：信仰熟練度
		public int exp;
        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief ガチャで取得できるアイテム(アイテム以外も含む)の情報
	 * @details
	 * </pre>
	 */
	public class GachaHitInfo
	{
		/// <summary>
		/// Each hit carries an item triple plus equipment, ability and faith sub-objects. All three
		/// sub-objects always exist, so a null check cannot tell which kind was hit.
		/// </summary>
		public int acid;
		public int aid;
		public long num;
		/// <summary>
		/// Sub-objects are created up front, so when the payload leaves them out they keep default
		/// zero values rather than being null.
		/// </summary>
		public Map2_equipment equipment = new Map2_equipment();
		public Map3_ability ability = new Map3_ability();
		public Map4_faith faith = new Map4_faith();
	}

	/**
	 * @brief ボーナスで取得できる装備の情報
	 * @details
	 * </pre>
	 */
	public class Map6_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;
        //! レスポンス：基本装備ID
		public int ei;
        //! レスポンス：装備レベル
		public int el;
        //! レスポンス：装備伝承経験値
		public int exp;
        //! レスポンス：伝承ボーナス補正値
		public int es;
        //! レスポンス：選定フラグ
		public int f;
        //! レスポンス：限界突破回数
		public int lb;
        //! レスポンス：物理補正値
		public int ph;
        //! レスポンス：移動距離補正値
		public int ps;
        //! レスポンス：状態異常値
		public int pi;
        //! レスポンス：生命力
		public int pv;
        //! レスポンス：精神力
		public int pm;
        //! レスポンス：攻撃力
		public int pa;
        //! レスポンス：魔力
		public int pt;
        //! レスポンス：守備力
		public int pd;
        //! レスポンス：機動力
		public int pc;
        //! レスポンス：強化値
		public int gr;
        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief ボーナスで取得できる能力の情報
	 * @details
	 * </pre>
	 */
	public class Map7_ability
	{
        //! レスポンス：能力ID
		public ulong uaid;
        //! レスポンス：新規取得フラグ
		public bool is_new;
        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief ボーナスで取得できる信仰の情報
	 * @details
	 * </pre>
	 */
	public class Map8_faith
	{
        //! レスポンス：信仰ユーザーID
		public ulong ufid;
        //! レスポンス：信仰ID
		public int fid;
        //! レスポンス：限界突破回数
		public int lb;
        //! レスポンス：信仰熟練度
		public int exp;
        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief ボーナスで取得できるアイテム(アイテム以外も含む)の情報
	 * @details
	 * </pre>
	 */
	public class GachaBonusInfo
	{
		/// <summary>
		/// This has the same layout as GachaHitInfo but uses the Map6 to Map8 types, so the two
		/// cannot be swapped without conversion.
		/// </summary>
		public int acid;
		public int aid;
		public long num;
		/// <summary>
		/// Sub-objects are pre-created, so a missing part reads as zeros rather than null.
		/// </summary>
		public Map6_equipment equipment = new Map6_equipment();
		public Map7_ability ability = new Map7_ability();
		public Map8_faith faith = new Map8_faith();
	}

	/**
	 * @brief ユーザー登録 [行動状況-クエスト情報]
	 * @details
	 * </pre>
	 */
	public class QuestRaidData
	{
        //! レスポンス：レイドID
		public int raidId;

        //! レスポンス：レイド詳細ID
		public int raidDetailId;

        //! レスポンス：ユーザーレイドボスID
		public int userRaidBossConditionId;

        //! レスポンス：クエスト詳細ID
		public int enemyCharacterId;

        //! レスポンス：最終Hp
		public long lastHp;

		//! パラメータ：レイド挑戦可能時間
		public long bossCloseTime;

		//! パラメータ：ボス状態タイプ
		public int bossConditionType;

		//! パラメータ：救援に駆けつけたユーザーID
		public long arrivalUserId;

		//! パラメータ：救援に駆けつけたユーザー名
		public string arrivalUserName;
	}

	/**
	 * @brief ユーザー登録 [行動状況]
	 * @details
	 * </pre>
	 */
	public class Map10_whereabouts
	{
        //! レスポンス：クエスト状態フラグ
		public int quest_status_id;

        //! レスポンス：戦闘状態フラグ
		public int battle_status_id;

        //! レスポンス：進行状況フラグ
		public int progress_id;

		//! レスポンス：エリアID
		public int world_area_id;

		//! レスポンス：ダンジョンID
		public int world_dungeon_id;

        //! レスポンス：プレイヤーI-Dサーバー
		public string server;

        //! レスポンス：ロビー
		public string lobby;

        //! レスポンス：ルーム
		public string room;

        //! レスポンス：アクターNo
		public int actor;

        //! レスポンス：接続に必要なセッションの管理用キー
		public string session;

        //! レスポンス：クエスト中のみのレイド情報
		public QuestRaidData raidList = new QuestRaidData();
	}

	/**
	 * @brief ユーザー登録[右手装備情報]
	 * @details
	 * </pre>
	 */
	public class Map12_rw
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[左手装備情報]
	 * @details
	 * </pre>
	 */
	public class Map13_lw
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[頭装備情報]
	 * @details
	 * </pre>
	 */
	public class Map14_he
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[上半身装備情報]
	 * @details
	 * </pre>
	 */
	public class Map15_ae
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[手装備情報]
	 * @details
	 * </pre>
	 */
	public class Map16_ge
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[下半身装備情報]
	 * @details
	 * </pre>
	 */
	public class Map17_be
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[補助1装備情報]
	 * @details
	 * </pre>
	 */
	public class Map18_s1
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[補助2装備情報]
	 * @details
	 * </pre>
	 */
	public class Map19_s2
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[補助3装備情報]
	 * @details
	 * </pre>
	 */
	public class Map20_s3
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：装備レベル
		public int el;
	}

	/**
	 * @brief ユーザー登録[補助4装備情報]
	 * @details
	 * </pre>
	 */
	public class Map21_s4
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：装備レベル
		public int el;
	}

	/**
	 * @brief ユーザー登録[装備情報]
	 * @details
	 * </pre>
	 */
	public class Map12_equipmentInfo
	{
        //! レスポンス：右手装備情報
		public Map12_rw rw = new Map12_rw();

        //! レスポンス：左手装備情報
		public Map13_lw lw = new Map13_lw();

        //! レスポンス：頭装備情報
		public Map14_he he = new Map14_he();

        //! レスポンス：上半身装備情報
		public Map15_ae ae = new Map15_ae();

        //! レスポンス：手装備情報
		public Map16_ge ge = new Map16_ge();

        //! レスポンス：下半身装備情報
		public Map17_be be = new Map17_be();

        //! レスポンス：補助1装備情報
		public Map18_s1 s1 = new Map18_s1();

        //! レスポンス：補助2装備情報
		public Map19_s2 s2 = new Map19_s2();

        //! レスポンス：補助3装備情報
		public Map20_s3 s3 = new Map20_s3();

        //! レスポンス：補助4装備情報
		public Map21_s4 s4 = new Map21_s4();
	}

	/**
	 * @brief ユーザー登録[バトル用右手装備情報]
	 * @details
	 * </pre>
	 */
	public class Map23_rw
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用左手装備情報]
	 * @details
	 * </pre>
	 */
	public class Map24_lw
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用頭装備情報]
	 * @details
	 * </pre>
	 */
	public class Map25_he
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用上半身装備情報]
	 * @details
	 * </pre>
	 */
	public class Map26_ae
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用手装備情報]
	 * @details
	 * </pre>
	 */
	public class Map27_ge
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用下半身装備情報]
	 * @details
	 * </pre>
	 */
	public class Map28_be
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用補助1装備情報]
	 * @details
	 * </pre>
	 */
	public class Map29_s1
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用補助2装備情報]
	 * @details
	 * </pre>
	 */
	public class Map30_s2
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用補助3装備情報]
	 * @details
	 * </pre>
	 */
	public class Map31_s3
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用補助4装備情報]
	 * @details
	 * </pre>
	 */
	public class Map32_s4
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief ユーザー登録[バトル用装備情報]
	 * @details
	 * </pre>
	 */
	public class Map23_battleEquipmentInfo
	{
        //! レスポンス：バトル用右手装備情報
		public Map23_rw rw = new Map23_rw();

        //! レスポンス：バトル用左手装備情報
		public Map24_lw lw = new Map24_lw();

        //! レスポンス：バトル用頭装備情報
		public Map25_he he = new Map25_he();

        //! レスポンス：バトル用上半身装備情報
		public Map26_ae ae = new Map26_ae();

        //! レスポンス：バトル用手装備情報
		public Map27_ge ge = new Map27_ge();

        //! レスポンス：バトル用下半身装備情報
		public Map28_be be = new Map28_be();

        //! レスポンス：バトル用補助1装備情報
		public Map29_s1 s1 = new Map29_s1();

        //! レスポンス：バトル用補助2装備情報
		public Map30_s2 s2 = new Map30_s2();

        //! レスポンス：バトル用補助3装備情報
		public Map31_s3 s3 = new Map31_s3();

        //! レスポンス：バトル用補助4装備情報
		public Map32_s4 s4 = new Map32_s4();
	}

	/**
	 * @brief ユーザー登録[アバター情報]
	 * @details
	 * </pre>
	 */
	public class Map34_avatar
	{
        //! レスポンス：本人所持信仰Tシャツ
		public int t;

        //! レスポンス：本人所持信仰グローブ
		public int g;

        //! レスポンス：本人所持信仰ヘッド
		public int h;

        //! レスポンス：本人所持信仰ケープ
		public int e;

        //! レスポンス：本人所持信仰スペシャル
		public int sp;

        //! レスポンス：本人所持信仰ハット
		public int hp;

        //! レスポンス：本人所持信仰エンチャント
		public int ep;
	}

	/**
	 * @brief ユーザー登録[グループ情報]
	 * @details
	 * </pre>
	 */
	public class GroupInfo
	{
        //! レスポンス：ユーザーグループID
		public int user_group_id;

        //! レスポンス：ユーザーグループ名
		public string name;

        //! レスポンス：権限レベル
		public int authority_level;

        //! レスポンス：ギルドランク
		public int rank;

        //! レスポンス：プレイヤー順位
		public int ranking;
	}

	/**
	 * @brief ユーザー登録[コマンド情報]
	 * @details
	 * </pre>
	 */
	public class Map36_commandList
	{
        //! レスポンス：スロット
		public int slot;

        //! レスポンス：アイテム位置ID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;
	}

	/**
	 * @brief ユーザー登録[パッシブ情報]
	 * @details
	 * </pre>
	 */
	public class Map37_passiveList
	{
        //! レスポンス：スロット
		public int slot;

        //! レスポンス：アイテム位置ID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;
	}

	/**
	 * @brief ユーザー登録[能力情報]
	 * @details
	 * </pre>
	 */
	public class Map36_abilityList
	{
        //! レスポンス：コマンド情報
		public List<Map36_commandList> commandList = new List<Map36_commandList>();

        //! レスポンス：パッシブ情報
		public List<Map37_passiveList> passiveList = new List<Map37_passiveList>();
	}

	/**
	 * @brief ユーザー登録[対象プレイヤーのステータス情報]
	 * @details
	 * </pre>
	 */
	public class UserDetailUserList
	{
        //! パラメータ：プレイヤーID
		public long user_id;

        //! レスポンス：総合戦闘力
		public int total_pow;

        //! パラメータ：プレイヤー名
		public string user_name;

        //! パラメータ：プレイヤー経験値
		public int user_exp;

        //! レスポンス：ユーザーランク
		public int user_rank;

        //! レスポンス：メインジョブId
		public int main_job_id;

        //! レスポンス：メイン職熟練度
		public int main_job_exp;

        //! レスポンス：サブジョブId
		public int sub_job_id;

        //! レスポンス：サブ職熟練度
		public int sub_job_exp;

        //! パラメータ：最終ログイン日時
		public long last_login_date;

        //! レスポンス：行動状況
		public Map10_whereabouts whereabouts = new Map10_whereabouts();

		//! パラメータ：酒場ルーム
		public string room;

		//! パラメータ：プレイヤー状態
		public int condition_status;

		//! パラメータ：ダンジョンID
		public int world_dungeon_id;

		//! パラメータ：削除フラグ
		public bool is_updated;

        //! レスポンス：装備情報
		public Map12_equipmentInfo equipmentInfo = new Map12_equipmentInfo();

        //! パラメータ：バトル用装備情報
		public Map23_battleEquipmentInfo battleEquipmentInfo = new Map23_battleEquipmentInfo();

        //! レスポンス：アバター情報
		public Map34_avatar avatar = new Map34_avatar();

        //! レスポンス：加入ギルド
		public List<GroupInfo> guild_list = new List<GroupInfo>();

        //! レスポンス：加入パーティ
		public List<GroupInfo> party_list = new List<GroupInfo>();

        //! パラメータ：能力情報
		public Map36_abilityList abilityList = new Map36_abilityList();

		//! パラメータ：プレゼントボックスでギフトを開くフラグ
		public int gift_status;

		//! パラメータ：ギルド勧誘を受けるフラグ
		public int invite_guild;

		//! パラメータ：パーティ勧誘を受けるフラグ
		public int invite_party;
	}

	/**
	 * @brief ユーザー登録  [フレンド登録-行動状況]
	 * @details
	 * </pre>
	 */
	public class Map40_whereabouts
	{
        //! レスポンス：クエスト状態フラグ
		public int quest_status_id;

        //! レスポンス：戦闘状態フラグ
		public int battle_status_id;

        //! レスポンス：進行状況フラグ
		public int progress_id;

		//! レスポンス：エリアID
		public int world_area_id;

		//! レスポンス：ダンジョンID
		public int world_dungeon_id;

        //! レスポンス：プレイヤーI-Dサーバー
		public string server;

        //! レスポンス：ロビー
		public string lobby;

        //! レスポンス：ルーム
		public string room;

        //! レスポンス：アクターNo
		public int actor;

        //! レスポンス：接続に必要なセッションの管理用キー
		public string session;

        //! レスポンス：クエスト中のみのレイド情報
		public QuestRaidData raidList = new QuestRaidData();
	}

	/**
	 * @brief ユーザー登録  [フレンド登録]
	 * @details
	 * </pre>
	 */
	public class Map40_userList
	{
        //! パラメータ：プレイヤーID
		public long user_id;

        //! レスポンス：総合戦闘力
		public int total_pow;

        //! パラメータ：プレイヤー名
		public string user_name;

        //! パラメータ：プレイヤー経験値
		public int user_exp;

        //! レスポンス：ユーザーランク
		public int user_rank;

        //! レスポンス：メインジョブId
		public int main_job_id;

        //! レスポンス：メイン職熟練度
		public int main_job_exp;

        //! レスポンス：サブジョブId
		public int sub_job_id;

        //! レスポンス：サブ職熟練度
		public int sub_job_exp;

        //! パラメータ：最終ログイン日時
		public long last_login_date;

        //! レスポンス：行動状況
		public Map40_whereabouts whereabouts = new Map40_whereabouts();

		//! パラメータ：酒場ルーム
		public string room;
        
        //! パラメータ：プレイヤー状態
		public int condition_status;

		//! パラメータ：ダンジョンID
		public int world_dungeon_id;

		//! パラメータ：削除フラグ
		public bool is_updated;
	}

	/**
	 * @brief ガチャ購入情報
	 * @details
	 * </pre>
	 */
	public class Map42_info
	{
		/// <summary>
		/// Purchase counts kept as three separate ints. This class does not enforce that total
		/// equals pay plus free.
		/// </summary>
		public int total;
		public int pay;
		public int free;
	}

	/**
	 * @brief ユーザー登録 [タップ動作時のパラメータ]
	 * @details
	 * </pre>
	 */
	public class TapActionParamData
	{
        //! パラメータ：ID
		public int id;
        //! パラメータ：名称
        public string name;
	}

	/**
	 * @brief ユーザー登録 [チャットメッセージ]
	 * @details
	 * </pre>
	 */
	public class ChatMessageData
	{
        //! パラメータ：メッセージを識別するID
		public int chat_message_id;
        //! パラメータ：メッセージ区別
		public int message_type;
        //! パラメータ：タップ動作区別
		public int tap_action_type;
        //! パラメータ：プレイヤーID
		public long user_id;
        //! パラメータ：受信者
		public long recipient;
		/// <summary>
		/// Message body of a chat message.
		/// </summary>
		public string message_text;
        //! パラメータ：送信時間
		public uint unixtime_stamp;
        //! パラメータ：タップ動作時のパラメータ
		public TapActionParamData tap_action_param = new TapActionParamData();
	}

	/**
	 * @brief ユーザー登録  [チャットルーム]
	 * @details
	 * </pre>
	 */
	public class ChatRoomData
	{
        //! パラメータ：チャットルーム
		public int room_type;

        //! パラメータ：ルームID
		public string room_id;

        //! パラメータ：チャットメッセージリスト
		public List<ChatMessageData> message_list = new List<ChatMessageData>();
	}

	/**
	 * @brief ユーザー登録[メンバーリスト]
	 * @details
	 * </pre>
	 */
	public class Map46_member_list
	{
        //! パラメータ：ユーザーID
		public long user_id;

        //! パラメータ：ユーザー名
		public string user_name;

        //! パラメータ：メインジョブId
		public int main_job_id;

        //! パラメータ：プレイヤーがオンラインか否か
		public bool is_online;

        //! パラメータ：フォロー登録日時
		public long regist_follow_date;

        //! パラメータ：交流時間
		public long last_chat_exchange_date;

        //! パラメータ：ユーザー最終ログイン日時
		public long last_login_date;
	}

	/**
	 * @brief 購入ポップアップ情報
	 * @details
	 * </pre>
	 */
	public class PurchaseResultInfo
	{
		/// <summary>
		/// Pop-up kind and job id for the purchase result.
		/// </summary>
		public int popType;
		public int jobId;
	}

	/**
	 * @brief ガチャ購入商品一覧[商品リスト]
	 * @details
	 * </pre>
	 */
	public class Map48_purchaseDetailList
	{
        //! パラメータ：赤チケットで購入する青チケット付き購入商品ID
		public int purchase_id;

        //! パラメータ：課金
		public int pay_number;

        //! パラメータ：無償
		public int free_number;
	}

	/**
	 * @brief ガチャ購入商品一覧
	 * @details
	 * </pre>
	 */
	public class Map48_purchaseList
	{
        //! パラメータ：購入商品ID
		public int purchase_id;

        //! パラメータ：説明文
		public string description;

        //! パラメータ：タイトル
		public string product_title;

        //! パラメータ：課金アイテム
		public string product_id;

        //! パラメータ：ボーナス
		public int purchase_bonus_id;

        //! パラメータ：画像パス
		public string image_path;

        //! パラメータ：サムネイル
		public string thumbnail_path;

        //! パラメータ：タイトルの色
		public string title_color;

		//! パラメータ：商品リスト
		public List<Map48_purchaseDetailList> purchaseDetailList = new List<Map48_purchaseDetailList>();

	}

	/**
	 * @brief ガチャ購入商品一覧[商品リスト]
	 * @details
	 * </pre>
	 */
	public class Map50_purchaseDetailList
	{
        //! パラメータ：赤チケットで購入する青チケット付き購入商品ID
		public int purchase_id;

        //! パラメータ：課金
		public int pay_number;

        //! パラメータ：無償
		public int free_number;
	}

	/**
	 * @brief ガチャ購入商品詳細
	 * @details
	 * </pre>
	 */
	public class PurchaseBalloonInfo
	{
        //! パラメータ：購入商品ID
		public int purchase_id;

        //! パラメータ：説明文
		public string description;

        //! パラメータ：タイトル
		public string product_title;

        //! パラメータ：課金アイテム
		public string product_id;

        //! パラメータ：ボーナス
		public int purchase_bonus_id;

        //! パラメータ：画像パス
		public string image_path;

        //! パラメータ：サムネイル
		public string thumbnail_path;

        //! パラメータ：タイトルの色
		public string title_color;

		/// <summary>
		/// Speech-balloon text. It goes with close_date_time, which holds the time the balloon
		/// stops showing.
		/// </summary>
		public string balloon_text;

        //! パラメータ：吹き出し表示終了日時
		public long close_date_time;

		//! パラメータ：商品リスト
		public List<Map50_purchaseDetailList> purchaseDetailList = new List<Map50_purchaseDetailList>();

	}

	/**
	 * @brief プレゼントボックス 一覧取得API[装備情報]
	 * @details
	 * </pre>
	 */
	public class Map52_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：伝承ボーナス補正値
		public int es;

        //! レスポンス：選定フラグ
		public int f;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：物理補正値
		public int ph;

        //! レスポンス：移動距離補正値
		public int ps;

        //! レスポンス：状態異常値
		public int pi;

        //! レスポンス：生命力
		public int pv;

        //! レスポンス：精神力
		public int pm;

        //! レスポンス：攻撃力
		public int pa;

        //! レスポンス：魔力
		public int pt;

        //! レスポンス：守備力
		public int pd;

        //! レスポンス：機動力
		public int pc;

        //! レスポンス：強化値
		public int gr;

        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief プレゼントボックス 一覧取得API[リスト]
	 * @details
	 * </pre>
	 */
	public class PresentBoxData
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

        //! レスポンス：プレゼントボックスID
		public int user_present_box_id;

        //! レスポンス：差し出し人のユーザーID
		public long from_user_id;

        //! レスポンス：メッセージ
		public string message;

        //! レスポンス：プレゼントの受取期限
		public long receive_limit_date_time;

        //! レスポンス：装備情報
		public Map52_equipment equipment = new Map52_equipment();
	}

	/**
	 * @brief プレゼントボックス 受け取りOK押下時[装備情報]
	 * @details
	 * </pre>
	 */
	public class Map54_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：伝承ボーナス補正値
		public int es;

        //! レスポンス：選定フラグ
		public int f;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：物理補正値
		public int ph;

        //! レスポンス：移動距離補正値
		public int ps;

        //! レスポンス：状態異常値
		public int pi;

        //! レスポンス：生命力
		public int pv;

        //! レスポンス：精神力
		public int pm;

        //! レスポンス：攻撃力
		public int pa;

        //! レスポンス：魔力
		public int pt;

        //! レスポンス：守備力
		public int pd;

        //! レスポンス：機動力
		public int pc;

        //! レスポンス：強化値
		public int gr;

        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief プレゼントボックス 受け取りOK押下時[能力情報]
	 * @details
	 * </pre>
	 */
	public class Map55_ability
	{
        //! レスポンス：能力ID
		public ulong uaid;

        //! レスポンス：新規取得フラグ
		public bool is_new;

        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief プレゼントボックス 受け取りOK押下時[信仰情報]
	 * @details
	 * </pre>
	 */
	public class Map56_faith
	{
        //! レスポンス：信仰ユーザーID
		public ulong ufid;

        //! レスポンス：信仰ID
		public int fid;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：信仰熟練度
		public int exp;

        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief プレゼントボックス 受け取りOK押下
	 * @details
	 * </pre>
	 */
	public class PresentAcceptData
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

        //! レスポンス：装備情報
		public Map54_equipment equipment = new Map54_equipment();

        //! レスポンス：能力情報
		public Map55_ability ability = new Map55_ability();

        //! レスポンス：信仰情報
		public Map56_faith faith = new Map56_faith();
	}

	/**
	 * @brief ショップ情報
	 * @details
	 * </pre>
	 */
	public class ShopData
	{
        //! レスポンス：商品名
		public string name;

        //! レスポンス：ショップ固有のキー
		public string function_key;

        //! レスポンス：販売ゴールド
		public int price;

        //! レスポンス：販売単位
		public int sales_unit;

        //! レスポンス：アイテムスロットID
		public int acid;

		/// <summary>
		/// Item id, read together with acid and num as the same triple used elsewhere.
		/// </summary>
		public int aid;

        //! レスポンス：所持数
		public long num;

        //! パラメータ：初回限定フラグ
		public int first_time_flag;
	}

	/**
	 * @brief 招待情報
	 * @details
	 * </pre>
	 */
	public class Map59_inviteInfo
	{
		/// <summary>
		/// Invite-campaign fields. The open and close times are long values, unlike StampCard,
		/// which uses strings for these.
		/// </summary>
		public int friend_invite_id;

		public string name;

		public string title;

		public string message;

		public string notice;

		public string notice_message;

		/// <summary>
		/// Time window as long values. The unit is not set in this class.
		/// </summary>
		public long open_date_time;

		public long close_date_time;

		public string title_img_path;

		public string img_path;
	}

	/**
	 * @brief ログインボーナス情報[ログインボーナス情報]
	 * @details
	 * </pre>
	 */
	public class LoginBonusDetailInfo
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

		/// <summary>
		/// Text and thumbnail shown for one login bonus day entry.
		/// </summary>
		public string description;

		public string thumbnail_path;
	}

	/**
	 * @brief ログインボーナス情報
	 * @details
	 * </pre>
	 */
	public class LoginBonusInfo
	{
        //! レスポンス：ボーナスid
		public int lid;

        //! レスポンス：ボーナス名称
		public string title;

        //! レスポンス：説明文
		public string note;

        //! レスポンス：独自メニュー画像
		public string thumbnail_path;

        //! パラメータ：ログイン日数
		public int loginDays;

		//! パラメータ：ログインボーナス情報
		public List<LoginBonusDetailInfo> detailList = new List<LoginBonusDetailInfo>();
	}

	/**
	 * @brief Twitterクローズ経緯情報
	 * @details
	 * </pre>
	 */
	public class Map62_giftInfo
	{
        //! パラメータ：プレゼントイベントID
		public int gift_id;

		/// <summary>
		/// Gift event title and text. The open and close window is stored as long values.
		/// </summary>
		public string title;

		public string description;

		public long open_date_time;

		public long close_date_time;
	}

	/**
	 * @brief Twitterクローズ経緯情報[スロット内のアイテム一覧]
	 * @details
	 * </pre>
	 */
	public class Map63_rewardList
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map64_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：伝承ボーナス補正値
		public int es;

        //! レスポンス：選定フラグ
		public int f;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：物理補正値
		public int ph;

        //! レスポンス：移動距離補正値
		public int ps;

        //! レスポンス：状態異常値
		public int pi;

        //! レスポンス：生命力
		public int pv;

        //! レスポンス：精神力
		public int pm;

        //! レスポンス：攻撃力
		public int pa;

        //! レスポンス：魔力
		public int pt;

        //! レスポンス：守備力
		public int pd;

        //! レスポンス：機動力
		public int pc;

        //! レスポンス：強化値
		public int gr;

        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map65_rw
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map66_lw
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map67_he
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map68_ae
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map69_ge
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map70_be
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map71_s1
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map72_s2
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map73_s3
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[裏装備情報]
	 * @details
	 * </pre>
	 */
	public class Map74_s4
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基礎装備情報ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報[装備情報]
	 * @details
	 * </pre>
	 */
	public class Map65_equipment_info
	{
        //! レスポンス：右手装備情報
		public Map65_rw rw = new Map65_rw();

        //! レスポンス：左手装備情報
		public Map66_lw lw = new Map66_lw();

        //! レスポンス：頭装備情報
		public Map67_he he = new Map67_he();

        //! レスポンス：上半身装備情報
		public Map68_ae ae = new Map68_ae();

        //! レスポンス：手装備情報
		public Map69_ge ge = new Map69_ge();

        //! レスポンス：下半身装備情報
		public Map70_be be = new Map70_be();

        //! レスポンス：補助1装備情報
		public Map71_s1 s1 = new Map71_s1();

        //! レスポンス：補助2装備情報
		public Map72_s2 s2 = new Map72_s2();

        //! レスポンス：補助3装備情報
		public Map73_s3 s3 = new Map73_s3();

        //! レスポンス：補助4装備情報
		public Map74_s4 s4 = new Map74_s4();
	}

	/**
	 * @brief Twitterクローズ経緯情報[情報]
	 * @details
	 * </pre>
	 */
	public class ResponseUsersList
	{
        //! パラメータ：プレイヤーID
		public long user_id;

        //! レスポンス：総合戦闘力
		public int total_pow;

        //! パラメータ：プレイヤー名
		public string user_name;

        //! パラメータ：プレイヤー経験値
		public int user_exp;

        //! レスポンス：ユーザーランク
		public int user_rank;

        //! レスポンス：メインジョブId
		public int main_job_id;

        //! レスポンス：メイン職熟練度
		public int main_job_exp;

        //! レスポンス：サブジョブId
		public int sub_job_id;

        //! レスポンス：サブ職熟練度
		public int sub_job_exp;

        //! パラメータ：最終ログイン日時
		public long last_login_date;

		//! パラメータ：部屋名
		public string room;

		//! パラメータ：プレイヤー状態
		public int condition_status;

		//! パラメータ：ダンジョンID
		public int world_dungeon_id;

		//! パラメータ：削除フラグ
		public bool is_updated;

        //! レスポンス：新規ミッション用
		public int new_flag;

        //! レスポンス：装備情報
		public Map65_equipment_info equipment_info = new Map65_equipment_info();

        //! レスポンス：加入ギルド
		public List<GroupInfo> joined_guild = new List<GroupInfo>();
	}

	/**
	 * @brief Twitterクローズ経緯情報[強化のアイテムで得られる装備情報]
	 * @details
	 * </pre>
	 */
	public class Map77_equipmentStatusInfo
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：伝承ボーナス補正値
		public int es;

        //! レスポンス：選定フラグ
		public int f;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：物理補正値
		public int ph;

        //! レスポンス：移動距離補正値
		public int ps;

        //! レスポンス：状態異常値
		public int pi;

        //! レスポンス：生命力
		public int pv;

        //! レスポンス：精神力
		public int pm;

        //! レスポンス：攻撃力
		public int pa;

        //! レスポンス：魔力
		public int pt;

        //! レスポンス：守備力
		public int pd;

        //! レスポンス：機動力
		public int pc;

        //! レスポンス：強化値
		public int gr;

        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief Twitterクローズ経緯情報[返却情報]
	 * @details
	 * </pre>
	 */
	public class Map78_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報
	 * @details
	 * </pre>
	 */
	public class LBIncome
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

		/// <summary>
		/// Display text and thumbnail for the pickup reward.
		/// </summary>
		public string description;

		public string thumbnail_path;

        //! レスポンス：強化以外のアイテムで得られる装備情報
		public Map78_equipment equipment = new Map78_equipment();
	}

	/**
	 * @brief Twitterクローズ経緯情報[返却情報]
	 * @details
	 * </pre>
	 */
	public class Map80_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief Twitterクローズ経緯情報
	 * @details
	 * </pre>
	 */
	public class LBStamp
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

		/// <summary>
		/// Display fields for one stamp.
		/// </summary>
		public string title;

		public string thumbnail_path;

		/// <summary>
		/// Stamp condition value, kept as a raw int.
		/// </summary>
		public int conditions;

        //! レスポンス：強化以外のアイテムで得られる装備情報
		public Map80_equipment equipment = new Map80_equipment();
	}

	/**
	 * @brief Twitterクローズ経緯情報
	 * @details
	 * </pre>
	 */
	public class LBLElement
	{
		/// <summary>
		/// One login-bonus page, made of a single pickup reward and a list of stamps that starts
		/// empty.
		/// </summary>
		public int loginDays;

		public string title;

		public string note;

		public string thumbnail_path;

		public LBIncome pickup = new LBIncome();

		public List<LBStamp> stampList = new List<LBStamp>();
	}

	/**
	 * @brief フォロー情報数情報
	 * @details
	 * </pre>
	 */
	public class Map83_followBadgeInfo
	{
		/// <summary>
		/// Follow-related counts, each a separate int.
		/// </summary>
		public int follow;
		public int follower;
		public int friend;
	}

	/**
	 * @brief お知らせ情報[一覧]
	 * @details
	 * </pre>
	 */
	public class Map84_informationList
	{
		/// <summary>
		/// Notice list entry. already_read is an int flag, and sort_weight orders the entries.
		/// </summary>
		public int information_id;

		public string title;

		public string category_title;

		public string category_title_color;

		/// <summary>
		/// Target OS as an int, in the same style as os_type in AssetDownloadListRequest.
		/// </summary>
		public int os_type;

		public int sort_weight;

		public long open_date_time;

		public long close_date_time;

		public string sprite_name;

		public int already_read;

        //! レスポンス：GMからのお知らせ
		public int gm_flag;
	}

	/**
	 * @brief お知らせ情報[一覧]
	 * @details
	 * </pre>
	 */
	public class Map85_informationDetail
	{
		/// <summary>
		/// Notice detail. It links back to the list entry through information_id.
		/// </summary>
		public int information_detail_id;

		public int information_id;

		public string information_detail;

		public string link_btn_label;

		/// <summary>
		/// Link target, shown with link_btn_label.
		/// </summary>
		public string link;

		public int information_type;

		public string title;

		public string category_title;

		public int already_read;

		public string category_title_color;

		public long open_date_time;

		public long close_date_time;
	}

	/**
	 * @brief 強化のアイテムで得られる装備情報
	 * @details
	 * </pre>
	 */
	public class Map86_equipment
	{
        //! 装備ID
		public ulong ueid;

        //! 基本装備ID
		public int ei;

        //! 装備レベル
		public int el;

        //! 装備伝承経験値
		public int exp;

        //! 伝承ボーナス補正値
		public int es;

        //! 選定フラグ
		public int f;

        //! 限界突破回数
		public int lb;

        //! 物理補正値
		public int ph;

        //! 移動距離補正値
		public int ps;

        //! 状態異常値
		public int pi;

        //! 生命力
		public int pv;

        //! 精神力
		public int pm;

        //! 攻撃力
		public int pa;

        //! 魔力
		public int pt;

        //! 守備力
		public int pd;

        //! 機動力
		public int pc;

        //! 強化値
		public int gr;

        //! 新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief 強化アイテム付与情報
	 * @details
	 * </pre>
	 */
	public class StrengtheningItemBonus
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;
	}

	/**
	 * @brief 売却の装備情報
	 * @details
	 * </pre>
	 */
	public class Map88_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：伝承ボーナス補正値
		public int es;

        //! レスポンス：選定フラグ
		public int f;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：物理補正値
		public int ph;

        //! レスポンス：移動距離補正値
		public int ps;

        //! レスポンス：状態異常値
		public int pi;

        //! レスポンス：生命力
		public int pv;

        //! レスポンス：精神力
		public int pm;

        //! レスポンス：攻撃力
		public int pa;

        //! レスポンス：魔力
		public int pt;

        //! レスポンス：守備力
		public int pd;

        //! レスポンス：機動力
		public int pc;

        //! レスポンス：強化値
		public int gr;

        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief 装備の付け外し情報
	 * @details
	 * </pre>
	 */
	public class ChangeAuxiliaryEquipmentData
	{
        //! レスポンス：スロット
		public int slot;

        //! レスポンス：装備ID
		public ulong ueid;
	}

	/**
	 * @brief 売却で取得できる売却ポイント情報
	 * @details
	 * </pre>
	 */
	public class SellItemBonus
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;
	}

	/**
	 * @brief 売却リスト[売却リスト（パラメータ名/説明）]
	 * @details
	 * </pre>
	 */
	public class Map91_rm
	{
		/// <summary>
		/// Ids are unsigned 64-bit, matching ueid and uaid elsewhere, so signed values do not fit.
		/// </summary>
		public List<ulong> equipmentList = new List<ulong>();

		public List<ulong> commandList = new List<ulong>();

		public List<ulong> passiveList = new List<ulong>();
	}

	/**
	 * @brief ガチャ情報[ボックスガチャの中身一覧]
	 * @details
	 * </pre>
	 */
	public class BoxGachaContent
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public int num;

		/// <summary>
		/// Remaining count for this box entry. num here is an int, not the long used by the other
		/// item triples.
		/// </summary>
		public int remainNumber;
	}

	/**
	 * @brief ガチャ情報[ガチャ履歴]
	 * @details
	 * </pre>
	 */
	public class GachaHistoryInfo
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

		/// <summary>
		/// Gacha history entry. time is a long whose unit is not set in this class.
		/// </summary>
		public int gachaId;

		public string gachaName;

		public long time;
	}

	/**
	 * @brief スロット情報
	 * @details
	 * </pre>
	 */
	public class QuestClearRewardData
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

        //! レスポンス：クエスト情報取得で飛んでくるパラメータ
		public int world_dungeon_reward_id;
	}

	/**
	 * @brief 情報[サーバーリスト]
	 * @details
	 * </pre>
	 */
	public class Map95_photon_server
	{
        //! レスポンス：サーバー番号
		public int no;

		/// <summary>
		/// Display name of the server entry.
		/// </summary>
		public string name;

        //! レスポンス：サーバーID
		public string server_id;

        //! レスポンス：ホスティングオプション
		public int hosting_option;

        //! レスポンス：接続数
		public int connection_number;
	}

	/**
	 * @brief クエスト情報[出現ポイントリスト]
	 * @details
	 * </pre>
	 */
	public class Map96_spawnList
	{
        //! レスポンス：敵エネミー出現ポイントのリストの情報
		public int spawn_point;

        //! レスポンス：敵エネミー出現タイプ
		public int spawn_type;

        //! レスポンス：敵出現時の報酬が宝箱から出現するタイミング
		public int open_timing;

		/// <summary>
		/// Rarity and special spawn id for a spawn point, kept as raw ints.
		/// </summary>
		public int rarity;

		public int user_special_spawn_id;
	}

	/**
	 * @brief クエスト情報[レイド情報]
	 * @details
	 * </pre>
	 */
	public class GetQuestInfoRaidData
	{
        //! パラメータ：レイドID
		public int raidId;

        //! パラメータ：レイド詳細ID
		public int raidDetailId;

        //! パラメータ：ユーザーレイドボスID
		public int userRaidBossConditionId;

        //! パラメータ：クエスト詳細ID
		public int enemyCharacterId;

        //! パラメータ：最終Hp
		public long lastHp;

		//! パラメータ：レイド挑戦可能時間
		public long bossCloseTime;

		//! パラメータ：ボス状態タイプ
		public int bossConditionType;

		//! パラメータ：救援に駆け付けたユーザのID
		public long arrivalUserId;

		//! パラメータ：救援に駆け付けたユーザ名
		public string arrivalUserName;

		//! パラメータ：ギルドメンバーフラグ
		public int guildMemberFlg;

		//! パラメータ：募集ステータス
		public int recruitmentType;
	}

	/**
	 * @brief クエスト情報[報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class Map98_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：伝承ボーナス補正値
		public int es;

        //! レスポンス：選定フラグ
		public int f;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：物理補正値
		public int ph;

        //! レスポンス：移動距離補正値
		public int ps;

        //! レスポンス：状態異常値
		public int pi;

        //! レスポンス：生命力
		public int pv;

        //! レスポンス：精神力
		public int pm;

        //! レスポンス：攻撃力
		public int pa;

        //! レスポンス：魔力
		public int pt;

        //! レスポンス：守備力
		public int pd;

        //! レスポンス：機動力
		public int pc;

        //! レスポンス：強化値
		public int gr;

        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief クエスト情報[報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class Map99_ability
	{
        //! レスポンス：能力ID
		public ulong uaid;

        //! レスポンス：新規取得フラグ
		public bool is_new;

        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief クエスト情報[報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class Map100_faith
	{
        //! レスポンス：信仰ユーザーID
		public ulong ufid;

        //! レスポンス：信仰ID
		public int fid;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：信仰熟練度
		public int exp;

        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief クエスト情報[報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class DropList
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

        //! レスポンス：アイテムタイプ
		public int type;

        //! レスポンス：装備情報
		public Map98_equipment equipment = new Map98_equipment();

        //! レスポンス：能力情報
		public Map99_ability ability = new Map99_ability();

        //! レスポンス：信仰情報
		public Map100_faith faith = new Map100_faith();
	}

	/**
	 * @brief クエスト情報[敵エネミー出現時の報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class Map102_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;

        //! レスポンス：伝承ボーナス補正値
		public int es;

        //! レスポンス：選定フラグ
		public int f;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：物理補正値
		public int ph;

        //! レスポンス：移動距離補正値
		public int ps;

        //! レスポンス：状態異常値
		public int pi;

        //! レスポンス：生命力
		public int pv;

        //! レスポンス：精神力
		public int pm;

        //! レスポンス：攻撃力
		public int pa;

        //! レスポンス：魔力
		public int pt;

        //! レスポンス：守備力
		public int pd;

        //! レスポンス：機動力
		public int pc;

        //! レスポンス：強化値
		public int gr;

        //! レスポンス：新規取得フラグ
		public bool is_new;
	}

	/**
	 * @brief クエスト情報[敵エネミー出現時の報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class Map103_ability
	{
        //! レスポンス：能力ID
		public ulong uaid;

        //! レスポンス：新規取得フラグ
		public bool is_new;

        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief クエスト情報[敵エネミー出現時の報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class Map104_faith
	{
        //! レスポンス：信仰ユーザーID
		public ulong ufid;

        //! レスポンス：信仰ID
		public int fid;

        //! レスポンス：限界突破回数
		public int lb;

        //! レスポンス：信仰熟練度
		public int exp;

        //! レスポンス：強化値
		public int gr;
	}

	/**
	 * @brief クエスト情報[敵エネミー出現時の報酬アイテムリスト]
	 * @details
	 * </pre>
	 */
	public class SpawnRewardList
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

        //! レスポンス：敵エネミー出現タイプ
		public int spawn_type;

        //! レスポンス：敵出現時の報酬が宝箱から出現するタイミング
		public int open_timing;

		/// <summary>
		/// Spawn reward rarity, with equipment, ability and faith sub-objects that always exist.
		/// </summary>
		public int rarity;

		/// <summary>
		/// The sub-objects are pre-created, so unused kinds read as zeros rather than null.
		/// </summary>
		public Map102_equipment equipment = new Map102_equipment();

		public Map103_ability ability = new Map103_ability();

		public Map104_faith faith = new Map104_faith();
	}

	/**
	 * @brief 報酬詳細情報[報酬]
	 * @details
	 * </pre>
	 */
	public class Map106_equipment
	{
        //! レスポンス：装備ID
		public ulong ueid;

        //! レスポンス：基本装備ID
		public int ei;

        //! レスポンス：装備レベル
		public int el;

        //! レスポンス：装備伝承経験値
		public int exp;
	}

	/**
	 * @brief 報酬詳細情報[報酬]
	 * @details
	 * </pre>
	 */
	public class Map106_reward
	{
        //! レスポンス：アイテムスロットID
		public int acid;

        //! レスポンス：アイテムID
		public int aid;

        //! レスポンス：所持数
		public long num;

        //! レスポンス：装備情報
		public Map106_equipment equipment = new Map106_equipment();
	}

	/**
	 * @brief 報酬詳細情報
	 * @details
	 * </pre>
	 */
	public class StampCardDetailData
	{
		/// <summary>
		/// Stamp slot state. pressed is an int flag, and reward starts as an empty list.
		/// </summary>
		public int stamp_no;

		public int achieve_times;

		public int pressed;

		public List<Map106_reward> reward = new List<Map106_reward>();

	}

	/**
	 * @brief 報酬詳細情報
	 * @details
	 * </pre>
	 */
	public class StampCard
	{
		/// <summary>
		/// Stamp card header. The open and close times here are strings, unlike the long times used
		/// in the other records.
		/// </summary>
		public int stamp_card_id;

		public string name;

		public int stamp_type;

		public int target_id;

		public int stamp_number;

		/// <summary>
		/// These fields are strings, so comparing them to long timestamps needs parsing first.
		/// </summary>
		public string open_date_time;

		public string close_date_time;

		public string card_thumbnail;

		public string stamp_thumbnail;

		/// <summary>
		/// Stamp details start empty, so a card with no stamps reads as zero entries.
		/// </summary>
		public List<StampCardDetailData> stamp_detail = new List<StampCardDetailData>();

	}

	/**
	 * @brief お知らせ情報[一覧]
	 * @details
	 * </pre>
	 */
	public class QuestAreaBannerData
	{
		/// <summary>
		/// Banner entry with a long time window and display_order for ordering.
		/// </summary>
		public int banner_id;
		public string name;
		public int os_type;
		public long open_date_time;
		public long close_date_time;
		public int display_order;
		public int banner_indication_type;
		public int banner_indication_id;
		/// <summary>
		/// Action type and id chosen on tap. The scene fields carry its target as strings.
		/// </summary>
		public int action_type;
		public int action_id;
		public string scene_name;
		public string scene_param1;
		public string img_path;
	}

}
