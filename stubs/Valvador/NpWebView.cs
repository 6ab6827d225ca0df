// Stand-in for the maker's native web view plug-in (NpWebView). Nothing is shown: it keeps the
// pages opened (for going back) and tells its listener that each page started and finished.
using System.Collections.Generic;
using UnityEngine;

namespace Valvador.WebView
{
	public interface INpWebViewListener
	{
		void OnShouldOverrideUrlLoading(string url);
		void OnPageStarted(string url);
		void OnPageFinished(string url);
		void OnReceivedError(string url);
	}

	public class NpWebView
	{
		INpWebViewListener listener_;
		readonly List<string> history_ = new List<string>();
		readonly List<string> external_urls_ = new List<string>();

		public void SetNpWebViewListener(GameObject receiver, INpWebViewListener listener) { listener_ = listener; }
		public void SetActionListener(GameObject receiver, INpActionListener listener) {}
		public void SetHardwareAccelerated(bool enabled) {}
		public void SetBackgroundColor(float r, float g, float b, float a) {}
		public void ReSize(float x, float y, float width, float height) {}
		public void SetExternalBrowserUrl(List<string> urls) { external_urls_.AddRange(urls); }
		public void ClearExternalBrowserUrl() { external_urls_.Clear(); }

		public void Open(string url, Dictionary<string, string> headers, string postData)
		{
			history_.Add(url);
			if (listener_ == null) return;
			listener_.OnPageStarted(url);
			listener_.OnPageFinished(url);
		}

		public bool IsAccess(NpWebViewAccessType type)
		{
			return type == NpWebViewAccessType.Back && history_.Count > 1;
		}

		public void BackPage()
		{
			if (history_.Count > 1) history_.RemoveAt(history_.Count - 1);
		}

		public void Close() { history_.Clear(); }
		public void Destroy() { listener_ = null; }
	}
}
