/*
 * Loads the main weapon models and attaches each one to a hand or carrying mount. PickupRequest
 * queues the model rows for MainWeaponEquipmentId only when that id is valid, so an empty weapon
 * slot produces no loads. ModelDestroyRequest then destroys every model in RightWeaponModelList.
 * Each completed model is matched with the front queued row, which chooses between the bear arms
 * mounts and the hand transforms. The model is then added to RightWeaponModelList, whichever hand
 * it sits on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpCharacterModelBuilderAdapter_LoadEquipWeaponModel : CpCharacterModelBuilderAdapter_LoadEquipmentModel
	{
		/// <summary>
		/// Set at construction. When true, weapons are placed by LodAttachType through the bear
		/// arms lookups instead of by hand.
		/// </summary>
		private bool beararms_;

		public CpCharacterModelBuilderAdapter_LoadEquipWeaponModel(CpCharacterModelBuilder builder, bool beararms = false)
		: base(builder)
		{
			beararms_ = beararms;
		}

		protected override void PickupRequest()
		{
			equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.MainWeaponEquipmentId;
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
			// 白兵武器は、右手にしか持てない
			foreach (Graphic.CpModel model in Builder.RightWeaponModelList)
			{
				GameObject.Destroy(model.gameObject);
			}
			Builder.RightWeaponModelList.Clear();
		}

		protected override void OnComplete_LoadImpl_(Chopin.Graphic.CpModel model)
		{
			// The equipment row is looked up on every completion because its ModelType selects the
			// hand offsets below.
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
					// A row whose AttachPoint is 2 overrides the right-hand default with the left
					// transform and its left offsets. Every other value stays on the right hand.
					attach_transform = Builder.TransformWeaponLeft;
					attach_transform_data = CpEquipmentBuilder.Instance.GetLeftWeaponTransformAtAttachPoint(0, equipment_data.ModelType);
				}
			}

			Builder.RightWeaponModelList.Add(model);
			if (null != attach_transform)
			{
				model.transform.SetParent(attach_transform, false);
				model.transform.localPosition = attach_transform_data.Position;
				model.transform.localRotation = attach_transform_data.Rotation;
				model.transform.localScale = attach_transform_data.Scale;
			}

			// リクエスト分の消化
			list_model_.Remove(model_data);
		}

		protected override string GetPrefabName()
		{
			// Reads the front of the queue, so a request must remain when this is called. The name
			// matches the row that the next OnComplete_LoadImpl_ will consume.
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			return model_data.prefab_name_;
		}

		protected override string GetAssetBundleName()
		{
			ModelEquipmentTable.ModelEquipmentData model_data = list_model_[0];
			return model_data.asset_bundle_name_;
		}

	}
}
