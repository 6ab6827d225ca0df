/*
 * Holds the five campaign values read from a launch URL's query parameters. Import copies them
 * into the properties only when every one of the five keys is present.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// アクセス経由情報
	/// </summary>
	public class CpCampaignInfo {
		// キーは ServerCommon の AccessRequest のメンバーと一致すること
		public readonly string kCampaignTypeKey = "ct";
		public readonly string kCampaignIdKey = "id";
		public readonly string kCampaignCodeKey = "cc";
		public readonly string kSnsTypeKey = "st";
		public readonly string kSendTimeKey = "t";

		public CpCampaignInfo() {
		}

		// キャンパーンタイプ
		public int CampaignType { get; set; }
		// キャンパーンID
		public int CampaignId { get; set; }
		// キャンペーンコード
		public string CampaignCode { get; set; }
		// SNSの種類
		public int SnsType { get; set; }
		// 案内を送信した時刻
		public long SendTime { get; set; }

		/// <summary>
		/// クエリパラメータをインポートする。
		/// </summary>
		/// <returns>The import.</returns>
		/// <param name="query_param">Query parameter.</param>
		public bool Import(Dictionary<string, object> query_param) {
			// A null dictionary or any missing key returns false before anything is assigned, so
			// the properties keep their defaults.
			if (query_param == null || !GetIsValidQueryParamKey(query_param)) {
				return false;
			}

			// Values are converted one by one. If a later conversion throws, for example on a
			// non-numeric "id", the earlier properties are already set.
			CampaignType = Convert.ToInt32(query_param[kCampaignTypeKey]);
			CampaignId = Convert.ToInt32(query_param[kCampaignIdKey]);
			CampaignCode = Convert.ToString(query_param[kCampaignCodeKey]);
			SnsType = Convert.ToInt32(query_param[kSnsTypeKey]);
			SendTime = Convert.ToInt64(query_param[kSendTimeKey]);
			return true;
		}

		/// <summary>
		/// Checks only that each key exists, in a fixed order, and stops at the first one missing.
		/// It never inspects the values.
		/// </summary>
		private bool GetIsValidQueryParamKey(Dictionary<string, object> query_param) {
			// サーバから貰った GAE の URL で起動した時のクエリパラメータ(クエリパラメータがわからないと登録できない。)
			if (!query_param.ContainsKey(kCampaignTypeKey)) {
				return false;
			}
			if (!query_param.ContainsKey(kCampaignIdKey)) {
				return false;
			}
			if (!query_param.ContainsKey(kCampaignCodeKey)) {
				return false;
			}
			if (!query_param.ContainsKey(kSnsTypeKey)) {
				return false;
			}
			if (!query_param.ContainsKey(kSendTimeKey)) {
				return false;
			}
			return true;
		}
	}
}
