namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The empty result a save-data sync command hands on in place of a failed call's response.
	/// </summary>
	public class Status
	{
	}
}
