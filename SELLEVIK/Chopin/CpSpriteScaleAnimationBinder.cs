using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpSpriteScaleAnimationBinder : MonoBehaviour
	{
		/// <summary>
		/// アニメーション再生中フラグ
		/// true... 再生中。
		/// </summary>
		private bool			is_play_animation_;
	
		/// <summary>
		/// スケール基準値
		/// </summary>
		private Vector3			scale_from_ = Vector3.zero;
	
		/// <summary>
		/// スケール終了値
		/// </summary>
		private Vector3			scale_to_ = Vector3.one;
	
		/// <summary>
		/// スケール度合い
		/// </summary>
		public Vector3			ScaleRate = Vector3.one;

		/// <summary>
		/// 直前アニメーションで反映した値
		/// </summary>
		private Vector3			last_update_scale_ = Vector3.zero;
	
		/// <summary>
		/// 再生対象のリスト
		/// </summary>
		[SerializeField]
		private List<UnityEngine.UI.Image> list_target_;


		#region MonoBehavior

		/// <summary>
		/// 外部脚本から基準値を変更する
		/// </summary>
		public void SetBaseScale(Vector3 scale_from, Vector3 scale_to)
		{
			this.scale_from_ = scale_from;
			this.scale_to_ = scale_to;
		}

		/// <summary>
		/// 最後に反映した値を参照する
		/// </summary>
		public Vector3 LastAttachedScale
		{
			get {return this.last_update_scale_;}
		}

		/// <summary>
		/// アニメーション再生中フラグ
		/// true:再生中
		/// </summary>
		public bool	IsPlayAnimation
		{
			set{this.is_play_animation_ = value;}
			get{return this.is_play_animation_;}
		}
	
		/// <summary>
		/// 初期化.
		/// </summary>
		void Awake()
		{
		}
	
		/// <summary>
		/// 値を反映する
		/// </summary>
		void LateUpdate()
		{
			if (null == this.list_target_)
			{
				return;
			}
		
			// スケールを更新して反映する
			this.LateUpdateScale();
		}
	
		/// <summary>
		/// スケールの数値を更新して反映する
		/// </summary>
		void LateUpdateScale()
		{
			// 基準値からのスケール差を求める.
			this.last_update_scale_ = this.scale_to_ - this.scale_from_;
			this.last_update_scale_.x = this.scale_from_.x + this.last_update_scale_.x * this.ScaleRate.x;
			this.last_update_scale_.y = this.scale_from_.y + this.last_update_scale_.y * this.ScaleRate.y;
			this.last_update_scale_.z = this.scale_from_.z + this.last_update_scale_.z * this.ScaleRate.z;
			foreach (UnityEngine.UI.Image image in this.list_target_)
			{
				image.transform.localScale = this.last_update_scale_;
			}
		}
	
		#endregion
	}
}
