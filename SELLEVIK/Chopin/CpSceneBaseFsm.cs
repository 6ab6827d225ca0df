/*
 * Base class for a game scene driven by a state machine. It lazily finds the shared managers and
 * UI objects in the loaded Unity scene (the renderer, audio, script engine, headers, popups and so
 * on) and caches each on first use. It opens detail popups by pushing named scenes through the
 * facilitator, and a static Opened flag on each popup scene keeps a second copy from being pushed.
 * It sends changed game event flags to the server one request at a time. It loads audio files in
 * sequence and tracks sound effect and BGM controllers through its own audio-stop callback, so
 * stopped controllers can be destroyed. OnDestroy detaches it from every tracked controller and
 * drops all cached references before the base teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;
using MiniJSON;


namespace SELLEVIK.Chopin
{
	//Projectで使う場合はこのクラスを継承したものを利用する
	public class CpSceneBaseFsm : CpScene<CpSceneBaseFsm, CpGameMain>,ICpAudioManagerListener , ICpAudioListener
	{
		/// <summary>
		/// Event ids every scene shares: the facilitator's Resume and Destroy (the scene is ending),
		/// and -100, which the scenes' back buttons send to leave the scene.
		/// </summary>
		public enum StateEvent
		{
			/// <summary>
			/// Resume and Destroy reuse the facilitator's numeric values, so an event id sent by
			/// the facilitator can be cast to this enum and compared directly.
			/// </summary>
			Resume = (int)ICpGameFacilitator.StateEvent.Resume,
			Destroy = (int)ICpGameFacilitator.StateEvent.Destroy,
			/// <summary>
			/// Finished and Destroy_Close share Destroy's value, so a switch on this enum may name
			/// only one of the three as a case label; they are one event.
			/// </summary>
			Finished = Destroy,
			Destroy_Close = Destroy,
			ChangeScene = -3,
			Back = -100,
			/// <summary>
			/// OnBackKeyDown and kPressedBackKey are aliases of Back (-100), so a back key and a
			/// back button arrive as the same event id.
			/// </summary>
			OnBackKeyDown = Back,
			kPressedBackKey = Back,
		}

		/// <summary>Events a scene may get from outside its own flow (the conditions it shows were reloaded).</summary>
		public enum EventType
		{
			/// <summary>
			/// Negative like ChangeScene (-3) and Back (-100), and distinct from both.
			/// </summary>
			SetConditionReloadAfter = -4,
		}


		/// <summary>
		/// Non-null only while an event flag save request is in flight. RequestEventFlgSave refuses
		/// a second request while it is set, and OnCompleteRequestEventFlgSave clears it.
		/// </summary>
		private CpGameEventFlgChangeClient   event_flg_client_;
		/// <summary>
		/// Callback of the in-flight save, kept so the response handler can report to it.
		/// </summary>
		private Action<bool, string>         request_event_flg_save_callback_;
		/// <summary>
		/// Snapshot of the flags sent. On success it is compared with current values so that only
		/// flags unchanged since sending are cleared from the dirty list.
		/// </summary>
		private CpPostFormat_GameEventFlag   event_flg_save_data_;
		/// <summary>
		/// Keyed by the delegate itself, so scheduling the same delegate again replaces the stored
		/// coroutine handle with the newer one.
		/// </summary>
		private Dictionary<Action, Coroutine> invoke_routines_ = new Dictionary<Action, Coroutine>( );

		/// <summary>
		/// Every controller made by GetSE. OnAudioStop removes and destroys each one when it
		/// reports that it stopped.
		/// </summary>
		private List<CpAudioController>		se_list_ = new List<CpAudioController>( );
		/// <summary>
		/// Keyed by the BGM id without the ".akb" suffix that GetBGM adds when it creates the
		/// controller.
		/// </summary>
		private Dictionary<string, CpAudioController>  bgm_list_ = new Dictionary<string, CpAudioController>( );
		
		/// <summary>
		/// Consumed one name per load callback; see AudioLoadNextQueue.
		/// </summary>
		private Queue<string>               load_audio_queue_;
		private Action                      complete_audio_load_callback_;

		/// <summary>
		/// BGMs stopped with destroy set. When OnAudioStop hears they stopped, it removes them from
		/// bgm_list_ and destroys them.
		/// </summary>
		private List<CpAudioController>     destroy_bgms_ = new List<CpAudioController>( );

		/// <summary>
		/// BGMs whose stop was requested but not yet reported. ChangeBGM checks this list so it
		/// does not reuse a controller that is still fading out.
		/// </summary>
		private List<CpAudioController>     now_fadeout_bgms_ = new List<CpAudioController>( );

		protected CpSceneRenderer        scene_renderer_;
		protected CpTransitionEffect     transition_effect_;
		protected CpCanvas               canvas_;
		protected CpCanvas               bg_canvas_;
		protected CpResourceManager      resource_manager_;
		protected CpAudioManager         audio_manager_;
		protected CpSpriteManager        sprite_manager_;
		protected CpModelManager         model_manager_;
		protected CpServerTimeUpdater    server_time_updater_;
		protected CpScriptEngine		 script_engine_;
		protected CpSaveSyncFsm          save_sync_;
		protected CpChatClientFsm        chat_;
		protected CpHeader               header_; 
		protected CpFooter               footer_;
		protected CpCommonLoading                common_loading_;
		protected CpCommonPopS1Btn               common_pop_alert_;
		protected CpCommonPopS1Btn               common_pop_s1_;
		protected CpCommonPopS2Btn               common_pop_s2_;
		protected CpCommonPopTips                common_tips_;
		protected CpWebViewController            webview_controller_;
		protected CpPhotonNetworkManager         photon_network_manager_;
		protected CpWebApiErrorHandler           webapi_error_handler_;
		protected CpLuaSandbox           lua_sandbox_;

		/// <summary>
		/// Filled by DumpNowState with the current state's name.
		/// </summary>
		protected string                 state_name_ = string.Empty;
		/// <summary>
		/// Makes SetupEnvironment do its work only once per scene instance.
		/// </summary>
		protected bool                   is_first_ = true;

		protected const int              kArgsLimitArrayCount = 16;
		protected object[]               arguments_;
		protected object[]               returned_;

		[SerializeField]
		protected Sprite                 sprite_null_;//スプライトが空の場合画像を表示しない。が、スプライトだけ入れておいてImageコンポーネントを表示/非表示したい時nullを入れておく

		/// <summary>
		/// Cache for GetDebugCanvas.
		/// </summary>
		protected Canvas                 debug_canvas_;


		public object[] LuaArguments { get { return arguments_; } }
		public object[] LuaReturned { get { return returned_; } }
		public Sprite SpriteNull { get { return sprite_null_; } }

		//デフォルトのステートテーブル
		protected override void InitStateTable( )
		{
			//子クラスで実装
			InitStateTableImpl_( );
		}

		//子クラスの初期化処理
		protected virtual void InitStateTableImpl_( )
		{

		}
		
		/// <summary>
		/// Returns false without doing anything on every call after the first. On the first call it
		/// fills the script engine and audio manager caches before running the SetupLuaEnvironment
		/// hook.
		/// </summary>
		public virtual bool SetupEnvironment( )
		{
			if ( !is_first_ )
			{
				return false;
			}
			
			// Cleared before the setup work, so a nested call made from SetupLuaEnvironment
			// returns false instead of running setup twice.
			is_first_ = false;
			
			GetScriptEngine( );
			GetAudioManager( );
						
			SetupLuaEnvironment( );
			
			return true;
		}

		/// <summary>
		/// Empty here; subclasses put their Lua setup in it.
		/// </summary>
		protected virtual void SetupLuaEnvironment( ){ }

		/// <summary>
		/// Teardown order: canvases go back to the renderer, the audio manager is asked to cancel
		/// loads for this listener, every tracked controller loses this scene as listener so no
		/// stop callback reaches a destroyed scene, and all cached references are dropped before
		/// base.OnDestroy.
		/// </summary>
		protected override void OnDestroy()
        {
			//キャンバス生成していた場合はゲーム終了時に破棄していいか問い合わせ
			ReleaseBGCanvas( );
			// Both releases have to run before scene_renderer_ is set to null below, because they
			// hand the canvases back through the renderer.
			ReleaseCanvas( );

			if(GetAudioManager() != null)
				GetAudioManager().LoadCancel( this );

			// Null entries can occur, because GetSE adds whatever Create returns, including null.
			if ( se_list_ != null )
			{
				foreach ( CpAudioController se in se_list_ )
				{
					if ( se == null )
						continue;

					se.SetListener( null );
				}
			}

			if ( bgm_list_ != null )
			{
				foreach ( KeyValuePair<string, CpAudioController> bgm in bgm_list_ )
				{
					if ( bgm.Value == null )
						continue;

					bgm.Value.SetListener( null );
				}
			}

			load_audio_queue_ = null;
			complete_audio_load_callback_ = null;

			// Detaching these controllers means their pending stop callbacks no longer reach
			// OnAudioStop, so they are not destroyed through this scene.
			if (destroy_bgms_ != null)
				destroy_bgms_.ForEach ((e)=>{e.SetListener(null);});
			if (now_fadeout_bgms_ != null)
				now_fadeout_bgms_.ForEach ((e)=>{e.SetListener(null);});

			request_event_flg_save_callback_ = null;

			scene_renderer_ = null;
			transition_effect_ = null;
			canvas_ = null;
			bg_canvas_ = null;
			resource_manager_ = null;
			audio_manager_ = null;
			sprite_manager_ = null;
			model_manager_ = null;
			script_engine_ = null;
			save_sync_ = null;
			header_ = null;
			footer_ = null;
			common_loading_ = null;
			common_pop_alert_ = null;
			common_pop_s1_ = null;
			common_pop_s2_ = null;
			common_tips_ = null;
			webview_controller_ = null;
			photon_network_manager_ = null;
			webapi_error_handler_ = null;
			lua_sandbox_ = null;
			state_name_ = null;
			server_time_updater_ = null;
			arguments_ = null;
			returned_ = null;
			sprite_null_ = null;
			debug_canvas_ = null;

			// Cleared together with the other references so the start parameter object is not kept
			// alive by a destroyed scene.
			StartParameter = null;
			
			// Runs last, after this class has released everything it owns.
			base.OnDestroy( );
        }

		//CpSceneFsmの子クラスのGameObjectでコルーチンを回させるための
		public void StartCoroutineCall( IEnumerator routine )
		{
			// Runs the coroutine on this scene's MonoBehaviour, so it ends when this scene's
			// GameObject is destroyed or deactivated.
			base.StartCoroutine( routine );
		}

		//CpSceneFsmの子クラスのGameObjectでコルーチンを回させるための
		public void StopCoroutineCall( IEnumerator routine )
		{
			// Unity stops the coroutine only if this is the same enumerator instance that was
			// passed to StartCoroutineCall.
			base.StopCoroutine( routine );
		}

		//全てのコルーチンを停止する
		public void StopAllCoroutinesCall( )
		{
			// This also stops coroutines started by InvokeCall, but their entries stay in
			// invoke_routines_ until StopInvokeCall removes them.
			base.StopAllCoroutines( );
		}

		//コルーチンでやるの面倒くさい
		public void InvokeCall( Action func,float  delay_time = 0f )
		{
			// Runs func after delay_time seconds of scaled game time. The coroutine handle is
			// stored under func so StopInvokeCall can cancel it. A null func throws, because a
			// Dictionary key cannot be null.
			invoke_routines_[func] = base.StartCoroutine(InvokeRoutine( func ,delay_time));
		}

		//コルーチンで
		public void StopInvokeCall( Action func,float  delay_time = 0f )
		{
			Coroutine routine;
			// Lookup uses delegate equality, so the caller must pass the same delegate (same
			// target and method) that was given to InvokeCall.
			if ( func != null && invoke_routines_.TryGetValue( func, out routine ) )
			{
				if ( routine != null )
					base.StopCoroutine( routine );
				invoke_routines_.Remove( func );
			}

		}
		
		private IEnumerator InvokeRoutine( Action func,float  delay_time )
		{
			// Even with the default delay of 0, func runs on a later frame and never inside
			// InvokeCall.
			yield return new WaitForSeconds( delay_time );
			// The entry is removed before func runs, so func can schedule itself again and the new
			// handle is not removed afterwards.
			invoke_routines_.Remove( func );
			func( );
		}

		/// <summary>
		/// SceneRenderer
		/// シーン名とリソースキーが1対1で対応したSceneRendererを取得する
		/// </summary>
		public CpSceneRenderer GetSceneRenderer( )
		{
			//シーンが持つcanvasを返す
			if( null == scene_renderer_ )
			{
				// Unity's overloaded null check also treats a destroyed object as null, so a stale
				// cached renderer triggers a fresh search.
				scene_renderer_ = FindObjectOfType<CpSceneRenderer>( );
			}

			return scene_renderer_;
		}

		/// <summary>
		/// フェードコンポーネントの取得
		/// </summary>
		public CpTransitionEffect GetTransitionEffect( )
		{
			if( null == transition_effect_ )
			{
				// The loop keeps the last match found. If none is found the field stays null and
				// the search repeats on the next call.
				CpTransitionEffect[] objs = FindObjectsOfType<CpTransitionEffect>( );
				for( int i = 0; i < objs.Length; i++ )
				{
					transition_effect_ = objs[i];
				}
			}
			return transition_effect_;
		}

		/// <summary>
		/// デバックUI確認用のキャンバス
		/// </summary>
		public Canvas GetDebugCanvas( )
		{
			//シーンが持つcanvasを返す
			if( null == debug_canvas_ )
			{
				// This picks whatever active Canvas Unity finds first, not one chosen by name.
				debug_canvas_ = FindObjectOfType<Canvas>( );
			}

			return debug_canvas_;
		}

		//Canvas作成時に設定されるデフォルト値
		protected virtual float GetCanvasDepth()
		{
			return 0.0f;
		}

		protected virtual float GetBGCanvasDepth()
		{
			return 1.0f;
		}

		/// <summary>
		/// Linear scan of active canvases that returns the first exact name match, or null. Nothing
		/// is cached, so each call searches again.
		/// </summary>
		public Canvas SearchTargetCanvas( string canvas_name )
		{
			Canvas[] canvases = FindObjectsOfType<Canvas>();

			for( int i = 0, l = canvases.Length; i < l; ++i ){
				if( canvas_name == canvases[i].name ){
					return canvases[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Canvas
		/// シーン名とリソースキーが1対1で対応したCanvasを取得する
		/// キャッシュもするはず
		/// </summary>
		public CpCanvas GetCanvas( string canvas_name = "Canvas" )
		{
			//シーンが持つcanvasを返す
			if( null == canvas_ )
			{
				// canvas_name matters only on the first call. Later calls return the cached canvas
				// whatever name is passed, until ReleaseCanvas clears it.
				canvas_ = GetSceneRenderer( ).GetCanvas( canvas_name, GetCanvasDepth( ) );
			}
			
			return canvas_;
		}

		/// <summary>
		/// フォアグラウンドで表示する場合、こっからCanvas取得する。
		/// フォアグラウンドならRenderTexture扱いになるので、カメラ写りこんだりする
		/// </summary>
		public CpCanvas GetForeGroundCanvas()
		{
			// Not cached; read from the renderer on each call. This throws if no CpSceneRenderer
			// is found.
			return GetSceneRenderer().ForegroundCanvas;
		}

		/// <summary>
		/// GetCanvasで作成したキャンバスは使えなくなったときに呼ぶと、オブジェクトプールに入れて再利用する
		/// </summary>
		public void ReleaseCanvas( )
		{
			// The canvas is returned to the renderer only when a renderer exists, but the field is
			// cleared in either case, so the next GetCanvas asks for a new one.
			if( null != canvas_ && null != GetSceneRenderer( ) )
			{
				GetSceneRenderer( ).ReleaseCanvas( canvas_ );
			}

			canvas_ = null;
		}
		
		/// <summary>
		/// 背景用Canvas
		/// </summary>
		public CpCanvas GetBGCanvas( string canvas_name = "BgCanvas" )
		{
			//シーンが持つcanvasを返す
			if( null == bg_canvas_ )
			{
				// As with GetCanvas, the name only matters until the cached background canvas is
				// released.
				bg_canvas_ = GetSceneRenderer( ).GetCanvas( canvas_name, GetBGCanvasDepth( ) );
			}

			return bg_canvas_;
		}

		/// <summary>
		/// GetCanvasで作成したキャンバスは使えなくなったときに呼ぶと、オブジェクトプールに入れて再利用する
		/// </summary>
		public void ReleaseBGCanvas( )
		{
			// Same pattern as ReleaseCanvas, for the background canvas.
			if( null != bg_canvas_ && null != GetSceneRenderer( ) )
			{
				GetSceneRenderer( ).ReleaseCanvas( bg_canvas_ );
			}

			bg_canvas_ = null;
		}
		
		public CpSaveSyncFsm GetSaveSyncFsm()
		{
			if( null == save_sync_ )
			{
				// Like the other getters, this caches the first active instance found and searches
				// again while the cache is null or destroyed.
				save_sync_ = FindObjectOfType<CpSaveSyncFsm>( );
			}

			return save_sync_;
		}

		/// <summary>
		/// ScriptEngineの取得
		/// </summary>
		public CpScriptEngine GetScriptEngine( )
		{
			//ロジックスクリプトエンジンを返す
			if( null == script_engine_ )
			{
				script_engine_ = FindObjectOfType<CpScriptEngine>( );
			}

			return script_engine_;
		}
		public CpAudioManager GetAudioManager( )
		{
			if( null == audio_manager_ )
			{
				audio_manager_ = FindObjectOfType<CpAudioManager>( );
			}
			
			return audio_manager_;
		}
		
		public CpModelManager GetModelManager( )
		{
			if( null == model_manager_ )
			{
				// Taken from the game main object's components rather than searched scene-wide.
				// This throws if Facilitator is null.
				model_manager_ = GetGameMain( ).GetComponent<CpModelManager>();
			}
			
			return model_manager_;
		}

		public CpSpriteManager GetSpriteManager( )
		{
			if( null == sprite_manager_ )
			{
				sprite_manager_ = FindObjectOfType<CpSpriteManager>( );
			}
			
			return sprite_manager_;
		}
		
		public CpResourceManager GetResourceManager( )
		{
			if( null == resource_manager_ )
			{
				resource_manager_ = FindObjectOfType<CpResourceManager>( );
			}
			
			return resource_manager_;
		}

		public CpServerTimeUpdater GetServerTimeUpdater( )
		{
			if( null == server_time_updater_ ) 
			{
				// Also read from the game main object, like GetModelManager.
				server_time_updater_ = GetGameMain( ).GetComponent<CpServerTimeUpdater>( );
			}

			return server_time_updater_;
		}
		
		public CpChatClientFsm GetChatClientFsm( )
		{
			if( null == chat_ )
			{
				chat_ = FindObjectOfType<CpChatClientFsm>( );
			}
			return chat_;
		}

		/// <summary>
		/// サーバータイムから取得可能な日付オブジェクトを得る
		/// </summary>
		public DateTime GetNowGameDateTime( )
		{
			// DateTime.MinValue stands for "no server time" when no updater exists.
			if ( null == GetServerTimeUpdater( ) )
			{
				return DateTime.MinValue;
			}

			// ServerTime is added as seconds to CpGlobalTime.kUnixEpoch and converted to device
			// local time. For example, a ServerTime of 86400 gives the epoch plus one day, in
			// local time.
			return CpGlobalTime.kUnixEpoch.AddSeconds( GetServerTimeUpdater( ).ServerTime ).ToLocalTime();
		}

		public CpMasterData GetMasterData( )
		{
			return GetGameMain( ).MasterData;
		}
		
		public CpGameMain GetGameMain( )
		{
			// Facilitator is typed as CpGameMain through the base class's generic arguments.
			return Facilitator;
		}
		
		
		public CpHeader GetHeader( )
		{
			if( null == header_ )
			{
				header_ = FindObjectOfType<CpHeader>( );
			}
			
			return header_;
		}
		
		public CpFooter GetFooter( )
		{
			if( null == footer_ )
			{
				footer_ = FindObjectOfType<CpFooter>( );
			}
			
			return footer_;
		}
		
		public CpCommonLoading GetCommonLoading( )
		{
			if( null == common_loading_ )
			{
				// Unlike the plain Find getters, this dereferences the found manager directly, so
				// it throws if no CpUICommonManager is active.
				common_loading_ = FindObjectOfType<CpUICommonManager>( ).CommonLoading;
			}
			return common_loading_;
		}
		
		public CpCommonPopS1Btn GetCommonPopS1Btn( )
		{
			if( null == common_pop_s1_ )
			{
				common_pop_s1_ = FindObjectOfType<CpUICommonManager>( ).CommonPopS1Btn;
			}
			return common_pop_s1_;
		}
		
		public CpCommonPopS2Btn GetCommonPopS2Btn( )
		{
			if( null == common_pop_s2_ )
			{
				common_pop_s2_ = FindObjectOfType<CpUICommonManager>( ).CommonPopS2Btn;
			}
			return common_pop_s2_;
		}

		public CpCommonPopTips GetCommonTips( )
		{
			if( null == common_tips_ )
			{
				common_tips_ = FindObjectOfType<CpUICommonManager>( ).CommonTips;
			}
			return common_tips_;
		}
		
		public CpWebViewController GetWebViewController( )
		{
			if ( null == webview_controller_ )
			{
				webview_controller_ = FindObjectOfType<CpWebViewController>( );
			}

			return webview_controller_;
		}
		
		public void OpenWebView( string url )
		{
			// Passes a no-op close callback so the two-argument overload can call it without a
			// null check.
			OpenWebView(url, () => {
				//なにもしない
			});
		}

		/// <summary>
		/// Handlers are attached for each open and removed by the close handler, so each call's
		/// handlers serve exactly one close. The back-page handler only plays the cancel sound.
		/// </summary>
		public void OpenWebView( string url, System.Action close_callback )
		{
			var wv = GetWebViewController( );

			// Both are declared before they are assigned so close_handler can refer to itself and
			// to back_page_handler when unsubscribing.
			Action back_page_handler = null;
			Action close_handler = null;
			back_page_handler = () => {
				//カーソル音鳴らす
				PlaySE(CpSoundEnum.kCancelSoundId);
			};
			close_handler = () => {
				wv.OnBackPage -= back_page_handler;
				wv.OnClose -= close_handler;

				// Unsubscribing happens before the callback, so a web view opened from inside the
				// callback keeps its own newly attached handlers.
				close_callback( );

				PlaySE(CpSoundEnum.kCancelSoundId);
			};

			wv.OnBackPage += back_page_handler;
			wv.OnClose += close_handler;

			wv.Open (url);
		}

		
		public CpPhotonNetworkManager GetPhotonNetworkManager( )
		{
			if( null == photon_network_manager_ )
			{
				photon_network_manager_ = FindObjectOfType<CpPhotonNetworkManager>( );
			}

			return photon_network_manager_;
		}

		public CpWebApiErrorHandler GetWebApiErrorHandler( )
		{
			if( null == webapi_error_handler_ )
			{
				webapi_error_handler_ = FindObjectOfType<CpWebApiErrorHandler>( );
			}

			return webapi_error_handler_;
		}
		
		
		
		
		/// <summary>
		/// The OK sound plays before the check, so it plays even when the popup is refused. If the
		/// help scene is already open, closed_callback runs at once and nothing is pushed.
		/// NowOpened stays set after this method returns.
		/// </summary>
		public void ShowHelpDetail( HelpTablePeer.KEY help_key, Action closed_callback, bool is_sleep = false )
		{
			PlaySE( CpSoundEnum.kOkSoundId );
			
			if ( CpHelpDetailSceneFsm.NowOpened)
			{
				closed_callback( );
				return;
			}
			CpHelpDetailSceneFsm.NowOpened = true;

			var scene_param = new CpHelpDetailSceneFsm.CpHelpDetailParam( );
			
			//ヘルプ画像
			scene_param.HelpKey = help_key;

			//閉じた時に呼ばれるコールバック
			scene_param.CompleteCallback = closed_callback; 
			
			PushScene( "HelpDetail", scene_param, is_sleep );
		}

		protected void ShowMaterialList( Action closed_callback, EnumDefine.ASSET_CATEGORY item_type = EnumDefine.ASSET_CATEGORY.MATERIA, bool is_sleep = false )
		{
			// Unlike ShowHelpDetail, this plays no sound and accepts a null closed_callback on the
			// refused path.
			if ( CpMateriaPopupSceneFsm.Opened )
			{
				if(closed_callback != null)
					closed_callback( );
				return;
			}
			
			CpMateriaPopupSceneFsm.Opened = true;

			var scene_param = new CpMateriaPopupSceneFsm.CpMateriaPopupSceneParam( );
			scene_param.item_type = item_type;
			
			//閉じた時に呼ばれるコールバック
			scene_param.callback = closed_callback; 
			
			PushScene( "MateriaPopup", scene_param, is_sleep );
		}


		/// <summary>
		/// 装備詳細ポップアップに飛ぶ
		/// </summary>
		/// <param name="scene_param">シーンパラメータ</param>
		/// <param name="is_sleep">ポーズするか、ただスタックするか</param>
		public void ShowEquipmentDetail(CpMyEquipmentSceneFsm.CpMyEquipmentSceneParam scene_param, bool is_sleep = false)
		{
			// Precondition for callers that build their own parameter: ClosedCallback must be set,
			// since the already-open path calls it without a null check. The other overloads fill
			// it with DummyFunction.
			PlaySE(CpSoundEnum.kOkSoundId);
			
			if (CpMyEquipmentSceneFsm.Opened)
			{
				scene_param.ClosedCallback();

				return;
			}
			
			CpMyEquipmentSceneFsm.Opened = true;
			
			PushScene("MyEquipment", scene_param, is_sleep);
		}

		/// <summary>
		/// 装備詳細ポップアップに飛ぶ
		/// </summary>
		/// <param name="equipment_status_info">装備情報</param>
		/// <param name="closed_callback">閉じるときのコールバック</param>
		public void ShowEquipmentDetail (CpEquipmentStatusInfo equipment_status_info, Action closed_callback, bool is_sleep = false, bool can_strengthening = true, string back_scene_name=null, string title_label=null, Action<CpEquipmentStatusDetailPopup> opened_callback=null, bool maximum_param=false)
		{
			var scene_param = new CpMyEquipmentSceneFsm.CpMyEquipmentSceneParam();
			scene_param.EquipmentStatusInfo = equipment_status_info;
			// The owned count is looked up in the user's equipment container by equipment id.
			scene_param.PossessionCount = GetGameMain( ).UserInfo.EquipmentContainer.CountByEquipId(equipment_status_info.EquipmentId);
			scene_param.ClosedCallback = closed_callback ?? CpChopinGameUtility.DummyFunction;
			scene_param.CanStrengthening = can_strengthening;
			scene_param.BackSceneName = back_scene_name ?? string.Empty;
			scene_param.TitleLabel = title_label ?? string.Empty;
			scene_param.OpenedCallback = opened_callback ?? delegate(CpEquipmentStatusDetailPopup obj) {};
			scene_param.MaximumParam = maximum_param;
			ShowEquipmentDetail(scene_param, is_sleep);
		}

		/// <summary>
		/// 装備詳細ポップアップに飛ぶ
		///   (レベル1の装備情報で表示するようにアレンジしてる)
		/// </summary>
		/// <param name="id">装備ID</param>
		/// <param name="closed_callback">閉じるときのコールバック</param>
		/// <param name="element">Random=レベルMaxで、Element系レベルMinで最大いやりか表示</param>
		public void ShowEquipmentDetail (int id, Action closed_callback, EnumDefine.Element element = EnumDefine.Element.RANDOM, bool is_sleep = false, string back_scene_name=null, string title_label=null, Action<CpEquipmentStatusDetailPopup> opened_callback=null)
		{
			// Builds a preview of equipment the user need not own. The info is recalculated at
			// maximum level, strengthening is disabled, and maximum_param is set.
			var equipment_status_info = new CpEquipmentStatusInfo(id, element)
				.RecalculateLvMaxParameter();
			ShowEquipmentDetail (equipment_status_info, closed_callback, is_sleep, can_strengthening:false, back_scene_name:back_scene_name, title_label:title_label, opened_callback:opened_callback, maximum_param:true);
		}

		/// <summary>
		/// アイテム詳細ポップアップ
		/// </summary>
		/// <param name="item_status_info">アイテム情報</param>
		/// <param name="closed_callback">閉じるときのコールバック</param>
		public void ShowMaterialDetail (ItemStatusInfo item_status_info, Action closed_callback, bool is_sleep = false)
		{
			// 画面内に表示する数値
			long possessionCount = ItemStatusInfo.kInitialCount;
			// Both branches below overwrite this, so long.MaxValue never reaches the scene
			// parameter.
			long possessionMaxCount = long.MaxValue;

			// 当該アイテムを保持してたらその値を表示する
			ItemStatusInfo itemStatus;
			if (GetGameMain().UserInfo.ItemContainer.TryGetItem(item_status_info.ItemId, item_status_info.AssetCategory, out itemStatus))
			{
				possessionCount = itemStatus.Count;
				possessionMaxCount = itemStatus.MaxCount;
			}
			else
			{
				possessionMaxCount = item_status_info.MaxCount;
			}

			// 特殊素材判定
			if (item_status_info.AssetCategory == EnumDefine.ASSET_CATEGORY.GEM)
			{
				// ジェムの場合、ゲームメインの保持ジェム数を表示する
				possessionCount = GetGameMain().UserInfo.UserGem.Value;
			}
			else if (item_status_info.AssetCategory == EnumDefine.ASSET_CATEGORY.GIL)
			{
				// ギルの場合、ゲームメインの保持ギル数を表示する
				possessionCount = GetGameMain().UserInfo.UserGil.Value;
			}

			// Items reuse the MyEquipment scene, filling its item fields, and go through the same
			// Opened guard as equipment.
			var scene_param = new CpMyEquipmentSceneFsm.CpMyEquipmentSceneParam();
			scene_param.ItemStatusInfo = item_status_info;
			scene_param.AvailableCount = item_status_info.Count;
			scene_param.PossessionCount = possessionCount;
			scene_param.PossessionMaxCount = possessionMaxCount;
			scene_param.ClosedCallback = closed_callback ?? CpChopinGameUtility.DummyFunction;
			ShowEquipmentDetail(scene_param, is_sleep);
		}


		/// <summary>
		/// Parameters travel through the static StaticParam rather than the push argument, which is
		/// null. No sound plays here.
		/// </summary>
		protected void ShowTutorialPopup( string image_key, Action closed_callback = null, bool is_sleep = false, string btn_label = null )
		{
			if ( CpTutorialPopupSceneFsm.Opened )
			{
				if( closed_callback != null )
				{
					closed_callback( );
				}
				return;
			}
			CpTutorialPopupSceneFsm.Opened = true;

			// StaticParam is written only after the Opened check, so a refused call leaves the
			// parameters of the popup already open unchanged.
			CpTutorialPopupSceneFsm.StaticParam = new CpTutorialPopupSceneFsm.CpTutorialPopupSceneParam( );
			CpTutorialPopupSceneFsm.StaticParam.key = image_key;
			CpTutorialPopupSceneFsm.StaticParam.closed_callback = closed_callback;
			CpTutorialPopupSceneFsm.StaticParam.btn_label = btn_label;
			PushScene( "TutorialPopup", null, is_sleep );
		}

		// 通常表示開放時に使用する
		protected void ShowTutorialPopupAndSaveFlag( string image_key, Action closed_callback = null, bool is_sleep = false, string btn_label = null )
		{
			// closed_callback may be null, as the parameter defaults to null: both the
			// already-seen path and the close path skip it then.
			if ( CpGameEventFlagAccessor.GetFlag( image_key ) )
			{
				if( closed_callback != null )
					closed_callback();
				return;
			}
			
			PlaySE( CpSoundEnum.kOkSoundId );
			
			// The flag is set only when this close callback runs. If another tutorial popup is
			// already open, ShowTutorialPopup runs the callback at once, so the flag is set
			// without this popup having been shown.
			ShowTutorialPopup( image_key, () => {
				CpGameEventFlagAccessor.SetFlag( image_key, true );
				
				// The result is ignored. If a save is already in flight, RequestEventFlgSave
				// reports false and the flag stays dirty for a later save.
				RequestEventFlgSave( (bool b, string result_message) => {});

				if( closed_callback != null )
					closed_callback();
			});
		}

		public void ShowUserDetail( long user_id, Action<FollowerInfo> loaded_callback = null, bool is_sleep = false, bool can_use_telepo = true, bool show_group_detail_btn = true, Action closed_callback = null )
		{
			// Uses ShowUserDetailBase's defaults, including render order 107 and every button
			// type.
			this.ShowUserDetailBase( user_id, loaded_callback, is_sleep, can_use_telepo, show_group_detail_btn, closed_callback );
		}

		// ポップアップのレンダーオーダーを被っているポップアップやUIから調整する場合に使用する
		public void ShowUserDetailBase( long user_id, Action<FollowerInfo> loaded_callback = null, bool is_sleep = false, bool can_use_telepo = true, bool show_group_detail_btn = true, Action closed_callback = null, int override_render_order = 107, CpUserMiniDetailPopup.ShowButtonType show_button_type = CpUserMiniDetailPopup.ShowButtonType.CAN_ALL )
		{
			this.PlaySE( CpSoundEnum.kOkSoundId );

			if( CpMiniUserDetailSceneFsm.Opened )
			{
				if( closed_callback != null )
				{
					closed_callback( );
				}

				return;
			}

			var scene_param = new CpMiniUserDetailSceneFsm.CpMiniUserDetailParam( );
			scene_param.user_id = user_id;
			scene_param.viewed_user_callback = loaded_callback;
			scene_param.callback = closed_callback;
			scene_param.can_use_telepo = can_use_telepo;
			scene_param.show_group_detail_button = show_group_detail_btn;
			scene_param.override_render_order = override_render_order;
			scene_param.show_button_type = show_button_type;

			this.PushScene( "MiniUserDetail", scene_param, is_sleep );		
		}

		public void ShowAbilityDetail(int ability_id, EnumDefine.ASSET_CATEGORY asset_category, Action closed_callback = null,bool is_sleep = false)
		{
			// Without a level the detail opens in the Default view at AbilityInfo.kInitialExp.
			var exp = AbilityInfo.kInitialExp;
			var view_type = CpAbilityDetailSceneFsm.ViewType.Default;

			this.ShowAbilityDetail(ability_id, asset_category, view_type, exp, closed_callback, is_sleep);
		}

		public void ShowAbilityDetail(int ability_id, int lv, EnumDefine.ASSET_CATEGORY asset_category, Action closed_callback = null, bool is_sleep = false)
		{
			// Lvから必要Expに変換して効果値計算する
			var info = AbilityUtil.CreateLevelAbilityInfo(ability_id, asset_category, lv);

			var exp = info.Exp;
			var view_type = CpAbilityDetailSceneFsm.ViewType.Battle;

			this.ShowAbilityDetail(ability_id, asset_category, view_type, exp, closed_callback, is_sleep);
		}

		public void ShowAbilityDetail(int ability_id, EnumDefine.ASSET_CATEGORY asset_category, CpAbilityDetailSceneFsm.ViewType view_type, long exp, Action closed_callback = null, bool is_sleep = false)
		{
			PlaySE(CpSoundEnum.kOkSoundId);

			// Same guard pattern as the other detail popups: the sound has played, and on refusal
			// the callback runs at once.
			if (CpAbilityDetailSceneFsm.Opened)
			{
				if (closed_callback != null)
				{
					closed_callback();
				}
				return;
			}

			var scene_param = new CpAbilityDetailSceneFsm.CpAbilityDetailSceneParam();
			scene_param.AbilityId = ability_id;
			scene_param.ViewType = view_type;
			scene_param.Exp = exp;
			scene_param.AssetCategory = asset_category;
			scene_param.ClosedCallback = closed_callback;

			PushScene("AbilityDetail", scene_param, is_sleep);
		}

		public void ShowFaithDetail(FaithDetailScene.SceneParameter scene_param, bool is_sleep = false)
		{
			PlaySE(CpSoundEnum.kOkSoundId);

			if (FaithDetailScene.Opened)
			{
				// The already-open path calls CompleteCallback directly, so a caller-built
				// parameter must set it. The overload below defaults it to DummyFunction.
				scene_param.CompleteCallback();

				return;
			}

			PushScene("FaithDetail", scene_param, is_sleep);
		}

		public void ShowFaithDetail(FaithInfo faith_info, Action closed_callback, Action initialized_callback = null, bool is_active_limitbreak = true, bool is_sleep = false, bool is_sample = false)
		{
			var scene_param = new FaithDetailScene.SceneParameter()
			{
				FaithInfo = faith_info,
				IsActiveLimitbreak = is_active_limitbreak,
				IsSample = is_sample,
				InitializedCallback = initialized_callback ?? CpChopinGameUtility.DummyFunction,
				CompleteCallback = closed_callback ?? CpChopinGameUtility.DummyFunction,
			};

			this.ShowFaithDetail(scene_param, is_sleep);
		}

		public void ShowFaithDetail(int faith_id, int limit_break_rank, long exp, Action closed_callback, Action initialized_callback = null, bool is_active_limitbreak = true, bool is_sleep = false)
		{
			// Builds the faith info from id, limit break rank and exp, then goes through the
			// FaithInfo overload's defaults.
			var info = new FaithInfo(faith_id, limit_break_rank, exp);
			this.ShowFaithDetail(info, closed_callback, initialized_callback, is_active_limitbreak, is_sleep);
		}

		/// <summary>
		/// 計算に必要な状態であるかどらうかは外部でやってくれ頼むから
		/// </summary>
		public void ShowAssetDetail(EnumDefine.ASSET_CATEGORY asset_category, int aid, long num, Action closed_callback = null, EnumDefine.Element element = EnumDefine.Element.INVALID)
		{
			// Dispatches on category, and num means something different in each case. EQUIP
			// ignores num and uses element. Both ability kinds use num as exp in the Sample view.
			// FAITH ignores num and shows a max-status sample. Every other category becomes an
			// item with num as its count.
			switch (asset_category)
			{
				case EnumDefine.ASSET_CATEGORY.EQUIP:
					// 装備情報を作って表示
					this.ShowEquipmentDetail(aid, closed_callback, element);
					break;

				case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
					// パッシブスキル情報を作って表示
					this.ShowAbilityDetail(aid, asset_category, CpAbilityDetailSceneFsm.ViewType.Sample, num, closed_callback );
					break;

				case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
					this.ShowAbilityDetail(aid, asset_category, CpAbilityDetailSceneFsm.ViewType.Sample, num, closed_callback );
					break;

				case EnumDefine.ASSET_CATEGORY.FAITH:
					{
						var faith_info = FaithUtil.CreateMaxStatusFaithInfo(aid);
						this.ShowFaithDetail(faith_info, closed_callback, is_active_limitbreak: false, is_sample: true);
					}
					break;
				
				default:
					{
						this.ShowMaterialDetail(new ItemStatusInfo(aid, num, asset_category), closed_callback);
					}
					break;
			}
		}

		/// <summary>
		/// イベントフラグ更新リクエスト
		/// </summary>
		virtual protected void RequestEventFlgSave( Action<bool, string> callback )
		{
			// There are three outcomes. With nothing dirty, callback(true, "") runs synchronously.
			// With a request in flight, callback(false, "") runs synchronously and the request is
			// not queued. Otherwise every dirty flag is sent with its current value.
			var flg = GetGameMain().UserInfo.GameEventFlag;
			if ( !flg.IsDirty() ) 
			{
				callback( true, string.Empty );
				return;
			}
			
			if ( null != event_flg_client_ ) 
			{
				callback( false, string.Empty );
				return;
			}
			
			// Only one request can be in flight, so this single stored callback is never
			// overwritten by an overlapping request.
			request_event_flg_save_callback_ = callback;
			
			CpPostFormat_GameEventFlag data = new CpPostFormat_GameEventFlag();
			// For example, a DirtyList of {3, 7} produces a payload of two entries, each carrying
			// that container's current real value.
			foreach (int key_id in flg.DirtyList)
			{
				data.UpdateFlagState(key_id, flg.GetRealValue(key_id));

			}
			
			event_flg_save_data_ = data;
			event_flg_client_ = new CpGameEventFlgChangeClient();
			event_flg_client_.DoRequest( data, OnCompleteRequestEventFlgSave );
		}
		
		private void OnCompleteRequestEventFlgSave( GameEventFlgChangeResponse res )
		{
			// Cleared first, so a callback can start another save right away.
			event_flg_client_ = null;

			// A null response or a non-zero result counts as failure. The dirty flags are left as
			// they are, so the next save sends them again.
			if( ( null == res ) || ( 0 != res.result ) )
			{
				if( null != request_event_flg_save_callback_ )
				{
					request_event_flg_save_callback_( false, ( null != res ) ? res.detail : string.Empty );
				}

				return;
			}

			if ( null != request_event_flg_save_callback_ )
			{
				// Dirty flags are only cleared when a callback is registered; with no callback the
				// flags stay dirty even after the server accepted them. Only the containers sent,
				// still holding the value sent, are cleared; one set while the request ran stays
				// dirty for the next save.
				var flg = GetGameMain().UserInfo.GameEventFlag;
				foreach( var info in event_flg_save_data_.FlagInfoList )
				{
					if( flg.GetRealValue( info.container_id_ ) == info.value_ ) flg.DirtyList.Remove( info.container_id_ );
				}
				if( 0 == flg.DirtyList.Count ) flg.ClearDirty();
				
				request_event_flg_save_callback_( true, res.detail );
			}
		}

		virtual protected void RequestForceLoad( Action<bool, string> callback )
		{
			// The save sync's generic data is dropped; only success and message are passed on.
			GetSaveSyncFsm().Request( (bool is_succeede, string message, object generic_data)=>{
				callback(is_succeede, message);
			});
		}

		virtual protected void ResetSaveSync( )
		{
			GetSaveSyncFsm().CleaeAllRequest();
		}

		public void DontDestroy( )
		{
			enable_destroy_ = false;
		}

		public void AbleDestroy()
		{
			enable_destroy_ = true;
		}

		protected void StartScene( string scene_name, object start_param = null )
		{
			// These scene-flow calls forward straight to the facilitator. PushScene and PopScene
			// are virtual so a scene can intercept them.
			Facilitator.StartScene( scene_name, start_param );
		}
		
		/// <summary>
		/// 一旦一時停止して次のシーンを起動する
		/// </summary>
		/// <param name="scene_name">シーン名</param>
		/// <param name="start_param">起動する次のシーンに渡したいもの</param>
		/// <param name="is_sleep">true :シーンの更新ルーチンを一時停止する, false :スリープにさせない</param>
		virtual public void PushScene( string scene_name, object start_param = null, bool is_sleep = false )
		{
			Facilitator.PushScene( scene_name, start_param, is_sleep );
		}
		
		/// <summary>
		/// PushSceneで停止させたシーンを復活させて消える
		/// </summary>
		virtual public void PopScene( )
		{
			Facilitator.PopScene( );
		}

		/// <summary>
		/// ガワを変える程度の違いならこっちで変え吉
		/// </summary>
		/// <param name="scene_name">Next scene name.</param>
		/// <param name="start_param">Start parameter.</param>
		public void ChangeScene( string scene_name, object start_param = null )
		{
			Facilitator.ChangeScene( scene_name, start_param );
		}


		//装備ID から ThumbImagePath取得(装備は基本小のみで大はない)
		protected string GetEquipmentThumbnailSmallPath( int equipment_id )
		{
			var equipment_data = GetGameMain().MasterData.GetEquipmentInfoAtEquipmentId(equipment_id);
			
			return equipment_data.ThumbPath;
		}


		public string GetNetworkErrMsg(int? command_id = null)
		{
			return CpDefine.NetworkErrMsg;
		}

		/// <summary>
		/// Files load one at a time; each next load starts from the previous load's success or
		/// failure callback, and the callback runs once the queue is drained. An empty queue runs
		/// the callback immediately. A second call while loading replaces both the queue and the
		/// callback.
		/// </summary>
		public void LoadAudio( Queue<string> load_targets, Action callback )
		{
			if(load_targets.Count <= 0)
			{
				if( callback != null)
					callback();
				return ;
			}
			
			load_audio_queue_ = load_targets;
			complete_audio_load_callback_ = callback;
			
			AudioLoadNextQueue( );
		}

		//音源系

		//OnLoadを呼ばれた後の扱い注意
		public void OnAudioLoadSuccess( string audio_name, object user_data )
		{
			// Success and failure are handled the same way, so one failed file does not stop the
			// rest of the queue.
			if ( !AudioLoadNextQueue() )
			{
				FinishLoadAudio( );
				return;
			}
		}

		//OnLoadを呼ばれた後の扱い注意
		public void OnAudioLoadFailed( string uri, object user_data )
		{
			if ( !AudioLoadNextQueue( ) )
			{
				FinishLoadAudio( );
				return;
			}
		}

		private bool AudioLoadNextQueue()
		{
			// Trace with the queue ["a", "", "b"]: "a" starts loading; its callback dequeues "",
			// which calls OnAudioLoadFailed synchronously; that dequeues and loads "b"; b's
			// callback finds the queue empty and finishes.
			if ( 0 == load_audio_queue_.Count )
			{
				return false;
			}

			string load_target = load_audio_queue_.Dequeue();

			//load_targetが不正な値の場合、オンロード呼ばれないので無理やり呼ぶ
			if ( string.IsNullOrEmpty( load_target ) )
			{
				OnAudioLoadFailed( load_target ,null);
				return true;
			}


			// This scene is the listener, so the manager's result comes back through
			// OnAudioLoadSuccess or OnAudioLoadFailed.
			GetAudioManager( ).Load( load_target,null, this );
			
			return true;
		}

		private void FinishLoadAudio()
		{
			if ( null != complete_audio_load_callback_ )
			{
				complete_audio_load_callback_( );
			}

			// Cleared after the call, so an extra load callback arriving later finds no completion
			// callback to run.
			complete_audio_load_callback_ = null;
		}

		/// <summary>
		/// BGM ids are compared with the ".akb" suffix added. For example, ChangeBGM("field")
		/// returns at once if "field.akb" is already playing, with no fade. Otherwise every playing
		/// BGM fades out over fade_out_sec, and "field" starts with fade_in_sec.
		/// </summary>
		public void ChangeBGM( string bgm_id, float fade_in_sec = 0.0f, float fade_out_sec = 0.0f )
		{

			//再生中の
			var  playing = GetAudioManager().GetPlayingList(CpAudioCategory.TYPE_BGM);

			int playing_index = Array.FindIndex( playing  , e => e.Name == bgm_id + ".akb");
				
			//指定したbgmを再生中である、なら新規作成扱いにするのやめる
			if(playing_index >= 0)
			{
				return;
			}
			
			// The early return above means the requested BGM is not among the playing ones, so
			// stopping all of them does not cut it off.
			StopCurrentBGM( bgm_id, fade_out_sec );		// 現在のBGMは止める

			CpAudioController new_bgm = null;

			var is_fading_out = false;
			if (now_fadeout_bgms_ != null)
			{
				// This runs after StopCurrentBGM, so the list holds both the BGMs just stopped and
				// any that were already fading.
				for (int i=now_fadeout_bgms_.Count-1; i>=0; --i)
				{
					if (now_fadeout_bgms_[i].Name == string.Format( "{0}.akb", bgm_id))
						is_fading_out = true;
				}
			}

			// GetBGM reuses the cached controller only when no controller with this name is fading
			// out; otherwise it creates a new one.
			new_bgm = GetBGM( bgm_id , is_fading_out); // force_new_flgをtrueにするとフェードアウトやるまで再生されない リソースコピーだし
			if( null != new_bgm )
			{
				if ( !new_bgm.IsPlaying )
				{
					
					new_bgm.Play( fade_in_sec );					// 新たなBGM再生
				}
			}
		}

		private void CancelDestroyAfterFadeAndStop(CpAudioController bgm)
		{
			if (destroy_bgms_ != null && destroy_bgms_.Contains( bgm ))
				destroy_bgms_.Remove( bgm );
			if (now_fadeout_bgms_ != null && now_fadeout_bgms_.Contains( bgm ))
				now_fadeout_bgms_.Remove( bgm );

			bgm.Stop ();

		}

		/// <summary>
		/// Each playing BGM is added to now_fadeout_bgms_, and also to destroy_bgms_ when destroy
		/// is true, before its fade starts. OnAudioStop then knows what to do when it stops. With
		/// destroy false the controller stays in bgm_list_ for reuse.
		/// </summary>
		public void StopCurrentBGM( string ignore_bgm_id = null,float fade_out_sec = 0f ,bool destroy = true)
		{
			if(GetAudioManager() == null)
			{
				return;
			}	
			var  playings = GetAudioManager().GetPlayingList(CpAudioCategory.TYPE_BGM);

			foreach( CpAudioController bgm in playings )
			{
				if (bgm == null ) continue;

				if (destroy)
				{
					if( destroy_bgms_ == null) destroy_bgms_ = new List<CpAudioController>();
					destroy_bgms_.Add( bgm );
				}

				if (now_fadeout_bgms_ == null) now_fadeout_bgms_ = new List<CpAudioController>();

				now_fadeout_bgms_.Add( bgm );

				// Setting this scene as listener is what routes the stop notice to OnAudioStop.
				bgm.SetListener ( this );

				bgm.Stop( fade_out_sec );
					
				
			}
		}
		
		/// <summary>
		/// SE再生
		/// </summary>
		/// <param name="sound_id">Sound identifier.</param>
		public void PlaySE( string sound_id )
		{
			// A fresh controller is created on each call, and it is destroyed through OnAudioStop
			// when playback ends.
			CpAudioController se = GetSE( sound_id );
			
			if( null != se )
			{
				se.SetListener( this );		// オーディオのオンストップ監視する
				se.Play( );
			}
		}

		//オーディオコントローラが止まった
		public void OnAudioPlay( CpAudioController controller )
		{

		}

		/// <summary>
		/// A stopped sound effect is always removed and destroyed. A BGM leaves the fade list, and
		/// if it was marked for destruction, it is destroyed only while it is still the value
		/// stored in bgm_list_.
		/// </summary>
		public void OnAudioStop(CpAudioController controller )
		{
			if ( se_list_.Contains(controller) )
			{	
				se_list_.Remove( controller );
				GetAudioManager( ).Destroy( controller );
			}
			else
			{	
				//フェードアウトだけさせて鳴らすものと自殺させるものを判定している
				if (now_fadeout_bgms_.Contains(controller))
				{
					now_fadeout_bgms_.Remove( controller );
				}
				
				if (destroy_bgms_.Contains(controller))
				{
					destroy_bgms_.Remove ( controller );
					
					foreach( KeyValuePair<string, CpAudioController> bgm in bgm_list_ )
					{
						if ( bgm.Value == controller )
						{
							bgm_list_.Remove( bgm.Key );
							GetAudioManager( ).Destroy( controller );
							// Leaving the loop right after removing the entry is required, because
							// continuing to enumerate a Dictionary after modifying it throws
							// InvalidOperationException.
							break;
						}
					}
				}
			}
		}
		
		private CpAudioController GetSE( string sound_id )
		{
			// The controller is added to se_list_ even when Create returns null, which is why
			// PlaySE and OnDestroy check for null.
			CpAudioController controller = GetAudioManager( ).Create( string.Format("{0}.akb", sound_id),CpAudioCategory.TYPE_SE);
			se_list_.Add( controller );
			return controller;
		}
		
		private CpAudioController GetBGM( string sound_id,bool force_new_flg )
		{
			// When force_new_flg is set, the cached controller is skipped and replaced by a newly
			// created one under the same id.
			if ( !force_new_flg )
			{
				if ( bgm_list_.ContainsKey( sound_id ) )
				{
					return bgm_list_[sound_id];
				}
			}
			
			CpAudioController controller = GetAudioManager( ).Create( string.Format("{0}.akb",sound_id),CpAudioCategory.TYPE_BGM);

			// A null result from Create is returned without touching the cache, so an existing
			// entry survives a failed creation.
			if ( null != controller )
			{
				if ( !bgm_list_.ContainsKey( sound_id ) )
				{
					bgm_list_.Add( sound_id, controller );
				}
				else{
					bgm_list_[ sound_id ] = controller;
				}
			}
				
			return controller;
			
		}
		
		private void UnloadAllAudio( )
		{
			//bgm リソース解放
			foreach( KeyValuePair<string, CpAudioController> bgm in bgm_list_ )
			{
				GetAudioManager().Destroy( bgm.Value );
			}
			
			//se リソース解放
			foreach( CpAudioController se in se_list_ )
			{
				GetAudioManager().Destroy( se );
			}
		}
		
		public void DumpNowState( bool is_log_dump = false )
		{
			// Concatenating with String.Empty turns the state type into its string form, and a
			// null value into an empty string.
			state_name_ = String.Empty + state_machine_.CurrentStateType;
		}

	}
}
