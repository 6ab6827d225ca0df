/*
 * Shared base for equipment loads: subclasses fill list_model_ with table rows in PickupRequest
 * and destroy the old models in ModelDestroyRequest, both run in that order by ExecuteImpl_ after
 * the list is cleared. The overrides here read the entry at the head of that queue, and
 * GetRequestCount reports how many remain.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_LoadLowEquipmentModel : CpCharacterModelBuilderAdapter_LoadModel
    {
      // 装備部位、部族、性別で抽出した一覧.
      protected List<ModelEquipmentTable.ModelEquipmentData> list_model_;

      // リストアップ用デリゲート( LOD状態からモデル情報 ).
      protected System.Func<int,int,int,IEnumerable<ModelEquipmentTable.ModelEquipmentData>> func_model_listup_;

      // アイテムの初期メモリ容量.
      protected int kDefaultCapacity = 4;

      // 装備ID
      protected int equipment_id_ = -1;

      public CpCharacterModelBuilderAdapter_LoadLowEquipmentModel( CpCharacterModelBuilder builder )
        : base( builder )
      {
        list_model_ = new List<ModelEquipmentTable.ModelEquipmentData>( kDefaultCapacity );
        // Subclasses call this with a prefab ID, tribe and gender to get the rows they queue.
        func_model_listup_ = CpEquipmentBuilder.GetFieldModelList;
      }

      // 引数 user_data, listener は 自作用に埋め込んだ専用のものを使用.
      protected override void ExecuteImpl_( System.Object user_data, ICpCharacterModelBuilderAdapterListener listener )
      {
        // 初期化.
        list_model_.Clear();

        // リクエスト選定.
        PickupRequest();

        // モデル差し替えに伴う差異処理.
        ModelDestroyRequest();
      }

      // リクエスト選定処理.
      protected virtual void PickupRequest() { }

      // モデル差し替えに伴う差異処理.
      protected virtual void ModelDestroyRequest() { }

      protected override string GetPrefabName()
      {
        // Reads index 0, so it needs at least one queued entry; the asset bundle name and the
        // failure handler below rely on the same precondition.
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];
        return _model_data.LodPrefabName;
      }

      protected override string GetAssetBundleName()
      {
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];
        return _model_data.AssetBundleName;
      }

      protected override void OnFailed_LoadImpl_()
      {
        // A failed load drops its entry just as a successful one does, so the queue still moves on
        // to the next row.
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];
        list_model_.Remove( _model_data );
      }

      protected override int GetRequestCount()
      {
        return list_model_.Count;
      }
    }

  } //_ Chopin
} //_ SELLEVIK
