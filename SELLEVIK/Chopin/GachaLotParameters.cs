namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Base of the gacha lot and force rows; the rows hold their own columns and hand themselves
	/// on through Param.
	/// </summary>
	public class GachaGroupLotParameter
	{
	}

	public class GachaEventGroupLotParameter
	{
	}

	public class GachaEventGroupForceParameter
	{
	}
}
