/*
 * Plain data holders for quest areas, clear conditions, gacha menus and boxes, loot, and exchange
 * items, made of public fields with no logic except the alias properties on DungeonCondition.
 * Nested objects and lists are created with each instance, so a new GachaInfo already has empty
 * pickup, recommend and action lists and a non-null boxInfo, and a new RecievedExchangeItemInfo
 * carries equipment, ability and faith objects whose fields all start at zero. GachaOpenInfo is
 * the top of one tree: it holds the menu list and the gacha list, and each gacha holds its own
 * lists and box counts. Date and time fields in this file are longs, not strings.
 */
using System.Collections.Generic;
using MiniJSON;

namespace SELLEVIK.Chopin
{
    /// <summary>クエストエリア情報</summary>
    public class OpenedWorldAreaData
    {
        /** ワールドエリアID */
        public int world_area_id;
        /** WORLD ID */
        public int world_id;
        /** AREA ID */
        public int area_id;
        /** カテゴリ種別 */
        public int category_type;
        /** イベント種別 */
        public int event_type;
        /** エリア名 */
        public string area_name;
        /** PROGRESS ID */
        public int progress_id;
        /** 曜日 */
        public int day_of_week;
        /** 属性 */
        public int attribute;
        /** 表示順ウエイト */
        public int sort_weight;
        /** 表示タイプフラグ */
        public int view_type;
        /** マッププレハブ名 */
        public string prefab_name;
        /** バナープレハブ名 */
        public string banner_prefab_name;
        /** 参加募集フラグ */
        public int recruit_flg;
        /** 参加者募集バナー名 */
        public string recruit_banner_prefab_name;
        /** Locator値 */
        public int locator;
        /** 開催開始日時 */
        public long open_date_time;
        /** 開催終了日時 */
        public long close_date_time;
        /** バナー情報 */
        public QuestAreaBannerData banner = new QuestAreaBannerData();
    }

    /// <summary>クリア条件情報</summary>
    public class DungeonCondition
    {
        /** ワールドダンジョンID */
        public int world_dungeon_id;
        /** 条件種別 */
        public int condition_type;
        /** 条件種別に対応した対象ID */
        public int target_id;
        /** 条件に対する値 */
        public int numerics;
        /** 開催開始日時 */
        public long open_date_time;
        /** 開催終了日時 */
        public long close_date_time;
        /** 討伐モードが解放しているか */
        public int is_challenge;
        /** 説明文 */
        public string description;

        // The cell and invite screens read the same values under these names.
        public bool ok { get { return is_challenge != 0; } set { is_challenge = value ? 1 : 0; } }
        /// <summary>
        /// Unlike ok, which reads any nonzero is_challenge as true and writes back only 0 or 1 (so
        /// a stored 2 read and then written again becomes 1), num has no storage of its own and
        /// passes numerics through unchanged in both directions. For example, setting num to 5
        /// makes numerics 5, and either name then reads 5.
        /// </summary>
        public int num { get { return numerics; } set { numerics = value; } }
        /// <summary>
        /// The value is shared with description, so a write through either name shows through the
        /// other. Since description has no initializer, both read null until a value is set.
        /// </summary>
        public string discription_text { get { return description; } set { description = value; } }
    }

    /// <summary>アイテムの経験値情報</summary>
    public class ExperienceInfo
    {
        /** レアリティ */
        public int rarity_id;
        /** ジョブ限定か */
        public int job_limited;
        /** 経験値付与量 */
        public int experience;
    }

    /// <summary>ガチャメニュー情報</summary>
    public class GachaMenuInfo
    {
        /** ガチャメニューID */
        public int gacha_menu_id;
        /** ガチャの種類 */
        public int gacha_type;
        /** 表示順 */
        public int display_order;
        /** 説明文 */
        public string description;
        /** カテゴリ画像 */
        public string image_path;
        /** 背景モデル */
        public string bg_model_path;
        /** ガチャメニュー個別ID */
        public int gacha_event_menu_id;
        /** 経験値情報リスト */
        public List<ExperienceInfo> experienceList = new List<ExperienceInfo>();
    }

