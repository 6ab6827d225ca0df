namespace SELLEVIK.Chopin
{
	/**
	 * @brief レイド討伐履歴情報取得 [リクエストデータの定義]
	 * @details
	 * <pre>
	 * 概要：レイド討伐履歴情報取得
	 * 制限：無し
	 * 仕様：
	 * [request]
	 * no_body
	 * [response]
	 * resultRaidList{
	 * raidId:1:1
	 * raidName:1:血風の鉤竜
	 * bossReleaseDate:1:2015-08-26 15:22:26
	 * subjugateDate:1:2015-08-26 15:22:26
	 * consumptionObelisk:1:25
	 * obeliskType:1:0
	 * }
	 * </pre>
	 */
	public class GetRaidHistoryRequest : RequestBase
    {



		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Command number for the raid history request. The class has no fields, so nothing but
			// the command number goes out with it.
			get { return 274; }
		}

		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public override int GetCommandID()
		{
			// Returns the static CommandID so both access paths always give the same number.
			return CommandID;
		}
    }
}
