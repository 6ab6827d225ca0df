using System.Collections; 
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK
{
	namespace Chopin
	{
		/// <summary>
		/// UI Application class.
		/// </summary>
		public partial class CpApplicationUIBase : global::SELLEVIK.Chopin.Graphic.ICpUIBase
		{
			#region customized method
			/// <summary>
			/// Long press handler.
			/// プロファイルページのユーザアイコン変更ボタンでも使用
			/// </summary>
			public class LongPressHandler : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
			{
				/// <summary>
				/// Elapsed time restarts from this value on every press, release, cancel and
				/// completion.
				/// </summary>
				static readonly float kInitialPressSec = 0;
				
				bool pressed;
				/// <summary>
				/// Overwritten by SetUp; the default of zero would fire the callback on the first
				/// frame after a press.
				/// </summary>
				float long_press_sec_ = kInitialPressSec;
				float current_press_sec_ = kInitialPressSec;
				
				/// <summary>
				/// Both callbacks start as a no-op so OnPointerUp and Update can invoke them
				/// without null checks; passing null to SetUp removes that guarantee.
				/// </summary>
				global::System.Action<GameObject> callback_ = CpChopinGameUtility.DummyFunction;
				global::System.Action<GameObject> on_pointer_up_callback_ = CpChopinGameUtility.DummyFunction; //!< ポインタアップ時のコールバック
				
				public object Data { get; private set; }
				
				/// <summary>
				/// Sets up.
				/// 
				/// パラム
				///  * callback        : ロングプレス完了時のコールバック
				///  * long_press_sec  : 長押し時間
				/// </summary>
				public void SetUp(global::System.Action<GameObject> callback, float long_press_sec = 0.5f)
				{
					long_press_sec_ = long_press_sec;
					callback_ = callback;
					
					current_press_sec_ = kInitialPressSec;
					pressed = false;
				}
				
				/// <summary>
				/// Sets up.
				/// 
				/// パラム
				///  * callback        : ロングプレス完了時のコールバック
				///  * on_pointer_up   : ロングプレス完了時(ポインタアップ時のコールバック
				///  * long_press_sec  : 長押し時間
				/// </summary>
				public void SetUp(global::System.Action<GameObject> callback, global::System.Action<GameObject> on_pointer_up_callback, float long_press_sec = 0.5f)
				{
					// The single-callback overload resets press state, so this overload only has
					// to add the pointer-up callback.
					SetUp(callback, long_press_sec);
					on_pointer_up_callback_ = on_pointer_up_callback;
				}
				
				public void SetData(object data)
				{
					Data = data;
				}
				
				/// <summary>
				/// Raises the pointer down event.
				/// 
				/// パラム
				///  * eventData       : イベントデータ
				/// </summary>
				public void OnPointerDown(PointerEventData eventData)
				{
					pressed = true;
					current_press_sec_ = kInitialPressSec;
				}
				
				/// <summary>
				/// Raises the pointer up event.
				/// 
				/// パラム
				///  * eventData       : イベントデータ
				/// </summary>
				public void OnPointerUp(PointerEventData eventData)
				{
					pressed = false;
					current_press_sec_ = kInitialPressSec;
					// Fires on every release, whether or not the long press completed, and also
					// after a back-key cancel.
					on_pointer_up_callback_(gameObject);
				}
				
				/// <summary>
				/// Updates this instance.
				/// </summary>
				void Update()
				{
					if (pressed != true) {
						return;
					}

					// The back key cancels a press in progress without firing the long-press
					// callback.
					if (Input.GetKeyDown(KeyCode.Escape)) {
						pressed = false;
						current_press_sec_ = kInitialPressSec;
						return;
					}

					// Time accumulates one frame at a time, so the callback fires on the first
					// frame at or after the threshold. With a 0.5 s threshold at 60 fps that is
					// about 31 frames after the press.
					if (current_press_sec_ < long_press_sec_) {
						current_press_sec_ += Time.deltaTime;
					} else {
						// Clearing pressed before the callback makes a long press fire only once
						// per press; holding longer does not repeat it.
						pressed = false;
						current_press_sec_ = kInitialPressSec;
						callback_(gameObject);
					}
				}
			}
			#endregion
			
			#region sprite urls members
			/// <summary>
			/// load済みのsprite urlのリスト(明示的に解放する時に使用) 
			/// </summary>
			public List<string> loaded_sprite_uris_;

			/// <summary>
			/// Load回数情報
			/// </summary>
			public class LoadSpriteQueInfo
			{
				public string url;
				public global::System.Action<UnityEngine.Sprite[]> callback;
				public bool canceled;
				public bool completed;
			}
			#endregion

			/// <summary>
			/// リクエストされた sprite の url のリスト.
			/// </summary>
			private List<string> requested_load_sprite_url_list_ = new List<string>();

			Chopin.Graphic.CpSpriteManager sprite_manager_;
			Chopin.Core.CpResourceManager resorce_manager_;
			CpServerTimeUpdater server_time_updater_;
			
			UnityEngine.EventSystems.EventSystem current_event_system_;
			#region cedecImplement
			Chopin.Graphic.CpUIRenderOrder render_order;
			public Chopin.Graphic.CpUIRenderOrder RenderOrder
			{
	            get
	            {
	            	// Caches the component on first success; while none is attached, every access
	            	// searches again and returns null.
	            	if (render_order == null && gameObject.GetComponent<Chopin.Graphic.CpUIRenderOrder>() != null) {
						render_order = gameObject.GetComponent<Chopin.Graphic.CpUIRenderOrder>();
	            	}
	                return render_order;
	            }
			}
			/// <summary>
			/// UiRenderOrderの有効設定
			/// </summary>
			public void EnableUiRenderOrder(bool is_enable)
			{
				if (RenderOrder == null) {
					return;
				}
				RenderOrder.enabled = is_enable;
			}
			#endregion
			/// <summary>
			/// UIを Open状態 にする.
			/// GameObject のアクティブ状態を切り替え&StartAnimationで切り替えのアニメーションを再生する.
			/// </summary>
			override public void Open()
			{
				// Reuses an event system already captured by an unfinished Open or Close.
				// Otherwise the second call would capture an already disabled system, and input
				// would stay off when the transition ends.
				current_event_system_ = current_event_system_ ?? UnityEngine.EventSystems.EventSystem.current;
				if (current_event_system_ != null) {
					// Input is blocked for the whole transition and restored only in the
					// completion callback, so an override of OpenAnimation must always invoke its
					// callback.
					current_event_system_.enabled = false;
				}
				OpenAnimation(() =>
				{
					if (current_event_system_ != null) {
						current_event_system_.enabled = true;
						// Clearing the field lets the next Open or Close capture whichever event
						// system is current then.
						current_event_system_ = null;
					}
				});
			}

			/// <summary>
			/// UI を Close 状態にする.
			/// GameObject を非アクティブにして,StartAnimationで切り替えのアニメーションを再生する.
			/// </summary>
			override public void Close()
			{
				// Same capture and restore rule as Open, so overlapping open and close transitions
				// share one disabled event system.
				current_event_system_ = current_event_system_ ?? UnityEngine.EventSystems.EventSystem.current;
				if (current_event_system_ != null) {
					current_event_system_.enabled = false;
				}
				CloseAnimation(() =>
				{
					if (current_event_system_ != null) {
						current_event_system_.enabled = true;
						current_event_system_ = null;
					}
				});
			}
			
			/// <summary>
			/// UIが開いているかどうかを返す.
			/// </summary>
			virtual public bool IsOpened
			{
				get { return gameObject.activeSelf; }
			}

			/// <summary>
			/// Opening 時のアニメーションを開始する.
			/// StartAnimation から呼ばれる.
			/// </summary>
			/// <param name="callback">アニメーション完了時のコールバック</param>
			virtual public void OpenAnimation(global::System.Action callback)
			{
				// The default transition is instant: it activates, then completes in the same
				// call.
				SetActive(true);
				callback();
			}

			/// <summary>
			/// Closing 時のアニメーションを開始する.
			/// StartAnimation から呼ばれる.
			/// </summary>
			/// <param name="callback">アニメーション完了時のコールバック</param>
			virtual public void CloseAnimation(global::System.Action callback)
			{
				SetActive(false);
				callback();
			}

			/// <summary>
			/// アクティブの状態を設定する.
			/// </summary>
			/// <param name="active">アクティブ状態</param>
			virtual public void SetActive(bool active)
			{
				gameObject.SetActive(active);
			}

			/// <summary>
			/// 自身の現在のアクティブ状態を返す.
			/// </summary>
			virtual public bool activeSelf
			{
				get { return this.gameObject.activeSelf; }
			}
			
			/// <summary>
			/// Wait the specified sec and callback.
			/// </summary>
			public void Wait( float sec, global::System.Action callback = null )
			{
				StartCoroutine( WaitCoroutine( sec, callback ) );
			}

			IEnumerator WaitCoroutine( float sec, global::System.Action callback )
			{
				// A zero or negative delay still waits one frame, so the callback never runs
				// synchronously inside Wait.
				if ( sec > 0.0f )
				{
					yield return new WaitForSeconds( sec );
				}
				else
				{
					yield return null;
				}
				if ( callback != null )
				{
					callback();
					callback = null;
				}
			}

			/// <summary>
			/// LateUpdate Method.
			/// </summary>
			virtual protected void LateUpdate()
			{

			}

			/// <summary>
			/// spriteManager取得
			/// </summary>
			public Chopin.Graphic.CpSpriteManager GetSpriteManager()
			{
				if (null == sprite_manager_) {
					// The lookup searches the scene and is cached; if no manager exists it repeats
					// on every call and returns null.
					sprite_manager_ = GameObject.FindObjectOfType<Chopin.Graphic.CpSpriteManager>();
				}
				return sprite_manager_;
			}

			/// <summary>
			/// Load Sprite.
			/// MonoBehaviour 継承していない class で Coroutine させるために
			/// CpApplicationUIBase に実装している。下位の class で使用する場合は仮実装。
			/// </summary>
			public void LoadSprite(string url, object user_data, global::System.Action<UnityEngine.Sprite[], object> callback)
			{
				if (string.IsNullOrEmpty(url)) {
					// An empty or null url completes at once with no sprites and the caller's user data,
					// and nothing is recorded as pending.
					callback(new UnityEngine.Sprite[0], user_data);
					return;
				}
				
				// この uri を load 中である事を覚えておく。
				requested_load_sprite_url_list_.Add(url);
				
				// Success and failure both end here. A url that is no longer in the pending list
				// was cancelled, so its callback is dropped.
				global::System.Action<global::SELLEVIK.Chopin.Graphic.SpriteLoadResult> complete_load = (result) => {
					// Cancel でリストから strUrl が削除されている場合は
					// ここでの処理を行わない
					if (requested_load_sprite_url_list_.Contains(result.URI)) {
						// Remove takes out one entry per completion, so loading the same url twice
						// needs two completions before the url stops counting as pending.
						requested_load_sprite_url_list_.Remove(result.URI);
						if (callback != null) {
							callback(result.LoadedSpriteList, user_data);
						}
					}
				};
				
				GetSpriteManager().Load(
					url,
					user_data,
					(global::SELLEVIK.Chopin.Graphic.SpriteLoadResult success_result) => {
						complete_load(success_result);
					},
					(global::SELLEVIK.Chopin.Graphic.SpriteLoadResult failed_result) => {
						complete_load(failed_result);
					}
						);
			}
			
			public void LoadSprite(string url, global::System.Action<UnityEngine.Sprite[]> callback)
			{
				// Convenience overload that drops the user data.
				LoadSprite(url, null,
					(sprites, user_data) => {
						callback(sprites);
					});
			}
			
			private List<LoadSpriteQueInfo> load_sprite_queue_ = new List<LoadSpriteQueInfo>();

			/// <summary>
			/// Loads a sprite and keeps the request, so it can be cancelled: a cancelled or cleared
			/// request's callback is not called when its load ends.
			/// </summary>
			public LoadSpriteQueInfo LoadSpriteQue(string url, global::System.Action<UnityEngine.Sprite[]> callback)
			{
				var info = new LoadSpriteQueInfo { url = url, callback = callback };
				load_sprite_queue_.Add(info);
				LoadSprite(url, (sprites) => {
					info.completed = true;
					load_sprite_queue_.Remove(info);
					if (!info.canceled && info.callback != null) {
						info.callback(sprites);
					}
				});
				return info;
			}

			public void CancelLoadSpriteQue(LoadSpriteQueInfo info)
			{
				if (info == null) {
					return;
				}
				info.canceled = true;
				load_sprite_queue_.Remove(info);
			}

			public void ClearLoadSpriteQueue()
			{
				load_sprite_queue_.ForEach((info) => { info.canceled = true; });
				load_sprite_queue_.Clear();
			}

			/// <summary>
			/// Cancel load sprite All.
			/// </summary>
			public void CancelLoadSpriteAll()
			{
				// Every pending url is cancelled at the sprite manager. Completions that arrive
				// after Clear find nothing in the list and are ignored.
				requested_load_sprite_url_list_.ForEach((url) => {
					GetSpriteManager().LoadCancel(url);
				});
				requested_load_sprite_url_list_.Clear();
			}
			
			/// <summary>
			/// Cancel load sprite.
			/// </summary>
			public void CancelLoadSprite(string url)
			{
				// Urls not requested through this instance are left alone, so another owner's load
				// of the same url is not cancelled from here.
				if (requested_load_sprite_url_list_.Contains(url) == false) {
					return;
				}
				requested_load_sprite_url_list_.Remove(url);
				GetSpriteManager().LoadCancel(url);
			}
			
			/// <summary>
			/// Get resource manager.
			/// </summary>
			public Chopin.Core.CpResourceManager GetResourceManager()
			{
				if (null == resorce_manager_) {
					resorce_manager_ = GameObject.FindObjectOfType<Chopin.Core.CpResourceManager>();
				}
				return resorce_manager_;
			}

			public CpServerTimeUpdater GetServerTimeUpdater()
			{
				if (server_time_updater_ == null) {
					server_time_updater_ = GameObject.FindObjectOfType<CpServerTimeUpdater> ();
				}
				return server_time_updater_;
			}

			/// <summary>
			/// Raises the destroy event.
			/// </summary>
			virtual protected void OnDestroy()
			{

			}
		}
	}
}
