/*
 * Parses the saved faith sets from JSON and looks them up by set number. FaithSetContainer builds
 * one FaithSetInfo per entry of "list". Each set keeps its number, a display name and the
 * CharacterFaithInfo entries parsed from its own "list". Lookups that find nothing return a
 * placeholder with set number 0, which IsValid rejects.
 */
using System.Linq;
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 信仰セット群情報
    /// </summary>
    public class FaithSetContainer : CpSaveData
    {
        public FaithSetContainer()
        {
            this.List = new List<FaithSetInfo>();
        }

        public List<FaithSetInfo> List{ get; private set; }

        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            // Import replaces the whole list; without a "list" key the container ends up empty.
            this.List.Clear();

            object obj;
            if( json_dic.TryGetValue( "list", out obj ) )
            {
                List<object> list = (List<object>)obj;
                list.ForEach( ( object item ) =>
                              {
                                  FaithSetInfo info = new FaithSetInfo();
                                  info.ImportFromJSON( (Dictionary<string, object>)item );

                                  this.List.Add( info );
                              } );
            }
        }

        public FaithSetInfo GetFaithSetInfo( int set_no )
        {
            // Returns the first set with that number; the placeholder is not added to List.
            return (List.Find( ( FaithSetInfo info ) => { return ( info.SetNo == set_no ); } )) ?? new FaithSetInfo();
        }
    }

    /// <summary>
    /// 信仰セット情報
    /// </summary>
    public class FaithSetInfo : CpSaveData
    {
        public const int kInvalidSetNo = 0;

        public FaithSetInfo()
        {
            // The default name is formatted from the text table with the set number, so set 0 gets
            // a name too.
            this.SetNo                   = kInvalidSetNo;
            this.Name                    = GetDefaultSetName( SetNo );
            this.CharacterFaithInfoList = new List<CharacterFaithInfo>();
        }

        public FaithSetInfo( int set_no ) : this()
        {
             // this() already formatted a name for set 0; it is replaced here using the real
             // number.
             this.SetNo  = set_no;
             this.Name   = GetDefaultSetName( SetNo );
        }

        public int SetNo{ get; set; }
        public string Name{ get; set; }
        public List<CharacterFaithInfo> CharacterFaithInfoList
        {
            get;
            private set;
        }

        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            object obj;
            // A missing "setno" gives set 0, which is invalid. A missing "cn" keeps the default
            // name for that number, and a missing "list" gives an empty set.
            int set_no = 0;
            if( json_dic.TryGetValue( "setno", out obj ) )
            {
                set_no = System.Convert.ToInt32( obj );
            }

            string name = GetDefaultSetName( set_no );
            if( json_dic.TryGetValue( "cn", out obj ) )
            {
                name = System.Convert.ToString( obj );
            }

            List<CharacterFaithInfo> character_faith_info_list = new List<CharacterFaithInfo>();
            if( json_dic.TryGetValue( "list", out obj ) )
            {
                // リストの場合
                List<object> list = (List<object>)obj;
                list.ForEach( ( object item ) =>
                              {
                                  CharacterFaithInfo character_faith_info = new CharacterFaithInfo();
                                  character_faith_info.ImportFromJSON( (Dictionary<string, object>)item );

                                  character_faith_info_list.Add( character_faith_info );
                              } );
            }

            SetInfo( set_no, name, character_faith_info_list );
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Keeps the set number but restores the default name and empties the set, so IsSetted
            // becomes false.
            SetInfo( SetNo, GetDefaultSetName( SetNo ), new List<CharacterFaithInfo>() );
        }

        public void SetInfo( int set_no, string name, List<CharacterFaithInfo> character_faith_info_list )
        {
            this.SetNo                   = set_no;
            this.Name                    = name;
            // The caller's list is stored as given, not copied, so later changes to it show in
            // this set.
            this.CharacterFaithInfoList = character_faith_info_list;
        }

        public bool IsContainsUserFaithId( ulong user_faith_id )
        {
            return CharacterFaithInfoList.Any( ( CharacterFaithInfo character_faith_info )=>
                                               {
                                                   return ( character_faith_info.UserFaithId == user_faith_id );
                                               } );
        }

        public List<ulong> GetSettedUserFaithIds()
        {
            // Returns one id per entry in list order; duplicates are kept.
            return CharacterFaithInfoList.Select( ( CharacterFaithInfo info ) => { return info.UserFaithId; } ).ToList();
        }

        public bool IsSetted()
        {
            // A set counts as filled only if its number is valid and it holds at least one
            // character entry.
            return ( IsValid() && ( CharacterFaithInfoList.Count > 0 ) );
        }

        public bool IsValid()
        {
            return ( SetNo > kInvalidSetNo );
        }

        public static string GetDefaultSetName( int set_no )
        {
            return string.Format( TextTablePeer.GetText( TextTablePeer.KEY.FAITH_SET_DEFAULT_NAME ), set_no );
        }
    }
}
