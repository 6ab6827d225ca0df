/*
 * Handles the low-detail tribe body models. It keeps a queue of ModelFieldTribeData rows, serves
 * prefab and bundle names from the head of that queue, and places each loaded model using the head
 * transform for its tribe and gender. After all loads, it shares one surface material across the
 * ear and rabbit-ear models, lists that the eye adapter fills.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 文明モデルビルダーロード状態の実装です
    /// </summary>
    public class CpCharacterModelBuilderAdapter_LoadLowTribeModel : CpCharacterModelBuilderAdapter_LoadModel
    {
        protected List<ModelFieldTribeTable.ModelFieldTribeData> list_model_;
        /// <summary>
        /// Initial capacity only. It is applied in the constructor because field initializers run
        /// first.
        /// </summary>
        protected int kDefaultCapacity = 16;
        public CpCharacterModelBuilderAdapter_LoadLowTribeModel(CpCharacterModelBuilder builder)
            : base(builder)
        {
            list_model_ = new List<ModelFieldTribeTable.ModelFieldTribeData>(kDefaultCapacity);
        }
        protected List<ModelFieldTribeTable.ModelFieldTribeData> GetTargetTable()
        {
            return CpModelResourceTableAccessor.ModelFieldTribeTable.GetAllData;
        }
        protected override void ExecuteImpl_(object user_data, ICpCharacterModelBuilderAdapterListener listener)
        {
            // Resets the queue so entries from an earlier build are not loaded again.
            list_model_.Clear();
        }
        protected override string GetPrefabName()
        {
            ModelFieldTribeTable.ModelFieldTribeData temp = list_model_[0];
            return temp.prefab_name_;
        }
        protected override string GetAssetBundleName()
        {
            ModelFieldTribeTable.ModelFieldTribeData temp = list_model_[0];
            return temp.asset_bundle_name_;
        }
        protected override void OnComplete_LoadImpl_(Graphic.CpModel model)
        {
            ModelFieldTribeTable.ModelFieldTribeData temp = list_model_[0];
            // Unlike the eye and hair adapters, this does not parent the model or add it to a
            // builder list. Only its local position and scale change, and its rotation stays as
            // loaded.
            CpEquipmentBuilder.EquipmentTransform trans = CpEquipmentBuilder.Instance.GetFiledHeadTransformAtTtibeGenderType(temp.TribeId, temp.Gender);
            UnityEngine.Transform target_transform = model.GetComponent<UnityEngine.Transform>();
            target_transform.localPosition = trans.Position;
            // Component-wise product: a localScale of (1, 1, 1) and a trans.Scale of (1.2, 1, 1)
            // give (1.2, 1, 1).
            target_transform.localScale = UnityEngine.Vector3.Scale(target_transform.localScale, trans.Scale);
            list_model_.Remove(temp);
        }
        protected override void OnFailed_LoadImpl_()
        {
            // A failure only drops the head entry.
            ModelFieldTribeTable.ModelFieldTribeData temp = list_model_[0];
            list_model_.Remove(temp);
        }
        protected override void OnAllCompleteImpl_()
        {
            // 体の肌にマテリアルを設置する
            if (null == Builder.MaterialSurface)
            {
                // Finds the first ear model whose material name contains "_fac_" after index 0 and
                // stores a per-renderer copy of that material. A MaterialSurface already on the
                // builder, which the eye adapter may have set, is kept.
                foreach (Graphic.CpModel model in Builder.EarModelList)
                {
                    if (0 < model.gameObject.GetComponent<UnityEngine.Renderer>().sharedMaterial.name.IndexOf("_fac_"))
                    {
                        Builder.MaterialSurface = model.gameObject.GetComponent<UnityEngine.Renderer>().material;
                        break;
                    }
                }
            }
            if (null != Builder.MaterialSurface)
            {
                // Only ear and rabbit-ear renderers are switched here. Face and tail models are
                // not touched by this adapter.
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
            }
        }
        protected override int GetRequestCount()
        {
            return list_model_.Count;
        }
    }
}