    /// <summary>注目アイテム情報</summary>
    public class GachaPickupInfo
    {
        /** ASSETCATEGORY.ID */
        public int acid;
        /** ASSET.ID */
        public int aid;
        /** 獲得経験値 */
        public int exp;
    }

    /// <summary>おすすめアイテム情報</summary>
    public class GachaRecommendInfo
    {
        /** ASSETCATEGORY.ID */
        public int acid;
        /** ASSET.ID */
        public int aid;
        /** 獲得経験値 */
        public int exp;
    }

    /// <summary>ガチャ抽選情報</summary>
    public class GachaActionInfo
    {
        /** マスターID */
        public int gacha_action_id;
        /** 名称 */
        public string name;
        /** 回数 */
        public int lot_times;
        /** ASSETCATEGORY.ID */
        public int acid;
        /** ASSET.ID */
        public int aid;
        /** 必要数 */
        public int num;
        /** 画像パス */
        public string button_path;
    }

    /// <summary>ガチャ枠数確率情報</summary>
    public class GachaRarityList
    {
        /** レアリティId */
        public int rarity_id;
        /** エキストラ枠情報 */
        public int extra_flag;
        /** 枠数 */
        public int number;
        /** 残り枠数 */
        public int remainNumber;
    }

    /// <summary>ガチャボックス情報</summary>
    public class GachaBoxInfo
    {
        /** ガチャボックスリセットまでの抽選可能回数 */
        public int resetRemainTimes;
        /** 排出総枠数 */
        public int totalNumber;
        /** 排出終了までに必要な残り枠数 */
        public int totalRemainNumber;
        /** 枠数確率情報 */
        public List<GachaRarityList> rarityList = new List<GachaRarityList>();
    }

    /// <summary>ガチャ情報</summary>
    public class GachaInfo
    {
        /** ガチャID */
        public int gacha_id;
        /** ガチャ名 */
        public string name;
        /** ジョブID */
        public int job_id;
        /** ガチャメニューID */
        public int gacha_menu_id;
        /** 表示順 */
        public int display_order;
        /** パネル背景画像 */
        public string panel_bg_image_path;
        /** パネル表側画像 */
        public string panel_front_image_path;
        /** ガチャ説明 */
        public string notes;
        /** 注目アイテムリスト */
        public List<GachaPickupInfo> pickupList = new List<GachaPickupInfo>();
        /** おすすめアイテムリスト */
        public List<GachaRecommendInfo> recommendList = new List<GachaRecommendInfo>();
        /** 抽選リスト */
        public List<GachaActionInfo> gachaActionList = new List<GachaActionInfo>();
        /** ボックス情報 */
        public GachaBoxInfo boxInfo = new GachaBoxInfo();
    }

    /// <summary>ガチャ開始情報</summary>
    public class GachaOpenInfo
    {
        /** 装備ガチャでの覇王の証フラグ */
        public int faithInEquipmentGacha;
        /** ガチャカテゴリリスト */
        public List<GachaMenuInfo> gachaMenuList = new List<GachaMenuInfo>();
        /** ガチャリスト */
        public List<GachaInfo> gachaList = new List<GachaInfo>();
    }

