using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief 出現レイド一覧取得 [レスポンスデータの定義] 
	 * @details
	 * <pre>
	 * 概要：出現レイド一覧取得
	 * 制限：無し
	 * 仕様：
	 * 
	 * [request]
	 * no_body
	 * 
	 * [response]
	 * raidId:0:1
	 * raidList{
	 *	raidId:1:1
	 *	base_raid_name:1:あいう
	 *	remainingTime:1:10
	 *	raidDetailId:1:0
	 *	questDetailId:1:1
	 *	enemyId:1:1
	 *	userReace:1:2
	 *	userJob:1:0
	 *	userUnitContainerId:1:1
	 * }
	 * </pre>
	 */
	public class GetEmergingRaidListResponse : ResponseBase
	{
	    //! パラメータ：レイドID
        public int raidId;

		//! パラメータ：rm_raidの配列
		public List<EmergingRaidData> raidList = new List<EmergingRaidData>();

	}

}
