namespace SELLEVIK.Chopin.Audio
{
	/// <summary>
	/// Category bits of the sounds made by CpAudioManager: the volume is kept per category.
	/// </summary>
	public static class CpAudioCategory
	{
		public const uint CpBgm = 0x80000000u;
		public const uint CpSe = 0x40000000u;
		public const uint TYPE_BGM = CpBgm;
		public const uint TYPE_SE = CpSe;
	}
}
