/*
 * Loads the head equipment models and mounts them on the builder's head transform. Unlike armor,
 * boots and gauntlets, the head id is used as given with no default substitution, and every row
 * returned for it is queued. Old head models are destroyed before the new ones arrive, with null
 * entries skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_LoadEquipHeadModel : CpCharacterModelBuilderAdapter_LoadEquipmentModel
	{
		public CpCharacterModelBuilderAdapter_LoadEquipHeadModel(CpCharacterModelBuilder builder)
		: base(builder)
		{
		}

		protected override void PickupRequest()
		{
			equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.HeadEquipmentId;
			int tribe = Builder.BuildingInformation.AvatarInfo.Tribe;
			int gender = Builder.BuildingInformation.AvatarInfo.Gender;
			int model_type = ConvertEquipmentPrefabIdFromEquipmentId(equipment_id_);

			// モデル構築
			IEnumerable<ModelEquipmentTable.ModelEquipmentData> list = func_model_listup_(equipment_id_, model_type, tribe, gender);
			foreach (ModelEquipmentTable.ModelEquipmentData model_data in list)
			{
				list_model_.Add(model_data);
			}
		}

		protected override void ModelDestroyRequest()
		{
			foreach (Graphic.CpModel model in Builder.HeadModelList)
			{
				if (null != model)
				{
					GameObject.Destroy(model.gameObject);
				}
			}
			Builder.HeadModelList.Clear();
		}

		protected override void OnComplete_LoadImpl_(Chopin.Graphic.CpModel model)
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			Builder.HeadModelList.Add(model);
			if (null != Builder.TransformEquipmentHead)
			{
				// Assigning transform.parent keeps the world pose, so the local position, rotation
				// and scale are reset right after to seat the model exactly on the head transform.
				// Without that transform, the model stays where it was spawned.
				model.transform.parent = Builder.TransformEquipmentHead;
				model.transform.localPosition = Vector3.zero;
				model.transform.localRotation = Quaternion.identity;
				model.transform.localScale = Vector3.one;
			}

			// リクエスト分の消化
			list_model_.Remove( model_data );
		}
	}
}
