namespace SELLEVIK.Chopin
{
	/**
	 * @brief グループ招待情報取得API
	 * @details
	 * <pre>
	 * 概要：グループ招待情報取得API
	 * 制限：なし
	 * 仕様：リクエストにより招待者の情報が入ったJSONを返す。
	 *  [request]
	 *  no_body
	 *  [response]
	 * </pre>
	 */
	public class GroupInfoRequest : RequestBase
    {
		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Command number for the group invite request. It is lower than the raid commands,
			// which all sit in the 273 to 277 range.
			get { return 227; }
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
