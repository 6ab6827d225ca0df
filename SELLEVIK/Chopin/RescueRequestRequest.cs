namespace SELLEVIK.Chopin
{
	/**
	* @brief レイド救援要請 [リクエストデータの定義]
	* @details
	* <pre>
	* 概要：レイド救援要請
	* 制限：無し
	* 仕様：
	* [request]
	* userRaidBossConditionId:864
	* [response]
	* </pre>
	*/
	public class RescueRequestRequest : RequestBase
    {
		//! パラメータ：ユーザーレイドボスID
		public int userRaidBossConditionId;

		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Command number for the rescue call. It takes the same userRaidBossConditionId key as
			// the status check but a different command number.
			get { return 277; }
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
