/*
 * Picks an action for an AI-controlled character. CalcAI walks the character's AI entries in
 * order; for each one, SelectAI rolls against the entry's rate, reads the ability in its slot and
 * drops it when the matching physical or magical seal is active. It then gathers targets through
 * GetTargetMember and GetTargetByParty, and the first entry that yields a target array wins.
 * Status checks and targeting flags come from the CpBattleLuaParamCalculator given to the
 * constructor, which also looks up the random source and the party container in the scene. The
 * result array and a one-slot target buffer are fields reused on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class CpBattleLuaAICalculator
	{
		//AIで使用出来る特殊条件
		private interface IAICondition
		{
			/// <summary>
			/// Extra target filter, applied only when an AI entry has a non-negative cond_id_;
			/// returning null makes that entry fail.
			/// </summary>
			CpBattleCharaAccessor CheckCondition(CpBattleLuaAI.AIData ai, CpBattleCharaFrame target, CpBattleCharaAccessor[] members, CpBattleLuaAICalculator Owner);
		}

		private class AICondition_TutorialTarget : IAICondition
		{
			public AICondition_TutorialTarget()
			{
			}

			/// <summary>
			/// Returns the first non-null entry of members, or null when members is empty or holds
			/// only nulls; the other arguments are not read.
			/// </summary>
			public CpBattleCharaAccessor CheckCondition(CpBattleLuaAI.AIData ai, CpBattleCharaFrame target, CpBattleCharaAccessor[] members, CpBattleLuaAICalculator Owner)
			{
				CpBattleCharaAccessor condition = null;

				for (int i = 0; i < members.Length; ++i)
				{
					if (null == members[i]) continue;

					condition = members[i];
					break;
				}
				
				return condition;
			}
		}

        private CpBattleLuaRandom random_ = null;
        private CpBattleLuaParamCalculator calculator_ = null;
        private CpBattleLuaPartyContainer party_ = null;

        private const int  INTERVAL_ELEMENT_INDEX = 2;
        /// <summary>
        /// Result handed back by CalcAI: [0] whether an action was chosen, [1] the ability id, [2]
        /// the target array. The same array object is returned on every call, so a caller must read
        /// it before calling CalcAI again.
        /// </summary>
        private object[]   ret_    = new object[3];
        /// <summary>
        /// One-slot target buffer filled from condition_. When SelectAI returns it as the target
        /// array, the next SelectAI call clears its slot.
        /// </summary>
        private CpBattleCharaAccessor[] single_ = new SELLEVIK.Chopin.CpBattleCharaAccessor[1];

        private IAICondition condition_ = new AICondition_TutorialTarget();
        /// <summary>
        /// Target type used instead of the table value for ability 2100 only. Because it is public
        /// and static, changing it affects every calculator.
        /// </summary>
        public static int TEST_RANGE_TYPE = 1;

        /// <summary>
        /// Selects the party GetTargetByParty reads. The value 0, which unlisted target types
        /// produce, is handled there like All.
        /// </summary>
        private enum PARTY_RANGE_TYPE
        {
            Enemy   = 1,
            Player  = 2,
            All     = 3,
        }

        private enum ParamType
        {
            HP                   = 1,
            STR                  = 2,
            INT                  = 3,
            VIT                  = 4,
            MND                  = 5,
            AGI                  = 6,
            HIT                  = 7,
            DODGE                = 8,
            CRI                  = 9,
            RESIST_FIRE          = 10,
            RESIST_ICE           = 11,
            RESIST_WIND          = 12,
            RESIST_THUNDER       = 13,
            RESIST_LIGHT         = 14,
            RESIST_DARK          = 15,
            RESIST_POISON        = 16,
            RESIST_BLIND         = 17,
            RESIST_SLOW          = 18,
            RESIST_PARALYSIS     = 19,
            RESIST_SILENCE       = 20,
            RESIST_MUTE          = 21,
            RESIST_CONFUSION     = 22,
            RESIST_SLEEP         = 23,
            RESIST_PETRIFICATION = 24,
            RESIST_STUN          = 25,
            TP                   = 26,
            NUM                  = 27,
        }


		//===================================================
		//AIからの行動決定とターゲット標的の取得
		//===================================================
		public CpBattleLuaAICalculator(CpBattleLuaParamCalculator calc)
        {
            // FindObjectOfType returns null when no such object is in the scene, so construct this
            // only after the random source and the party container exist.
            this.random_ = GameObject.FindObjectOfType<CpBattleLuaRandom>();
            this.calculator_ = calc;
            this.party_ = GameObject.FindObjectOfType<CpBattleLuaPartyContainer>();
        }

        //AIからの行動決定
        public object[] CalcAI(CpBattleLuaAI ai, CpBattleCharaAccessor target)
        {
            // Reset to the no-action defaults; a null AI or a character that cannot act gets them
            // back unchanged.
            this.ret_[0] = false;
            this.ret_[1] = -1;
            this.ret_[2] = null;

            if (null == ai)
                return this.ret_;

            //行動不能（チュートリアルなどで使用する敵を通常状態にしないためのもの）
            if (this.calculator_.IsSealAction(target))
                return this.ret_;

            // Entries are tried in list order and the first success stops the loop. SelectAI
            // writes ret_[1] and ret_[2] only on success, so when every entry misses, -1 and null
            // are kept.
            CpBattleLuaAI.AIData[] lst = ai.GetAIData();
            for (int i = 0; i < lst.Length; ++i)
            {
                if (this.SelectAI(lst[i], target, ref this.ret_))
                {
                    this.ret_[0] = true;
                    break;
                }
            }
            return this.ret_;
        }

        //標的の選択
        private bool SelectAI(CpBattleLuaAI.AIData ai, CpBattleCharaAccessor target, ref object[] ret)
        {
            CpBattleCharaAccessor[]         members = null;
            // The entry is tried only when this roll, requested between 0 and 100, falls below
            // rate_, so rate_ works as a percentage chance.
            float rand = this.random_.GetRandomRangeFloat(0, 100);
            // Cleared first so a pick left by an earlier entry cannot carry over.
            this.single_[0] = null;

            //設定された行動確率を下回ったら抜ける
            if (rand >= ai.rate_)
                return false;

            int					ability_id	= -1;
            // AI slots count from 1 while parameter slots count from 0: slot_index_ 1 reads slot
            // 0.
            AbilityTable.AbilityData ability =	this.CheckAbilityData(ai.slot_index_ - 1, target, out ability_id);
            if (null == ability)
            {
                return false;
            }

            //状態異常チェック
            if (!this.CheckStatus(ability.AttackType, target))
            {
                return false;
            }

            //対象を選出
            members = this.GetTargetMember(ability, target);
            if (null == members)
            {
                return false;
            }

            // A non-negative cond_id_ sends the candidates through condition_. When it finds
            // nobody, members becomes null and the entry fails below.
            if (ai.cond_id_ >= 0)
            {
                if (null != this.condition_)
                {
                    this.single_[0] = this.condition_.CheckCondition(ai, target, members, this);
                    if (null == this.single_[0])
                        members = null;
                }
            }

            //選択対象がCpBattleModelControl.AbilityTargetType.One_Anyoneであるならスキル発動時に選択しているユニットを対象とする
            if (this.calculator_.IsSelectTargetByAnyOne(ability))
            {
                // For target types listed under SELECT_TARGET_ANYONE, the single unit picked by
                // the condition replaces the whole candidate list; without such a pick, the list
                // is kept.
                if (null != this.single_[0])
                {
                    members = this.single_;
                }
            }

            if (null == members)
            {
                return false;
            }

            ret[1] = ability_id;
            ret[2] = members;
            return true;
        }

        //閾値比較
        private AbilityTable.AbilityData CheckAbilityData(int slotindex, CpBattleCharaAccessor target, out int abilityid)
        {
            // Reads the ability id from the base parameter slot, then the ability from the
            // character's container. Null comes back when the slot holds -1 or the stored data
            // carries another id. abilityid is set from the slot even when null is returned.
            AbilityTable.AbilityData    ret         = null;
            CpBattleCharaParameter      chara_param = target.GetParameter().GetBaseParameter();

            CpBattleCharaParameter.AbilityData abilitydata = chara_param.GetAbilityData(slotindex);
            abilityid = abilitydata.AbilityID;
            if (abilitydata.AbilityID == -1)
                return ret;

            CpBattleLuaAbilityContainer   container  = target.GetAbilityContainer();
            CpBattleLuaAbilityContainer.BattleLuaAbility   ability = container.GetAbility(abilitydata.AbilityID);

            ret         = ability.GetData();
            if (null != ret && ret.AbilityId != abilitydata.AbilityID)
                ret = null;

            return ret; 
        }

        //状態異常チェック
        private bool CheckStatus(int attack_type, CpBattleCharaAccessor target)
        {
            // Active is passed in, so only an active seal changes the answer.
            CpBattleUICommandControl.ButtonMode mode = this.calculator_.CheckAbilityLock(CpBattleUICommandControl.ButtonMode.Active, target, attack_type);	//物理の封印/魔法の封印
            if (mode == CpBattleUICommandControl.ButtonMode.Seal)
            {
                return false;	// 使えない
            }
            return true;
        }

        //対象選出
        public CpBattleCharaAccessor[] GetTargetMember(AbilityTable.AbilityData ability, CpBattleCharaAccessor base_character)
        {
            // Target type 5 yields only the user itself. Every other type is mapped to a party by
            // GetAbilityPartyRange and to a self rule by ContainSelf, and dead members are dropped
            // when CheckRemoveDead returns true.
            int						target_type = ability.TargetType;
            CpBattleCharaAccessor[]	ret			= null;
            bool					remove_dead = this.calculator_.CheckRemoveDead(ability);
            bool					contain_self = false;


            int party_range = 0;

            // Ability 2100 takes its target type from TEST_RANGE_TYPE instead of its table data.
            if (ability.AbilityId == 2100) {
                target_type = TEST_RANGE_TYPE;
            }
            if (target_type == 5){
                ret = new CpBattleCharaAccessor[1];
                ret[0] = base_character;
            }

            // Computed for every type, but used only when type 5 has not already filled ret.
            party_range = this.GetAbilityPartyRange(target_type);
            contain_self = this.ContainSelf(target_type);
            if (ret == null)
                ret = GetTargetByParty(base_character, party_range, remove_dead, contain_self);
            return ret;
        }

        //行動が選択された段階でAbilityIDから対象を取得し格納する
        private CpBattleCharaAccessor[] GetTargetByParty(CpBattleCharaAccessor target, int party_type, bool remove_dead, bool contain_self)
        {
            CpBattleLuaPartyContainer.BattleParty	party   = null;
            List<CpBattleCharaAccessor>				list    = new List<SELLEVIK.Chopin.CpBattleCharaAccessor>();
            CpBattleCharaStatus						status  = null;
            CpBattleCharaAccessor[]                 members = null;
            
            // Player asks GetPartyByCharacter with true, Enemy with false, and any other value, 0
            // included, takes every member from GetAllMember. Example: target type 3 maps to
            // Player and keeps self, so when dead members are removed, every living member of that
            // party is returned.
            if (party_type == (int)PARTY_RANGE_TYPE.Player)
            {
                party   = this.party_.GetPartyByCharacter(target, true);
                members = party.GetMember();
            }
            else if (party_type == (int)PARTY_RANGE_TYPE.Enemy)
            {
                party   = this.party_.GetPartyByCharacter(target, false);
                members = party.GetMember();
            }
            else
            {
                members = this.party_.GetAllMember(false);
            }

            for (int i = 0; i < members.Length; ++i)
            {
                if (null == members[i])
                {
                    continue;
                }

                // Self is matched by GetID, not by reference.
                if (!contain_self)
                {
                    if (members[i].GetID() == target.GetID())
                        continue;
                }
                
                status  = members[i].GetStatus();
                // A member is kept when it is not dead, or when dead members are not being
                // removed.
                if (!status.IsValid(CpBattleBadStatusConfig.BadStatusIndex.Dead) || !remove_dead)
                {
                    list.Add(members[i]);
                }
            }

            return list.ToArray();
        }

        //技範囲から対象までの距離を取得
        private int GetAbilityPartyRange(int ability_range)
        {
            // Unlisted target types, 5 among them, return 0, which GetTargetByParty handles like
            // All.
            int party_range = 0;

            switch(ability_range)
            {
                case 1:
                case 2:
                case 6:
                case 7:
                    party_range = (int)PARTY_RANGE_TYPE.Enemy;
                    break;

                case 3:
                case 4:
                case 8:
                case 9:
                case 10:
                case 11:
                    party_range = (int)PARTY_RANGE_TYPE.Player;
                    break;

                case 12:
                case 13:
                case 14:
                case 15:
                    party_range = (int)PARTY_RANGE_TYPE.All;
                    break;

                default:
                    break;
            }
            return party_range;
        }

        //技の対象に自身が含まれるかどうか
        private bool ContainSelf(int ability_range)
        {
            // Types in this list leave the user out of its own target list; all other types,
            // including unknown ones, keep it in.
            int[] list = new int[] { 1, 2, 6, 7, 8, 9, 12, 13 };

            if (Array.FindIndex(list, x => x == ability_range) != -1)
            {
                return false;
            }

            return true;
        }
    }
}
