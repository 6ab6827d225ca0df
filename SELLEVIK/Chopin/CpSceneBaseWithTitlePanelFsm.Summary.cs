namespace SELLEVIK.Chopin
{

	/// <summary>
	/// 共通タイトル付き
	/// </summary>
	public partial class CpSceneBaseWithTitlePanelFsm : CpSceneBaseFsm
	{
	}
}
