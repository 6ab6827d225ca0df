/*
 * Holds the rows of one table as a list of AiTargetData records, each a target id with a
 * description. AddData appends in call order, and GetAllData hands back the same list rather than
 * a copy.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// AI行動実行対象者マスタ
	////////////////////////////////////////////////////////////////////
	public class AiTargetTable : CpMasterTable
	{
		/// <summary>
		/// The constructor starts this as an empty list.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<AiTargetData> data_list;

		[Serializable, CpLuaClass ("AiTargetData")]
		public class AiTargetData
		{
			/// <summary>
			/// The two columns take indices 0 and 1, id first.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int target_id_;
			[CpSerializeField(1, "1")]
			public string description_ = string.Empty;

			public int TargetId { get { return target_id_;} }
			public string Description { get { return description_;} }
		}


		public AiTargetTable ()
		{
			data_list = new System.Collections.Generic.List<AiTargetData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "ai_target_t";
		}

		public System.Collections.Generic.List<AiTargetData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// The item is appended without checks for null or repeated target_id_.
		/// </summary>
		public void AddData(AiTargetData item)
		{
			data_list.Add(item);
		}
	}
}
