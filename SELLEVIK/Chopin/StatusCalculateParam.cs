namespace SELLEVIK.Chopin
{
	/// <summary>Names used when the status is taken apart by attribute.</summary>
	public static class StatusCalculateParam
	{
		/// <summary>Resistance attributes (ids below 16); MIN is above every id, the start of a search for the lowest.</summary>
		public enum AttributeId
		{
			FIRE = 1,
			ICE,
			WIND,
			THUNDER,
			LIGHT,
			DARK,
			MIN,
		}
	}
}
