/*
 * Builds the screen's render setup in Awake. It finds or creates the main camera, creates a
 * background and a foreground system canvas near the far and near clip planes, fills a pool of
 * inactive canvases, and adds an event system with a touch input module. GetCanvas hands out a
 * pooled canvas, or a new one when the pool is empty, after activating it, detaching it to the
 * scene root and resetting it. ReleaseCanvas destroys the canvas's children, reparents it under
 * this object, deactivates it and returns it to the pool. The nested event system and input module
 * work together to ignore UI input after enabling or deselecting, until every touch ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// Chopinにてゲーム画面を描画するためのレンダラーコンポーネント。
	/// </summary>
	[AddComponentMenu("Chopin/基本/シーンレンダラ")]
	public class CpSceneRenderer : MonoBehaviour
	{
		/// <summary>
		/// カスタムインプットモジュール
		/// </summary>
		public class CustomInputModule : StandaloneInputModule
		{
			/// <summary>
			/// 停止中か
			/// </summary>
			/// <value><c>true</c> if pause; otherwise, <c>false</c>.</value>
			private bool pause_;

			/// <summary>
			/// While paused, base processing is skipped. The pause holds on every frame that has a
			/// touch down and clears on the first frame with none, which is itself skipped. A
			/// finger held down while the system is enabled is therefore ignored until it lifts.
			/// </summary>
			public override void Process()
			{
				if( pause_ )
				{
					pause_ = Input.touchCount > 0;
					return;
				}
				base.Process();
			}

			/// <summary>
			/// CustomEventSystem.Update calls this after OnEnable or DeselectAllButtons.
			/// </summary>
			public void PauseUntilEndOfInput()
			{
				pause_ = true;
			}
		}
		public class CustomEventSystem : EventSystem
		{
			/// <summary>
			/// Set by OnEnable and DeselectAllButtons, and cleared in Update once an input module
			/// can be paused.
			/// </summary>
			private bool once_on_enable_;

			protected override void OnDisable()
			{
				base.OnDisable();
			}

			protected override void OnEnable()
			{
				base.OnEnable();
				once_on_enable_ = true;
			}

			public void DeselectAllButtons()
			{
				// OnDeselect needs event data, so a fresh PointerEventData bound to this system is
				// passed to every Selectable.
				PointerEventData dummy = new PointerEventData( this );
				Selectable.allSelectables.ForEach( s => s.OnDeselect( dummy ) );
				once_on_enable_ = true;
			}

			protected override void Update()
			{
				base.Update();
				// currentInputModule can still be null in the first frames, so the flag stays set
				// until a module is current.
				if( once_on_enable_ && currentInputModule != null )
				{
					// The cast assumes that the current module is the CustomInputModule that the
					// renderer's Awake adds beside this system.
					CustomInputModule module = (CustomInputModule)currentInputModule;
					if( module != null )
					{
						module.PauseUntilEndOfInput();
						once_on_enable_ = false;
					}
				}
			}
		}

		/// <summary>
		/// メインカメラ
		/// </summary>
		/// <value>The main camera.</value>
		private Camera main_camera_;

		/// <summary>
		/// 背景キャンバス
		/// ローディングなど終始表示の画面用
		/// </summary>
		/// <value>The background canvas.</value>
		private CpCanvas background_canvas_;

		/// <summary>
		/// 前景キャンバス
		/// 通信エラーやタイトルにおいての通知画面用
		/// </summary>
		/// <value>The frontground canvas.</value>
		private CpCanvas foreground_canvas_;

		/// <summary>
		/// キャッシュ済みキャンバスキュー
		/// </summary>
		private Queue<CpCanvas> canvas_queue_;

		/// <summary>
		/// UIイベントシステムを担うオブジェクト
		/// </summary>
		private GameObject event_system_object_;

		/// <summary>
		/// UIイベントシステム
		/// </summary>
		private CustomEventSystem event_system_;

		/// <summary>
		/// タッチ入力の管理者であるオブジェクト
		/// </summary>
		private CustomInputModule touch_input_module_;

		#region SERIALIZE_FIELD
		/// <summary>
		/// カメラ設定
		/// </summary>
		[SerializeField]
		private CpCameraSetting camera_setting_ = CpCameraSetting.DefaultSetting;

		/// <summary>
		/// ゲーム上での解像度
		/// </summary>
		/// <value>The game display resolution.</value>
		[SerializeField]
		private Vector2 game_display_resolution_ = new Vector2( 640.0f, 960.0f );

		/// <summary>
		/// キャンバスレイヤーの名称
		/// </summary>
		/// <value>The name of the canvas layer.</value>
		[SerializeField]
		private string canvas_layer_name_ = "UI";

		/// <summary>
		/// キャンバスバッファーサイズ
		/// </summary>
		/// <value>The size of the canvas buffer.</value>
		[SerializeField]
		private int canvas_buffer_size_ = 8;

		/// <summary>
		/// 背景キャンバスのオブジェクト名
		/// </summary>
		/// <value>The name of the background canvas object.</value>
		[SerializeField]
		private string background_canvas_name_ = "Canvas-Background";

		/// <summary>
		/// 前景キャンバスのオブジェクト名
		/// </summary>
		/// <value>The name of the foreground canvas object.</value>
		[SerializeField]
		private string foreground_canvas_name_ = "Canvas-Foreground";

		/// <summary>
		/// キャッシュ済みキャンバスのオブジェクト名
		/// </summary>
		/// <value>The name of the cached canvas object.</value>
		[SerializeField]
		private string cached_canvas_name_ = "Canvas-Cached";

		/// <summary>
		/// イベントシステムオブジェクトの名称
		/// </summary>
		/// <value>The name of the event system object.</value>
		[SerializeField]
		private string event_system_object_name_ = "EventSystem";

		/// <summary>
		/// 前景キャンバスの深度調整値
		/// </summary>
		[SerializeField]
		private float foreground_canvas_margin_ = 0.09f;

		/// <summary>
		/// 背景キャンバスの深度調整値
		/// </summary>
		[SerializeField]
		private float background_canvas_margin_ = -0.1f;

		/// <summary>
		/// 任意のキャンバスの深度調整値
		/// </summary>
		[SerializeField]
		private float canvas_depth_margin_ = 10;
		#endregion

		/// <summary>
		/// ゲーム上での解像度を取得
		/// </summary>
		public Vector2 GameDisplayResolution
		{
			get { return game_display_resolution_; }
		}

		/// <summary>
		/// カスタムイベントシステムを取得
		/// </summary>
		/// <value>The event system.</value>
		public CustomEventSystem EventSystem
		{
			get { return event_system_; }
		}

		/// <summary>
		/// カスタムインプットモジュールを取得
		/// </summary>
		/// <value>The touch input module_.</value>
		public CustomInputModule TouchInputModule
		{
			get { return touch_input_module_; }
		}

		/// <summary>
		/// 背景キャンバスを取得
		/// </summary>
		public CpCanvas BackgroundCanvas
		{
			get { return background_canvas_; }
		}

		/// <summary>
		/// 前景キャンバスを取得
		/// </summary>
		public CpCanvas ForegroundCanvas
		{
			get { return foreground_canvas_; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			//カメラが存在しなければ生成
			main_camera_ = Camera.main;
			// Camera.main looks up the camera tagged MainCamera, and a replacement camera is built
			// from camera_setting_ only when none is found.
			if( main_camera_ == null )
			{
				GameObject camera_object = new GameObject( camera_setting_.ObjectName );
				camera_object.tag = camera_setting_.Tag;
				main_camera_ = camera_object.AddComponent<Camera>();
				main_camera_.clearFlags = camera_setting_.ClearType;
				main_camera_.backgroundColor = camera_setting_.ClearColor;
				main_camera_.nearClipPlane = camera_setting_.NearDistance;
				main_camera_.farClipPlane = camera_setting_.FarDistance;
				main_camera_.allowMSAA = false;
			}

			//キャッシュ済みキャンバスの深度を算出
			float cache_queue_depth = ( main_camera_.farClipPlane + foreground_canvas_margin_ - ( main_camera_.nearClipPlane + background_canvas_margin_ ) ) / 2;

			//部品の生成と調整
			Transform scene_renderer_transform = GetComponent<Transform>();

			// The background canvas's Depth becomes far + background_canvas_margin_, for example
			// 999.9 for a far plane of 1000 with the default −0.1.
			background_canvas_ = CreateCanvasObject( background_canvas_name_, main_camera_.farClipPlane );
			background_canvas_.DepthMin = main_camera_.nearClipPlane + background_canvas_margin_;
			background_canvas_.DepthMax = main_camera_.farClipPlane;
			background_canvas_.Depth = main_camera_.farClipPlane + background_canvas_margin_;
			background_canvas_.IsSystem = true;
			// A sortingOrder of −10000 draws this canvas beneath ordinary canvases, and the
			// foreground's 10000 draws above them.
			background_canvas_.Canvas.sortingOrder = -10000;
			background_canvas_.Transform.SetParent( scene_renderer_transform );
			// With its raycaster off, the background never takes UI input away from the canvases
			// in front of it.
			background_canvas_.Raycaster.enabled = false;

			// With a near plane of 0.3 and the default 0.09 margin, the foreground's Depth is
			// 0.39; its raycaster stays enabled.
			foreground_canvas_ = CreateCanvasObject( foreground_canvas_name_, main_camera_.nearClipPlane );
			foreground_canvas_.DepthMin = main_camera_.nearClipPlane + foreground_canvas_margin_;
			foreground_canvas_.DepthMax = main_camera_.farClipPlane;
			foreground_canvas_.Depth = main_camera_.nearClipPlane + foreground_canvas_margin_;
			foreground_canvas_.IsSystem = true;
			foreground_canvas_.Canvas.sortingOrder = 10000;
			foreground_canvas_.Transform.SetParent( scene_renderer_transform );

			// Pooled canvases start at cache_queue_depth, which is ((far + foreground margin) −
			// (near + background margin)) / 2. With near 0.3, far 1000 and the default margins,
			// that is (1000.09 − 0.2) / 2 = 499.945.
			canvas_queue_ = new Queue<CpCanvas>( canvas_buffer_size_ );
			for( int i = 0; i < canvas_buffer_size_; ++i )
			{
				CpCanvas cached_canvas = CreateCanvasObject( cached_canvas_name_, cache_queue_depth );
				cached_canvas.Transform.SetParent( scene_renderer_transform );
				cached_canvas.GameObject.SetActive( false );
				canvas_queue_.Enqueue( cached_canvas );
			}

			event_system_object_ = new GameObject( event_system_object_name_ );
			event_system_object_.GetComponent<Transform>().SetParent( scene_renderer_transform );
			event_system_ = event_system_object_.AddComponent<CustomEventSystem>();
			touch_input_module_ = event_system_object_.AddComponent<CustomInputModule>();
			// Forces the module active, so it processes events without the input checks
			// StandaloneInputModule uses to decide activation.
			touch_input_module_.forceModuleActive = true;
		}

		/// <summary>
		/// キャンバスを取得
		/// </summary>
		/// <returns>The canvas.</returns>
		public CpCanvas GetCanvas()
		{
			// Uses the pool's own name, so the canvas looks the same as an idle pooled one.
			return GetCanvas( cached_canvas_name_ );
		}

		/// <summary>
		/// キャンバスを指名して有無を問わず取得
		/// </summary>
		/// <returns>The canvas.</returns>
		/// <param name="canvas_name">Canvas name.</param>
		public CpCanvas GetCanvas( string canvas_name )
		{
			// Places the canvas midway between the clip planes, for example (1000 − 0.3) / 2 =
			// 499.85.
			float depth = ( main_camera_.farClipPlane - main_camera_.nearClipPlane ) / 2;
			return GetCanvas( canvas_name, depth );
		}

		/// <summary>
		/// 深度を設定してキャンバスを指名して有無を問わず取得
		/// </summary>
		/// <returns>The canvas.</returns>
		/// <param name="canvas_name">Canvas name.</param>
		/// <param name="depth">Depth.</param>
		public CpCanvas GetCanvas( string canvas_name, float depth )
		{
			// When the pool is empty, a new canvas is created, and ReleaseCanvas later adds it to
			// the pool, which grows past canvas_buffer_size_. An empty name falls back to
			// cached_canvas_name_ because CreateCanvasObject returns null for empty names.
			CpCanvas canvas = canvas_queue_.Count == 0
				? CreateCanvasObject( string.IsNullOrEmpty( canvas_name ) ? cached_canvas_name_ : canvas_name, depth )
				: canvas_queue_.Dequeue();
			canvas.GameObject.name = string.IsNullOrEmpty( canvas_name ) ? cached_canvas_name_ : canvas_name;
			// Depth is set every time, because pooled canvases keep whatever depth they had
			// before.
			canvas.Depth = depth;
			// The canvas is detached to the scene root while it is in use; ReleaseCanvas reparents
			// it under this object.
			canvas.Transform.SetParent( null );
			canvas.GameObject.SetActive( true );
			canvas.ResetCanvas();
			return canvas;
		}

		/// <summary>
		/// キャンバスを解放し再利用可能にします
		/// </summary>
		/// <param name="canvas">Canvas.</param>
		public void ReleaseCanvas( CpCanvas canvas )
		{
			// The queue is null only before Awake has run.
			if( canvas_queue_ == null )
			{
				throw new Exception( "canvas_queue_ is null." );
			}

			//すでに解放済み
			if( canvas == null )
			{
				return;
			}

			//システム用キャンバスは解放できない
			if( canvas.IsSystem == true )
			{
				// Only the background and foreground canvases are marked IsSystem; they must never
				// enter the pool.
				throw new Exception( "Can not release System canvas." );
			}

			//子オブジェクトを全て削除
			if( canvas.Transform != null )
			{
				// The count is read once; Destroy is deferred to the end of the frame, so
				// GetChild(i) stays valid for every index inside the loop.
				int child_count = canvas.Transform.childCount;
				for( int i = 0; i < child_count; ++i )
				{
					Transform drawing = canvas.Transform.GetChild( i );
					if( drawing == null )
					{
						throw new Exception( string.Format( "canvas.Transform.GetChild({0}) is null.", i ) );
					}

					if( drawing.gameObject == null )
					{
						throw new Exception( string.Format( "canvas.Transform.GetChild({0}).gameObject is null.", i ) );
					}

					GameObject.Destroy( drawing.gameObject );
				}

				//親をシーンレンダラに戻す
				canvas.Transform.SetParent( GetComponent<Transform>() );
			}
			else
			{
				CpDebug.LogWarning( "canvas.Transform is null." );
			}

			//ゲームオブジェクトを無効化（非表示）
			if( canvas.GameObject != null )
			{
				canvas.GameObject.SetActive( false );
			}
			else
			{
				CpDebug.LogWarning( "canvas.Object is null." );
			}

			//再利用
			canvas_queue_.Enqueue( canvas );
		}

		/// <summary>
		/// キャンバスを生成
		/// </summary>
		/// <returns>The canvas object.</returns>
		/// <param name="object_name">Object name.</param>
		/// <param name="depth">Depth.</param>
		private CpCanvas CreateCanvasObject( string object_name, float depth )
		{
			//名前がなければ生成しない
			if( string.IsNullOrEmpty( object_name ) )
			{
				// Returns null for an empty name; GetCanvas substitutes cached_canvas_name_ before
				// it calls this.
				return null;
			}

			//必要なものを生成、取得
			GameObject canvas_object = new GameObject( object_name );
			// Adding a Canvas replaces the Transform with a RectTransform, which is why the
			// GetComponent<RectTransform> below finds one.
			Canvas canvas = canvas_object.AddComponent<Canvas>();
			CanvasScaler scaler = canvas_object.AddComponent<CanvasScaler>();
			GraphicRaycaster raycaster = canvas_object.AddComponent<GraphicRaycaster>();
			RectTransform transform = canvas_object.GetComponent<RectTransform>();

			//レイヤーの設定
			canvas_object.layer = LayerMask.NameToLayer( canvas_layer_name_ );

			//キャンバスの設定
			canvas.planeDistance = depth;
			// In ScreenSpaceCamera mode each canvas is drawn planeDistance in front of the main
			// camera, so depth decides which canvases lie in front.
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = main_camera_;
			// Enables the TexCoord1 channel, so UI vertices pass a second UV set to shaders.
			canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.TexCoord1;

			//スケーラーの設定
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			// Expand scales by the smaller ratio. For example, a 1080×1920 screen against 640×960
			// gives min(1.6875, 2) = 1.6875, so the canvas measures about 640×1138.
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
			scaler.referenceResolution = game_display_resolution_;

			//レイキャスターの設定
			raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.All;
			// Back-facing graphics still receive raycasts, and the BlockingObjects.All setting
			// above lets both 2D and 3D colliders block them.
			raycaster.ignoreReversedGraphics = false;

			//キャンバスオブジェクトを返す
			return new CpCanvas
			{
				Canvas = canvas,
				GameObject = canvas_object,
				Scaler = scaler,
				Transform = transform,
				Raycaster = raycaster,
				DepthMin = main_camera_.nearClipPlane + canvas_depth_margin_,
				DepthMax = main_camera_.farClipPlane - canvas_depth_margin_,
			};
		}
	}
}
