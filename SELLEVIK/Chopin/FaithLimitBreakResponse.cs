namespace SELLEVIK.Chopin
{
	/**
	 * @brief 信仰を限界突破 [レスポンスデータの定義]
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
	public class FaithLimitBreakResponse : ResponseBase
	{
        //! レスポンス：信仰ユーザーID 
		public ulong ufid;
        //! レスポンス：信仰ID 
		public int fid;
        //! レスポンス：限界突破回数 
		public int lb;
        //! レスポンス：信仰熟練度 
		public int exp;
        //! レスポンス：強化値 
		public int gr;
        //! レスポンス：アイテムスロットID 
		public int acid;
        //! レスポンス：アイテムID 
		public int aid;
        //! レスポンス：所持数 
		public long num;

	}

}
