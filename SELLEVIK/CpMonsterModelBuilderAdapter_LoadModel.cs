/*
 * Loads a single monster model from the asset bundle path and prefab name in the builder's build
 * info. Execute clears the previous model, stores the caller's user data and listener, then asks
 * the model manager to load, with this object as the manager's listener. On success the created
 * object gets a CpEnemyCharacter, a scaled Offset child and re-resolved shaders before the
 * listener is told; on failure the listener receives the same completion call.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK {
  namespace Chopin {
    public class CpMonsterModelBuilderAdapter_LoadModel : CpCharacterModelBuilderAdapter, ICpModelManagerListener {
      private string AssetBundlePath { set; get; }
      private string PrefabName { set; get; }

      object user_data_;
      ICpCharacterModelBuilderAdapterListener listener_;

      public CpMonsterModelBuilderAdapter_LoadModel( CpModelBuilder builder )
        : base( builder ) {
      }

      //! Execute
      public override void Execute( System.Object user_data, ICpCharacterModelBuilderAdapterListener listener ) {
        // ExecuteImpl_ runs before the fields are stored, but Load must come after them, because
        // an empty prefab name reports failure synchronously and that callback reads listener_ and
        // user_data_.
        ExecuteImpl_( user_data, listener );
        user_data_ = user_data;
        listener_ = listener;

        Load();
      }

      protected virtual void ExecuteImpl_( System.Object user_data, ICpCharacterModelBuilderAdapterListener listener ) {
        // Path and name are reset to empty so a missing BuildInfo sends Load down the failure path
        // instead of reusing the previous monster's names.
        AssetBundlePath = string.Empty;
        PrefabName = string.Empty;
        if ( MonsterBuilder.BuildInfo != null ) {
          AssetBundlePath = MonsterBuilder.BuildInfo.AssetBundlePath;
          PrefabName = MonsterBuilder.BuildInfo.PrefabName;
        }

        if ( MonsterBuilder.MonsterModel != null ) {
          Object.Destroy( MonsterBuilder.MonsterModel.gameObject );
        }
        MonsterBuilder.MonsterModel = null;
      }

      private void Load() {
        CpModelManager model_manager = GetModelManager();
        string prefab_name = GetPrefabName();
        string assetbundle_name = GetAssetBundleName();

        // The "bundle/prefab" string both names the load request and is recorded in UriList.
        if ( !string.IsNullOrEmpty( prefab_name ) ) {
          model_manager.Load( assetbundle_name + "/" + prefab_name, this, null );
          UriList.Add( assetbundle_name + "/" + prefab_name );
        } else {
          OnModelLoadFailed( new CpResourceURI( assetbundle_name + "/" + prefab_name ), null );
        }
      }

      protected string GetPrefabName() {
        return PrefabName;
      }

      protected string GetAssetBundleName() {
        return AssetBundlePath;
      }

      //! CpModelManagerListener Load Complete Callback
      public void OnModelLoadSuccess( string model_name, System.Object user_data ) {
        if ( ModelBuilder.Character == null ) {    // 切り替わり時にゲームから抜けてしまった時などに nullになる可能性がある
          return;
        }

        GameObject m = GetModelManager().Create( model_name );
        CpModel model = m.GetComponent<CpModel>();
        CpEnemyCharacter character = m.GetComponent<CpEnemyCharacter>();
        // A CpEnemyCharacter already on the prefab is reused; one is added only when it is absent.
        if ( character == null ) {
          character = m.AddComponent<CpEnemyCharacter>();
        }

        // BuildInfo is read without a null check; a load is only requested for a non-empty
        // PrefabName, which ExecuteImpl_ only sets from a non-null BuildInfo.
        SetRootBoneScale( m.transform, MonsterBuilder.BuildInfo.ScaleRate );
        ModelBuilder.Character = character;

        AttachShader( model );

        if ( listener_ != null ) {
          listener_.OnComplete_CharacterModelBuilderAdapter( user_data_ );
        }
      }

      public void OnModelLoadFailed( CpResourceURI uri, System.Object user_data ) {
        if ( listener_ != null ) {
          listener_.OnComplete_CharacterModelBuilderAdapter( user_data_ );
        }
      }

      /// <summary>Shaderセット.</summary>
      /// <remarks>Shaderがあるかどうか確認して、あればモデルのShaderを差し替える</remarks>
      protected virtual void AttachShader( CpModel model ) {
        GameObject model_object = model.gameObject;
        SkinnedMeshRenderer skinned_mash_renderer = model_object.GetComponent<SkinnedMeshRenderer>();

        // A SkinnedMeshRenderer takes precedence; the MeshRenderer is only checked when the object
        // has no skinned renderer.
        if ( null != skinned_mash_renderer ) {
          foreach ( Material material in skinned_mash_renderer.sharedMaterials ) {
            if ( material == null ) {
              continue;
            }
            // Looks the shader up again by its own name so the material uses the shader instance
            // loaded at runtime. Empty material slots are skipped.
            material.shader = Shader.Find( material.shader.name );
          }
        } else {
          MeshRenderer mesh_renderer = model_object.GetComponent<MeshRenderer>();

          if ( null != mesh_renderer ) {
            foreach ( Material material in mesh_renderer.sharedMaterials ) {
              if ( material == null ) {
                continue;
              }
              material.shader = Shader.Find( material.shader.name );
            }
          }
        }
      }


      /// <summary>
      /// ルートボーンのスケール設定.
      /// </summary>
      public void SetRootBoneScale( Transform root, float rate ) {
        // Transform.Find matches a direct child named Offset; example: a localScale of (1,1,1)
        // with rate 1.5 becomes (1.5,1.5,1.5), and with no such child nothing changes.
        Transform offset_root_ = root.Find( "Offset" );
        if ( offset_root_ != null ) {
          offset_root_.localScale *= rate;
        }
      }
    }
  }
}
