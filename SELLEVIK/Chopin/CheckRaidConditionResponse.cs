namespace SELLEVIK.Chopin
{
	/**
	* @brief レイドルームへの入室可能を確認 [レスポンスデータの定義]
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
	public class CheckRaidConditionResponse : ResponseBase
	{
	}
}
