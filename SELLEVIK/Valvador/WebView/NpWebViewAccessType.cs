namespace Valvador.WebView
{
	/// <summary>
	/// WebViewのアクセス種別.
	/// </summary>
	public enum NpWebViewAccessType
	{
		/// <summary>
		/// Explicit values keep Back at 0 and Next at 1 even if the members are reordered.
		/// </summary>
		Back = 0,
		Next = 1
	}
}
