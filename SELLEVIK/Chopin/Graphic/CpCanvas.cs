using System ;
using UnityEngine ;
using UnityEngine.UI ;


namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// Wraps one Canvas and its parts; the setters are internal, so the owner of the canvas fills
	/// these in.
	/// </summary>
	public class CpCanvas
	{
		/// <summary>
		/// 管理しているキャンバス
		/// </summary>
		private Canvas canvas_ ;
		
		/// <summary>
		/// キャンバスのゲームオブジェクト
		/// </summary>
		private GameObject gameobject_ ;
		
		/// <summary>
		/// キャンバスのトランスフォーム
		/// </summary>
		private RectTransform transform_ ;

		/// <summary>
		/// キャンバスのスケーラー
		/// </summary>
		private CanvasScaler scaler_ ;

		/// <summary>
		/// キャンバスのレイキャスター
		/// </summary>
		private GraphicRaycaster raycaster_ ;
		
		/// <summary>
		/// フォアグラウンドがシステム利用か
		/// </summary>
		private bool is_system_ ;

		/// <summary>
		/// フォアグラウンドのZ軸深さの下限値
		/// </summary>
		private float depth_min_ ;

		/// <summary>
		/// フォアグラウンドのZ軸深さの上限値
		/// </summary>
		private float depth_max_ ;
		
		/// <summary>
		/// キャンバスのZ軸深さ
		/// </summary>
		public float Depth{ get{ return canvas_.planeDistance ; } set{ if( is_system_ == false ){ canvas_.planeDistance = Mathf.Clamp( value, depth_min_, depth_max_ ) ; } } }
		
		/// <summary>
		/// キャンバスのサイズ
		/// </summary>
		public Vector2 Size{ get{ return transform_.sizeDelta ; } }
		
		/// <summary>
		/// キャンバスの有効フラグ
		/// </summary>
		public bool CanvasEnable{ get{ return canvas_.enabled ; } set{ canvas_.enabled = value ; } }

		/// <summary>
		/// ソーティングオーダー
		/// </summary>
		public int SortingOrder{ get{ return canvas_.sortingOrder ; } set{ canvas_.sortingOrder = value ; } }

		/// <summary>
		/// キャンバス
		/// </summary>
		internal Canvas Canvas{ get{ return canvas_ ; } set{ canvas_ = value ; } }
		
		/// <summary>
		/// ゲームオブジェクト
		/// </summary>
		internal GameObject GameObject{ get{ return gameobject_ ; } set{ gameobject_ = value ; } }
		
		/// <summary>
		/// トランスフォーム
		/// </summary>
		internal RectTransform Transform{ get{ return transform_ ; } set{ transform_ = value ; } }
		
		/// <summary>
		/// スケーラー
		/// </summary>
		internal CanvasScaler Scaler{ get{ return scaler_ ; } set{ scaler_ = value ; } }
		
		/// <summary>
		/// システムフォアグラウンドフラグ
		/// </summary>
		internal bool IsSystem{ get{ return is_system_ ; } set{ is_system_ = value ; } }

		/// <summary>
		/// レイキャスター
		/// </summary>
		internal GraphicRaycaster Raycaster{ get{ return raycaster_ ; } set{ raycaster_ = value ; } }

		/// <summary>
		/// フォアグラウンドのZ軸深さの下限値
		/// </summary>
		internal float DepthMin{ get{ return depth_min_ ; } set{ depth_min_ = value ; } }

		/// <summary>
		/// フォアグラウンドのZ軸深さの上限値
		/// </summary>
		internal float DepthMax{ get{ return depth_max_ ; } set{ depth_max_ = value ; } }
		
		/// <summary>
		/// 指定したゲームオブジェクトをキャンバスの子として追加します。
		/// </summary>
		/// <param name="ui_object">ゲームオブジェクト</param>
		/// <returns>追加したUIのゲームオブジェクト</returns>
		public GameObject AddUI( GameObject ui_object )
		{
			// 親に追加する
			if( ui_object == null )
			{
				return null ;
			}

			RectTransform transform = ui_object.GetComponent< RectTransform >() ;
			if( transform == null)
			{
				return null ;
			}

			// worldPositionStays is false, so the object keeps its local layout relative to the
			// canvas.
			transform.SetParent( this.transform_, false ) ;
			return ui_object ;
		}
		
		/// <summary>
		/// 描画順序のプロパティで出来る順でUIを再配置します
		/// </summary>
		public void ReorderUI()
		{
			// ソートリストを作る
			var list = gameobject_.GetComponentsInChildren< CpUIRenderOrder >() ;

			// ソートする
			Array.Sort( list, ( CpUIRenderOrder x, CpUIRenderOrder y ) => x.Order.CompareTo( y.Order ) ) ;

			// 描画順に兄弟順序を設定して並べ替える
			for( int i = 0; i < list.Length; ++i )
			{
				CpUIRenderOrder item = list[ i ] ;
				if( item.enabled == false )
				{
					// Disabled items are skipped but still take up a position in the sorted list,
					// so the sibling indices of enabled items can have gaps.
					continue ;
				}
				
				item.GetComponent< Transform >().SetSiblingIndex( i ) ;
			}
		}

		/// <summary>
		/// キャンバスを初期状態に戻す
		/// </summary>
		internal void ResetCanvas()
		{
			// Enable
			canvas_.enabled = true ;
			canvas_.sortingOrder = 0 ;
			
			canvas_.transform.rotation = Quaternion.identity ;
			canvas_.transform.localScale = Vector3.one ;
			
			if( scaler_ != null )
			{
				scaler_.enabled = true ;
			}

			if( raycaster_ != null )
			{
				raycaster_.enabled = true ;
			}
		}
	}
}
