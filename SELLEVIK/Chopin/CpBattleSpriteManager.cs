/*
 * Loads and caches battle UI sprites through the scene's CpSpriteManager, keeping at most
 * LoadingLimit (10) loads running and queueing the rest. Load counts every accepted request in
 * sprite_count_ and either starts it or queues its path. Each success or failure lowers that count
 * and calls Next, which frees a running slot and starts the next queued path, so IsReady turns
 * true once every accepted request has finished. Helper methods build paths from master tables,
 * such as ability icons and boss icons found through encounter data, and request them. The Get
 * methods look sprites up by file name without extension in the sprite manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;


namespace SELLEVIK.Chopin
{

    // 戦闘用スプライトマネージャー
    public class CpBattleSpriteManager : MonoBehaviour
    {
        /// <summary>
        /// Upper bound on concurrent LoadImplement calls, compared against load_count_.
        /// </summary>
        static readonly int LoadingLimit = 10;
        CpSpriteManager sprite_manager_;
        CpMasterData master_data_;

        /// <summary>
        /// Filled in Start; NeedAttributeSprite tests a type ID against it.
        /// </summary>
        List<int> attribute_icon_type_ = new List<int>();

        /// <summary>
        /// Keeps references to every loaded sprite without duplicates; cleared in OnDestroy.
        /// </summary>
        [SerializeField]
        private List<Sprite> sprite_cache_ = new List<Sprite>();

        /// <summary>
        /// Requests accepted but not yet finished, queued ones included; IsReady is true only at 0.
        /// </summary>
        int sprite_count_ = 0;
        /// <summary>
        /// Loads currently running: raised in LoadImplement and lowered in Next.
        /// </summary>
        int load_count_ = 0;

        /// <summary>
        /// Paths waiting because LoadingLimit was reached; Load ignores a path that is already
        /// waiting here.
        /// </summary>
        Queue<string> loading_list_ = new Queue<string>();

        /// <summary>
        /// Maps enemy character ID to prefab name for boss icons; filled by
        /// LoadEncountBossEnemyIcon and read by GetEncountBossEnemyIcon.
        /// </summary>
        Dictionary<int, string> encount_enemy_icon_table_ = new Dictionary<int, string>();

        public CpMasterData MasterData { set { master_data_ = value; } }

        /// <summary>
        /// Finds the scene's CpSpriteManager once and caches it; while none exists, every call
        /// searches again.
        /// </summary>
        CpSpriteManager GetSpriteManager()
        {
            if (this.sprite_manager_ == null)
            {
                this.sprite_manager_ = FindObjectOfType<CpSpriteManager>();
            }
            return this.sprite_manager_;
        }

        void Start()
        {
            attribute_icon_type_.Clear();
            attribute_icon_type_.Add(3);
            attribute_icon_type_.Add(4);
            attribute_icon_type_.Add(5);
        }

        void OnDestroy()
        {
            encount_enemy_icon_table_.Clear();
            this.sprite_cache_.Clear();
        }

        bool NeedAttributeSprite(int typeid)
        {
            // FindIndex returns -1 when the ID is absent, so this is true only for IDs in
            // attribute_icon_type_.
            return !(attribute_icon_type_.FindIndex(x => x == typeid) == -1);
        }

        public void Load(string path)
        {
            // Only waiting paths are deduplicated; a path that is loading or already loaded is
            // requested again.
            if (this.loading_list_.Contains(path))
            {
                return;
            }

            // At the limit the request is counted but deferred: with 10 loads running, an 11th
            // path is queued and sprite_count_ goes from 10 to 11.
            if (this.load_count_ >= LoadingLimit)
            {
                this.sprite_count_++;
                this.loading_list_.Enqueue(path);
                return;
            }

            this.sprite_count_++;
            LoadImplement(path);
        }

        void LoadImplement(string path)
        {
            // Counted as running even when the sprite is already available, because that path also
            // ends in OnSpriteLoadSuccess, whose Next call lowers the count.
            this.load_count_++;
            // An already loaded sprite is found by file name and finishes at once, without a new
            // request.
            Sprite sprite = GetSprite(path);
            if (sprite != null)
            {
                if (this.sprite_cache_.Contains(sprite) == false)
                {
                    this.sprite_cache_.Add(sprite);
                }
                OnSpriteLoadSuccess(null, null);
                return;
            }

            // The path serves both as the resource to load and as user data; the success handler
            // passes the URI as user data, which OnSpriteLoadSuccess does not use.
            this.GetSpriteManager().Load(
                    path,
                    path, // userdata
                    (SpriteLoadResult success) =>
                    {
                        this.OnSpriteLoadSuccess(success.LoadedSpriteList, success.URI);
                    },
                    (SpriteLoadResult failed) =>
                    {
                        this.OnSpriteLoadFailed(new CpResourceURI(failed.URI), failed.UserData);
                    }
                );
        }

        public void OnSpriteLoadFailed(CpResourceURI uri, System.Object user_data)
        {
            // A failure still counts as finished, so IsReady does not wait on a missing sprite;
            // nothing is cached.
            this.sprite_count_--;
            Next();
        }

        public void OnSpriteLoadSuccess(Sprite[] sprite_list, System.Object user_data)
        {
            // Null entries in the list are skipped, and each sprite is cached only once.
            this.sprite_count_--;

            if (sprite_list != null)
            {
                foreach (var sprite in sprite_list)
                {
                    if (sprite == null)
                    {
                        continue;
                    }

                    if (this.sprite_cache_.Contains(sprite) == false)
                    {
                        this.sprite_cache_.Add(sprite);
                    }
                }
            }
            Next();
        }

        public bool IsReady()
        {
            // Also true before anything has been requested.
            return this.sprite_count_ == 0;
        }

        void Next()
        {
            // Frees the slot of the load that just ended, then starts at most one queued path,
            // which Load has already counted in sprite_count_.
            this.load_count_--;
            if (this.loading_list_.Count <= 0)
            {
                return;
            }
            string path = loading_list_.Dequeue();
            LoadImplement(path);
        }

        public void LoadAbilityIconSprite(int ability_id, EnumDefine.ASSET_CATEGORY asset_category)
        {
            string path = string.Empty;

            // 現状状態異常IDにしかグループIDが無いので分岐処理がもっと複雑な場合は
            // 今後アビリティのグループIDを増やす、またはアビリティテーブルの方で整列かける、どちらか

            path = AbilityTablePeer.GetAbilityData(ability_id, asset_category).ThumbPath;

            // 状態異常IDが無い
            if (string.IsNullOrEmpty(path) == true)
            {
                // An empty thumb path means there is no icon, so nothing is requested or counted.
                return;
            }
            // Goes through Load, so it is throttled and counted like any other request.
            this.Load(path);
        }

        public void LoadEncountBossEnemyIcon(int map_asset_id)
        {
            // Collects every encounter row for the map, then walks every enemy party each row can
            // lead to.
            List<WorldEnemyEncountTable.WorldEnemyEncountData> world_enemy_list = this.master_data_.WorldEnemyEncountTable.GetAllData.FindAll(x => x.MapAssetId == map_asset_id);
            List<EnemyCharacterTable.EnemyCharacterData> enemy_battle_data = null;
            List<List<EnemyCharacterTable.EnemyCharacterData>> battle_party_array = null;

            foreach (WorldEnemyEncountTable.WorldEnemyEncountData enemy_data in world_enemy_list)
            {
                //敵PTグループIDからバトルデータ取得
                if (enemy_data.Type == 2)
                { //連戦時
                    // Chain battles give several parties from the chain group; other types wrap
                    // their single party in a list, so the loop below handles both the same way.
                    battle_party_array = this.master_data_.GetChainBattlePartyParam(enemy_data.EnemyChainBattleGroup);
                }
                else
                {
                    battle_party_array = new List<List<EnemyCharacterTable.EnemyCharacterData>>();
                    battle_party_array.Add(this.master_data_.GetEnemyPartyParam(enemy_data.WorldEnemyPartyGroup));
                }

                for (int j = 0; j < battle_party_array.Count; ++j)
                {
                    enemy_battle_data = battle_party_array[j];
                    // IDにより、バトルデータがない場合。通るはずがない。ただのNull対策
                    if (enemy_battle_data == null)
                    {
                        continue;
                    }
                    //コマンド選択で使用する100x100サイズの敵アイコンを準備
                    foreach (var enemy_chara_data in enemy_battle_data)
                    {
                        if (string.IsNullOrEmpty(enemy_chara_data.PrefabName) == true)
                        {// 無ければ使わない
                            continue;
                        }
                        // Each enemy character ID is registered and requested only once across all
                        // parties and maps.
                        if (this.encount_enemy_icon_table_.ContainsKey(enemy_chara_data.EnemyCharacterId))
                        {
                            continue;
                        }
                        // Only boss enemies whose delete flag is 0 get an icon.
                        if (enemy_chara_data.BossFlg == 0 || enemy_chara_data.DeleteFlg != 0)
                        {
                            continue;
                        }
                        // The prefab name is stored as the icon path and also used as the load
                        // path.
                        this.encount_enemy_icon_table_.Add(enemy_chara_data.EnemyCharacterId, enemy_chara_data.PrefabName);
                        this.Load(enemy_chara_data.PrefabName);
                    }
                }
            }
        }

        Sprite GetSprite(string path)
        {
            // The sprite manager is keyed by bare file name, so directory and extension are
            // dropped; for example, a path ending in icon_01.png looks up icon_01.
            string file_name_without_path = System.IO.Path.GetFileNameWithoutExtension(path);
            Sprite sprite = this.GetSpriteManager().GetSprite(file_name_without_path);

            return sprite;
        }

        /// <summary>
        /// 状態異常のアイコンを取得する。
        /// </summary>
        /// <param name="ailment_group_id">状態異常グループid</param>
        /// <returns>アイコンスプライト</returns>
        public Sprite GetAilmentIconSprite(int ailment_group_id)
        {
            // Returns null until MasterData has been set.
            if (this.master_data_ == null)
            {
                return null;
            }

            string path = master_data_.GetStatusAilmentGroupIconName(ailment_group_id);
            return GetSprite(path);
        }

        /// <summary>
        /// ジョブのアイコンを取得する
        /// </summary>
        /// <param name="jobid"></param>
        /// <returns>Spriteインスタンス</returns>
        public Sprite GetJobIconSprite(int jobid)
        {
            if (this.master_data_ == null)
            {
                return null;
            }

            // The job data comes from JobTablePeer, not from master_data_; the check above only
            // gates the call.
            JobTable.JobData job_data = JobTablePeer.GetByPrimaryKey(jobid);
            return GetSprite(job_data.ThumbSmallPath);
        }

        /// <summary>
        /// 加護のアイコンを取得する
        /// </summary>
        /// <param name="fid"></param>
        /// <returns>Spriteインスタンス</returns>
        public Sprite GetFaithIconSprite(int fid)
        {
            if (this.master_data_ == null)
            {
                return null;
            }
            FaithTable.FaithData faith_data = FaithTablePeer.GetData(fid);
            return GetSprite(faith_data.SmallThumbPath);
        }

        /// <summary>
        /// ゲスト加護のアイコンを取得する
        /// </summary>
        /// <param name="fid"></param>
        /// <returns>Spriteインスタンス</returns>
        public Sprite GetGuestFaithIconSprite(int fid)
        {
            if (this.master_data_ == null)
            {
                return null;
            }
            FaithGuestTable.FaithGuestData faith_data = FaithGuestTablePeer.GetData(fid);
            return GetSprite(faith_data.SmallThumbPath);
        }

        /// <summary>
        /// アビリティアイコンを取得する
        /// 所持数取得時などに使用する
        /// </summary>
        /// <param name="ability_id"></param>
        /// <returns></returns>
        public Sprite GetAbilityIconSprite(int ability_id, EnumDefine.ASSET_CATEGORY asset_category)
        {
            if (this.master_data_ == null)
            {
                return null;
            }

            // The extension is stripped here and again inside GetSprite, which leaves an already
            // bare name unchanged.
            string ability_name = System.IO.Path.GetFileNameWithoutExtension(AbilityTablePeer.GetAbilityData(ability_id, asset_category).ThumbPath);

            return GetSprite(ability_name);
        }

        public Sprite GetAbilityIndexIconSprite(int index)
        {
            // Built from a fixed prefix plus the index; for example, index 3 looks up
            // tximg_bc_num3.
            string file_path = string.Format("tximg_bc_num{0}", index);
            return GetSprite(file_path);
        }

        public Sprite GetEncountBossEnemyIcon(int enemy_character_id)
        {
            // Only icons registered by LoadEncountBossEnemyIcon are found; any other ID returns
            // null even if the sprite exists.
            if (this.encount_enemy_icon_table_.ContainsKey(enemy_character_id) == false)
            {
                return null;
            }

            string path = this.encount_enemy_icon_table_[enemy_character_id];

            string file_name_without_path = System.IO.Path.GetFileNameWithoutExtension(path);
            Sprite sprite = this.GetSpriteManager().GetSprite(file_name_without_path);

            return sprite;
        }
    }
}
