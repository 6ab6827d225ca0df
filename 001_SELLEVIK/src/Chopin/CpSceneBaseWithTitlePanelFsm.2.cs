namespace SELLEVIK.Chopin
{

	/// <summary>
	/// 共通タイトル付き
	/// </summary>
	public class CpSceneBaseWithTitlePanelFsm : CpSceneBaseFsm
	{
	}
}
