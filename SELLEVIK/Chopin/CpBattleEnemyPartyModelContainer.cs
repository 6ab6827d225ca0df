/*
 * Loads the models of an enemy party, then pairs each enemy's battle parameters with a model in a
 * CpBattleLuaDataContainer under sequential ids. LoadEnemyParty probes which models are already
 * available by renting and returning them, and starts a BattleEnemyModelLoader for each one that
 * is missing, counting pending loads in count_. LoadModelCallBack decrements that count and calls
 * LoadAll when it reaches zero; LoadEnemyParty calls LoadAll itself if nothing needed loading.
 * LoadAll applies Unlit materials, adds an alpha component for non-bosses, hides each model and
 * then clears loading_. Start must run first so that controller_ is set.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using SELLEVIK.Chopin.Core;
	using SELLEVIK.Chopin.Graphic;
	using UnityEngine;
	
	/// <summary>
	/// ソート済みエネミーモデル
	/// </summary>
	public class CpBattleEnemyPartyModelContainer : CpBattleEnemyModelContainer
	{
		/// <summary>
		/// Extension用のモデルデータ
		/// </summary>
		public class ExtensionModelData : ModelData
		{
			/// <summary>
			/// Set to true by the shared callback whether the load completed or failed.
			/// </summary>
			public bool is_success_;
		}
		
		protected class BattleEnemyModelLoader : EnemyModelLoader
		{
			protected override void ReAttachShader(GameObject model)
			{
				CpChopinGameUtility.ReAttachShaderForRendererAll(model,false);
			}
		}

		/// <summary>
		/// First id handed to enemies. Example: SetUpEnemyBaseID(5) makes the next enemy 1000005.
		/// </summary>
		const int BASE_ID = 1000000;

		/// <summary>
		/// Advanced once per enemy row in LoadAll, even for rows whose model cannot be rented.
		/// </summary>
		int enemy_generate_id_ = BASE_ID;

		/// <summary>
		/// True from construction and from each LoadEnemyParty call until LoadAll finishes.
		/// </summary>
		bool loading_ = true;
		int party_id_ = 0;
		CpBattleLuaDataContainer data_container_ = null;
		CpMasterData master_ = null;
		CpMaterialController controller_ = null;
		
		/// <summary>
		/// Wheher or not loading
		/// </summary>
		/// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
		public bool IsLoading{ get { return loading_; } }

		/// <summary>
		/// Load the specified info and callback.
		/// </summary>
		/// <param name="info">Info.</param>
		/// <param name="callback">Callback.</param>
		public void Load(ModelEnemyTable.ModelEnemyData info,System.Action<int> callback)
		{
			EnemyModelLoader _loader = new BattleEnemyModelLoader();
			if(_loader != null)
			{
				loader_list_.Add(_loader);
				// One handler serves both success and failure, so a failed load still yields an
				// entry, built by GetModel.
				_loader.OnCreateCompleted +=  LoadModelCallBack; 			
				_loader.OnLoadFailed += LoadModelCallBack;
				_loader.SetExceptionCallBack(callback);
				_loader.LoadModel(info,model_manager_);
				count_ ++;
			}
		}

		/// <summary>
		/// モデルのロード完了時の処理
		/// </summary>
		/// <param name="loader">Loader.</param>
		protected void LoadModelCallBack(EnemyModelLoader loader)
		{
			ExtensionModelData _data = new ExtensionModelData();
			_data.model_id_ = loader.model_id_;
			_data.model_    = GetModel(loader);
			_data.model_.transform.parent = this.transform;
			_data.uri_      = loader.uri_;
			_data.is_success_ = true;
			
			model_list_.Add(_data);
			
			// Unsubscribes from both events before Final so this loader cannot call back again.
			loader.OnCreateCompleted -= LoadModelCallBack; 			
			loader.OnLoadFailed -= LoadModelCallBack;
			loader.Final();
			
			if(loader_list_ != null)
			{
				loader_list_.Remove(loader);
			}
			count_ --;
			// The last pending load triggers parameter setup.
			if( count_ <= 0 )
			{
				LoadAll(this);
			}
		}
		
		/// <summary>
		/// Uses the loader's character if there is one; otherwise builds an empty object with UI
		/// and Effect1 to Effect3 locator children, wraps it as a CpEnemyCharacter and adds a
		/// CpGalsalorTween if it is missing.
		/// </summary>
		private CpCharacter GetModel(EnemyModelLoader loader)
		{
			if(loader.character_ != null)
			{
				return loader.character_;
			}
			
			//ない場合はこの場で作成する。
			GameObject _swindler_model = new GameObject("SwindlerModel");
			AddObject(_swindler_model.transform,CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.UI));
			AddObject(_swindler_model.transform,CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect1));
			AddObject(_swindler_model.transform,CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect2));
			AddObject(_swindler_model.transform,CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect3));			
			
			CpModel _model = _swindler_model.AddComponent<CpModel>();
			CpEnemyCharacter _chara = CpEnemyCharacter.Create(_model);
			
			if(_chara.gameObject.GetComponent<CpGalsalorTween>() == null)
			{
				_chara.gameObject.AddComponent<CpGalsalorTween>();
			}

			return _chara;
		}

		/// <summary>
		/// Places the child at the parent's origin with no rotation; with a null parent the object
		/// stays at the scene root.
		/// </summary>
		private void AddObject(Transform parent,string object_name)
		{
			GameObject _object = new GameObject(object_name);
					
			if(parent != null)
			{
				_object.transform.parent = parent;
				_object.transform.localPosition = Vector3.zero;
				_object.transform.localRotation = Quaternion.identity;
			}
		}

		
		/// <summary>
		/// 初期化
		/// </summary>
		void Start()
		{
			controller_ = this.gameObject.GetComponent<CpMaterialController>();
			OnCompleteLoadAll += LoadAll;
			Init();
		}
		
		/// <summary>
		/// Reset this instance.
		/// </summary>
		public void Reset()
		{
			// Returns every held model and restarts ids at BASE_ID.
			for(int i = 0 ; i < ModelList.Count ; i ++)
			{
				ReturnModel(ModelList[i].model_);
			}

			count_ = 0;
			
			enemy_generate_id_ = BASE_ID;
		} 

		/// <summary>
		/// バトル開始時に読み込む敵エディット情報。
		/// </summary>
		/// <param name="partyid">Party identifier.</param>
		/// <param name="master">Master data.</param>
		/// <param name="container">Container.</param>
		/// <param name="callback">Callback.</param>
		public void LoadEnemyParty(int partyid,CpMasterData master ,CpBattleLuaDataContainer container,System.Action<int> callback)
		{
			loading_ = true;
			master_ = master;
			data_container_ = container;
			party_id_ = partyid;
			List<ModelEnemyTable.ModelEnemyData> infos = master.GetEnemyPartyModel(partyid); 
			List<CpCharacter> _pre_model_list = new List<CpCharacter>();
			
			bool is_load = false;
			
			for(int i = 0 ; i < infos.Count ; i ++)
			{
				
				// Renting here only checks availability; rented models are returned right after
				// the scan.
				CpCharacter _info = RentModel( infos[i].ModelId );
				
				if(_info != null)
				{
					_pre_model_list.Add(_info);
				}else
				{
					Load(infos[i],callback);
					is_load = true;
				}
			}
			
			for(int i = 0 ; i < _pre_model_list.Count ; i ++)
			{
				this.ReturnModel(_pre_model_list[i]);
			}
			
			// Nothing needed loading, so parameters are applied at once, synchronously.
			if(!is_load)
			{
				this.LoadAll(this);
			}
		}
		
		/// <summary>
		/// モデルのロードが終わった際にEnemyのパラメータを適用する
		/// </summary>
		private void LoadAll(CpBattleEnemyModelContainer container)
		{
			// Enemy parameter rows; each one rents its own model by EnemyModel id.
			List<EnemyCharacterTable.EnemyCharacterData> infos = master_.GetEnemyPartyParam(party_id_); 
			int enemy_order_id = 0;
			int enemy_id = 0;
			
			int index = 0;
				
			for(int i = 0 ; i < infos.Count ; i ++)
			{
				// The current id is taken before the increment, so the first enemy gets
				// enemy_generate_id_ itself.
				index = enemy_generate_id_;
				
				enemy_generate_id_ ++;
				
				CpBattleCharaParameter _p = CpEnemyDataAccessor.GetEnemyBattleParameter(infos[i],out enemy_id,out enemy_order_id);
				
				CpCharacter _i = RentModel(infos[i].EnemyModel);
				
				if(_i == null)
				{
					continue;
				}
				
				CpBattleCharaEnemyParameter _ep = _p as CpBattleCharaEnemyParameter;
				
				bool is_boss = false;
				if(_ep != null)
				{
					is_boss = _ep.IsBoss;
				}

				//モデルにUnlitを適用する。
				CpMaterialChanger _changer = null;
				_changer = controller_.AddMaterialChanger(_i.gameObject);
				if(_changer != null )
				{
					_changer.ChangeMode(CpMaterialChanger.Mode.Unlit);
				}
				
				//ボスではない場合はalpha値のアッパーをかける
				
				if(!is_boss)
				{
					// The component is added only when missing, so a reused model does not get a
					// second one.
					CpAlphaValueSetUpper _setupper = _i.GetComponent<CpAlphaValueSetUpper>();
					
					if(_setupper == null)
					{
						_setupper = _i.gameObject.AddComponent<CpAlphaValueSetUpper>();
					}
				}

				//モデルを非表示にする
				_i.gameObject.SetActive(false);
				
				// The parameter and the model are registered under the same index, which pairs
				// them.
				data_container_.AddPresetParam(_p,index,CpBattleLuaDataContainer.PresetType.Enemy);
				data_container_.AddPresetModel(_i,index,CpBattleLuaDataContainer.PresetType.Enemy);
			}
			
			// Frees assets that are no longer referenced after loading.
			UnityEngine.Resources.UnloadUnusedAssets();
					
			loading_ = false;
		}
		
		/// <summary>
		/// Sets up enemy base I.
		/// </summary>
		public void SetUpEnemyBaseID(int breakthrough_count)
		{
			// Takes effect only for enemies set up after this call. Example: 7 makes the next id
			// 1000007.
			enemy_generate_id_ = BASE_ID + breakthrough_count;
		}
	}

}
