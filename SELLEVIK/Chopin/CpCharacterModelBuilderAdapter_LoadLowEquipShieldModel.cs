/*
 * Loads the low-detail model or models for the character's shield and attaches each one to a
 * bear-arms attach point on the builder's character. It reuses the right-weapon adapter it derives
 * from, including that class's prefab and asset bundle lookups. It changes only which equipment id
 * is read and which builder list, LeftWeaponModelList, receives and later releases the models.
 * Entries queued by PickupRequest are consumed front to back: each completion reads index 0 and
 * then removes it.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// [Cp内モデルビルダー]装備(左武器)モデルロード状態の次の状態の実装です　
    /// </summary>
	public class CpCharacterModelBuilderAdapter_LoadLowEquipShieldModel : CpCharacterModelBuilderAdapter_LoadLowEquipWeaponModel
    {
        public CpCharacterModelBuilderAdapter_LoadLowEquipShieldModel(CpCharacterModelBuilder builder)
            : base(builder)
        {
        }

        protected override void PickupRequest()
        {
            equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.ShieldEquipmentId;
            int tribe_id = Builder.BuildingInformation.AvatarInfo.Tribe;
            int gender = Builder.BuildingInformation.AvatarInfo.Gender;
            // An invalid shield id queues nothing, so no shield model is requested.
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
            foreach (Graphic.CpModel model in Builder.LeftWeaponModelList)
            {
                UnityEngine.Object.Destroy(model.gameObject);
            }
            Builder.LeftWeaponModelList.Clear();
        }
        protected override void OnComplete_LoadImpl_(Graphic.CpModel model)
        {
            ModelEquipmentTable.ModelEquipmentData temp = list_model_[0];

            // Both the attach point and the local offset come from the entry's LodAttachType. A
            // null point leaves the model in the list but unparented, with its transform
            // unchanged.
            UnityEngine.Transform transform = Builder.GetBearArmsTransformAtAttachPoint(temp.LodAttachType);
            CpEquipmentBuilder.EquipmentTransform trans = CpEquipmentBuilder.Instance.GetBearArmsAttachPosition(temp.LodAttachType);

            Builder.LeftWeaponModelList.Add(model);
            if (null != transform)
            {
                UnityEngine.Transform target_transform = model.transform;
                target_transform.parent = transform;
                target_transform.localPosition = trans.Position;
                target_transform.localRotation = trans.Rotation;
                target_transform.localScale = trans.Scale;
            }

            list_model_.Remove(temp);
        }
    }
}
