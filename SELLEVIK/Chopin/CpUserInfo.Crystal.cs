namespace SELLEVIK.Chopin
{
	public sealed partial class CpUserInfo
	{
		/// <summary>The user's crystals (gems) as the shops and happy power count them.</summary>
		public int CurrentCrystal
		{
			get { return (int)UserGem.Value; }
			set { UserGem.Value = value; }
		}
	}
}
