using UnityEngine;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// プレイヤーキャラクター
	/// </summary>
    public class CpPlayerCharacter : CpCharacter
    {
		/// <summary>
		/// ルートボーンリソースファイルのパス
		/// </summary>
		public const string kRootBoneResourcePath = "System/Graphic/RootBone_hume";
		
		/// <summary>
		/// ルートボーンのゲームオブジェクト名称
		/// </summary>
		public const string kRootBoneName = "Offset";

		/// <summary>
		/// 自身の座標
		/// </summary>
		Transform my_transform_;
		/// <summary>
		/// Root bone instance, set by LoadRootBone; scale and bind calls need it first.
		/// </summary>
		Transform root_bone_;

		public static CpPlayerCharacter Create( string name )
		{
			// Uses the default root bone resource at normal scale.
			return Create( name, kRootBoneResourcePath );
		}

		/// <summary>
		/// キャラクターを生成
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="name">Name.</param>
		/// <param name="root_bone">Root bone.</param>
		/// <param name="scale_rate">Scale rate.</param>
		public static CpPlayerCharacter Create( string name, string root_bone, float scale_rate = 1.0f )
		{
			// 名前が無効なら例外
			if( string.IsNullOrEmpty( name ) )
			{
				throw new System.ArgumentException( "無効な名前は設定出来ません", "name" );
			}
			
			// 宿主の生成
			GameObject generator = new GameObject( name );
			// The new character starts at the world origin.
			generator.transform.position = Vector3.zero;
			
			// 生成
			CpPlayerCharacter result = generator.AddComponent<CpPlayerCharacter>();
			
			// 骨組みをくくり付ける
			result.LoadRootBone( root_bone );
			// The scale multiplies whatever scale the root bone prefab already has.
			result.SetRootBoneScale( scale_rate );
			
			// 完成
			return result;
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		protected void Awake()
		{
			// The base sets up the action table, Animator and event receiver.
			base.Awake();

			// トランスフォームキャッシュ
			my_transform_ = transform;
		}
		
		/// <summary>
		/// ルートボーンをロードしくっつける
		/// </summary>
		/// <param name="root_bone">Root bone.</param>
		protected void LoadRootBone( string root_bone )
		{
			// ルートボーンのロード
			Transform bone_origine = Resources.Load<Transform>( root_bone );
			
			if( bone_origine == null )
			{
				// A character cannot be built without its skeleton.
				throw new System.Exception( "必要なルートボーンが見つかりませんでした" );
			}
			
			// 複製しくっつける
			bone_origine = Transform.Instantiate( bone_origine );
			bone_origine.parent = my_transform_;
			// The clone is renamed so it does not keep the "(Clone)" suffix.
			bone_origine.name = kRootBoneName;
			
			root_bone_ = bone_origine;
		}

		/// <summary>
		/// パーツを自身にくっつける
		/// </summary>
		/// <param name="model">Model.</param>
		public override void SetParts( CpModel model )
		{
			if( model == null )
			{
				throw new System.ArgumentNullException( "model" );
			}

			// Parts are bound to the root bone, so names in the model's bone list must exist under
			// it.
			model.SetParent( my_transform_ );

			// モデルをルートボーンにバインドする
			model.BindBone( root_bone_ );
		}


		/// <summary>
		/// ルートボーンの大きさを返す
		/// </summary>
		/// <returns>The root bone scale.</returns>
		public Vector3 GetRootBoneScale()
		{
			return root_bone_.localScale;
		}
		
		/// <summary>
		/// ルートボーンの大きさを増加率で変更する(2倍なら2 4倍ならば4)
		/// </summary>
		/// <param name="rate">Rate.</param>
		public void SetRootBoneScale( float rate )
		{
			// Multiplies the current scale, so calling with 2 twice gives 4 times the start.
			root_bone_.localScale *= rate;
		}
	}
}
