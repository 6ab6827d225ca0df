/*
 * Loads gauntlets as left and right pieces. PickupRequest queues each table row once for its Lod
 * attach point and once for its ExLod attach point, leaving out elbow option parts when the
 * equipped armor does not ask for them. Each load takes its side from how many models
 * GauntletModelList already holds, using that parity for both the prefab name and the attach
 * point, and parents the model to a wrist or elbow bone with an offset from CpEquipmentBuilder.
 * OnAllCompleteImpl_ makes all gauntlet models share one material once there are two or more.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_LoadLowEquipGauntletModel : CpCharacterModelBuilderAdapter_LoadLowEquipmentModel
    {
      public CpCharacterModelBuilderAdapter_LoadLowEquipGauntletModel( CpCharacterModelBuilder builder )
        : base( builder )
      {
      }

      protected override void PickupRequest()
      {
        equipment_id_    = Builder.BuildingInformation.EquipmentIdInfo.GauntletEquipmentId;
        int _armor_id    = Builder.BuildingInformation.EquipmentIdInfo.ArmorEquipmentId;

        int _tribe       = Builder.BuildingInformation.AvatarInfo.Tribe;
        int _gender      = Builder.BuildingInformation.AvatarInfo.Gender;

        if ( !CpEquipmentIdInfo.IsValidEquipmentId( equipment_id_ ) )
        {
          // 装備IDが無効であれば、装備なしの ID を投げて装備なしモデルを被せる.
          equipment_id_ = CpEquipmentBuilder.Instance.GetDefaultGauntletId();
        }

        // 鎧がなければデフォルトを投げる.
        if ( !CpEquipmentIdInfo.IsValidEquipmentId( _armor_id ) )
        {
          _armor_id = CpEquipmentBuilder.Instance.GetDefaultArmorId();
        }

        // Elbow option parts follow the armor rather than the gauntlet, so an invalid armor ID is
        // first replaced by the default armor before asking.
        bool _is_need_option_parts = CpEquipmentBuilder.Instance.IsNeedShowGauntletOptionPartsAtEquipmentId( _armor_id );

        int _prefab_id             = ConvertEquipmentPrefabIdFromEquipmentId( equipment_id_ );

        var _request               = func_model_listup_( _prefab_id, _tribe, _gender );

        // A row may enter the queue twice, one copy per attach type; example: Lod RightParts and
        // ExLod LeftParts produce two equal entries, loaded as the Lod prefab and then as the
        // ExLod prefab.
        foreach ( var _list in _request )
        {
          switch ( (CpCharacterModelBuilder.AttachPoint)_list.LodAttachType )
          {
            case CpCharacterModelBuilder.AttachPoint.RightGauntletOptionParts:
            case CpCharacterModelBuilder.AttachPoint.LeftGauntletOptionParts:
              {
                if ( _is_need_option_parts )
                {
                  list_model_.Add( _list );
                }
                break;
              }
            default:
              list_model_.Add( _list );
              break;
          }

          switch ( (CpCharacterModelBuilder.AttachPoint)_list.ExLodAttachType )
          {
            case CpCharacterModelBuilder.AttachPoint.RightGauntletOptionParts:
            case CpCharacterModelBuilder.AttachPoint.LeftGauntletOptionParts:
              {
                if ( _is_need_option_parts )
                {
                  list_model_.Add( _list );
                }
                break;
              }
            default:
              list_model_.Add( _list );
              break;
          }
        }
      }
      /// <summary>
      /// Previous gauntlets are destroyed and the list emptied first, because IsLeft reads
      /// GauntletModelList.Count and stale models would throw off the side of every new load.
      /// </summary>
      protected override void ModelDestroyRequest()
      {
        // 重複生成はしない
        foreach ( var _gauntlet_model in Builder.GauntletModelList )
        {
          Object.Destroy( _gauntlet_model.gameObject );
        }
        Builder.GauntletModelList.Clear();
      }

      protected override string GetPrefabName()
      {
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];

        // もし 現在のガントレット所持数が 偶数の場合は、左の情報を取得する.
        return  IsLeft() ?
                    _model_data.LodPrefabName :
                    _model_data.ExLodPrefabName;
      }

      /// <summary>
      /// True for counts 0 and 2, false for 1 and 3; example: a queue of four entries is loaded as
      /// Lod, ExLod, Lod, ExLod.
      /// </summary>
      bool IsLeft()
      {
        return ( Builder.GauntletModelList.Count == 0 ) ||
                    ( Builder.GauntletModelList.Count == 2 );
      }

      protected override void OnComplete_LoadImpl_( CpModel model )
      {
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];

        List<CpModel> _list  = null;
        Transform _attach    = null;
        int _attach_point_id = 0;

        // The side is read before the model is added to the list below, keeping it the same as the
        // prefab name GetPrefabName returned for this load.
        _attach_point_id = IsLeft() ?
                                    _model_data.LodAttachType :
                                    _model_data.ExLodAttachType;

        switch ( (CpCharacterModelBuilder.AttachPoint)_attach_point_id )
        {
          case CpCharacterModelBuilder.AttachPoint.RightParts:
            _list   = Builder.GauntletModelList;
            _attach = Builder.TransformWristRight;
            break;
          case CpCharacterModelBuilder.AttachPoint.RightGauntletOptionParts:
            _list   = Builder.GauntletModelList;
            _attach = Builder.TransformElbowRight;
            break;
          case CpCharacterModelBuilder.AttachPoint.LeftParts:
            _list   = Builder.GauntletModelList;
            _attach = Builder.TransformWristLeft;
            break;
          case CpCharacterModelBuilder.AttachPoint.LeftGauntletOptionParts:
            _list   = Builder.GauntletModelList;
            _attach = Builder.TransformElbowLeft;
            break;
        }

        // When the attach point is none of the four cases, the model is neither stored in the list
        // nor attached to a bone.
        if ( _list != null )
        {
          _list.Add( model );
        }

        if ( null != _attach )
        {
          EquipmentTable.EquipmentData _data = EquipmentTablePeer.GetByPk( equipment_id_ );

          CpEquipmentBuilder.EquipmentTransform _transform = CpEquipmentBuilder.Instance.GetTransformAtAttachPointWithKindId( _data.ModelType, _attach_point_id );

          Transform _model_transform = model.GetComponent<Transform>();
          Vector3 _save_scale        = _model_transform.localScale;
          // localScale is saved first since SetParent with worldPositionStays true rewrites it;
          // example: saved (2,2,2) times a table scale of (0.5,1,1) gives (1,2,2).
          _model_transform.SetParent( _attach, true );

          _model_transform.localPosition = _transform.Position;
          _model_transform.localRotation = _transform.Rotation;
          _model_transform.localScale    = Vector3.Scale( _save_scale, _transform.Scale );
        }

        // 取得完了をリストから外す.
        list_model_.Remove( _model_data );
      }

      protected override void OnAllCompleteImpl_()
      {
        // 2つ未満なら何もしない
        if ( 2 > Builder.GauntletModelList.Count )
        {
          return;
        }

        // マテリアルが無ければ、自身からコピー
        if ( null == Builder.MaterialGauntlet )
        {
          // Reading Renderer.material makes an instance for the first gauntlet; stored on the
          // builder, it then becomes the shared material of every gauntlet, while an existing
          // builder material is used as is.
          Builder.MaterialGauntlet = Builder.GauntletModelList[0].gameObject.GetComponent<Renderer>().material;
        }

        foreach ( var _gauntlet_model in Builder.GauntletModelList )
        {
          _gauntlet_model.gameObject.GetComponent<Renderer>().sharedMaterial = Builder.MaterialGauntlet;
        }
      }
    }
  } //_ Chopin
} //_ SELLEVIK
