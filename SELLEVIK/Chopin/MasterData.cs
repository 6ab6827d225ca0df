using MiniJSON;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>スキル更新枠情報</summary>
    public class CommandListData
    {
        /** スキルのメインスロット番号 */
        public int slot;
        /** 現アカウント内ユニークID */
        public ulong uaid;
    }

    /// <summary>常時発生アビリティ更新枠情報</summary>
    public class PassiveListData
    {
        /** アビリティのメインスロット番号 */
        public int slot;
        /** 現アカウント内ユニークID */
        public ulong uaid;
    }

    /// <summary>獲得アビリティ情報</summary>
    public class AbilityGetData
    {
        /** アセット種別ID */
        public int acid;
        /** 獲得できるアイテムのアイテムID */
        public int aid;
        /** 獲得数 */
        public long num;
        /** 現アカウント内ユニークID */
        public ulong uaid;
        /** 新規フラグ　new:1 */
        public bool is_new;
        /** 特殊効果グループのID */
        public int gr;
        /** アビリティ獲得個数 */
        public int ability_number;
    }

    /// <summary>装備獲得情報</summary>
    public class Map162_equipment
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

    /// <summary>アビリティ獲得情報</summary>
    public class Map163_ability
    {
        /** 現アカウント内ユニークID */
        public ulong uaid;
        /** 新規フラグ　new:1 */
        public bool is_new;
        /** 特殊効果グループのID */
        public int gr;
    }

    /// <summary>覇王の証獲得情報</summary>
    public class Map164_faith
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

    /// <summary>クリア報酬情報</summary>
    public class QuestClearReward
    {
        /** アイテムアセットカテゴリーID */
        public int acid;
        /** アイテムID */
        public int aid;
        /** アイテム数 */
        public long num;
        /** 装備獲得情報 */
        public Map162_equipment equipment = new Map162_equipment();
        /** アビリティ獲得情報 */
        public Map163_ability ability = new Map163_ability();
        /** 覇王の証獲得情報 */
        public Map164_faith faith = new Map164_faith();
    }

    /// <summary>装備固有情報</summary>
    public class EquipmentSpecialEffectData
    {
        /** 装備ASSET.ID */
        public int equipment_id;
        /** 装備固有情報説明文 */
        public string description;
    }

    /// <summary>ボーナスアイテム情報</summary>
    public class FusionSellBonusItemList
    {
        /** 合成売却種別 */
        public int fusion_sell_type;
        /** レアリティID */
        public int rarity_id;
        /** 装備タイプ */
        public int equipment_type;
        /** 種別 */
        public int spent_type;
        /** 終了日時 */
        public long close_date_time;
        /** アセット種別ID */
        public int acid;
        /** アセットID */
        public int aid;
        /** 獲得数 */
        public long num;
    }

    /// <summary>出現レイド情報</summary>
    public class EmergingRaidData
    {
        /** レイドID */
        public int raidId;
        /** レイド詳細ID */
        public int raidDetailId;
        /** ユーザーレイドボス状態ID */
        public int userRaidBossConditionId;
        /** エネミーキャラクターID */
        public int enemyCharacterId;
        /** 最終HP */
        public long lastHp;
        /** ボス出現終了日時 */
        public long bossCloseTime;
        /** ボス状態種別 */
        public int bossConditionType;
        /** 発見者ユーザーID */
        public long arrivalUserId;
        /** 発見者ユーザー名 */
        public string arrivalUserName;
        /** サーバー */
        public string server;
        /** ロビー */
        public string lobby;
        /** ルーム */
        public string room;
        /** ギルドメンバーフラグ */
        public int guildMemberFlg;
        /** 新規フラグ */
        public int newFlg;
        /** 募集種別 */
        public int recruitmentType;
    }

    /// <summary>レイド履歴データ</summary>
    public class RaidHistoryData
    {
        /** レイドID */
        public int raidId;
        /** レイド詳細ID */
        public int raidDetailId;
        /** ユーザーレイドボス状態ID */
        public int userRaidBossConditionId;
        /** エネミーキャラクターID */
        public int enemyCharacterId;
        /** 最終HP */
        public long lastHp;
        /** ボス出現終了日時 */
        public long bossCloseTime;
        /** ボス状態種別 */
        public int bossConditionType;
        /** 発見者ユーザーID */
        public long arrivalUserId;
        /** 発見者ユーザー名 */
        public string arrivalUserName;
        /** 記録時間 */
        public long elapsedTime;
    }

    /// <summary>レイド参加ユーザー情報</summary>
    public class RaidUserInfoList
    {
        /** ユーザーID */
        public ulong userId;
        /** ニックネーム */
        public string nickname;
        /** ジョブID */
        public int jobId;
    }
}
