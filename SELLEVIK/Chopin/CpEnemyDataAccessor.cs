/*
 * Static lookup helpers over enemy master tables, which callers register first through the Set
 * methods. Most lookups scan a table's GetAllData list linearly and return the first match. The
 * bool lookups give a new default record and false through their out parameter when nothing
 * matches. GetEnemyBattleParameter turns an enemy character record into a
 * CpBattleCharaEnemyParameter: it copies base stats and element resistances, marks every weapon
 * slot as physical, and builds the ability list from the enemy ability table, with levels computed
 * from each ability's stored experience. Drop rewards are returned to the caller and also stored
 * on the parameter.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpEnemyDataAccessor
    {
        /// <summary>
        /// Static state shared by all callers; each Set method replaces one of these references for
        /// every later lookup.
        /// </summary>
        private static EnemyCharacterTable enemy_character_table_ = null;
        private static EnemyAbilityTable enemy_ability_table_ = null;
        private static ModelEnemyTable model_table_ = null;
        private static ModelSymbolTable model_symbol_ = null;
        private static EnemyKindTable kind_table_ = null;
        private static EnemyTypeTable type_table_ = null;
        private static BattleEventEnemyTable battle_event_enemy_table_ = null;

        /// <summary>
        /// 敵キャラクターテーブルをセット
        /// </summary>
        /// <param name="table"></param>
        public static void SetEnemyCharacterTable(EnemyCharacterTable table)
        {
            // Each Set method only stores the reference; nothing is indexed or copied, and every
            // lookup scans the list again.
            enemy_character_table_ = table;
        }

        /// <summary>
        /// 敵アビリティテーブルをセット
        /// </summary>
        /// <param name="table"></param>
        public static void SetEnemyAbilityTable(EnemyAbilityTable table)
        {
            enemy_ability_table_ = table;
        }

        /// <summary>
        /// 敵キャラーのモデル情報テーブルをセット
        /// </summary>
        /// <param name="table"></param>
        public static void SetEnemyModelTable(ModelEnemyTable table)
        {
            model_table_ = table;
        }

        public static void SetSymbolModelTable(ModelSymbolTable table)
        {
            model_symbol_ = table;
        }

        /// <summary>
        /// 敵の種別テーブルをセット
        /// </summary>
        /// <param name="table"></param>
        public static void SetEnemyKindTable(EnemyKindTable table)
        {
            kind_table_ = table;
        }
        /// <summary>
        /// 敵の属性テーブルをセット
        /// </summary>
        /// <param name="table"></param>
        public static void SetEnemyTypeTable(EnemyTypeTable table)
        {
            type_table_ = table;
        }

        public static void SetBattleEventEnemyTable(BattleEventEnemyTable table)
        {
            battle_event_enemy_table_ = table;
        }


        /// <summary>
        /// 敵の戦闘パラメータを取得
        /// </summary>
        /// <param name="id">敵キャラクターID</param>
        /// <param name="job_exp">ジョブ経験値</param>
        /// <param name="gil">ギル</param>
        /// <returns></returns>
        public static CpBattleCharaParameter GetEnemyBattleParameter(int id, out int job_exp, out int gil)
        {
            // For an unknown ID both out values are 0 and null is returned instead of a parameter
            // object.
            EnemyCharacterTable.EnemyCharacterData data;

            if (GetEnemy(id, out data) == false)
            {
                job_exp = 0;
                gil = 0;
                return null;
            }

            return GetEnemyBattleParameter(data, out job_exp, out gil);
        }

        public static List<EnemyAbilityTable.EnemyAbilityData> GetEnemyAbility(int group_id, int type)
        {
            // With no table registered an empty list is returned, so callers can loop over the
            // result without a null check.
            if (enemy_ability_table_ == null)
            {
                return new List<EnemyAbilityTable.EnemyAbilityData>();
            }

            List<EnemyAbilityTable.EnemyAbilityData> tableData = enemy_ability_table_.GetAllData;
            // A row matches only when both the ability group and the ability type are equal.
            List<EnemyAbilityTable.EnemyAbilityData> abilityData = tableData.FindAll(x => x.EnemyAbilityGroup == group_id && x.AbilityType == type);

            if (abilityData == null)
            {
                abilityData = new List<EnemyAbilityTable.EnemyAbilityData>();
            }

            return abilityData;
        }

        /// <summary>
        /// 敵の戦闘パラメータを取得
        /// </summary>
        /// <param name="data">敵キャラクターデータ</param>
        /// <param name="job_exp">ジョブ経験値</param>
        /// <param name="gil">ギル</param>
        /// <returns></returns>
        public static CpBattleCharaParameter GetEnemyBattleParameter(EnemyCharacterTable.EnemyCharacterData data, out int job_exp, out int gil)
        {
            // ステータス格納
            CpBattleCharaEnemyParameter param = new CpBattleCharaEnemyParameter();

            // 基礎ステータス取得
            CpBattleCharaParameter.PERSONAL_DATA pd = param.PersonalData;
            pd.name_ = data.Name;
            pd.hp_ = data.hp_;
            pd.str_ = data.str_;
            pd.vit_ = data.vit_;
            pd.agi_ = data.agi_;
            pd.int_ = data.int_;
            pd.hit_ = data.hit_;
            pd.dodge_ = data.dodge_;
            pd.cri_ = data.Cri;

            // 武器ステータス取得
            CpBattleCharaParameter.WEAPON_DATA wd = null;
            // Every slot up to MaxWeaponSlot is set to the physical equip kind; no other weapon
            // field is set here.
            for (int i = 0, max = param.MaxWeaponSlot(); i < max; ++i)
            {
                wd = param.Get_Weapon(i);
                wd.kind_ = (int)EnumDefine.EQUIP_KIND.PHYSICAL;
            }

            // 属性情報取得
            CpBattleCharaParameter.ELEMENT_RESIST er = param.ElementResist;
            er.resist_fire_ = data.fire_;
            er.resist_ice_ = data.ice_;
            er.resist_wind_ = data.wind_;
            er.resist_thunder_ = data.thunder_;
            er.resist_light_ = data.light_;
            er.resist_dark_ = data.dark_;

            // アビリティ一覧取得とセット
            List<CpBattleCharaParameter.AbilityData> at = param.AbilityIDList;
            // Any abilities the new parameter object starts with are discarded before the enemy's
            // own are added.
            at.Clear();

            // Only NORMAL_ACTION abilities from the enemy's ability group are loaded.
            List<EnemyAbilityTable.EnemyAbilityData> ability = GetEnemyAbility(data.enemy_ability_group_, (int)EnumDefine.EN_AB_TYPE.NORMAL_ACTION);
            AbilityTable.AbilityData command_ability_data = null;
            AbilityLevelTable.AbilityLevelData ability_level_data = null;
            int level = 0;

            for (int i = 0; i < ability.Count; ++i)
            {
                // Each enemy ability is looked up as a command ability; its level comes from the
                // level row for its rarity and kind applied to the enemy's stored experience, then
                // cast to int.
                command_ability_data = AbilityTablePeer.GetAbilityData(ability[i].AbilityId, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY);
                ability_level_data = AbilityLevelTablePeer.GetAbilityLevelData(command_ability_data.RarityId, command_ability_data.AbilityKind);
                level = (int)AbilityUtil.CalculateLevel(ability_level_data, (double)ability[i].Experience);
                // The second argument is 0 for every enemy ability.
                at.Add(
                    new CpBattleCharaParameter.AbilityData(ability[i].AbilityId, 0, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY, level)
                    );
            }

            // The drop rewards go both to the out parameters and onto param.
            job_exp = data.DropJobExp;
            gil = data.DropInGameCurrency;
            param.JobExp = job_exp;
            param.Gil = gil;


            // キャラクターID
            param.AIID = data.AiId;
            // モデルID
            param.MonsterID = data.EnemyModel;
            // 属性種別ID
            param.ElementKind = data.ElementId;
            // LSで使うので設定する
            param.MonsterRank = data.NmFlg;

            // Copied as stored; LoadEncountBossEnemyIcon reads the same field to pick boss icons.
            param.BossFlg = data.BossFlg;

            param.EnemyCharacterId = data.EnemyCharacterId;

            param.DeadFlg = data.DeadFlg;

            // ステータスを返す
            return param;
        }

        /// <summary>
        /// 敵を取得
        /// </summary>
        /// <param name="id">敵ID</param>
        /// <param name="data">出力敵データ</param>
        /// <returns>取得できた場合はtrue、取得出来なかった場合はfalse</returns>
        public static bool GetEnemy(int id, out EnemyCharacterTable.EnemyCharacterData data)
        {
            // Returns the first record with this ID; on a miss a new empty record comes back with
            // false, so the out value is not null in either case.
            List<EnemyCharacterTable.EnemyCharacterData> enemy_list = enemy_character_table_.GetAllData;
            for (Int32 i = 0; i < enemy_list.Count; ++i)
            {
                if (enemy_list[i].EnemyCharacterId == id)
                {
                    data = enemy_list[i];
                    return true;
                }
            }

            data = new EnemyCharacterTable.EnemyCharacterData();
            return false;
        }

        /// <summary>
        /// 敵モデルを取得
        /// </summary>
        /// <param name="id">敵ID</param>
        /// <param name="data">出力敵モデル情報</param>
        /// <returns>取得できた場合はtrue、取得出来なかった場合はfalse</returns>
        public static bool GetModelInfoByEnemyID(int id, out ModelEnemyTable.ModelEnemyData data)
        {
            EnemyCharacterTable.EnemyCharacterData enemy_data;
            // Two steps: the enemy's EnemyModel value is matched against ModelId in the model
            // table, and a miss in either step gives an empty record and false.
            if (GetEnemy(id, out enemy_data) == true)
            {
                List<ModelEnemyTable.ModelEnemyData> models = model_table_.GetAllData;
                for (Int32 i = 0; i < models.Count; ++i)
                {
                    if (models[i].ModelId == enemy_data.EnemyModel)
                    {
                        data = models[i];
                        return true;
                    }
                }
            }

            data = new ModelEnemyTable.ModelEnemyData();
            return false;
        }

        /// <summary>
        /// モデルIDを指定して、モデル情報を取得
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool GetModelInfoByIndex(int idx, out ModelEnemyTable.ModelEnemyData data)
        {
            // The same search as GetModelInfoByEnemyID, but starting from a model ID.
            List<ModelEnemyTable.ModelEnemyData> models = model_table_.GetAllData;
            for (Int32 i = 0; i < models.Count; ++i)
            {
                if (models[i].ModelId == idx)
                {
                    data = models[i];
                    return true;
                }
            }

            data = new ModelEnemyTable.ModelEnemyData();
            return false;
        }

        /// <summary>
        /// 種別から種別killer ＃想定としてはgrade
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        private static int GetKindKillerID(int kind)
        {
            // 0 is returned both when the table is unset and when no kind matches.
            if (kind_table_ == null)
            {
                return 0;
            }

            List<EnemyKindTable.EnemyKindData> kind_list = kind_table_.GetAllData;
            for (int i = 0; i < kind_list.Count; ++i)
            {
                if (kind_list[i].EnemyKindId == kind)
                {
                    return kind_list[i].KillerAilmentGroupId;
                }
            }
            return 0;
        }
        /// <summary>
        /// 属性から属性killer
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        private static int GetTypeKillerID(int typeid)
        {
            // Falls back to 0 in the same two cases as GetKindKillerID.
            if (type_table_ == null)
            {
                return 0;
            }

            List<EnemyTypeTable.EnemyTypeData> type_list = type_table_.GetAllData;
            for (int i = 0; i < type_list.Count; ++i)
            {
                if (type_list[i].EnemyTypeId == typeid)
                {
                    return type_list[i].KillerAilmentGroupId;
                }
            }
            return 0;
        }

        public static EnemyKindTable.EnemyKindData GetEnemyKindData(int enemy_kind_id)
        {
            // Returns null rather than an empty record when no kind matches, unlike the bool
            // lookups.
            foreach (var data in kind_table_.GetAllData)
            {
                if (data.EnemyKindId == enemy_kind_id)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// 会話イベント情報を取得
        /// </summary>
        /// <param name="enemy_character_id">敵のキャラクターID</param>
        /// <returns>会話イベント情報(存在しない場合はnull)</returns>
        public static BattleEventEnemyTable.BattleEventEnemyData GetEnemyEvent(int enemy_character_id)
        {
            // Null means either that no event table is registered or that this enemy has no event;
            // null rows are skipped.
            if (battle_event_enemy_table_ == null)
            {
                return null;
            }

            var battle_event_enemy_list = battle_event_enemy_table_.GetAllData;
            for (var i = 0; i < battle_event_enemy_list.Count; ++i)
            {
                if (battle_event_enemy_list[i] == null)
                {
                    continue;
                }

                if (battle_event_enemy_list[i].EnemyCharacterId == enemy_character_id)
                {
                    return battle_event_enemy_list[i];
                }
            }
            return null;
        }

        public static bool GetSymbolModelInfoByIndex(int idx, out ModelSymbolTable.ModelSymbolData data)
        {
            // The same pattern over the symbol model table registered by SetSymbolModelTable.
            List<ModelSymbolTable.ModelSymbolData> models = model_symbol_.GetAllData;
            for (Int32 i = 0; i < models.Count; ++i)
            {
                if (models[i].ModelId == idx)
                {
                    data = models[i];
                    return true;
                }
            }

            data = new ModelSymbolTable.ModelSymbolData();
            return false;
        }

    }

}
