/*
 * Reports a marked popup area in screen pixels and relays its close and back buttons to
 * subscribers. SetUp must run first: it measures the area against the canvas camera and wires both
 * buttons. After that, each click raises its event with this popup as the argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// WebView表示の際に表示する、WebViewコンテンツ用ポップアップ.
	/// </summary>
	public class CpCommonPopWebView : CpApplicationPopupUIBase
	{
		[Tooltip( "WebView表示領域" )]
		[SerializeField]
		private RectTransform webview_area_var	= null;
		
		[Tooltip( "閉じるボタン" )]
		[SerializeField]
		private Button btn_close_var = null;
		
		[Tooltip( "戻るボタン" )]
		[SerializeField]
		private Button btn_back_var = null;

		
		public event Action<CpCommonPopWebView> OnClickCloseBtnEvent = null;
		public event Action<CpCommonPopWebView> OnClickBackBtnEvent  = null;

		
		/// <summary>
		/// Set by SetUp: x and y are the area's top-left screen point, and width and height are its
		/// extent. It stays all zero until SetUp runs.
		/// </summary>
		public Rect WebViewAreaScreenSize { get; private set; }

		protected override void OnDestroy()
		{
			btn_close_var.onClick.RemoveAllListeners();
			btn_back_var.onClick.RemoveAllListeners();
			
			base.OnDestroy();
		}

		public void SetUp( Canvas canvas )
		{
			// The corners are taken as localPosition plus or minus half the rect size in the
			// parent's space. This matches the rect's real corners when its pivot is centred.
			var rt = webview_area_var;

			// WebViewAreaスクリーンサイズ取得
			// ローカル空間での、X軸0,Y軸0から、左上と、右下の座標位置を求める
			var local_left_up_pos = new Vector3( ( -rt.rect.width * 0.5f ) + rt.localPosition.x, ( rt.rect.height * 0.5f ) + rt.localPosition.y, rt.localPosition.z );
			// Worldスペースの座標系に変換
			var world_left_up_pos = rt.parent.TransformPoint( local_left_up_pos );
			// Worldスペースの座標を、スクリーン座標に変換
			var left_up_sc_pos = RectTransformUtility.WorldToScreenPoint( canvas.worldCamera, world_left_up_pos );

			// ローカル空間での、右下の座標位置を求める
			var local_right_up_pos = new Vector3( rt.localPosition.x + ( rt.rect.width * 0.5f ), ( -rt.rect.height * 0.5f ) + rt.localPosition.y, rt.localPosition.z );
			// Worldスペースの座標系に変換
			var world_right_up_pos = rt.parent.TransformPoint( local_right_up_pos );
			// Worldスペースの座標を、スクリーン座標に変換
			var right_up_sc_pos = RectTransformUtility.WorldToScreenPoint( canvas.worldCamera, world_right_up_pos );
			
			var scx = ( right_up_sc_pos.x - left_up_sc_pos.x );
			// Screen y grows upward, so height is top minus bottom: corners at (100, 900) and
			// (500, 300) give width 400 and height 600.
			var scy = ( left_up_sc_pos.y - right_up_sc_pos.y );

			WebViewAreaScreenSize = new Rect( left_up_sc_pos.x, left_up_sc_pos.y, scx, scy );

			// 閉じるボタン追加
			btn_close_var.onClick.RemoveAllListeners();
			// Listeners are cleared first so that repeated SetUp calls do not stack duplicate
			// handlers.
			btn_close_var.onClick.AddListener( () =>
            {
				OnClick_CloseBtn();
			} );
			
			// 戻るボタン追加
			btn_back_var.onClick.RemoveAllListeners();
			btn_back_var.onClick.AddListener( () =>
            {
				OnClick_BackBtn();
			} );
		}

		private void OnClick_CloseBtn()
		{
			// With no subscriber, a click does nothing.
			if( OnClickCloseBtnEvent != null )
			{
				OnClickCloseBtnEvent( this );
			}
		}

		private void OnClick_BackBtn()
		{
			if( OnClickBackBtnEvent != null )
			{
				OnClickBackBtnEvent( this );
			}
		}
	}
}
