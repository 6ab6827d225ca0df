
namespace SELLEVIK.Chopin
{
	/**
	 * @brief レイド討伐戦績情報取得 [リクエストデータの定義]
	 * @details
	 * <pre>
	 * 概要：レイド討伐戦績情報取得
	 * 制限：無し
	 * 仕様：
	 * [request]
	 * userRaidBossConditionId:1:0
	 * [response]
	 * resultRaidList{
	 * raidId:0:0
	 * userRaidBossConditionId:0:0
	 * bossReleaseDate:0:0
	 * mvpDamage:0:0
	 * mvpName:1:0
	 * subjugateDate:0:0
	 * freeText:1:0
	 * damage:0:0
	 * mvpUserDamage:0:0
	 * ownDamage:0:0
	 * guildMemberCnt:0:0
	 * elapsedTime:0:0
	 * resultUserList{
	 *	userName:1:あいうえお
	 *	jobExp:0:42000
	 *	id:0:1
	 * }
	 * mvpUserList{
	 *	userName:1:かきくけこ
	 *	jobExp:0:84000
	 *	id:0:2
	 * }
	 * </pre>
	 */
	public class GetRaidSubjugateDetailRequest : RequestBase
    {
		//! パラメータ：ユーザーレイドボスID
		public int userRaidBossConditionId;

		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Command number for the raid result request, which is keyed by
			// userRaidBossConditionId.
			get { return 275; }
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
