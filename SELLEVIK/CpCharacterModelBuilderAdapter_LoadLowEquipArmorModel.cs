/*
 * Queues the armor model rows for the avatar's tribe and gender, destroys the armor models built
 * before, and records each newly loaded model in the builder's armor list without reparenting it.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_LoadLowEquipArmorModel : CpCharacterModelBuilderAdapter_LoadLowEquipmentModel
    {
      public CpCharacterModelBuilderAdapter_LoadLowEquipArmorModel( CpCharacterModelBuilder builder )
        : base( builder )
      {
      }

      protected override void PickupRequest()
      {
        equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.ArmorEquipmentId;
        int _tribe    = Builder.BuildingInformation.AvatarInfo.Tribe;
        int _gender   = Builder.BuildingInformation.AvatarInfo.Gender;

        // An invalid armor ID is swapped for the default armor ID, so the table lookup below runs
        // with that fallback instead.
        if ( !CpEquipmentIdInfo.IsValidEquipmentId( equipment_id_ ) )
        {
          // 装備IDが無効であれば、装備なしの ID を投げて装備なしモデルを被せる.
          equipment_id_ = CpEquipmentBuilder.Instance.GetDefaultArmorId();
        }

        int _prefab_id = ConvertEquipmentPrefabIdFromEquipmentId( equipment_id_ );

        var _request   = func_model_listup_( _prefab_id, _tribe, _gender );

        foreach ( var _list in _request )
        {
          list_model_.Add( _list );
        }
      }

      protected override void ModelDestroyRequest()
      {
        // 重複生成はしない
        foreach ( var _armor_model in Builder.ArmorModelList )
        {
          Object.Destroy( _armor_model.gameObject );
        }
        Builder.ArmorModelList.Clear();
      }

      protected override void OnComplete_LoadImpl_( CpModel model )
      {
        // The loaded model belongs to the entry at the head of the queue; removing that entry lets
        // the next request read index 0.
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];

        Builder.ArmorModelList.Add( model );

        // 取得完了をリストから外す.
        list_model_.Remove( _model_data );
      }

    }

  } //_ Chopin
} //_ SELLEVIK
