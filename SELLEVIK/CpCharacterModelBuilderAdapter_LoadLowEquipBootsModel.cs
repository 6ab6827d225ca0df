/*
 * Loads boots as left and right pieces. PickupRequest queues each table row once for its Lod
 * attach point and once for its ExLod attach point, dropping knee option parts when the equipped
 * armor does not call for them. Each load picks its side from the number of models already in
 * BootsModelList, taking the prefab name and the attach point from that same parity, then parents
 * the model to an ankle or knee bone with an offset from CpEquipmentBuilder. OnAllCompleteImpl_
 * makes every boots model share one material when there are at least two.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_LoadLowEquipBootsModel : CpCharacterModelBuilderAdapter_LoadLowEquipmentModel
    {
      public CpCharacterModelBuilderAdapter_LoadLowEquipBootsModel( CpCharacterModelBuilder builder )
        : base( builder )
      {
      }

      protected override void PickupRequest()
      {
        equipment_id_ = Builder.BuildingInformation.EquipmentIdInfo.BootsEquipmentId;
        int _armor_id = Builder.BuildingInformation.EquipmentIdInfo.ArmorEquipmentId;

        int _tribe    = Builder.BuildingInformation.AvatarInfo.Tribe;
        int _gender   = Builder.BuildingInformation.AvatarInfo.Gender;

        if ( !CpEquipmentIdInfo.IsValidEquipmentId( equipment_id_ ) )
        {
          // 装備IDが無効であれば、装備なしの ID を投げて装備なしモデルを被せる.
          equipment_id_ = CpEquipmentBuilder.Instance.GetDefaultBootsId();
        }

        // 鎧がなければデフォルトを投げる.
        if ( !CpEquipmentIdInfo.IsValidEquipmentId( _armor_id ) )
        {
          _armor_id = CpEquipmentBuilder.Instance.GetDefaultArmorId();
        }

        // Whether knee option parts are shown depends on the armor, not the boots; an invalid
        // armor ID is first replaced by the default armor so this query always gets a usable ID.
        bool _is_need_option_parts = CpEquipmentBuilder.Instance.IsNeedShowBootsOptionPartsAtEquipmentId( _armor_id );

        int _prefab_id             = ConvertEquipmentPrefabIdFromEquipmentId( equipment_id_ );

        var _request               = func_model_listup_( _prefab_id, _tribe, _gender );

        // Each row can be queued twice, once per side; example: a row with LodAttachType LeftParts
        // and ExLodAttachType RightParts yields two identical entries, loaded first as the Lod
        // prefab and then as the ExLod prefab.
        foreach ( var _list in _request )
        {
          switch ( (CpCharacterModelBuilder.AttachPoint)_list.LodAttachType )
          {
            case CpCharacterModelBuilder.AttachPoint.RightBootsOptionParts:
            case CpCharacterModelBuilder.AttachPoint.LeftBootsOptionParts:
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
            case CpCharacterModelBuilder.AttachPoint.RightBootsOptionParts:
            case CpCharacterModelBuilder.AttachPoint.LeftBootsOptionParts:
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
      /// Old boots are destroyed and the list cleared before loading, since IsLeft counts
      /// BootsModelList and leftover models would shift which side each new load takes.
      /// </summary>
      protected override void ModelDestroyRequest()
      {
        // 重複生成はしない
        foreach ( var _boots_model in Builder.BootsModelList )
        {
          Object.Destroy( _boots_model.gameObject );
        }
        Builder.BootsModelList.Clear();
      }

      protected override string GetPrefabName()
      {
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];

        // もし 現在のブーツ所持数が 偶数の場合は、左の情報を取得する.
        return  IsLeft() ?
                    _model_data.LodPrefabName :
                    _model_data.ExLodPrefabName;
      }

      /// <summary>
      /// Counts 0 and 2 select the Lod side, counts 1 and 3 the ExLod side; example: four queued
      /// entries load as Lod, ExLod, Lod, ExLod.
      /// </summary>
      bool IsLeft()
      {
        return ( Builder.BootsModelList.Count == 0 ) ||
                      ( Builder.BootsModelList.Count == 2 );
      }

      protected override void OnComplete_LoadImpl_( CpModel model )
      {
        ModelEquipmentTable.ModelEquipmentData _model_data = list_model_[0];

        List<CpModel> _list  = null;
        Transform _attach    = null;
        int _attach_point_id = 0;

        // The side is decided before the model is added below, so it matches the prefab name
        // GetPrefabName chose for this same load.
        _attach_point_id = IsLeft() ?
                                _model_data.LodAttachType :
                                _model_data.ExLodAttachType;

        switch ( (CpCharacterModelBuilder.AttachPoint)_attach_point_id )
        {
          case CpCharacterModelBuilder.AttachPoint.RightParts:
            _list   = Builder.BootsModelList;
            _attach = Builder.TransformAnkleRight;
            break;
          case CpCharacterModelBuilder.AttachPoint.RightBootsOptionParts:
            _list   = Builder.BootsModelList;
            _attach = Builder.TransformKneeRight;
            break;
          case CpCharacterModelBuilder.AttachPoint.LeftParts:
            _list   = Builder.BootsModelList;
            _attach = Builder.TransformAnkleLeft;
            break;
          case CpCharacterModelBuilder.AttachPoint.LeftBootsOptionParts:
            _list   = Builder.BootsModelList;
            _attach = Builder.TransformKneeLeft;
            break;
        }

        // A model whose attach point matches none of the four cases above is neither recorded in
        // the list nor parented.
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
          // The scale is saved before SetParent because keeping the world position also rewrites
          // localScale; example: saved (1,1,1) times a table scale of (1.2,1,1.2) gives
          // (1.2,1,1.2).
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
        if ( 2 > Builder.BootsModelList.Count )
        {
          return;
        }

        // マテリアルが無ければ、自身からコピー
        if ( null == Builder.MaterialBoots )
        {
          // Renderer.material gives this renderer its own material instance, which is kept on the
          // builder and then shared by every boots model; if the builder already holds a material,
          // that one is reused.
          Builder.MaterialBoots = Builder.BootsModelList[0].gameObject.GetComponent<Renderer>().material;
        }

        // 装備の左右同じものを使用する様に.

        foreach ( var _boots_model in Builder.BootsModelList )
        {
          _boots_model.gameObject.GetComponent<Renderer>().sharedMaterial = Builder.MaterialBoots;
        }
      }
    }

  } //_ Chopin
} //_ SELLEVIK
