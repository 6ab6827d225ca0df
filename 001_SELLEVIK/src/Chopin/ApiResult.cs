namespace SELLEVIK.Chopin
{
	/// <summary>
	/// WebAPIレスポンスの result の値。
	/// </summary>
	public enum ApiResult
	{
		SUCCESS = 0,
	}
}
