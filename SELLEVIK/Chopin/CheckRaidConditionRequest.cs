namespace SELLEVIK.Chopin
{
	/**
	* @brief レイドルームへの入室可能を確認 [リクエストデータの定義]
	* @details
	* <pre>
	* 概要：レイドボスの状態確認API
	* 制限：無し
	* 仕様：
	* [request]
	* userRaidBossConditionId:864
	* [response]
	* </pre>
	*/
	public class CheckRaidConditionRequest : RequestBase
    {
		//! パラメータ：ユーザーレイドボスID
		public int userRaidBossConditionId;

		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Command number for the raid status check. The matching response class has no fields,
			// so its result can only be read from what ResponseBase holds.
			get { return 276; }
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
