using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// ユーザーID情報クラス
  /// </summary>
	public class CpUserId
	{
		// このクライアントのゲームシステム上のユニークID
		public long UserId;

		// 上記のIDの文字列表現
		public string UUID = string.Empty;
	}
}
