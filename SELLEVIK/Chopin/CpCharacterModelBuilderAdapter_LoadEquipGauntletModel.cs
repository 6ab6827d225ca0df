/*
 * Loads gauntlet model parts, with the optional parts governed by the armor worn. PickupRequest
 * resolves the gauntlet id and the armor id and substitutes the default for either one when it is
 * invalid. It then queues each model row for the gauntlet's model type, tribe and gender. Rows at
 * the right or left gauntlet option attach points are kept only when CpEquipmentBuilder reports
 * that the armor needs them. Loaded models collect in GauntletModelList, and once all have arrived
 * OnAllCompleteImpl_ gives them a common material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_LoadEquipGauntletModel : CpCharacterModelBuilderAdapter_LoadEquipmentModel
	{
		public CpCharacterModelBuilderAdapter_LoadEquipGauntletModel(CpCharacterModelBuilder builder)
		: base(builder)
		{
		}

		protected override void PickupRequest()
		{
			equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.GauntletEquipmentId;
			int armor_equipment_id = Builder.BuildingInformation.EquipmentIdInfo.ArmorEquipmentId;
			int tribe = Builder.BuildingInformation.AvatarInfo.Tribe;
			int gender = Builder.BuildingInformation.AvatarInfo.Gender;

			// Special adjustment --------
			if (!CpEquipmentIdInfo.IsValidEquipmentId(equipment_id_))
			{
				// はずしたら、まっぱになるのかよ・・・・
				equipment_id_ = CpEquipmentBuilder.Instance.GetDefaultGauntletId();
			}

			if (!CpEquipmentIdInfo.IsValidEquipmentId(armor_equipment_id))
			{
				// 防具が即れなかったら、まっぱになるのかよ・・・・
				armor_equipment_id = CpEquipmentBuilder.Instance.GetDefaultArmorId();
			}
			// This is decided by the armor rather than the gauntlet itself, so changing only the
			// armor can add or drop these parts on the next rebuild.
			bool is_equip_gauntlet_option_parts = CpEquipmentBuilder.Instance.IsNeedShowGauntletOptionPartsAtEquipmentId(armor_equipment_id);
			// ---------------------------

			int model_type = ConvertEquipmentPrefabIdFromEquipmentId(equipment_id_);

			// モデル構築
			IEnumerable<ModelEquipmentTable.ModelEquipmentData> list = func_model_listup_(equipment_id_, model_type, tribe, gender);
			foreach (ModelEquipmentTable.ModelEquipmentData model_data in list)
			{
				switch((CpCharacterModelBuilder.AttachPoint)model_data.AttachPoint)
				{
					case CpCharacterModelBuilder.AttachPoint.RightGauntletOptionParts:
					case CpCharacterModelBuilder.AttachPoint.LeftGauntletOptionParts:
						if (is_equip_gauntlet_option_parts)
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
			foreach (Graphic.CpModel gauntlet in Builder.GauntletModelList)
			{
				if (gauntlet != null) {
				GameObject.Destroy(gauntlet.gameObject);
				}
			}
			Builder.GauntletModelList.Clear();
		}

		protected override void OnComplete_LoadImpl_(Chopin.Graphic.CpModel model)
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			Builder.GauntletModelList.Add(model);

			// リクエスト分の消化
			list_model_.Remove(model_data);
		}

		protected override void OnAllCompleteImpl_()
		{
			if(2 > Builder.GauntletModelList.Count)
				return;

			// The first model in GauntletModelList supplies the sharedMaterial for all of them. A
			// single model, or none, skips this step because there is nothing to match.
			Material new_material = Builder.GauntletModelList[0].gameObject.GetComponent<Renderer>().sharedMaterial;

			foreach (Graphic.CpModel gauntlet in Builder.GauntletModelList)
			{
				gauntlet.gameObject.GetComponent<Renderer>().sharedMaterial = new_material;
			}
		}
	}
}
