namespace SELLEVIK.Chopin
{
    /// <summary>報酬である装備情報</summary>
    public class RewardMissionItemEquipInfo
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

    /// <summary>報酬であるアビリティ情報</summary>
    public class RewardMissionAbilityInfo
    {
        /** 現アカウント内ユニークID */
        public ulong uaid;
        /** 新規フラグ　new:1 */
        public bool is_new;
        /** 特殊効果グループのID */
        public int gr;
    }

    /// <summary>報酬のアイテム情報</summary>
    public class RewardMissionItemInfo
    {
        /** アセット種別ID */
        public int acid;
        /** 獲得できるアイテムのアイテムID */
        public int aid;
        /** 獲得数 */
        public long num;
        /** 報酬である装備情報 */
        public RewardMissionItemEquipInfo equipment = new RewardMissionItemEquipInfo();
        /** 報酬であるアビリティ情報 */
        public RewardMissionAbilityInfo ability = new RewardMissionAbilityInfo();
    }
}
