namespace SELLEVIK.Chopin
{
	/// <summary>
	/// State machine events shared by the scenes; kept clear of each scene's own StateEvent values.
	/// </summary>
	public enum CpCommonSceneTransitionEvent
	{
		BackKeyPushed = 10000,
	}
}
