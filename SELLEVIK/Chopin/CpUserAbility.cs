/*
 * Wraps an ability status id and resolves its status row and ability row from the ability tables
 * on first access, caching each once it is found. The ability row is found through the status
 * row's AbilityId, so AbilityData depends on AbilityStatusData resolving first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{

    /// <summary>
    /// ユーザー能力
    /// </summary>
    public sealed class CpUserAbility
    {
        /// <summary>
        /// Id given by the parameterless constructor.
        /// </summary>
        public static readonly int kInvalidAbilityId = -1;

        // -----------------------

        // 発現しているか否かに依らず、ステータスのIDを持つ。
        // ステータスIDは評価値と発現状態を判断する時に必要になる。
        private int ability_status_id_;

		private AbilityStatusTable.AbilityStatusData ability_status_data_;
        private AbilityTable.AbilityData ability_data_;

        public CpUserAbility()
        {
            this.ability_status_id_ = kInvalidAbilityId;
        }

        public CpUserAbility(int ability_status_id)
        {
            this.ability_status_id_ = ability_status_id;
        }

        public int AbilityStatusId {
            get{ return ability_status_id_; }
        }

        public AbilityStatusTable.AbilityStatusData AbilityStatusData {
            get {
                // A null lookup result is not cached, so a later access retries the lookup.
                if( ability_status_data_ == null ){
                    ability_status_data_ = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(this.ability_status_id_);
                }
                return ability_status_data_;
            }
        }

        public AbilityTable.AbilityData AbilityData {
            get {		
                if( ability_data_ == null ){					
                    // Scans the whole ability table for a row matching the status row's AbilityId
                    // and keeps the first; with no match the field stays null and is searched
                    // again next time.
                    IEnumerable<AbilityTable.AbilityData> et = GetAbilityTable().GetAllData.Where(n => n.AbilityId == AbilityStatusData.AbilityId );
		
                    if(et.Count() > 0) {
                        ability_data_ = et.First();
                    }
				}
			
                return ability_data_;  
            }
        }

        // 対象エリア
        public string TargetAreaString {
            get {
                string target_area_string = string.Empty;
                Debug.LogError("TODO");

                return target_area_string;
            }
        }

        // 発現タイプ
        public string AbilityTypeString {
            get {
                Debug.LogError("TODO");
                return "???";
            }
        }



        private AbilityTable GetAbilityTable()
        {
            return CpAbilityTableAccessor.AbilityInfoTable;
        }

        public string ThumbnailPath {
            get {
                // Reads through AbilityData, which is null when no ability row matched.
                return this.AbilityData.ThumbPass;
            }
        }

    }


}
