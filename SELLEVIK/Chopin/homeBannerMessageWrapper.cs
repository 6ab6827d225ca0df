using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetHomeBannerMasterRequest
	{
		public static byte CommandID {
			get { return 150; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetHomeBannerMasterResponse
	{
	public int result;
	public string detail;
		/// <summary>
		/// バナー
		/// </summary>
		public List<Map74_bannerList> bannerList = new List<Map74_bannerList>();

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class EnemyPickupMasterRequest
	{
		/// <summary>
		/// argType and targetId go together: targetId holds an ability ID or an individual ID,
		/// according to the choice made in argType.
		/// </summary>
		public static byte CommandID {
			get { return 151; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 0フリー指定　1アビリティ指定
		/// </summary>
	public int argType;
		/// <summary>
		/// アビリティIDもしくは個体ID
		/// </summary>
	public int targetId;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class EnemyPickupMasterResponse
	{
	/// <summary>
	/// enemyPickup starts non-null, like bannerList in GetHomeBannerMasterResponse, so callers need
	/// no null check before data arrives.
	/// </summary>
	public int result;
	public string detail;
		/// <summary>
		/// バナー
		/// </summary>
		public Map75_enemyPickup enemyPickup = new Map75_enemyPickup();

	}

}
