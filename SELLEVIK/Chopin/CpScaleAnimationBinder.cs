using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// </summary>
	public class CpScaleAnimationBinder : MonoBehaviour
	{
		/// <summary>
		/// アニメーション再生中フラグ
		/// true... 再生中。
		/// </summary>
		private bool			is_play_animation_;
	
		/// <summary>
		/// スケール度合い
		/// </summary>
		public Vector3			ScaleRate = Vector3.one;

		/// <summary>
		/// 再生対象のリスト
		/// </summary>
		[SerializeField]
		private List<Transform>		list_target_;

		#region MonoBehavior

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
			// Overwrites the local scale of every target each frame. The IsPlayAnimation flag is
			// not consulted.
			for( int i = 0 ; i < this.list_target_.Count ; ++i )
			{
				var trans = this.list_target_[i];
				trans.localScale = this.ScaleRate;
			}
		}
	
		#endregion
	}
}
