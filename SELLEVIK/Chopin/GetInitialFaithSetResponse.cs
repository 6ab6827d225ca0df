namespace SELLEVIK.Chopin
{
	/**
	 * @brief 初期装備（コーデ）取得レスポンス 
	 * @details
	 * <pre>
	 * 概要：初期キャラ登録初期装備（コーデ）取得を行う 
	 * 制限：無し
	 * 仕様：
	 * 
	 * [request]
	 * no_body
	 * [response]
	 * CharacterFaith:3001,3002,3003,3004,3005
	 * ClosetFaithContainer:3001,3002,3003,3004,3005
	 * 
	 * 
	 * </pre>
	 */
	public class GetInitialFaithSetResponse : ResponseBase
	{

        //! レスポンス：キャラクター所持
		public string CharacterFaith;

        //! レスポンス：クローゼット所持
		public string ClosetFaithContainer;
	}

}
