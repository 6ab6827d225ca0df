using System.Runtime.CompilerServices;
namespace SELLEVIK.Chopin { public partial class GachaEventGroupForceTable
{
	/// <summary>
	/// GachaEventGroupForceデータ.
	/// またこれにはテーブルデータ(CSV)との対応属性がついている
	/// テーブルアセット毎に独自のDefine文が必要
	/// AssetManagerのGetGachaEventGroupForceTableData（）で使用される
	/// クラスにはGachaEventGroupForceTableが取り込まれ動的に構成される
	/// </summary>
	public sealed partial class GachaEventGroupForceData : GachaEventGroupForceParameter
	{
		/// <summary>
		/// テーブルとの属性付け用の別名
		/// </summary>
		public GachaEventGroupForceParameter Param { get { return this; } }
	}
} }
