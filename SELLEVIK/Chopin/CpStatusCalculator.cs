/*
 * Computes a character's numeric stats from job stats, passive and command abilities, and main and
 * auxiliary equipment, and scales equipment stats by level using limit-break tables. A lazily
 * created shared instance holds two things. The first is the game main reference, through which
 * equipment and ability ids are resolved against the user's containers. The second is a Lua
 * sandbox that supplies an auxiliary-equipment rate table indexed by rarity. GameMain must be set
 * and SetupLuaEnvironment run before the calculation methods, because they read game_main_ and
 * rate_table_. ListupEquipment and ListupTutorialAbilityInfo gather the inputs,
 * CreatePassiveAbilityStatusEfect turns each passive ability into flat or fractional bonuses, and
 * the calculate methods sum them.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
    /// キャラクターステータス計算用のクラス
    /// </summary>
    public class CpStatusCalculator
    {
        /// <summary>
        /// The script_engine_.
        /// </summary>
        private CpScriptEngine script_engine_;
        /// <summary>
        /// Created by SetupLuaEnvironment and null until then; while it is null, GetDefaultCommand
        /// makes no Lua call and falls back to 1. GetDefaultCommand serializes its calls by locking
        /// on this object.
        /// </summary>
        private CpLuaSandbox lua_sandbox_;
        /// <summary>
        /// Auxiliary-equipment multipliers indexed by equipment RarityId, filled from the Lua
        /// function GetAuxiliaryEquipmentRate. It is assigned only inside SetupLuaEnvironment,
        /// after the Lua file loads. The auxiliary loops read its Count, so that setup has to
        /// succeed first. A rarity id at or past the end of the list falls back to a rate of 10.0.
        /// </summary>
        private List<float> rate_table_;

        /// <summary>
        /// Game Mainクラスへの参照
        /// </summary>
        private CpGameMain game_main_;

        /// <summary>
        /// CpStatusCalculatorクラスをインスタンス化します。
        /// </summary>
        public CpStatusCalculator()
        {
        }
        /// <summary>
        /// Instance化用変数を取得、もしくは設定する
        /// </summary>
        private static CpStatusCalculator instance_ = null;
        /// <summary>
        /// インスタンスを取得する
        /// </summary>
        public static CpStatusCalculator Instance
        {
            // Creates the shared instance on first access and returns the same object afterwards.
            // The constructor sets nothing, so the caller must still assign GameMain and call
            // SetupLuaEnvironment on it.
            get
            {
                if (instance_ == null)
                {
                    instance_ = new CpStatusCalculator();
                }

                return instance_;
            }
        }

        /// <summary>
        /// バトルキャラクターパラメータのステータスからCpBattleCharaParameterオブジェクトを作成する
        /// </summary>
        /// <returns>キャラクターのバトルパラメータ計算結果</returns>
        public CpBattleCharaParameter CalculateBattleStatusParameter(ref CpCharaSaveFormat chara_info)
        {
            // Built up front so that a null chara_info still yields a default parameter object
            // rather than null.
            CpBattleCharaParameter battle_parameter = new CpBattleCharaParameter();

            CpBattleCharaParameter.PERSONAL_DATA personal = battle_parameter.PersonalData;
            CpBattleCharaParameter.ELEMENT_RESIST element_resist = battle_parameter.ElementResist;
            CpBattleCharaParameter.STATUS_STATE_RESIST status_state_resist = battle_parameter.StatusStateResist;

            // Slot 0 is the main weapon and slot 1 the sub weapon; both receive the same model
            // type below.
            CpBattleCharaParameter.WEAPON_DATA main_weapon_data = battle_parameter.Get_Weapon(0);
            CpBattleCharaParameter.WEAPON_DATA sub_weapon_data = battle_parameter.Get_Weapon(1);

            if (chara_info == null)
            {
                return battle_parameter;
            }

            // The raw job stats are copied here, but all nine of these fields are overwritten at
            // the end with the computed totals. The base_* doubles below carry the running values.
            personal.name_ = chara_info.Name;

            personal.hp_ = chara_info.JobStatus.Hp;
            personal.str_ = chara_info.JobStatus.Str;
            personal.int_ = chara_info.JobStatus.Int;
            personal.vit_ = chara_info.JobStatus.Vit;
            personal.mnd_ = chara_info.JobStatus.Mnd;
            personal.agi_ = chara_info.JobStatus.Agi;
            personal.hit_ = chara_info.JobStatus.Hit;
            personal.dodge_ = chara_info.JobStatus.Dodge;
            personal.cri_ = chara_info.JobStatus.Cri;

            // sub_job_ becomes 0 when the character has only a main job.
            personal.main_job_ = chara_info.MainJob.JobId;

            if (chara_info.SubJob != null)
            {
                personal.sub_job_ = chara_info.SubJob.JobId;
            }
            else
            {
                personal.sub_job_ = 0;
            }

            // The running totals start from the job stats and resistances. They then receive, in
            // this order: scaled auxiliary equipment, the general percentage bonuses, main
            // equipment with combined percentages, and finally the flat bonuses at the cast.
            double base_hp = chara_info.JobStatus.Hp;
            double base_str = chara_info.JobStatus.Str;
            double base_int = chara_info.JobStatus.Int;
            double base_vit = chara_info.JobStatus.Vit;
            double base_mnd = chara_info.JobStatus.Mnd;
            double base_agi = chara_info.JobStatus.Agi;
            double base_hit = chara_info.JobStatus.Hit;
            double base_dodge = chara_info.JobStatus.Dodge;
            double base_cri = chara_info.JobStatus.Cri;

            double base_fire = chara_info.JobStatus.ResistFire;
            double base_ice = chara_info.JobStatus.ResistIce;
            double base_wind = chara_info.JobStatus.ResistWind;
            double base_thunder = chara_info.JobStatus.ResistThunder;
            double base_light = chara_info.JobStatus.ResistLight;
            double base_dark = chara_info.JobStatus.ResistDark;

            List<CpBattleCharaParameter.AbilityData> battle_ability_list = battle_parameter.AbilityIDList;
            // Both lists are built before the loops. The equipment ids may include zeros for empty
            // slots. The abilities come from main job, sub job, command and passive slots.
            List<ulong> list_equipment = ListupEquipment(chara_info);
            List<AbilityInfoBase> list_ability_info = ListupTutorialAbilityInfo(chara_info);

            int defaultWeaponId;
            // An id of 0 means no main weapon is equipped, so the equipment builder's default
            // weapon decides the model type. Otherwise the equipped item's master EquipmentId is
            // looked up.
            if (chara_info.EquipmentInfo.MainWeaponId == 0)
            {
                defaultWeaponId = CpEquipmentBuilder.Instance.GetDefaultWeaponId();
            }
            else
            {
                CpEquipmentStatusInfo weaponInfo = GetEquipmentStatusInfo(chara_info.EquipmentInfo.MainWeaponId);
                defaultWeaponId = weaponInfo.EquipmentId;
            }
            // This master row supplies the model type used as the kind for both weapon slots.
            EquipmentTable.EquipmentData defaultWeaponData = EquipmentTablePeer.GetByPk(defaultWeaponId);
            main_weapon_data.kind_ = defaultWeaponData.ModelType;
            sub_weapon_data.kind_ = defaultWeaponData.ModelType;

            // 武器マジックアビリティ判定用のマスタデータ
            List<AbilityInstallTable.AbilityInstallData> list_ability_install_data = AbilityInstallTablePeer.GetTable().GetAllData;
            // Creates one zeroed bonus accumulator per distinct AbilityInstallGroup in the install
            // table; repeated groups are skipped by the ContainsKey check. Equipment later picks
            // its accumulator by EquipmentInstallGroup. Every such group must therefore be a key
            // here, or the dictionary indexer throws KeyNotFoundException.
            Dictionary<int, PassiveAbilityStatusEfect> list_job_kind = new Dictionary<int, PassiveAbilityStatusEfect>();
            list_ability_install_data.ForEach(data =>
            {
                if (!list_job_kind.ContainsKey(data.AbilityInstallGroup))
                    list_job_kind.Add(data.AbilityInstallGroup, new PassiveAbilityStatusEfect());
            });

            // 付与されているパッシブアビリティ等によって上昇したステータスの計算
            PassiveAbilityStatusEfect plus_status = new PassiveAbilityStatusEfect();
            // Sorts in place by AbilityKind, highest first, using the subtraction as the
            // comparison. The sums below are additive, so apart from floating-point rounding the
            // order only changes the order in which command abilities are appended to the battle
            // ability list.
            list_ability_info.Sort((a, b) => { return (b.AbilityData.AbilityKind - a.AbilityData.AbilityKind); });
            foreach (AbilityInfoBase ability_info in list_ability_info)
            {
                // Invalid entries are skipped before their ability data is read.
                if (ability_info.IsValid() == false)
                {
                    continue;
                }

                AbilityTable.AbilityData data = ability_info.AbilityData;

                // Keeps the general totals so they can be restored after a grouped ability has
                // borrowed plus_status for its group entry.
                PassiveAbilityStatusEfect general_status = plus_status;
                if (data.AbilityInstallGroup != 0)
                {
                    // Abilities with a nonzero install group accumulate into that group's shared
                    // entry from list_job_kind instead of the general total. Because
                    // PassiveAbilityStatusEfect is a struct, this assignment copies the entry; the
                    // copy is written back to the dictionary and the general totals are restored
                    // at the end of this iteration.
                    plus_status = list_job_kind[data.AbilityInstallGroup];
                }

                // Each passive ability is turned into flat and fractional bonuses and summed into
                // whichever accumulator plus_status currently is: the general one or the group
                // entry. Example: two passives with mul_str 0.1 and 0.15 leave mul_str at 0.25.
                // This check reads the ability info's AssetCategory, while the command check below
                // reads the master data's.
                if (ability_info.AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
                {
                    PassiveAbilityStatusEfect status = CreatePassiveAbilityStatusEfect(ability_info);
                    plus_status.add_hp += status.add_hp;
                    plus_status.add_tp += status.add_tp;
                    plus_status.add_str += status.add_str;
                    plus_status.add_int += status.add_int;
                    plus_status.add_vit += status.add_vit;
                    plus_status.add_mnd += status.add_mnd;
                    plus_status.add_agi += status.add_agi;
                    plus_status.add_hit += status.add_hit;
                    plus_status.add_dodge += status.add_dodge;
                    plus_status.add_cri += status.add_cri;

                    plus_status.mul_hp += status.mul_hp;
                    plus_status.mul_tp += status.mul_tp;
                    plus_status.mul_str += status.mul_str;
                    plus_status.mul_int += status.mul_int;
                    plus_status.mul_vit += status.mul_vit;
                    plus_status.mul_mnd += status.mul_mnd;
                    plus_status.mul_agi += status.mul_agi;
                    plus_status.mul_hit += status.mul_hit;
                    plus_status.mul_dodge += status.mul_dodge;
                    plus_status.mul_cri += status.mul_cri;
                }
                // コマンドアビリティはバトルキャラクターパラメータに保存
                else if (data.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY)
                {
                    // Command abilities are not converted to stats. Each is recorded with the main
                    // job id and its level for battle use, in the sorted order above.
                    battle_ability_list.Add(new CpBattleCharaParameter.AbilityData(ability_info.AbilityId, chara_info.MainJobId.Value, data.AssetCategory, ability_info.Level));
                }

                // Writes the group copy back into the dictionary and restores the general totals.
                // Without this, the group's bonus would be lost and later abilities would land in
                // the wrong accumulator.
                if (data.AbilityInstallGroup != 0)
                {
                    list_job_kind[data.AbilityInstallGroup] = plus_status;
                    plus_status = general_status;
                }
            }

            // 補助装備品分のステータス増減計算
            foreach (AuxiliaryEquipmentInfo auxiliaryEquipmentInfo in chara_info.EquipmentInfo.AuxiliaryEquipmentInfoList)
            {
                // Empty auxiliary slots hold 0 and are skipped.
                if (auxiliaryEquipmentInfo.UserEquipmentId != 0)
                {
                    // Fallback rate used when the rarity id has no entry in rate_table_.
                    double UsageRate = 10.0;
                    CpEquipmentStatusInfo equipment_status_info = GetEquipmentStatusInfo(auxiliaryEquipmentInfo.UserEquipmentId);
                    EquipmentTable.EquipmentData equipment_data = EquipmentTablePeer.GetByPk(equipment_status_info.EquipmentId);
                    // Example: with rate_table_ holding 0.1, 0.2 and 0.3, an item of RarityId 1
                    // uses 0.2, so a Str of 50 adds 10. An item of RarityId 3 is past the end and
                    // uses 10.0, so the same Str adds 500.
                    if (rate_table_.Count > equipment_data.RarityId)
                    {
                        UsageRate = rate_table_[equipment_data.RarityId];
                    }
                    // Auxiliary contributions go into the base totals before the percentage step,
                    // so the general mul_* bonuses below also scale them.
                    base_hp += equipment_status_info.Status.Hp * UsageRate;
					base_str += equipment_status_info.Status.Str * UsageRate;
					base_int += equipment_status_info.Status.Int * UsageRate;
					base_vit += equipment_status_info.Status.Vit * UsageRate;
					base_mnd += equipment_status_info.Status.Mnd * UsageRate;
					base_agi += equipment_status_info.Status.Agi * UsageRate;
					base_hit += equipment_status_info.Status.Hit * UsageRate;
					base_dodge += equipment_status_info.Status.Dodge * UsageRate;
					base_cri += equipment_status_info.Status.Cri * UsageRate;

					base_fire += equipment_status_info.Status.ResistFire * UsageRate;
					base_ice += equipment_status_info.Status.ResistIce * UsageRate;
					base_wind += equipment_status_info.Status.ResistWind * UsageRate;
					base_thunder += equipment_status_info.Status.ResistThunder * UsageRate;
					base_light += equipment_status_info.Status.ResistLight * UsageRate;
					base_dark += equipment_status_info.Status.ResistDark * UsageRate;
                }
            }

            // アビリティによって上昇したステータスを反映
            base_hp += base_hp * plus_status.mul_hp;
            // The general percentage bonuses scale the base-plus-auxiliary values: a base_str of
            // 100 with mul_str 0.2 becomes 120. Group bonuses are not applied here; they only
            // affect main equipment of the matching install group.
            base_str += base_str * plus_status.mul_str;
            base_int += base_int * plus_status.mul_int;
            base_vit += base_vit * plus_status.mul_vit;
            base_mnd += base_mnd * plus_status.mul_mnd;
            base_agi += base_agi * plus_status.mul_agi;
            base_hit += base_hit * plus_status.mul_hit;
            base_dodge += base_dodge * plus_status.mul_dodge;
            base_cri += base_cri * plus_status.mul_cri;
            base_fire += base_fire * plus_status.mul_elem_fire;
            base_ice += base_ice * plus_status.mul_elem_ice;
            base_wind += base_wind * plus_status.mul_elem_wind;
            base_thunder += base_thunder * plus_status.mul_elem_thunder;
            base_light += base_light * plus_status.mul_elem_light;
            base_dark += base_dark * plus_status.mul_elem_dark;

            // 装備の加算計算
            foreach (ulong equipment_id in list_equipment)
            {
                // Zero ids are empty slots from ListupEquipment.
                if (equipment_id == 0)
                {
                    continue;
                }

                // Each equipped item is resolved through the user's equipment container and then
                // through its master row, which supplies the install group.
                CpEquipmentStatusInfo equipment_status_info = GetEquipmentStatusInfo(equipment_id);
                EquipmentTable.EquipmentData equipment_data = EquipmentTablePeer.GetByPk(equipment_status_info.EquipmentId);

                // Selects the group accumulator for this equipment. The indexer throws if the
                // group is not one of the ability install groups collected above.
                int type_idx = equipment_data.EquipmentInstallGroup;
                // Each stat adds the item's value plus that value times the general and group
                // fractions combined. Example: Str 40 with general mul_str 0.1 and group mul_str
                // 0.25 adds 40 + 40 x 0.35 = 54. Equipment values therefore get the general
                // percentage once, from this line, rather than from the earlier base scaling.
                base_hp += equipment_status_info.Status.Hp + (equipment_status_info.Status.Hp * (plus_status.mul_hp + list_job_kind[type_idx].mul_hp));
                base_str += equipment_status_info.Status.Str + (equipment_status_info.Status.Str * (plus_status.mul_str + list_job_kind[type_idx].mul_str));
                base_int += equipment_status_info.Status.Int + (equipment_status_info.Status.Int * (plus_status.mul_int + list_job_kind[type_idx].mul_int));
                base_vit += equipment_status_info.Status.Vit + (equipment_status_info.Status.Vit * (plus_status.mul_vit + list_job_kind[type_idx].mul_vit));
                base_mnd += equipment_status_info.Status.Mnd + (equipment_status_info.Status.Mnd * (plus_status.mul_mnd + list_job_kind[type_idx].mul_mnd));
                base_agi += equipment_status_info.Status.Agi + (equipment_status_info.Status.Agi * (plus_status.mul_agi + list_job_kind[type_idx].mul_agi));
                base_hit += equipment_status_info.Status.Hit + (equipment_status_info.Status.Hit * (plus_status.mul_hit + list_job_kind[type_idx].mul_hit));
                base_dodge += equipment_status_info.Status.Dodge + (equipment_status_info.Status.Dodge * (plus_status.mul_dodge + list_job_kind[type_idx].mul_dodge));
                base_cri += equipment_status_info.Status.Cri + (equipment_status_info.Status.Cri * (plus_status.mul_cri + list_job_kind[type_idx].mul_cri));

                base_fire += equipment_status_info.Status.ResistFire + (equipment_status_info.Status.ResistFire * (plus_status.mul_elem_fire + list_job_kind[type_idx].mul_elem_fire));
                base_ice += equipment_status_info.Status.ResistIce + (equipment_status_info.Status.ResistIce * (plus_status.mul_elem_ice + list_job_kind[type_idx].mul_elem_ice));
                base_wind += equipment_status_info.Status.ResistWind + (equipment_status_info.Status.ResistWind * (plus_status.mul_elem_wind + list_job_kind[type_idx].mul_elem_wind));
                base_thunder += equipment_status_info.Status.ResistThunder + (equipment_status_info.Status.ResistThunder * (plus_status.mul_elem_thunder + list_job_kind[type_idx].mul_elem_thunder));
                base_light += equipment_status_info.Status.ResistLight + (equipment_status_info.Status.ResistLight * (plus_status.mul_elem_light + list_job_kind[type_idx].mul_elem_light));
                base_dark += equipment_status_info.Status.ResistDark + (equipment_status_info.Status.ResistDark * (plus_status.mul_elem_dark + list_job_kind[type_idx].mul_elem_dark));
            }

            // int型にキャストして値を丸め込む
            personal.hp_ = (int)(base_hp + plus_status.add_hp);
            // Flat bonuses are added last, after every percentage. The cast truncates toward zero,
            // so 153.9 becomes 153 and -2.5 becomes -2.
            personal.str_ = (int)(base_str + plus_status.add_str);
            personal.int_ = (int)(base_int + plus_status.add_int);
            personal.vit_ = (int)(base_vit + plus_status.add_vit);
            personal.mnd_ = (int)(base_mnd + plus_status.add_mnd);
            personal.agi_ = (int)(base_agi + plus_status.add_agi);
            personal.hit_ = (int)(base_hit + plus_status.add_hit);
            personal.dodge_ = (int)(base_dodge + plus_status.add_dodge);
            personal.cri_ = (int)(base_cri + plus_status.add_cri);

            // Element resistances are truncated the same way, with their flat bonuses taken from
            // the add_elem fields of plus_status.
            element_resist.resist_fire_ = (int)(base_fire + plus_status.add_elem_fire);
            element_resist.resist_ice_ = (int)(base_ice + plus_status.add_elem_ice);
            element_resist.resist_wind_ = (int)(base_wind + plus_status.add_elem_wind);
            element_resist.resist_thunder_ = (int)(base_thunder + plus_status.add_elem_thunder);
            element_resist.resist_light_ = (int)(base_light + plus_status.add_elem_light);
            element_resist.resist_dark_ = (int)(base_dark + plus_status.add_elem_dark);

            // Sum of the nine truncated stats, HP included and resistances excluded, so it
            // reflects the values after truncation.
            personal.total_power_ = personal.hp_ +
                personal.str_ + personal.int_ +
                personal.vit_ + personal.mnd_ +
                personal.agi_ + personal.hit_ +
                personal.dodge_ + personal.cri_;

            return battle_parameter;
        }

        /// <summary>
        /// キャラクターが装備中のパッシブアビリティの計算を行う
        /// </summary>
        /// <param name="chara_info"></param>
        /// <returns>
        /// PassiveAbilityStatusEfect効果計算結果
        /// </returns>
        public PassiveAbilityStatusEfect CalculatePassiveAbilityEffect(CpCharaSaveFormat chara_info)
        {
            // Unlike CalculateBattleStatusParameter, this sums every valid passive into one total,
            // without separating install groups and without sorting.
            List<AbilityInfoBase> list_ability_info = ListupTutorialAbilityInfo(chara_info); // チュートリアルアクティブのアビリティも含まれる
            PassiveAbilityStatusEfect plus_status = new PassiveAbilityStatusEfect();

            foreach (AbilityInfoBase ability_info in list_ability_info)
            {
                // 無効な付与アビリティは除外
                if (ability_info.IsValid() == false)
                {
                    continue;
                }

                // パッシブアビリティのみ対象
                if (ability_info.AssetCategory != EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
                {
                    continue;
                }
                // 付与アビリティ情報から増加ステータスを算出し
                PassiveAbilityStatusEfect status = CreatePassiveAbilityStatusEfect(ability_info);

                // 上昇ステータスを反映
                plus_status.add_hp += status.add_hp;
                // Each field of the ability's bonus is added into the running total. For example,
                // three passives with add_hp 10 give add_hp 30.
                plus_status.add_tp += status.add_tp;
                plus_status.add_str += status.add_str;
                plus_status.add_int += status.add_int;
                plus_status.add_vit += status.add_vit;
                plus_status.add_mnd += status.add_mnd;
                plus_status.add_agi += status.add_agi;
                plus_status.add_hit += status.add_hit;
                plus_status.add_dodge += status.add_dodge;
                plus_status.add_cri += status.add_cri;
                plus_status.add_elem_fire += status.add_elem_fire;
                plus_status.add_elem_ice += status.add_elem_ice;
                plus_status.add_elem_wind += status.add_elem_wind;
                plus_status.add_elem_thunder += status.add_elem_thunder;
                plus_status.add_elem_light += status.add_elem_light;
                plus_status.add_elem_dark += status.add_elem_dark;
                plus_status.mul_hp += status.mul_hp;
                plus_status.mul_tp += status.mul_tp;
                plus_status.mul_str += status.mul_str;
                plus_status.mul_int += status.mul_int;
                plus_status.mul_vit += status.mul_vit;
                plus_status.mul_mnd += status.mul_mnd;
                plus_status.mul_agi += status.mul_agi;
                plus_status.mul_hit += status.mul_hit;
                plus_status.mul_dodge += status.mul_dodge;
                plus_status.mul_cri += status.mul_cri;
                plus_status.add_elem_fire += status.add_elem_fire;
                plus_status.add_elem_ice += status.add_elem_ice;
                plus_status.add_elem_wind += status.add_elem_wind;
                plus_status.add_elem_thunder += status.add_elem_thunder;
                plus_status.add_elem_light += status.add_elem_light;
                plus_status.add_elem_dark += status.add_elem_dark;
            }

            return plus_status;
        }

        /// <summary>
        /// 装備品列挙
        /// </summary>
        /// <param name="chara_info">キャラクターデータ</param>
        /// <returns>装備id配列</returns>
        public List<ulong> ListupEquipment(CpCharaSaveFormat chara_info)
        {
            // The order is fixed: head, armor, gauntlet, boots, main weapon, each sub weapon, then
            // shield. Empty slots are kept as 0, so callers must skip them. The 16 is only the
            // starting capacity, not a limit.
            List<ulong> list_equipment = new List<ulong>(16);
            list_equipment.Add(chara_info.EquipmentInfo.HeadId);
            list_equipment.Add(chara_info.EquipmentInfo.ArmorId);
            list_equipment.Add(chara_info.EquipmentInfo.GauntletId);
            list_equipment.Add(chara_info.EquipmentInfo.BootsId);
            list_equipment.Add(chara_info.EquipmentInfo.MainWeaponId);
            // Adds one entry per sub weapon slot, so the list length varies with the sub weapon
            // list.
            foreach (SubWeaponEquipmentInfo subWeaponInfo in chara_info.EquipmentInfo.SubWeaponInfoList)
            {
                list_equipment.Add(subWeaponInfo.UserEquipmentId);
            }
            list_equipment.Add(chara_info.EquipmentInfo.ShieldId);
            return list_equipment;
        }

        /// <summary>
        /// 影響を受けるアビリティリスト取得
        /// </summary>
        /// <param name="chara_info">キャラクターデータ</param>
        /// <returns>影響を受けるアビリティリスト</returns>
        public List<AbilityInfoBase> ListupTutorialAbilityInfo(CpCharaSaveFormat chara_info)
        {
            // Collects abilities from four sources in this order: main job, sub job, command slots
            // and passive slots. Nothing removes duplicates, so an ability reachable from more
            // than one source is counted once per source by the callers' sums.
            List<AbilityInfoBase> list_ability = new List<AbilityInfoBase>();

            // メインジョブの有効なアビリティ情報を取得する為に
            foreach (JobAbilityInfo main_job_ability_info in chara_info.MainJob.AbilityContainer.List)
            {
                // The rarity filter applies only to main job abilities; sub job abilities below
                // are checked for validity alone.
                if (main_job_ability_info.IsValid() && main_job_ability_info.AbilityData.RarityId != 7)  // チュートリアルは除外
                {
                    list_ability.Add(main_job_ability_info);
                }
            }

            // サブジョブの有効なアビリティ情報を取得する為に
            if (chara_info.SubJob != null)  // メインジョブだけ設定されたキャラクターがいる為、サブジョブがnullの場合がある
            {
                foreach (JobAbilityInfo sub_job_ability_info in chara_info.SubJob.AbilityContainer.List)
                {
                    if (sub_job_ability_info.IsValid())
                    {
                        list_ability.Add(sub_job_ability_info);
                    }
                }
            }

            // コマンドに登録したアビリティ情報を取得する為に
            chara_info.AbilityContainer.CommandList.ForEach(
                    item =>
                    {
                        // A UserAbilityId of 0 is an empty slot. This return leaves only the
                        // lambda, so ForEach continues with the next item.
                        if (item.UserAbilityId == 0)
                        {
                            return;
                        }
                        // Resolved through the user's ability container on game_main_, which must
                        // be set first. These entries are not validity-checked here; callers test
                        // IsValid before using them.
                        AbilityInfo ability_info = game_main_.UserInfo.AbilityContainer.GetAbility(item.UserAbilityId);
                        list_ability.Add(ability_info);
                    });

            // パッシブに登録したアビリティ情報を取得する為に
            chara_info.AbilityContainer.PassiveList.ForEach(
                item =>
                {
                    if (item.UserAbilityId == 0)
                    {
                        return;
                    }
                    // Passive slots are resolved the same way as command slots.
                    AbilityInfo ability_info = game_main_.UserInfo.AbilityContainer.GetAbility(item.UserAbilityId);
                    list_ability.Add(ability_info);
                });

            return list_ability;
        }

        /// <summary>
        /// パッシブアビリティ効果を作る
        /// </summary>
        private PassiveAbilityStatusEfect CreatePassiveAbilityStatusEfect(AbilityInfoBase ability_info_base)
        {
            // Starts with every field at zero, so an ability contributes only the fields its
            // calculation method sets.
            PassiveAbilityStatusEfect status = new PassiveAbilityStatusEfect();

            AbilityStatusTable.AbilityStatusData status_data = ability_info_base.AbilityStatusData;
            // CalculationMethod 1 puts the nine stats and TP into the add_* fields, and 2 puts
            // them into the mul_* fields. Any other value returns an all-zero effect. Element
            // fields are not set here.
            if (status_data.CalculationMethod == 1) // 1:加算
            {
                status.add_hp = ability_info_base.Status.Hp;
                status.add_tp = ability_info_base.Status.Tp;
                status.add_str = ability_info_base.Status.Str;
                status.add_int = ability_info_base.Status.Int;
                status.add_vit = ability_info_base.Status.Vit;
                status.add_mnd = ability_info_base.Status.Mnd;
                status.add_agi = ability_info_base.Status.Agi;
                status.add_hit = ability_info_base.Status.Hit;
                status.add_dodge = ability_info_base.Status.Dodge;
                status.add_cri = ability_info_base.Status.Cri;
            }
            else if (status_data.CalculationMethod == 2) // 2:乗算
            {
                // Multiplier values are fractions that callers add on top of the base. A Str of
                // 0.1 later raises a stat by 10%, not to 10%.
                status.mul_hp = ability_info_base.Status.Hp;
                status.mul_tp = ability_info_base.Status.Tp;
                status.mul_str = ability_info_base.Status.Str;
                status.mul_int = ability_info_base.Status.Int;
                status.mul_vit = ability_info_base.Status.Vit;
                status.mul_mnd = ability_info_base.Status.Mnd;
                status.mul_agi = ability_info_base.Status.Agi;
                status.mul_hit = ability_info_base.Status.Hit;
                status.mul_dodge = ability_info_base.Status.Dodge;
                status.mul_cri = ability_info_base.Status.Cri;
            }

            return status;
        }
        /// <summary>
        /// ジョブステータスをキャラクターステータスに変換
        /// </summary>
        /// <param name="job_info">ジョブステータス</param>
        /// <returns>キャラクターステータス</returns>
        public CharacterStatusDouble ConvertToCharacterStatus(JobInfo job_info, bool is_sub_job = false)
        {
            // Main job stats are read directly. For a sub job, the stats are looked up at the
            // level returned by GetSubJobLevel instead of the job's own current values.
            if (is_sub_job == false)
            {
                return new CharacterStatusDouble()
                {
                    Hp = job_info.Hp,
                    Str = job_info.Str,
                    Int = job_info.Int,
                    Vit = job_info.Vit,
                    Mnd = job_info.Mnd,
                    Agi = job_info.Agi,
                    Hit = job_info.Hit,
                    Dodge = job_info.Dodge,
                    Cri = job_info.Cri,
                };
            }
            else
            {
                int job_level = job_info.GetSubJobLevel();
                return new CharacterStatusDouble()
                {
                    Hp = job_info.GetHpByLevel(job_level),
                    Str = job_info.GetStrByLevel(job_level),
                    Int = job_info.GetIntByLevel(job_level),
                    Vit = job_info.GetVitByLevel(job_level),
                    Mnd = job_info.GetMndByLevel(job_level),
                    Agi = job_info.GetAgiByLevel(job_level),
                    Hit = job_info.GetHitByLevel(job_level),
                    Dodge = job_info.GetDodgeByLevel(job_level),
                    Cri = job_info.GetCriByLevel(job_level),
                };
            }
        }


        /// <summary>
        /// キャラクターステータスキャストバトルキャラクターパラメータ
        /// </summary>
        /// <param name="battle_param">バトルキャラクターパラメータ</param>
        /// <returns>キャラクターステータス</returns>
        public CharacterStatus ConvertToCharacterStatus(CpBattleCharaParameter battle_param)
        {
            // Only the nine personal stats are copied; resistances are left at the new object's
            // own values.
            return new CharacterStatus()
            {
                Hp = (int)battle_param.PersonalData.hp_,
                Str = battle_param.PersonalData.str_,
                Int = battle_param.PersonalData.int_,
                Vit = battle_param.PersonalData.vit_,
                Mnd = battle_param.PersonalData.mnd_,
                Agi = battle_param.PersonalData.agi_,
                Hit = battle_param.PersonalData.hit_,
                Dodge = battle_param.PersonalData.dodge_,
                Cri = battle_param.PersonalData.cri_,
            };
        }
        /// <summary>
        /// キャラクターステータス計算
        /// </summary>
        /// <param name="chara_info">キャラクターデータ</param>
        /// <returns>キャラクターステータス</returns>
        public CharacterStatus CalculateStatusParameter(CpCharaSaveFormat chara_info)
        {
            // Plain totals with no ability bonuses: job stats, plus raw main equipment values,
            // plus rate-scaled auxiliary values. Resistances start from the new object's own
            // values, not from JobStatus.
            CharacterStatus player_status = new CharacterStatus();
            player_status.Hp = chara_info.JobStatus.Hp;
            player_status.Str = chara_info.JobStatus.Str;
            player_status.Int = chara_info.JobStatus.Int;
            player_status.Vit = chara_info.JobStatus.Vit;
            player_status.Mnd = chara_info.JobStatus.Mnd;
            player_status.Agi = chara_info.JobStatus.Agi;
            player_status.Hit = chara_info.JobStatus.Hit;
            player_status.Dodge = chara_info.JobStatus.Dodge;
            player_status.Cri = chara_info.JobStatus.Cri;
            // Zero ids for empty slots are included in this list and skipped in the loop.
            List<ulong> list_equipment = ListupEquipment(chara_info);

            // 主装備品、補助装備品のステータス計算
            foreach (ulong equipment_id in list_equipment)
            {
                if (equipment_id == 0)
                {
                    continue;
                }

                // Main equipment is added unscaled, unlike the battle calculation, where ability
                // percentages apply to it.
                CpEquipmentStatusInfo equipment_status_info = GetEquipmentStatusInfo(equipment_id);

                player_status.Hp += equipment_status_info.Status.Hp;
                player_status.Str += equipment_status_info.Status.Str;
                player_status.Int += equipment_status_info.Status.Int;
                player_status.Vit += equipment_status_info.Status.Vit;
                player_status.Mnd += equipment_status_info.Status.Mnd;
                player_status.Agi += equipment_status_info.Status.Agi;
                player_status.Hit += equipment_status_info.Status.Hit;
                player_status.Dodge += equipment_status_info.Status.Dodge;
                player_status.Cri += equipment_status_info.Status.Cri;
                player_status.ResistFire += equipment_status_info.Status.ResistFire;
                player_status.ResistIce += equipment_status_info.Status.ResistIce;
                player_status.ResistWind += equipment_status_info.Status.ResistWind;
                player_status.ResistThunder += equipment_status_info.Status.ResistThunder;
                player_status.ResistLight += equipment_status_info.Status.ResistLight;
                player_status.ResistDark += equipment_status_info.Status.ResistDark;
            }

            // Auxiliary contributions are summed as doubles and truncated once per stat after all
            // items. For example, two items giving 2.6 Str each add 5 rather than 4.
            double Aux_hp = 0.0;
            double Aux_str = 0.0;
            double Aux_int = 0.0;
            double Aux_vit = 0.0;
            double Aux_mnd = 0.0;
            double Aux_agi = 0.0;
            double Aux_hit = 0.0;
            double Aux_dodge = 0.0;
            double Aux_cri = 0.0;
            double Aux_fire = 0.0;
            double Aux_ice = 0.0;
            double Aux_wind = 0.0;
            double Aux_thunder = 0.0;
            double Aux_light = 0.0;
            double Aux_dark = 0.0;

            // 補助装備品分のステータス増減計算
            foreach (AuxiliaryEquipmentInfo auxiliaryEquipmentInfo in chara_info.EquipmentInfo.AuxiliaryEquipmentInfoList)
            {
                // Uses the same rate lookup as the battle calculation: rarity ids beyond
                // rate_table_ fall back to 10.0.
                if (auxiliaryEquipmentInfo.UserEquipmentId != 0)
                {
                    double UsageRate = 10.0;
                    CpEquipmentStatusInfo equipment_status_info = GetEquipmentStatusInfo(auxiliaryEquipmentInfo.UserEquipmentId);
                    EquipmentTable.EquipmentData equipment_data = EquipmentTablePeer.GetByPk(equipment_status_info.EquipmentId);
                    if (rate_table_.Count > equipment_data.RarityId)
                    {
                        UsageRate = rate_table_[equipment_data.RarityId];
                    }
                    Aux_hp += equipment_status_info.Status.Hp * UsageRate;
                    Aux_str += equipment_status_info.Status.Str * UsageRate;
                    Aux_int += equipment_status_info.Status.Int * UsageRate;
                    Aux_vit += equipment_status_info.Status.Vit * UsageRate;
                    Aux_mnd += equipment_status_info.Status.Mnd * UsageRate;
                    Aux_agi += equipment_status_info.Status.Agi * UsageRate;
                    Aux_hit += equipment_status_info.Status.Hit * UsageRate;
                    Aux_dodge += equipment_status_info.Status.Dodge * UsageRate;
                    Aux_cri += equipment_status_info.Status.Cri * UsageRate;
                    Aux_fire += equipment_status_info.Status.ResistFire * UsageRate;
                    Aux_ice += equipment_status_info.Status.ResistIce * UsageRate;
                    Aux_wind += equipment_status_info.Status.ResistWind * UsageRate;
                    Aux_thunder += equipment_status_info.Status.ResistThunder * UsageRate;
                    Aux_light += equipment_status_info.Status.ResistLight * UsageRate;
                    Aux_dark += equipment_status_info.Status.ResistDark * UsageRate;
                }
            }

            // The cast truncates toward zero, so a negative auxiliary sum of -1.7 subtracts 1.
            player_status.Hp += (int)Aux_hp;
            player_status.Str += (int)Aux_str;
            player_status.Int += (int)Aux_int;
            player_status.Vit += (int)Aux_vit;
            player_status.Mnd += (int)Aux_mnd;
            player_status.Agi += (int)Aux_agi;
            player_status.Hit += (int)Aux_hit;
            player_status.Dodge += (int)Aux_dodge;
            player_status.Cri += (int)Aux_cri;
            player_status.ResistFire += (int)Aux_fire;
            player_status.ResistIce += (int)Aux_ice;
            player_status.ResistWind += (int)Aux_wind;
            player_status.ResistThunder += (int)Aux_thunder;
            player_status.ResistLight += (int)Aux_light;
            player_status.ResistDark += (int)Aux_dark;


            return player_status;
        }

        /// <summary>
        /// Computes the same sums as CalculateStatusParameter, but every value stays a double.
        /// Auxiliary fractions are therefore kept instead of truncated.
        /// </summary>
        public CharacterStatusDouble CalculateStatusDoubleParameter(CpCharaSaveFormat chara_info)
        {
            CharacterStatusDouble player_status = new CharacterStatusDouble();
            player_status.Hp = chara_info.JobStatus.Hp;
            player_status.Str = chara_info.JobStatus.Str;
            player_status.Int = chara_info.JobStatus.Int;
            player_status.Vit = chara_info.JobStatus.Vit;
            player_status.Mnd = chara_info.JobStatus.Mnd;
            player_status.Agi = chara_info.JobStatus.Agi;
            player_status.Hit = chara_info.JobStatus.Hit;
            player_status.Dodge = chara_info.JobStatus.Dodge;
            player_status.Cri = chara_info.JobStatus.Cri;
            List<ulong> list_equipment = ListupEquipment(chara_info);

            // 主装備品、補助装備品のステータス計算
            foreach (ulong equipment_id in list_equipment)
            {
                if (equipment_id == 0)
                {
                    continue;
                }

                CpEquipmentStatusInfo equipment_status_info = GetEquipmentStatusInfo(equipment_id);

                player_status.Hp += equipment_status_info.Status.Hp;
                player_status.Str += equipment_status_info.Status.Str;
                player_status.Int += equipment_status_info.Status.Int;
                player_status.Vit += equipment_status_info.Status.Vit;
                player_status.Mnd += equipment_status_info.Status.Mnd;
                player_status.Agi += equipment_status_info.Status.Agi;
                player_status.Hit += equipment_status_info.Status.Hit;
                player_status.Dodge += equipment_status_info.Status.Dodge;
                player_status.Cri += equipment_status_info.Status.Cri;
                player_status.ResistFire += equipment_status_info.Status.ResistFire;
                player_status.ResistIce += equipment_status_info.Status.ResistIce;
                player_status.ResistWind += equipment_status_info.Status.ResistWind;
                player_status.ResistThunder += equipment_status_info.Status.ResistThunder;
                player_status.ResistLight += equipment_status_info.Status.ResistLight;
                player_status.ResistDark += equipment_status_info.Status.ResistDark;
            }

            double Aux_hp = 0.0;
            double Aux_str = 0.0;
            double Aux_int = 0.0;
            double Aux_vit = 0.0;
            double Aux_mnd = 0.0;
            double Aux_agi = 0.0;
            double Aux_hit = 0.0;
            double Aux_dodge = 0.0;
            double Aux_cri = 0.0;
            double Aux_fire = 0.0;
            double Aux_ice = 0.0;
            double Aux_wind = 0.0;
            double Aux_thunder = 0.0;
            double Aux_light = 0.0;
            double Aux_dark = 0.0;

            // 補助装備品分のステータス増減計算
            foreach (AuxiliaryEquipmentInfo auxiliaryEquipmentInfo in chara_info.EquipmentInfo.AuxiliaryEquipmentInfoList)
            {
                // The rate lookup and the 10.0 fallback match CalculateStatusParameter.
                if (auxiliaryEquipmentInfo.UserEquipmentId != 0)
                {
                    double UsageRate = 10.0;
                    CpEquipmentStatusInfo equipment_status_info = GetEquipmentStatusInfo(auxiliaryEquipmentInfo.UserEquipmentId);
                    EquipmentTable.EquipmentData equipment_data = EquipmentTablePeer.GetByPk(equipment_status_info.EquipmentId);
                    if (rate_table_.Count > equipment_data.RarityId)
                    {
                        UsageRate = rate_table_[equipment_data.RarityId];
                    }
                    Aux_hp += equipment_status_info.Status.Hp * UsageRate;
                    Aux_str += equipment_status_info.Status.Str * UsageRate;
                    Aux_int += equipment_status_info.Status.Int * UsageRate;
                    Aux_vit += equipment_status_info.Status.Vit * UsageRate;
                    Aux_mnd += equipment_status_info.Status.Mnd * UsageRate;
                    Aux_agi += equipment_status_info.Status.Agi * UsageRate;
                    Aux_hit += equipment_status_info.Status.Hit * UsageRate;
                    Aux_dodge += equipment_status_info.Status.Dodge * UsageRate;
                    Aux_cri += equipment_status_info.Status.Cri * UsageRate;
                    Aux_fire += equipment_status_info.Status.ResistFire * UsageRate;
                    Aux_ice += equipment_status_info.Status.ResistIce * UsageRate;
                    Aux_wind += equipment_status_info.Status.ResistWind * UsageRate;
                    Aux_thunder += equipment_status_info.Status.ResistThunder * UsageRate;
                    Aux_light += equipment_status_info.Status.ResistLight * UsageRate;
                    Aux_dark += equipment_status_info.Status.ResistDark * UsageRate;
                }
            }

            // No truncation happens here; any rounding is left to whoever consumes the double
            // status.
            player_status.Hp += Aux_hp;
            player_status.Str += Aux_str;
            player_status.Int += Aux_int;
            player_status.Vit += Aux_vit;
            player_status.Mnd += Aux_mnd;
            player_status.Agi += Aux_agi;
            player_status.Hit += Aux_hit;
            player_status.Dodge += Aux_dodge;
            player_status.Cri += Aux_cri;
            player_status.ResistFire += Aux_fire;
            player_status.ResistIce += Aux_ice;
            player_status.ResistWind += Aux_wind;
            player_status.ResistThunder += Aux_thunder;
            player_status.ResistLight += Aux_light;
            player_status.ResistDark += Aux_dark;


            return player_status;
        }

        /// <summary>
        /// 装備強化後のステータスを計算する
        /// </summary>
        /// <param name="equipment_data">装備品マスタテーブルデータ</param>
        /// <param name="equipment_element_data">装備品属性マスタテーブルデータ</param>
        /// <param name="equipment_level">装備品レベル</param>
        /// <returns>ステータス</returns>
        public CharacterStatus CalculateEquipmentStrengtheningParameter(EquipmentTable.EquipmentData equipment_data, EquipmentElementTable.EquipmentElementData equipment_element_data, int equipment_level)
        {
            // Each stat and resistance is scaled independently with the same rarity and level. All
            // of them follow one curve shape while keeping their own min and max.
            CharacterStatus player_status = new CharacterStatus()
            {
                Hp = LinearByLevel(equipment_data.RarityId, equipment_data.MinHp, equipment_data.MaxHp, equipment_level),
                Str = LinearByLevel(equipment_data.RarityId, equipment_data.MinStr, equipment_data.MaxStr, equipment_level),
                Int = LinearByLevel(equipment_data.RarityId, equipment_data.MinInt, equipment_data.MaxInt, equipment_level),
                Vit = LinearByLevel(equipment_data.RarityId, equipment_data.MinVit, equipment_data.MaxVit, equipment_level),
                Mnd = LinearByLevel(equipment_data.RarityId, equipment_data.MinMnd, equipment_data.MaxMnd, equipment_level),
                Agi = LinearByLevel(equipment_data.RarityId, equipment_data.MinAgi, equipment_data.MaxAgi, equipment_level),
                Hit = LinearByLevel(equipment_data.RarityId, equipment_data.MinHit, equipment_data.MaxHit, equipment_level),
                Dodge = LinearByLevel(equipment_data.RarityId, equipment_data.MinDodge, equipment_data.MaxDodge, equipment_level),
                Cri = LinearByLevel(equipment_data.RarityId, equipment_data.MinCri, equipment_data.MaxCri, equipment_level),
                ResistFire = LinearByLevel(equipment_data.RarityId, equipment_element_data.MinFire, equipment_element_data.MaxFire, equipment_level),
                ResistWind = LinearByLevel(equipment_data.RarityId, equipment_element_data.MinWind, equipment_element_data.MaxWind, equipment_level),
                ResistThunder = LinearByLevel(equipment_data.RarityId, equipment_element_data.MinThunder, equipment_element_data.MaxThunder, equipment_level),
                ResistIce = LinearByLevel(equipment_data.RarityId, equipment_element_data.MinIce, equipment_element_data.MaxIce, equipment_level),
                ResistLight = LinearByLevel(equipment_data.RarityId, equipment_element_data.MinLight, equipment_element_data.MaxLight, equipment_level),
                ResistDark = LinearByLevel(equipment_data.RarityId, equipment_element_data.MinDark, equipment_element_data.MaxDark, equipment_level),
            };
            return player_status;
        }

        /// <summary>
        /// 上限突破回数に応じて線形計算を行う
        /// </summary>
        /// <param name="rarityId">レアリティid</param>
        /// <param name="min">ステータス最小値</param>
        /// <param name="max">ステータス最大値</param>
        /// <param name="level">現レベル</param>
        /// <returns></returns>
        protected int LinearByLevel(int rarityId, int min, int max, int level)
        {
            // Loads the rows for this rarity. The row with LimitbreakCount 0 gives the level cap
            // before any limit break. Each row's ExtendCorrection scales growth over the levels
            // leading up to its own cap.
            List<EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData> levelData = EquipmentLimitbreakLvTablePeer.GetDatas(rarityId);
            // Placeholder value: when no count-0 row exists, the method returns 1 before this is
            // read.
            int MinLv = 10;

            // 初期値で最大レベルを取得
            EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData lvDataF = levelData.Find(e => e.LimitbreakCount == 0);
            if (lvDataF != null)
            {
                MinLv = lvDataF.EquipmentLimitbreakLvMax;

                // 初期レベルMax = 1 かつ 現在レベルが1ならMaxを返却
                if (MinLv == 1 && level == 1)
                {
                    // A cap of 1 leaves no levels to interpolate over, so level 1 gets the
                    // maximum.
                    return max;
                }
                else if (level <= MinLv)
                {
                    // 初期値の最大レベルよりlevelが少ないなら通常計算して終了
                    double rate2 = (double)(level - 1) / (double)Math.Max(1, MinLv - 1);
                    // Linear interpolation from min at level 1 to max at the base cap, with
                    // Math.Max keeping the divisor at least 1. Example: min 10, max 50, cap 5 and
                    // level 3 give a rate of 0.5 and a value of 30; level 5 gives 50.
                    double realValue2 = min + (max - min) * rate2;
                    // Truncates toward zero, so 29.9 becomes 29.
                    return (int)Math.Truncate(realValue2);
                }
            }
            else
            {
                // With no count-0 row for this rarity, every stat becomes 1, regardless of min,
                // max and level.
                return 1;
            }

            // 初期値の最大レベルよりlevelが多いなら通常計算して伸率計算
            double baseProb = (max - min) * (1.0 / Math.Max(1, MinLv - 1));

            // 各補正レベルでの補正となるリストを取得
            List<int> lvMaxList = new List<int>();
            // Collects every row's cap, including the base cap, and sorts them so that
            // neighbouring pairs form the level segments used below.
            foreach (EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData data in levelData)
            {
                lvMaxList.Add(data.EquipmentLimitbreakLvMax);
            }
            lvMaxList.Sort();

            // ext accumulates the extra growth beyond max. baseProb is the per-level step of the
            // base curve, (max - min) / (cap - 1).
            double ext = 0.0;
            // For each pair of neighbouring caps, lo and hi, counts how many levels of that
            // segment the current level has passed. That is all of hi - lo once the level reaches
            // hi, none below lo, and level - lo in between.
            for (int i = 0; i < lvMaxList.Count - 1; i++)
            {
                // 上限変化レベルを比較して差分を取る
                int lvDiff = 0;
                // The row whose cap is hi supplies this segment's ExtendCorrection; Find returns
                // the first row with that cap.
                EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData data = levelData.Find(e => e.EquipmentLimitbreakLvMax == lvMaxList[i + 1]);
                if (level >= lvMaxList[i + 1])
                {
                    lvDiff = lvMaxList[i + 1] - lvMaxList[i];
                }
                else if (level < lvMaxList[i])
                {
                    lvDiff = 0;
                }
                else
                {
                    lvDiff = level - lvMaxList[i];
                }

                // 伸び率を加算
                if (lvDiff > 0)
                {
                    // Worked example: min 10, max 50, caps 5, 10 and 15, with corrections 1.5 on
                    // the 10 row and 2.0 on the 15 row, at level 12. The step is 40 / 4 = 10.
                    // Segment 5-10 adds 5 x 1.5 x 10 = 75, and segment 10-15 adds 2 x 2.0 x 10 =
                    // 40, for a result of 50 + 115 = 165.
                    ext += (double)lvDiff * (double)data.ExtendCorrection * baseProb;
                }
            }
            // Growth beyond the base cap is added on top of max rather than interpolated, and the
            // sum is truncated toward zero. Levels past the largest cap add nothing further.
            return (int)Math.Truncate(max + ext);
        }

        /// <summary>
        /// Dumps the dict lua table.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="table">Table.</param>
        /// <param name="result">Result.</param>
        private void DumpDictLuaTable(string key, CpLuaTable table, Dictionary<string, object> result)
        {
            double tableValue = Convert.ToDouble(table[key]);

            float resultValue = (float)Convert.ToDouble(result[key]);
        }

        /// <summary>
        /// ジョブに設定されている初期コマンドを取得
        /// </summary>
        /// <param name="chara_info">キャラクターデータ</param>
        /// <param name="weapon_kind_job">武器分類</param>
        /// <param name="weapon_kind_model">装備モデル分類</param>
        /// <returns>ジョブの初期コマンド</returns>
        private int GetDefaultCommand(CpCharaSaveFormat chara_info, int weapon_kind_job, int weapon_kind_model)
        {
            // Without a sandbox, no Lua call is made and the default command id 1 is returned.
            if (lua_sandbox_ != null)
            {
                // The lock keeps concurrent callers from interleaving calls on the shared sandbox.
                lock (lua_sandbox_)
                {
                    // The Lua function receives the main job id and level, the sub job id and
                    // level, then the two weapon kinds. The command id comes back in the first
                    // element of ret.
                    object[] args = new object[8];
                    object[] ret = new object[1];

                    args[0] = chara_info.MainJob.JobId;
                    args[1] = chara_info.MainJob.JobLevel.Value;
                    // A character with only a main job passes 0 for both the sub job id and the
                    // sub job level.
                    if (chara_info.SubJob == null)
                    {
                        args[2] = 0;
                        args[3] = 0;
                    }
                    else
                    {
                        args[2] = chara_info.SubJob.JobId;
                        args[3] = chara_info.SubJob.JobLevel.Value;
                    }
                    args[4] = weapon_kind_job;
                    args[5] = weapon_kind_model;

                    // On a failed call, the error is logged and execution falls through to the
                    // default 1 after the lock is released.
                    if (!lua_sandbox_.CallLuaFunction("GetDefaultCommand", ret, args))
                    {
                        GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
                    }
                    else
                    {
                        return Convert.ToInt32(ret[0]);
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// バトルキャラクターパラメータ情報出力
        /// </summary>
        /// <param name="param">バトルキャラクターパラメータ</param>
        public void Dump(CpBattleCharaParameter param)
        {
        }

        /// <summary>
        /// Gets the game main.
        /// </summary>
        /// <returns>The game main.</returns>
        private CpGameMain GetGameMain()
        {
            return game_main_;
        }

        /// <summary>
        /// 装備リストから装備品情報を取得
        /// </summary>
        /// <param name="user_equipment_id">ユーザー装備品id</param>
        /// <returns>装備品情報null:装備中の装備品がなかった場合</returns>
        private CpEquipmentStatusInfo GetEquipmentStatusInfo(ulong user_equipment_id)
        {
            // Requires game_main_ to have been set through GameMain. The lookup uses the user's
            // equipment id, not the master id; callers read EquipmentId from the result to reach
            // master data.
            return GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
        }

        /// <summary>
        /// Builds a fresh sandbox, loads the equipment script, runs its setup function and then
        /// reads the auxiliary rate table. Each call replaces the previous sandbox. If the file
        /// fails to load, only the error is logged and rate_table_ is left as it was.
        /// </summary>
        public void SetupLuaEnvironment()
        {
            CpScriptEngine script_engine = GetScriptEngine();
            lua_sandbox_ = script_engine.GetNewSandbox();

            if (!lua_sandbox_.DoFile("Equipment/calc_equipment_parameter.lua", null))
            {
                script_engine.LogError(lua_sandbox_.LastErrorMessage);
            }
            else
            {
                // The same argument and return arrays are reused for both Lua calls, so the setup
                // function's return value is overwritten by the rate lookup.
                object[] args = new object[1];
                object[] ret = new object[1];

                // A failure in the setup function is only logged; the rate table is still
                // requested afterwards.
                if (!lua_sandbox_.CallLuaFunction("SetupCalcEquipmentParameterEnvironment", ret, args))
                {
                    GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
                }

                // A new empty list is assigned before the call, so if GetAuxiliaryEquipmentRate
                // fails, every rarity falls back to 10.0.
                rate_table_ = new List<float>();
                if (lua_sandbox_.CallLuaFunction("GetAuxiliaryEquipmentRate", ret, args))
                {
                    // The Lua result must be an object array whose positions are rarity ids;
                    // otherwise the cast throws InvalidCastException. Each value is converted to
                    // float.
                    object[] tmp_ret = (object[])ret[0];
                    foreach (object val in tmp_ret)
                    {
                        rate_table_.Add((float)Convert.ToDouble(val));
                    }
                }
                else
                {
                    GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
                }
            }
        }

        /// <summary>
        /// スクリプトエンジンを取得する
        /// </summary>
        /// <returns>スクリプトエンジン</returns>
        private CpScriptEngine GetScriptEngine()
        {
            // The engine is searched for in the scene and then cached. While none is found, the
            // field stays null and each call searches again.
            if (null == script_engine_)
            {
                script_engine_ = UnityEngine.Object.FindObjectOfType<CpScriptEngine>();
            }

            return script_engine_;
        }

        /// <summary>
        /// GameMainクラスを設定する
        /// </summary>
        public CpGameMain GameMain
        {
            // This property is write-only. The calculator reads game_main_ for every equipment
            // lookup and every command or passive slot lookup.
            set { game_main_ = value; }
        }


        /// <summary>
        /// A value type holding bonus totals. The add_* fields are flat amounts added after all
        /// percentages, and the mul_* fields are fractions, so 0.2 means +20%. Copies are
        /// independent, which is why the grouped totals must be written back into the dictionary.
        /// </summary>
        public struct PassiveAbilityStatusEfect
        {
            public double add_hp;
            public double add_tp;
            public double add_str;
            public double add_int;
            public double add_vit;
            public double add_mnd;
            public double add_agi;
            public double add_hit;
            public double add_dodge;
            public double add_cri;

            /// <summary>
            /// Element bonuses are floats while stat bonuses are doubles; both widen to double when
            /// combined with the base totals.
            /// </summary>
            public float add_elem_fire;
            public float add_elem_ice;
            public float add_elem_wind;
            public float add_elem_thunder;
            public float add_elem_light;
            public float add_elem_dark;

            public double mul_tp;
            public double mul_hp;
            public double mul_str;
            public double mul_int;
            public double mul_vit;
            public double mul_mnd;
            public double mul_agi;
            public double mul_hit;
            public double mul_dodge;
            public double mul_cri;

            public float mul_elem_fire;
            public float mul_elem_ice;
            public float mul_elem_wind;
            public float mul_elem_thunder;
            public float mul_elem_light;
            public float mul_elem_dark;
        }
    }
}
