/*
 * Requests the head equipment rows for the avatar's tribe and gender, destroys previous head
 * models, and parents each loaded model to the builder's tribe head transform with a position and
 * scale looked up per tribe and gender.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_LoadLowEquipHeadModel : CpCharacterModelBuilderAdapter_LoadLowEquipmentModel
    {
      public CpCharacterModelBuilderAdapter_LoadLowEquipHeadModel( CpCharacterModelBuilder builder )
        : base( builder )
      {
      }

      protected override void PickupRequest()
      {
        equipment_id_   = Builder.BuildingInformation.EquipmentIdInfo.HeadEquipmentId;
        int _tribe      = Builder.BuildingInformation.AvatarInfo.Tribe;
        int _gender     = Builder.BuildingInformation.AvatarInfo.Gender;

        int _prefab_id  = ConvertEquipmentPrefabIdFromEquipmentId( equipment_id_ );

        var _request    = func_model_listup_( _prefab_id, _tribe, _gender );

        foreach ( var _list in _request )
        {
          list_model_.Add( _list );
        }
      }

      protected override void ModelDestroyRequest()
      {
        // 重複生成はしない
        foreach ( var _head_model in Builder.HeadModelList )
        {
          Object.Destroy( _head_model.gameObject );
        }
        Builder.HeadModelList.Clear();
      }

      protected override void OnComplete_LoadImpl_( CpModel model )
      {
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];

        Builder.HeadModelList.Add( model );

        // Position and scale come from an entry chosen by Builder.AvatarInfo's tribe and gender;
        // rotation is set to identity rather than read from it.
        CpEquipmentBuilder.EquipmentTransform _transform = CpEquipmentBuilder.Instance.GetFiledHeadTransformAtTtibeGenderType( Builder.AvatarInfo.Tribe,Builder.AvatarInfo.Gender );

        // Without a tribe head transform the model is still recorded in HeadModelList but stays
        // unparented.
        if ( null != Builder.TransformTribeHead )
        {
          Transform _model_transform      = model.GetComponent<Transform>();

          _model_transform.SetParent( Builder.TransformTribeHead, true );
          _model_transform.localPosition  = _transform.Position;
          _model_transform.localRotation  = Quaternion.identity;
          // This multiplies the local scale as it stands after SetParent, which, with the world
          // position kept, has already been adjusted for the new parent.
          _model_transform.localScale     = Vector3.Scale( _model_transform.localScale, _transform.Scale );
        }

        // 取得完了をリストから外す.
        list_model_.Remove( _model_data );
      }
    }

  } //_ Chopin
} //_ SELLEVIK
