/*
 * Holds the game's master-data tables as settable properties and answers lookups over them. Each
 * lookup is a linear scan of a table's row list that takes the first match, and most lookups
 * return a freshly built default row instead of null on a miss. Quest progress runs through three
 * levels: world, area and dungeon. A dungeon is selectable once its prerequisite dungeon is
 * cleared, and an area or world counts as cleared when its selectable dungeons or its areas all
 * are. Clear records come from the container handed over by InitializeQuest, which must run before
 * any clear check reaches a real dungeon. Enemy lookups walk from map encounters to party groups,
 * characters and models, and dungeon challenge conditions are scored against the current
 * character, its equipment and the user rank.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// マスターデータを管理する
    /// </summary>
    public class CpMasterData
    {
        /// <summary>
        /// 世界： イベントワールド
        /// </summary>
        public static readonly int kEventWorldId;

        /// <summary>
        /// 通常のダンジョンの進行状況ID
        /// </summary>
        public static readonly int kNormalQuestDungeonProgressId = 0;

        /// <summary>
        /// ダンジョンクリア状態コンテナ
        /// ダンジョンの連戦/クリアの判定に使う
        /// </summary>
        private CpDungeonClearContainer dungeon_clear_container_;

        /// <summary>
        /// テーブルデータ群のプロパティ
        /// </summary>
        public AbilityTable AbilityTable {
            // Every table here is a plain auto-property with a public setter, so each one stays
            // null until it is assigned from outside this class. Only the status-ailment lookups
            // and the key-based sound lookups test for a missing table. Every other method in the
            // class dereferences its table directly, so that table has to be assigned before the
            // method is called.
            get;
            set;
        }
        public AbilityPassiveTable AbilityPassiveTable {
            get;
            set;
        }
        public AbilityCommandTable AbilityCommandTable {
            get;
            set;
        }
        public AbilityStatusTable AbilityStatusTable {
            get;
            set;
        }
        public AbilityPassiveStatusTable AbilityPassiveStatusTable {
            get;
            set;
        }
        public AbilityCommandStatusTable AbilityCommandStatusTable {
            get;
            set;
        }
        public AbilityLevelTable AbilityLevelTable {
            get;
            set;
        }
        public AbilityRiseLevelTable AbilityRiseLevelTable {
            get;
            set;
        }
        public AbilityInstallTable AbilityInstallTable {
            get;
            set;
        }
        public AbilityTargetTypeTable AbilityTargetTypeTable {
            get;
            set;
        }
        public AbilityAttackActionTypeTable AbilityAttackActionTypeTable {
            get;
            set;
        }
        public AbilityActionGroupTable AbilityActionGroupTable {
            get;
            set;
        }
        public AbilityActionTable AbilityActionTable {
            get;
            set;
        }
        public AdvEffectTable AdvEffectTable {
            get;
            set;
        }
        public AdvImageTable AdvImageTable {
            get;
            set;
        }
        public AdvMotionTable AdvMotionTable {
            get;
            set;
        }
        public AfterNoticeTable AfterNoticeTable {
            get;
            set;
        }
        public AgreementTable AgreementTable {
            get;
            set;
        }
        /// <summary>
        /// Read by GetBgmUriPath and GetBgmFileName, which look rows up by string key and skip rows
        /// whose boolean DeleteFlg is set.
        /// </summary>
        public AllBgmTable AllBgmTable {
            get;
            set;
        }
        /// <summary>
        /// Read by GetSeUriPath and GetSeFileName, which look rows up by SeKey and skip rows whose
        /// DeleteFlg is set.
        /// </summary>
        public AllSeTable AllSeTable {
            get;
            set;
        }
        public AssetCategoryTable AssetCategoryTable {
            get;
            set;
        }
        public BannerTable BannerTable {
            get;
            set;
        }
        public BattleCommonEffectTable BattleCommonEffectTable {
            get;
            set;
        }
        public BattleDamageStateEffectTable BattleDamageStateEffectTable {
            get;
            set;
        }
        public BattleEventEnemyTable BattleEventEnemyTable {
            get;
            set;
        }
        public BattleSystemPathTable BattleSystemPathTable {
            get;
            set;
        }
        public BattleSystemMessageTable BattleSystemMessageTable {
            get;
            set;
        }
        /// <summary>
        /// Read by GetBgmInfo, which looks rows up by numeric BgmId and treats a nonzero
        /// delete_flg_ as a removed row.
        /// </summary>
        public BgmTable BgmTable {
            get;
            set;
        }
        public ChatEmoTable ChatEmoTable {
            get;
            set;
        }
        public ChatMessageTable ChatMessageTable {
            get;
            set;
        }
        public ConstantNumberTable ConstantNumberTable {
            get;
            set;
        }
        public CopyrightTable CopyrightTable {
            get;
            set;
        }
        public DisenablePostGlowDeviceTable DisenablePostGlowDeviceTable {
            get;
            set;
        }
        /// <summary>
        /// Each row links a chain group to one enemy party group. GetChainBattlePartyParam and
        /// GetChainBattleEnemyParty produce one inner list per matching row, in table order.
        /// </summary>
        public EnemyChainBattleTable EnemyChainBattleTable {
            get;
            set;
        }
        /// <summary>
        /// Characters are reached from party rows through EnemyCharacterId, and from there to
        /// ModelEnemyTable through EnemyModel.
        /// </summary>
        public EnemyCharacterTable EnemyCharacterTable {
            get;
            set;
        }
        public EnemyKindTable EnemyKindTable {
            get;
            set;
        }
        public EnemyAbilityTable EnemyAbilityTable {
            get;
            set;
        }
        public EnemyTypeTable EnemyTypeTable {
            get;
            set;
        }
        public EquipmentLimitbreakTable EquipmentLimitbreakTable {
            get;
            set;
        }
        public EquipmentLimitbreakLvTable EquipmentLimitbreakLvTable {
            get;
            set;
        }
        public EquipmentTable EquipmentTable {
            get;
            set;
        }
        public EquipmentElementTable EquipmentElementTable {
            get;
            set;
        }
        public EquipmentInstallTable EquipmentInstallTable {
            get;
            set;
        }
        public EventFlagTable EventFlagTable {
            get;
            set;
        }
        public EventPointTable EventPointTable {
            get;
            set;
        }
        public ExperienceTable ExperienceTable {
            get;
            set;
        }
        public FundsSettlementTable FundsSettlementTable {
            get;
            set;
        }
        public HelpTable HelpTable {
            get;
            set;
        }
        public JobAbilityTable JobAbilityTable {
            get;
            set;
        }
        public JobStatusTypeDetailTable JobStatusTypeDetailTable {
            get;
            set;
        }
        public JobStatusTypeTable JobStatusTypeTable {
            get;
            set;
        }
        public JobTable JobTable {
            get;
            set;
        }
        public JobCategoryTable JobCategoryTable {
            get;
            set;
        }
        public MapAssetTable MapAssetTable {
            get;
            set;
        }
        public MaterialTable MaterialTable {
            get;
            set;
        }
        public GachaTicketTable GachaTicketTable {
            get;
            set;
        }
        public ItemExchangeMaterialTable ItemExchangeMaterialTable {
            get;
            set;
        }
        public ModelEnemyTable ModelEnemyTable {
            get;
            set;
        }
        public ModelEquipmentTable ModelEquipmentTable {
            get;
            set;
        }
        public ModelFieldTribeHairTable ModelFieldTribeHairTable {
            get;
            set;
        }
        public ModelFieldTribeTable ModelFieldTribeTable {
            get;
            set;
        }
        public ModelSymbolTable ModelSymbolTable {
            get;
            set;
        }
        public ModelTribeHairTable ModelTribeHairTable {
            get;
            set;
        }
        public ModelTribeTable ModelTribeTable {
            get;
            set;
        }
        public NpcTable NpcTable {
            get;
            set;
        }
        public SkydomeTable SkydomeTable {
            get;
            set;
        }
        public ScoutMessageTable ScoutMessageTable {
            get;
            set;
        }
        public SpecifiedCommercialTable SpecifiedCommercialTable {
            get;
            set;
        }
        /// <summary>
        /// Searched by GetStatusAilmentData, the only reader in this class, which tolerates the
        /// property being null.
        /// </summary>
        public StatusAilmentTable StatusAilmentTable {
            get;
            set;
        }
        public StatusAilmentGroupTable StatusAilmentGroupTable {
            get;
            set;
        }
        public TipsTable TipsTable {
            get;
            set;
        }
        public TreasureboxTable TreasureboxTable {
            get;
            set;
        }
        public TribePresetTable TribePresetTable {
            get;
            set;
        }
        public TribeSurfaceTable TribeSurfaceTable {
            get;
            set;
        }
        public TribeTable TribeTable {
            get;
            set;
        }
        public TutorialCharaTable TutorialCharaTable {
            get;
            set;
        }
        public TutorialPopupTable TutorialPopupTable {
            get;
            set;
        }
        /// <summary>
        /// Filtered by AssetCategoryId and Level in GetUserEnhanceInfoAtUserRankOrLess.
        /// GetMaxLevelInUserEnhanceTable needs at least one row, because Max over an empty int
        /// sequence throws InvalidOperationException.
        /// </summary>
        public UserEnhanceTable UserEnhanceTable {
            get;
            set;
        }
        /// <summary>
        /// Read through its AllData member, not GetAllData, by GetWorldAreaDataList, and every area
        /// query in this class goes through that method.
        /// </summary>
        public WorldAreaTable WorldAreaTable {
            get;
            set;
        }
        public WorldDungeonRewardTable WorldDungeonRewardTable {
            get;
            set;
        }
        /// <summary>
        /// Source of every dungeon query through GetWorldDungeonDataList. The
        /// PrerequisiteWorldDungeonId of each row drives all selectability and unlock checks.
        /// </summary>
        public WorldDungeonTable WorldDungeonTable {
            get;
            set;
        }
        public WorldDungeonWinningTable WorldDungeonWinningTable {
            get;
            set;
        }
        /// <summary>
        /// Rows tie a MapAssetId to a WorldEnemyPartyGroup and are the starting point of the
        /// map-level enemy searches.
        /// </summary>
        public WorldEnemyEncountTable WorldEnemyEncountTable {
            get;
            set;
        }
        /// <summary>
        /// GetEnemyPartyParam matches rows on the world_enemy_party_group_ member, while the other
        /// methods here match on WorldEnemyPartyGroup.
        /// </summary>
        public WorldEnemyPartyTable WorldEnemyPartyTable {
            get;
            set;
        }
        /// <summary>
        /// Every world query starts from this table through GetWorldDataList.
        /// </summary>
        public WorldTable WorldTable {
            get;
            set;
        }
        public RestrictionTable RestrictionTable {
            get;
            set;
        }
        public FusionEventTable FusionEventTable {
            get;
            set;
        }
        public GmpolicyTable GmpolicyTable {
            get;
            set;
        }
        public CreditTable CreditTable {
            get;
            set;
        }
        public HomeAssetTable HomeAssetTable {
            get;
            set;
        }
        public ReportKindTable ReportKindTable {
            get;
            set;
        }
        public UnlockHelpTable UnlockHelpTable {
            get;
            set;
        }
        public MeripoConsumeTable MeripoConsumeTable {
            get;
            set;
        }
        public RecoveryMedicineTable RecoveryMedicineTable {
            get;
            set;
        }
        public TextJaJpTable TextJaJpTable {
            get;
            set;
        }
        public GroupRecruitmentTypeTable GroupRecruitmentTypeTable {
            get;
            set;
        }
        public GroupMemberAuthorityTable GroupMemberAuthorityTable {
            get;
            set;
        }
        public GroupJoinTypeTable GroupJoinTypeTable {
            get;
            set;
        }
        public GuildMoodTypeTable GuildMoodTypeTable {
            get;
            set;
        }
        public RisePatternTable RisePatternTable {
            get;
            set;
        }
        /// <summary>
        /// Holds a SpecialEffectsResponse rather than a table type like its neighbours.
        /// </summary>
        public SpecialEffectsResponse EquipmentSpecialEffectsData {
            get;
            set;
        }
        public FaithTable FaithTable {
            get;
            set;
        }
        public FaithModelTable FaithModelTable {
            get;
            set;
        }
        public FaithTypeTable FaithTypeTable {
            get;
            set;
        }
        public FaithBasicGrowthTable FaithBasicGrowthTable {
            get;
            set;
        }
        public FaithCorrectionFactorTable FaithCorrectionFactorTable {
            get;
            set;
        }
        public FaithRoleTable FaithRoleTable {
            get;
            set;
        }
        public FaithRoleInstallTable FaithRoleInstallTable {
            get;
            set;
        }
        public FaithAbilityTable FaithAbilityTable {
            get;
            set;
        }
        public FaithGuestTable FaithGuestTable {
            get;
            set;
        }
        public FaithLimitbreakTable FaithLimitbreakTable {
            get;
            set;
        }
        public RaidDetailTable RaidDetailTable {
            get;
            set;
        }
        public EquipmentKindTable EquipmentKindTable {
            get;
            set;
        }
        public BannerHomeTable BannerHomeTable {
            get;
            set;
        }
        public UserExperienceTable UserExperienceTable {
            get;
            set;
        }
        public SnsShareMessageTable SnsShareMessageTable {
            get;
            set;
        }
        public ShopTable ShopTable {
            get;
            set;
        }
        public NetherBeastPageTable NetherBeastPageTable {
            get;
            set;
        }
        public LoginBonusTable LoginBonusTable {
            get;
            set;
        }
        public LoginBonusDetailTable LoginBonusDetailTable {
            get;
            set;
        }
        public JobWinningConditionTable JobWinningConditionTable {
            get;
            set;
        }
        public JobEquipmentTable JobEquipmentTable {
            get;
            set;
        }
        public ItemDropTable ItemDropTable {
            get;
            set;
        }
        public GemBonusTable GemBonusTable {
            get;
            set;
        }
        public GachaThemeTable GachaThemeTable {
            get;
            set;
        }
        public GachaTable GachaTable {
            get;
            set;
        }
        public GachaPageTable GachaPageTable {
            get;
            set;
        }
        public FriendInviteTable FriendInviteTable {
            get;
            set;
        }
        public FriendInviteRewardTable FriendInviteRewardTable {
            get;
            set;
        }
        public EventWorldEnemyTable EventWorldEnemyTable {
            get;
            set;
        }
        public EquipmentEvolutionTable EquipmentEvolutionTable {
            get;
            set;
        }
        public EquipmentEvolutionItemTable EquipmentEvolutionItemTable {
            get;
            set;
        }
        public EnemyPickupTable EnemyPickupTable {
            get;
            set;
        }
        public DescentScheduleTable DescentScheduleTable {
            get;
            set;
        }
        public CampaignTable CampaignTable {
            get;
            set;
        }
        public AbilityTypeTable AbilityTypeTable {
            get;
            set;
        }
        public AbilityRangeTypeTable AbilityRangeTypeTable {
            get;
            set;
        }
        public AbilityInheritanceTable AbilityInheritanceTable {
            get;
            set;
        }
        public AbilityCommandTypeTable AbilityCommandTypeTable {
            get;
            set;
        }
        public AbilityActionTypeTable AbilityActionTypeTable {
            get;
            set;
        }
        /// <summary>
        /// Read by GetDungeonConditionList, which copies the matching rows into new
        /// DungeonCondition objects.
        /// </summary>
        public WorldDungeonConditionsTable WorldDungeonConditionsTable {
            get;
            set;
        }

        /// <summary>
        /// 状態異常IDを指定して状態異常データを取得する
        /// </summary>
        /// <param name="statusid">状態異常ID</param>
        /// <returns></returns>
        public StatusAilmentTable.StatusAilmentData GetStatusAilmentData(int statusid)
        {
            // The list is only fetched when the table is assigned, so Find never runs on a null
            // table.
            List<StatusAilmentTable.StatusAilmentData> table = null;
            StatusAilmentTable.StatusAilmentData retval = new StatusAilmentTable.StatusAilmentData();
            if (this.StatusAilmentTable != null) {
                // Find returns the first row with a matching id, so with duplicate ids the
                // earliest row in table order wins.
                table = StatusAilmentTable.GetAllData;
                // An id that is not in the table also returns a new empty entry. If the table is
                // not loaded, a new empty entry is returned instead of null.
                retval = table.Find(x => x.status_ailment_id_ == statusid) ?? retval;
            }
            
            return retval;
        }

        /// <summary>
        /// 状態異常グループIDを指定して状態異常グループデータを取得する
        /// </summary>
        /// <param name="groupid">状態異常グループID</param>
        /// <returns></returns>
        public StatusAilmentGroupTable.StatusAilmentGroupData GetStatusAilmentGroupData(int groupid)
        {
            List<StatusAilmentGroupTable.StatusAilmentGroupData> table = null;
            // Because this object is the fallback, the method never returns null, and
            // GetStatusAilmentGroupIconPath relies on always getting an object back.
            StatusAilmentGroupTable.StatusAilmentGroupData retval = new StatusAilmentGroupTable.StatusAilmentGroupData();
            if (this.StatusAilmentGroupTable != null)
            {
                table = StatusAilmentGroupTable.GetAllData;
                // A group id that is not in the table also returns a new empty entry. If the
                // table is not loaded, a new empty entry is returned.
                retval = table.Find(x => x.status_ailment_group_id_ == groupid) ?? retval;
            }

            return retval;
        }

        public string GetStatusAilmentGroupIconPath(int groupid)
        {
            // GetStatusAilmentGroupData always hands back an object, so for an unknown group the
            // path comes from a default-constructed group row.
            StatusAilmentGroupTable.StatusAilmentGroupData data = GetStatusAilmentGroupData(groupid);
            if (data == null) {
                return string.Empty;    
            }
            // IconPath is turned into text with ToString, and that text is what
            // GetStatusAilmentGroupIconName trims.
            return data.IconPath.ToString();
        }

        public string GetStatusAilmentGroupIconName(int groupid)
        {
            // Reuses the path lookup, so the same fallback rules apply, and an empty path gives an
            // empty name without being passed to Path.
            string path = GetStatusAilmentGroupIconPath(groupid);
            if (string.IsNullOrEmpty(path)) {
                return string.Empty;
            }

            // Drops the directories and only the last extension, e.g. "ui/ailment/poison.png"
            // becomes "poison" and "a.b.png" becomes "a.b".
            return Path.GetFileNameWithoutExtension(path);
        }
        
        /// <summary>
        /// BGMのURIを返します。
        /// </summary>
        /// <param name="key">BGMキー(名称)</param>
        /// <returns>BGMのURI</returns>
        public string GetBgmUriPath(string key) {
            // A missing table is treated like a missing key: both give an empty string, so callers
            // cannot tell the two apart.
            if (AllBgmTable == null) return string.Empty;
            // Rows flagged deleted are skipped. If a key appears on a deleted row and on a live
            // row, the live one is used, and among several live rows the first in table order
            // wins.
            var target = AllBgmTable.GetAllData.Find(bgm => bgm.BgmKey == key && bgm.DeleteFlg == false);
            if (target == null) return string.Empty;
            return target.BgmPath;
        }

        /// <summary>
        /// BGMのファイル名を返します。
        /// </summary>
        /// <param name="key">BGMキー(名称)</param>
        /// <returns>BGMのファイル名</returns>
        public string GetBgmFileName(string key) {
            // Same search as GetBgmUriPath but returning Filename. The two results stay paired
            // because both apply the identical key and DeleteFlg test.
            if (AllBgmTable == null) return string.Empty;
            var target = AllBgmTable.GetAllData.Find(bgm => bgm.BgmKey == key && bgm.DeleteFlg == false);
            if (target == null) return string.Empty;
            return target.Filename;
        }

        /// <summary>
        /// SEのURIを取得
        /// </summary>
        /// <param name="key">SEキー(名称)</param>
        /// <returns>SEのURI</returns>
        public string GetSeUriPath(string key) {
            // Mirrors the BGM lookups over AllSeTable, keyed by SeKey, with the same empty-string
            // result for a missing table or key.
            if (AllSeTable == null) return string.Empty;
            var target = AllSeTable.GetAllData.Find(se => se.SeKey == key && se.DeleteFlg == false);
            if (target == null) return string.Empty;
            return target.SePath;
        }

        /// <summary>
        /// SEのファイル名を取得
        /// </summary>
        /// <param name="key">SEキー(名称)</param>
        /// <returns>SEのファイル名</returns>
        public string GetSeFileName(string key) {
            // Same search as GetSeUriPath but returning the row's Filename instead of SePath.
            if (AllSeTable == null) return string.Empty;
            var target = AllSeTable.GetAllData.Find(se => se.SeKey == key && se.DeleteFlg == false);
            if (target == null) return string.Empty;
            return target.Filename;
        }

        /// <summary>
        /// BGMの情報を返します。
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>BGMの情報</returns>
        public BgmTable.BgmData GetBgmInfo(int id)
        {
            List<BgmTable.BgmData> table;
            // Unlike the key-based sound lookups there is no null check here, so BgmTable must be
            // assigned before any of the four BGM-name getters are used.
            table = this.BgmTable.GetAllData;

            for (int i = 0; i < table.Count; i++) {
                // Deletion is an int flag on these rows, with 0 meaning live, whereas the
                // key-based lookups test the boolean DeleteFlg of AllBgmTable rows.
                if (table[i].BgmId == id && table[i].delete_flg_ == 0) {
                    return table[i];
                }
            }

            // An unknown or deleted id yields a fresh BgmData, so GetFieldBgmName and its siblings
            // read the fields of a default row instead of failing on null.
            return new BgmTable.BgmData();
        }

        /// <summary>
        /// 引数で渡したIDを参照しその日のフィールドBGMを返却
        /// </summary>
        /// <param name="id">ID(フィールドId)を受け取る</param>
        /// <returns>FIELD名</returns>
        public string GetFieldBgmName(int id)
        {
            BgmTable.BgmData bgmdata;
            // One GetBgmInfo lookup per call. The four getters differ only in which column of the
            // same row they return.
            bgmdata = GetBgmInfo(id);
            return bgmdata.FieldBgm;
        }
        /// <summary>
        /// 引数で渡したIDを参照し対象キャラ前提とした戦闘BGMを返却
        /// </summary>
        /// <param name="id">ID(フィールドId)を受け取る</param>
        /// <returns>対象キャラ前提とした戦闘BGM</returns>
        public string GetBattleBgmName(int id)
        {
            BgmTable.BgmData bgmdata;
            bgmdata = GetBgmInfo(id);
            // Same row as GetFieldBgmName, read from the BattleBgm column.
            return bgmdata.BattleBgm;
        }

        /// <summary>
        /// 引数で渡したIDを参照し対象キャラ前提としたNM戦BGMを返却
        /// </summary>
        /// <param name="id">ID(フィールドId)を受け取る</param>
        /// <returns>対象キャラ前提としたNM戦BGM</returns>
        public string GetNMBgmName(int id)
        {
            BgmTable.BgmData bgmdata;
            bgmdata = GetBgmInfo(id);
            // Same row again, read from the NmBgm column.
            return bgmdata.NmBgm;
        }
        /// <summary>
        /// 引数で渡したIDを参照し対象キャラ前提としたボス戦BGMを返却
        /// </summary>
        /// <param name="id">ID(フィールドId)を受け取る</param>
        /// <returns>対象キャラ前提としたボス戦BGM</returns>
        public string GetBossBgmName(int id)
        {
            BgmTable.BgmData bgmdata;
            bgmdata = GetBgmInfo(id);
            // Same row again, read from the BossBgm column.
            return bgmdata.BossBgm;
        }

        /// <summary>
        /// 連戦用のエネミーパーティ情報セット
        /// </summary>
        /// <param name="chain_group_id">連戦IDが一致する</param>
        /// <returns>chain_group_id一致するパーティ情報</returns>
        public List<List<EnemyCharacterTable.EnemyCharacterData>> GetChainBattlePartyParam(int chain_group_id)
        {
            // The outer list gets one entry per chain row of the group, in table order, and stays
            // empty for an unknown group.
            List<List<EnemyCharacterTable.EnemyCharacterData>> retval =
                new List<List<EnemyCharacterTable.EnemyCharacterData>>();

            // List.FindAll returns an empty list, not null, when nothing matches, so for an
            // unknown group the loop runs zero times.
            List<EnemyChainBattleTable.EnemyChainBattleData> chain_data =
                this.EnemyChainBattleTable.GetAllData.FindAll(x => x.EnemyChainBattleGroup == chain_group_id);

            if (chain_data == null) {
                return retval;
            }

            for (int i = 0; i < chain_data.Count; i++) {
                // Each chain row's party group is resolved to enemy characters. A party group
                // without rows still adds an empty inner list, so positions stay aligned with the
                // chain rows.
                retval.Add(GetEnemyPartyParam(chain_data[i].WorldEnemyPartyGroup));
            }

            return retval;
        }

        /// <summary>
        /// パーティ情報(エネミー)
        /// </summary>
        /// <param name="party_group_id">party_group_id一致するパーティ情報</param>
        /// <returns></returns>
        public List<EnemyCharacterTable.EnemyCharacterData> GetEnemyPartyParam(int party_group_id)
        {
            // Keeps every row of the party group in table order, matched on the
            // world_enemy_party_group_ member.
            List<WorldEnemyPartyTable.WorldEnemyPartyData> party =
                this.WorldEnemyPartyTable.GetAllData.FindAll(x => x.world_enemy_party_group_ == party_group_id);

            if (party == null) {
                return null;
            }

            // The result follows the order of the party rows.
            List<EnemyCharacterTable.EnemyCharacterData> enemy_param = new List<EnemyCharacterTable.EnemyCharacterData>();
            for (int i = 0; i < party.Count; i++) {
                // Each party row costs a full scan of EnemyCharacterTable, and the first character
                // with the id is used.
                EnemyCharacterTable.EnemyCharacterData data = 
                    this.EnemyCharacterTable.GetAllData.Find( x => x.EnemyCharacterId == party[i].EnemyCharacterId );
                // Rows that point at a character id absent from the table are dropped, so the
                // result can be shorter than the party. For example, a group of three rows with
                // one unknown id yields two characters.
                if (data == null) {
                    continue;
                }

                // A character listed twice in the party is added twice.
                enemy_param.Add(data);
            }

            return enemy_param;
        }

        /// <summary>
        /// 挑戦するダンジョンのエネミーモデルを返却
        /// </summary>
        /// <param name="party_group_id">連戦ID一致するパーティ情報</param>
        /// <returns>エネミーモデルのリスト</returns>
        public List<ModelEnemyTable.ModelEnemyData> GetEnemyPartyModel(int party_group_id)
        {
            List<EnemyCharacterTable.EnemyCharacterData> party = GetEnemyPartyParam(party_group_id);
            List<ModelEnemyTable.ModelEnemyData> enemy_model = new List<ModelEnemyTable.ModelEnemyData>();
            // One model slot is added per resolved character, in the same order as
            // GetEnemyPartyParam returns them.
            for (int i = 0; i < party.Count; i++) {
                // Find gives null when no model has that ModelId, and the null is still added. The
                // list therefore keeps one slot per character, and callers must allow null
                // entries.
                enemy_model.Add(this.ModelEnemyTable.GetAllData.Find(x => x.ModelId == party[i].EnemyModel));
            }

            return enemy_model;
        }

        /// <summary>
        /// ヘッダーで指定するパーティ情報
        /// </summary>
        /// <param name="chain_group_id">enemy_chain_battle.chain_group_id 連戦IDから敵IDを検索して返す</param>
        /// <returns>返却するキャラクタIDリスト</returns>
        public List<List<WorldEnemyPartyTable.WorldEnemyPartyData>> GetChainBattleEnemyParty(int chain_group_id)
        {
            // Unlike GetChainBattlePartyParam, this returns the raw party rows rather than
            // resolved characters, as one inner list per chain row.
            List<List<WorldEnemyPartyTable.WorldEnemyPartyData>> retval = 
                new List<List<WorldEnemyPartyTable.WorldEnemyPartyData>>();

            // Chain rows are matched on EnemyChainBattleGroup and kept in table order.
            var chain_group = this.EnemyChainBattleTable.GetAllData.FindAll(x=> x.EnemyChainBattleGroup == chain_group_id);
		    foreach (var chain_data in chain_group) {
                // Party rows are matched on WorldEnemyPartyGroup. A group with no rows still adds
                // an empty inner list.
                retval.Add(this.WorldEnemyPartyTable.GetAllData.FindAll(
                    enemy_party_data => enemy_party_data.WorldEnemyPartyGroup == chain_data.WorldEnemyPartyGroup));
		    }

            return retval;
        }

        /// <summary>
        /// 対象のマップから出現し得るエネミーデータを抽出
        /// </summary>
        /// <param name="map_asset_id">マップアセットID</param>
		public List<WorldEnemyEncountTable.WorldEnemyEncountData> GetWorldEnemyEncountData( int map_asset_id ){
			// FindAll already returns an empty list on no match, so callers always get a list they
			// can iterate.
			return this.WorldEnemyEncountTable.GetAllData.FindAll(
				data => data.MapAssetId == map_asset_id ) ?? new List<WorldEnemyEncountTable.WorldEnemyEncountData>();
		}

		/// <summary>
		/// 該当するパーティグループに属する敵パーティを返す
		/// </summary>
		/// <param name="party_group">パーティグループ</param>
		public List<WorldEnemyPartyTable.WorldEnemyPartyData> GetWorldEnemyPartyData( int party_group ){
			// Same pattern for the party rows of one group, kept in table order.
			return this.WorldEnemyPartyTable.GetAllData.FindAll(
				data => data.WorldEnemyPartyGroup == party_group ) ?? new List<WorldEnemyPartyTable.WorldEnemyPartyData>();
		}

		/// <summary>
		/// 該当するキャラクターのデータを返す
		/// </summary>
		/// <param name="character_id">キャラクターID</param>
		public List<EnemyCharacterTable.EnemyCharacterData> GetEnemyCharacterData( int character_id ){
			// Every row carrying the id comes back as a list, and both GetDungeonEnemyHighLv and
			// GetRaidBossEnemyData scan the whole list.
			return this.EnemyCharacterTable.GetAllData.FindAll(
				data => data.EnemyCharacterId == character_id ) ?? new List<EnemyCharacterTable.EnemyCharacterData>();
		}
		
		/// <summary>
		/// 対象のマップIDを指定し、そこに出現する敵キャラクターのレベルの最大値を返す
		/// </summary>
		/// <returns>特定IDが出現する最大のレベルを返す</returns>
		public int GetDungeonEnemyHighLv(int map_asset_id)
		{
			// Starting at 1 sets the floor of the result: a map with no encounters, or whose
			// enemies are all below level 1, reports 1.
			int lv = 1;
            // Walks the map's encounter rows, then every party row of each encounter's group, then
            // every character row of each party member. For example, parties holding characters of
            // levels 4, 9 and 6 give 9.
            var mapwdlist = this.GetWorldEnemyEncountData(map_asset_id);
            foreach (var data in mapwdlist){
				var partygroup = this.GetWorldEnemyPartyData(data.WorldEnemyPartyGroup);
				foreach (var partydata in partygroup) {
					var characterdata = this.GetEnemyCharacterData(partydata.EnemyCharacterId);
					//マップデータ内のEnemyモデル使用しているキャラクターテーブルの中で一番大きいレベルを格納
					characterdata.ForEach(chara_data => { if(lv < chara_data.Level) lv = chara_data.Level; }
					);
				}
			}

			return lv;

        }
		/// <summary>
		/// 指定したIDのマップに出現するNMボスを返す
		/// </summary>
		/// <param name="map_asset_id"></param>
		/// <returns>NMボスのキャラクター情報</returns>
		public EnemyCharacterTable.EnemyCharacterData GetRaidBossEnemyData( int map_asset_id ){
			// Walks the same encounter, party and character chain as GetDungeonEnemyHighLv,
			// building a character list for each party row it visits.
			var mapwdlist = this.GetWorldEnemyEncountData(map_asset_id);
            foreach (var data in mapwdlist){
				var partygroup = this.GetWorldEnemyPartyData(data.WorldEnemyPartyGroup);
				foreach (var partydata in partygroup) {
					var characterdata = this.GetEnemyCharacterData(partydata.EnemyCharacterId);
					// Only characters whose NmFlg is RAIDBOSS count. The first match in encounter and
					// then party order is returned.
					var nmBossData = characterdata.Find(data_ => data_.NmFlg == (int)EnumDefine.ENEMY_TYPE.RAIDBOSS);
					if (nmBossData != null) {
						return nmBossData;
					}
				}
			}

			// A map without a raid boss yields a default character row, never null, so callers
			// must inspect its fields to tell that case apart.
			return new EnemyCharacterTable.EnemyCharacterData();
        }

		/// <summary>
		/// 装備IDを引数に取りテーブルから装備情報を取得する
		/// </summary>
		/// <returns>装備情報</returns>
		/// <param name="equipment_id">装備ID</param>
        public EquipmentTable.EquipmentData GetEquipmentInfoAtEquipmentId( int equipment_id)
		{
			// Linear scan in table order, and the first row whose EquipmentId equals the argument
			// is returned.
			foreach (var data in this.EquipmentTable.GetAllData) {
				if (equipment_id == data.EquipmentId) {
					return data;
				}
			}

			// Unknown ids give a default EquipmentData rather than null.
			return new EquipmentTable.EquipmentData();
		}

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="user_info"></param>
		public void InitializeQuest(CpUserInfo user_info)
		{
            // Stores the user's dungeon clear container in the field that CheckClearedDungeon
            // consults. Until this runs, that field is null, and any clear check on a dungeon that
            // is neither id 0 nor a lobby dungeon dereferences it. It is only assigned here, so
            // this call has to be repeated when another CpUserInfo becomes current.
            this.dungeon_clear_container_ = user_info.DungeonClearContainer;
		}
        /// <summary>
        /// 指定エリア内でクリアしていない最新のワールドデータリストを取得する
        /// </summary>
        /// <param name="world_data_list">ワールドデータリスト</param>
        /// <returns>指定エリア内でクリアしていない最新のワールドデータリスト</returns>
        public List<WorldTable.WorldData> FilterNewestWorldDataList(List<WorldTable.WorldData> world_data_list, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Keeps the worlds not yet fully cleared within the category, in input order, so
            // "newest" means still open. The category is passed on so that only that category's
            // areas are counted.
            return world_data_list.Where(world_data => CheckClearedWorld(world_data.WorldId, area_category_type) == false).ToList();
        }

        /// <summary>
        /// 指定エリア内でクリアしていない最新のワールドエリアデータリストを取得する
        /// </summary>
        /// <param name="world_area_data_list">ワールドエリアデータリスト</param>
        /// <returns>指定エリア内でクリアしていない最新のワールドエリアデータリスト</returns>
        public List<WorldAreaTable.WorldAreaData> FilterNewestWorldAreaDataList(List<WorldAreaTable.WorldAreaData> world_area_data_list)
        {
            // Uses the one-argument CheckClearedArea, under which an area with no selectable
            // dungeons counts as not cleared and is therefore kept.
            return world_area_data_list.Where(area_data => CheckClearedArea(area_data.WorldAreaId) == false).ToList();
        }

        /// <summary>
        /// 指定エリア内でクリアしていない最新のダンジョンデータリストを取得する
        /// </summary>
        /// <param name="world_dungeon_data_list">ダンジョンデータリスト</param>
        /// <returns>指定エリア内でクリアしていない最新のダンジョンデータリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> FilterNewestWorldDungeonDataList(List<WorldDungeonTable.WorldDungeonData> world_dungeon_data_list)
        {
            // Dungeon id 0 and lobby dungeons always count as cleared, so this filter always
            // removes them.
            return world_dungeon_data_list.Where(dungeon_data => CheckClearedDungeon(dungeon_data.WorldDungeonId) == false).ToList();
        }

        /// <summary>
        /// 指定エリア内でクリアしていない最新のワールドデータリストを取得する
        /// </summary>
        /// <param name="area_category_type">エリアのカテゴリ</param>
        /// <returns>指定エリア内でクリアしていない最新のワールドデータリスト</returns>
        public List<WorldTable.WorldData> GetNewestWorldDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Two passes: first the worlds with at least one selectable area of the category, then
            // those not fully cleared in it.
            return FilterNewestWorldDataList(GetSelectableWorldDataList(area_category_type), area_category_type);
        }

        /// <summary>
        /// 指定エリア内でクリアしていない最新のワールドエリアデータリストを取得する
        /// </summary>
        /// <param name="area_category_type">エリアのカテゴリ</param>
        /// <returns>指定エリア内でクリアしていない最新のワールドエリアデータリスト</returns>
        public List<WorldAreaTable.WorldAreaData> GetNewestWorldAreaDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Selectable areas of the category across all worlds, minus those the one-argument
            // clear check reports as cleared.
            return FilterNewestWorldAreaDataList(GetSelectableWorldAreaDataList(area_category_type));
        }

        /// <summary>
        /// 指定エリア内でクリアしていない最新のワールドエリアデータリストを取得する
        /// </summary>
        /// <param name="area_category_type"></param>
        /// <param name="world_id"></param>
        /// <returns></returns>
        public List<WorldAreaTable.WorldAreaData> GetNewestWorldAreaDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type,int world_id)
        {
            // Same as the overload above but limited to one world, which is filtered by WorldId
            // before the selectability checks run.
            return FilterNewestWorldAreaDataList(GetSelectableWorldAreaDataList(area_category_type,world_id));
        }

        /// <summary>
        /// 指定エリア内でクリアしていない最新のワールドダンジョンデータリストを取得する
        /// </summary>
        /// <param name="world_area_id">取得したいエリアのID</param>
        /// <returns> 指定エリア内でクリアしていない最新のダンジョンデータリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> GetNewestWorldDungeonDataList(int world_area_id,
            EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE area_dungeon_selectable_type)
        {
            // Selectable dungeons of the area under the given selectable type, minus the cleared
            // ones.
            return FilterNewestWorldDungeonDataList(GetSelectableWorldDungeonDataList(world_area_id,area_dungeon_selectable_type));
        }

        /// <summary>
        /// クリアしているワールドデータリストを絞り込む
        /// </summary>
        /// <param name="world_data_list">ワールドデータリスト</param>
        /// <returns>クリアしているワールドデータリスト</returns>
        public List<WorldTable.WorldData> FilterClearedWorldDataList(List<WorldTable.WorldData> world_data_list)
        {
            // Uses the all-categories form of CheckClearedWorld, so every area of the world has to
            // be cleared.
            return world_data_list.Where(world_data => CheckClearedWorld(world_data.WorldId)).ToList();
        }

        /// <summary>
        /// クリアしているワールドエリアデータリストを絞り込む
        /// </summary>
        /// <param name="world_area_list">ワールドエリアデータリスト</param>
        /// <returns>クリアしているワールドエリアデータリスト</returns>
        public List<WorldAreaTable.WorldAreaData> FilterClearedWordAreaList(List<WorldAreaTable.WorldAreaData> world_area_list)
        {
            // Passes each area's own ViewType to the two-argument CheckClearedArea, where an area
            // with no selectable dungeons counts as cleared. This differs from the one-argument
            // form used by FilterNewestWorldAreaDataList.
            return world_area_list.Where(area_data => CheckClearedArea(area_data.WorldAreaId,area_data.ViewType)).ToList();
        }

        /// <summary>
        /// クリアしているダンジョンデータリストを絞り込む
        /// </summary>
        /// <param name="world_dungeon_list">ダンジョンデータリスト</param>
        /// <returns>クリアしているダンジョンデータリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> FilterClearedWordDungeonList(List<WorldDungeonTable.WorldDungeonData> world_dungeon_list)
        {
            // Keeps dungeons with a clear record, plus id 0 and lobby dungeons, which
            // CheckClearedDungeon always treats as cleared.
            return world_dungeon_list.Where(dungeon_data => CheckClearedDungeon(dungeon_data.WorldDungeonId)).ToList();
        }

        /// <summary>
        /// クリアしているワールドかチェック
        /// </summary>
        /// <param name="world_id">ワールドid</param>
        /// <returns>true：クリア済み、false：未クリア</returns>
        public bool CheckClearedWorld(int world_id)
        {
            // INVALID stands for "no category filter" in the overload below.
            return CheckClearedWorld(world_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE.INVALID);
        }

        /// <summary>
        /// クリアしているワールドかチェック
        /// </summary>
        /// <param name="world_id">ワールドid</param>
        /// <param name="area_category_type">エリアのカテゴリ</param>
        /// <returns>true：クリア済み、false：未クリア</returns>
        public bool CheckClearedWorld(int world_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            int cleared_area_count = 0;
            List<WorldAreaTable.WorldAreaData> area_data_list = new List<WorldAreaTable.WorldAreaData>();
            // INVALID selects every area of the world, and any other value restricts the set to
            // areas of that category.
            if(area_category_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.INVALID)
            {
                area_data_list = GetWorldAreaDataList(world_id);

                area_data_list.ForEach(arae_data =>
                {
                    // Each area is judged by the two-argument CheckClearedArea with its own
                    // ViewType, so an area whose selectable list is empty adds to the count.
                    if (CheckClearedArea(arae_data.WorldAreaId, arae_data.ViewType))
                        cleared_area_count++;
                });
            }
            else
            {
                // Only areas of the world that also carry the requested category are fetched and
                // counted.
                area_data_list = GetWorldAreaDataList(world_id, area_category_type);

                area_data_list.ForEach(arae_data =>
                {
                    if (CheckClearedArea(arae_data.WorldAreaId, arae_data.ViewType) && arae_data.CategoryType == area_category_type)
                        cleared_area_count++;
                });
            }

            // The world is cleared when every counted area is cleared. A world with no areas in
            // the chosen set compares 0 == 0 and counts as cleared. For example, 4 areas with 3
            // cleared gives false.
            return cleared_area_count == area_data_list.Count;
        }

        /// <summary>
        /// クリアしているエリアかチェック
        /// </summary>
        /// <param name="world_area_id">エリアid</param>
        /// <returns>true：クリア済み、false：未クリア</returns>
        public bool CheckClearedArea(int world_area_id)
        {
            int cleared_dungeon_count = 0;
            // Looks the area up and uses its ViewType. With ALL every dungeon of the area is
            // counted; with any other type only dungeons whose prerequisite is cleared are
            // counted.
            List<WorldDungeonTable.WorldDungeonData> dungeon_data_list = GetSelectableWorldDungeonDataList(world_area_id);
            dungeon_data_list.ForEach(dungeon_data =>
            {
                if (CheckClearedDungeon(dungeon_data.WorldDungeonId))
                    cleared_dungeon_count++;
            });

            // At least one cleared dungeon is required, so an area with no selectable dungeons is
            // not cleared. For example, 3 selectable and 3 cleared gives true, and 0 selectable
            // gives false.
            return 0 < cleared_dungeon_count && cleared_dungeon_count == dungeon_data_list.Count;
        }

        /// <summary>
        /// クリアしているエリアかチェック
        /// </summary>
        /// <param name="world_area_id"></param>
        /// <param name="area_dungeon_selectable_type"></param>
        /// <returns>クリアできるエリアのダンジョンをクリアしていることの確認に使用</returns>
        public bool CheckClearedArea(int world_area_id,EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE area_dungeon_selectable_type)
        {
            int cleared_dungeon_count = 0;
            // Same counting as the one-argument form, but the selectable type comes from the
            // caller instead of the area row.
            List<WorldDungeonTable.WorldDungeonData> dungeon_data_list = GetSelectableWorldDungeonDataList(world_area_id,area_dungeon_selectable_type);
            dungeon_data_list.ForEach(dungeon_data =>
            {
                if (CheckClearedDungeon(dungeon_data.WorldDungeonId))
                    cleared_dungeon_count++;
            });

            // There is no lower bound here: an empty list compares 0 == 0 and counts as cleared.
            return cleared_dungeon_count == dungeon_data_list.Count;
        }

        /// <summary>
        /// クリアしているダンジョンかチェック
        /// </summary>
        /// <param name="world_dungeon_id">ダンジョンid</param>
        /// <returns>true：クリア済み、false：未クリア</returns>
        public bool CheckClearedDungeon(int world_dungeon_id)
        {
            // Treating id 0 as cleared means any dungeon whose PrerequisiteWorldDungeonId is 0 is
            // always selectable, and FindDungeonId's unlock check passes for it.
            if (world_dungeon_id == 0)
            {
                return true;
            }
            
            // Lobby dungeons count as cleared whatever the player's record says. An id
            // missing from the table yields a default WorldDungeonData, so its Type decides the
            // outcome.
            if (GetWorldDungeonData(world_dungeon_id).Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.LOBBY)
            {
                return true;
            }

            // Reached only for nonzero, non-lobby ids, and it needs InitializeQuest to have set
            // the container.
            return this.dungeon_clear_container_.CheckClearedDungeon(world_dungeon_id);
        }

        /// <summary>
        /// 進行可能なワールドデータを検索する
        /// </summary>
        /// <param name="world_id"></param>
        /// <param name="area_category_type"></param>
        /// <returns>
        /// 進行可能最新のクエスト上のワールドデータ。
        /// 条件に一致するワールドデータが存在しない場合はデフォルト値のWorldDataを返す。
        /// </returns>
        public WorldTable.WorldData GetSelectableWorldData(int world_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Builds the whole selectable list for the category and then searches it. A world that
            // exists but has no selectable area therefore yields a default WorldData, just like an
            // unknown id.
            return GetSelectableWorldDataList(area_category_type).Find(world_data => world_data.WorldId == world_id )
                ?? new WorldTable.WorldData();
        }

        /// <summary>
        /// 進行可能なワールドエリアデータを検索する
        /// </summary>
        /// <param name="world_area_id">ワールドエリアid</param>
        /// <param name="area_category_type_list">エリアのカテゴリタイプ</param>
        /// <returns>ワールドエリアデータ</returns>
        public WorldAreaTable.WorldAreaData GetSelectableWorldAreaData(int world_area_id, List<EnumDefine.QUEST_AREA_CATEGORY_TYPE> area_category_type_list)
        {
            // Gives a default WorldAreaData when the area is not selectable under any of the
            // listed categories.
            return GetSelectableWorldAreaDataList(area_category_type_list).Find(area_data => area_data.WorldAreaId == world_area_id)
                ?? new WorldAreaTable.WorldAreaData();
        }

        public WorldAreaTable.WorldAreaData GetSelectableWorldAreaData(int world_area_id, int world_id, List<EnumDefine.QUEST_AREA_CATEGORY_TYPE> area_category_type_list)
        {
            // Same search, but the selectable list is first restricted to one world before the
            // area id is matched.
            return GetSelectableWorldAreaDataList(area_category_type_list, world_id).Find(area_data => area_data.WorldAreaId == world_area_id)
                ?? new WorldAreaTable.WorldAreaData();
        }

        /// <summary>
        /// 進行可能なワールドエリアデータを検索する
        /// </summary>
        /// <param name="world_area_id">ワールドエリアid</param>
        /// <param name="area_category_type">エリアのカテゴリタイプ</param>
        /// <returns>ワールドエリアデータ</returns>
        public WorldAreaTable.WorldAreaData GetSelectableWorldAreaData(int world_area_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Wraps the single category in a one-element list and defers to the list overload.
            return GetSelectableWorldAreaData(world_area_id, new List<EnumDefine.QUEST_AREA_CATEGORY_TYPE>() { area_category_type });
        }

        public WorldAreaTable.WorldAreaData GetSelectableWorldAreaData(int world_area_id, int world_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Single-category form of the world-restricted search above.
            return GetSelectableWorldAreaData(world_area_id, world_id, new List<EnumDefine.QUEST_AREA_CATEGORY_TYPE>() { area_category_type });
        }

        /// <summary>
        /// 進行可能な最新のワールドダンジョンデータを検索する
        /// </summary>
        /// <param name="world_dungeon_id">ワールドダンジョンid</param>
        /// <param name="world_area_id">ワールドエリアid</param>
        /// <param name="area_dungeon_selectable_type">検索するエリアのダンジョンタイプ</param>
        /// <returns>ワールドダンジョンデータ</returns>
        public WorldDungeonTable.WorldDungeonData GetSelectableWorldDungeonData(int world_dungeon_id, int world_area_id, EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE area_dungeon_selectable_type)
        {
            // Gives a default row when the dungeon is outside the area or is not selectable under
            // the given type.
            return GetSelectableWorldDungeonDataList(world_area_id,area_dungeon_selectable_type).Find(dungeon_data => dungeon_data.WorldDungeonId == world_dungeon_id)
                ?? new WorldDungeonTable.WorldDungeonData();
        }

        /// <summary>
        /// 指定エリアの進行可能なワールドデータを取得する
        /// </summary>
        /// <param name="area_category_type">エリアのカテゴリ</param>
        /// <returns>指定エリア内の進行可能なワールドデータリスト</returns>
        public List<WorldTable.WorldData> GetSelectableWorldDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // A world is listed when at least one of its areas of the category passes the area
            // selectability test, and the order follows WorldTable. Each world triggers a full
            // area scan, and each area a full dungeon scan.
            return GetWorldDataList().FindAll(world_data =>
                        {
                            if (GetSelectableWorldAreaDataList(area_category_type, world_data.WorldId).Count > 0)
                                return true;
                            else
                                return false;
                        });
        }

        /// <summary>
        /// 指定エリアの進行可能なワールドエリアデータを取得する
        /// </summary>
        /// <param name="area_category_type_list">エリアのカテゴリ</param>
        /// <returns>指定エリア内の進行可能なワールドエリアデータリスト</returns>
        public List<WorldAreaTable.WorldAreaData> GetSelectableWorldAreaDataList(List<EnumDefine.QUEST_AREA_CATEGORY_TYPE> area_category_type_list,int world_id = -1)
        {
            List<WorldAreaTable.WorldAreaData> retvals = new List<WorldAreaTable.WorldAreaData>();

            List<WorldAreaTable.WorldAreaData> area_data_all_list = GetWorldAreaDataList();
            for (int i = 0, i_max = area_data_all_list.Count; i < i_max; ++i)
            {
                WorldAreaTable.WorldAreaData area_data = area_data_all_list[i];

                // Areas outside the requested categories are skipped before any dungeon work is
                // done.
                if (!area_category_type_list.Contains(area_data.CategoryType)) {
                    continue;
                }
                // The default -1, or any negative value, means no world filter. Zero and above
                // restrict the result to that exact WorldId, so 0 does not mean "all worlds" here;
                // GetSelectableAreaList does that mapping itself.
                if(world_id > -1 && world_id != area_data.WorldId) {
                    continue;
                }

                // The area's ViewType decides whether all of its dungeons or only the unlocked
                // ones are candidates.
                List<WorldDungeonTable.WorldDungeonData> selectable_dungeon_data_list
                    = GetSelectableWorldDungeonDataList(area_data.WorldAreaId, area_data.ViewType);
                // An area with no candidate dungeons is never selectable.
                if (selectable_dungeon_data_list.Count <= 0) {
                    continue;
                }

                // The first candidate in table order acts as the entry dungeon, and the area opens
                // once that dungeon's prerequisite is cleared. Under a non-ALL ViewType every
                // candidate already has a cleared prerequisite, so this test only excludes areas
                // under ALL. For example, under ALL, a first dungeon that requires an uncleared
                // dungeon 12 means the area is skipped.
                WorldDungeonTable.WorldDungeonData first_selectable_dungeon_data = selectable_dungeon_data_list.First();
                if (!CheckClearedDungeon(first_selectable_dungeon_data.PrerequisiteWorldDungeonId)) {
                    continue;
                }

                // The result keeps WorldAreaTable order.
                retvals.Add(area_data);
            }

            return retvals;
        }

        public List<WorldAreaTable.WorldAreaData> GetSelectableWorldAreaDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Single-category form with no world filter, since the list overload's world_id
            // defaults to -1.
            return GetSelectableWorldAreaDataList(new List<EnumDefine.QUEST_AREA_CATEGORY_TYPE>() { area_category_type });
        }

        public List<WorldAreaTable.WorldAreaData> GetSelectableWorldAreaDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type, int world_id)
        {
            // Single-category form restricted to one world id.
            return GetSelectableWorldAreaDataList(new List<EnumDefine.QUEST_AREA_CATEGORY_TYPE>() { area_category_type },world_id);
        }
        /// <summary>
        /// ワールドエリアIDから指定エリアの進行可能なワールドダンジョンデータを抽出する
        /// </summary>
        /// <param name="world_area_id">取得したいエリアのID</param>
        /// <returns>ワールドダンジョンデータリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> GetSelectableWorldDungeonDataList(int world_area_id)
        {
            // An unknown area id gives a default area row, and that row's id and ViewType are then
            // used as they are.
            WorldAreaTable.WorldAreaData worlddataarea = GetWorldAreaData(world_area_id);

            return GetSelectableWorldDungeonDataList(worlddataarea.WorldAreaId, worlddataarea.ViewType);
        }

        /// <summary>
        /// 指定エリアのワールドダンジョンデータを取得する
        /// </summary>
        /// <param name="world_area_id">取得したいエリアのID</param>
        /// <returns>指定エリア内の進行可能なダンジョンリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> GetSelectableWorldDungeonDataList(int world_area_id,EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE area_dungeon_selectable_type)
        {
            // Each call scans every dungeon in the table, and the result keeps table order.
            return GetWorldDungeonDataList().FindAll(dungeon_data => {
                if (dungeon_data.WorldAreaId != world_area_id)
                {
                    return false;
                }

                // ALL keeps every dungeon of the area regardless of progress. Any other type keeps
                // a dungeon only when its prerequisite is cleared, and a prerequisite of 0 always
                // is. For example, with A (prerequisite 0), B (prerequisite A) and C (prerequisite
                // B), and only A cleared, the result is A and B.
                if (area_dungeon_selectable_type == EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE.ALL ||
                    CheckClearedDungeon(dungeon_data.PrerequisiteWorldDungeonId))
                {
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// dungeonIDから対象のワールド、エリア、ダンジョンを作成する
        /// </summary>
        /// <param name="world_dungeon_id"></param>
        /// <param name="world_data"></param>
        /// <param name="area_data"></param>
        /// <param name="dungeon_data"></param>
        /// <param name="check_is_clear"></param>
        /// <returns></returns>
        public bool FindDungeonId(int world_dungeon_id, Boolean check_is_clear, out WorldTable.WorldData world_data, out WorldAreaTable.WorldAreaData area_data, out WorldDungeonTable.WorldDungeonData dungeon_data)
        {
            // Ids of 0 or below set all three outputs to null, unlike the other failure paths,
            // which leave default or found rows.
            if (world_dungeon_id <= 0)
            {
                dungeon_data = null;
                area_data = null;
                world_data = null;
                return false;
            }

            // An unknown dungeon id still yields a default dungeon row, and that row's WorldAreaId
            // then drives the area lookup.
            dungeon_data = GetWorldDungeonData(world_dungeon_id);
            area_data = GetWorldAreaData(dungeon_data.WorldAreaId);
            // Preset so that the early return below leaves a non-null world output.
            world_data = new WorldTable.WorldData();

            // This is the exit when no area with a positive id was found. dungeon_data and
            // area_data keep whatever the lookups returned.
            if(area_data.WorldAreaId <= 0)
            {
                return false;
            }

            // An unknown world id gives a default WorldData.
            world_data = GetWorldData(area_data.WorldId);

            if (check_is_clear)
            {
                // With the check on, the result says whether the dungeon is unlocked (its
                // prerequisite is cleared), not whether the dungeon itself is cleared.
                return CheckClearedDungeon(dungeon_data.PrerequisiteWorldDungeonId);
            }

            // Without the check, any dungeon whose area resolved counts as found.
            return true;
        }

        /// <summary>
        /// dungeonIDから対象のワールド、エリア、ダンジョンを作成する
        /// </summary>
        /// <param name="world_dungeon_id"></param>
        /// <param name="world_data"></param>
        /// <param name="area_data"></param>
        /// <param name="dungeon_data"></param>
        public void FindDungeonId(int world_dungeon_id, out WorldTable.WorldData world_data, out WorldAreaTable.WorldAreaData area_data, out WorldDungeonTable.WorldDungeonData dungeon_data)
        {
            // The bool is discarded, so callers learn of a failure only from the outputs: null for
            // ids of 0 or below, default rows otherwise.
            FindDungeonId(world_dungeon_id, false, out world_data,out area_data,out dungeon_data);
        }

        /// <summary>
        /// ワールドデータリスト取得
        /// </summary>
        /// <returns></returns>
        public List<WorldTable.WorldData> GetWorldDataList()
        {
            // Hands back WorldTable.GetAllData as it is, and every world query in this class
            // starts here.
            return this.WorldTable.GetAllData;
        }

        /// <summary>
        /// ワールドデータ取得
        /// </summary>
        /// <param name="world_id">ワールドid</param>
        /// <returns>ワールドデータ</returns>
        public WorldTable.WorldData GetWorldData(int world_id)
        {
            return GetWorldDataList().Find(data => data.WorldId == world_id) ?? new WorldTable.WorldData();
        }

        /// <summary>
        /// ワールドエリアデータリスト取得
        /// </summary>
        /// <returns></returns>
        public List<WorldAreaTable.WorldAreaData> GetWorldAreaDataList()
        {
            // The base list for every area query in this class.
            return this.WorldAreaTable.AllData ;
        }
        
         /// <summary>
        /// ワールドエリアデータリスト取得
        /// </summary>
        /// <param name="world_id">ワールドid</param>
        /// <returns>ワールドエリアデータリスト</returns>
        public List<WorldAreaTable.WorldAreaData> GetWorldAreaDataList(int world_id)
        {
            // All areas of one world, in table order, regardless of category.
            return GetWorldAreaDataList().FindAll(data => data.WorldId == world_id );
        }
        
        /// <summary>
        /// ワールドエリアデータ取得
        /// </summary>
        /// <param name="world_area_id">ワールドエリアid</param>
        /// <returns>ワールドエリアデータ</returns>
        public WorldAreaTable.WorldAreaData GetWorldAreaData(int world_area_id)
        {
            // A default row for unknown ids, so callers such as GetSelectableWorldDungeonDataList
            // and FindDungeonId read its fields instead of meeting null.
            return GetWorldAreaDataList().Find(data => data.WorldAreaId == world_area_id) ?? new WorldAreaTable.WorldAreaData();
        }
        /// <summary>
        /// 指定ワールドIDのワールドエリアデータリストを取得
        /// </summary>
        /// <param name="world_id">ワールドid</param>
        /// <param name="area_category_type">エリアタイプ</param>
        /// <returns></returns>
        public List<WorldAreaTable.WorldAreaData> GetWorldAreaDataList(int world_id,EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Both the world and the category must match.
            return GetWorldAreaDataList().FindAll(data => data.WorldId == world_id && data.CategoryType == area_category_type);
        }
        /// <summary>
        /// 指定エリアタイプのワールドエリアデータリスト取得
        /// </summary>
        /// <param name="area_category_type">エリアタイプ</param>
        /// <returns></returns>
        public List<WorldAreaTable.WorldAreaData> GetWorldAreaDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // Areas of one category across every world.
            return GetWorldAreaDataList().FindAll(data => data.CategoryType == area_category_type);
        }
        
        /// <summary>
        /// 世界救済のワールドエリアデータリストを取得
        /// </summary>
        /// <param name="progress_id">世界救済id</param>
        /// <returns>ワールドエリアデータリスト</returns>
        public List<WorldAreaTable.WorldAreaData> GetWorldAreaDataListByProgressId(int progress_id)
        {
            // Matches the area rows' ProgressId.
            return GetWorldAreaDataList().FindAll(data => data.ProgressId == progress_id);
        }
        
        /// <summary>
        /// ワールドダンジョンデータリスト取得
        /// </summary>
        /// <returns>ワールドダンジョンデータリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> GetWorldDungeonDataList()
        {
            // The base list for every dungeon query, and each call that uses it scans it in full.
            return this.WorldDungeonTable.GetAllData;
        }
        /// <summary>
        /// エリア内のワールドダンジョンデータリストを取得
        /// </summary>
        /// <param name="world_area_id">ワールドエリアid</param>
        /// <returns>ワールドダンジョンデータリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> GetWorldDungeonDataList(int world_area_id)
        {
            // All dungeons of one area, with no regard to prerequisites or clear state.
            return GetWorldDungeonDataList().FindAll(data => data.WorldAreaId == world_area_id);
        }
        /// <summary>
        /// 前提とするワールドダンジョンデータIDのワールドダンジョンデータリストを取得
        /// </summary>
        /// <param name="prerequisite_world_dungeon_id">前提とするワールドダンジョンデータのid</param>
        /// <returns>ワールドダンジョンデータリスト</returns>
        public List<WorldDungeonTable.WorldDungeonData> GetWorldDungeonDataListByPrerequisiteWorldDungeonId(int prerequisite_world_dungeon_id)
        {
            // The dungeons that the given one unlocks. With 0 it gives the dungeons that have no
            // prerequisite.
            return GetWorldDungeonDataList().FindAll(data => data.PrerequisiteWorldDungeonId == prerequisite_world_dungeon_id);
        }
        /// <summary>
        /// ワールドダンジョンデータ取得
        /// </summary>
        /// <param name="world_dungeon_id">ワールドダンジョンid</param>
        /// <returns>ワールドダンジョンデータ</returns>
        public WorldDungeonTable.WorldDungeonData GetWorldDungeonData(int world_dungeon_id)
        {
            // Unknown ids give a default row rather than null, so FindDungeonId carries on with
            // that row's WorldAreaId.
            return GetWorldDungeonDataList().Find(data => data.WorldDungeonId == world_dungeon_id) ?? new WorldDungeonTable.WorldDungeonData();
        }

        /// <summary>
        /// ダンジョン勝利時アクションデータリスト取得
        /// </summary>
        /// <param name="world_dungeon_id"></param>
        /// <returns></returns>
        public List<WorldDungeonWinningTable.WorldDungeonWinningData> GetDungeonWinningData(int world_dungeon_id)
        {
            // An empty list when the dungeon has no rows.
            return this.WorldDungeonWinningTable.GetAllData.FindAll(data => data.WorldDungeonId == world_dungeon_id);
        }
        
        /// <summary>
        /// ユーザー育成テーブルを引数で渡されたカテゴリで絞り込み
        /// ユーザーランク以下のテーブルを抽出
        /// </summary>
        /// <param name="category">カテゴリを引数に受け取る</param>
        /// <param name="user_rank">ユーザーランクの受け取り</param>
        /// <returns>抽出されたユーザーのテーブル</returns>
        public IEnumerable<UserEnhanceTable.UserEnhanceData> GetUserEnhanceInfoAtUserRankOrLess( int category,int user_rank )
        {
            // The two Where filters run lazily, so the table is read when the result is
            // enumerated, and again on each enumeration. Level is compared inclusively: with
            // user_rank 10, a row of level 10 is included.
            IEnumerable<UserEnhanceTable.UserEnhanceData> result = this.UserEnhanceTable.GetAllData
                                        .Where(n => n.AssetCategoryId == category)
                                        .Where(n => n.Level <= user_rank);
            return result;
        }
        /// <summary>
        /// ユーザー育成テーブル内のレベルの最大値を取得
        /// </summary>
        /// <returns>最大レベル</returns>
        public int GetMaxLevelInUserEnhanceTable()
        {
            // Scans every row's Level. An empty table throws rather than returning a value.
            return this.UserEnhanceTable.GetAllData.Select(x => x.Level).Max();
        }

        /// <summary>ダンジョンの挑戦条件リスト</summary>
        public List<DungeonCondition> GetDungeonConditionList(int world_dungeon_id)
        {
            // Each call builds new DungeonCondition objects, so CheckDungeonCondition can set
            // is_challenge on them without touching the table rows. The list is empty when the
            // dungeon has no conditions.
            return this.WorldDungeonConditionsTable.GetAllData.FindAll(data => data.WorldDungeonId == world_dungeon_id).ConvertAll(data => new DungeonCondition {
                world_dungeon_id = data.WorldDungeonId, condition_type = data.ConditionType, target_id = data.TargetId, numerics = data.Numerics });
        }

        public List<DungeonCondition> CheckDungeonCondition(int world_dungeon_id, CpGameMain game_main, CpUserInfo user_info)
        {
            // Takes the equipment container from the game main object and defers to the overload
            // below.
            return CheckDungeonCondition(world_dungeon_id, game_main.EquipmentContainer, user_info);
        }

        /// <summary>
        /// ダンジョンの挑戦条件リスト(is_challenge：条件を満たしているか)
        /// target_id は条件種別の対象ID、numerics は条件の値。クライアントで判定できない種別は満たしているものとする。
        /// </summary>
        public List<DungeonCondition> CheckDungeonCondition(int world_dungeon_id, CpEquipmentContainer equipment_container, CpUserInfo user_info)
        {
            // Every condition is judged against the user's current character only.
            var chara = user_info.CurrentCharacter;
            var equip = chara.EquipmentInfo;
            // Six slots are checked. They hold ulong ids that the container resolves to master
            // EquipmentId values.
            var equipped = new List<ulong> { equip.HeadId, equip.ArmorId, equip.GauntletId, equip.BootsId, equip.ShieldId, equip.MainWeaponId };
            // An id the container cannot resolve maps to 0.
            Func<ulong, int> equipment_id = id => { var e = equipment_container.GetEquipment(id); return e == null ? 0 : e.EquipmentId; };
            var list = GetDungeonConditionList(world_dungeon_id);
            list.ForEach(condition =>
            {
                bool ok;
                // The POWER, RANK and level cases use numerics as a threshold, while the job and
                // equipment cases compare against target_id. For example, POWER_MORE with numerics
                // 1200 and TotalPower 1500 passes, and POWER_LESS with the same values fails.
                switch ((EnumDefine.QUEST_DUNGEON_CONDITION_TYPE)condition.condition_type)
                {
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.POWER_MORE: ok = chara.Status.TotalPower >= condition.numerics; break;
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.POWER_LESS: ok = chara.Status.TotalPower <= condition.numerics; break;
                    // Passes when any of the six slots resolves to target_id. With a target_id of
                    // 0, a slot that maps to 0 also matches.
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.EQUIP: ok = equipped.Exists(id => equipment_id(id) == condition.target_id); break;
                    // Passes when the container counts at least one equipment with that master id.
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.POSSESSION: ok = equipment_container.CountByEquipId(condition.target_id) > 0; break;
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.MAIN_JOB: ok = chara.MainJobId.Value == condition.target_id; break;
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.SUB_JOB: ok = chara.SubJobId.Value == condition.target_id; break;
                    // Passes when either the main or the sub job slot holds the target job.
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.MAIN_SUB_JOB: ok = chara.MainJobId.Value == condition.target_id || chara.SubJobId.Value == condition.target_id; break;
                    // Compares the user level with numerics, inclusively.
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.RANK: ok = user_info.UserLv.Value >= condition.numerics; break;
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.MAIN_JOB_LV: ok = chara.MainJob.JobLevel.Value >= condition.numerics; break;
                    // Looks up the job by target_id in the character's job container and compares
                    // its level with numerics, inclusively.
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.JOB_LV: ok = chara.JobContainer.GetJob(condition.target_id).JobLevel.Value >= condition.numerics; break;
                    // Only the main weapon slot counts here, unlike EQUIP, which accepts any of
                    // the six slots.
                    case EnumDefine.QUEST_DUNGEON_CONDITION_TYPE.MAIN_WEAPON: ok = equipment_id(equip.MainWeaponId) == condition.target_id; break;
                    default: ok = true; break;
                }
                // Stored as 1 or 0 on each condition, and the returned list is the same one
                // GetDungeonConditionList built.
                condition.is_challenge = ok ? 1 : 0;
            });
            return list;
        }

        /// <summary>
        /// A default JobData for unknown job ids.
        /// </summary>
        public JobTable.JobData GetJobInfoAtJobId(int job_id)
        {
            return this.JobTable.GetAllData.Find(data => data.JobId == job_id) ?? new JobTable.JobData();
        }

        /// <summary>
        /// A default AbilityData for unknown ability ids.
        /// </summary>
        public AbilityTable.AbilityData GetAbilityInfoAtAbilityId(int ability_id)
        {
            return this.AbilityTable.GetAllData.Find(data => data.AbilityId == ability_id) ?? new AbilityTable.AbilityData();
        }

        /// <summary>
        /// Matches on AbilityStatusId and gives a default row when nothing matches.
        /// </summary>
        public AbilityStatusTable.AbilityStatusData GetAbilityStatusInfoAtAbilityId(int ability_status_id)
        {
            return this.AbilityStatusTable.GetAllData.Find(data => data.AbilityStatusId == ability_status_id) ?? new AbilityStatusTable.AbilityStatusData();
        }

        /// <summary>
        /// An array copy of GetDungeonWinningData's list.
        /// </summary>
        public WorldDungeonWinningTable.WorldDungeonWinningData[] DungeonWinningData(int world_dungeon_id)
        {
            return GetDungeonWinningData(world_dungeon_id).ToArray();
        }

        /// <summary>敵キャラクタIDのモデル(無ければnull)</summary>
        public ModelEnemyTable.ModelEnemyData EnemyData(int enemy_character_id)
        {
            // Null when the character or its model is missing, unlike most lookups here.
            var enemy = this.EnemyCharacterTable.GetAllData.Find(x => x.EnemyCharacterId == enemy_character_id);
            return enemy == null ? null : this.ModelEnemyTable.GetAllData.Find(x => x.ModelId == enemy.EnemyModel);
        }

        public bool CheckClearDungeon(int progres_id, int world_dungeon_id)
        {
            // progres_id does not affect the result.
            return CheckClearedDungeon(world_dungeon_id);
        }

        public bool CheckClearArea(int progres_id, int world_id, int area_id)
        {
            // Matches the area by AreaId within the world, not by WorldAreaId, and gives false
            // when none matches. The one-argument CheckClearedArea then needs at least one cleared
            // dungeon.
            var area_data = GetWorldAreaDataList(world_id).Find(data => data.AreaId == area_id);
            return area_data != null && CheckClearedArea(area_data.WorldAreaId);
        }

        public List<WorldAreaTable.WorldAreaData> GetSelectableAreaList(int world_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type)
        {
            // World id 0 is mapped to "no world filter" here, because the overload that takes a
            // world id would otherwise filter on world 0.
            return world_id == 0 ? GetSelectableWorldAreaDataList(area_category_type) : GetSelectableWorldAreaDataList(area_category_type, world_id);
        }

        public List<WorldDungeonTable.WorldDungeonData> GetSelectableDungeonList(int world_id, int area_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type, int progres_id, EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE area_dungeon_selectable_type)
        {
            // Takes the first area matching the world (0 for any), the AreaId and the category.
            // progres_id is not used.
            var area_data = GetWorldAreaDataList().Find(data => (world_id == 0 || data.WorldId == world_id) && data.AreaId == area_id && data.CategoryType == area_category_type);
            // An empty list when no such area exists.
            return area_data == null ? new List<WorldDungeonTable.WorldDungeonData>() : GetSelectableWorldDungeonDataList(area_data.WorldAreaId, area_dungeon_selectable_type);
        }

        public List<WorldDungeonTable.WorldDungeonData> DungeonList(int world_id, int area_id, EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type, int progres_id)
        {
            // PROGRESS is not ALL, so only dungeons whose prerequisite is cleared are returned.
            return GetSelectableDungeonList(world_id, area_id, area_category_type, progres_id, EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE.PROGRESS);
        }
    }
}
