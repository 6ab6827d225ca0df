/*
 * Holds status ailment kind master rows in a serializable list that starts empty and grows through
 * AddData. GetAllData returns that list itself, and each row exposes its fields through getter
 * properties, with DeleteFlg left for callers to filter on.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{

	public class StatusAilmentKindTable : CpMasterTable
	{

		[SerializeField]
		protected List<StatusAilmentKindData> data_list;

		public StatusAilmentKindTable()
		{
			data_list = new List<StatusAilmentKindData>();
		}

		public virtual string GetMasterTableName()
		{
			return "status_ailment_kind_m";
		}

		public List<StatusAilmentKindData> GetAllData{ get{ return this.data_list; }
		}

		public void AddData(StatusAilmentKindData item)
		{
			this.data_list.Add(item);
		}

		[System.Serializable]
		[CpLuaClass("StatusAilmentKindData")]
		public class StatusAilmentKindData
		{


			[CpSerializeField(0, "0")]
			public int status_ailment_kind_id_;


			/// <summary>
			/// The name defaults to empty, so a row holds a null name only if one is assigned.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string status_ailment_kind_name_ = string.Empty;


			/// <summary>
			/// User ids here are strings, unlike the int user ids in the SNS share message rows.
			/// </summary>
			[CpSerializeField(2, "2")]
			public string create_user_id_ = string.Empty;


			[CpSerializeField(3, "3")]
			public string update_user_id_ = string.Empty;


			[CpSerializeField(4, "4")]
			public int delete_flg_;

			public int StatusAilmentKindId { get { return this.status_ailment_kind_id_; }
			}
			public string StatusAilmentKindName { get { return this.status_ailment_kind_name_; }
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
