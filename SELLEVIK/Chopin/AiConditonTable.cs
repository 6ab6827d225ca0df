/*
 * Holds the rows of one table as a list of AiConditonData records, each giving a condition id, a
 * description and an int parameter type. Rows come in through AddData in call order, and
 * GetAllData returns the list itself.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// AIの条件設定用のマスタです。
	////////////////////////////////////////////////////////////////////
	public class AiConditonTable : CpMasterTable
	{
		/// <summary>
		/// The constructor makes this an empty list, so GetAllData never returns null for a table
		/// built with new.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<AiConditonData> data_list;

		[Serializable, CpLuaClass ("AiConditonData")]
		public class AiConditonData
		{
			[CpSerializeField(0, "0")]
			public int condition_id_;
			[CpSerializeField(1, "1")]
			public string description_ = string.Empty;
			/// <summary>
			/// param_type_ is stored as a plain int, and this class attaches no meaning to its
			/// value.
			/// </summary>
			[CpSerializeField(2, "2")]
			public int param_type_;

			public int ConditionId { get { return condition_id_;} }
			public string Description { get { return description_;} }
			public int ParamType { get { return param_type_;} }
		}


		public AiConditonTable ()
		{
			data_list = new System.Collections.Generic.List<AiConditonData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "ai_conditon_t";
		}

		public System.Collections.Generic.List<AiConditonData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// Rows are appended as given, so repeated condition ids are kept.
		/// </summary>
		public void AddData(AiConditonData item)
		{
			data_list.Add(item);
		}
	}
}
