namespace SELLEVIK.Chopin
{
	/**
	 * @brief 信仰を限界突破 [リクエストデータの定義] 
	 * @details
	 * <pre>
	 * 概要：信仰を限界突破 
	 * 制限：無し
	 * 仕様：
	 * 
	 * [request]
	 * ufid:1:3
	 * acid:0:67818
	 * aid:0:31
	 * num:0:1
	 * 
	 * [response]
	 * ufid:1
	 * fid:0
	 * lb:1
	 * exp:39
	 * gr:3
	 * acid:1
	 * aid:67819
	 * num:2
	 * </pre>
	 */
	public class FaithLimitBreakRequest : RequestBase
    {
        //! パラメータ：信仰ID 
		public ulong ufid;
        //! パラメータ：アイテムスロットID 
		public int acid;
        //! パラメータ：アイテムID 
		public int aid;
        //! パラメータ：所持数 
		public long num;


        /**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Command number this request is sent under. Each request class here returns its own
			// value, so a duplicate would route two requests to the same handler.
			get { return 263; }
		}

		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public override int GetCommandID()
		{
			// Returns the static CommandID so callers holding only a RequestBase get the same
			// number as code that reads the type directly.
			return CommandID;
		}
    }
}
