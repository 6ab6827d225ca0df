/*
 * Base for adapters that load a queue of character part models one after another through the model
 * manager. Execute lets the subclass fill its queue in ExecuteImpl_, saves the listener and starts
 * LoadToNext. Each load ends in OnModelLoadSuccess or OnModelLoadFailed, which call the subclass
 * hook and then LoadToNext again. The subclass owns the queue through GetRequestCount,
 * GetPrefabName and GetAssetBundleName, and its hooks must remove the head request. When the count
 * reaches zero, OnAllCompleteImpl_ runs and the listener gets OnComplete.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
public class CpCharacterModelBuilderAdapter_LoadModel : CpCharacterModelBuilderAdapter, ICpModelManagerListener
{
	// -------------------------------------------------------
	// ■Public/Protectedメソッド

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="builder"></param>
	public CpCharacterModelBuilderAdapter_LoadModel(CpModelBuilder builder) : base(builder)
	{

	}

	public override void Execute(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
		ExecuteImpl_(user_data, listener);

		// These are saved before LoadToNext because, with an empty queue or an empty prefab name,
		// the listener is called before this method returns.
		this.user_data_ = user_data;
		this.listener_	= listener;

		LoadToNext();
	}
	/// <summary>
	/// 実行を行う.
	/// </summary>
	/// <param name="user_data"></param>
	/// <param name="listener"></param>
	protected virtual void ExecuteImpl_(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
	}
	private void LoadToNext()
	{
		if(GetRequestCount() > 0) {
			CpModelManager	model_manager	= GetModelManager();
			string			prefab_name		= this.GetPrefabName();
			string			bundle_name		= this.GetAssetBundleName();

			// An empty prefab name goes synchronously through OnModelLoadFailed, so the subclass
			// drops that request and the chain continues by recursion.
			if(!string.IsNullOrEmpty(prefab_name))
			{
				if(LowDetailMode)
				{
					// Low detail mode swaps in the LOD prefab: "hair_a.prefab" becomes
					// "hair_a_LOD.prefab". Every occurrence of ".prefab" is replaced.
					prefab_name = prefab_name.Replace(".prefab", "_LOD.prefab");
				}

				// The load key is the bundle name and prefab name joined by a slash, and the same
				// string is recorded in UriList.
				model_manager.Load((bundle_name + "/" + prefab_name), this, null);

				UriList.Add(bundle_name + "/" + prefab_name);
			}
			else
			{
				OnModelLoadFailed(new CpResourceURI(bundle_name + "/" + prefab_name), null);
			}
		}
		else {
			// The listener is told of completion even when every request failed; this class never
			// calls OnFailed_CharacterModelBuilderAdapter.
			OnAllCompleteImpl_();

			if(null != this.listener_) {
				this.listener_.OnComplete_CharacterModelBuilderAdapter(this.user_data_);
			}
		}
	}
	/// <summary>
	/// プレハブ名を取得する.
	/// </summary>
	/// <returns></returns>
	protected virtual string GetPrefabName()
	{
		return string.Empty;
	}
	/// <summary>
	/// アセットバンドル名を取得する.
	/// </summary>
	/// <returns></returns>
	protected virtual string GetAssetBundleName()
	{
		return string.Empty;
	}

	/// <summary>
	/// モデルが読み込まれた時の処理.
	/// </summary>
	/// <param name="model_name"></param>
	public void OnModelLoadSuccess(string model_name, object user_data)
	{
		// 廃棄されてたら無視
		if(null == this.Builder.Character) {
			// When the character is gone, the queue stops here: no instance is created, the head
			// is not removed and the listener is not called.
			return;
		}

		// The loaded name is instantiated, attached to the character and reset to local origin.
		GameObject trans = GetModelManager().Create(model_name);
		CpModel cmodel = trans.GetComponent<CpModel>();
		this.Builder.Character.SetParts(cmodel);

		cmodel.transform.localPosition = Vector3.zero;

		// The hook runs before LoadToNext so it can file the model and remove the head request
		// first.
		OnComplete_LoadImpl_(cmodel);

		// モデル（マテリアル）にシェーダーをバインドし直す
		CpChopinGameUtility.ReAttachShaderForRendererAll(cmodel.gameObject, false);

		LoadToNext();
	}
	/// <summary>
	/// モデルの読み込みに失敗した時の処理.
	/// </summary>
	/// <param name="uri"></param>
	public void OnModelLoadFailed(CpResourceURI uri, object user_data)
	{
		OnFailed_LoadImpl_();

		LoadToNext();
	}

	/// <summary>
	/// 最後まで読んだ時の実装を行う.
	/// </summary>
	protected virtual void OnAllCompleteImpl_()
	{
	}
	/// <summary>
	/// ロードの完了時の実装を行う.
	/// </summary>
	protected virtual void OnComplete_LoadImpl_(CpModel model)
	{

	}
	/// <summary>
	/// 失敗時の実装を行う.
	/// </summary>
	protected virtual void OnFailed_LoadImpl_()
	{

	}
	/// <summary>
	/// ロード要求回数
	/// </summary>
	/// <returns></returns>
	protected virtual int GetRequestCount()
	{
		return 0;
	}
	/// <summary>
	/// 装備IDから装備プレハブIDに変換する
	/// </summary>
	/// <param name="equipment_id"></param>
	/// <returns></returns>
	protected virtual int ConvertEquipmentPrefabIdFromEquipmentId(int equipment_id)
	{
		// Returns -1 when the master data has no row for the equipment id.
		EquipmentTable.EquipmentData data = GetMasterData().GetEquipmentInfoAtEquipmentId(equipment_id);
		if(data == null) {
			return -1;
		}
		
		return data.EquipmentPrefabId;
	}

	// -------------------------------------------------------
	// ■Protected methods

	/// <summary>
	/// 部位の状態を見て消すかどうか決める
	/// </summary>
	/// <param name="detail_type"></param>
	protected void DestroyModel(int detail_type)
	{
		// Destroys the part GameObjects held in the builder list for that detail type and empties
		// the list. Face and any unlisted type are left alone.
		switch((CpCharacterModelBuilder.TribeDetailType)detail_type) {
			case CpCharacterModelBuilder.TribeDetailType.HairFront:
				this.Builder.HairFrontModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.DestroyObject(model.gameObject);
				});
				this.Builder.HairFrontModelList.Clear();
				break;

			case CpCharacterModelBuilder.TribeDetailType.HairRear:
				this.Builder.HairRearModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.DestroyObject(model.gameObject);
				});
				this.Builder.HairRearModelList.Clear();
				break;

			case CpCharacterModelBuilder.TribeDetailType.HairTop:
				this.Builder.HairTopModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.DestroyObject(model.gameObject);
				});
				this.Builder.HairTopModelList.Clear();
				break;

			case CpCharacterModelBuilder.TribeDetailType.HairSkin:
				this.Builder.HairSkinModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.DestroyObject(model.gameObject);
				});
				this.Builder.HairSkinModelList.Clear();
				break;

			case CpCharacterModelBuilder.TribeDetailType.Beard:
				this.Builder.BeardModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.DestroyObject(model.gameObject);
				});
				this.Builder.BeardModelList.Clear();
				break;

			case CpCharacterModelBuilder.TribeDetailType.Eye:
				this.Builder.EyeModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.Destroy(model.gameObject);
				});
				this.Builder.EyeModelList.Clear();
				break;

			case CpCharacterModelBuilder.TribeDetailType.Tattoo:
				this.Builder.TattooModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.Destroy(model.gameObject);
				});
				this.Builder.TattooModelList.Clear();
				break;

			case CpCharacterModelBuilder.TribeDetailType.Face:
				break;

			case CpCharacterModelBuilder.TribeDetailType.EyeBrows:
				this.Builder.EyeBeardModelList.ForEach(delegate(CpModel model) {
					UnityEngine.Object.Destroy(model.gameObject);
				});
				this.Builder.EyeBeardModelList.Clear();
				break;
		}
	}

	// -------------------------------------------------------
	// ■Private fields

	private object										user_data_;
	/// <summary>
	/// Execute saves this for the asynchronous callbacks, which report to the listener with the
	/// caller's user data.
	/// </summary>
	private ICpCharacterModelBuilderAdapterListener	listener_;
}

}
