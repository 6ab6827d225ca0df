/*
 * Builds ReportKindData rows from a list of ReportKindMasterData by copying each entry's id and
 * name into read-only properties. A null list leaves AllData empty.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class ReportKindTable {
		public class ReportKindData
		{
			public ReportKindData()
			{
				Name	= string.Empty;
			}

			public ReportKindData(ReportKindMasterData data)
			{
				ReportKindId	= data.report_kind_id;
				Name	        = data.name;
			}

			public int		ReportKindId	{ get; private set; }
			public string	Name	        { get; private set; }
		}

		public List<ReportKindData>		AllData	{ get; private set; }

		public ReportKindTable()
		{
			AllData	= new List<ReportKindData>();
		}

		public ReportKindTable(List<ReportKindMasterData> data_list)
			: this()
		{
			if (data_list == null)
			{
				return;
			}

			AllData.Clear();
			// Creates one row per source entry, in source order.
			data_list.ForEach(data => AllData.Add(new ReportKindData(data)));
		}
	}
}
