/*
 * Each LateUpdate, moves the target transforms' world positions to a point between a "from" and a
 * "to" transform. The point is set per axis by PositionRate, and locked axes keep their current
 * value. Awake picks the endpoint source once. If list_reference_ has entries, the endpoints are
 * taken from that list at the truncated index_move_from_ and index_move_to_. Otherwise
 * transform_from_ and transform_to_ are used, and both must be set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// </summary>
	public class CpTranslateAnimationBinder : MonoBehaviour
	{
		/// <summary>
		/// 変更前
		/// </summary>
		public float index_move_from_ = 0f;
	
		/// <summary>
		/// アニメーション再生中フラグ
		/// true... 再生中。
		/// </summary>
		private bool	is_play_animation_;

		/// <summary>
		/// 座標移動処理から開始までのTransformを登録&再生
		/// </summary>
		[SerializeField]
		private Transform		transform_from_;

		/// <summary>
		/// 移動処理の終了時のTransformを登録&再生
		/// </summary>
		[SerializeField]
		private Transform		transform_to_;

		/// <summary>
		/// 同一GameObject上の登録を利用する
		/// </summary>
		[SerializeField] private List<UnityEngine.Transform>	list_reference_;
		/// <summary>
		/// Decided once in Awake; later changes to list_reference_ do not switch the mode.
		/// </summary>
		private bool			is_reference_able_;

		/// <summary>
		/// X座標をロック
		/// </summary>
		[SerializeField]
		private bool lock_x_move_ = false;

		/// <summary>
		/// Y座標をロック
		/// </summary>
		[SerializeField]
		private bool lock_y_move_ = false;

		/// <summary>
		/// Z座標をロック
		/// </summary>
		[SerializeField]
		private bool lock_z_move_ = false;

		/// <summary>
		/// 移動度合い
		/// </summary>
		public Vector3	PositionRate = Vector3.zero;
	
		/// <summary>
		/// 変更後
		/// </summary>
		public float  index_move_to_ = 1f;
	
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
			this.is_reference_able_ = false;
			// A non-empty list_reference_ turns on index-based endpoints.
			if ((null != this.list_reference_) && ( 0 < this.list_reference_.Count ) )
			{
				this.is_reference_able_ = true;
			}
		}

		/// <summary>
		/// 値を反映する
		/// </summary>
		void LateUpdate()
		{
			// With no target list there is nothing to move.
			if (null == this.list_target_)
			{
				return;
			}
		
			// フラグ有効化時、Transform と Listの
			// どちらかが NULLなら、アニメーション無視
			if (!this.is_reference_able_)
			{
				// Direct mode needs both endpoint transforms; if either is null, the frame is
				// skipped.
				if (null == this.transform_from_)
				{
					return;
				}
				if (null == this.transform_to_)
				{
					return;
				}
			}
		
			// Transformを更新して反映する
			this.LateUpdateTransform();
		}
	

		/// <summary>
		/// Transformの数値を更新して反映する
		/// </summary>
		void LateUpdateTransform()
		{
			// 基準値からの座標差を求める.
			Vector3 pos_from = GetMoveFrom().position;
			Vector3 position_diff = GetMoveTo().position - pos_from;

			// For example, from (0,0,0) to (10,4,0) with a rate of (0.5,0.25,0) gives (5,1,0);
			// rates outside 0 to 1 extrapolate.
			float px = pos_from.x + position_diff.x * this.PositionRate.x;
			float py = pos_from.y + position_diff.y * this.PositionRate.y;
			float pz = pos_from.z + position_diff.z * this.PositionRate.z;

			Vector3 target_position = new Vector3(px, py, pz);
		
			for( int i = 0 ; i < this.list_target_.Count ; ++i )
			{
				var trans = this.list_target_[i];
				Vector3 current_position = trans.position; 
				
				// A locked axis keeps each target's own coordinate, so targets can differ on that
				// axis.
				if (!lock_x_move_)
				{
					current_position.x = target_position.x; 
				}
				if (!lock_y_move_)
				{
					current_position.y = target_position.y; 
				}
				if (!lock_z_move_)
				{
					current_position.z = target_position.z; 
				}

				trans.position = current_position;
			}
		}
	

		/// <summary>
		/// 移動位置補正用情報を取得する
		/// </summary>
		Transform GetMoveFrom()
		{
			if (this.is_reference_able_)
			{
				// The float index is truncated toward zero, so 1.7 selects entry 1.
				return this.list_reference_[(int)this.index_move_from_];
			}
			else
			{
				return this.transform_from_;
			}
		}

		Transform GetMoveTo()
		{
			if (this.is_reference_able_)
			{
				return this.list_reference_[(int)this.index_move_to_];
			}
			else
			{
				return this.transform_to_;
			}
		}
	
		#endregion
	}
}
