/*
 * Shows one user row in the direct-chat user list. Layout pulls the name, follow state, online
 * state and last-remark date for the row index from the controller and pushes them into the
 * serialized binder. It then requests a thumbnail, and the result is applied only if the cell
 * still shows that row. A tap raises OnTapCell with the row index.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// セルのビュー.
	/// </summary>
	public class CpChatDirectUserListCell : CpTableViewCell
	{
		public const int kNotSetting = -1;

		//==============================================================
		// Public Method
		//==============================================================
		public int Index
		{
			get{ return index_; }
			set{ index_ = value; }
		}

		public static CpChatDirectUserListCell AddComponentTo(GameObject target)
		{
			return target.AddComponent<CpChatDirectUserListCell>();
		}

		public override void Layout()
		{
			cell_binder_.SetUserName( controller_.GetUserName(index_) );
			cell_binder_.SetFollowState( controller_.GetFollowState(index_) );
			cell_binder_.SetOnlineState( controller_.IsOnline(index_) );
			cell_binder_.SetLastRemarkDate( controller_.GetLastRemarkDate(index_) );
			// Cells are reused for other rows, so the index at request time is kept. If index_
			// changed before the callback, the late sprite belongs to another row and is dropped.
			int requested_index = index_;
			controller_.RequestThumbnail( index_, ( sprite, user_data ) =>
			{
				if( requested_index == index_ )
				{
					OnComplete_ThumbnailJobIcon( sprite, user_data );
				}
			} );
		}
		private void OnComplete_ThumbnailJobIcon( Sprite sprite, object user_data )
		{
			// A hidden cell (inactive GameObject) does not take the sprite.
			if( this.gameObject.activeSelf )
			{
				cell_binder_.SetJobicon( sprite );
			}
		}

		public void OnClick_Icon()
		{
			if( null != OnTapCell )
			{
				OnTapCell(index_);
			}
		}

		public event Action<int> OnTapCell;
		public CpChatDirectUserListController Controller{ set{ controller_ = value; } }

		/// <summary>
		/// Holds the display row, not the data position; the controller translates it through its
		/// sort list.
		/// </summary>
		protected int index_ = -1;
		private CpChatDirectUserListController controller_;
		[SerializeField]
		private CpDirectUserCellBinder cell_binder_;
	}
}
