namespace SELLEVIK.Chopin
{
	/// <summary>
	/// OS of a master data row; Common rows apply on every platform, the others carry EnumDefine.PLAT_FORM.
	/// </summary>
	public enum CpOSType
	{
		Common = EnumDefine.PLAT_FORM.OTHER,
	}
}
