using System.Runtime.CompilerServices;
namespace SELLEVIK.Chopin { public partial class GachaEventGroupLotTable
{
	/// <summary>
	/// GachaEventGroupLotデータ.
	/// またこれにはテーブルデータ(CSV)との対応属性がついている
	/// テーブルアセット毎に独自のDefine文が必要
	/// AssetManagerのGetGachaEventGroupLotTableData（）で使用される
	/// クラスにはGachaEventGroupLotTableが取り込まれ動的に構成される
	/// </summary>
	public sealed partial class GachaEventGroupLotData : GachaEventGroupLotParameter
	{
		/// <summary>
		/// テーブルとの属性付け用の別名
		/// </summary>
		public GachaEventGroupLotParameter Param { get { return this; } }
	}
} }
