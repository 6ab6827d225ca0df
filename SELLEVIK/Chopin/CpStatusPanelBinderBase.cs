using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// セーブデータの動的な画面出力オーバーライド
	/// </summary>
	public class CpStatusPanelBinderBase : ICpUIBase
    {
    }
}
