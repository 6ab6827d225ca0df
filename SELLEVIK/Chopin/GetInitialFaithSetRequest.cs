namespace SELLEVIK.Chopin
{

	/**
	 * @brief 初期装備（コーデ）取得リクエスト 
	 * @details
	 * <pre>
	 * 概要：初期キャラ登録初期装備（コーデ）取得を行う 
	 * 制限：無し
	 * 仕様：
	 * [request]
	 * no_body
	 * [response]
	 * </pre>
	 */
	public class GetInitialFaithSetRequest : RequestBase
    {
        /**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Command number for the starter faith set request. The class has no fields, so
			// nothing but the command number goes out with it.
			get { return 264; }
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
