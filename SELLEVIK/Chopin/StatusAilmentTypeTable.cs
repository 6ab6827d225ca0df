/*
 * Holds status ailment type master rows in a serializable list that starts empty and grows through
 * AddData. GetAllData returns that list itself, and each row exposes its fields through getter
 * properties, with DeleteFlg left for callers to filter on.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{

	public class StatusAilmentTypeTable : CpMasterTable
	{

		[SerializeField]
		protected List<StatusAilmentTypeData> data_list;

		public StatusAilmentTypeTable()
		{
			data_list = new List<StatusAilmentTypeData>();
		}

		public virtual string GetMasterTableName()
		{
			return "status_ailment_type_m";
		}

		public List<StatusAilmentTypeData> GetAllData{ get{ return this.data_list; }
		}

		public void AddData(StatusAilmentTypeData item)
		{
			this.data_list.Add(item);
		}

		[System.Serializable]
		[CpLuaClass("StatusAilmentTypeData")]
		public class StatusAilmentTypeData
		{


			[CpSerializeField(0, "0")]
			public int status_ailment_type_id_;


			/// <summary>
			/// The name defaults to empty, so a row holds a null name only if one is assigned.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string status_ailment_type_name_ = string.Empty;


			/// <summary>
			/// User ids here are strings, unlike the int user ids in the SNS share message rows.
			/// </summary>
			[CpSerializeField(2, "2")]
			public string create_user_id_ = string.Empty;


			[CpSerializeField(3, "3")]
			public string update_user_id_ = string.Empty;


			[CpSerializeField(4, "4")]
			public int delete_flg_;

			public int StatusAilmentTypeId { get { return this.status_ailment_type_id_; }
			}
			public string StatusAilmentTypeName { get { return this.status_ailment_type_name_; }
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
