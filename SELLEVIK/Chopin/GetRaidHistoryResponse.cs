using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief レイド討伐履歴情報取得 [レスポンス受信データの定義] 
	 * @details
	 * <pre>
	 * 概要：レイド討伐履歴情報取得
	 * 制限：無し
	 * 仕様：
	 * [request]
	 * no_body
	 * [response]
	 * resultRaidList{
	 * raidId:1:1
	 * raidName:1:血風の鉤竜
	 * bossReleaseDate:1:2015-08-26 15:22:26
	 * subjugateDate:1:2015-08-26 15:22:26
	 * consumptionObelisk:1:25
	 * obeliskType:1:0
	 * }
	 * </pre>
	 */
	public class GetRaidHistoryResponse : ResponseBase
    {
		//! パラメータ：rm_raid_historyの配列
		public List<RaidHistoryData> resultRaidList = new List<RaidHistoryData>();

    }
}
