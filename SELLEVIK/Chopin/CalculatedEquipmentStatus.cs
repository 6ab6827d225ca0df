namespace SELLEVIK.Chopin
{
    /// <summary>装備ステータス</summary>
    public class CalculatedEquipmentStatus
    {
        /** 精通度 */
        public int exp;
        /** 精通度に対応させたレベル値 */
        public int level;
        /** 体力 */
        public int hp_;
        /** 筋力 */
        public int str_;
        /** 魔力 */
        public int int_;
        /** 耐久力 */
        public int vit_;
        /** 精神 */
        public int mnd_;
        /** 速さ */
        public int agi_;
        /** 命中 */
        public int hit_;
        /** 回避 */
        public int dodge_;
        /** 会心 */
        public int cri_;
        /** 炎耐性 */
        public int resist_fire_;
        /** 氷耐性 */
        public int resist_ice_;
        /** 風耐性 */
        public int resist_wind_;
        /** 雷耐性 */
        public int resist_thunder_;
        /** 光耐性 */
        public int resist_light_;
        /** 闇耐性 */
        public int resist_dark_;
        /** 毒耐性 */
        public int resist_poison;
        /** 暗闇耐性 */
        public int resist_blind;
        /** 鈍足耐性 */
        public int resist_slow;
        /** 麻痺耐性 */
        public int resist_paralysis;
        /** 沈黙耐性 */
        public int resist_silence;
        /** ミュート耐性 */
        public int resist_mute;
        /** 混乱耐性 */
        public int resist_confusion;
        /** 睡眠耐性 */
        public int resist_sleep;
        /** 石化耐性 */
        public int resist_petrification;
        /** スタン耐性 */
        public int resist_stun;
    }
}
