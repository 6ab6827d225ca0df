/*
 * Tracks the levels of one job's abilities. The container's constructor fills its list from the
 * job ability table for the job id, one JobAbilityInfo per row at the initial level.
 * ImportFromJSON then applies saved levels only to entries already in that list. JobAbilityInfo
 * reloads its table row and ability identity only when its job ability id changes, and always
 * takes the given level.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class JobAbilityContainer : CpSaveData
    {
        /// <summary>
        /// The job id is kept so Initialize and Clone can rebuild the list from the table.
        /// </summary>
        private int job_id_;
        public JobAbilityContainer( int job_id )
        {
            job_id_ = job_id;
            this.List = new List<JobAbilityInfo>();
            Initialize( job_id_ );
        }

        public List<JobAbilityInfo> List{ get; private set; }

        public JobAbilityContainer Clone()
        {
            // The constructor builds a fresh list from the table, which the initializer then
            // replaces with a new list holding the same JobAbilityInfo objects as this container,
            // so level changes on one are seen by both.
            return new JobAbilityContainer( job_id_ ){ List = new List<JobAbilityInfo>( List ) };
        }

        private void Initialize( int job_id )
        {
            // An invalid job id leaves the list empty, so every lookup returns the placeholder.
            if( job_id == JobInfo.kInvalidJobId )
            {
                return;
            }

            // The list is filled only while empty, so calling Initialize again from ImportFromJSON
            // adds no duplicates.
            if( List.Count <= 0 )
            {
                JobAbilityTable.JobAbilityData[] ary = JobAbilityTablePeer.GetByJobIdJoinAbility( job_id );

                foreach( JobAbilityTable.JobAbilityData item in ary )
                {
                    this.List.Add( new JobAbilityInfo( item.JobAbilityId, AbilityInfoBase.kInitialLevel ) );
                }
            }
        }

        [SELLEVIK.Chopin.Script.CpLuaIgnoreBind]
        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            Initialize( job_id_ );

            object obj;

            if( json_dic.TryGetValue( "list", out obj ) )
            {
                // A null "list" keeps the current levels.
                if( obj == null )
                {
                    return;
                }

                List<object> list = (List<object>)obj;
                list.ForEach( ( object item ) =>
                              {
                                  Dictionary<string, object> d = (Dictionary<string, object>)item;
                                  object o;

                                  int job_ability_id = JobAbilityInfo.kInvalidJobAbilityId;
                                  if( d.TryGetValue( "jaid", out o ) )
                                  {
                                      job_ability_id = System.Convert.ToInt32( o );
                                  }

                                  JobAbilityInfo info = new JobAbilityInfo();
                                  // Saved entries whose jaid is not in the table list are skipped.
                                  // For a match, the entry's ImportFromJSON sees the same id, so
                                  // only its level changes.
                                  if( TryGetAbility( job_ability_id, out info ) )
                                  {
                                      info.ImportFromJSON( d );
                                  }
                              } );
            }
        }

        public JobAbilityInfo GetJobAbility( int job_ability_id )
        {
            // Returns the first match, or a placeholder with id 0 that is not added to List.
            return ( List.Find( ( JobAbilityInfo info ) => { return ( info.JobAbilityId == job_ability_id ); } ) ) ?? new JobAbilityInfo();
        }

        public JobAbilityInfo GetJobAbility( int ability_id, EnumDefine.ASSET_CATEGORY asset_category )
        {
            return ( List.Find( ( JobAbilityInfo info ) => { return ( ability_id == info.AbilityId && asset_category == info.AssetCategory ); } ) ) ?? new JobAbilityInfo();
        }

        public List<JobAbilityInfo> GetJobAbilityList( EnumDefine.ASSET_CATEGORY asset_category )
        {
            return List.FindAll( ( JobAbilityInfo info ) => { return asset_category == info.AssetCategory; } );
        }

        public bool TryGetAbility( int job_ability_id, out JobAbilityInfo job_ability_info )
        {
            job_ability_info = GetJobAbility( job_ability_id );
            return job_ability_info.IsValid();
        }

        public bool TryGetAbility( int ability_id, EnumDefine.ASSET_CATEGORY asset_category, out JobAbilityInfo job_ability_info )
        {
            job_ability_info = GetJobAbility( ability_id, asset_category );
            return job_ability_info.IsValid();
        }

        public bool SetJobAbilityLevel( int job_ability_id, int level )
        {
            JobAbilityInfo job_ability_info;
            if( TryGetAbility( job_ability_id, out job_ability_info ) )
            {
                job_ability_info.Level = level;
                return true;
            }
            return false;
        }
    }
    
    public sealed class JobAbilityInfo : AbilityInfoBase
    {
        public static readonly int kInvalidJobAbilityId = 0;
        
        public JobAbilityInfo()
        {
            this.JobAbilityId = kInvalidJobAbilityId;
            this.Level        = kInvalidLevel;
            this.JobAbilityData = new JobAbilityTable.JobAbilityData();
        }

        public JobAbilityInfo( int job_ability_id, int ability_level ) : this()
        {
            SetInfo( job_ability_id, ability_level );
        }

        public int JobAbilityId { get; private set; }
        public JobAbilityTable.JobAbilityData JobAbilityData{ get; set; }

        public void SetInfo( int job_ability_id, int ability_level )
        {
            // The table row, ability id, asset category and MaxLevel are reloaded only when the id
            // differs; a repeat call with the same id only updates the level.
            if( JobAbilityId != job_ability_id )
            {
                JobAbilityId = job_ability_id;
                JobAbilityData = JobAbilityTablePeer.GetByPrimaryKey( this.JobAbilityId );
                base.SetInfo( JobAbilityData.AbilityId, EnumDefine.ConvertToAssetCategory((EnumDefine.ABILITY_TYPE)JobAbilityData.AbilityType) );
                MaxLevel = JobAbilityData.MaxAbilityLevel;
            }

            base.Level = ability_level;
        }

        [SELLEVIK.Chopin.Script.CpLuaIgnoreBind]
        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            object obj;
            int job_ability_id = kInvalidJobAbilityId;
            // A missing "jaid" keeps the invalid id, which equals the placeholder's own id, so no
            // table lookup happens; a missing "lv" gives kInitialLevel.
            int ability_level = kInitialLevel;

            if( json_dic.TryGetValue( "jaid", out obj ) )
            {
                job_ability_id = System.Convert.ToInt32( obj );
            }
            if( json_dic.TryGetValue( "lv", out obj ) )
            {
                ability_level = System.Convert.ToInt32( obj );
            }

            SetInfo( job_ability_id, ability_level );
        }

        public JobAbilityInfo Clone()
        {
            // Shallow copy: it shares the JobAbilityData object with the original.
            return (JobAbilityInfo)MemberwiseClone();
        }
    }
}
