using System.Collections.Generic;
using SELLEVIK.Chopin.Core ;
using UnityEngine;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// シーンの遷移に関するフェードイン・アウト効果を提供するコンポーネントです。
	/// </summary>
	[RequireComponent( typeof( CpSceneRenderer ) )]
	[AddComponentMenu( "Chopin/基本/遷移エフェクト" )]
	public class CpTransitionEffect : MonoBehaviour
	{
		/// <summary>
		/// トランジションの種類の数
		/// </summary>
		private const int kTransitionTypeNum = 2 ;
		
		/// <summary>
		/// トランジションの種類ごとのカーブテーブル
		/// </summary>
		private class CurveTable : Dictionary< CpTransitionType, AnimationCurve >
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CurveTable( int capacity ) : base( capacity ){}
		}
		

		/// <summary>
		/// フェード前景の奥行の調整値
		/// （カメラとの距離）
		/// </summary>
		[SerializeField]
		private float foreground_offset_ = 0.001f ;
		
		/// <summary>
		/// フェードイン時のカーブ
		/// </summary>
		[SerializeField]
		private AnimationCurve effect_in_curve_ = AnimationCurve.Linear( 0.0f, 1.0f, 0.25f, 0.0f ) ;

		/// <summary>
		/// フェードアウト時のカーブ
		/// </summary>
		[SerializeField]
		private AnimationCurve effect_out_curve_ = AnimationCurve.Linear( 0.0f, 0.0f, 0.25f, 1.0f ) ;

		
		/// <summary>
		/// フェードオブジェクトの名前
		/// </summary>
		[SerializeField]
		private string effect_object_name_ = "Transition" ;
		
		/// <summary>
		/// 遷移効果に使用する色
		/// </summary>
		[SerializeField]
		private Color fade_color_ = Color.white ;
		
		/// <summary>
		/// フェード効果の描画順序
		/// </summary>
		[SerializeField]
		private int render_order_ = 1000 ;

		/// <summary>
		/// シーンレンダラー
		/// </summary>
		private CpSceneRenderer scene_renderer_ ;
		
		/// <summary>
		/// イメージ
		/// </summary>
		private UnityEngine.UI.Image fade_image_ = null ; 

		/// <summary>
		/// ゲームオブジェクト
		/// </summary>
		private GameObject fade_gameobject_ = null ;

		/// <summary>
		/// 時間カウンタ
		/// </summary>
		private float start_time_ ;

		/// <summary>
		/// リスナー
		/// </summary>
		private ICpTransitionEventListener listener_  ;
		
		/// <summary>
		/// カーブテーブル
		/// </summary>
		private CurveTable curve_table_ = null ;
		
		/// <summary>
		/// カーブ
		/// </summary>
		private AnimationCurve curve_ ;

		/// <summary>
		/// 最後のキーフレーム
		/// </summary>
		private Keyframe last_keyframe_ = new Keyframe() ;
		
		/// <summary>
		/// 前回のトランジションの種類
		/// </summary>
		private CpTransitionType prev_type_ ;
		
		/// <summary>
		/// 描画順序保存用コンポーネント
		/// </summary>
		CpUIRenderOrder order_object_ ;

		/// <summary>
		/// フェード効果の開始
		/// </summary>
		/// <param name="type">フェードの種類</param>
		/// <param name="listener">フェード終了時のイベントリスナー</param>
		public virtual void StartEffect( CpTransitionType type, ICpTransitionEventListener listener ) 
		{
			// 前回のトランジション効果とかぶるなら抜ける
			if( prev_type_ == type )
			{
				// A request repeating the previous type is treated as already done: the listener
				// is called at once and no fade runs.
				listener.OnTransitionEffectEnd() ;
				return ;
			}
			
			// パラメータ保存
			listener_ = listener ;
			start_time_ = Time.time ;
			// Throws if the table lacks this type; only FadeIn and FadeOut are registered, and
			// they are registered in Start, so calling before Start also fails.
			curve_ = curve_table_[ type ] ;
			// The time of the last key sets when the effect ends; with the default curves that is
			// 0.25 seconds.
			last_keyframe_ = curve_.keys[ curve_.length - 1 ] ;
			prev_type_ = type ;
			
			// フェードを有効にする
			Wakeup() ;
		}


		/// <summary>
		/// 初期化
		/// </summary>
		protected virtual void Start()
		{
			// カーブテーブルを作る
			curve_table_ = new CurveTable( kTransitionTypeNum ) ;
			curve_table_[ CpTransitionType.FadeIn  ] = effect_in_curve_ ;
			curve_table_[ CpTransitionType.FadeOut ] = effect_out_curve_ ;
			
			// フェードエフェクトには専用のゲームオブジェクトを生成
			fade_gameobject_ = new GameObject( effect_object_name_ ) ;
			fade_image_ = fade_gameobject_.AddComponent< UnityEngine.UI.Image >() ;
			// The image starts fully transparent, so the Sleep call at the end of Start
			// deactivates the object.
			fade_image_.color = new Color( fade_color_.r, fade_color_.g, fade_color_.b , 0.0f ) ;

			// フェードをフォアグラウンドに追加して有効にする
			scene_renderer_ = GetComponent< CpSceneRenderer >() ;
			scene_renderer_.ForegroundCanvas.AddUI( fade_gameobject_ ) ;
			
			// フェードの描画順序を指定
			order_object_ = fade_gameobject_.AddComponent< CpUIRenderOrder >() ;
			order_object_.Order = render_order_ ;

			// 奥行を調整
			RectTransform rt = fade_gameobject_.GetComponent< RectTransform >() ;
			rt.position = new Vector3( rt.position.x, rt.position.y, rt.position.z + foreground_offset_ ) ;
			// A fixed 2048 by 2048 size is used to cover the screen.
			rt.sizeDelta = new Vector2( 2048.0f, 2048.0f ) ;
			
			// とりあえず寝かせる
			Sleep() ;
		}

		/// <summary>
		///  更新
		/// </summary>
		protected virtual void Update () 
		{
			// 遷移効果の経過時間
			float t = Time.time - start_time_ ;
			
			// 現在のフェードが指定しているアルファ値
			float alpha = curve_.Evaluate( t ) ;
			
			// フェードのアルファ値
			float fade_alpha = Mathf.Clamp( alpha, 0.0f, 1.0f ) ;
			
			// アルファ値を反映
			fade_image_.color = new Color( fade_color_.r, fade_color_.g, fade_color_.b, fade_alpha ) ;
			
			// トランジション終了してる？
			float last_time = last_keyframe_.time ;
			// The final alpha is applied before this check, so a fade-out stays opaque after it
			// ends and a fade-in ends fully clear.
			if( t >= last_time )
			{
				// フェードエフェクトを無効にする
				// Sleep comes before the callback, so a transition the listener starts from it
				// stays awake.
				Sleep() ;
				
				// コールバック呼び出し
				if( listener_ != null )
				{
					listener_.OnTransitionEffectEnd() ;
				}
			}
		}
		
		/// <summary>
		/// トランジションを無効にします。
		/// </summary>
		private void Sleep()
		{
			// フェードのアルファ値が 0 だったらゲームオブジェクトごと無効化
			if( fade_image_.color.a <= 0.0f )
			{
				// An opaque overlay, such as after a fade-out, stays active and keeps covering the
				// scene; only a transparent one is hidden.
				fade_gameobject_.SetActive( false ) ;
			}
			
			// 自分を無効化
			enabled = false ;
		}
		
		/// <summary>
		/// トランジションを有効にします。
		/// </summary>
		private void Wakeup()
		{
			// フェードエフェクトを有効にする
			enabled = true ;
			
			// ゲームオブジェクトを有効化
			fade_gameobject_.SetActive( true ) ;
		}
	}
}
