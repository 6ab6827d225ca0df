/*
 * Loads the shield models by reusing the weapon loader's flow, but it reads ShieldEquipmentId and
 * files its results in LeftWeaponModelList. An invalid shield id queues nothing. For each
 * completed load, the front queued row picks the mount. With bear arms set, that is a transform
 * and offset looked up by its LodAttachType. Otherwise it is the right weapon transform, switched
 * to the left one when the row's AttachPoint is 2, with offsets from CpEquipmentBuilder keyed by
 * the equipment's ModelType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_LoadEquipShieldModel : CpCharacterModelBuilderAdapter_LoadEquipWeaponModel
	{
		/// <summary>
		/// The flag is kept here because the base constructor is given false, so the weapon class's
		/// own flag never applies to shields.
		/// </summary>
		private bool beararms_;

		public CpCharacterModelBuilderAdapter_LoadEquipShieldModel(CpCharacterModelBuilder builder, bool beararms = false)
		: base(builder, false)
		{
			beararms_ = beararms;
		}

		protected override void PickupRequest()
		{
			equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.ShieldEquipmentId;
			int tribe = Builder.BuildingInformation.AvatarInfo.Tribe;
			int gender = Builder.BuildingInformation.AvatarInfo.Gender;

			if(CpEquipmentIdInfo.IsValidEquipmentId(equipment_id_))
			{
				int model_type = ConvertEquipmentPrefabIdFromEquipmentId(equipment_id_);
				// モデル構築
				IEnumerable<ModelEquipmentTable.ModelEquipmentData> list = func_model_listup_(equipment_id_, model_type, tribe, gender);
				foreach (ModelEquipmentTable.ModelEquipmentData model_data in list)
				{
					list_model_.Add(model_data);
				}
			}
		}

		protected override void ModelDestroyRequest()
		{
			// 要素総なめなんて・・・
			foreach (Graphic.CpModel model in Builder.LeftWeaponModelList)
			{
				GameObject.Destroy(model.gameObject);
			}
			Builder.LeftWeaponModelList.Clear();
		}

		protected override void OnComplete_LoadImpl_(Chopin.Graphic.CpModel model)
		{
			EquipmentTable.EquipmentData equipment_data = GetMasterData().GetEquipmentInfoAtEquipmentId(equipment_id_);

			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];

			Transform attach_transform = null;
			CpEquipmentBuilder.EquipmentTransform attach_transform_data = null;
			if(beararms_)
			{
				// 2016/01/28 カメラに剣が写りこむ対策により、右クリック攻撃時の姿勢で飛行、着地する仕様となりました
				attach_transform = Builder.GetBearArmsTransformAtAttachPoint(model_data.LodAttachType);
				attach_transform_data = CpEquipmentBuilder.Instance.GetBearArmsAttachPosition(model_data.LodAttachType);
			}
			else
			{
				attach_transform = Builder.TransformWeaponRight;
				attach_transform_data = CpEquipmentBuilder.Instance.GetRightWeaponTransformAtAttachPoint(0, equipment_data.ModelType);

				// left
				if(2 == model_data.AttachPoint)
				{
					attach_transform = Builder.TransformWeaponLeft;
					attach_transform_data = CpEquipmentBuilder.Instance.GetLeftWeaponTransformAtAttachPoint(0, equipment_data.ModelType);
				}
			}

			Builder.LeftWeaponModelList.Add(model);
			if (null != attach_transform)
			{
				// SetParent with false keeps the local values, and the looked-up offsets then
				// replace them. If no mount transform is found, the model is still recorded but is
				// not reparented.
				model.transform.SetParent(attach_transform, false);
				model.transform.localPosition = attach_transform_data.Position;
				model.transform.localRotation = attach_transform_data.Rotation;
				model.transform.localScale = attach_transform_data.Scale;
			}

			// リクエスト分の消化
			list_model_.Remove(model_data);
		}
	}
}
