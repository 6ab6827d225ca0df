namespace SELLEVIK.Chopin
{
	/**
	 * @brief 出現レイド一覧取得 [リクエストデータの定義] 
	 * @details
	 * <pre>
	 * 概要：出現レイド一覧取得
	 * 制限：無し
	 * 仕様：
	 * 
	 * [request]
	 * no_body
	 * 
	 * [response]
	 * raidId:0:1
	 * raidList{
	 *	raidId:1:1
	 *	base_raid_name:1:あいう
	 *	remainingTime:1:10
	 *	raidDetailId:1:0
	 *	questDetailId:1:1
	 *	enemyId:1:1
	 *	userReace:1:2
	 *	userJob:1:0
	 *	userUnitContainerId:1:1
	 * }
	 * </pre>
	 */
	public class GetEmergingRaidListRequest : RequestBase
    {
		//! パラメータ：レイドID
        public int raidId;

		//! パラメータ：フィールドマップ公開領域を指定
		public int type;

		/**
		 * @brief リクエストID取得
		 * @return リクエストID
		 */
		public static int CommandID
		{
			// Command number for the raid list request. The spec block says no_body, but raidId
			// and type are still fields of this class.
			get { return 273; }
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
