/*
 * Holds the status tables loaded from Lua and the battle formulas built on them. Check lists map a
 * TypeID to ids: seal and action-lock checks match them against a character's active statuses,
 * while REMOVE_DEAD and the SELECT_TARGET types match ability action or target types. Alongside
 * these sit the ATB gauge rules, TP costs, the command button state of an ability and the base
 * parameter getters. Corrections apply a character's UP and DOWN statuses to those parameters as
 * percentages or flat amounts. A check answers true only after AddCheckList has filled its type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpBattleLuaParamCalculator
    {
        /// <summary>
        /// Gauge cap shared by AddATB and SetATB. SetATBMax affects later calls only; values
        /// already stored are not clamped again.
        /// </summary>
        private float atb_max_ = 1000.0f;
        private const float ATB_CONST_VALUE = 90.0f;

        public CpBattleLuaParamCalculator()
        {
        }

        //=======================================================
        //ステータスの情報
        //=======================================================
        private Dictionary<int, List<ChangeStatusInfo>>	status_list_	= new Dictionary<int, List<ChangeStatusInfo>>();
        /// <summary>
        /// Maps a TypeID to ids: status ids for the seal types, ability action or target types for
        /// REMOVE_DEAD and the SELECT_TARGET types.
        /// </summary>
        private Dictionary<int, List<int>>				check_list_		= new Dictionary<int, List<int>>();

        /// <summary>
        /// The numeric values serve as keys into the check lists. From STR to STUN, and for HATE,
        /// they also feed the UP/DOWN status lookup, so reordering members changes both.
        /// </summary>
        public enum TypeID
        {
            STR,              //筋力
            INT,              //知力
            VIT,              //体力
            MND,              //精神
            AGI,              //素早さ
            HIT,              //命中
            DODGE,            //回避
            CRI,              //クリティカル補正
            FIRE,             //防御 - 火属性
            ICE,              //防御 - 氷属性
            WIND,             //防御 - 風属性
            THUNDER,          //防御 - 雷属性
            LIGHT,            //防御 - 光属性
            DARK,             //防御 - 闇属性
            POISON,           //防御 - 毒
            BLIND,            //防御 - 盲目
            SLOW,             //防御 - 鈍足
            PARALYSIS,        //防御 - 麻痺
            SILENCE,          //防御 - 沈黙
            MUTE,             //防御 - 無音
            CONFUSION,        //防御 - 混乱
            SLEEP,            //防御 - 睡眠
            PETRIFICATION,    //防御 - 石化
            STUN,             //防御 - 気絶
            PHYSICAL_SEAL,    //封じ - 物理
            MAGICAL_SEAL,     //封じ - 魔法
            HATE,             //ヘイト
            SEAL_ACTION,      //行動不能
            DAMAGE_CLEAR,     //ダメージ無効化
            ATTACK_CLEAR,     //攻撃時ダメージ無効化
            REMOVE_DEAD,      //死亡対象外
			SELECT_TARGET_ANYONE, //AIで対象選択を行わない
			SELECT_TARGET_FREAND, //AIで味方を対象に選択する
            PHYSICAL_DEFFENCE,      /* 被物理強さ */
            MAGICAL_DEFFENCE,       /* 被魔法強さ */
            DAMAGE_DEFFENCE,        /* 被ダメージ強さ */
            PHYSICAL_ATTACK,        /* 物理攻撃強さ */
            MAGICAL_ATTACK,         /* 魔法攻撃強さ */
            DAMAGE_ATTACK,          /* ダメージ攻撃強さ */
            HEAL_ATTACK,            /* 回復攻撃強さ */
            CRITICAL_ATTACK,        /* 必ずクリティカル（常時クリティカル）		*/
            FIRE_ATTACK,             //攻撃 - 火属性
            ICE_ATTACK,              //攻撃 - 氷属性
            WIND_ATTACK,             //攻撃 - 風属性
            THUNDER_ATTACK,          //攻撃 - 雷属性
            LIGHT_ATTACK,            //攻撃 - 光属性
            DARK_ATTACK,             //攻撃 - 闇属性

        }



        [Serializable]
        public class ChangeStatusInfo
        {
            public int status_id_   = -1;
        }

        /// <summary>
        /// Replaces any list already stored for the type instead of merging with it.
        /// </summary>
        public void AddStatusInfo(int typeid, List<ChangeStatusInfo> list)
        {
            if (!this.status_list_.ContainsKey(typeid))
            {
                this.status_list_.Add(typeid, null);
            }

            this.status_list_[typeid] = list;
        }


        /// <summary>
        /// Same replace rule for check lists: a second call for a type discards the first list.
        /// </summary>
        public void AddCheckList(int typeid, List<int> list)
        {
            if (!this.check_list_.ContainsKey(typeid))
            {
                this.check_list_.Add(typeid, null);
            }

            this.check_list_[typeid] = list;
        }

		/// <summary>
		/// An unregistered type answers false for any id.
		/// </summary>
		public bool Contains(int typeid, int id)
		{
			if (!this.check_list_.ContainsKey(typeid))
				return false;

			return this.check_list_[typeid].FindIndex(x => x == id) != -1;
		}

        /// <summary>
        /// 状態異常チェックテーブルによる条件の合致判定
        /// </summary>
        public bool Contains(int typeid, CpBattleCharaStatus status)
        {
            // True as soon as one listed status is active on the character; false for an
            // unregistered type or an empty list.
            bool ret = false;
            if (!this.check_list_.ContainsKey(typeid))
                return ret;

            List<int> list = this.check_list_[typeid];
            for (int i = 0; i < list.Count; ++i)
            {
                if (status.IsValid(list[i]))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        private List<int> work_list_ = new List<int>();
        public int[] GetContainsList(int typeid, CpBattleCharaFrame target)
        {
            if (null == target)
                return new int[0];

            CpBattleCharaStatus status = target.GetStatus();
            if (null == status)
                return new int[0];

            // work_list_ is reused between calls, but ToArray returns a separate copy. A null
            // target, a null status and an unregistered type each give an empty array.
            this.work_list_.Clear();

            if (!this.check_list_.ContainsKey(typeid))
                return new int[0];
            
            List<int> list = this.check_list_[typeid];
            for (int i = 0; i < list.Count; ++i)
            {
                if (status.IsValid(list[i]))
                {
                    this.work_list_.Add(list[i]);
                }
            }

            return this.work_list_.ToArray();
        }



        //=======================================================
        //ATB計算
        //=======================================================
        public float GetATBMax()
        {
            return this.atb_max_;
        }

        public void SetATBMax(float max)
        {
            this.atb_max_ = max;
        }

        public float GetATB(CpBattleCharaFrame target)
        {
            CpBattleCharaCurrentParameter param = target.GetParameter();
            return param.GetAtbValue();
        }

        public void AddATB(CpBattleCharaFrame target, float add)
        {
            CpBattleCharaCurrentParameter param = target.GetParameter();
            float atb = param.GetAtbValue();
            // Once the gauge is at or above the cap, nothing is added or subtracted; otherwise the
            // sum is clamped to 0..cap. With a cap of 1000, 950 plus 100 stores 1000.
            if (atb >= this.atb_max_)
                return;

            atb = Mathf.Clamp(atb + add, 0, atb_max_);
            param.SetAtbValue(atb);
        }

        public double GetTP(CpBattleCharaAccessor target)
        {
            if (null == target)
                return 0;

            return (double)target.GetCurrentTp();
        }

        public int GetAGI(CpBattleCharaFrame target)
        {
            CpBattleCharaParameter param = target.GetParameter().GetBaseParameter();
            return param.PersonalData.GetAgi();
        }

        public float CalcATBCore(CpBattleCharaFrame target)
        {
            float  agi            = (float)this.GetAGI(target);
            // Example: AGI 100 gives 100 × 3 / 10 + 200 = 230.
            float  add_atb_core   = agi * 3f / 10.0f + 200.0f;
            return add_atb_core;
        }

        public double CalcUseTp(CpBattleCharaAccessor target, int abilityid)
        {
            CpBattleActionLuaObject luaObject = target.GetAbilityContainer().GetAbilityFunction(abilityid);
            if (luaObject == null)
            {
                return 0;
            }

            double used_tp = luaObject.UseTp;
            // Negated so the cost can be applied as a TP change: UseTp 30 returns -30, and an
            // ability with no Lua object costs 0.
            used_tp *= -1;
            return used_tp;
        }

        //使用不可判定（物理、魔法封じ）
        public CpBattleUICommandControl.ButtonMode CheckAbilityLock(CpBattleUICommandControl.ButtonMode current, CpBattleCharaAccessor target, int attack_type)
        {
            CpBattleCharaStatus status  = target.GetStatus();
            CpBattleUICommandControl.ButtonMode mode    = current;

            // Attack type 1 is physical; every other value is checked against the magical seal
            // list. current comes back unchanged unless a seal is active.
            if (attack_type == 1)
            {
                if (this.Contains((int)TypeID.PHYSICAL_SEAL, status))
                {
                    mode = CpBattleUICommandControl.ButtonMode.Seal;  // 使えない
                }
            }
            else
            {
                if (this.Contains((int)TypeID.MAGICAL_SEAL, status))
                {
                    mode = CpBattleUICommandControl.ButtonMode.Seal;	// 使えない
                }
            }
            return mode;
        }

        private CpBattleUICommandControl.ButtonMode GetButtonMode(CpBattleCharaAccessor target, CpBattleLuaAbilityContainer.BattleLuaAbility ability)
        {
            if (target == null)
            {
                return CpBattleUICommandControl.ButtonMode.Active;
            }

            // The checks run in this order and each later hit overwrites the mode, so a seal
            // outranks recasting, recasting outranks the use limit, and the use limit outranks
            // missing TP. Example: an ability that is recasting and short of TP gives Recasting.
            CpBattleUICommandControl.ButtonMode mode    = CpBattleUICommandControl.ButtonMode.Active;
            double                              used_tp = GetTP(target);

            if (used_tp < target.GetUseTp(ability.GetData().AbilityId))
            {
                // TPが足りない
                mode = CpBattleUICommandControl.ButtonMode.NeedTp;
            }

            // max_ of 0 or less means there is no use limit.
            if (ability.max_ > 0 && ability.max_ <= ability.used_)
            {
                // 使用回数上限
                mode = CpBattleUICommandControl.ButtonMode.Used;
            }

            if (ability.recast_rate_ > 0.0f)
            {
                // リキャスト中
                mode = CpBattleUICommandControl.ButtonMode.Recasting;
            }

            mode = CheckAbilityLock(mode, target, ability.data_.AttackType);
            return mode;
        }

        public CpBattleCommandButtonEnable CheckAbilityCategoryUseSingle(CpBattleCharaAccessor target, CpBattleLuaAbilityContainer.BattleLuaAbility ability)
        {
            //  ブースト行動可能＆ブースト発動可能チェック（使用回数、使用TPチェック）
            CpBattleUICommandControl.ButtonMode		mode    = this.GetButtonMode(target, ability);		
            return new CpBattleCommandButtonEnable(mode, ability.recast_rate_);
        }

        //死んでいる対象をターゲットから抜く処理
        public bool CheckRemoveDead(AbilityTable.AbilityData ability)
        {
            // Dead targets are removed unless the action type is listed under REMOVE_DEAD, so an
            // unlisted type returns true.
            int action_type = ability.AttackActionType;
			return !this.Contains((int)TypeID.REMOVE_DEAD, action_type);
        }

        //AIで標的選定の際にスキルで選んだ対象を使用するか
        public bool IsSelectTargetByAnyOne(AbilityTable.AbilityData ability)
        {
            if (null == ability)
                return false;

            // Matches the ability's target type against the list, not a status.
            return this.Contains((int)TypeID.SELECT_TARGET_ANYONE, ability.TargetType);
        }

		//AIで標的選定の際に自分から見て味方を対象に選出したいか
		public bool IsSelectTargetFromFriend(AbilityTable.AbilityData ability)
		{
			if (null == ability)
				return false;

			return this.Contains((int)TypeID.SELECT_TARGET_FREAND, ability.TargetType);
		}
		//行動不能を封じるかどうか
		public bool IsSealAction(CpBattleCharaAccessor target)
		{
			// A null character counts as unable to act.
			if (null == target)
				return true;
			bool ret = false;
			int[]	list	= this.GetContainsList((int)TypeID.SEAL_ACTION, target);
			if (list.Length > 0)
			{
				ret = true;
			}
			
			return ret;
		}

		public bool IsSealAction(int id)
		{
			return this.Contains((int)TypeID.SEAL_ACTION, id);
		}

        public bool HasStatus(int status_id, CpBattleCharaStatus status)
        {
            // A null status counts as not having the status.
            return status != null && status.IsValid(status_id);
        }

        public void SetATB(CpBattleCharaFrame target, float value)
        {
            // Clamped to 0..cap with no full-gauge check, unlike AddATB, so this can lower a full
            // gauge.
            target.GetParameter().SetAtbValue(Mathf.Clamp(value, 0, atb_max_));
        }

        //=======================================================
        //パラメータ（ステータス補正前）
        //=======================================================
        private static CpBattleCharaParameter BaseParam(CpBattleCharaFrame target)
        {
            // Base values before any status correction; every getter below reads through it.
            return target.GetParameter().GetBaseParameter();
        }

        public int GetSTR(CpBattleCharaFrame target) { return BaseParam(target).PersonalData.str_; }
        public int GetINT(CpBattleCharaFrame target) { return BaseParam(target).PersonalData.int_; }
        public int GetVIT(CpBattleCharaFrame target) { return BaseParam(target).PersonalData.vit_; }
        public int GetMND(CpBattleCharaFrame target) { return BaseParam(target).PersonalData.mnd_; }
        public int GetHIT(CpBattleCharaFrame target) { return BaseParam(target).PersonalData.hit_; }
        public int GetDODGE(CpBattleCharaFrame target) { return BaseParam(target).PersonalData.dodge_; }
        public int GetCRI(CpBattleCharaFrame target) { return BaseParam(target).PersonalData.cri_; }

        public int GetFIRE(CpBattleCharaAccessor target) { return BaseParam(target).ElementResist.resist_fire_; }
        public int GetICE(CpBattleCharaAccessor target) { return BaseParam(target).ElementResist.resist_ice_; }
        public int GetWIND(CpBattleCharaAccessor target) { return BaseParam(target).ElementResist.resist_wind_; }
        public int GetTHUNDER(CpBattleCharaAccessor target) { return BaseParam(target).ElementResist.resist_thunder_; }
        public int GetLIGHT(CpBattleCharaAccessor target) { return BaseParam(target).ElementResist.resist_light_; }
        public int GetDARK(CpBattleCharaAccessor target) { return BaseParam(target).ElementResist.resist_dark_; }

        public int GetPOISON(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_poison_; }
        public int GetBLIND(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_blind_; }
        public int GetSLOW(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_slow_; }
        public int GetPARALYSIS(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_paralysis_; }
        public int GetSILENCE(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_silence_; }
        public int GetMUTE(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_mute_; }
        public int GetCONFUSION(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_confusion_; }
        public int GetSLEEP(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_sleep_; }
        public int GetPETRIFICATION(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_petrification_; }
        public int GetSTUN(CpBattleCharaAccessor target) { return BaseParam(target).StatusStateResist.resist_stun_; }

        /// <summary>
        /// 属性ごとの耐性 (Element order: FIRE, ICE, WIND, THUNDER, LIGHT, DARK)
        /// </summary>
        public int[] GetElementDefenceTable(CpBattleCharaAccessor target)
        {
            // The index in this array is the element id used by GetHighestElementID and
            // ElementKillerID.
            return new int[] { GetFIRE(target), GetICE(target), GetWIND(target), GetTHUNDER(target), GetLIGHT(target), GetDARK(target) };
        }

        /// <summary>
        /// The element with the highest resistance; the first one on a tie.
        /// </summary>
        public int GetHighestElementID(CpBattleCharaAccessor target)
        {
            int[] table = GetElementDefenceTable(target);
            int highest = 0;
            // Starts at index 0 and moves only on a strictly higher value: {10, 30, 30, 0, 0, 0}
            // gives 1.
            for (int i = 1; i < table.Length; ++i)
            {
                if (table[i] > table[highest]) highest = i;
            }
            return highest;
        }

        /// <summary>
        /// The killer status of each element, in Element order.
        /// </summary>
        public int[] ElementKillerID { get; } = new int[]
        {
            (int)CpBattleCharaStatusExecuter.EnumType.FIREKILLER, (int)CpBattleCharaStatusExecuter.EnumType.ICEKILLER,
            (int)CpBattleCharaStatusExecuter.EnumType.WINDKILLER, (int)CpBattleCharaStatusExecuter.EnumType.THUNDERKILLER,
            (int)CpBattleCharaStatusExecuter.EnumType.LIGHTKILLER, (int)CpBattleCharaStatusExecuter.EnumType.DARKKILLER,
        };

        public int GetElementKillerID(int element_id)
        {
            // Element ids out of range give -1 instead of throwing.
            if (element_id < 0 || element_id >= ElementKillerID.Length) return -1;
            return ElementKillerID[element_id];
        }

        //=======================================================
        //ステータスによる補正
        //=======================================================
        /// <summary>
        /// The UP and DOWN statuses of a parameter type: STR to STUN follow the executer's
        /// ATKUP.. pairs (VIT before INT there), HATE has HATEUP / HATEDOWN; other types have none.
        /// </summary>
        private static bool GetUpDownStatus(int type, out int up, out int down)
        {
            // The DOWN status is always the entry right after UP. STR (0) gives ATKUP and ATKUP+1,
            // VIT (2) gives ATKUP+2, INT (1) gives ATKUP+4 and AGI (4) gives ATKUP+8. Any other
            // type returns false with up at -1.
            up = down = -1;
            if (type == (int)TypeID.HATE)
            {
                up = (int)CpBattleCharaStatusExecuter.EnumType.HATEUP;
            }
            else if (type >= (int)TypeID.STR && type <= (int)TypeID.STUN)
            {
                int pair = (type == (int)TypeID.INT) ? 2 : (type == (int)TypeID.VIT) ? 1 : type;
                up = (int)CpBattleCharaStatusExecuter.EnumType.ATKUP + pair * 2;
            }
            down = up + 1;
            return up >= 0;
        }

        /// <summary>
        /// Sum of the character's UP status values less its DOWN status values for the type.
        /// </summary>
        private float GetStatusCorrection(int type, CpBattleCharaFrame target)
        {
            int up, down;
            CpBattleCharaStatus status = target != null ? target.GetStatus() : null;
            // A missing target, a missing status or a type without an UP/DOWN pair gives 0.
            // Example: ATKUP 20 with ATKDOWN 5 gives 15.
            if (status == null || !GetUpDownStatus(type, out up, out down)) return 0;
            return (float)(status.GetStatusValue(up) - status.GetStatusValue(down));
        }

        /// <summary>
        /// value raised or lowered by the status values as percentages: 100 with ATKUP 20 gives 120.
        /// </summary>
        public float GetParamCalcMulti(float value, int type, CpBattleCharaFrame target)
        {
            // The result is not clamped: a net correction of -100 gives 0, and a lower one gives a
            // negative value.
            return value * (100.0f + GetStatusCorrection(type, target)) / 100.0f;
        }

        /// <summary>
        /// value with the status values added: 10 with FIREDOWN 5 gives 5.
        /// </summary>
        public int GetParamCalcAdd(int value, int type, CpBattleCharaFrame target)
        {
            // The correction is truncated toward zero by the int cast before it is added.
            return value + (int)GetStatusCorrection(type, target);
        }

        /// <summary>
        /// Chance that a status of the type lands: rate lowered by the resistance in percent.
        /// </summary>
        public float GetStatusRate(CpBattleCharaAccessor target, int type, float rate)
        {
            int resist = 0;
            // Only the ten ailment types read a resistance. Any other type starts from 0 and gets
            // only its own status correction.
            switch ((TypeID)type)
            {
                case TypeID.POISON: resist = GetPOISON(target); break;
                case TypeID.BLIND: resist = GetBLIND(target); break;
                case TypeID.SLOW: resist = GetSLOW(target); break;
                case TypeID.PARALYSIS: resist = GetPARALYSIS(target); break;
                case TypeID.SILENCE: resist = GetSILENCE(target); break;
                case TypeID.MUTE: resist = GetMUTE(target); break;
                case TypeID.CONFUSION: resist = GetCONFUSION(target); break;
                case TypeID.SLEEP: resist = GetSLEEP(target); break;
                case TypeID.PETRIFICATION: resist = GetPETRIFICATION(target); break;
                case TypeID.STUN: resist = GetSTUN(target); break;
            }
            resist = GetParamCalcAdd(resist, type, target);
            // The chance has a floor of 0 but no upper limit. With a rate of 50: resistance 20
            // gives 40, resistance 120 gives 0, and resistance -20 gives 60.
            return Mathf.Max(0, rate * (100 - resist) / 100.0f);
        }

        /// <summary>
        /// Hate multiplier from HATEUP / HATEDOWN: 1 without them.
        /// </summary>
        public float GetHateRate(CpBattleCharaAccessor target)
        {
            // Example: HATEUP 50 with no HATEDOWN gives 1 × 150 / 100 = 1.5.
            return GetParamCalcMulti(1.0f, (int)TypeID.HATE, target);
        }

    }
}
