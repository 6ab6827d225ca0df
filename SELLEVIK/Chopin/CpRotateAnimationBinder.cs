using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// </summary>
	public class CpRotateAnimationBinder : MonoBehaviour
	{
		/// <summary>
		/// アニメーション再生中フラグ
		/// true... 再生中。
		/// </summary>
		private bool	is_play_animation_;

		/// <summary>
		/// 値が適用される角度
		/// </summary>
		public Vector3	RotateAngle = Vector3.zero;

		/// <summary>
		/// 再生対象のリスト
		/// </summary>
		[SerializeField]
		private List<Transform>		list_target_;

		#region MonoBehavior

		/// <summary>
		/// アニメーション再生中フラグ
		/// true... 再生中。
		/// </summary>
		public bool	IsPlayAnimation
		{
			set{this.is_play_animation_ = value;}
			get{return this.is_play_animation_;}
		}

		/// <summary>
		/// 初期化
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
		
			this.LateUpdateRotate();
		}

		/// <summary>
		/// 回転用の値を反映する
		/// </summary>
		void LateUpdateRotate()
		{
			// Applied every frame regardless of IsPlayAnimation, replacing each target's local
			// rotation.
			Quaternion rot = Quaternion.Euler(this.RotateAngle.x, this.RotateAngle.y, this.RotateAngle.z);
			for( int i = 0 ; i < this.list_target_.Count ; ++i )
			{
				var trans = this.list_target_[i];
				trans.localRotation = rot;
			}
		}
		#endregion
	}
}
