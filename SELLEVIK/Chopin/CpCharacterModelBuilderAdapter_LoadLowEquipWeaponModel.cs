/*
 * Queues the low-detail model entries for the character's main weapon. As each model finishes
 * loading, it is recorded in the builder's RightWeaponModelList and attached at the bear-arms
 * point named by its entry. PickupRequest fills list_model_ through the inherited listing
 * function. The completion handler and the prefab and bundle getters all read list_model_[0], and
 * completion removes it, so entries are served in queue order.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// [Cp内モデルビルダー]装備(右武器)モデルロード状態の次の状態の実装です
	/// </summary>
	public class CpCharacterModelBuilderAdapter_LoadLowEquipWeaponModel : CpCharacterModelBuilderAdapter_LoadLowEquipmentModel
	{
		public CpCharacterModelBuilderAdapter_LoadLowEquipWeaponModel(CpCharacterModelBuilder builder)
			: base(builder)
		{
		}
		
		protected override void PickupRequest()
		{
            equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.MainWeaponEquipmentId;
			int tribe_id = Builder.BuildingInformation.AvatarInfo.Tribe;
			int gender = Builder.BuildingInformation.AvatarInfo.Gender;
            if (CpEquipmentIdInfo.IsValidEquipmentId(equipment_id_))
			{
                int prefab_id = ConvertEquipmentPrefabIdFromEquipmentId(equipment_id_);

				IEnumerable<ModelEquipmentTable.ModelEquipmentData> models = func_model_listup_(prefab_id, tribe_id, gender);
				foreach (ModelEquipmentTable.ModelEquipmentData model in models)
				{
					list_model_.Add(model);
				}
			}
		}

		protected override void ModelDestroyRequest()
		{
			// Unity defers Destroy to the end of the frame. Clearing the list afterwards stops it
			// from holding references to the destroyed models.
			foreach (Graphic.CpModel model in Builder.RightWeaponModelList)
			{
				UnityEngine.Object.Destroy(model.gameObject);
			}
			Builder.RightWeaponModelList.Clear();
		}
		protected override void OnComplete_LoadImpl_(Graphic.CpModel model)
		{
			ModelEquipmentTable.ModelEquipmentData temp = list_model_[0];

			UnityEngine.Transform transform = Builder.GetBearArmsTransformAtAttachPoint(temp.LodAttachType);
			CpEquipmentBuilder.EquipmentTransform trans = CpEquipmentBuilder.Instance.GetBearArmsAttachPosition(temp.LodAttachType);

			Builder.RightWeaponModelList.Add(model);
			if (null != transform)
			{
				UnityEngine.Transform target_transform = model.transform;
				// Assigning parent keeps the world pose, but the next three lines overwrite the
				// local position, rotation and scale outright with the attach-point values.
				target_transform.parent = transform;
				target_transform.localPosition = trans.Position;
				target_transform.localRotation = trans.Rotation;
				target_transform.localScale = trans.Scale;
			}

			list_model_.Remove(temp);
		}
		protected override string GetPrefabName()
		{
			ModelEquipmentTable.ModelEquipmentData temp = list_model_[0];
			return temp.lod_prefab_name_;
		}
		protected override string GetAssetBundleName()
		{
			ModelEquipmentTable.ModelEquipmentData temp = list_model_[0];
			return temp.asset_bundle_name_;
		}
	}
}
