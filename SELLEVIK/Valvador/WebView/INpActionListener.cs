namespace Valvador.WebView
{
	///WebViewからのコール後のアクションを適用する
	public interface INpActionListener  {

		/// <summary>
		/// Webviewアクション適用依頼.
		/// </summary>
		/// <remarks>
		/// WebViewから実行したいアクションリスト用
		/// </remarks>
		void OnActionEvent( string jsonString );
		
	}

}
