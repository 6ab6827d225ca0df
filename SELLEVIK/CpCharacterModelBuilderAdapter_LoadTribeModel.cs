/*
 * Loads the body-part models for the avatar's tribe and gender. ExecuteImpl_ queues the matching
 * rows from GetTargetTable and, only when at least one row matched, destroys every existing tribe,
 * ear, rabbit ear, tail and eyebrow model. Each completed load goes into a builder list chosen by
 * its detail type, and its entry is removed from the head of the queue. After all loads, one
 * material is shared among the part models whose material names contain "_fac_".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK
{
  namespace Chopin
  {
    public class CpCharacterModelBuilderAdapter_LoadTribeModel : CpCharacterModelBuilderAdapter_LoadModel
    {
      // 部族、パーツ、性別で抽出した一覧.
      protected List<ModelTribeTable.ModelTribeData> list_model_;

      // アイテムの初期メモリ容量.
      protected int kDefaultCapacity = 16;

      public CpCharacterModelBuilderAdapter_LoadTribeModel( CpCharacterModelBuilder builder )
        : base( builder )
      {
        // kDefaultCapacity is a field initializer, so it is already set when this body runs and
        // the list starts with room for 16 entries.
        list_model_ = new List<ModelTribeTable.ModelTribeData>( kDefaultCapacity );
      }

      /// <summary>
      /// 目的のデータテーブルを返す.
      /// </summary>
      protected virtual List<ModelTribeTable.ModelTribeData> GetTargetTable()
      {
        // Virtual so a subclass can supply another table; the filters in ExecuteImpl_ apply to
        // whatever it returns.
        return CpModelResourceTableAccessor.ModelTribeTable.GetAllData;
      }

      // 引数 user_data, listener は 自作用に埋め込んだ専用のものを使用.
      protected override void ExecuteImpl_( System.Object user_data, ICpCharacterModelBuilderAdapterListener listener )
      {
        // 初期化.
        list_model_.Clear();

        // The filters run lazily inside the foreach below and read BuildingInformation at that
        // moment; rows with DetailType 3 or a nonzero DeleteFlg are left out.
        var _request = GetTargetTable()
                        .Where( x => x.TribeId == Builder.BuildingInformation.AvatarInfo.Tribe )
                        .Where( x => x.Gender == Builder.BuildingInformation.AvatarInfo.Gender )
                        .Where( x => x.DetailType != 3 )
                        .Where( x => x.DeleteFlg == 0 );

        foreach ( var _list in _request )
        {
          list_model_.Add(_list);
        }

        // 部族リクエスト.
        if ( 0 < GetRequestCount() )
        {
          // Reached only when at least one row matched; otherwise the existing part models are
          // kept, so a tribe or gender with no rows leaves the previous models in place.
          foreach ( var _tribe_model in Builder.TribeModelList )
          {
            Object.Destroy( _tribe_model.gameObject );
          }
          Builder.TribeModelList.Clear();
          foreach ( var _ear_model in Builder.EarModelList )
          {
            Object.Destroy( _ear_model.gameObject );
          }
          Builder.EarModelList.Clear();
          foreach ( var _rabbit_earr_model in Builder.RabbitEarModelList )
          {
            Object.Destroy( _rabbit_earr_model.gameObject );
          }
          Builder.RabbitEarModelList.Clear();
          foreach ( var _tail_model in Builder.TailModelList )
          {
            Object.Destroy( _tail_model.gameObject );
          }
          Builder.TailModelList.Clear();
          foreach ( var _eye_beard_model in Builder.EyeBeardModelList )
          {
            Object.Destroy( _eye_beard_model.gameObject );
          }
          Builder.EyeBeardModelList.Clear();
        }
      }

      protected override string GetPrefabName()
      {
        ModelTribeTable.ModelTribeData _model_data = list_model_[0];
        return _model_data.prefab_name_;
      }

      protected override string GetAssetBundleName()
      {
        ModelTribeTable.ModelTribeData _model_data = list_model_[0];
        return _model_data.asset_bundle_name_;
      }

      protected override void OnComplete_LoadImpl_( CpModel model )
      {
        // The completed model belongs to the head entry, whose detail type picks the destination
        // list.
        ModelTribeTable.ModelTribeData _model_data = list_model_[0];

        // A detail type outside these cases stores the model in no list, though its entry is still
        // removed below.
        switch ( (CpCharacterModelBuilder.TribeDetailType)_model_data.detail_type_ )
        {
          case CpCharacterModelBuilder.TribeDetailType.None:
          case CpCharacterModelBuilder.TribeDetailType.Head:
          case CpCharacterModelBuilder.TribeDetailType.Face:
            Builder.TribeModelList.Add( model );
            break;
          case CpCharacterModelBuilder.TribeDetailType.Ear:
            Builder.EarModelList.Add( model );
            break;
          case CpCharacterModelBuilder.TribeDetailType.RabbitEar:
            Builder.RabbitEarModelList.Add( model );
            break;
          case CpCharacterModelBuilder.TribeDetailType.Tail:
            Builder.TailModelList.Add( model );
            break;
          case CpCharacterModelBuilder.TribeDetailType.EyeBrows:
            Builder.EyeBeardModelList.Add( model );
            break;
        }

        // 取得完了をリストから外す.
        list_model_.Remove( _model_data );
      }

      protected override void OnFailed_LoadImpl_()
      {
        ModelTribeTable.ModelTribeData _model_data = list_model_[0];
        list_model_.Remove( _model_data );
      }

      protected override void OnAllCompleteImpl_()
      {
        Material _material = null;
        foreach (var _tribe_model in Builder.TribeModelList)
        {
          // IndexOf returns -1 when "_fac_" is absent, and the 0 < test also rejects a name that
          // starts with it; example: "ab_fac_01" gives 2 and matches.
          if (0 < _tribe_model.gameObject.GetComponent<Renderer>().sharedMaterial.name.IndexOf("_fac_"))
          {
            _material = _tribe_model.gameObject.GetComponent<Renderer>().sharedMaterial;
            break;
          }
        }

        // マテリアルを左右同じものを使う様に.
        if (null != _material)
        {
          // The first matching tribe material is assigned to every matching tribe, ear, rabbit ear
          // and tail model; EyeBeardModelList is not touched here.
          foreach (var _tribe_model in Builder.TribeModelList)
          {
            if (0 < _tribe_model.gameObject.GetComponent<Renderer>().sharedMaterial.name.IndexOf("_fac_"))
            {
              _tribe_model.gameObject.GetComponent<Renderer>().sharedMaterial = _material;
            }
          }
          foreach (var _ear_model in Builder.EarModelList)
          {
            if (0 < _ear_model.gameObject.GetComponent<Renderer>().sharedMaterial.name.IndexOf("_fac_"))
            {
              _ear_model.gameObject.GetComponent<Renderer>().sharedMaterial = _material;
            }
          }
          foreach (var _rabbit_earr_model in Builder.RabbitEarModelList)
          {
            if (0 < _rabbit_earr_model.gameObject.GetComponent<Renderer>().sharedMaterial.name.IndexOf("_fac_"))
            {
              _rabbit_earr_model.gameObject.GetComponent<Renderer>().sharedMaterial = _material;
            }
          }
          foreach (var _tail_model in Builder.TailModelList)
          {
            if (0 < _tail_model.gameObject.GetComponent<Renderer>().sharedMaterial.name.IndexOf("_fac_"))
            {
              _tail_model.gameObject.GetComponent<Renderer>().sharedMaterial = _material;
            }
          }
        }
      }

      /// <summary>
      /// Counts entries still queued; ExecuteImpl_ calls it before any load to decide whether old
      /// models are destroyed.
      /// </summary>
      protected override int GetRequestCount()
      {
        return list_model_.Count;
      }
    }

  } //_ Chopin
} //_ SELLEVIK
