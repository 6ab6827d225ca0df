using System.Runtime.CompilerServices;
namespace SELLEVIK.Chopin { public partial class GachaGroupLotTable
{
	/// <summary>
	/// GachaGroupLotデータ.
	/// またこれにはテーブルデータ(CSV)との対応属性がついている
	/// テーブルアセット毎に独自のDefine文が必要
	/// AssetManagerのGetGachaGroupLotTableData（）で使用される
	/// クラスにはGachaGroupLotTableが取り込まれ動的に構成される
	/// </summary>
	public sealed partial class GachaGroupLotData : GachaGroupLotParameter
	{
		/// <summary>
		/// テーブルとの属性付け用の別名
		/// </summary>
		public GachaGroupLotParameter Param { get { return this; } }
	}
} }
