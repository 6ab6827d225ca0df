using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// モデルビューコンポーネント
	/// </summary>
	public class CpModel : MonoBehaviour
	{
		/// <summary>
		/// メッシュレンダラ
		/// </summary>
		[SerializeField]
		MeshRenderer mesh_renderer_;

		/// <summary>
		/// スキンメッシュレンダラ
		/// </summary>
		[SerializeField]
		SkinnedMeshRenderer skinned_mesh_renderer_;

		/// <summary>
		/// メッシュの骨オブジェクトの名前リスト
		/// </summary>
		[SerializeField]
		string[] bone_name_list_;

		/// <summary>
		/// 自身のトランスフォーム
		/// </summary>
		Transform my_transform_;

		/// <summary>
		/// メッシュレンダラを取得
		/// </summary>
		public MeshRenderer MeshRenderer { get { return mesh_renderer_; } }

		/// <summary>
		/// スキンメッシュレンダラを取得
		/// </summary>
		public SkinnedMeshRenderer SkinnedMeshRenderer { get { return skinned_mesh_renderer_; } }

		/// <summary>
		/// 骨名配列を取得
		/// </summary>
		public string[] BoneNameList { get { return bone_name_list_; } }

		/// <summary>
		/// トランスフォームを取得
		/// </summary>
		public Transform Transform { get { return my_transform_; } }

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// トランスフォームキャッシュ
			my_transform_ = transform;
		}

		/// <summary>
		/// 破棄時
		/// </summary>
		void OnDestroy()
		{
			// メッシュレンダラがあり、マテリアルが適切なら破棄
			if( mesh_renderer_ != null && mesh_renderer_.material != null )
			{
				// Reading material makes a per-renderer copy, which is destroyed here with the
				// model.
				DestroyImmediate( mesh_renderer_.material );
				mesh_renderer_.material = null;
			}

			// 同上
			if( skinned_mesh_renderer_ != null && skinned_mesh_renderer_.material != null )
			{
				DestroyImmediate( skinned_mesh_renderer_.material );
				skinned_mesh_renderer_.material = null;
			}
		}

		/// <summary>
		/// メッシュをボーン構造に適合(フィット)するように変形
		/// </summary>
		public bool BindBone( Transform root_bone )
		{
			// Returns false without changing bones when there is no skinned mesh or root.
			if( skinned_mesh_renderer_ == null || root_bone == null )
			{
				return false;
			}
			
			// Bones are matched by name, so bone_name_list_ must follow the mesh's bone order.
			int length = bone_name_list_.Length;
			Transform[] bones = new Transform[length];
			bool result = true;
			
			for( int i = 0; i < length; ++i )
			{
				Transform bone = CpUtility.FindTransform( root_bone, bone_name_list_[i] );
				bones[i] = bone;
				
				// A missing bone leaves a null slot but the rest are still bound; the result
				// reports only that at least one was not found.
				if( bone == null )
				{
					result = false;
				}
			}
			
			// 各ボーンを割当てる
			skinned_mesh_renderer_.bones = bones;
			return result;
		}

		/// <summary>
		/// 親オブジェクトを設定
		/// </summary>
		/// <param name="parent">Parent.</param>
		public void SetParent( Transform parent )
		{
			// トランスフォームが有効なら親子関係付け
			if( parent == null )
			{
				// A null parent leaves the current parent in place.
				return;
			}
			my_transform_.parent = parent;
		}
	}
}
