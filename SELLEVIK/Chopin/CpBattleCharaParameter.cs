/*
 * Holds one battle character's parameters: a personal stat block, three weapon slots, element and
 * status-ailment resistances, and two lists of AbilityData, one for abilities and one for battle
 * passives. The constructor fills every weapon slot. The getters hand out the inner objects
 * themselves, so callers read and change this character's values through them. Index lookups do
 * not throw for bad indexes: the ability list returns a default AbilityData with ID -1, and the
 * passive list returns -1. The Max* methods report the size constants. These constants are only
 * the lists' initial capacities, and nothing here limits how many entries the lists take.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクター用パラメータ
    /// </summary>
    public class CpBattleCharaParameter
    {
        /// <summary>
        /// アビリティ最大チェック数
        /// </summary>
        private const int kMaxAbilitySlot = 8;
        /// <summary>
        /// 武器最大チェック数
        /// </summary>
        private const int kMaxWeaponSlot = 3;
        /// <summary>
        /// パッシブ最大チェック数
        /// </summary>
        private const int kMaxBattlePassive = 32;

        /// <summary>
        /// キャラクターの基本パラメータ
        /// </summary>
        private PERSONAL_DATA personal_data_ = new PERSONAL_DATA();
        /// <summary>
        /// キャラクターの武器情報
        /// </summary>
        private WEAPON_DATA[] weapon_data_ = new WEAPON_DATA[kMaxWeaponSlot];
        /// <summary>
        /// キャラクター属性情報
        /// </summary>
        private ELEMENT_RESIST element_resist_ = new ELEMENT_RESIST();
        /// <summary>
        /// キャラクター状態異常情報
        /// </summary>
        private STATUS_STATE_RESIST status_state_resist_ = new STATUS_STATE_RESIST();
        /// <summary>
        /// キャラクター特技リスト
        /// </summary>
        private System.Collections.Generic.List<AbilityData> ability_id_list_ = new System.Collections.Generic.List<AbilityData>(kMaxAbilitySlot);
        /// <summary>
        /// キャラクターパッシブリスト
        /// </summary>
        private System.Collections.Generic.List<AbilityData> battle_passive_list_ = new System.Collections.Generic.List<AbilityData>(kMaxBattlePassive);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CpBattleCharaParameter()
        {
            // Each slot gets its own WEAPON_DATA with kind and type at -1, so Get_Weapon returns
            // an object rather than null for indexes 0 to 2.
            for (int i = 0; i < kMaxWeaponSlot; i++)
            {
                weapon_data_[i] = new WEAPON_DATA();
            }
        }

        /// <summary>
        /// Returns the held object, not a copy, so a caller that sets hp_ or str_ through it
        /// changes this character.
        /// </summary>
        public PERSONAL_DATA PersonalData
        {
            get { return personal_data_; }
        }

        public WEAPON_DATA Get_Weapon(int index)
        {
            // Indexes at or above the slot count of 3 give null instead of an exception. For
            // example, index 3 returns null.
            if (index >= kMaxWeaponSlot)
            {
                return null;
            }

            return weapon_data_[index];
        }

        /// <summary>
        /// Like PersonalData, this returns the live resistance object.
        /// </summary>
        public ELEMENT_RESIST ElementResist
        {
            get { return element_resist_; }
        }
        public STATUS_STATE_RESIST StatusStateResist
        {
            get { return status_state_resist_; }
        }

        /// <summary>
        /// The list itself is returned, so callers can add or remove abilities through it, and
        /// GetAbilityNum reflects their changes at once.
        /// </summary>
        public System.Collections.Generic.List<AbilityData>  AbilityIDList
        {
            get { return ability_id_list_; }
        }

        /// <summary>
        /// The passive list is returned by reference, in the same way as AbilityIDList.
        /// </summary>
        public System.Collections.Generic.List<AbilityData> BattlePassiveList
        {
            get { return battle_passive_list_; }
        }

        /// <summary>
        /// Reports the fixed slot count of 3, which is also the upper bound Get_Weapon checks
        /// against.
        /// </summary>
        public int MaxWeaponSlot()
        {
            return kMaxWeaponSlot;
        }

        public int GetAbilityNum()
        {
            return ability_id_list_.Count;
        }

        /// <summary>
        /// Reports 8. The ability list is created with this capacity but can grow past it.
        /// </summary>
        public int MaxAbilitySlot()
        {
            return kMaxAbilitySlot;
        }

        /// <summary>
        /// Reports 32. It is the passive list's starting capacity, not a cap on its size.
        /// </summary>
        public int MaxBattlePassive()
        {
            return kMaxBattlePassive;
        }

        /// <summary>
        /// Goes through GetAbilityData, so an out-of-range index yields the default entry's ID of
        /// -1 instead of throwing.
        /// </summary>
        public int GetAbilityID(int index)
        {
            return GetAbilityData(index).AbilityID;
        }

        public int GetBattlePassiveNum()
        {
            return battle_passive_list_.Count;
        }

        /// <summary>
        /// -1 for an index outside the passive list.
        /// </summary>
        public int GetBattlePassiveID(int index)
        {
            // Both bounds are checked. For example, with 3 passives, index 3 or -1 both return -1.
            if (index < 0 || index >= battle_passive_list_.Count)
            {
                return -1;
            }
            return battle_passive_list_[index].AbilityID;
        }


        public AbilityData GetAbilityData(int index)
        {

            // For a bad index, a new default AbilityData is returned (ID -1, category 0, level 1).
            // It is not added to the list.
            if(index < 0 || index >= ability_id_list_.Count)
            {
                return new AbilityData();
            }

            return ability_id_list_[index];
        }


        /// <summary>
        /// パーソナル
        /// </summary>
        public class PERSONAL_DATA
        {
            /// <summary>
            /// 現在HP
            /// </summary>
            public long hp_ = 0;
            /// <summary>
            /// 現在STR
            /// </summary>
            public int  str_ = 0;
            /// <summary>
            /// 現在(INT)
            /// </summary>
            public int int_ = 0;
            /// <summary>
            /// 現在VIT
            /// </summary>
            public int vit_ = 0;
            /// <summary>
            /// 現在MND
            /// </summary>
            public int mnd_ = 0;
            /// <summary>
            /// 現在AGI 
            /// </summary>
            public int agi_ = 0;
            /// <summary>
            /// 現在HIT
            /// </summary>
            public int hit_ = 0;
            /// <summary>
            /// 現在DODGE
            /// </summary>
            public int dodge_ = 0;
            /// <summary>
            /// 現在CRI
            /// </summary>
            public int cri_ = 0;
            /// <summary>
            /// AI ID
            /// </summary>
            public int ai_id_ = 0;
            /// <summary>
            /// キャラの名前
            /// </summary>
            public string name_ = string.Empty;
            /// <summary>
            /// 総合力
            /// </summary>
            public long total_power_ = 0;
            /// <summary>
            /// メイン職種データ
            /// </summary>
            public int main_job_ = -1;
            /// <summary>
            /// サブ職種データ
            /// </summary>
            public int sub_job_ = -1;
            /// <summary>
            /// レベル
            /// </summary>
            public int lv_ = 1;
            /// <summary>
            /// 種族
            /// </summary>
            public int tribe_ = 0;
            /// <summary>
            /// タイプキラー
            /// </summary>
            public int type_killer_ = 0;
            /// <summary>
            /// 種族キラー
            /// </summary>
            public int kind_killer_ = 0;

            /// <summary>
            /// Copies every field one by one from src into this object. The name string is shared,
            /// which is harmless because strings are immutable.
            /// </summary>
            public void Copy(PERSONAL_DATA src)
            {
                hp_ = src.hp_; str_ = src.str_; int_ = src.int_; vit_ = src.vit_; mnd_ = src.mnd_; agi_ = src.agi_;
                hit_ = src.hit_; dodge_ = src.dodge_; cri_ = src.cri_; ai_id_ = src.ai_id_; name_ = src.name_;
                total_power_ = src.total_power_; main_job_ = src.main_job_; sub_job_ = src.sub_job_;
                lv_ = src.lv_; tribe_ = src.tribe_; type_killer_ = src.type_killer_; kind_killer_ = src.kind_killer_;
            }

            /// <summary>
            /// Plain getters. lv_ starts at 1, main_job_ and sub_job_ at -1, and the other numbers
            /// at 0 until set.
            /// </summary>
            public int GetLv() { return lv_; }
            public int GetTribe() { return tribe_; }
            public int GetTypeKiller() { return type_killer_; }
            public int GetKindKiller() { return kind_killer_; }
            public int GetStr() { return str_; }
            public int GetInt() { return int_; }
            public int GetVit() { return vit_; }
            public int GetMnd() { return mnd_; }
            public int GetHit() { return hit_; }
            public int GetDodge() { return dodge_; }
            public int GetCri() { return cri_; }
            public int GetAIID() { return ai_id_; }
            public int GetSubJobID() { return sub_job_; }

            public string GetName()
            {
                return name_;
            }

            /// <summary>
            /// HP is held as a long, unlike the int stats, as is total_power_.
            /// </summary>
            public long GetHp()
            {
                return hp_;
            }

            public int GetAgi()
            {
                return agi_;
            }

            public int GetMainJobID()
            {
                return main_job_;
            }

            public long GetTotalPower()
            {
                return total_power_;
            }
        }

        /// <summary>
        /// 武器情報
        /// </summary>
        public class WEAPON_DATA
        {
            /// <summary>
            /// 現在の武器種類
            /// </summary>
            public int kind_ = -1;
            /// <summary>
            /// 現在の武器タイプ
            /// </summary>
            public int type_ = -1;

            /// <summary>
            /// Copies both fields, so this slot takes the same kind and type as src.
            /// </summary>
            public void Copy(WEAPON_DATA src)
            {
                kind_ = src.kind_;
                type_ = src.type_;
            }

            /// <summary>
            /// Returns -1 until a type has been set or copied in.
            /// </summary>
            public int GetWeaponType()
            {
                return type_;
            }

            public int GetWeaponKind()
            {
                return kind_;
            }
        }

        /// <summary>
        /// 属性情報
        /// </summary>
        public class ELEMENT_RESIST
        {
            /// <summary>
            /// 火属性
            /// </summary>
            public int resist_fire_;
            /// <summary>
            /// 氷属性
            /// </summary>
            public int resist_ice_;
            /// <summary>
            /// 風属性
            /// </summary>
            public int resist_wind_;
            /// <summary>
            /// 雷属性
            /// </summary>
            public int resist_thunder_;
            /// <summary>
            /// 光属性
            /// </summary>
            public int resist_light_;
            /// <summary>
            /// 闇属性
            /// </summary>
            public int resist_dark_;

            /// <summary>
            /// The resist fields have no initializer, so each reads 0 until assigned.
            /// </summary>
            public int GetFire() { return resist_fire_; }
            public int GetIce() { return resist_ice_; }
            public int GetWind() { return resist_wind_; }
            public int GetThunder() { return resist_thunder_; }
            public int GetLight() { return resist_light_; }
            public int GetDark() { return resist_dark_; }
        }

        /// <summary>
        /// 状態異常耐性
        /// </summary>
        public class STATUS_STATE_RESIST
        {
            /// <summary>
            /// 毒
            /// </summary>
            public int resist_poison_;
            /// <summary>
            /// 盲目
            /// </summary>
            public int resist_blind_;
            /// <summary>
            /// 鈍足
            /// </summary>
            public int resist_slow_;
            /// <summary>
            /// 麻痺
            /// </summary>
            public int resist_paralysis_;
            /// <summary>
            /// 魔法使用不可
            /// </summary>
            public int resist_silence_;
            /// <summary>
            /// 技使用不可
            /// </summary>
            public int resist_mute_;
            /// <summary>
            /// 混乱
            /// </summary>
            public int resist_confusion_;
            /// <summary>
            /// 睡眠
            /// </summary>
            public int resist_sleep_;
            /// <summary>
            /// 石化
            /// </summary>
            public int resist_petrification_;
            /// <summary>
            /// 気絶
            /// </summary>
            public int resist_stun_;

            /// <summary>
            /// MemberwiseClone makes a shallow copy. Every field is an int, so the clone shares
            /// nothing with the original.
            /// </summary>
            public STATUS_STATE_RESIST Clone()
            {
                return (STATUS_STATE_RESIST)MemberwiseClone();
            }
        }


        /// <summary>
        /// Once constructed, an entry cannot be changed: its fields are private and only have
        /// getters.
        /// </summary>
        public class AbilityData
        {
            /// <summary>
            /// 技ID
            /// </summary>
            private int ability_id_ = -1;
            /// <summary>
            /// アセットカテゴリ
            /// </summary>
            private int asset_category_;
            /// <summary>
            /// 上昇レベル
            /// </summary>
            private int level_ = 1;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="jobid"></param>Main,Sub
            /// <param name="abilityid"></param>技ID
            public AbilityData(int abilityid, int jobid, EnumDefine.ASSET_CATEGORY asset_category, int ability_level)
            {
                ability_id_ = abilityid;
                // The category enum is stored as an int and cast back in AssetCategory.
                asset_category_ = (int)asset_category;
                level_ = ability_level;
            }

            /// <summary>
            /// The default state means no ability: ID -1, category 0, level 1. GetAbilityData
            /// returns this for bad indexes.
            /// </summary>
            public AbilityData()
            {
                ability_id_ = -1;
                asset_category_ = 0;
                level_ = 1;
            }

            /// <summary>
            /// アビリティID
            /// </summary>
            public int AbilityID
            {
                get { return ability_id_; }
            }

            public int AbilityLevel
            {
                get { return level_; }
            }
            /// <summary>
            /// アビリティ取得アセットタイプ
            /// </summary>
            public EnumDefine.ASSET_CATEGORY AssetCategory
            {
                // Turns the stored int back into the enum. The default entry gives the enum member
                // whose value is 0.
                get { return (EnumDefine.ASSET_CATEGORY)asset_category_; }
            }
        }
    }
}
