/*
 * Holds status ailment overlap master rows in a serializable list that starts empty and grows
 * through AddData. GetAllData returns the list itself rather than a copy, and each row exposes its
 * fields through getter properties, with DeleteFlg left for callers to filter on.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{

	public class StatusAilmentOverlapTable : CpMasterTable
	{

		[SerializeField]
		protected List<StatusAilmentOverlapData> data_list;

		public StatusAilmentOverlapTable()
		{
			data_list = new List<StatusAilmentOverlapData>();
		}

		public virtual string GetMasterTableName()
		{
			return "status_ailment_overlap_m";
		}

		public List<StatusAilmentOverlapData> GetAllData{ get{ return this.data_list; }
		}

		public void AddData(StatusAilmentOverlapData item)
		{
			this.data_list.Add(item);
		}

		[System.Serializable]
		[CpLuaClass("StatusAilmentOverlapData")]
		public class StatusAilmentOverlapData
		{


			[CpSerializeField(0, "0")]
			public int status_ailment_overlap_id_;


			/// <summary>
			/// The name defaults to empty, so a row holds a null name only if one is assigned.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string status_ailment_overlap_name_ = string.Empty;


			/// <summary>
			/// User ids are strings in this table, unlike the int user ids in the SNS share message
			/// rows.
			/// </summary>
			[CpSerializeField(2, "2")]
			public string create_user_id_ = string.Empty;


			[CpSerializeField(3, "3")]
			public string update_user_id_ = string.Empty;


			[CpSerializeField(4, "4")]
			public int delete_flg_;

			public int StatusAilmentOverlapId { get { return this.status_ailment_overlap_id_; }
			}
			public string StatusAilmentOverlapName { get { return this.status_ailment_overlap_name_; }
			}
			public string CreateUserId { get { return this.create_user_id_; }
			}
			public string UpdateUserId { get { return this.update_user_id_; }
			}
			public int DeleteFlg { get { return this.delete_flg_; }
			}
		}
	}

}
