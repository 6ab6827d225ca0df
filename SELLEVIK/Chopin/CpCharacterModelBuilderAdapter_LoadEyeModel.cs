/*
 * Queues the eye, tattoo, eyebrow and face part models that match the avatar's tribe, gender and
 * eye type. The LoadModel base then loads them one at a time and files each loaded model into the
 * builder's matching list. ExecuteImpl_ fills list_model_ and clears the old parts it replaces.
 * For each load, the base reads the head of list_model_, and OnComplete_LoadImpl_ or
 * OnFailed_LoadImpl_ removes that head so the next request comes up. When the hair table has no
 * face row for the eye type, the face comes from the base tribe table instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
public class CpCharacterModelBuilderAdapter_LoadEyeModel : CpCharacterModelBuilderAdapter_LoadModel
{
	// -------------------------------------------------------
	// ■Public/Protectedメソッド

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="builder"></param>
	public CpCharacterModelBuilderAdapter_LoadEyeModel(CpCharacterModelBuilder builder) : base(builder)
	{
		// Field initialisers run before this body, so the list starts with room for 4 requests.
		this.list_model_ = new List<ModelTribeHairTable.ModelTribeHairData>(this.kDefaultCapacity);
	}
	/// <summary>
	/// モデル取得先のテーブルを取得する.
	/// </summary>
	/// <returns></returns>
	protected virtual List<ModelTribeHairTable.ModelTribeHairData> GetTargetTable()
	{
		// Virtual so a derived adapter can supply another list of the same row type; both queries
		// in ExecuteImpl_ read it.
		return CpModelResourceTableAccessor.ModelTribeHairTable.GetAllData;
	}
	/// <summary>
	/// 実行を行う.
	/// </summary>
	/// <param name="user_data"></param>
	/// <param name="listener"></param>
	protected override void ExecuteImpl_(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
		// @Note 目の周りパーツは別。部品ポジが近いから隠すのが手間なので
		list_model_.Clear();
		// Eye, tattoo and eyebrow rows are queued first, so they load before the face request.
		var eyelash = GetTargetTable()
			.Where(x => x.TribeId == Builder.BuildingInformation.AvatarInfo.Tribe)
			.Where(x => x.Gender == Builder.BuildingInformation.AvatarInfo.Gender)
			.Where(x => x.SetId == Builder.BuildingInformation.AvatarInfo.EyeType)
			.Where(x => x.DetailType == (int)CpCharacterModelBuilder.TribeDetailType.Eye ||
						x.DetailType == (int)CpCharacterModelBuilder.TribeDetailType.Tattoo ||
						x.DetailType == (int)CpCharacterModelBuilder.TribeDetailType.EyeBrows)
			.Where(x => x.DeleteFlg == 0);

		foreach(var model_info in eyelash) {
			list_model_.Add(model_info);

			// An old part is destroyed only when a replacement row of its type exists: with an Eye
			// row but no Tattoo row, the current tattoo models stay. Face is skipped by
			// DestroyModel and handled below.
			DestroyModel(model_info.DetailType);
		}

		var face = GetTargetTable()
			.Where(x => x.TribeId == Builder.BuildingInformation.AvatarInfo.Tribe)
			.Where(x => x.Gender == Builder.BuildingInformation.AvatarInfo.Gender)
			.Where(x => x.SetId == Builder.BuildingInformation.AvatarInfo.EyeType)
			.Where(x => x.DetailType == (int)CpCharacterModelBuilder.TribeDetailType.Face)
			.Where(x => x.DeleteFlg == 0);

		// Face models are destroyed here whether or not a replacement row is found, because
		// DestroyModel does nothing for Face.
		Builder.FaceModelList.ForEach((e) => {
			GameObject.Destroy(e.gameObject);
		});
		Builder.FaceModelList.Clear();

		bool checker = false;
		foreach(var model_info in face) {
			list_model_.Add(model_info);

			checker = true;
		}

		// The fallback matches only tribe and gender, not eye type. It copies tribe, gender,
		// prefab, bundle and detail type, which are the fields the loader and OnComplete_LoadImpl_
		// read.
		if(!checker) {
			// @Note 無かった場合は、ベースのモデル情報から構築する
			var base_model_infos = CpModelResourceTableAccessor.ModelTribeTable.GetAllData
				.Where(x => x.TribeId == Builder.BuildingInformation.AvatarInfo.Tribe)
				.Where(x => x.Gender == Builder.BuildingInformation.AvatarInfo.Gender)
				.Where(x => x.DetailType == (int)CpCharacterModelBuilder.TribeDetailType.Face)
				.Where(x => x.DeleteFlg == 0);

			foreach(var model_info in base_model_infos) {
				ModelTribeHairTable.ModelTribeHairData hair_model_info = new ModelTribeHairTable.ModelTribeHairData();
				hair_model_info.tribe_id_			= model_info.TribeId;
				hair_model_info.gender_				= model_info.Gender;
				hair_model_info.prefab_name_		= model_info.PrefabName;
				hair_model_info.asset_bundle_name_	= model_info.AssetBundleName;
				hair_model_info.detail_type_		= model_info.DetailType;

				list_model_.Add(hair_model_info);
			}
		}
	}

	/// <summary>
	/// プレハブ名を取得する.
	/// </summary>
	/// <returns></returns>
	protected override string GetPrefabName()
	{
		// The base calls this only while GetRequestCount is above zero, so index 0 exists.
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
		// The head is removed first so the next LoadToNext sees the following request. Detail
		// types other than these four go into no list.
		var request = this.list_model_[0];
		this.list_model_.Remove(request);

		switch((CpCharacterModelBuilder.TribeDetailType)request.detail_type_) {
			case CpCharacterModelBuilder.TribeDetailType.Eye:		this.Builder.EyeModelList.Add(model);		break;
			case CpCharacterModelBuilder.TribeDetailType.Tattoo:	this.Builder.TattooModelList.Add(model);	break;
			case CpCharacterModelBuilder.TribeDetailType.Face:		this.Builder.FaceModelList.Add(model);		break;
			case CpCharacterModelBuilder.TribeDetailType.EyeBrows:	this.Builder.EyeBeardModelList.Add(model);	break;
		}
	}
	/// <summary>
	/// 失敗時の実装を行う.
	/// </summary>
	protected override void OnFailed_LoadImpl_()
	{
		// Dropping the failed head keeps the queue moving; nothing is added to the builder.
		var request = this.list_model_[0];
		this.list_model_.Remove(request);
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
	protected int kDefaultCapacity 							= 4;
}
}
