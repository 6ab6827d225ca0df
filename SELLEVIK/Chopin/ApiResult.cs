namespace SELLEVIK.Chopin
{
	/// <summary>
	/// WebAPIレスポンスの result の値。
	/// </summary>
	public enum ApiResult
	{
		SUCCESS = 0,
		// The nether beast quest scene takes these two as a success (values guessed: no file gives them).
		CONNECT_CROQUIS_NEINVETABLE = 1701,
		CONNECT_CROQUIS_MAINTENANCE = 1702,
	}
}
