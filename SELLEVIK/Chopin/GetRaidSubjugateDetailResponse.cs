using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief レイド討伐戦績情報取得 [レスポンス受信データの定義]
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
	public class GetRaidSubjugateDetailResponse : ResponseBase
    {
		//! レスポンス：レイドID
		public int raidId;

		//! レスポンス：レイド詳細ID
		public int raidDetailId;

		//! レスポンス：ユーザーレイドボスID
		public int userRaidBossConditionId;

		//! レスポンス：クエスト詳細ID
		public int enemyCharacterId;

		//! レスポンス：最終Hp
		public long lastHp;

		//! パラメータ：レイド挑戦可能時間
		public long bossCloseTime;

		//! パラメータ：ボス状態タイプ
		public int bossConditionType;

		//! パラメータ：救援に駆けつけたユーザーID
		public long arrivalUserId;

		//! パラメータ：救援に駆けつけたユーザー名
		public string arrivalUserName;

		//! レスポンス：MVPユーザーの与ダメージ
		public long mvpUserDamage;

		//! レスポンス：自分の与ダメージ
		public long ownDamage;

		//! レスポンス：ギルドメンバー数
		public int guildMemberCnt;

		//! レスポンス：討伐にかかった時間
		public long elapsedTime;

		//! レスポンス：討伐に参加したユーザーリスト
		public List<RaidUserInfoList> finishUserList = new List<RaidUserInfoList>();

		//! レスポンス：MVPユーザーリスト
		public List<RaidUserInfoList> mvpUserList = new List<RaidUserInfoList>();

	}
}
