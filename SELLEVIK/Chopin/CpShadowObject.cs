///
/// CpShadowObject.cs
///
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// Cp shadow object.
	/// </summary>
	public class CpShadowObject : MonoBehaviour {
		/// <summary>
		/// 使用する影の種類
		/// </summary>
		public enum ShadowType 
		{
			/// <summary>
			/// 遊び
			/// </summary>
			Free,
			/// <summary>
			/// 最大半径
			/// </summary>
			MaxRadius,
			/// <summary>
			/// 最小半径
			/// </summary>
			MinRadius,
			/// <summary>
			/// 距離半径
			/// </summary>
			LenRadius
		}
		
		/// <summary>
		/// バウンディングボックスの計算方法
		/// </summary>
		public enum CalcType
		{
			/// <summary>
			/// 共通
			/// </summary>
			Shared,
			/// <summary>
			/// ローカル
			/// </summary>
			Local,
			/// <summary>
			/// バウンディング
			/// </summary>
			Bound,
			/// <summary>
			/// 最大
			/// </summary>
			Max
		}
		
		/// <summary>
		/// 影オブジェクトの参照トランスフォーム
		/// </summary>
		[SerializeField]
		private Transform shadow_object_;
		
		/// <summary>
		/// 影の種類
		/// </summary>
		[SerializeField]
		private ShadowType shadow_type_;
		
		/// <summary>
		/// 計算タイプ
		/// </summary>
		[SerializeField]
		private CalcType shadow_calc_ = CalcType.Local;
		
		/// <summary>
		/// サイズレート
		/// </summary>
		[SerializeField]
		private float size_rate_ = 0.5f;
		
		/// <summary>
		/// 位置補正
		/// </summary>
		[SerializeField]
		private float offset_y_ = 0.03f;
		
		/// <summary>
		/// シャドウターゲット
		/// </summary>
		[SerializeField]
		private Transform target_;
		
		/// <summary>
		/// アタッチルート
		/// </summary>
		[SerializeField]
		private Transform attach_root_;
		
		/// <summary>
		/// バウンディングボックスの中心位置
		/// </summary>
		private Vector3 bounding_box_center_;

		/// <summary>
		/// バウンディングボックスのサイズ
		/// </summary>
		private Vector3 bounding_box_size_;
		
		/// <summary>
		/// 影の種類を設定するためのプロパティ
		/// </summary>
		public ShadowType SetShadowType
		{
			// Write-only. CalcLen reads shadow_type_, so the new type only affects the shadow size
			// at the next SetShadow call.
			set 
			{
				shadow_type_ = value;
			}
		}
		
		/// <summary>
		/// 計算種類をセットするためのプロパティ
		/// </summary>
		public CalcType SetCalcType
		{
			// Like SetShadowType, this only takes effect when SetShadow next calls CalcShadowST.
			set 
			{
				shadow_calc_ = value;
			}
		}
		
		/// <summary>
		/// 位置補正のGetter・Setter
		/// </summary>
		public float OffsetY
		{
			get { return offset_y_; }
			set { offset_y_ = value; }
		}
		
		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			// Unity also calls a method named Reset from the editor. It only hides the shadow
			// object; target_ and attach_root_ are kept, and LateUpdate keeps positioning the
			// hidden object.
			if( shadow_object_ != null )
			{
				shadow_object_.gameObject.SetActive( false );
			}
		}
		
		/// <summary>
		/// シャドウオブジェクトの生成をを行う
		/// </summary>
		/// <param name="model_transform">影を生成するモデルのトランスフォーム</param>
		/// <param name="root_">ルートとなるトランスフォーム</param>
		public void SetShadow( Transform model_transform, Transform root_ = null )
		{
			if( shadow_object_ == null )
			{
				// With no shadow object, nothing is changed; target_ keeps its previous value.
				return;
			}
			
			// シャドウの生成
			shadow_object_.gameObject.SetActive( true );
			
			// ターゲットの設定
			target_ = model_transform;
			
			// モデルに対する影のスケールの計算
			var scale = Vector3.zero;
			// The returned centre position is discarded; only the out scale is used.
			CalcShadowST( model_transform, out scale );
			
			// オブジェの設定
			shadow_object_.transform.localPosition	= new Vector3( 0, offset_y_, 0 );
			// The y of the scale is 1 × size_rate_ × lossyScale.x, not a fixed 1. For example,
			// rate 0.5 and lossy scale 2 give y = 1.
			shadow_object_.transform.localScale		= scale;
			
			// ルートの設定
			if( root_ == null )
			{
				// Without an explicit root, the shadow follows a descendant named "Chest_M". If
				// none is found, the check below falls back to the model itself.
				attach_root_ = model_transform.FindTransform( "Chest_M" );
			}
			else
			{
				attach_root_ = root_;
			}
			if( attach_root_ == null )
			{
				attach_root_ = model_transform;
			}
			
		}
		
		/// <summary>
		/// 大きさの調整
		/// </summary>
		/// <param name="scale_x">Scale x.</param>
		/// <param name="scale_z">Scale z.</param>
		public void SetScale( float scale_x, float scale_z )
		{
			// Unlike SetShadow, this keeps the y scale at exactly 1 and ignores size_rate_ and
			// lossy scale.
			shadow_object_.transform.localScale = new Vector3( scale_x, 1f, scale_z );
		}
		
		/// <summary>
		/// 影の計算
		/// </summary>
		/// <returns>The shadow st.</returns>
		/// <param name="target">Target.</param>
		/// <param name="len">Len.</param>
		private Vector3 CalcShadowST( Transform target, out Vector3 len )
		{
			// Inactive skinned renderers are included, so hidden parts of the model still widen
			// the shadow.
			var target_renderers = target.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			
			// aabbの判定
			var center			= Vector3.zero;
			var extents			= Vector3.zero;
			var pos				= Vector3.zero;
			
			// 計算のために取得中
			var xmax			= 0f;
			// These seeds are replaced by the first renderer with non-zero extents. If there is
			// none, xlen and zlen become -9999, and for Free, MaxRadius and MinRadius the clamp
			// below turns the result into 0.
			var xmin			= 9999f;
			var zmax			= 0f;
			var zmin			= 9999f;
			var first			= true;
			
			// カウント
			var skip_count		= 0;
			
			foreach( var renderer in target_renderers )
			{
				// 計算方法
				if( shadow_calc_ == CalcType.Shared )
				{
					// Shared uses mesh-space bounds and Bound uses the renderer's localBounds.
					// Local and Max both fall to the else branch, which uses world-space
					// renderer.bounds.
					center	= renderer.sharedMesh.bounds.center;
					extents	= renderer.sharedMesh.bounds.extents;
				}
				else if( shadow_calc_ == CalcType.Bound ) 
				{
					center	= renderer.localBounds.center;
					extents	= renderer.localBounds.extents;
				}
				else 
				{
					center	= renderer.bounds.center;
					extents	= renderer.bounds.extents;
					
				}
				
				// After the loop these hold only the last renderer's box, which is what
				// OnDrawGizmos draws.
				bounding_box_center_ = center;
				bounding_box_size_ = extents;
				
				// 加算
				pos += center;
				
				// A zero-extent renderer still adds its centre to pos, but it is left out of both
				// the x/z range and the divisor count.
				if ( extents == Vector3.zero )
				{
					skip_count += 1;
				}
				else 
				{
					if( first  ) 
					{
						xmax = ( center.x + extents.x );
						xmin = ( center.x - extents.x );
						zmax = ( center.z + extents.z );
						zmin = ( center.z - extents.z );
						first = false;
					}
					else
					{
						xmax = Mathf.Max( xmax, center.x + extents.x );
						xmin = Mathf.Min( xmin, center.x - extents.x );
						zmax = Mathf.Max( zmax, center.z + extents.z );
						zmin = Mathf.Min( zmin, center.z - extents.z );
					}
				}
			}

			// 影のサイズを算出
			len = CalcLen( xmax, xmin, zmax, zmin );

			// Example: an x width of 1.2 with size_rate_ 0.5 and lossy scale 1 gives 0.6.
			len = len * ( size_rate_ * target.lossyScale.x );
			
			len.x = Mathf.Max( 0, len.x );
			len.y = Mathf.Max( 0, len.y );
			len.z = Mathf.Max( 0, len.z );

			var count = target_renderers.Length - skip_count;	
			
			// 出力位置を調整
			pos /= ( count == 0 ) ? 1 : count;
			pos.y = 0.1f;
			return pos;
		}
		
		/// <summary>
		/// 長さの算出
		/// </summary>
		/// <returns>The len.</returns>
		/// <param name="xmax">Xmax.</param>
		/// <param name="xmin">Xmin.</param>
		/// <param name="zmax">Zmax.</param>
		/// <param name="zmin">Zmin.</param>
		private Vector3 CalcLen( float xmax, float xmin, float zmax, float zmin  )
		{
			var pos = Vector3.zero;
			
			// Example with xlen 0.8 and zlen 0.4: Free gives (0.8, 1, 0.4), MaxRadius 0.8 on both
			// axes, MinRadius 0.4, and LenRadius √(0.64 + 0.16) ≈ 0.894.
			var xlen = xmax - xmin;
			var zlen = zmax - zmin;
			
			var maxLen = Mathf.Max( xlen, zlen );
			var minLen = Mathf.Min( xlen, zlen );
			
			pos.y = 1.0f;
			if( shadow_type_ == ShadowType.Free ) 
			{
				pos.x = ( xmax - xmin );
				pos.z = ( zmax - zmin );
			}
			else if( shadow_type_ == ShadowType.MaxRadius ) 
			{
				pos.x = maxLen;
				pos.z = maxLen;
			}
			else if( shadow_type_ == ShadowType.MinRadius ) 
			{
				pos.x = minLen;
				pos.z = minLen;
			}
			else 
			{
				var vec = new Vector2( xmax - xmin, zmax - zmin );
				pos.x = vec.magnitude;
				pos.z = vec.magnitude;
			}
			return pos;
		}
		
		/// <summary>
		/// 影の参照先を更新
		/// </summary>
		public void UpdateShadowSetting()
		{
			// SetShadow replaces target_ with the first CpModel's transform, so later calls search
			// beneath that model rather than the original target.
			if( target_ == null )
			{
				return;
			}
			
			// Rootを参照して同期されるようにする
			var target_models = target_.GetComponentsInChildren<CpModel>(true);
			if( target_models == null || target_models.Length == 0 )
			{
				return;
			}
			
			if( target_models[ 0 ] == null )
			{
				return;
			}
			
			// ターゲットのアタッチ先を参照するように変更
			var root = target_.GetComponent<CpShadowAttachRoot>();
			// CpShadowAttachRoot is looked for only on target_ itself, not its children. A null
			// AttachRoot takes the same "Chest_M" lookup path as passing null.
			if( root != null )
			{
				SetShadow( target_models[ 0 ].transform, root.AttachRoot );
			}
			else 
			{
				SetShadow( target_models[ 0 ].transform, null );
			}
		}

		/// <summary>
		/// 影の移動は遅延で更新
		/// </summary>
		public void LateUpdate()
		{
			if( shadow_object_ == null || attach_root_ == null || target_ == null )
			{
				return;
			}
			
			// x and z follow the attach root, y follows the target plus offset_y_, and the
			// rotation copies the target. The shadow therefore tracks the chest horizontally while
			// staying at the target's height.
			var pos = target_.position;
			var root_pos = attach_root_.position;
			pos.x = root_pos.x;
			pos.y = offset_y_ + pos.y;
			pos.z = root_pos.z;
			
			shadow_object_.transform.position = pos;
			shadow_object_.transform.rotation = target_.transform.rotation;
		}
		
		/// <summary>
		///  OnDrawGizmos
		/// </summary>
		public void OnDrawGizmos()
		{
			Gizmos.color = Color.yellow;
			if( target_ != null )
			{
				Gizmos.DrawWireCube( bounding_box_center_ + target_.position, bounding_box_size_ );
			}
			else 
			{
				Gizmos.DrawWireCube( bounding_box_center_, bounding_box_size_ );
			}
		}
	}
}
