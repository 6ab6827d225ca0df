/*
 * Queues every part model that is not eye, eyebrow, tattoo or face for the avatar's tribe, gender
 * and hair type, and the LoadModel base then loads them one by one. ExecuteImpl_ builds
 * list_model_ and clears the old hair parts. Each load callback files the model by detail type and
 * pops the head. Once the queue is empty, OnAllCompleteImpl_ makes the top and rear hair share the
 * front hair's material.
 */
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
public class CpCharacterModelBuilderAdapter_LoadHairModel : CpCharacterModelBuilderAdapter_LoadModel
{
	// -------------------------------------------------------
	// ■Public/Protectedメソッド

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="builder"></param>
	public CpCharacterModelBuilderAdapter_LoadHairModel(CpCharacterModelBuilder builder) : base(builder)
	{
		this.list_model_ = new List<ModelTribeHairTable.ModelTribeHairData>(kDefaultCapacity);
	}
	/// <summary>
	/// モデル取得先のテーブルを取得する.
	/// </summary>
	/// <returns></returns>
	protected virtual List<ModelTribeHairTable.ModelTribeHairData> GetTargetTable()
	{
		return CpModelResourceTableAccessor.ModelTribeHairTable.GetAllData;
	}
	/// <summary>
	/// 実行を行う.
	/// </summary>
	/// <param name="user_data"></param>
	/// <param name="listener"></param>
	protected override void ExecuteImpl_(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
		// 既存削除
		list_model_.Clear();

		var parts = GetTargetTable()
			.Where(x => x.TribeId == Builder.BuildingInformation.AvatarInfo.Tribe)
			.Where(x => x.Gender == Builder.BuildingInformation.AvatarInfo.Gender)
			.Where(x => x.SetId == Builder.BuildingInformation.AvatarInfo.HairType)
			.Where(x => x.DetailType != (int)CpCharacterModelBuilder.TribeDetailType.Eye &&
						x.DetailType != (int)CpCharacterModelBuilder.TribeDetailType.EyeBrows &&
						x.DetailType != (int)CpCharacterModelBuilder.TribeDetailType.Tattoo &&
						x.DetailType != (int)CpCharacterModelBuilder.TribeDetailType.Face)
			.Where(x => x.DeleteFlg == 0);

		foreach(var model_info in parts) {
			list_model_.Add(model_info);
		}

		// Old hair and beard are cleared together, and only when at least one replacement row
		// exists. With no matching rows, the current parts stay as they are.
		if(0 < this.GetRequestCount()) {
			// 全部削除する
			DestroyModel((int)CpCharacterModelBuilder.TribeDetailType.HairFront);
			DestroyModel((int)CpCharacterModelBuilder.TribeDetailType.HairRear);
			DestroyModel((int)CpCharacterModelBuilder.TribeDetailType.HairTop);
			DestroyModel((int)CpCharacterModelBuilder.TribeDetailType.HairSkin);
			DestroyModel((int)CpCharacterModelBuilder.TribeDetailType.Beard);
		}
	}

	/// <summary>
	/// プレハブ名を取得する.
	/// </summary>
	/// <returns></returns>
	protected override string GetPrefabName()
	{
		var request = this.list_model_[0];
		return request.prefab_name_;
	}
	/// <summary>
	/// アセットバンドル名を取得する.
	/// </summary>
	/// <returns></returns>
	protected override string GetAssetBundleName()
	{
		var request = this.list_model_[0];
		return request.asset_bundle_name_;
	}
	/// <summary>
	/// ロードの完了時の実装を行う.
	/// </summary>
	protected override void OnComplete_LoadImpl_(CpModel model)
	{
		// The head must be removed here, after filing, or the base would request the same part
		// again.
		var request = this.list_model_[0];
		// Parts of any other detail type are attached to the character by the base but kept in no
		// list here, so DestroyModel cannot clear them later.
		switch((CpCharacterModelBuilder.TribeDetailType)request.detail_type_) {
			case CpCharacterModelBuilder.TribeDetailType.HairFront:		this.Builder.HairFrontModelList.Add(model);	break;
			case CpCharacterModelBuilder.TribeDetailType.HairRear:		this.Builder.HairRearModelList.Add(model);	break;
			case CpCharacterModelBuilder.TribeDetailType.HairTop:		this.Builder.HairTopModelList.Add(model);	break;
			case CpCharacterModelBuilder.TribeDetailType.HairSkin:		this.Builder.HairSkinModelList.Add(model);	break;
			case CpCharacterModelBuilder.TribeDetailType.Beard:			this.Builder.BeardModelList.Add(model);		break;
		}

		this.list_model_.Remove(request);
	}
	/// <summary>
	/// 失敗時の実装を行う.
	/// </summary>
	protected override void OnFailed_LoadImpl_()
	{
		// Dropping the failed head lets the base move on to the next part.
		var request = this.list_model_[0];
		this.list_model_.Remove(request);
	}
	protected override void OnAllCompleteImpl_()
	{
		// @Caution 分けたからちょっと処理追加
		// ABファイルからマテリアルを引き抜いて同じマテリアルを設定する
		Material cmaterial = null;
		// The loop keeps the material of the last front hair model's root Renderer. With no front
		// hair, cmaterial stays null and nothing is changed.
		foreach(var model in Builder.HairFrontModelList) {
			cmaterial = model.gameObject.GetComponent<Renderer>().sharedMaterial;
		}

		if(null != cmaterial) {
			// Assigning sharedMaterial makes top, rear and front hair render with one material
			// instance, so later changes to it show on all of them.
			foreach(var model in Builder.HairTopModelList) {
				model.gameObject.GetComponent<Renderer>().sharedMaterial = cmaterial;
			}

			foreach(var model in Builder.HairRearModelList) {
				model.gameObject.GetComponent<Renderer>().sharedMaterial = cmaterial;
			}
		}
	}

	/// <summary>
	/// ロード要求回数
	/// </summary>
	/// <returns></returns>
	protected override int GetRequestCount()
	{
		return this.list_model_.Count;
	}

	// -------------------------------------------------------
	// ■Protected properties

	/// <summary>
	/// リクエストリスト.
	/// </summary>
	protected List<ModelTribeHairTable.ModelTribeHairData>	list_model_;

	/// <summary>
	/// デフォルトキャパシティ
	/// </summary>
	protected int kDefaultCapacity 							= 5;
}
}
