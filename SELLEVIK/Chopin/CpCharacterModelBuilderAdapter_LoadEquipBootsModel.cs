/*
 * Loads boot model parts and filters the optional parts by the armor worn. PickupRequest takes the
 * boots id and the armor id and replaces each with its default when it is invalid. It then asks
 * CpEquipmentBuilder whether that armor needs boot option parts. Rows at the right or left boots
 * option attach points are queued only if it does; every other row is queued. Completed loads go
 * to BootsModelList in arrival order. After all loads finish, OnAllCompleteImpl_ makes every boot
 * share one material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_LoadEquipBootsModel : CpCharacterModelBuilderAdapter_LoadEquipmentModel
	{
		public CpCharacterModelBuilderAdapter_LoadEquipBootsModel(CpCharacterModelBuilder builder)
		: base(builder)
		{
		}

		protected override void PickupRequest()
		{
			equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.BootsEquipmentId;
			int armor_equipment_id = Builder.BuildingInformation.EquipmentIdInfo.ArmorEquipmentId;
			int tribe = Builder.BuildingInformation.AvatarInfo.Tribe;
			int gender = Builder.BuildingInformation.AvatarInfo.Gender;

			// Special adjustment --------
			if (!CpEquipmentIdInfo.IsValidEquipmentId(equipment_id_))
			{
				// はずしたら、まっぱになるのかよ・・・・
				equipment_id_ = CpEquipmentBuilder.Instance.GetDefaultBootsId();
			}

			if (!CpEquipmentIdInfo.IsValidEquipmentId(armor_equipment_id))
			{
				// 防具が即れなかったら、まっぱになるのかよ・・・・
				armor_equipment_id = CpEquipmentBuilder.Instance.GetDefaultArmorId();
			}
			// The armor id is resolved before this call, so an empty armor slot is judged as the
			// default armor rather than as an invalid id.
			bool is_equip_boots_option_parts = CpEquipmentBuilder.Instance.IsNeedShowBootsOptionPartsAtEquipmentId(armor_equipment_id);
			// ---------------------------

			int model_type = ConvertEquipmentPrefabIdFromEquipmentId(equipment_id_);

			// モデル構築
			IEnumerable<ModelEquipmentTable.ModelEquipmentData> list = func_model_listup_(equipment_id_, model_type, tribe, gender);
			foreach (ModelEquipmentTable.ModelEquipmentData model_data in list)
			{
				switch((CpCharacterModelBuilder.AttachPoint)model_data.AttachPoint)
				{
					case CpCharacterModelBuilder.AttachPoint.RightBootsOptionParts:
					case CpCharacterModelBuilder.AttachPoint.LeftBootsOptionParts:
						if (is_equip_boots_option_parts)
						{
							list_model_.Add(model_data);
						}
						break;
					default:
						list_model_.Add(model_data);
						break;
				}
			}
		}

		protected override void ModelDestroyRequest()
		{
			foreach (Graphic.CpModel boots in Builder.BootsModelList)
			{
				if (boots != null) {
				GameObject.Destroy(boots.gameObject);
				}
			}
			Builder.BootsModelList.Clear();
		}

		protected override void OnComplete_LoadImpl_(Chopin.Graphic.CpModel model)
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			Builder.BootsModelList.Add(model);

			// リクエスト分の消化
			list_model_.Remove(model_data);
		}

		protected override void OnAllCompleteImpl_()
		{
			if(2 > Builder.BootsModelList.Count)
				return;

			// Example: a left boot with material A and a right boot with material B both end up on
			// A, the material of whichever model completed first.
			Material new_material = Builder.BootsModelList[0].gameObject.GetComponent<Renderer>().sharedMaterial;

			foreach (Graphic.CpModel boots in Builder.BootsModelList)
			{
				boots.gameObject.GetComponent<Renderer>().sharedMaterial = new_material;
			}
		}
	}
}
