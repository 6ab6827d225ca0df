/*
 * Loads the low-detail front, rear, top, skin and beard hair models that match the avatar's tribe,
 * gender and hair type, and attaches each one to the builder's head transform. ExecuteImpl_ queues
 * the matching table rows and, when there are any, destroys the current models in the five hair
 * lists. Each load result consumes list_model_[0]. After all loads, the material of the first
 * front-hair model becomes the shared hair material for the top and rear models.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 文明モデルビルダーロード状態の実装です
    /// </summary>
    public class CpCharacterModelBuilderAdapter_LoadLowHairModel : CpCharacterModelBuilderAdapter_LoadModel
    {
        protected List<ModelFieldTribeHairTable.ModelFieldTribeHairData> list_model_;
        protected int kDefaultCapacity = 4;
        public CpCharacterModelBuilderAdapter_LoadLowHairModel(CpCharacterModelBuilder builder)
            : base(builder)
        {
            list_model_ = new List<ModelFieldTribeHairTable.ModelFieldTribeHairData>(kDefaultCapacity);
        }
        protected List<ModelFieldTribeHairTable.ModelFieldTribeHairData> GetTargetTable()
        {
            return CpModelResourceTableAccessor.ModelFieldTribeHairTable.GetAllData;
        }
        /// <summary>
        /// Only these five detail types pass. The face, ear and tail types in the same table are
        /// picked up by the eye adapter.
        /// </summary>
        protected bool IsLoadTarget(CpCharacterModelBuilder.TribeDetailType type)
        {
            if (type == CpCharacterModelBuilder.TribeDetailType.HairFront) { return true; }
            if (type == CpCharacterModelBuilder.TribeDetailType.HairRear) { return true; }
            if (type == CpCharacterModelBuilder.TribeDetailType.HairTop) { return true; }
            if (type == CpCharacterModelBuilder.TribeDetailType.HairSkin) { return true; }
            if (type == CpCharacterModelBuilder.TribeDetailType.Beard) { return true; }
            return false;
        }
        protected override void ExecuteImpl_(object user_data, ICpCharacterModelBuilderAdapterListener listener)
        {
            list_model_.Clear();
            // Rows must match tribe and gender, have the avatar's hair type as set id, one of the
            // five hair detail types, and a DeleteFlg of 0. Evaluation is deferred until the
            // foreach.
            IEnumerable<ModelFieldTribeHairTable.ModelFieldTribeHairData> data = GetTargetTable()
                .Where(x => x.TribeId == Builder.BuildingInformation.AvatarInfo.Tribe)
                .Where(x => x.Gender == Builder.BuildingInformation.AvatarInfo.Gender)
                .Where(x => x.SetId == Builder.BuildingInformation.AvatarInfo.HairType)
                .Where(x => IsLoadTarget((CpCharacterModelBuilder.TribeDetailType)x.DetailType))
                .Where(x => x.DeleteFlg == 0);
            foreach (ModelFieldTribeHairTable.ModelFieldTribeHairData temp in data)
            {
                list_model_.Add(temp);
            }

            // No match keeps the current hair. Any match clears all five lists, so a hair type
            // without a beard row, for example, also removes an existing beard.
            if (0 < GetRequestCount())
            {
                // 全破棄
                foreach (Graphic.CpModel model in Builder.HairFrontModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.HairFrontModelList.Clear();
                foreach (Graphic.CpModel model in Builder.HairRearModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.HairRearModelList.Clear();
                foreach (Graphic.CpModel model in Builder.HairTopModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.HairTopModelList.Clear();
                foreach (Graphic.CpModel model in Builder.HairSkinModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.HairSkinModelList.Clear();
                foreach (Graphic.CpModel model in Builder.BeardModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.BeardModelList.Clear();
            }
        }
        protected override string GetPrefabName()
        {
            ModelFieldTribeHairTable.ModelFieldTribeHairData temp = list_model_[0];
            return temp.prefab_name_;
        }
        protected override string GetAssetBundleName()
        {
            ModelFieldTribeHairTable.ModelFieldTribeHairData temp = list_model_[0];
            return temp.asset_bundle_name_;
        }
        protected override void OnComplete_LoadImpl_(Graphic.CpModel model)
        {
            ModelFieldTribeHairTable.ModelFieldTribeHairData temp = list_model_[0];
            List<Graphic.CpModel> dest_list = null;
            UnityEngine.Transform parent_trans = null;
            // Every hair part uses this same head offset for the row's tribe and gender.
            CpEquipmentBuilder.EquipmentTransform trans = CpEquipmentBuilder.Instance.GetFiledHeadTransformAtTtibeGenderType(temp.TribeId, temp.Gender);
            switch ((CpCharacterModelBuilder.TribeDetailType) temp.detail_type_)
            {
                case CpCharacterModelBuilder.TribeDetailType.HairFront:
                    dest_list = Builder.HairFrontModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
                case CpCharacterModelBuilder.TribeDetailType.HairRear:
                    dest_list = Builder.HairRearModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
                case CpCharacterModelBuilder.TribeDetailType.HairTop:
                    dest_list = Builder.HairTopModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
                case CpCharacterModelBuilder.TribeDetailType.HairSkin:
                    dest_list = Builder.HairSkinModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
                case CpCharacterModelBuilder.TribeDetailType.Beard:
                    dest_list = Builder.BeardModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
            }
            // A detail type outside the switch leaves the model unlisted and unparented, but its
            // entry is still removed.
            if (null != dest_list) { dest_list.Add(model); }
            if (null != parent_trans)
            {
                UnityEngine.Transform target_transform = model.GetComponent<UnityEngine.Transform>();
                // Parenting keeps the world scale. Position and rotation are then set to the head
                // offset and identity, and the adjusted scale is multiplied component-wise by
                // trans.Scale.
                target_transform.SetParent(parent_trans, true);
                target_transform.localPosition = trans.Position;
                target_transform.localRotation = UnityEngine.Quaternion.identity;
                target_transform.localScale = UnityEngine.Vector3.Scale(target_transform.localScale, trans.Scale);
            }
            list_model_.Remove(temp);
        }
        protected override void OnFailed_LoadImpl_()
        {
            // Dropping the failed head entry lets the next request move to index 0.
            ModelFieldTribeHairTable.ModelFieldTribeHairData temp = list_model_[0];
            list_model_.Remove(temp);
        }
        protected override void OnAllCompleteImpl_()
        {
            // 髪型に使うマテリアルを設置する
            if (null == Builder.MaterialHair)
            {
                // Takes the first front-hair model's material with no name check;
                // Renderer.material returns a per-renderer copy. A hair material the builder
                // already holds is kept.
                foreach (Graphic.CpModel model in Builder.HairFrontModelList)
                {
                    Builder.MaterialHair = model.gameObject.GetComponent<UnityEngine.Renderer>().material;
                    break;
                }
            }
            // Only the top and rear renderers are switched to the shared instance. Skin, beard and
            // front models keep their own materials.
            if (null != Builder.MaterialHair)
            {
                foreach (Graphic.CpModel model in Builder.HairTopModelList)
                {
                    model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial = Builder.MaterialHair;
                }
                foreach (Graphic.CpModel model in Builder.HairRearModelList)
                {
                    model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial = Builder.MaterialHair;
                }
            }
        }
        /// <summary>
        /// Pending requests. A count above zero after ExecuteImpl_ is what triggers the destroy
        /// step.
        /// </summary>
        protected override int GetRequestCount()
        {
            return list_model_.Count;
        }
    }
}
