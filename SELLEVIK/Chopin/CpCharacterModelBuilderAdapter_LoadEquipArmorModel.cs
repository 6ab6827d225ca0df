/*
 * Loads the armor model parts for the current avatar. PickupRequest reads the armor id and falls
 * back to the default armor id when it is invalid. It then queues every model row returned for
 * that id, model type, tribe and gender. ModelDestroyRequest destroys the previously built armor
 * objects. Each completed load is appended to ArmorModelList, and the front request is dropped
 * from the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_LoadEquipArmorModel : CpCharacterModelBuilderAdapter_LoadEquipmentModel
	{
		public CpCharacterModelBuilderAdapter_LoadEquipArmorModel(CpCharacterModelBuilder builder)
		: base(builder)
		{
		}

		protected override void PickupRequest()
		{
			equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.ArmorEquipmentId;
			int tribe = Builder.BuildingInformation.AvatarInfo.Tribe;
			int gender = Builder.BuildingInformation.AvatarInfo.Gender;

			// Special adjustment --------
			if (!CpEquipmentIdInfo.IsValidEquipmentId(equipment_id_))
			{
				// はずしたら、まっぱになるのかよ・・・・
				equipment_id_ = CpEquipmentBuilder.Instance.GetDefaultArmorId();
			}
			// ---------------------------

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
			// 要素総なめなんて・・・
			foreach (Graphic.CpModel armor in Builder.ArmorModelList)
			{
				GameObject.Destroy(armor.gameObject);
			}
			// Clearing after the destroy loop stops the list from holding destroyed objects once
			// the new loads start arriving.
			Builder.ArmorModelList.Clear();
		}

		protected override void OnComplete_LoadImpl_(Chopin.Graphic.CpModel model)
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			Builder.ArmorModelList.Add(model);

			// リクエスト分の消化
			list_model_.Remove(model_data);
		}
	}
}
