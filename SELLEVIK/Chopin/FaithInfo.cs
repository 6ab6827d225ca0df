/*
 * Holds one owned faith's state and keeps its derived values in step through UniRx subscriptions
 * set up in the parameterless constructor. SetInfo is reached from the id-taking constructors and
 * from ImportFromJSON. It loads the faith's table rows when the id changes, then writes
 * LimitBreakLevel before Exp. The limit-break handler raises MaxLevel, the experience handler
 * derives Level and the per-level experience figures using that MaxLevel, and a Level change
 * recomputes Status and re-checks every ability's level condition. The nested FaithAbility tracks
 * whether one ability's learn condition is met, and the SetAbilityAvailable methods pass a
 * condition to every ability in AbilityList.
 */
using System.Linq;
using System.Collections.Generic;
using UniRx;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class FaithInfo : CpSaveData
    {
        /// <summary>
        /// The kInvalid values mark a field as not yet set. The Where filters in the constructor
        /// skip them, so a fresh object runs no handler until real values arrive.
        /// </summary>
        public static readonly ulong kInvalidUserFaithId    = 0;
        public static readonly int kInvalidFaithId          = 0;
        public static readonly int kInitialLimitBreakLevel  = 0;
        public static readonly long kInvalidExp             = -1;
        public static readonly int kInvalidLimitBreakLevel  = -1;
        public static readonly int kInvalidLevel            = 0;
        public static readonly long kInitialExp             = 0;
        public static readonly int kInitialLevel            = 1;

        /// <summary>
        /// One ability from the faith's ability group: its table row, an AbilityInfo built from
        /// that row, and whether its learn condition is currently met.
        /// </summary>
        public class FaithAbility
        {
            public FaithAbilityTable.FaithAbilityData FaithAbilityData{ get; private set; }
            public AbilityInfo AbilityInfo{ get; private set; }
            public EnumDefine.FAITH_ABILITY_LEARN_TYPE LearnType{ get; private set; }
            public bool IsAvailable{ get; private set; }

            /// <summary>
            /// Placeholder with empty data and the INVALID learn type; IsAvailable keeps its
            /// default of false.
            /// </summary>
            public FaithAbility()
            {
                this.FaithAbilityData = new FaithAbilityTable.FaithAbilityData();
                this.AbilityInfo      = new AbilityInfo();

                this.LearnType = EnumDefine.FAITH_ABILITY_LEARN_TYPE.INVALID;
            }
            public FaithAbility( FaithAbilityTable.FaithAbilityData faith_ability_data ,bool is_available)
            {
                this.FaithAbilityData = faith_ability_data;
                // The AbilityInfo takes the row's ability id, the ability type converted to an
                // asset category, and the initial experience.
                this.AbilityInfo      = new AbilityInfo(FaithAbilityData.AbilityId, EnumDefine.ConvertToAssetCategory((EnumDefine.ABILITY_TYPE)FaithAbilityData.AbilityType), AbilityInfo.kInitialExp);

                this.LearnType   = (EnumDefine.FAITH_ABILITY_LEARN_TYPE)FaithAbilityData.LearnType;
                this.IsAvailable = is_available;
            }
            /// <summary>
            /// Abilities built this way start unavailable until a SetAvailable call matches their
            /// condition.
            /// </summary>
            public FaithAbility( FaithAbilityTable.FaithAbilityData faith_ability_data )
                : this( faith_ability_data, false )
            {
            }

            /// <summary>
            /// 信仰ステータスを指定して、条件を満たすか判定し、強化レベルを設定する（状態が変化したならば true が返る）
            /// </summary>
            public bool SetAvailableByFaithLevel( int faith_level )
            {
                // Level conditions carry no target, so only rows whose TargetCategoryId equals the
                // INVALID category and whose TargetId is 0 can match here.
                return SetAvailable( EnumDefine.FAITH_ABILITY_LEARN_TYPE.FAITH_LEVEL, EnumDefine.ASSET_CATEGORY.INVALID, 0, faith_level );
            }
            /// <summary>
            /// クエスト情報を指定して、条件を満たすか判定し、強化レベルを設定する（状態が変化したならば true が返る）
            /// </summary>
            public bool SetAvailableByQuestClearCount( int world_dungeon_id, int quest_clear_count )
            {
                return SetAvailable( EnumDefine.FAITH_ABILITY_LEARN_TYPE.QUEST_CLEAR_COUNT, EnumDefine.ASSET_CATEGORY.INVALID, world_dungeon_id, quest_clear_count );
            }
            /// <summary>
            /// 資産アイテム情報を指定して、条件を満たすか判定し、強化レベルを設定する（状態が変化したならば true が返る）
            /// </summary>
            public bool SetAvailableByAssetCount( EnumDefine.ASSET_CATEGORY asset_category, int asset_id, int asset_count )
            {
                return SetAvailable( EnumDefine.FAITH_ABILITY_LEARN_TYPE.ASSET_COUNT, asset_category, asset_id, asset_count );
            }
            /// <summary>
            /// 信仰強化習得条件を指定して、条件を満たすか判定し、強化レベルを設定する（状態が変化したならば true が返る）
            /// </summary>
            public bool SetAvailable( EnumDefine.FAITH_ABILITY_LEARN_TYPE learn_type, EnumDefine.ASSET_CATEGORY target_category_id, int target_id, int target_number )
            {
                // A mismatch in learn type, target category or target id returns the current
                // IsAvailable untouched, so a call meant for another condition never changes this
                // ability. The return value is the availability after the call, not whether it
                // changed.
                if( FaithAbilityData.LearnType != (int)learn_type )
                {
                    return IsAvailable;
                }
                if( FaithAbilityData.TargetCategoryId != (int)target_category_id )
                {
                    return IsAvailable;
                }
                if( FaithAbilityData.TargetId != target_id )
                {
                    return IsAvailable;
                }
                // The flag follows the latest matching count in both directions: with TargetNumber
                // 10, a count of 9 gives false and 10 or more gives true, and a later call with 9
                // turns it false again.
                return IsAvailable = (FaithAbilityData.TargetNumber <= target_number);
            }
        }

        public ulong UserFaithId{ get; set; }
        public int FaithId{ get; set; }
        public EnumDefine.ASSET_CATEGORY AssetCategory{ get; set; }
        /// <summary>
        /// Level is driven by the Exp handler, which overwrites it on each Exp change.
        /// </summary>
        public ReactiveProperty<int> Level{ get; private set; }
        public int BackupLevel{ get; set; }
        /// <summary>
        /// MaxLevel starts at DefaultMaxLevel and is raised by the limit-break handler.
        /// </summary>
        public int MaxLevel{ get; set; }
        public int DefaultMaxLevel{ get; set; }
        public ReactiveProperty<int> LimitBreakLevel{ get; private set; }
        public int LimitBreakMaxLevel{ get; set; }
        /// <summary>
        /// Compares against the current MaxLevel, so it already includes the limit break.
        /// </summary>
        public bool IsLevelMax{ get{ return Level.Value >= MaxLevel; } }
        public bool IsLimitBreakLevelMax{ get{ return LimitBreakLevel.Value >= LimitBreakMaxLevel; } }
        public ReactiveProperty<long> Exp{ get; private set; }
        /// <summary>
        /// These figures are written only by the Exp handler. The first three stay -1 until a valid
        /// Exp arrives, and MaxLevelExp stays 0.
        /// </summary>
        public double LevelupExp{ get; private set; }
        public double ExpOnLevel{ get; private set; }
        public double LevelupExpOnLevel{ get; private set; }
        public double MaxLevelExp{ get; private set; }
        public FaithTable.FaithData FaithData{ get; set; }
        public FaithTypeTable.FaithTypeData FaithTypeData{ get; set; }
        public CharacterStatusDouble Status{ get; set; }
        public JobTable.JobData JobData{ get; set; }
        public List<FaithRoleTable.FaithRoleData> RoleList{ get; set; }
        public List<FaithAbility> AbilityList{ get; set; }
        /// <summary>
        /// Adds the full LimitBreakMaxLevel, whereas MaxLevel adds only the current, clamped
        /// limit-break level.
        /// </summary>
        public int TotalMaxLevel { get { return (DefaultMaxLevel + LimitBreakMaxLevel); } }

        public FaithInfo()
        {
            this.UserFaithId    = kInvalidUserFaithId;
            this.FaithId        = kInvalidFaithId;
            this.AssetCategory  = EnumDefine.ASSET_CATEGORY.INVALID;

            // Both upper bounds come from the constant table and are set before the subscriptions
            // below, whose handlers read them.
            this.LimitBreakMaxLevel = (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.FAITH_LIMIT_BREAK_LEVEL_MAX );
            this.LimitBreakLevel    = new ReactiveProperty<int>( kInvalidLimitBreakLevel );

            this.DefaultMaxLevel = (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.FAITH_DEFAULT_LEVEL_MAX );
            this.MaxLevel        = this.DefaultMaxLevel;
            this.Level           = new ReactiveProperty<int>( kInvalidLevel );
            this.Exp             = new ReactiveProperty<long>( kInvalidExp );
            this.LevelupExp      = kInvalidExp;
            this.ExpOnLevel      = kInvalidExp;
            this.LevelupExpOnLevel = kInvalidExp;

            this.FaithData     = new FaithTable.FaithData();
            this.FaithTypeData = new FaithTypeTable.FaithTypeData();
            this.Status        = new CharacterStatusDouble();
            this.JobData       = new JobTable.JobData();
            this.RoleList      = new List<FaithRoleTable.FaithRoleData>();
            this.AbilityList   = new List<FaithAbility>();

            // 信仰リミットブレイク管理
            this.LimitBreakLevel.Where( limit_break_level => (limit_break_level > kInvalidLimitBreakLevel))
                                .Select( limit_break_level => (this.LimitBreakMaxLevel < limit_break_level) ? this.LimitBreakMaxLevel : limit_break_level )
                                .Subscribe( limit_break_level => 
                                {
                                    // Values above LimitBreakMaxLevel are clamped first: if
                                    // DefaultMaxLevel were 50 and LimitBreakMaxLevel 5, a
                                    // limit-break level of 7 would give MaxLevel 55. Changing only
                                    // the limit-break level does not re-run the experience
                                    // handler, so Level and MaxLevelExp keep their values until
                                    // Exp changes.
                                    this.MaxLevel = (this.DefaultMaxLevel + limit_break_level);
                                } );

            // 信仰経験値管理
            this.Exp.Where( exp => exp > kInvalidExp)
                    .Subscribe( exp => 
                    {
                        // 信仰レベル
                        this.Level.Value = ExperienceTablePeer.CalcLevelByExp( EnumDefine.EXPERIENCE_TYPE.FAITH_LEVEL, exp, MaxLevel );
                        // 次のレベルアップに必要な累積信仰経験値
                        this.LevelupExp = ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.FAITH_LEVEL, this.Level.Value +1 );
                        // 現在レベルで得た信仰経験値
                        int pre_level_exp = ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.FAITH_LEVEL, this.Level.Value );
                        // Setting Level.Value just above runs the Level handler at once, before
                        // the remaining figures are updated. With hypothetical table values where
                        // level 3 starts at 100 cumulative exp and level 4 at 160, exp 130 at
                        // level 3 gives LevelupExp 160, ExpOnLevel 30 and LevelupExpOnLevel 60. A
                        // LevelupExp of zero or less yields LevelupExpOnLevel 0.
                        this.ExpOnLevel = exp - pre_level_exp;
                        // 現在レベルからレベルアップに必要な累積信仰経験値
                        this.LevelupExpOnLevel = (this.LevelupExp > 0)
                                                ? this.LevelupExp - pre_level_exp
                                                : 0;
                        // レベル上限に達するのに必要な信仰経験値
                        this.MaxLevelExp = ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.FAITH_LEVEL, MaxLevel );
                    } );

            // 信仰レベルステータス管理
            this.Level.Where( level => (level > kInvalidLevel))
                      .Select( level => (level < kInitialLevel) ? kInitialLevel : level )
                      .Subscribe( level => 
                      {
                          // 現在信仰レベルに応じたステータス算出
                          this.Status = FaithUtil.CalculateFaithStatus( this.FaithData, level );

                          // ステータスに関係ある信仰習得条件の時、変化があるかを調べる
                          SetAbilityAvailableByFaithLevel( level );
                      } );
        }

        /// <summary>
        /// Every constructor that takes a faith id passes through here and marks the object as a
        /// FAITH asset. The parameterless one leaves AssetCategory INVALID until ImportFromJSON
        /// reads "acid".
        /// </summary>
        public FaithInfo( int faith_id, int limit_break_rank, long exp ) : this()
        {
            this.AssetCategory = EnumDefine.ASSET_CATEGORY.FAITH;
            SetInfo( faith_id, limit_break_rank, exp );
        }

        /// <summary>
        /// Limit-break 0 and experience 0 both pass the filters, so MaxLevel, Level and Status are
        /// computed immediately.
        /// </summary>
        public FaithInfo( int faith_id ) : this( faith_id, kInitialLimitBreakLevel, kInitialExp )
        {
        }

        public FaithInfo( ulong user_faith_id, int faith_id, int limit_break_level, long exp ) : this( faith_id, limit_break_level, exp )
        {
            // UserFaithId is set after SetInfo; no handler reads it.
            this.UserFaithId = user_faith_id;
        }

        public FaithInfo( ulong user_faith_id, int faith_id, long exp ) : this( user_faith_id, faith_id, kInitialLimitBreakLevel, exp )
        {
        }

        public FaithInfo( ulong user_faith_id, int faith_id ) : this( user_faith_id, faith_id, kInitialLimitBreakLevel, kInitialExp )
        {
        }

        /// <summary>
        /// Recomputes Status and the ability flags from the current Level without waiting for a
        /// Level change.
        /// </summary>
        public void ResetStatus()
        {
            Status = FaithUtil.CalculateFaithStatus( FaithData, Level.Value );

            // ステータスに関係ある信仰習得条件の時、変化があるかを調べる
            SetAbilityAvailableByFaithLevel( Level.Value );
        }

        public void SetInfo( int faith_id, int limit_break_level, long exp )
        {
            // FaithId starts at kInvalidFaithId, so the first call with any other id loads the
            // tables; a call with id 0 on a fresh object loads nothing.
            bool faith_changed = (this.FaithId != faith_id);
            if( faith_changed )
            {
                this.FaithId = faith_id;

                this.FaithData     = FaithTablePeer.GetData( this.FaithId );
                this.FaithTypeData = FaithTypeTablePeer.GetData( this.FaithData.FaithType );
                this.JobData       = JobTablePeer.GetByPrimaryKey( this.FaithData.JobId );
                this.RoleList      = FaithUtil.GetFaithRoleList( this.FaithData.FaithRoleInstallGroup );

                // Rebuilt abilities start unavailable; they are re-evaluated after the values
                // below are set.
                this.AbilityList.Clear();
                // Each row of the faith's ability group becomes an unavailable FaithAbility.
                FaithAbilityTablePeer.GetDatas(this.FaithData.FaithAbilityGroup)
                    .ForEach( (FaithAbilityTable.FaithAbilityData data)=>
                              {
                                  this.AbilityList.Add(new FaithAbility(data));
                              } ); 
            }

            // MaxLevel must reflect the new limit-break level before the Exp handler derives Level
            // from it, so this order matters. ReactiveProperty only notifies on a changed value,
            // so repeating the same limit-break level or experience fires no handler.
            this.LimitBreakLevel.Value = limit_break_level;
            this.Exp.Value             = exp;

            // When the faith changes but Level keeps its value, the Level handler does not fire,
            // and Status and the rebuilt abilities would still reflect the old state. ResetStatus
            // covers that case and is skipped while Level is still invalid.
            if( faith_changed && this.Level.Value > kInvalidLevel )
            {
                ResetStatus();
            }
        }

        public bool IsValid()
        {
            // Validity depends only on FaithId, not on Level or table data.
            return (this.FaithId > kInvalidFaithId);
        }

        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            object obj;

            // Missing keys fall back to faith 0, limit break 0 and experience 0. With no "aid" on
            // a fresh object, SetInfo loads no tables and IsValid stays false, yet experience 0
            // still drives the handlers.
            int faith_id          = kInvalidFaithId;
            long exp              = kInitialExp;
            int limit_break_level = kInitialLimitBreakLevel;

            if( json_dic.TryGetValue( "ufid", out obj ) )
            {
                // UserFaithId and AssetCategory are written directly, because SetInfo does not
                // touch them.
                UserFaithId = System.Convert.ToUInt64( obj );
            }
            if( json_dic.TryGetValue( "acid", out obj ) )
            {
                AssetCategory = (EnumDefine.ASSET_CATEGORY)( System.Convert.ToInt32( obj ) );
            }
            if( json_dic.TryGetValue( "aid", out obj ) )
            {
                faith_id = System.Convert.ToInt32( obj );
            }
            if ( json_dic.TryGetValue( "lb", out obj ) )
            {
                limit_break_level = System.Convert.ToInt32(obj);
            }
            if( json_dic.TryGetValue( "num", out obj ) )
            {
                exp = System.Convert.ToInt64( obj );
            }
                
            SetInfo( faith_id, limit_break_level, exp );
        }

        public FaithInfo Clone()
        {
            // MemberwiseClone is shallow: the copy shares the ReactiveProperty objects, lists,
            // table rows and Status with the original, so writing Exp or Level through one is seen
            // by both.
            return (FaithInfo)MemberwiseClone();
        }

        /// <summary>
        /// 信仰レベルによる信仰融合の読みを行う
        /// </summary>
        public void SetAbilityAvailableByFaithLevel(int faith_level)
        {
            // Each ability ignores the call unless its learn type is FAITH_LEVEL and its target
            // matches.
            AbilityList.ForEach(
                (FaithAbility ability) =>
                {
                    ability.SetAvailableByFaithLevel(faith_level);
                });
        }

        /// <summary>
        /// クエストクリア回数による信仰融合の読みを行う
        /// </summary>
        public void SetAbilityAvailableByQuestClearCount(int world_dungeon_id, int quest_clear_count)
        {
            // Only QUEST_CLEAR_COUNT rows with an INVALID target category whose TargetId equals
            // world_dungeon_id are updated, by comparing the clear count with their TargetNumber.
            AbilityList.ForEach(
                (FaithAbility ability) =>
                {
                    ability.SetAvailableByQuestClearCount(world_dungeon_id, quest_clear_count);
                });
        }

        /// <summary>
        /// 資産カウントによる信仰融合の読みを行う
        /// </summary>
        public void SetAbilityAvailableByAssetCount(EnumDefine.ASSET_CATEGORY asset_category, int asset_id, int asset_count)
        {
            // Only ASSET_COUNT rows whose target category and id equal the given ones are updated.
            AbilityList.ForEach(
                (FaithAbility ability) =>
                {
                    ability.SetAvailableByAssetCount(asset_category, asset_id, asset_count);
                });
        }

        /// <summary>
        /// 信仰融合レベル検索
        /// </summary>
        public bool GetAbilityAvailableByFaithLevel(int old_level, int now_level)
        {
            // True when some ability's TargetNumber lies above old_level and at most now_level,
            // regardless of its learn type. With old 9 and now 12, targets 10 to 12 match and 9
            // does not; when now_level is not above old_level, nothing matches.
            FaithAbility find_data = AbilityList.Find( (FaithAbility ability) =>
                                                    {
                                                          return ( ability.FaithAbilityData.TargetNumber > old_level &&
                                                                   ability.FaithAbilityData.TargetNumber <= now_level);
                                                    } );
            if( find_data != null)
            {
                return true;
            }
            return false;
        }
    }
}
