/*
 * Reads AfterNoticeTable rows in two ways. GetFirst returns the first row whatever its DeleteFlg,
 * while GetBody joins the NoticeDetail text of the live rows into one string.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class AfterNoticeTablePeer
	{
		/// <summary>
		/// （参照系）AfterNoticeTableの全データ取得
		/// </summary>
		public static AfterNoticeTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AfterNoticeTable;
		}

		/// <summary>
		/// （参照系）AfterNoticeTableの先頭レコード取得
		/// </summary>
		public static AfterNoticeTable.AfterNoticeData GetFirst()
		{
			// First throws InvalidOperationException when the table has no rows.
			return GetTable().GetAllData.First();
		}

        public static string GetBody()
        {
            // Uses only rows with DeleteFlg 0, ordered by AfterNoticeId. Each detail is followed
            // by a newline, so rows "A" and "B" give "A\nB\n", and no rows give an empty string.
            var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0).OrderBy(p => p.AfterNoticeId);
            string result_str = string.Empty;
            foreach (AfterNoticeTable.AfterNoticeData data in result)
            {
                result_str += data.NoticeDetail + "\n";
            }
            return result_str;
        }
    }
}
