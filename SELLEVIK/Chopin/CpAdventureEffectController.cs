/*
 * Loads effect prefabs by ID, keeps one instance of each in a dictionary, and drives those
 * instances on request. LoadEffect asks the resource manager for each ID's asset with this object
 * as listener. OnResourceLoadSuccess instantiates the asset under the 3D container or the 2D
 * container according to the table category, stores it inactive, and counts it. Failures and
 * duplicates are counted too, and LoadComplete is raised once the count reaches the size of the
 * requested list. After that, Play, Hide, the setters and the tween methods work on the stored
 * instance for an ID, and OnDestroy destroys every instance.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using System.Collections.Generic;
	using SELLEVIK.Chopin.Core;
	
	/// <summary>
	///	エフェクトコントローラーｓ
	/// </summary>
	public class CpAdventureEffectController : MonoBehaviour, ICpResourceEventListener
	{
		/// <summary>
		/// エフェクト読み込み情報
		/// </summary>
		private class EffectLoadInfo
		{
			private int asset_type_;					///< アセットタイプ
			private int asset_id_;						///< アセットID
			private string asset_uri_ = string.Empty;	///< アセットURI

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="asset_id">アセットId</param>
			/// <param name="asset_type">アセットタイプ</param>
			/// <param name="asset_uri">アセットURI</param>
			public EffectLoadInfo( int asset_id, int asset_type, string asset_uri )
			{
				// This object goes to LoadAsync as user_data and comes back in the listener
				// callbacks, where AssetId becomes the dictionary key.
				asset_id_ = asset_id;
				asset_type_ = asset_type;
				asset_uri_ = asset_uri;
			}

			/// <summary>
			/// アセットタイプ
			/// </summary>
			public int AssetType
			{
				get {
					return this.asset_type_;
				}
			}
			
			/// <summary>
			/// アセットURI
			/// </summary>
			public string AssetUri
			{
				get	{
					return this.asset_uri_;
				}
			}
			
			/// <summary>
			/// アセットID
			/// </summary>
			public int AssetId
			{
				get	{
					return this.asset_id_;
				}
			}
		}

		/// <summary>
		/// イベントクラス
		/// </summary>
		public class CpEvent
		{
			/// <summary>
			/// イベントタイプ
			/// </summary>
			public enum CpEventType
			{
				None,
				/// <summary>
				/// CountLoadComplete raises only LoadComplete; None is not raised anywhere in this
				/// class.
				/// </summary>
				LoadComplete
			}
			
			private CpEventType event_type_;
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="event_type">イベントタイプ</param>
			public CpEvent( CpEventType event_type )
			{
				event_type_ = event_type;
			}
			
			/// <summary>
			/// イベントタイプ
			/// </summary>
			public CpEventType EventType
			{
				get {
					return event_type_;
				}
			}
		}
		
		public delegate void AdventureEffectEvent( object sender, CpEvent event_object );		///< デリゲート

		/// <summary>
		/// CountLoadComplete raises this with the controller itself as sender.
		/// </summary>
		public event AdventureEffectEvent OnAdventureEffectEvent;								///< アドベンチャーエフェクトイベント

		/// <summary>
		/// Maps an effect ID to its instantiated object. Entries are added only in
		/// OnResourceLoadSuccess and are removed only by the Clear in OnDestroy.
		/// </summary>
		private Dictionary<int, GameObject> effect_dic_ = new Dictionary<int, GameObject>();	///< エフェクト管理Dic
		[SerializeField] private GameObject effect_3d_container_;								///< 3Dエフェクトコンテナ 
		/// <summary>
		/// Must be assigned through Effect2dContainer before any effect that is not 3D finishes
		/// loading, because OnResourceLoadSuccess parents those effects under it.
		/// </summary>
		private GameObject effect_2d_container_;												///< 2Dエフェクトコンテナ
		public GameObject Effect2dContainer														///< 2Dエフェクトの親
		{
			set { this.effect_2d_container_ = value; }
			get { return this.effect_2d_container_; }
		}
		
		public const int effectCategory3d = 1;									///< 3Dエフェクトカテゴリ
		public const int effectCategory2d = 2;									///< 2Dエフェクトカテゴリ

		/// <summary>
		/// Found in Awake. Without it LoadEffect returns at once and never raises LoadComplete.
		/// </summary>
		private CpResourceManager resource_manager_;							///< 素材管理クラス
		
		private int load_complete_counter_;										///< ロード完了カウンタ

		/// <summary>
		/// Holds the caller's list by reference, not a copy. Its Count is the target that
		/// CountLoadComplete compares against.
		/// </summary>
		private List<int> effect_id_request_list_;

		public void Awake()
		{
			if (null == this.resource_manager_) {
				this.resource_manager_ = GameObject.FindObjectOfType<CpResourceManager>();
			}

			// This tween controller is used only by MoveTo3dEffect.
			this.tween_controller_ = new CpAdventureTweenController();
		}
		
		public void LoadEffect( List<int> effect_id_list )
		{
			if ( null == this.resource_manager_ )
			{
				return;
			}

			// The counter is reset here, so each LoadEffect call counts its own list from zero.
			load_complete_counter_ = 0;
			effect_id_request_list_ = effect_id_list;

			// An empty list runs no iterations and never calls CountLoadComplete, so no
			// LoadComplete is raised for it.
			for ( int i = 0; i < effect_id_request_list_.Count; ++i ) {
				int effect_id = effect_id_request_list_[i];

				var effect_table_data = AdvEffectTablePeer.GetByPk(effect_id);
				// IDs with no table row issue no load and count as complete at once, so
				// LoadComplete can still fire for a list containing one.
				if ( null != effect_table_data ) {
					string effect_uri = effect_table_data.AssetbundlePath;
					// Passing this as the listener routes the result to OnResourceLoadSuccess or
					// OnResourceLoadFailed.
					this.resource_manager_.LoadAsync<GameObject>( effect_uri, new EffectLoadInfo( effect_id, effect_table_data.AdvEffectCategory, effect_uri ), this );
				} else {
					CountLoadComplete();
				}
			}
		}
		
		/// <summary>
		/// エフェクト座標設定
		/// </summary>
		/// <param name="effect_id">エフェクトID</param>
		/// <param name="pos">座標</param>
		public void SetPosition( int effect_id, Vector3 pos )
		{
			if( this.effect_dic_.ContainsKey( effect_id ) )
			{
				GameObject effect_object = effect_dic_[ effect_id ];
				// The Unity null comparison also catches an instance that has been destroyed.
				if( null != effect_object )
				{
					effect_object.transform.position = pos;
				}
			}
		}
		
		/// <summary>
		/// エフェクトスケール設定
		/// </summary>
		/// <param name="effect_id">エフェクトID</param>
		/// <param name="scale">Scale</param>
		public void SetScale( int effect_id, Vector3 scale )
		{
			if( this.effect_dic_.ContainsKey( effect_id ) )
			{
				GameObject effect_object = effect_dic_[ effect_id ];
				effect_object.transform.localScale = scale;
			}
		}
		
		/// <summary>
		/// エフェクトローテーション設定
		/// </summary>
		/// <param name="effect_id">エフェクトID</param>
		/// <param name="rot">Rot</param>
		public void SetRotation( int effect_id, Vector3 rot )
		{
			if( this.effect_dic_.ContainsKey( effect_id ) )
			{
				GameObject effect_object = effect_dic_[ effect_id ];
				// The vector holds Euler angles in degrees in local space, so (0, 90, 0) turns the
				// effect a quarter turn about its local Y axis.
				effect_object.transform.localRotation = Quaternion.Euler( rot );
			}
		}
		
		/// <summary>
		/// エフェクト再生
		/// </summary>
		/// <param name="effect_id">エフェクトID</param>
		public void Play( int effect_id )
		{
			if ( this.effect_dic_.ContainsKey( effect_id ) )
			{
				GameObject effect_object = effect_dic_[ effect_id ];
				// Turning an effect that is already visible off before turning it on forces a
				// fresh activation, so parts that start on enable begin again.
				if ( effect_object.GetActive() ) {
					effect_object.SetActive(false);
				}
				effect_object.SetActive( true );
			}
		}
		
		/// <summary>
		/// エフェクトのカラーを設定する。再生する前に指定する
		/// </summary>
		/// <param name="effect_id">エフェクトＩＤ</param>
		/// <param name="col_">カラー</param>
		public void SetEffectColor( int effect_id, Color col_ )
		{
			if ( !this.effect_dic_.ContainsKey( effect_id ) ) {
				return;
			}
			
			GameObject effect_object = effect_dic_[ effect_id ];

			// GetComponentInChildren without includeInactive skips inactive objects, and stored
			// effects stay inactive until Play. The fallback below therefore checks each direct
			// child with GetComponent, which ignores active state. Only the first particle system
			// found gets the colour.
			ParticleSystem ps_ = effect_object.transform.GetComponentInChildren( typeof( ParticleSystem ) ) as ParticleSystem;
			if( null != ps_ )
			{
				ParticleSystem.MainModule main = ps_.main;
				main.startColor = col_;
			}
			else
			{
				foreach( Transform child in effect_object.transform )
				{
					ps_ = child.GetComponent( typeof( ParticleSystem ) ) as ParticleSystem;
					if( null != ps_ )
					{
						ParticleSystem.MainModule main = ps_.main;
						main.startColor = col_;
						break;
					}
				}
			}
		}

		/// <summary>
		/// エフェクト停止
		/// </summary>
		/// <param name="effect_id">エフェクトID</param>
		public void Hide( int effect_id )
		{
			if ( !this.effect_dic_.ContainsKey( effect_id ) )
			{
				return;
			}
			
			GameObject effect_object = effect_dic_[ effect_id ];
			effect_object.SetActive( false );
		}
		
		/// <summary>
		/// エフェクトスピードの設定
		/// </summary>
		/// <param name="speed">スピード</param>
		public void SetSpeed( int effect_id, float speed )
		{
			if ( !this.effect_dic_.ContainsKey( effect_id ) )
			{
				return;
			}
			
			GameObject effect_object = effect_dic_[ effect_id ];
			// Passing true includes inactive children, so the speed can be set before Play. A
			// value of 2 doubles both particle simulation and animator speed, and 0.5 halves them.
			ParticleSystem[] list = effect_object.GetComponentsInChildren<ParticleSystem>( true );
			foreach( ParticleSystem ps in list )
			{
				ParticleSystem.MainModule main = ps.main;
				main.simulationSpeed = speed;
			}
			
			Animator[] animators = effect_object.GetComponentsInChildren<Animator>( true );
			foreach( Animator animator in animators )
			{
				animator.speed = speed;
			}
		}
		
		/// <summary>
		/// ロード完了を数える
		/// リクエストした数のロードが完了したタイミングでLoadCompleteイベントを通知する
		/// </summary>
		private void CountLoadComplete()
		{
			// The counter is incremented before the comparison. With three IDs requested, the
			// third counted result makes it 3 and raises the event. The event is also skipped when
			// there are no subscribers.
			if( ( ++load_complete_counter_ ) == effect_id_request_list_.Count && this.OnAdventureEffectEvent != null )
			{
				this.OnAdventureEffectEvent( this, new CpEvent( CpEvent.CpEventType.LoadComplete ) );
			}
		}

		private CpAdventureTweenController tween_controller_;

		/// <summary>
		/// 色を徐々に変化させる
		/// </summary>
		/// <param name="from_color">開始カラー</param>
		/// <param name="to_color">終了カラー</param>
		/// <param name="sec">変化に使う秒数</param>
		/// <param name="callback">変化完了時のコールバック</param>
		/// <param name="ease">アニメーションの展開指定</param>
		public void ChangeTweenColor( int effect_id, Color from_color, Color to_color, float sec, System.Action callback = null, ICpEase ease = null )
		{
			// OnResourceLoadSuccess adds a CpAdventureImage only to effects that are not 3D, so
			// colour tweens are meant for those effects.
			if ( this.effect_dic_.ContainsKey( effect_id ) ) {
				GameObject effect_object = effect_dic_[ effect_id ];
				CpAdventureImage effect_image = effect_object.GetComponent<CpAdventureImage>();
				effect_image.ChangeColor( from_color, to_color, sec, callback, ease );
			}
		}

		/// <summary>
		/// カラーチェンジ停止
		/// </summary>
		public void StopTween( int effect_id )
		{
			if ( this.effect_dic_.ContainsKey( effect_id ) ) {
				GameObject effect_object = effect_dic_[ effect_id ];
				CpAdventureImage effect_image = effect_object.GetComponent<CpAdventureImage>();
				// Stopping also drops any completion callback that was waiting.
				effect_image.Stop();
			}
		}

		/// <summary>
		/// エフェクトの移動と拡大縮小のツイーン
		/// </summary>
		/// <param name="effect_id">エフェクトId.</param>
		/// <param name="vec">移動する座標</param>
		/// <param name="time">ツイーンする時間.</param>
		/// <param name="delay">アニメーションさせる前に待つ時間.</param>
		/// <param name="easeType">アニメーションの再生ルールを記したインスタンス.</param>
		/// <param name="complete_callback">終了コールバック</param>
		public void MoveTo3dEffect( int effect_id, Vector3 vec, float time, float delay, ICpEase easeType= null, System.Action complete_callback = null )
		{
			// This lookup has no ContainsKey guard, so the ID must already be loaded before this
			// is called.
			GameObject target_effect = this.effect_dic_[ effect_id ];
			if ( null == target_effect ) { return; }

			this.tween_controller_.MoveTo( target_effect, vec, time, delay, easeType, complete_callback );
		}

		/// <summary>
		/// 破棄
		/// </summary>
		private void OnDestroy()
		{
			foreach( KeyValuePair<int, GameObject> list in this.effect_dic_ )
			{
				// The Clear comes after the loop because a dictionary cannot be changed while it
				// is being enumerated.
				GameObject.Destroy( list.Value );
			}
			
			this.effect_dic_.Clear();
		}

		/// <summary>
		/// 画像ロード成功（リスナー）
		/// </summary>
		/// <param name="resource">リソース</param>
		/// <param name="user_data">ユーザーデータ</param>
		public void OnResourceLoadSuccess( object resource, object user_data )
		{
			EffectLoadInfo info = (EffectLoadInfo)user_data;
			// An ID that is already stored, whether requested twice or loaded earlier, is counted
			// but not instantiated again.
			if ( this.effect_dic_.ContainsKey( info.AssetId ) ) {
				CountLoadComplete();
				return;
			}
			var effect_table_data = AdvEffectTablePeer.GetByPk(info.AssetId);
	
			GameObject load_image = Object.Instantiate( (GameObject)resource );
			// Category 1 goes under the serialized 3D container. Every other category takes the 2D
			// branch.
			if (effect_table_data.adv_effect_category_ == effectCategory3d) {
				load_image.transform.SetParent(effect_3d_container_.transform);
				CpChopinGameUtility.ReAttachShaderForRendererAll(load_image.gameObject, false);
			} else {
				var image_rect = load_image.GetComponent<RectTransform>();
				// Passing false keeps the prefab's local layout values instead of its world
				// position.
				image_rect.SetParent(effect_2d_container_.transform, false);
				
				CpAdventureImage adv_image = load_image.GetComponent<CpAdventureImage>();
				if ( adv_image == null ) {
					adv_image = load_image.AddComponent<CpAdventureImage>();
				}
				adv_image.SetUp();
			}

			// An ID already present was counted and skipped above, so Add only receives new IDs.
			this.effect_dic_.Add( info.AssetId, load_image );
			// Effects stay hidden until Play turns them on.
			load_image.SetActive( false );

			CountLoadComplete();
		}

		/// <summary>
		/// 画像ロード失敗（リスナー）
		/// </summary>
		/// <param name="uri">リソースURI</param>
		/// <param name="user_data">ユーザーデータ</param>
		public void OnResourceLoadFailed( string uri, object user_data )
		{
			EffectLoadInfo info = (EffectLoadInfo)user_data;
			// A failure still counts toward LoadComplete but adds no dictionary entry, so later
			// calls guarded by ContainsKey do nothing for that ID.
			CountLoadComplete();
		}
	}
}
