namespace SELLEVIK.Chopin
{
	/// <summary>
	/// OS of a master data row; Common rows apply on every platform (EnumDefine.PLAT_FORM for the others).
	/// </summary>
	public enum CpOSType
	{
		Common = 0,
		iOS = 1,
		Android = 2,
	}
}
