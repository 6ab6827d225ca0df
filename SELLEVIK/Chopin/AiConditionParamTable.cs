/*
 * Holds the rows of one table as a list of AiConditionParamData records, each pairing a
 * description with a parameter id. AddData appends rows, and GetAllData returns that same list
 * object.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// AI条件設定用のパラメータ
	////////////////////////////////////////////////////////////////////
	public class AiConditionParamTable : CpMasterTable
	{
		/// <summary>
		/// The constructor sets this to an empty list before any row is added.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<AiConditionParamData> data_list;

		[Serializable, CpLuaClass ("AiConditionParamData")]
		public class AiConditionParamData
		{
			/// <summary>
			/// Here the description takes index 0 and the id takes index 1, the reverse of the
			/// other tables in this set.
			/// </summary>
			[CpSerializeField(0, "0")]
			public string description_ = string.Empty;
			[CpSerializeField(1, "1")]
			public int param_id_;

			public string Description { get { return description_;} }
			public int ParamId { get { return param_id_;} }
		}


		public AiConditionParamTable ()
		{
			data_list = new System.Collections.Generic.List<AiConditionParamData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "ai_condition_param_t";
		}

		public System.Collections.Generic.List<AiConditionParamData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// The item is appended with no check on param_id_ or null.
		/// </summary>
		public void AddData(AiConditionParamData item)
		{
			data_list.Add(item);
		}
	}
}
