using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class ExecuteEvolutionRequest
	{
		public static byte CommandID {
			get { return 82; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// ベース装備インデックス
		/// </summary>
	public int base_equip_index;
		/// <summary>
		/// 0.予約 1.実行
		/// </summary>
	public int execute;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class ExecuteEvolutionResponse
	{
	public int result;
	public string detail;
	/// <summary>
	/// result_equip and the five ability lists below are created up front, so each is non-null
	/// before filling. ability_list_1 to ability_list_5 are parallel int lists, not one nested
	/// list.
	/// </summary>
	public int gil;
		/// <summary>
		/// 進化結果装備
		/// </summary>
		public Map52_result_equip result_equip = new Map52_result_equip();
		/// <summary>
		/// 進化結果覚醒能力
		/// </summary>
		public List<int> ability_list_1 = new List<int>();
		/// <summary>
		/// 進化結果覚醒能力
		/// </summary>
		public List<int> ability_list_2 = new List<int>();
		/// <summary>
		/// 進化結果覚醒能力
		/// </summary>
		public List<int> ability_list_3 = new List<int>();
		/// <summary>
		/// 進化結果覚醒能力
		/// </summary>
		public List<int> ability_list_4 = new List<int>();
		/// <summary>
		/// 進化結果覚醒能力
		/// </summary>
		public List<int> ability_list_5 = new List<int>();

	}

}
