/*
 * Base for equipment loaders that keep a queue of model rows. ExecuteImpl_ clears the queue, lets
 * the subclass fill it in PickupRequest, then lets it destroy the previous models in
 * ModelDestroyRequest. The request count is the queue length. The name getters, the failure
 * handler and the subclasses' completion handlers all work on element 0, so each finished or
 * failed load removes the row it was named from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 装備モデルの読み込み
	/// </summary>
	public class CpCharacterModelBuilderAdapter_LoadEquipmentModel : CpCharacterModelBuilderAdapter_LoadModel
	{
		/// <summary>
		/// This is only an initial capacity, and the queue grows past four rows when an item needs
		/// more.
		/// </summary>
		protected int kDefaultCapacity = 4;

		protected List<ModelEquipmentTable.ModelEquipmentData> list_model_;
		protected int equipment_id_ = -1;
		protected Func<int, int, int, int, IEnumerable<ModelEquipmentTable.ModelEquipmentData>> func_model_listup_;

		public CpCharacterModelBuilderAdapter_LoadEquipmentModel(CpCharacterModelBuilder builder)
		: base(builder)
		{
			this.list_model_ = new List<ModelEquipmentTable.ModelEquipmentData>();
			this.list_model_.Capacity = kDefaultCapacity;

			func_model_listup_ = CpEquipmentBuilder.GetEquipmentModelList;
		}

		protected override void ExecuteImpl_(System.Object user_data, ICpCharacterModelBuilderAdapterListener listener)
		{
			list_model_.Clear();
			PickupRequest();
			ModelDestroyRequest();
		}

		virtual protected void PickupRequest(){}

		virtual protected void ModelDestroyRequest(){}

		protected override string GetPrefabName()
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			return model_data.prefab_name_;
		}

		protected override string GetAssetBundleName()
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			return model_data.asset_bundle_name_;
		}

		protected override void OnFailed_LoadImpl_()
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			list_model_.Remove(model_data);
		}

		protected override int GetRequestCount() { return this.list_model_.Count; }
	}
}
