namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Event ids every scene shares: Back is the back key's event, which
	/// CpSceneBaseWithTitlePanelFsm.SendEvent hands to the top scene's back-key action.
	/// </summary>
	public static class CpSceneBase
	{
		public enum Event
		{
			Back = -100,
		}
	}
}
