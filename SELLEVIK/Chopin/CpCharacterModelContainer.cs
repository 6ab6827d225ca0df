/*
 * Singleton that owns the character model builders and runs their asset loads one at a time.
 * Callers queue build requests, either equipment changes through EquipChangeQueue or forced builds
 * into friend_container_, and then call RequestModelReload. Reload takes one request, reuses or
 * recreates the matching CpModelBuilder, and starts a coroutine on GameMain. The builder answers
 * through OnComplete_CharacterModelBuild or OnFaild_CharacterModelBuild. Either one clears
 * model_builder_ and calls Reload again, so the queues drain in order until both are empty. Slot
 * SELF_MODEL_BUILDER_INDEX holds the player's own model.
 */
namespace SELLEVIK.Chopin{

	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public class CpCharacterModelContainer : ICpCharacterModelBuilderListener{
		public const int kContainerLimitCount = 32;
		// Who a loaded model belongs to (enemies are 3 in CpBattleCharaCurrentParameter).
		public const int USER_TYPE_USER = 0;
		public const int USER_TYPE_FAITH = 1;
		public const int USER_TYPE_FAITH_GUEST = 2;

		/// <summary>
		/// Builders are matched to requests by BuilderIndex, not by position in this list.
		/// </summary>
		public List<CpModelBuilder> ListContainer{ get; set;}
		/// <summary>
		/// One flag per entry of GameMain.UserInfo.CharacterList. A true flag makes Reload use
		/// ReloadAlreadyConverted, which hides the model before rebuilding.
		/// </summary>
		public List<bool> ListIsConverted{ get; set; }
		public EquipChangeQueue EquipChangeContainer{ get; set; }

		public CpGameMain GameMain{ get; set; }

		/// <summary>
		/// Forced build requests. Reload serves them only after EquipChangeContainer is empty, and
		/// always builds them with the battle controller.
		/// </summary>
		Queue<CpModelBuildingInfomation> friend_container_;

		/// <summary>
		/// Runs on first access to Instance. Each controller prefab is loaded through Resources and
		/// copied once here; the Switch methods later hand out these shared copies.
		/// </summary>
		public CpCharacterModelContainer(){
			ListContainer = new List<CpModelBuilder>(CpCharacterModelContainer.kContainerLimitCount);
			ListIsConverted = new List<bool>(CpCharacterModelContainer.kContainerLimitCount);
			EquipChangeContainer = new EquipChangeQueue(this);
			friend_container_ = new Queue<CpModelBuildingInfomation>(CpCharacterModelContainer.kContainerLimitCount);

			// コントローラー生成
			if (null != BattleAnimationControllerPrefab) {
				battle_animation_controller_ = UnityEngine.GameObject.Instantiate(BattleAnimationControllerPrefab);
			}
			if (null != EquipmentAnimationControllerPrefab) {
				equipment_animation_controller_ = UnityEngine.GameObject.Instantiate(EquipmentAnimationControllerPrefab);
			}
		}

		//キャラクター数を最大数まで拡張する
		public int ExpandCombatants(){
			// If the list already holds CharacterMaxCount or more, expand_count is zero or
			// negative and the loop adds nothing. Example: a maximum of 8 with 5 characters adds
			// Combatant_0 to Combatant_2.
			int expand_count = CpDefine.CharacterMaxCount - GameMain.UserInfo.CharacterList.Count;

			for (int i = 0; i < expand_count; ++i) {
				GameMain.UserInfo.CharacterList.Add (
					new CpCharaSaveFormat ("Combatant_" + i)
				);
			}
			//ListIsConvertedのクリア
			ListIsConverted.Clear();
			// Rebuilds ListIsConverted so it has exactly one false per character, matching the new
			// list length.
			GameMain.UserInfo.CharacterList.ForEach(e => ListIsConverted.Add(false));

			return GameMain.UserInfo.CharacterList.Count;
		}

		//追加したキャラをユーザーキャラ最大数まで削る
		public int ReductionCombatants(){
			// Assumes the list currently has CharacterMaxCount entries. List.RemoveRange throws
			// ArgumentException if fewer than UserCharacterMaxCount + reduction_count exist.
			// ListIsConverted must be the same length, which ExpandCombatants ensures.
			int reduction_count = CpDefine.CharacterMaxCount - CpDefine.UserCharacterMaxCount;
			GameMain.UserInfo.CharacterList.RemoveRange(CpDefine.UserCharacterMaxCount, reduction_count);
			ListIsConverted.RemoveRange(CpDefine.UserCharacterMaxCount, reduction_count);

			// Pending equipment changes may point at the removed slots, so they are dropped.
			EquipChangeContainer.Clear();

			return GameMain.UserInfo.CharacterList.Count;
		}

		/// <summary>
		/// True only when no build is running and both request queues are empty.
		/// </summary>
		public bool IsFinishedLoadModel(){
			if(model_builder_ != null)
				return false;

			if(EquipChangeContainer.Count > 0)
				return false;

			if(friend_container_.Count > 0)
				return false;

			return true;
		}

		//モデル再構築リクエスト
		public void RequestModelReload(){
			// Does nothing while a build is running. The completion callback restarts Reload, so
			// calling this again mid-build is harmless.
			Reload();
		}

		public void SetPhotonFlag(int index, bool state){
			// Index must exist in ListIsConverted. Otherwise the List indexer throws.
			ListIsConverted[index] = state;
		}
		/// <summary>
		/// Clears the flags but keeps the list length.
		/// </summary>
		public void ResetPhotonFlag(){
			for (int i = 0; i < ListIsConverted.Count; ++i) {
				ListIsConverted[i] = false;
			}
		}

		/// <summary>
		/// Pairs a container index with a request index. The parameterless constructor is private,
		/// so both values must be given.
		/// </summary>
		protected class FiendReloadRequest{
			FiendReloadRequest(){}
			public FiendReloadRequest(int container, int request){
				ContainerIndex = container;
				RequestIndex = request;
			}

			public int ContainerIndex{
				get;
				set;
			}
			public int RequestIndex{
				get;
				set;
			}
		}

		//強制ビルド (スクロール退避モデルでは扱わない)
		public void ForceUpdateBuildInfo(int index, CpCharaSaveFormatForPhoton save_info){
			// Only queues the request. Nothing builds until Reload runs.
			CpModelBuildingInfomation data = CreateModelBuildInfo(save_info);
			data.ID = index;
			friend_container_.Enqueue(data);
		}

		//敵部隊の強制ビルド (スクロール退避モデルでは扱わない)
		public void ForceUpdateBuildInfo(int index, EnemyCharacterTable.EnemyCharacterData save_info){
			// Enemy build info is never null: a failed model lookup gives an empty path-direct
			// record, so no null check is needed here.
			CpModelBuildingInfomation data = CreateModelBuildInfo(save_info);
			data.ID = index;
			friend_container_.Enqueue(data);
		}

		//強制ビルド (スクロール退避モデルでは扱わない)
		public void ForceUpdateBuildInfo(int index, FaithTable.FaithData faith_info){
			CpModelBuildingInfomation data = CreateModelBuildInfo(faith_info);
			// CreateModelBuildInfo returns null for an unknown faith model id, and the request is
			// silently dropped.
			if (null == data) return;
			data.ID = index;
			friend_container_.Enqueue(data);
		}
		//強制ビルド (スクロール退避モデルでは扱わない)
		public void ForceUpdateBuildInfo(int index, FaithGuestTable.FaithGuestData faith_info){
			// A guest goes through the same faith path, so it is also skipped when its model id is
			// unknown.
			CpModelBuildingInfomation data = CreateModelBuildInfo(faith_info);
			if (null == data) return;
			data.ID = index;
			friend_container_.Enqueue(data);
		}

		//------------------------------------
		// iOS11のアニメーション切り替えバグ解消に伴う暫定処置
		//------------------------------------
		private RuntimeAnimatorController battle_animation_controller_prefab_;
		
		/// <summary>
		/// Shared instance made from the prefab in the constructor. It stays null if the prefab
		/// failed to load.
		/// </summary>
		private RuntimeAnimatorController battle_animation_controller_;

		private RuntimeAnimatorController BattleAnimationControllerPrefab {
			get {
				if(battle_animation_controller_prefab_ == null) {
					// Loaded once and kept. A null result is retried on the next access.
					battle_animation_controller_prefab_ = Resources.Load<RuntimeAnimatorController>("Package/Graphic/Animation/CharaA/PL_Anim_Battle_001");
				}
				return battle_animation_controller_prefab_;
			}
		}

		/// <summary>
		/// Needs ListContainer to have slot 0 with a built Character. Every call passes the same
		/// shared controller instance.
		/// </summary>
		public void SwitchToBattleAnimationController(){
			// iOS11のアニメーション切り替えバグ解消に伴う暫定処置
			ListContainer[SELF_MODEL_BUILDER_INDEX].Character.SetAnimatorController(battle_animation_controller_);
		}

		private RuntimeAnimatorController equipment_animation_controller_prefab_;

		/// <summary>
		/// Shared equipment-pose controller instance, made once in the constructor like
		/// battle_animation_controller_.
		/// </summary>
		private RuntimeAnimatorController equipment_animation_controller_;

		private RuntimeAnimatorController EquipmentAnimationControllerPrefab {
			get {
				if(equipment_animation_controller_prefab_ == null) {
					equipment_animation_controller_prefab_ = Resources.Load<RuntimeAnimatorController>("Package/Graphic/Animation/CharaA/EQ_Idle_OVR");
				}
				return equipment_animation_controller_prefab_;
			}
		}
		
		/// <summary>
		/// Same precondition as SwitchToBattleAnimationController: slot 0 must exist and hold a
		/// built Character.
		/// </summary>
		public void SwitchToEquipmentAnimationController(){
			// iOS11のアニメーション切り替えバグ解消に伴う暫定処置
			ListContainer[SELF_MODEL_BUILDER_INDEX].Character.SetAnimatorController(equipment_animation_controller_);
		}

		public static CpCharacterModelContainer Instance{
			get{
				// Lazily created and never reset, so every caller shares one container and one set
				// of queues.
				if(instance_ == null){
					instance_ = new CpCharacterModelContainer();
				}
				return instance_;
			}
		}

		public void ReleaseAllGuestModel(){
			// Needs at least one builder in the list. The own model is set aside first because the
			// list is cleared below.
			CpModelBuilder own_model = ListContainer[SELF_MODEL_BUILDER_INDEX];
			//初期化
			for(int i = 0; i < ListContainer.Count; ++i){
				if(i == SELF_MODEL_BUILDER_INDEX)
					continue;
				ListContainer[i].DestroyModel();
				// Sets Tribe to -1 on the discarded builder after its model is destroyed.
				ListContainer[i].AvatarInfo.Tribe = -1;  // 種族消す
			}
			// After this the list holds only the own model, so any later request for another slot
			// creates a new builder.
			ListContainer.Clear();
			ListContainer.Add(own_model);
		}

		/// <summary>
		/// Builders stay in ListContainer. Only their characters are moved out of the hierarchy and
		/// hidden.
		/// </summary>
		public void ResetModelRoot(){
			foreach (var item in ListContainer) {
				// nullだったら処理しない
				if(null == item.Character){
					continue;
				}
				var our = item.Character.GetComponent<Transform>();
				// worldPositionStays false keeps the local position, rotation and scale values as
				// they are instead of recomputing them for the new parent.
				our.SetParent (null, false);
				item.Character.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Each builder gets its own controller copy: the battle prefab for combatants, the
		/// equipment prefab otherwise.
		/// </summary>
		public CpModelBuilder NewModelBuilder(int idx, CpModelBuildingInfomation build, bool is_combatant, bool do_add_to_container = true){
			// コントローラー生成
			RuntimeAnimatorController my_controller = 
				UnityEngine.GameObject.Instantiate(
					is_combatant ? BattleAnimationControllerPrefab : EquipmentAnimationControllerPrefab
				);

			TribeTable.TribeData tribe = TribeTableAccessor.GetTribeInfoAtTribeId(build.AvatarInfo.Tribe);

			// Avatar build info, made from equipment and appearance ids, needs the Equipment
			// builder. Path-direct info (enemies, non-custom faith models) gets the Monster
			// builder.
			CpCharacterModelFactory.BuilderType b = 
				(build is CpModelBuildingInfomationAvatar) 
					? (CpCharacterModelFactory.BuilderType.Equipment) : (CpCharacterModelFactory.BuilderType.Monster);

			var model_builder = CpCharacterModelFactory.CreateCharacterModelBuilder(
				b,
				build.Name, 
				tribe.root_bone_, 
				idx,
				my_controller,
				build.ScaleRate);

			// Adds to the singleton's list, not necessarily this object's.
			if(do_add_to_container) Instance.ListContainer.Add(model_builder);
			return model_builder;
		}

		/// <summary>
		/// The build in progress. Non-null means busy, and Reload returns without doing anything.
		/// </summary>
		CpModelBuilder model_builder_;
		void Reload () {
			if(model_builder_ == null){
				// Equipment changes come before forced builds.
				if (EquipChangeContainer.Count > 0) {
					CpModelBuildingInfomation data = EquipChangeContainer.Pop();

					int idx = data.ID;

					// Looks for an existing builder for this slot. If none is found, n stays -1
					// and a new builder is made and appended.
					int n = Instance.ListContainer.FindIndex(x => x.BuilderIndex == idx);
					if( n != -1)
						model_builder_ = Instance.ListContainer[n];

					if(model_builder_ == null){
						model_builder_ = NewModelBuilder(idx, data, false);
					} else {

						// The current controller is kept so a builder recreated for a new tribe
						// keeps its animator.
						RuntimeAnimatorController my_controller = model_builder_.Character.ActiveAnimator.runtimeAnimatorController;

						// A tribe change needs a different root bone, so the old model is
						// destroyed and the builder recreated in the same list slot. With the same
						// tribe, the existing builder is just reloaded.
						if(data.AvatarInfo.Tribe != model_builder_.AvatarInfo.Tribe){
							model_builder_.DestroyModel();

							TribeTable.TribeData tribe = TribeTableAccessor.GetTribeInfoAtTribeId(data.AvatarInfo.Tribe);

							// モデルスクリプトの種類設定
							CpCharacterModelFactory.BuilderType b = 
								(data is CpModelBuildingInfomationAvatar) 
									? (CpCharacterModelFactory.BuilderType.Equipment) : (CpCharacterModelFactory.BuilderType.Monster);

							model_builder_ = CpCharacterModelFactory.CreateCharacterModelBuilder(
								b,
								data.Name, 
								tribe.root_bone_, 
								idx,
								my_controller,
								data.ScaleRate);

							Instance.ListContainer[n] = model_builder_;
						}
					}
					// The Count check keeps an idx beyond the flag list from throwing; such slots
					// count as not converted.
					if(ListIsConverted.Count > idx && ListIsConverted[idx]){
						GameMain.StartCoroutine(ReloadAlreadyConverted(data));
					}else{
						GameMain.StartCoroutine(Reload(data));
					}

				} else if(friend_container_.Count > 0){
					CpModelBuildingInfomation data = friend_container_.Dequeue();

					int idx = data.ID;

					int n = Instance.ListContainer.FindIndex(x => x.BuilderIndex == idx);
					if( n != -1)
						model_builder_ = Instance.ListContainer[n];

					if(model_builder_ == null){
						// Forced builds are combatants, so a new builder gets the battle
						// controller.
						model_builder_ = NewModelBuilder(idx, data, true);
					} else {

						RuntimeAnimatorController my_controller = model_builder_.Character.ActiveAnimator.runtimeAnimatorController;

						// Same tribe-change handling as the equipment branch above.
						if(data.AvatarInfo.Tribe != model_builder_.AvatarInfo.Tribe){
							model_builder_.DestroyModel();

							TribeTable.TribeData tribe = TribeTableAccessor.GetTribeInfoAtTribeId(data.AvatarInfo.Tribe);

							// モデルスクリプトの種類設定
							CpCharacterModelFactory.BuilderType b = 
								(data is CpModelBuildingInfomationAvatar) 
									? (CpCharacterModelFactory.BuilderType.Equipment) : (CpCharacterModelFactory.BuilderType.Monster);

							model_builder_ = CpCharacterModelFactory.CreateCharacterModelBuilder(
								b, 
								data.Name, 
								tribe.root_bone_, 
								idx,
								my_controller,
								data.ScaleRate);

							Instance.ListContainer[n] = model_builder_;
						}
					}
					// Forced builds always hide the model before reloading, whatever the flags
					// say.
					GameMain.StartCoroutine(ReloadAlreadyConverted(data));
				}
			}
		}

		System.Collections.IEnumerator Reload(CpModelBuildingInfomation buildinfo){
			// Passes this as the listener, so the builder's result arrives at the OnComplete or
			// OnFaild callback here.
			model_builder_.RequestReload(
				buildinfo,
				null,
				this);
			yield return new WaitForEndOfFrame();
		}

		System.Collections.IEnumerator ReloadAlreadyConverted(CpModelBuildingInfomation buildinfo){
			// Hidden before the rebuild starts.
			model_builder_.Visible = false;
			model_builder_.RequestReload(
				buildinfo,
				null,
				this);
			yield return new WaitForEndOfFrame();
		}

		public void OnComplete_CharacterModelBuild (object user_data)
		{
			// Clearing the busy marker before calling Reload lets the next queued request start.
			// Without it the queues would stall.
			model_builder_ = null;
			Reload();
		}

		public void OnFaild_CharacterModelBuild (object user_data)
		{
			// A failed build also moves on to the next request, so one failure does not block the
			// queue.
			model_builder_ = null;
			Reload();
		}

		public CpModelBuildingInfomation CreateModelBuildInfo(string name, CpEquipmentIdInfo equipment_id_info, CpAvatarInfo avatar_info){
			// The result is avatar build info, so NewModelBuilder and Reload will choose the
			// Equipment builder type.
			CpModelBuildingInfomationAvatar data = new CpModelBuildingInfomationAvatar();
			data.Name=name;
			data.EquipmentIdInfo.Import(equipment_id_info);
			data.AvatarInfo.Import(avatar_info);

			return data;
		}

		public CpModelBuildingInfomation CreateModelBuildInfo(CpCharaSaveFormat chara_info){
			CpEquipmentIdInfo equipment_id = new CpEquipmentIdInfo ();
			// Slot ids in chara_info are keys into the user's equipment container, resolved below
			// to equipment ids.
			CpEquipmentContainer equipment_container = GameMain.UserInfo.EquipmentContainer;

			// ヘルム
			equipment_id.HeadEquipmentId = 0;
			
			// For each slot: 0 when the slot is set invisible; otherwise the appearance id if
			// non-zero, else the equipped id; 0 when both are 0.
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleHead) {
				if (0 != chara_info.EquipmentLooksInfo.HeadId) {
					equipment_id.HeadEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentLooksInfo.HeadId).EquipmentId;
				} else if (0 != chara_info.EquipmentInfo.HeadId) {
					equipment_id.HeadEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentInfo.HeadId).EquipmentId;
				}
			}
			
			// アーマー
			equipment_id.ArmorEquipmentId = 0;
			
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleArmor) {
				if (0 != chara_info.EquipmentLooksInfo.ArmorId) {
					equipment_id.ArmorEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentLooksInfo.ArmorId).EquipmentId;
				} else if (0 != chara_info.EquipmentInfo.ArmorId) {
					equipment_id.ArmorEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentInfo.ArmorId).EquipmentId;
				}
			}
			// 籠手
			equipment_id.GauntletEquipmentId = 0;

			if (false == chara_info.EquipmentLooksInfo.IsInvisibleGauntlet) {
				if (0 != chara_info.EquipmentLooksInfo.GauntletId) {
					equipment_id.GauntletEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentLooksInfo.GauntletId).EquipmentId;
				} else if (0 != chara_info.EquipmentInfo.GauntletId) {
					equipment_id.GauntletEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentInfo.GauntletId).EquipmentId;
				}
			}
			// ブーツ
			equipment_id.BootsEquipmentId = 0;
			
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleBoots) {
				if (0 != chara_info.EquipmentLooksInfo.BootsId) {
					equipment_id.BootsEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentLooksInfo.BootsId).EquipmentId;
				} else if (0 != chara_info.EquipmentInfo.BootsId) {
					equipment_id.BootsEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentInfo.BootsId).EquipmentId;
				}
			}
			// メインウエポン
			equipment_id.MainWeaponEquipmentId = 0;

			if (false == chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon) {
				if (0 != chara_info.EquipmentLooksInfo.MainWeaponId) {
					equipment_id.MainWeaponEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentLooksInfo.MainWeaponId).EquipmentId;
				}else if (0 != chara_info.EquipmentInfo.MainWeaponId) {
					equipment_id.MainWeaponEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentInfo.MainWeaponId).EquipmentId;
				}
			}
			
			// サブウエポン
			equipment_id.ShieldEquipmentId = 0;
			
			// The appearance shield is used directly.
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleShield) {
				if (0 != chara_info.EquipmentLooksInfo.ShieldId) {
					equipment_id.ShieldEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentLooksInfo.ShieldId).EquipmentId;
				} else if (0 != chara_info.EquipmentInfo.ShieldId) {
					// 装備アイテムがシールドが装備可能かどうか
					bool is_main_weapon = 0L != chara_info.EquipmentLooksInfo.MainWeaponId;

					// The equipped shield is shown only when there is no appearance main weapon,
					// or when that appearance weapon allows a shield. The equipped main weapon is
					// not checked.
					if(is_main_weapon == false ||
						CpEquipmentBuilder.Instance.IsEquipableShield(chara_info.EquipmentLooksInfo.MainWeaponId, false) ){

						equipment_id.ShieldEquipmentId = equipment_container.GetEquipment (chara_info.EquipmentInfo.ShieldId).EquipmentId;
					}
				}
			}

			return CreateModelBuildInfo(
				chara_info.Name,
				equipment_id,
				chara_info.AvatarInfo);
		}

		/// <summary>
		/// Network records already carry resolved equipment ids, so no container lookup is done.
		/// </summary>
		public CpModelBuildingInfomation CreateModelBuildInfo(CpCharaSaveFormatForPhoton chara_info){
			CpEquipmentIdInfo equipment_id = new CpEquipmentIdInfo ();

			// ヘルム
			equipment_id.HeadEquipmentId = 0;
			
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleHead) {
				equipment_id.HeadEquipmentId = chara_info.EquipmentIdInfo.HeadEquipmentId;
			}
			
			// アーマー
			equipment_id.ArmorEquipmentId = 0;
			
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleArmor) {
				equipment_id.ArmorEquipmentId = chara_info.EquipmentIdInfo.ArmorEquipmentId;
			}
			// 籠手
			equipment_id.GauntletEquipmentId = 0;
			
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleGauntlet) {
				equipment_id.GauntletEquipmentId = chara_info.EquipmentIdInfo.GauntletEquipmentId;
			}
			// ブーツ
			equipment_id.BootsEquipmentId = 0;
			
			if (false == chara_info.EquipmentLooksInfo.IsInvisibleBoots) {
				equipment_id.BootsEquipmentId = chara_info.EquipmentIdInfo.BootsEquipmentId;
			}
			// メインウエポン
			equipment_id.MainWeaponEquipmentId = 0;
			// Main weapon and shield are copied without checking the invisibility flags, unlike
			// the four armour slots.
			equipment_id.MainWeaponEquipmentId = chara_info.EquipmentIdInfo.MainWeaponEquipmentId;
			
			// サブウエポン
			equipment_id.ShieldEquipmentId = 0;
			equipment_id.ShieldEquipmentId = chara_info.EquipmentIdInfo.ShieldEquipmentId;

			return CreateModelBuildInfo(
				chara_info.Name,
				equipment_id,
				chara_info.AvatarInfo);
		}

		public CpModelBuildingInfomation CreateModelBuildInfo(EnemyCharacterTable.EnemyCharacterData chara_info){

			CpModelBuildingInfomationPathDirect model = new CpModelBuildingInfomationPathDirect();

			// モデルデータモデル取得
			ModelEnemyTable.ModelEnemyData enemymodel = new ModelEnemyTable.ModelEnemyData();
			// If the lookup fails, the path-direct record is returned without asset bundle or
			// prefab names.
			if (!CpEnemyDataAccessor.GetModelInfoByEnemyID(chara_info.EnemyCharacterId,out enemymodel)) {
				return model;
			}

			model.AssetBundlePath = enemymodel.AssetBundleName;
			model.PrefabName = enemymodel.PrefabName;
			return model;
		}

		public CpModelBuildingInfomation CreateModelBuildInfo(FaithTable.FaithData chara_info){

			FaithModelTable.FaithModelData model = FaithModelTablePeer.GetData (chara_info.FaithModelId);

			CpModelBuildingInfomation result = null;

			// Returns null when the model id is unknown; the callers then skip the request.
			if (null == model) {
				return result;
			}

			// Type 1 builds an avatar from the model's equipment and appearance fields. Any other
			// type loads a prefab straight from an asset bundle.
			if (model.faith_model_type_ == 1) {
				// 自作
				CpEquipmentIdInfo equipment_id = new CpEquipmentIdInfo ();

				equipment_id.HeadEquipmentId = model.HeadEquipment;
				equipment_id.ArmorEquipmentId = model.ArmorEquipment;
				equipment_id.GauntletEquipmentId = model.GauntletEquipment;
				equipment_id.BootsEquipmentId = model.BootsEquipment;
				equipment_id.MainWeaponEquipmentId = model.RightWeapon;
				equipment_id.ShieldEquipmentId = model.LeftWeapon;

				CpAvatarInfo avatar_info = new CpAvatarInfo ();

				avatar_info.HairType = model.HairType;
				avatar_info.HairPalette = model.HairPalette;
				avatar_info.EyeType = model.EyeType;
				avatar_info.EyePalette = model.EyePalette;
				avatar_info.SurfacePalette = model.SurfPalette;
				avatar_info.Gender = model.SexType;
				avatar_info.Tribe = model.TribeId;
				
				result = CreateModelBuildInfo(
					chara_info.Name,
					equipment_id,
					avatar_info);

			} else {
				result = new CpModelBuildingInfomationPathDirect () {
					Name = chara_info.Name,
					AssetBundlePath = model.AssetBundleName,
					PrefabName = model.PrefabName
				};
			}
			// Both kinds take their motion controller name and scale from the faith model.
			result.DesignedMotionPath = model.ControllerPrefabName;
			result.ScaleRate = model.ScaleRate;
			
			return result;
		}

		public CpModelBuildingInfomation CreateModelBuildInfo(FaithGuestTable.FaithGuestData chara_info){

			// Wraps the guest in a temporary FaithData with only the name and model id, reusing
			// the faith path and its null return.
			FaithTable.FaithData faith_data = new FaithTable.FaithData ();
			faith_data.name_ = chara_info.Name;
			faith_data.faith_model_id_ = chara_info.FaithModelId;

			return CreateModelBuildInfo (faith_data);
		}

		/// <summary>
		/// 装備切り替え用保持データ（リクエストの発行）
		/// </summary>
		public class EquipChangeQueue{
			public EquipChangeQueue(CpCharacterModelContainer p){
				parent_ = p;
			}

			public void Add(int idx){
				// idx must be a valid index into the user's character list; the same value becomes
				// the build's ID.
				CpCharaSaveFormat chara_info = parent_.GameMain.UserInfo.CharacterList[idx];
				CpModelBuildingInfomation data = parent_.CreateModelBuildInfo(chara_info);
				data.ID = idx;
				list_.Enqueue(data);
			}

			public void Add(int idx, FaithTable.FaithData faith_info){
				CpModelBuildingInfomation data = parent_.CreateModelBuildInfo(faith_info);
				// An unknown faith model id queues nothing.
				if (null == data) return;

				data.ID = idx;
				list_.Enqueue(data);
			}

			public void Add(int idx, EnemyCharacterTable.EnemyCharacterData enemy_info){
				CpModelBuildingInfomation data = parent_.CreateModelBuildInfo(enemy_info);
				data.ID = idx;
				list_.Enqueue(data);
			}
			
			/// <summary>
			/// Returns null when empty instead of throwing. Reload checks Count first anyway.
			/// </summary>
			public CpModelBuildingInfomation Pop(){
				if (list_.Count <= 0)
					return null;
				
				return list_.Dequeue();
			}
			
			public void Clear(){
				list_.Clear ();
			}
			
			public int Count {
				get { return list_.Count; }
			}

			CpCharacterModelContainer parent_;
			Queue<CpModelBuildingInfomation> list_ = new Queue<CpModelBuildingInfomation>();
		}

		/// <summary>
		/// Slot of the player's own model. ReleaseAllGuestModel keeps it, and both Switch methods
		/// act on it.
		/// </summary>
		public static readonly int SELF_MODEL_BUILDER_INDEX = 0;
		static CpCharacterModelContainer instance_;
	}
}
