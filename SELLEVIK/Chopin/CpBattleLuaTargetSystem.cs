/*
 * Makes battle characters selectable by pointer and tracks one selected character per party.
 * AddCollider gives each character model a trigger collider and a PointerEvent and records it as
 * TargetData; SetTargetEnable turns colliders on only for qualifying members of one party and then
 * fixes up the selection. A pointer release on a model casts a ray from the battle camera, maps
 * the hit collider back to a character ID and stores it in selected_log_ under that character's
 * party. Init must run first to create the selection entries, and clicks do nothing until
 * SetCamera is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

// @brief [ColliderEvent]コライダー_イベント
namespace SELLEVIK.Chopin
{
	public class CpBattleLuaTargetSystem : MonoBehaviour
	{
		[SerializeField] CpBattleLuaPartyContainer	party_container_ = null;
		CpBattleCamera	battle_camera_ = null;
		/// <summary>
		/// Party whose targets are currently enabled; GetSelectID reads the selection stored under
		/// this key.
		/// </summary>
		int							select_party_ = 0;
		/// <summary>
		/// Dead-filter flag from the last SetTargetEnable, reused when UpdateCurrentTragetEnable
		/// re-filters.
		/// </summary>
		bool						deaded_ = false;
		
		// @brief [TargetData]ターゲットデータ
		// コライダーと対象のデータ
		[System.Serializable]
		public class TargetData
		{
			public Collider	collider_;
			public long		chara_id_		= -100;
			public bool		create_collider_ = false;
			
			public void Clear()
			{	
				PointerEvent pointer_event = collider_.gameObject.GetComponent<PointerEvent>();
				if( pointer_event != null){
					UnityEngine.Object.Destroy(pointer_event);
				}
				
				// Only a collider this system added is destroyed; one already on the model is left
				// in place.
				if(create_collider_)
				{
					//生成したコライダー
					UnityEngine.Object.Destroy ( this.collider_ );
				}
				
				chara_id_ = -1;
			}
		}
		[SerializeField] List<TargetData> target_list_ = new List<TargetData>();
		
		/// <summary>
		/// Party ID to selected character ID; Init resets every party to -1.
		/// </summary>
		Dictionary<int,long> selected_log_ = new Dictionary<int, long>();

		// @brief [TouchRadius]被ロックオン半径 
		const float kRadius = 1f;
		[SerializeField] float		touch_radius_ = kRadius;
		
		/// <summary>
		/// These receive pointer events but are switched off during the click raycast so the ray
		/// can reach character colliders behind them.
		/// </summary>
		[SerializeField] List<Collider> ignore_collider_ = new List<Collider>();
		
		// @brief [PointerEvent]ポインタイベント
		// コライダーイベントハンドル用
		public class PointerEvent : MonoBehaviour,IPointerUpHandler,IPointerDownHandler
		{
			CpBattleLuaTargetSystem parent_;
			
			public CpBattleLuaTargetSystem Parent{
				set{
					parent_ = value;
				}
			}
			
			public void OnPointerDown(PointerEventData eventData){
			
			}
			
			public void OnPointerUp(PointerEventData eventData){
				if(parent_ == null){
					return;
				}
				
				// Forwarding stops while pointer events are disabled through EnablePointerEvent or
				// when no parent is assigned.
				if(!parent_.enable_pointer_event_){
					return;
				}
				
				parent_.ClickEvent(eventData);
			}
		
		}
		
		//　Event
		//選択されているキャラのIDが変更された
		public event Action<long> OnMouceDown;
		
		//選択されているキャラのIDが変更された
		public event Action<long> OnChangeTarget;
		
		//有効なキャラのリスト変更
		public event Action<int> OnChangeEnable;
		
		[SerializeField] bool	enable_pointer_event_ = true;
		
		//　トリガー有効化
		public bool EnablePointerEvent{
			set{
				enable_pointer_event_ = value;
			}
		}
		
		//　初期化
		public void SetUp()
		{
			//ハンドラの追加
			foreach(Collider col in ignore_collider_){
				PointerEvent component = col.gameObject.GetComponent<PointerEvent>();
				if( component == null){
					component = col.gameObject.AddComponent<PointerEvent>();
				}
				
				component.Parent = this;
			}
		}
		
		// @brief [SetTargetEnable]ターゲットの有効無効設定
		// partyidはyuchohそのままのパーティー番号
		public void SetTargetEnable(int partyid , bool deaded)
		{
			// Unknown party: nothing changes and no events fire.
			CpBattleLuaPartyContainer.BattleParty party = this.party_container_.GetParty( partyid);
			
			if(party == null)
			{
				return;
			}
			
			this.select_party_ = partyid;
			this.deaded_ = deaded;
			
			bool set_active = false;
			
			//指定パーティに含まれているものを変更
			foreach( TargetData data in this.target_list_)
			{
				// A target is enabled only when it belongs to the party and passes the dead check;
				// every other collider is disabled, so other parties' targets stop responding.
				set_active = party.IsMemberByID( data.chara_id_);
				if(set_active)
				{
					set_active = ClampEnableCheck( data , partyid , this.deaded_);		
				}
				
				data.collider_.enabled = set_active;
			}
			
			CheckCurrentSelectID();
			
			//　イベントの発行等
			if(this.OnChangeEnable != null){
				this.OnChangeEnable( partyid);
			}
		}
		
		public void UpdateCurrentTragetEnable(int partyid)
		{
			// Only the party currently shown is re-filtered, reusing its stored dead flag so
			// changed death states take effect.
			if( partyid != select_party_){
				return;
			}
		
			// 配置してあるキャラのステータスを参照して有効なターゲットを判別するようにした
			
			//死亡状態が変更される恐れがあるため再度フィルタリングかける
			SetTargetEnable( this.select_party_ , this.deaded_);
		}
		
		// @brief [ClampEnableCheck]ターゲットの有効無効設定を制限するかの判定
		// TRUEで有効
		public bool ClampEnableCheck(TargetData target , int partyid , bool deaded)
		{
			bool ret = false;
			
			ret = CheckEnableCharacter( target.chara_id_ , partyid , deaded);
			
			
			return ret;
		}
		
		void CheckCurrentSelectID()
		{
			//　必ず選択がうまくいくようにここで対応するようにした
			long select = GetSelectID();
			
			// If the stored selection is missing or its collider disabled, for example the -1 left
			// by Init, the first enabled target in list order becomes the selection; if none is
			// enabled, -100 is reported but the stored value stays.
			TargetData t = target_list_.Find( x=>x.chara_id_ == select);
			
			bool modify = t == null;
			if(t != null){
				modify = !t.collider_.enabled;
			}
			
			if(modify)
			{
				//リストにないので最初の有効なキャラを選択させるようにする
				int index = target_list_.FindIndex(x=> {
					if(x.collider_.enabled){
						return true;
					}
					return false;
				});
				
				if(index == -1){
					select = -100;
				}else{
					select = target_list_[index].chara_id_;
					SetSelectID( select);
				}
			
			}
			
			//　イベントの発行
			if(this.OnChangeTarget != null){
				this.OnChangeTarget( select);
			}
		}
		
		public List<TargetData> GetEnableList()
		{
			List<TargetData> enable_list = target_list_.FindAll( x=>{
				return x.collider_.enabled;
			});
			return enable_list;
		}
		
		// @brief [Init]初期化
		// 有効無効設定の用意を行います
		public void Init(int target_party)
		{
			// Every party's selection is reset, creating missing keys, so GetSelectID has an entry
			// for any party returned here; then the given party is enabled with dead characters
			// excluded.
			CpBattleLuaPartyContainer.BattleParty[] party_all = this.party_container_.GetPartyAll();
			
			int key = -1;
			
			foreach( CpBattleLuaPartyContainer.BattleParty party in party_all)
			{
				key = party.GetID();
				
				//　格納キーが存在するかのチェック
				if(!this.selected_log_.ContainsKey(key))
				{
					this.selected_log_.Add(key , -1);
				}
				else
				{
					this.selected_log_[key] = -1;
				}
			}
			
			SetTargetEnable( target_party , true);
		}
		
		// @brief [AddCollider]コライダーの追加
		// 収集したすべてのキャラにColliderとPointerEventComponentを設定
		public void AddCollider( int partyid , CpBattleCharaAccessor target)
		{
			this.AddCollider( target);
		}
		
		void AddCollider( CpBattleCharaAccessor accessor)
		{
			//　実体化したキャラクターをパーティから取得
			//　既に追加済はスルー
			//　キャラに当たり判定追加
			//　ポインタイベント追加
			//　必要な情報を格納
			
			//　無を参照している場合はスルー
			if( accessor == null)
			{
				return;
			}
			
			//　キャラクター実体化の参照
			CpBattleCharaModelControl control = accessor.GetModelControl();
			
			if( control == null)
			{
				return;
			}
			
			SELLEVIK.Chopin.Graphic.CpCharacter cp_character = control.GetModel();
			// Only the height of Center is kept, so the sphere sits on the model's vertical axis.
			Vector3	center	= control.Center;
			center.x = 0f;
			center.z = 0f;

			float height = control.Height / 2f;
			// Radius is the larger of half the height and touch_radius_: a height of 3 gives 1.5,
			// while a height of 1.6 gives 0.8, so the default 1 is used.
			float radius = (height > this.touch_radius_)? height: this.touch_radius_;

			if( cp_character == null)
			{
				return;
			}
			
			long chara_id = accessor.GetID();
			
			//　キャラがいるのをチェック
			TargetData target = target_list_.Find(x=>x.chara_id_ == chara_id);
			// One entry per character ID; a repeated call leaves the existing entry untouched.
			if(target != null)
			{
				return ;
			}
			
			target = new TargetData();
			target.chara_id_ = chara_id;
			
			//　キャラクターに当たり判定をつける
			Transform transform = cp_character.transform;
			// An existing collider on the model is reused and create_collider_ stays false; either
			// way it is made a trigger.
			Collider l_collider = transform.gameObject.GetComponent<Collider>();
			
			if(l_collider == null)
			{	
				//　座標の指定方法をボーンから指定に変更
				SphereCollider sphere_collider = transform.gameObject.AddComponent<SphereCollider>();
				target.create_collider_ = true;
				sphere_collider.radius = radius;
				sphere_collider.center = center;
				
				l_collider = sphere_collider;
			}
			
			//　ポインターイベント追加
			PointerEvent pointer_component = transform.gameObject.GetComponent<PointerEvent>();
			
			if(pointer_component == null)
			{
				pointer_component = transform.gameObject.AddComponent<PointerEvent>();
			}
			
			pointer_component.Parent = this;
			
			target.collider_ = l_collider;
			target.collider_.isTrigger = true;
			
			target_list_.Add(target);
			return ;
		}
		
		// @brief [GetColliderCharacterID]コライダーから対象のキャラIDを取得
		long GetColliderCharacterID(Collider col)
		{
			//有効リストを取得
			List<TargetData> enable_list = this.target_list_.FindAll( x=>{  
				return x.collider_.enabled;
			});
			
			//取得対象を見つける
			TargetData find = enable_list.Find( x => x.collider_ == col );
		
			if(find == null)
			{
				return -1;
			}
			
			return find.chara_id_;
		}
		
		// @brief [RemoveCollider]コライダーの削除
		public void RemoveCollider(CpBattleCharaAccessor chara)
		{
			TargetData target = target_list_.Find(x=>x.chara_id_ == chara.GetID());
			if(target != null)
			{
				target.Clear();
				target_list_.Remove(target);
			}
		}
		
		// @brief [ClickEvent]コライダーのList参照
		void ClickEvent(PointerEventData eventData)
		{
			if( battle_camera_ == null)
			{
				return;
			}
			
			//すべての判定を一度無効
			foreach(Collider col in ignore_collider_)
			{
				// Physics.Raycast skips disabled colliders, so the ray passes through these; they
				// are switched back on after the cast.
				col.enabled = false;
			}
			
			RaycastHit raycast_hit;
			Ray ray = battle_camera_.GetCamera().ScreenPointToRay( eventData.position);
		
			//戻り値
			long target_id = -1;
			
			if (Physics.Raycast(ray, out raycast_hit))
			{
				//　変更点　この関数を使用して初期から切ってしまうようにする
				target_id = GetColliderCharacterID(raycast_hit.collider);
				
				// A miss or a hit on anything but an enabled target keeps the old selection, yet
				// OnMouceDown still fires with -1.
				if( target_id != -1)
				{
					//選択したターゲットを記録する
					this.SetSelectID( target_id);
				}
			}
			
			//　イベントの発行
			if(this.OnMouceDown != null){
				this.OnMouceDown( target_id);
			}
			
			foreach(Collider col in ignore_collider_)
			{
				col.enabled = true;
			}
		}
		
		//　現在の選択しているIDを変更する用
		void SetSelectID( long id)
		{
			// The entry is stored under the party that contains the character; a character found
			// in no party is ignored.
			CpBattleLuaPartyContainer.BattleParty party = this.party_container_.GetPartyByID(id , true);
			
			if(party == null)
			{
				return;
			}
			
			int party_id = party.GetID();
		
			this.selected_log_[ party_id] = id;
		}
		
		// @brief [GetSelectID]対象に取ったキャラを取得
		public long GetSelectID()
		{
			// The dictionary indexer throws KeyNotFoundException if Init has not created an entry
			// for select_party_.
			return this.selected_log_[ this.select_party_ ];
		}
		
		// @brief [SetCamera]バトルカメラ設定
		public void SetCamera( CpBattleCamera camera)
		{
			this.battle_camera_ = camera;
		}
		
		// @brief [CheckEnableCharacter]有効なキャラクターかのチェック
		bool CheckEnableCharacter(long userid , int partyid , bool remove_dead)
		{
			CpBattleCharaAccessor character_accessor = this.party_container_.GetCharacterByID( userid , false);
			
			if(character_accessor == null)
			{
				return false;
			}
			
			CpBattleCharaStatus status = character_accessor.GetStatus();
			
			bool deaded = status.IsValid( CpBattleBadStatusConfig.BadStatusIndex.Dead);
			
			// Dead characters are rejected only when remove_dead is set; an ID no party knows is
			// always rejected.
			if(deaded && remove_dead)
			{
				return false;
			}
			
			return true;
		}

	}
}
