/*
 * Loads the low-detail face, ear, rabbit-ear and tail models that match the avatar's tribe, gender
 * and eye type, and attaches them to the builder's head or tail transform. ExecuteImpl_ fills
 * list_model_ from the field tribe/hair table and, only if something matched, destroys the models
 * held in the five related builder lists. Each load result then consumes list_model_[0]: a success
 * files the model into the list chosen by its detail type and positions it, while a failure just
 * drops the entry. Once all loads finish, one face material instance is shared across the
 * renderers whose material name contains "_fac_".
 */
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 文明モデルビルダーロード状態の実装です
    /// </summary>
    public class CpCharacterModelBuilderAdapter_LoadLowEyeModel : CpCharacterModelBuilderAdapter_LoadModel
    {
        /// <summary>
        /// Pending table entries. The prefab and bundle getters and both load handlers work on
        /// index 0.
        /// </summary>
        protected List<ModelFieldTribeHairTable.ModelFieldTribeHairData> list_model_;
        /// <summary>
        /// Field initializers run before the constructor body, so 4 becomes the initial capacity.
        /// The list still grows if more rows match.
        /// </summary>
        protected int kDefaultCapacity = 4;
        public CpCharacterModelBuilderAdapter_LoadLowEyeModel(CpCharacterModelBuilder builder)
            : base(builder)
        {
            list_model_ = new List<ModelFieldTribeHairTable.ModelFieldTribeHairData>(kDefaultCapacity);
        }
        protected List<ModelFieldTribeHairTable.ModelFieldTribeHairData> GetTargetTable()
        {
            return CpModelResourceTableAccessor.ModelFieldTribeHairTable.GetAllData;
        }
        /// <summary>
        /// Only these four detail types pass the filter. The hair adapter reads the same table with
        /// its own set of types.
        /// </summary>
        protected bool IsLoadTarget(CpCharacterModelBuilder.TribeDetailType type)
        {
            if (type == CpCharacterModelBuilder.TribeDetailType.Face) { return true; }
            if (type == CpCharacterModelBuilder.TribeDetailType.Ear) { return true; }
            if (type == CpCharacterModelBuilder.TribeDetailType.RabbitEar) { return true; }
            if (type == CpCharacterModelBuilder.TribeDetailType.Tail) { return true; }
            return false;
        }
        protected override void ExecuteImpl_(object user_data, ICpCharacterModelBuilderAdapterListener listener)
        {
            list_model_.Clear();
            // The Where clauses run lazily while the foreach below enumerates. A row must match
            // tribe, gender and eye type (as set id), have one of the four detail types, and have
            // a DeleteFlg of 0.
            IEnumerable<ModelFieldTribeHairTable.ModelFieldTribeHairData> data = GetTargetTable()
                .Where(x => x.TribeId == Builder.BuildingInformation.AvatarInfo.Tribe)
                .Where(x => x.Gender == Builder.BuildingInformation.AvatarInfo.Gender)
                .Where(x => x.SetId == Builder.BuildingInformation.AvatarInfo.EyeType)
                .Where(x => IsLoadTarget((CpCharacterModelBuilder.TribeDetailType)x.DetailType))
                .Where(x => x.DeleteFlg == 0);
            foreach (ModelFieldTribeHairTable.ModelFieldTribeHairData temp in data)
            {
                list_model_.Add(temp);
            }

            // With no matching rows, the existing models are kept. With at least one, every model
            // in these five lists is destroyed, including EyeModelList, which none of this
            // adapter's switch cases add to.
            if (0 < GetRequestCount())
            {
                // 全破棄
                foreach (Graphic.CpModel model in Builder.TribeModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.TribeModelList.Clear();
                foreach (Graphic.CpModel model in Builder.EarModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.EarModelList.Clear();
                foreach (Graphic.CpModel model in Builder.RabbitEarModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.RabbitEarModelList.Clear();
                foreach (Graphic.CpModel model in Builder.EyeModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.EyeModelList.Clear();
                foreach (Graphic.CpModel model in Builder.TailModelList) { UnityEngine.Object.Destroy(model.gameObject); }
                Builder.TailModelList.Clear();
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
            // Head offset for the row's tribe and gender. Every case uses it except Tail, which
            // replaces it with a newly constructed EquipmentTransform.
            CpEquipmentBuilder.EquipmentTransform trans = CpEquipmentBuilder.Instance.GetFiledHeadTransformAtTtibeGenderType(temp.TribeId, temp.Gender);
            switch ((CpCharacterModelBuilder.TribeDetailType) temp.detail_type_)
            {
                case CpCharacterModelBuilder.TribeDetailType.Face:
                    dest_list = Builder.TribeModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
                case CpCharacterModelBuilder.TribeDetailType.Ear:
                    dest_list = Builder.EarModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
                case CpCharacterModelBuilder.TribeDetailType.RabbitEar:
                    dest_list = Builder.RabbitEarModelList;
                    parent_trans = Builder.TransformTribeHead;
                    break;
                case CpCharacterModelBuilder.TribeDetailType.Tail:
                    dest_list = Builder.TailModelList;
                    parent_trans = Builder.TransformTribeTail;
                    trans = new CpEquipmentBuilder.EquipmentTransform();
                    break;
            }
            // A detail type outside the switch leaves both targets null, so the model is neither
            // listed nor parented. Its entry is still removed below.
            if (null != dest_list) { dest_list.Add(model); }
            if (null != parent_trans)
            {
                UnityEngine.Transform target_transform = model.GetComponent<UnityEngine.Transform>();
                // Because worldPositionStays is true, Unity adjusts localScale to keep the world
                // size. The following lines overwrite position and rotation and multiply that
                // scale component-wise: for example, (0.5, 0.5, 0.5) times trans.Scale (2, 1, 1)
                // gives (1, 0.5, 0.5).
                target_transform.SetParent(parent_trans, true);
                target_transform.localPosition = trans.Position;
                target_transform.localRotation = UnityEngine.Quaternion.identity;
                target_transform.localScale = UnityEngine.Vector3.Scale(target_transform.localScale, trans.Scale);
            }
            list_model_.Remove(temp);
        }
        protected override void OnFailed_LoadImpl_()
        {
            // A failed load only discards the head entry, so the next request moves to index 0.
            ModelFieldTribeHairTable.ModelFieldTribeHairData temp = list_model_[0];
            list_model_.Remove(temp);
        }
        protected override void OnAllCompleteImpl_()
        {
            // 顔のマテリアルを設置する
            if (null == Builder.MaterialSurface)
            {
                // Picks the first face model whose material name contains "_fac_" past its first
                // character; IndexOf must be above 0, so a match at index 0 does not count.
                // Renderer.material returns a per-renderer copy, which becomes the builder's
                // surface material.
                foreach (Graphic.CpModel model in Builder.TribeModelList)
                {
                    if (0 < model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial.name.IndexOf("_fac_"))
                    {
                        Builder.MaterialSurface = model.gameObject.GetComponent<UnityEngine.Renderer>().material;
                        break;
                    }
                }
            }
            // This also runs when MaterialSurface was set before this build, so a material already
            // kept on the builder is applied to the new models.
            if (null != Builder.MaterialSurface)
            {
                foreach (Graphic.CpModel model in Builder.TribeModelList)
                {
                    if (0 < model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial.name.IndexOf("_fac_"))
                    {
                        // Assigning sharedMaterial points every matching renderer at the same
                        // instance, so later edits to MaterialSurface show on all of them.
                        model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial = Builder.MaterialSurface;
                    }
                }
                foreach (Graphic.CpModel model in Builder.EarModelList)
                {
                    if (0 < model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial.name.IndexOf("_fac_"))
                    {
                        model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial = Builder.MaterialSurface;
                    }
                }
                foreach (Graphic.CpModel model in Builder.RabbitEarModelList)
                {
                    if (0 < model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial.name.IndexOf("_fac_"))
                    {
                        model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial = Builder.MaterialSurface;
                    }
                }
                foreach (Graphic.CpModel model in Builder.TailModelList)
                {
                    if (0 < model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial.name.IndexOf("_fac_"))
                    {
                        model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial = Builder.MaterialSurface;
                    }
                }
            }
        }
        /// <summary>
        /// Remaining entries. The count drives the destroy decision in ExecuteImpl_ and shrinks by
        /// one with each load result.
        /// </summary>
        protected override int GetRequestCount()
        {
            return list_model_.Count;
        }
    }
}
