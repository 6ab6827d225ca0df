using UnityEngine;
using System.Collections.Generic;
using Valvador.WebView;
using MiniJSON;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
  /// <summary>
  /// @~english   Controller for displaying the WebView. In addition to control of the open and close of the WebView can also respond to the button press ( callback handler ) .
  /// @~japanese  WebViewを表示するためのコントローラー.WebViewの開閉の制御のみでなく,ボタン押下時の各種処理を行うこともできます.
  /// @~
  /// @~china   Controller for displaying the WebView. In addition to control of the open and close of the WebView can also respond to the button press ( callback handler ) .
  /// @~taiwan  Controller for displaying the WebView. In addition to control of the open and close of the WebView can also respond to the button press ( callback handler ) .
  /// </summary>
  public class CpWebViewController : MonoBehaviour, INpWebViewListener, INpActionListener
  {
    private Valvador.WebView.NpWebView webview_ = null;

    private CpSceneRenderer scene_renderer_ = null;

    private CpCommonPopWebView common_pop_webview_ = null;

    private string url_ = null;

    /// <summary>
    /// ページが戻る時のイベント
    /// </summary>
    public event System.Action OnBackPage;
    /// <summary>
    /// ウェブビューを削除する時のイベント
    /// </summary>
    public event System.Action OnClose;

    /// <summary>
    /// @~english	Update webview controller
    /// @~japanese	WebViewコントローラの更新
    /// @~
    /// @~china	Update webview controller
    /// @~taiwan	Update webview controller
    /// </summary>
    private void Update()
    {
      if ((webview_ == null) ||
        (common_pop_webview_ == null)) { return; }
#if UNITY_EDITOR
      if (Input.GetKeyDown(KeyCode.Escape)) {
        this.BackPage();
      }
#else
      if (Input.GetKeyDown(KeyCode.Escape)) {
        this.BackPage();
      }
#endif
    }

    /// <summary>
    /// @~english	Initialization
    /// @~japanese	初期化
    /// @~
    /// @~china	Initialization
    /// @~taiwan	Initialization
    /// </summary>
    /// <param name="common_pop_webview_base">	ポップアップウィンドウを表示するプレファブ	</param>
    public void Initialize(
     CpCommonPopWebView common_pop_webview_base
    )
    {
      if (scene_renderer_ == null) {
        scene_renderer_ = FindObjectOfType<CpSceneRenderer>();
      }

      if (common_pop_webview_ == null) {
        Canvas foreground_canvas = GameObject.Find("Canvas-Foreground").GetComponent<Canvas>();

        common_pop_webview_ =
        Instantiate<CpCommonPopWebView>(common_pop_webview_base);
        scene_renderer_.ForegroundCanvas.AddUI(common_pop_webview_.gameObject);
        common_pop_webview_.SetUp(foreground_canvas);
        // 閉じるに統一
        common_pop_webview_.Closed();
      }
      else {
        // ポップアップウィンドウが表示されている場合は,
        // WebViewを開くイベントがセットされているので,解除して,閉じる.
        common_pop_webview_.OnClickBackBtnEvent -= OnClick_PopBackBtn;
        common_pop_webview_.OnClickCloseBtnEvent -= OnClick_PopCloseBtn;
        // 閉じるに統一
        common_pop_webview_.Closed();
      }

      // 前回開いていたWebViewを閉じる.
      if (webview_ != null) {
        webview_.Close();
        webview_.Destroy();
        webview_ = null;
      }
    }


		/// <summary>
		/// @~english Open webview controller
		/// @~japanese WebViewコントローラを開く
		/// @~
		/// @~chinese Open webview controller
		/// @~taiwan Open webview controller
		/// </summary>
		/// <param name="url">URL</param>
		public void Open(
			string url
		)
		{
			url_ = url;
			// WebViewが開かれていない場合は,新規にWebViewを生成する.
			if (webview_ == null) {
				webview_ = new NpWebView();
				webview_.SetNpWebViewListener(gameObject, this);
				webview_.SetActionListener(gameObject, this);			
				webview_.SetHardwareAccelerated(true);
                webview_.SetBackgroundColor(1f, 1f, 1f, 1f);
                webview_.ReSize(common_pop_webview_.WebViewAreaScreenSize.x, Screen.height - common_pop_webview_.WebViewAreaScreenSize.y, common_pop_webview_.WebViewAreaScreenSize.width, common_pop_webview_.WebViewAreaScreenSize.height);
			}
			// 外部ブラウザURLを消去する
			webview_.ClearExternalBrowserUrl();

			if (common_pop_webview_.IsOpened == false) {
				// ポップアップウィンドウが表示されていない場合は,ポップアップウィンドウを開いて,
				// コールバックでWebViewを開く.

				RectTransform transform = common_pop_webview_.gameObject.GetComponent<RectTransform>();
				transform.SetSiblingIndex(transform.parent.GetComponentsInChildren<Transform>().Length);

				common_pop_webview_.OnClickBackBtnEvent += OnClick_PopBackBtn;
				common_pop_webview_.OnClickCloseBtnEvent += OnClick_PopCloseBtn;
				common_pop_webview_.Open(OnOpend_PopWebView);
			}
			else {
				// ポップアップウィンドウが表示されている場合は,WebViewを開く.

				webview_.Open(url_, null, string.Empty);
			}
		}


		/// <summary>
		/// @~english Open webview controller
		/// @~japanese WebViewコントローラを開く
		/// @~
		/// @~chinese Open webview controller
		/// @~taiwan Open webview controller
		/// </summary>
		/// <param name="url">URL</param>
		/// <param name="external_urls">外部ブラウザで開くURL文字列リスト(部分文字列が一致したらいくつでも)</param>
		public void Open(
			string url,
			List<string> external_urls
		)
		{
			Open(url);
			webview_.SetExternalBrowserUrl(external_urls);
		}

		/// <summary>
		/// @~english Close webview controller
		/// @~japanese WebViewコントローラを閉じる
		/// @~
		/// @~chinese Close webview controller
		/// @~taiwan Close webview controller
		/// </summary>
		public void Close()
		{
			// WebView確認用のポップアップウィンドウが開かれている.
			if (common_pop_webview_ != null) {
				// 各ボタンのイベントを解除.
				common_pop_webview_.OnClickBackBtnEvent -= OnClick_PopBackBtn;
				common_pop_webview_.OnClickCloseBtnEvent -= OnClick_PopCloseBtn;

				if (common_pop_webview_.IsOpened) {
					// もしポップアップウィンドウが開かれていたら,閉じる.
					common_pop_webview_.Close();
				}
			}

			if (webview_ != null) {
				webview_.Close();
				webview_.Destroy();
				webview_ = null;
			}

			// コールバック.
			if (this.OnClose != null) {
				this.OnClose();
			}
		}

    /// <summary>
    /// @~english	Returns the page.
    /// @~japanese	ページを戻る
    /// @~
    /// @~china	Returns the page.
    /// @~taiwan	Returns the page.
    /// </summary>
    public void BackPage()
    {
      if (webview_ == null) {
        return;
      }

      if (webview_.IsAccess(NpWebViewAccessType.Back)) {
        // ページを戻る.
        webview_.BackPage();

        // コールバック.
        if (this.OnBackPage != null) {
          this.OnBackPage();
        }

        return;
      }
      else {
        // 戻れない場合は,WebViewを閉じる.
        this.Close();
      }
    }


		#region ボタンのコールバック関数

		/// <summary>
		/// @~english Notify callback on WebView pop-up window window opens.
		/// @~japanese WebView用のポップアップウィンドウのウィンドウが開かれた際のコールバック処理
		/// @~
		/// @~chinese Notify callback on WebView pop-up window window opens.
		/// @~taiwan Notify callback on WebView pop-up window window opens.
		/// </summary>
		private void OnOpend_PopWebView()
		{
			if (webview_ == null) {
				return;
			}

			webview_.Open(url_, null, string.Empty);
		}

		/// <summary>
		/// @~english Callback of WebView, which is called when displaying in the WebView against the pop-up close button press. 
		/// @~japanese WebView表示時のポップアップの閉じるボタン押下に対する,WebView閉じるためのコールバック処理
		/// @~
		/// @~chinese Callback of WebView, which is called when displaying in the WebView against the pop-up close button press. 
		/// @~taiwan Callback of WebView, which is called when displaying in the WebView against the pop-up close button press. 
		/// </summary>
		/// <param name="target">ポップアップウィンドウ</param>
		private void OnClick_PopCloseBtn(CpCommonPopWebView target)
		{
			this.Close();
		}

		/// <summary>
		/// @~english Callback of WebView, which is called when using the WebView of the back button during the display of the WebView against the pop-up close button press. 
		/// @~japanese WebView表示時のポップアップの戻るボタン押下に対する,WebView利用時の戻るボタンの処理を行うコールバック処理
		/// @~
		/// @~chinese Callback of WebView, which is called when using the WebView of the back button during the display of the WebView against the pop-up close button press. 
		/// @~taiwan Callback of WebView, which is called when using the WebView of the back button during the display of the WebView against the pop-up close button press. 
		/// </summary>
		/// <param name="target">poupup window</param>
		private void OnClick_PopBackBtn(CpCommonPopWebView target)
		{
			this.BackPage();
		}
		#endregion



		#region Valvador.WebView.INpWebViewListener

		/// <summary>
		/// @~english	Callback of the WebView specific screen transition notify. *Asynchronous callback
		/// @~japanese	WebView固有の画面遷移通知のコールバック.
		/// @~
		/// @~chinese	Callback of the WebView specific screen transition notify. *Asynchronous callback
		/// @~taiwan	Callback of the WebView specific screen transition notify. *Asynchronous callback
		/// </summary>
		/// <param name="url">URL</param>
		public void OnShouldOverrideUrlLoading( string url ){}
		/// <summary>
		/// @~english	Callback of the WebView Load processing start. *Asynchronous callback
		/// @~japanese	WebView Load処理の開始のコールバック.
		/// @~
		/// @~chinese	Callback of the WebView Load processing start. *Asynchronous callback
		/// @~taiwan	Callback of the WebView Load processing start. *Asynchronous callback
		/// </summary>
		/// <param name="url">URL</param>
		public void OnPageStarted( string url ){}
		/// <summary>
		/// @~english	Callback of the WebView Load processing finish. *Asynchronous callback
		/// @~japanese	WebView Load処理の終了のコールバック.
		/// @~
		/// @~chinese	Callback of the WebView Load processing finish. *Asynchronous callback
		/// @~taiwan	Callback of the WebView Load processing finish. *Asynchronous callback
		/// </summary>
		/// <param name="url">URL</param>
		public void OnPageFinished( string url )
		{
		}

		/// <summary>
		/// @~english	Callback of the WebView error occurred. *Asynchronous callback
		/// @~japanese	WebView エラー発生のコールバック.
		/// @~
		/// @~chinese	Callback of the WebView error occurred. *Asynchronous callback
		/// @~taiwan	Callback of the WebView error occurred. *Asynchronous callback
		/// </summary>
		/// <param name="url">URL</param>
		public void OnReceivedError( string url ){}

		#endregion

		#region Valvador.WebView.INpActionListener
		/// <summary>
		/// @~english	Callback of the WebView action notification. *Asynchronous callback
		/// @~japanese	WebView アクション通知のコールバック.
		/// @~
		/// @~chinese	Callback of the WebView action notification. *Asynchronous callback
		/// @~taiwan	Callback of the WebView action notification. *Asynchronous callback
		/// </summary>
		/// <param name="jsonString"></param>
		public void OnActionEvent(string jsonString)
		{
			if(string.IsNullOrEmpty(jsonString) ) {
				return;
			}
			Dictionary<string,object> dicJson = Json.Deserialize(jsonString) as Dictionary<string,object>;
			if(dicJson != null && dicJson.ContainsKey("openurl")) {
				Application.OpenURL((string)dicJson["openurl"]);
			}
		}
		#endregion
	}
}
