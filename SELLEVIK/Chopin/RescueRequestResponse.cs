namespace SELLEVIK.Chopin
{
	/**
	* @brief レイド救援要請 [レスポンスデータの定義]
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
	public class RescueRequestResponse : ResponseBase
	{
	}
}
