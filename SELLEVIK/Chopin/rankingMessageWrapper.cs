using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetRankingRequest
	{
		/// <summary>
		/// ranking_kind uses the same 1 to 4 codes as GetRankingSegmentRequest and
		/// GetEventRankingRequest.
		/// </summary>
		public static byte CommandID {
			get { return 140; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 1.総合力 2.職業 3.クローゼット 4.憧れ
		/// </summary>
	public int ranking_kind;
		/// <summary>
		/// ランキングセグメントID
		/// </summary>
	public int ranking_segment_id;
		/// <summary>
		/// 職業総合かどうか
		/// </summary>
	public int is_job;
		/// <summary>
		/// 0 = どちらでもない、1 = 自分だけ, 2 = 自分+α
		/// </summary>
	public int myself_flg;
		/// <summary>
		/// 取得開始順位
		/// </summary>
	public int start_ranking;
		/// <summary>
		/// 職業ID
		/// </summary>
	public int job_id;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetRankingResponse
	{
	public int result;
	public string detail;
	public string rankingName;
	public string description;
	public int jobId;
	public int numberOfPeople;
	/// <summary>
	/// before_start_ranking and next_start_ranking are named to pair with the request's
	/// start_ranking.
	/// </summary>
	public int before_start_ranking;
	public int next_start_ranking;
		/// <summary>
		/// ユーザランキングリスト
		/// </summary>
		public List<RankingInfo> rankingList = new List<RankingInfo>();

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetRankingSegmentRequest
	{
		public static byte CommandID {
			get { return 141; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 1.総合力 2.職業 3.クローゼット 4.憧れ
		/// </summary>
	public int ranking_kind;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetRankingSegmentResponse
	{
	public int result;
	public string detail;
	/// <summary>
	/// Returns two segment IDs, total and job, in one response, whereas GetRankingRequest takes a
	/// single ranking_segment_id together with is_job.
	/// </summary>
	public int myTotalRankingSegmentId;
	public int myJobRankingSegmentId;
	public int myJobId;
	public string rankingName;
		/// <summary>
		/// ランキング対象セグメントリスト
		/// </summary>
		public List<SegmentInfo> rankingSegmentList = new List<SegmentInfo>();

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetEventRankingRequest
	{
		/// <summary>
		/// Unlike GetRankingRequest, this selects by world_area_id and dungeon_id instead of by a
		/// segment.
		/// </summary>
		public static byte CommandID {
			get { return 142; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 1.総合力 2.職業 3.クローゼット 4.憧れ
		/// </summary>
	public int ranking_kind;
		/// <summary>
		/// ワールドエリアID
		/// </summary>
	public int world_area_id;
		/// <summary>
		/// ダンジョンID
		/// </summary>
	public int dungeon_id;
		/// <summary>
		/// 取得開始順位
		/// </summary>
	public int start_ranking;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetEventRankingResponse
	{
	public int result;
	public string detail;
	public string area_name;
	public string dungeon_name;
	public int currentDungeonId;
	public int numberOfPeople;
	/// <summary>
	/// Same paging pair as GetRankingResponse; top_user, myself and the two lists below all start
	/// non-null.
	/// </summary>
	public int before_start_ranking;
	public int next_start_ranking;
		/// <summary>
		/// ユーザランキングリスト
		/// </summary>
		public List<EventRankingInfo> rankingList = new List<EventRankingInfo>();
		/// <summary>
		/// ユーザランキング_top
		/// </summary>
		public Map82_top_user top_user = new Map82_top_user();
		/// <summary>
		/// ユーザランキング_myself
		/// </summary>
		public Map83_myself myself = new Map83_myself();
		/// <summary>
		/// イベントダンジョンリスト
		/// </summary>
		public List<DungeonInfo> dungeonList = new List<DungeonInfo>();

	}

}