    /// <summary>戦利品装備情報</summary>
    public class Map122_equipment
    {
        /** 現アカウント内ユニークID */
        public ulong ueid;
        /** 装備ID */
        public int ei;
        /** 装備レベル */
        public int el;
        /** 現レベルにおける、次レベルまでに必要な経験値 */
        public int exp;
        /** 最大ソケット数 */
        public int es;
        /** 鍛冶回数カウンタ */
        public int f;
        /** 限界突破回数 */
        public int lb;
        /** 精霊の祝福種別 */
        public int ph;
        /** 精霊の祝福でのステータス上昇値：STR */
        public int ps;
        /** 精霊の祝福でのステータス上昇値：INT */
        public int pi;
        /** 精霊の祝福でのステータス上昇値：VIT */
        public int pv;
        /** 精霊の祝福でのステータス上昇値：MND */
        public int pm;
        /** 精霊の祝福でのステータス上昇値：AGI */
        public int pa;
        /** 精霊の祝福でのステータス上昇値：HIT */
        public int pt;
        /** 精霊の祝福でのステータス上昇値：DOD */
        public int pd;
        /** 精霊の祝福でのステータス上昇値：CRI */
        public int pc;
        /** 精霊の祝福で追加される特殊効果グループのID */
        public int gr;
        /** 新規フラグ　new:1 */
        public bool is_new;
    }

    /// <summary>戦利品アビリティ情報</summary>
    public class Map123_ability
    {
        /** 現アカウント内ユニークID */
        public ulong uaid;
        /** 新規フラグ　new:1 */
        public bool is_new;
        /** 特殊効果グループのID */
        public int gr;
    }

    /// <summary>覇王の証アイテム情報</summary>
    public class Map124_faith
    {
        /** 現アカウント内ユニークID */
        public ulong ufid;
        /** 覇王の証ID */
        public int fid;
        /** 限界突破回数 */
        public int lb;
        /** 修練値 */
        public int exp;
        /** 特殊効果グループのID */
        public int gr;
    }

    /// <summary>報酬である交換アイテム情報</summary>
    public class RecievedExchangeItemInfo
    {
        /** アセット種別ID */
        public int acid;
        /** 報酬として獲得できるアイテムのアイテムID */
        public int aid;
        /** 獲得数 */
        public long num;
        /** 戦利品装備情報 */
        public Map122_equipment equipment = new Map122_equipment();
        /** 戦利品アビリティ情報 */
        public Map123_ability ability = new Map123_ability();
        /** 覇王の証ｱｲﾃﾑ情報 */
        public Map124_faith faith = new Map124_faith();
    }

    /// <summary>交換に必要なアイテム情報</summary>
    public class ExchangeMaterialInfo
    {
        /** アセット種別ID */
        public int acid;
        /** 交換に必要なアイテムのアイテムID */
        public int aid;
        /** 交換必要数 */
        public long num;
    }

    /// <summary>交換可能なアイテム情報</summary>
    public class ExchangeItemInfo
    {
        /** 交換マスタ情報ID */
        public int exchange_prize_id;
        /** 表示順 */
        public int display_order;
        /** アセット種別ID */
        public int acid;
        /** 報酬として獲得できるアイテムのアイテムID */
        public int aid;
        /** 獲得数 */
        public long num;
        /** 装備データユニークID */
        public ulong ueid;
        /** アイテムID */
        public int ei;
        /** 装備レベル */
        public int el;
        /** 現レベルにおける、次レベルまでに必要な経験値 */
        public int exp;
        /** 開催開始日時 */
        public long open_date_time;
        /** 開催終了日時 */
        public long close_date_time;
        /** 交換可能数 */
        public int replaceable_number;
        /** 交換数 */
        public int exchange_number;
        /** 交換数制限間隔 */
        public int reset_interval;
        /** 交換に必要なアイテム情報 */
        public List<ExchangeMaterialInfo> require_list = new List<ExchangeMaterialInfo>();
    }

    /// <summary>交換アイテムカテゴリ情報</summary>
    public class ExchangeItemCategoryInfo
    {
        /** 交換対象情報カテゴリID */
        public int exchange_category_id;
        /** 対象ジョブ */
        public int job_id;
        /** 交換アイテムカテゴリ名 */
        public string title;
        /** 開催開始日時 */
        public long open_date_time;
        /** 開催終了日時 */
        public long close_date_time;
        /** 表示順 */
        public int display_order;
        /** カテゴリバナー画像 */
        public string thumb_path;
    }
}
