namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Kind of content a share URL request is for (ScoutURLRequest.ct).
	/// </summary>
	public enum ContentTypeId
	{
		Scout = 1,
	}
}
