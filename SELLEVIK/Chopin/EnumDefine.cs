using UnityEngine;
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// enum定義
    /// </summary>
    public static class EnumDefine
    {
        /// <summary>
        /// プラットフォーム
        /// </summary>
        public enum PLAT_FORM
        {
            /// <summary>プラットフォーム：その他</summary>
            OTHER = 0,
            /// <summary>プラットフォーム：iOS</summary>
            IOS = 1,
            /// <summary>プラットフォーム：Android</summary>
            ANDROID = 2,
            /// <summary>プラットフォーム：エディタ</summary>
            EDITOR = 99,
        }

        /// <summary>
        /// 種族
        /// </summary>
        public enum TRIBE
        {
            /// <summary>なし</summary>
            OTHER = 0,
            /// <summary>ヒューム</summary>
            HUME,
            /// <summary>タルタル</summary>
            TARUTARU,
            /// <summary>エルヴァーン</summary>
            ELVAAN,
            /// <summary>ガルカ</summary>
            GALKA,
            /// <summary>ミスラ</summary>
            MITHRA,
            ORIGIN,
            COSSET,
        }

        /// <summary>
        /// レア度
        /// </summary>
        public enum RARITY
        {
            /// <summary>なし</summary>
            INVALID       = 0,
            /// <summary>D</summary>
            D,
            /// <summary>C</summary>
            C,
            /// <summary>B</summary>
            B,
            /// <summary>A</summary>
            A,
            /// <summary>S</summary>
            S,
            /// <summary>SS</summary>
            SS,
            /// <summary>MW</summary>
            MW,
            SSR = SS,
        }

        /// <summary>
        /// 能力(属性)種別
        /// </summary>
        public enum Element
        {
            /// <summary>なし</summary>
            INVALID = -1,
            /// <summary>ランダム</summary>
            RANDOM  = 0,
            /// <summary>無属性</summary>
            NON,
            /// <summary>火属性</summary>
            FIRE,
            /// <summary>氷属性</summary>
            ICE,
            /// <summary>風属性</summary>
            WIND,
            /// <summary>雷属性</summary>
            THUNDER,
            /// <summary>光属性</summary>
            SHINE,
            /// <summary>闇属性</summary>
            DARK,
            /// <summary>MAX</summary>
            MAX
        }

        /// <summary> 装備品種別フラグ </summary>
        public enum EQUIPMENT_FLAG_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>装備候補(メイン)</summary>
            DEFAULT = 1,
            /// <summary>装備候補(サブ)</summary>
            SUB = 2,
            /// <summary>装備候補(オールマイティ)</summary>
            ALL = 3,
        }

        /// <summary>
        /// 装備品種別
        /// とりあえずファンタジーガチャ用
        /// </summary>
        public enum EQUIPMENT_KIND
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>防具</summary>
            PROTECTOR,
            /// <summary>武器</summary>
            WEAPON,
            /// <summary>アイテム</summary>
            ITEM
        }

        /// <summary>
        /// 装備品種別の装備位置
        /// </summary>
        public enum EQUIPMENT_KIND_POS
        {
            INVALID = 0,
            PROTECTOR,
            WEAPON,
            ITEM
        }

        /// <summary>
        /// 装備品種別のジョブ区分
        /// </summary>
        public enum EQUIPMENT_KIND_JOB
        {
            INVALID = 0,
            ITEM_PLUS,
            ITEM_SKILLUP,
            ITEM_STRENGTHEN
        }

        /// <summary>
        /// 装備品装備位置
        /// </summary>
        public enum EQUIPMENT_POS
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>頭</summary>
            HEAD,
            /// <summary>胴</summary>
            BODY,
            /// <summary>脚</summary>
            LEG,
            /// <summary>腕</summary>
            HAND,
            /// <summary>たて</summary>
            SHIELD,
            /// <summary>ヤリ</summary>
            GRIP,
            /// <summary>片手剣</summary>
            ONE_HANDED_SWORD,
            /// <summary>左手剣</summary>
            LEFT_HANDED_SWORD,
            /// <summary>両手剣</summary>
            TWO_HANDED_SWORD,
            /// <summary>両刃</summary>
            TWO_HANDED,
            /// <summary>双剣</summary>
            DUAL_SWORD_FLOW,
            RIGHT_HAND,
            CENTER_HAND,
            LEFT_HAND,
            RING,
            NECKLACE,
        }

        /// <summary> 経験値の種類 </summary>
        public enum EXPERIENCE_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>ユーザーランク</summary>
            USER_RANK,
            /// <summary>ジョブレベル</summary>
            JOB_LEVEL,
            /// <summary>装備品進化レベル</summary>
            EQUIPMENT_LEVEL,
            /// <summary>フェイスレベル</summary>
            FAITH_LEVEL,
            /// <summary>もーどレベル</summary>
            MYTHIC_LEVEL,
            EQUIP_STRENGTHEN = EQUIPMENT_LEVEL,
            LEGENDARY_EQUIP_STRENGTHEN = MYTHIC_LEVEL,
        }

        /// <summary>
        /// アセットカテゴリー
        /// </summary>
        public enum ASSET_CATEGORY
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>ギル</summary>
            GIL,
            /// <summary>カナタマ</summary>
            GEM,
            /// <summary>装備・媒介</summary>
            EQUIP,
            /// <summary>マテリア</summary>
            MATERIA,
            /// <summary>宝箱（抽選成果物）</summary>
            TREASURE_LOTTERY,
            /// <summary>宝箱（確定成果物）</summary>
            TREASURE_DEF,
            /// <summary>ジョブ</summary>
            JOB,
            /// <summary>ユーザーEXP</summary>
            USER_EXP,
            /// <summary>ジョブEXP</summary>
            JOB_EXP,
            /// <summary>取得数管理アセットに変更</summary>
            NOT_USED_10,
            /// <summary>取得数管理アセットに変更</summary>
            NOT_USED_11,
            /// <summary>交換用マテリア</summary>
            MATERIA_EXCHANGE,
            /// <summary>ファンタジーガチャチケット</summary>
            GACHA_TICKET,
            /// <summary>回復アイテム</summary>
            RECOVERY_MEDICINE,
            /// <summary>功績ポイント</summary>
            MERIT_POINT,
            /// <summary>アビリティ（コマンド）</summary>
            COMMAND_ABILITY,
            /// <summary>アビリティ（パッシブ）</summary>
            PASSIVE_ABILITY,
            /// <summary>イベントランキングポイント</summary>
            EVENT_RANKING_POINT,
            /// <summary>フェイス強化値</summary>
            FAITH,
            /// <summary>フェイス限界突破値</summary>
            FAITH_LIMITBREAK,
            /// <summary>フェイス経験値</summary>
            FAITH_EXP,
            EQUIPMENT_ITEM = FAITH_EXP + 1,
            ESSENCE,
            STATUS_UP,
            CONSUMABLE_ITEM,
            GUILD_EXP,
            GUILD_POINT,
            CRYSTAL = GEM,
            EQUIPMENT = EQUIP,
            MATERIAL = MATERIA,
            EXCHANGE_MATERIAL = MATERIA_EXCHANGE,
            JP = JOB_EXP,
        }

        /// <summary>
        /// アイテム種別: the asset category id (acid) of an item, under its item names.
        /// </summary>
        public enum ITEM_TYPE
        {
            NONE = ASSET_CATEGORY.INVALID,
            GIL = ASSET_CATEGORY.GIL,
            CRYSTAL = ASSET_CATEGORY.GEM,
            EQUIP = ASSET_CATEGORY.EQUIP,
            MATERIA = ASSET_CATEGORY.MATERIA,
            /// <summary>装備枠拡張 (a count-managed asset)</summary>
            EQUIPMENT_EXT = ASSET_CATEGORY.NOT_USED_10,
            /// <summary>進化素材 (a count-managed asset)</summary>
            MATERIA_EVOLUTION = ASSET_CATEGORY.NOT_USED_11,
            MATERIA_EXCHANGE = ASSET_CATEGORY.MATERIA_EXCHANGE,
            GACHA_TICKET = ASSET_CATEGORY.GACHA_TICKET,
        }

        /// <summary>
        /// 属性: the element ids of Element, under their attribute names.
        /// </summary>
        public enum ATTRIBUTE
        {
            NON = Element.NON,
            FIRE = Element.FIRE,
            ICE = Element.ICE,
            WIND = Element.WIND,
            THUNDER = Element.THUNDER,
            SHINE = Element.SHINE,
            DARK = Element.DARK,
        }

        /// <summary>
        /// ユーザー観点エンハンスACアセットカテゴリ
        /// assets.category_type と連携
        /// アプリでしか使わないものは上記のASSET_CATEGORYに記載してください
        /// </summary>
        public enum USER_ENHANCE_ASSET_CATEGORY
        {
            /// <summary>TP</summary>
            TP = 1,

            /// <summary>サポート装備</summary>
            SUPPORT_EQUIP = 2,

            /// <summary>フォロワー</summary>
            FOLLOW = 3,

            /// <summary>サブ武器</summary>
            SUB_WEPON = 4,

            /// <summary>サポートジョブ</summary>
            SUPPORT_JOB = 5,

            /// <summary>アーティファクト</summary>
            ARTIFACT = 6,

            /// <summary>メインジョブ</summary>
            SELECT_JOB = 7,
        }

        /// <summary>
        /// 装備品カテゴリー
        /// </summary>
        public enum EQUIPMENT_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>スタンダード</summary>
            STANDARD,
            /// <summary>専用装備</summary>
            JOB_EXCLUSIVE,
            /// <summary>媒介</summary>
            AVATAR,
            /// <summary>アーティファクト</summary>
            ARTIFACT,
            /// <summary>アダマンタイト</summary>
            ADAMANTITE,
            /// <summary>スレイヤー装備</summary>
            SLAYER_EQUIP,
            /// <summary>神話武器</summary>
            MYTHIC_WEAPON,
            TARGETING_PERFORMER_2 = 2,
            CHERRY_HEART_7 = 7,
        }

        /// <summary>
        /// アビリティタイプ
        /// </summary>
        public enum ABILITY_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>コマンドアビリティ</summary>
            COMMAND,
            /// <summary>パッシブアビリティ</summary>
            PASSIVE,
            EXTRA,
        }

        /// <summary>
        /// アビリティの種類
        /// </summary>
        public enum ABILITY_KIND
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>通常（MYAPPアビリティにて追加するアビリティ）</summary>
            NORMAL,
            /// <summary>ジョブアビリティ（ジョブに紐づいたコマンドアビリティ）</summary>
            JOB,
            /// <summary>高レアリティアビリティ（パッシブアビリティの発動条件・効果で高レアリティ装備型エンハンスを使用するもの）</summary>
            HIGH_RARITY,
            /// <summary>全体パッシブアビリティ（パッシブアビリティで戦闘・フィールド時に一気通貫で効果のある）</summary>
            PASSIVE_FOR_ALL,
            /// <summary>攻撃アビリティ（コマンドアビリティにて攻撃アビリティのExcelで作成されてるもの）</summary>
            ATTACK,
        }

        /// <summary>
        /// クエスト関連
        /// </summary>
        #region クエスト

        /// <summary> クエストエリアのカテゴリタイプ </summary>
        public enum QUEST_AREA_CATEGORY_TYPE
        {
            /// <summary>なし</summary>
            INVALID  = 0,
            /// <summary>通常エリア</summary>
            NORMAL   = 1,
            /// <summary>イベントエリア</summary>
            EVENT    = 2,
            /// <summary>ジョブエリア</summary>
            JOB      = 3,
            /// <summary>ディメンション</summary>
            DIMENSION = 4,
            /// <summary>勇猛功績</summary>
            VALOR    = 6,
            /// <summary>レイド</summary>
            RAID     = 7,
            NETHER_BEAST = 5,
        }

        /// <summary>
        /// クエストダンジョンタイプ
        /// </summary>
        public enum QUEST_DUNGEON_TYPE
        {
            /// <summary> 無し </summary>
            INVALID = 0,

            /// <summary> 通常 </summary>
            NORMAL = 1,

            /// <summary> 高難度 </summary>
            ADV = 3,

            /// <summary> ロビー </summary>
            LOBBY = 4,

            /// <summary> 周回戦 </summary>
            ROUND = 6,

            /// <summary> ステータス同期 </summary>
            STATUS_SYNC = 7,

            /// <summary> チャレンジクエスト </summary>
            CHALLENGE = 8,
            RAID,
            REPORT,
        }


        /// <summary>
        /// プレイモードタイプ
        /// 選択可能なプレイモードの定義兼ビットシフト用
        /// </summary>
        [System.Flags]
        public enum QUEST_PLAY_MODE_TYPE
        {
            /// <summary>マルチ</summary>
            MULTI = 1,
            /// <summary>ソロ</summary>
            SOLO = 2,
            /// <summary>マルチ、ソロ両方</summary>
            MULTI_AND_SOLO = MULTI | SOLO,
        }

        /// <summary>
        /// オートモードタイプ
        /// 選択可能なオートモードの定義兼ビットシフト用
        /// </summary>
        [System.Flags]
        public enum QUEST_AUTO_MODE
        {
            /// <summary>オートON</summary>
            USE_AUTO   = 1,
            /// <summary>ターゲット任意</summary>
            TARGET_CLEAR  = 2,
            /// <summary>近い敵をターゲット</summary>
            TARGET_NEAR  = 4,
            /// <summary>戦う</summary>
            ATTACK_ONLY  = 8,
            /// <summary>アビリティを使う</summary>
            USE_ABILITY = 16,
            
            /// <summary>フィールド用オート(ターゲット任意＋近い敵をターゲット)</summary>
            USE_FIELD_AUTO = TARGET_CLEAR | TARGET_NEAR,
            NOT_USE = 0,
            IS_ENALBLE = 32,
            IS_REPLAY = 64,
        }

        /// <summary>
        /// クエストイベント種別
        /// </summary>
        public enum QUEST_EVENT_TYPE
        {
            /// <summary>なし</summary>
            INVALID = -1,
            /// <summary>通常</summary>
            NORMAL = 0,
            /// <summary>アドベント</summary>
            ADVENT = 1,
            /// <summary>週間</summary>
            WEEK = 2,
            /// <summary>隊商</summary>
            GUERRILLA = 3,
            /// <summary>期間限定</summary>
            LIMITED = 4,
        }

        /// <summary> クエストダンジョンエリアの解放条件 </summary>
        public enum QUEST_DUNGEON_CONDITION_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>解放戦力以上</summary>
            POWER_MORE = 1,
            /// <summary>解放戦力以下</summary>
            POWER_LESS = 2,
            /// <summary>指定装備解放</summary>
            EQUIP = 3,
            /// <summary>所持物所持時解放</summary>
            POSSESSION = 4,
            /// <summary>指定メインジョブ装備</summary>
            MAIN_JOB = 5,
            /// <summary>指定サブジョブ装備</summary>
            SUB_JOB = 6,
            /// <summary>指定メイン・サブジョブ装備</summary>
            MAIN_SUB_JOB = 7,
            /// <summary>指定ランク以上</summary>
            RANK = 8,
            /// <summary>メインジョブLV以上</summary>
            MAIN_JOB_LV = 9,
            /// <summary> 指定ジョブレベル以上 </summary>
            JOB_LV = 10,
            /// <summary>メイン武器装備</summary>
            MAIN_WEAPON = 11,
            /// <summary>指定職と指定装備セット時に解放</summary>
            AVATAR_EQUIP = 12,
            /// <summary>期間中</summary>
            DURATION = 13,
        }

        /// <summary> 勇猛功績エリアの表示タイプ </summary>
        public enum QUEST_AREA_DUNGEON_SELECTABLE_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>選択中エリアのみ</summary>
            PROGRESS = 1,
            /// <summary>全て</summary>
            ALL = 2
        }

        /// <summary>
        /// クエスト掲示板表示
        /// </summary>
        public enum QUEST_RAID_RELEASE_TYPE
        {
            /// <summary>自分のみ</summary>
            MYSELF_ONLY = 0,
            /// <summary>全体</summary>
            ALL_USERS = 1,
            /// <summary>クラン団員</summary>
            CLAN_MEMBERS = 2,
            /// <summary>グループメンバー</summary>
            GROUP_MEMBERS = 3,
            /// <summary>フレンド</summary>
            FRIENDS = 4,

            /// <summary>無し</summary>
            INVALID = -1,
            NONE = INVALID,
        }

        /// <summary>
        /// クエストレイド一覧ソートタイプ
        /// </summary>
        public enum QUEST_RAID_LIST_SORT_TYPE
        {
            /// <summary>無し</summary>
            INVALID = 0,
            /// <summary>残り時間</summary>
            TIME_LEFT = 1,
            /// <summary>参加済み</summary>
            PARTICIPATED = 2,
            /// <summary>高レイドレベル優先</summary>
            HIGH_RAID_LEVEL = 3,
            /// <summary>低レイドレベル優先</summary>
            LOWER_RAID_LEVEL = 4,
        }

        /// <summary>
        /// クエストレイド敵座標
        /// </summary>
        public enum QUEST_RAID_ENEMY_CONDITION_TYPE
        {
            /// <summary>無し</summary>
            INVALID = 0,
            /// <summary>生存</summary>
            ALIVE = 1,
            /// <summary>撃破済</summary>
            KILLED = 2,
            /// <summary>タイムアウト</summary>
            TIME_OUT = 3
        }

        #endregion // クエスト関連

        /// <summary> WEBAPI結果コード </summary>
        public enum WEB_API_RESULT_CODE
        {
           /// <summary> 成功 </summary>
           SUCCESS = 0,

            /// <summary> 存在しないクエスト </summary>
            NOT_FOUND_QUEST = 903,

            /// <summary> 開催時間外のイベントクエスト </summary>
            EXPIRED_EVENT_QUEST = 907,

            /// <summary> レイドクエストに参加していない </summary>
            NOT_ENTRY_RAID_QUEST = 3000,

            /// <summary> レイドクエストの敵が既に死亡 </summary>
            DEAD_RAID_QUEST = 3001,

            /// <summary> レイドクエストのタイムアウト </summary>
            TIMEUP_RAID_QUEST = 3002
        }


        /// <summary>
        /// 変換系
        /// </summary>
        #region 変換系

        /// <summary>
        /// EnumList作成関数
        /// </summary>
        public static List<T> ConvertToEnumList<T>()
        {
            // Lists every declared value of enum T. Enum.GetValues orders them by unsigned binary
            // value, so a negative member sorts last: for Element the list runs RANDOM(0), NON(1)
            // … MAX(8), then INVALID(-1). Flags aliases such as MULTI_AND_SOLO are also included
            // as separate entries. A T that is not an enum makes GetValues throw.
            List<T> enumList = new List<T>();
            enumList.AddRange((T[])System.Enum.GetValues(typeof(T)));
            return enumList;
        }

        /// <summary>
        /// アセットカテゴリをアビリティアセットカテゴリに合わせて変換する
        /// </summary>
        /// <param name="ability_type"></param>
        public static ASSET_CATEGORY ConvertToAssetCategory(ABILITY_TYPE ability_type)
        {
            // Only COMMAND and PASSIVE have an asset category. INVALID, or any int cast to
            // ABILITY_TYPE outside the declared values, falls through to ASSET_CATEGORY.INVALID.
            switch (ability_type)
            {
                case ABILITY_TYPE.COMMAND: return ASSET_CATEGORY.COMMAND_ABILITY;
                case ABILITY_TYPE.PASSIVE: return ASSET_CATEGORY.PASSIVE_ABILITY;
            }

            // This fallback is also the value callers must check for. The round trip with
            // ConvertToAbilityType holds only for the two mapped values.
            return ASSET_CATEGORY.INVALID;
        }
        /// <summary>
        /// アビリティアセットカテゴリをアセットカテゴリアセットカテゴリに合わせて変換する
        /// </summary>
        /// <param name="asset_category"></param>
        public static ABILITY_TYPE ConvertToAbilityType(ASSET_CATEGORY asset_category)
        {
            // This is the inverse of ConvertToAssetCategory. Only COMMAND_ABILITY (16) and
            // PASSIVE_ABILITY (17) map back. Every other asset category, including GIL or EQUIP,
            // yields ABILITY_TYPE.INVALID rather than an error.
            switch (asset_category)
            {
                case ASSET_CATEGORY.COMMAND_ABILITY: return ABILITY_TYPE.COMMAND;
                case ASSET_CATEGORY.PASSIVE_ABILITY: return ABILITY_TYPE.PASSIVE;
            }

            // A non-ability category lands here. Treat INVALID as "not an ability asset", not as a
            // failure.
            return ABILITY_TYPE.INVALID;
        }

        #endregion    // 変換系


        /// <summary>
        /// アビリティ
        /// </summary>
        #region アビリティ

        /// <summary>
        /// フィールドタイプ
        /// フィールドでプレイヤーのアビリティを問答無用に発動させる際の対象となる
        /// </summary>
        public enum ABILITY_RANGE_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,

            /// <summary>敵　単体　固定</summary>
            ENEMY_SINGLE_FIXED = 1,
            /// <summary>敵　全体　固定</summary>
            ENEMY_ALL_FIXED = 2,
            /// <summary>自分(プレイヤー)　単体　固定</summary>
            PLAYER_SINGLE_FIXED = 3,
            /// <summary>自分(プレイヤー)　全体　固定</summary>
            PLAYER_ALL_FIXED = 4,
            /// <summary>自分(最終行動者)　単体　固定</summary>
            SELF_SINGLE_FIXED = 5,

            /// <summary>敵　単体　ランダム</summary>
            ENEMY_SINGLE_RANDOM = 6,
            /// <summary>敵　全体　ランダム</summary>
            ENEMY_ALL_RANDOM = 7,
            /// <summary>味方(プレイヤー)　単体　ランダム(自分以外)</summary>
            PLAYER_SINGLE_RANDOM_NOSELF = 8,
            /// <summary>味方(プレイヤー)　複数　ランダム(自分以外)</summary>
            PLAYER_SOMEONE_RANDOM_NOSELF = 9,
            /// <summary>味方(プレイヤー)　単体　ランダム</summary>
            PLAYER_SINGLE_RANDOM = 10,
            /// <summary>味方(プレイヤー)　複数　ランダム</summary>
            PLAYER_SOMEONE_RANDOM = 11,
            /// <summary>味方(フィールドメンバー未定義)　単体　ランダム(自分以外)</summary>
            FIELD_SINGLE_RANDOM_NOSELF = 12,
            /// <summary>味方(フィールドメンバー未定義)　複数　ランダム(自分以外)</summary>
            FIELD_SOMEONE_RANDOM_NOSELF = 13,
            /// <summary>味方(フィールドメンバー未定義)　単体　ランダム</summary>
            FIELD_SINGLE_RANDOM = 14,
            /// <summary>味方(フィールドメンバー未定義)　複数　ランダム</summary>
            FIELD_SOMEONE_RANDOM = 15,
        }

        /// <summary>
        /// アビリティ・アクションの対象指定タイプ
        /// </summary>
        public enum ABILITY_ACTION_TARGET
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>リファレンスアビリティのターゲットに従う</summary>
            REF_ABILITY_TARGET,
            /// <summary>プレイヤー単体(ランダム）</summary>
            PLAYER,
            /// <summary>プレイヤー全体</summary>
            PLAYER_ALL,
            /// <summary>敵全体</summary>
            ENEMY_ALL,
        }

        /// <summary>
        /// アビリティ・アクションの動作タイプ
        /// </summary>
        public enum ABILITY_ACTION_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>攻撃</summary>
            ATTACK,
            /// <summary>回復</summary>
            RECOVERY,
            /// <summary>蘇生</summary>
            REVIVAL,
            /// <summary>状態異常</summary>
            CONDITION_ABNORMALITY,
            /// <summary>強化状態</summary>
            HASTE_CONDITION_ABNORMALITY,
            /// <summary>状態解除</summary>
            CANCEL_CONDITION_ABNORMALITY,
            /// <summary>強化状態解除</summary>
            HASTE_CANCEL_CONDITION_ABNORMALITY,
            /// <summary>吸収</summary>
            ABSORPTION,
        }

        /// <summary>
        /// コマンドアビリティの効果系タイプ
        /// 主に5種類
        /// ・攻撃　物理・魔法どちらか
        /// ・回復　HP回復・ステータス正常化どちらか
        /// ・強化状態
        /// ・状態異常
        /// ・オート攻撃
        /// ※追加した場合、各アプリでの表示などの対応は必要
        /// </summary>
        public enum ABILITY_COMMAND_ATTACK_ACTION_TYPE 
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>攻撃 </summary>
            ATTACK,
            /// <summary>回復</summary>
            HEAL,
            /// <summary>強化状態</summary>
            POWERUP,
            /// <summary>状態異常</summary>
            WEAK,
            /// <summary> 特技 </summary>
            SPECIAL,
            /// <summary> オート攻撃 </summary>
            AUTO,
            /// <summary> 蘇生 </summary>
            REVAIVAL,
        }

        /// <summary>
        /// コマンドアビリティ効果系タイプ
        /// </summary>
        public enum ABILITY_COMMAND_ATTACK_TYPE
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>物理</summary>
            PHYSICAL,
            /// <summary>魔法</summary>
            MAGICAL
        }

        /// <summary>
        /// パッシブアビリティタイプ
        /// </summary>
        public enum ABILITY_PASSIVE_CALCULATION_METHOD
        {
            /// <summary>なし</summary>
            INVALID = 0,
            /// <summary>加算</summary>
            ADD = 1,
            /// <summary>乗算</summary>
            MULTIPLY = 2,
        }

        /// <summary>
        /// 状態異常の分類
        /// </summary>
        public enum ABILITY_STATUS_AILMENT_TYPE
        {
            /// <summary>なし</summary>
            INVALID     = 0,
            /// <summary>バフ</summary>
            POSITIVE    = 1,
            /// <summary>デバフ</summary>
            NEGATIVE    = 2,
        }

        #endregion // アビリティ


        //----------------------
        // バナー
        //----------------------

        /// <summary>アクションタイプ</summary>
        public enum BANNER_ACTION_TYPE
        {
            /// <summary>異常値</summary>
            INVALID              = -1,
            /// <summary>指定したシーンへ遷移</summary>
            START_SCENE          = 0,
            /// <summary>指定した内容のお知らせをお知らせポップアップ内で表示</summary>
            INFORMATION_DETAIL   = 1,
            /// <summary>指定した内容の敵・ピックアップ情報を敵・ピックアップポップアップで表示</summary>
            ENEMY_PICKUP         = 2,
            /// <summary>プッシュ通知デバッグ</summary>
            PUSH_NOTIFICATION    = 3,
            /// <summary>指定したWebページを表示</summary>
            WEB_VIEW             = 4,
            /// <summary>指定したWebページを表示</summary>
            OPEN_URL             = 5,
        }

        /// <summary> 通知ポップアップアクション </summary>
        public enum NOTICE_POPUP_ACTION_TYPE
        {
            /// <summary>お知らせ詳細内容</summary>
            INFORMATION_DETAIL = 1,
            /// <summary>ジョブクエスト開放</summary>
            NEW_JOB_QUEST    = 4,
        }

        //----------------------
        // ガチャ
        //----------------------

        /// <summary> ガチャタイプ </summary>
        public enum GACHA_TYPE
        {
            /// <summary>不正値/空文字指定</summary>
            NONE,
            /// <summary>装備ガチャ</summary>
            EQUIPMENT,
            /// <summary> アビリティガチャ </summary>
            ABILITY,
        }

        /// <summary> ガチャのExtraフラグ </summary>
        public enum GACHA_EXTRA_FLAG
        {
            /// <summary>ノーマル</summary>
            NORMAL = 0,
            /// <summary>EXTRA</summary>
            EXTRA = 1,
        }

        /// <summary> 交換アイテムタイプ </summary>
        public enum SHOP_BUY_ITEM_TYPE
        {
            /// <summary>取得不正</summary>
            NONE = 0,            
            /// <summary>スタミナ回復</summary>
            STAMINA_RECOVERY_ITEM,
            /// <summary>装備所持数増加</summary>
            EQUIPMENT_LIMIT_ADD,
            /// <summary>フォロー所持数増加</summary>
            FOLLOW_LIMIT_ADD,
        }

        /// <summary>
        /// 探すランクイベントタイプ
        /// </summary>
        public enum QUEST_SCORE_EVENT_TYPE
        {
            /// <summary>タイムアタック型クエスト</summary>
            TIME_ATTACK = 1,
            /// <summary>与ダメージ称号ランキング</summary>
            TOTAL_DAMAGE = 2,
        }

        //----------------------
        // 探す
        //----------------------
        #region 探す

        /// <summary>
        /// 探す募集タイプ
        /// </summary>
        public enum CONTENT_FINDER_CREATE_CODE
        {
            /// <summary> 成功 </summary>
            Success = 0,
            /// <summary> 多重募集できない </summary>
            NotMultipleRecruitment = 1703,
            /// <summary> 職タイプが不正（指定コンテンツでは使用できない職タイプだった等） </summary>
            BadJobType = 1704,
        }

        /// <summary>
        /// 探す募集参加タイプ
        /// </summary>
        public enum CONTENT_FINDER_JOIN_CODE
        {
            /// <summary> 成功 </summary>
            Success = 0,
            /// <summary> 募集中ではなかった </summary>
            NotRecruitment = 1700,
            /// <summary> ジョブが指定した募集以外だった </summary>
            Notjob = 1701,
        }


        /// <summary>
        /// 探すジョブカテゴリ
        /// </summary>
        public enum JOB_CATEGORY
        {
            /// <summary>異常値</summary>
            None = -1,
            /// <summary>全ジョブ</summary>
            AllJob = 0,
            /// <summary>アタッカー</summary>
            Attack = 1,
            /// <summary>タンカー</summary>
            Defense = 2,
            /// <summary>ヒーラー</summary>
            Healing = 3,
        }

        /// <summary>
        /// コンテンツファインダーの募集内容
        /// </summary>
        public enum CONTENT_FINDER_JOB_TYPE
        {
            /// <summary>未定義</summary>
            None = -1,
            /// <summary>全ジョブ</summary>
            AllJob = (int)JOB_CATEGORY.AllJob,
            /// <summary>タンカー</summary>
            Defense = 10000,
            /// <summary>アタッカー</summary>
            Attack = 10001,
            /// <summary>ヒーラー</summary>
            Healing = 10002,
        }

        #endregion // 探す

        /// <summary>
        /// スレイヤーエンハンスで使用するフラグ
        /// </summary>
        #region スレイヤーエンハンスで使用するフラグ
        /// <summary>
        /// エンハンスデータ装備位置
        /// エンハンス専用Excelの読み込み用
        /// </summary>
        public enum EQUIPMENT_INSTALL_GROUP
        {
            /// <summary> 装備品で使用しない </summary>
            INVALID			    = 0,
            /// <summary> 戦士 </summary>
            WARRIOR				= 1,
            /// <summary> 武闘家 </summary>
            MONK				= 2,
            /// <summary> 白魔道士 </summary>
            WHITE				= 3,
            /// <summary> 黒魔道士 </summary>
            BLACK				= 4,
            /// <summary> 赤魔道士 </summary>
            RED					= 5,
            /// <summary> シーフ </summary>
            THIEF				= 6,
            /// <summary> ナイト </summary>
            KNIGHT				= 7,
            /// <summary> 暗黒騎士 </summary>
            DARK_KNIGHT		    = 8,
            /// <summary> ※以下は装備専用 </summary>
            /// <summary> 会心必要 </summary>
            HEAVY_EQ		    = 100,
            /// <summary> ダメージアップ必要 </summary>
            LIGHT_EQ          = 101,
            /// <summary> 魔法命中必要 </summary>
            MAGE_EQ  	        = 102,
        }


        /// <summary>
        /// 装備品種別
        /// </summary>
        [System.Flags]
        public enum WEAPON_KIND_FLAG
        {
            /// <summary>盾</summary>
            SHIELD =                1 << 0,
            /// <summary>槍</summary>
            GRIP =                  1 << 1,
            /// <summary>双剣</summary>
            DUAL =                  1 << 2,
            /// <summary>片手武器</summary>
            ONE_HANDED =            1 << 3,
            /// <summary>片手武器、盾</summary>
            ONE_HANDED_SHIELD =     ONE_HANDED | SHIELD,
            /// <summary>片手武器、ヤリ</summary>
            ONE_HANDED_GRIP =       ONE_HANDED | GRIP,
            /// <summary>片手武器、双剣</summary>
            ONE_HANDED_DUAL =       ONE_HANDED | DUAL,
            /// <summary>片手剣</summary>
            SWORD =                 1 << 4,
            /// <summary>片手剣、盾</summary>
            SWORD_SHIELD =          SWORD | SHIELD,
            /// <summary>片手剣、ヤリ</summary>
            SWORD_GRIP =            SWORD | GRIP,
            /// <summary>片手剣、双剣</summary>
            SWORD_DUAL =            SWORD | DUAL,
            /// <summary>短刀</summary>
            DAGGER =                1 << 5,
            /// <summary>短刀、盾</summary>
            DAGGER_SHIELD =         DAGGER | SHIELD,
            /// <summary>短刀、ヤリ</summary>
            DAGGER_GRIP =           DAGGER | GRIP,
            /// <summary>短刀、双剣</summary>
            DAGGER_DUAL =           DAGGER | DUAL,
            /// <summary>格闘</summary>
            FIGHT =                 1 << 6,
            /// <summary>格闘、盾</summary>
            FIGHT_SHIELD =          FIGHT | SHIELD,
            /// <summary>格闘、ヤリ</summary>
            FIGHT_GRIP =            FIGHT | GRIP,
            /// <summary>格闘、双剣</summary>
            FIGHT_DUAL =            FIGHT | DUAL,
            /// <summary>棍棒</summary>
            CLUB =                  1 << 7,
            /// <summary>棍棒、盾</summary>
            CLUB_SHIELD =           CLUB | SHIELD,
            /// <summary>棍棒、ヤリ</summary>
            CLUB_GRIP =             CLUB | GRIP,
            /// <summary>棍棒、双剣</summary>
            CLUB_DUAL =             CLUB | DUAL,
            /// <summary>槍</summary>
            SPEAR =                 1 << 8,
            /// <summary>槍、盾</summary>
            SPEAR_SHIELD =          SPEAR | SHIELD,
            /// <summary>槍、ヤリ</summary>
            SPEAR_GRIP =            SPEAR | GRIP,
            /// <summary>槍、双剣</summary>
            SPEAR_DUAL =            SPEAR | DUAL,
            /// <summary>大物</summary>
            BIG =                   1 << 9,
            /// <summary>大物、盾</summary>
            BIG_SHIELD =            BIG | SHIELD,
            /// <summary>大物、ヤリ</summary>
            BIG_GRIP =              BIG | GRIP,
            /// <summary>大物、双剣</summary>
            BIG_DUAL =              BIG | DUAL,
            /// <summary>ヴァーサティリティ</summary>
            VERSATILITY =           1 << 10,
        }

        /// <summary>
        /// 防具装備種別
        /// 防具類の装備種別
        /// エンハンスデータ用
        /// </summary>
        [System.Flags]
        public enum ARMOR_KIND_FLAG
        {
            /// <summary>
            /// 防具（以下、アーマー）装備種別
            /// アーマー：頭、顔の部分
            /// </summary>
            #region アーマー：頭、顔
            /// <summary>前頭部</summary>
            HEAD_FRONT              = 0x001,
            /// <summary>上頭部</summary>
            HEAD_TOP                = 0x002,
            /// <summary>後頭部</summary>
            HEAD_REAR               = 0x004,
            /// <summary>全頭部</summary>
            HEAD_ALL                = 0x007,

            /// <summary>ヒューム型耳</summary>
            EAR_HUME                = 0x008,
            /// <summary>エルヴァーン型耳</summary>
            EAR_ELVAAN              = 0x010,
            /// <summary>ミスラ型耳</summary>
            EAR_MITHRA              = 0x020,
            /// <summary>全耳</summary>
            EAR_ALL                 = 0x038,

            /// <summary>顔装飾単体</summary>
            BEARD                    = 0x040,

            /// <summary>頭：モデルパターンA（前頭部＋上頭部＋顔装飾）</summary>
            HEAD_PPATTERN_A         = HEAD_FRONT | HEAD_TOP | BEARD,

            /// <summary>頭：モデルパターンB（前頭部＋上頭部＋後頭部＋顔装飾）</summary>
            HEAD_PPATTERN_B         = HEAD_ALL | BEARD,

            /// <summary>頭：モデルパターンC（前頭部＋上頭部＋後頭部＋ヒューム型耳＋顔装飾）</summary>
            HEAD_PPATTERN_C         = HEAD_ALL | EAR_HUME | BEARD,

            /// <summary>頭：モデルパターンD（前頭部＋上頭部＋後頭部＋ヒューム型耳＋エルヴァーン型耳＋顔装飾）</summary>
            HEAD_PPATTERN_D         = HEAD_ALL | EAR_HUME | EAR_ELVAAN | BEARD,

            /// <summary>頭：モデルパターンE（全頭部＋全耳＋顔装飾）</summary>
            HEAD_PPATTERN_E         = HEAD_ALL | EAR_ALL | BEARD,

            /// <summary>頭：モデルパターンF（前頭部＋後頭部＋顔装飾）</summary>
            HEAD_PPATTERN_F         = HEAD_FRONT | HEAD_REAR | BEARD,

            /// <summary>頭：モデルパターンG（上頭部＋後頭部＋顔装飾）</summary>
            HEAD_PPATTERN_G         = HEAD_TOP | HEAD_REAR | BEARD,

            /// <summary>頭：モデルパターンH（前頭部＋後頭部＋全耳＋顔装飾）</summary>
            HEAD_PPATTERN_H         = HEAD_FRONT | HEAD_REAR | EAR_ALL | BEARD,

            /// <summary>頭：モデルパターンI（前頭部＋後頭部＋ヒューム型耳＋エルヴァーン型耳＋顔装飾）</summary>
            HEAD_PPATTERN_I         = HEAD_FRONT | HEAD_REAR | EAR_HUME | EAR_ELVAAN | BEARD,

            /// <summary>頭：モデルパターンJ（前頭部＋後頭部＋ヒューム型耳＋ミスラ型耳＋顔装飾）</summary>
            HEAD_PPATTERN_J         = HEAD_FRONT | HEAD_REAR | EAR_HUME | EAR_MITHRA | BEARD,

            /// <summary>頭：モデルパターンK（前頭部＋ヒューム型耳＋ミスラ型耳＋顔装飾）</summary>
            HEAD_PPATTERN_K         = HEAD_FRONT | EAR_HUME | EAR_MITHRA | BEARD,

            /// <summary>頭：モデルパターンL（ヒューム型耳＋エルヴァーン型耳＋顔装飾）</summary>
            HEAD_PPATTERN_L         = EAR_HUME | EAR_ELVAAN | BEARD,

            /// <summary>頭：モデルパターンM（ヒューム型耳＋エルヴァーン型耳）</summary>
            HEAD_PPATTERN_M         = EAR_HUME | EAR_ELVAAN,

            /// <summary>頭：モデルパターンN（前頭部＋顔装飾）</summary>
            HEAD_PPATTERN_N         = HEAD_FRONT | BEARD,
            #endregion  // アーマー：頭、顔

            /// <summary>
            /// 手
            /// </summary>
            #region 手
            /// <summary>手＆指</summary>
            GLOVE                   = 0x080,
            #endregion  // 手

            /// <summary>
            /// 足
            /// </summary>
            #region 足
            /// <summary>足＆肘＆膝</summary>
            SHOES                   = 0x100,
            #endregion  // 足

            /// <summary>
            /// 尻尾
            /// </summary>
            #region 尻尾
            /// <summary>尻尾</summary>
            TAIL                    = 0x200,

            /// <summary>上半身っぽい装備の上記に散るパーツを指定する時の 全指定</summary>
            GLOVE_SHOES_TAIL        = GLOVE | SHOES | TAIL,

            /// <summary>下半身っぽい装備の上記に散るパーツを指定する時の 全指定</summary>
            GLOVE_SHOES             = GLOVE | SHOES,

            /// <summary>下半身っぽい装備の上記に散るパーツを指定する時の 全指定</summary>
            SHOES_TAIL              = SHOES | TAIL,

            /// <summary>下半身っぽい装備の上記に散るパーツを指定する時の 全指定</summary>
            GLOVE_TAIL              = GLOVE | TAIL,
            #endregion  // 尻尾
        }
        #endregion  // スレイヤーエンハンスで使用するフラグ

        /// <summary>
        /// The numbers are explicit, so new campaigns must take fresh values. Reusing 1 would alias
        /// FRIEND_INVITE. NONE (0) is also default(CAMPAIGN_ID).
        /// </summary>
        public enum CAMPAIGN_ID
        {
            /// <summary>
            /// 0 is the unset value and is never a real campaign.
            /// </summary>
            NONE                  = 0,      // 使用しません
            FRIEND_INVITE         = 1,      // 友達招待
        }

        //----------------------
        // ローカル通知
        //----------------------
        /// <summary>
        /// ローカル通知のコード.
        /// </summary>
        public enum LOCAL_PUSH_NOTIFICATION_CODE
        {
            /// <summary>
            /// バトルパワー達成時の通知.
            /// </summary>
            HappyPower = 1
        }

        /// <summary>
        /// グループタイプ
        /// </summary>
        public enum GROUP_TYPE
        {
            /// <summary>
            /// The values are implicit: NONE=0, GUILD=1, PARTY=2, BEGINNER=3. Inserting or
            /// reordering a member renumbers everything after it, which changes any stored or
            /// transmitted number.
            /// </summary>
            NONE,                       // なし
            GUILD,                      // ギルド
            PARTY,                      // パーティ
            BEGINNER,                   // ビギナーズセントラル
        }

        /// <summary>
        /// グループ関係
        /// </summary>
        public enum GROUP_APPLICATION_TYPE
        {
            /// <summary>
            /// Implicit values are NONE=0, REQ_JOIN=1, REV_INVITATION=2, BOTH=3. BOTH equals
            /// REQ_JOIN | REV_INVITATION numerically, even though the enum carries no Flags
            /// attribute.
            /// </summary>
            NONE, 
            REQ_JOIN, 
            REV_INVITATION, 
            /// <summary>
            /// Appending after BOTH would take 4. Reordering would break the 1|2=3 relationship
            /// above.
            /// </summary>
            BOTH
        }

        /// <summary>
        /// 装備ランク
        /// </summary>
        public enum JOB_GROWTH_TYPE
        {
            /// <summary>
            /// F is 0, so default(JOB_GROWTH_TYPE) is F, the lowest rank, not an empty marker.
            /// Ranks rise by one from F=0 to A=5.
            /// </summary>
            F = 0,
            E = 1,
            D = 2,
            C = 3,
            B = 4,
            /// <summary>
            /// A=5 is the highest defined rank. An int above 5 cast to this type has no name.
            /// </summary>
            A = 5,
        }

        /// <summary>
        /// 装備に合わせたパラメータのレイティング種類
        /// </summary>
        public enum JOB_STATUS_PARAMETER_TYPE
        {
            /// <summary>
            /// The numbers are explicit and do not follow declaration order. INT is 3, VIT is 4,
            /// MND is 5 and AGI is 6, so sort or iterate by value, not by source position.
            /// Enum.GetValues returns INVALID, HP, STR, INT, VIT, MND, AGI, HIT, DODGE, CRI.
            /// INVALID (0) is the default.
            /// </summary>
            INVALID= 0,
            HP = 1,             /// <summary> HP </summary>
            STR = 2,             /// <summary> 攻撃力 </summary>
            VIT = 4,             /// <summary> 防御力 </summary>
            AGI = 6,             /// <summary> 速度 </summary>
            /// <summary>
            /// INT=3 sits between STR=2 and VIT=4 numerically despite being declared after AGI.
            /// </summary>
            INT = 3,             /// <summary> 魔法攻撃力 </summary>
            HIT = 7,             /// <summary> 命中力 </summary>
            MND = 5,             /// <summary> 魔法防御力 </summary>
            DODGE = 8,             /// <summary> 回避力 </summary>
            CRI = 9,             /// <summary> 会心力 </summary>
            LEVEL = 10,
        };

        /// <summary> </summary>
        public enum SnsType
        {
            /// <summary>
            /// The values are implicit: None=0, Line=1, Twitter=2, Facebook=3. None is the default
            /// for an unset field.
            /// </summary>
            None,
            Line,
            Twitter,
            Facebook,
        }

        /// <summary>
        /// 色情報
        /// </summary>
        public enum TEXT_COLOR_TYPE
        {
            /// <summary>
            /// The values are implicit from Default=0 to Value_UpInfo=5. Max here is a colour for
            /// maximum-value messages, not a member count, so it must not be used as a loop bound.
            /// </summary>
            Default, // デフォルト(ほぼすべて黄色系)
            Error,// 特定のメッセージのエラー赤
            Max,// 特定のメッセージの最大値
            Value_Up,// 数値UP
            Value_Down,// 数値DOWN
            /// <summary>
            /// Value_UpInfo is 5. New colours appended after it keep existing numbers stable.
            /// </summary>
            Value_UpInfo,// 数値UP(inedxが現在装備中より上)
            WHITE,
            BLUE,
            RED,
            YELLOW,
            DEEP_RED,
            CRM_YELLOW,
            DEFAULT = Default,
        };


        /// <summary> 宝箱を開けるタイミング </summary>
        public enum TREASURE_BOX_OPEN_TIMEING
        {
            /// <summary>なし</summary>
            NONE = 0,
            /// <summary>即座</summary>
            IMMEDIATELY,
            /// <summary>クリア時</summary>
            CLEAR,
        }

        /// <summary> 団員の権限レベル </summary>
        public enum UNION_AUTHORITY_LEVEL
        {
            /// <summary>
            /// The values are implicit: Member=0, SubLeader=1, Leader=2. An unset level defaults to
            /// Member, and the numbers rise with the rank the names describe.
            /// </summary>
            Member = 0,
            SubLeader,
            Leader,
        }

        /// <summary>
        /// 自動戦闘の種類
        /// </summary>
        public enum AUTO_BATTLE_TYPE
        {
            /// <summary>自動戦闘なし</summary>
            NONE = 0,
            /// <summary>コマンド戦自動戦闘　通常攻撃のみ</summary>
            COMMAND_FIGHT = 1,
            /// <summary>コマンド戦自動戦闘　全アビリティ</summary>
            COMMAND_ALL_ABILITY = 2,
        }

        /// <summary>
        /// 敵の種別
        /// </summary>
        public enum ENEMY_TYPE
        {
            /// <summary>雑魚敵</summary>
            NORMAL   = 0,
            /// <summary>猛威</summary>
            NOTORIOUS = 1,
            /// <summary>レイドボス</summary>
            RAIDBOSS = 2,
        }

        /// <summary>
        /// フェイス関係
        /// </summary>
        public enum FAITH_ABILITY_LEARN_TYPE
        {
            /// <summary>
            /// Only FAITH_LEVEL is explicit. QUEST_CLEAR_COUNT and ASSET_COUNT follow as 2 and 3,
            /// so inserting a member before them renumbers both.
            /// </summary>
            INVALID = 0,        // 未定義
            FAITH_LEVEL = 1,    // フェイスレベル達成
            QUEST_CLEAR_COUNT,  // 指定したクエストClear回数を潜る
            /// <summary>
            /// ASSET_COUNT=3 is the last value. An int above 3 cast to this type has no name.
            /// </summary>
            ASSET_COUNT,        // 指定したアイテムを指定の数まで消費する
        };
        //フェイスキャラクターの動きタイプのリスト
        public enum FAITH_MODEL_TYPE
        {
            //人型
            HUMAN = 1,
            //4足歩行
            MONSTER = 2,
        };
        //フェイスのセット変更タイプ
        public enum FAITH_SET_ACTION
        {
            //未検査
            NONE       = 0x0,
            //編成変更
            SELECT_SET = 0x1,
            //内容編集
            UPDATE_SET = 0x2,
            //編成リセット
            RESET_SET  = 0x3,
            //名称編集
            EDIT_SET_NAME = 0x4
        };

        /// <summary>
        /// 期間技等、使用したアイテムを消費して交換する際の使用タイプ
        /// </summary>
        public enum FAITH_LIMIT_BREAK_ITEM_USE_TYPE
        {
            /// <summary>
            /// 存在しない
            /// </summary>
            INVALID = -1,
            /// <summary>
            /// 対象になる条件が無いもの（アイテム側にこの条件が設定されている）
            /// </summary>
            ALL,
            /// <summary>
            /// フェイス特定（即ち特定のフェイスのみ可能）
            /// </summary>
            TARGET_FAITH,
            /// <summary>
            /// フェイス種類（例：Mewまたはゴブリンが使用可能）
            /// </summary>
            FAITH_TYPE,
        };

        /// <summary>
        /// エンカウント種類
        /// </summary>
        public enum ENCOUNT_TYPE
        {
            /// <summary>
            /// There is no member for 0, so default(ENCOUNT_TYPE) and an unset field have no name.
            /// Enum.IsDefined returns false for them.
            /// </summary>
            Normal = 1,
            /// <summary>
            /// Chain is 2. The numbers are explicit, so any stored value stays valid if members are
            /// reordered.
            /// </summary>
            Chain  = 2,
        }

        /// <summary>
        /// 強化イベント種別
        /// </summary>
        public enum FUSION_EVENT_TYPE
        {
            /// <summary>
            /// STRENGTHENING_SUCCESS_UP and STRENGTHENING_SKILL_LEVEL_UP share names with
            /// EVENTWORLD_ENEMY_EVENT_TYPE but have different numbers (1 and 2 here, 6 and 7
            /// there). Do not cast between the two enums.
            /// </summary>
            None = 0,
            STRENGTHENING_SUCCESS_UP = 1,
            STRENGTHENING_SKILL_LEVEL_UP = 2,
            /// <summary>
            /// STRENGTHENING_GIL (3) has no counterpart in EVENTWORLD_ENEMY_EVENT_TYPE.
            /// </summary>
            STRENGTHENING_GIL = 3,
        }

        /// <summary>
        /// The numbers are explicit. None=0 is the default. Values 6 and 7 are not interchangeable
        /// with FUSION_EVENT_TYPE's same-named 1 and 2.
        /// </summary>
        public enum EVENTWORLD_ENEMY_EVENT_TYPE
        {
            /// <summary>空</summary>
            None = 0,

            /// <summary>ギル獲得UPイベント</summary>
            ENEMY_GIL_UP = 1,

            /// <summary>ジョブEXP獲得UPイベント</summary>
            ENEMY_JOB_EXP_UP = 2,

            /// <summary>アイテム獲得UPイベント</summary>
            ENEMY_ITEM_DROP_UP = 3,

            /// <summary>レアアイテム獲得UPイベント</summary>
            ENEMY_RAREITEM_DROP_UP = 4,

            /// <summary>出現UPEvent</summary>
            ENEMY_BORN_UP = 5,

            /// <summary>強化成功UPイベント</summary>
            STRENGTHENING_SUCCESS_UP = 6,

            /// <summary>スキルLvUPイベント</summary>
            STRENGTHENING_SKILL_LEVEL_UP = 7,
        }

        /// <summary>
        /// イベント系アクションテーブル種類
        /// </summary>
        public enum EVENT_DOUBLEUP_TYPE
        {
            //ギル
            DOUBLEUP_GIL = 1,
            //EXP
            DOUBLEUP_JOB_EXP = 2,
            //聖晶石
            DOUBLEUP_TREASURE = 3,
            //レア聖晶石
            DOUBLEUP_RARE_TREASURE = 4,
            //ネームド
            DOUBLEUP_NM = 5,
            //錬途
            DOUBLEUP_SYNTHESIS = 6,
            /// <summary>
            /// Explicit 7 continues the DOUBLEUP sequence from 1. A new type should take 8 so
            /// existing numbers stay unchanged.
            /// </summary>
            DOUBLEUP_SKILL = 7,
        }

        /// <summary>
        /// Webリンクの開き方
        /// </summary>
        public enum WEB_LINK_TYPE
        {
            /// <summary>ブラウザ</summary>
            BROWSER = 0,
            /// <summary>Webビューア</summary>
            WEB_VIEWER = 1,
        }

        /// <summary>Attack kind of a weapon slot (CpBattleCharaParameter.WEAPON_DATA.kind_).</summary>
        public enum EQUIP_KIND
        {
            PHYSICAL = 1,
        }

        /// <summary>Enemy ability type (EnemyAbilityData.AbilityType).</summary>
        public enum EN_AB_TYPE
        {
            NORMAL_ACTION = 1,
        }

        /// <summary>Value fields of the battle debug command menu, by position.</summary>
        public enum BATTLE_UI_COMMAND_DEBUG
        {
            ability_id = 0,
            level = 1,
            slot_id = 2,
        }

        /// <summary>Ability type of a job ability row (JobAbilityData.AbilityType).</summary>
        public enum JOB_ABILITY_TYPE
        {
            INVALID = 0,
            COMMAND,
            PASSIVE,
            MYTHIC,
        }

        /// <summary>Command type of an ability (AbilityData.AbilityCommandTypeId).</summary>
        public enum ABILITY_COMMAND_TYPE
        {
            INVALID = 0,
            COMMAND,
            PASSIVE,
        }

        /// <summary>Weapon slot positions, numbered as their names say.</summary>
        public enum WEAPON_POSITION
        {
            KNIGHT_SHIELD_5 = 5,
            TABLE_SHIELD_6 = 6,
            KNIGHT_GRIP_8 = 8,
        }

        /// <summary>Protector slot positions (EquipmentData.EquipmentPosition).</summary>
        public enum PROTECTOR_POSITION
        {
            HEAD = EQUIPMENT_POS.HEAD,
            BODY = EQUIPMENT_POS.BODY,
            HAND = EQUIPMENT_POS.HAND,
            BOOTS = EQUIPMENT_POS.LEG,
        }

        /// <summary>Kind of a world dungeon (WorldDungeonData.Type).</summary>
        public enum WORLD_DUNGEON_TYPE
        {
            NORMAL = 1,
            BOSS,
            ROOP,
        }

        /// <summary>Reward kind of a world dungeon (WorldDungeonData.Type).</summary>
        public enum DUNGEON_TYPE
        {
            NORMAL = 1,
            MONEY,
            EXP,
        }

        /// <summary>What the argument of an enemy pickup request names (argType).</summary>
        public enum ENEMY_PICKUP_DATA_ARG_TYPE
        {
            ENEMY_PIKKUP_ID = 1,
            WORLD_DUNGEON,
        }

        /// <summary>The home banner's enemy pickup request argument (argType).</summary>
        public enum BANNER_ENEMY_PIKKUP
        {
            ENEMY_PIKKUP_ID = ENEMY_PICKUP_DATA_ARG_TYPE.ENEMY_PIKKUP_ID,
        }

        /// <summary>Skydome kinds (BattleSceneInfo.SkydomeData).</summary>
        public enum SKYDOME
        {
            FIELD = 0,
            BATTLE,
        }

        /// <summary>Gacha actions, by the asset category they spend (gachaAction.acid).</summary>
        public enum ACTION
        {
            USE_TICKET = ASSET_CATEGORY.GACHA_TICKET,
        }

        /// <summary>Gacha roll icons; OTHER is the one of a gacha with no job.</summary>
        public enum Roll
        {
            OTHER = 0,
        }

        /// <summary>User enhance kinds, by their asset category (UserEnhanceData.AssetCategoryId).</summary>
        public enum USER_ENHANCE_TYPE
        {
            EQUIPMENT_SEPCIAL = USER_ENHANCE_ASSET_CATEGORY.SUPPORT_EQUIP,
            SUBWEAPON_ADD_DEPOT = USER_ENHANCE_ASSET_CATEGORY.SUB_WEPON,
        }

        /// <summary>Action of an equipment set request (act).</summary>
        public enum EQUIPMENT_SET_NO_CHECK_AND_SEND
        {
            SELECTED = 1,
        }

        /// <summary>Battle command type IDs sent by the debug tools (CpBattleCommandContainer.CommandType).</summary>
        public static class OPCODE
        {
            public const int BTL_COMMAND_ABILITY_UPDATE = 44;
        }
    }
}
