/*
 * Receives UI drop events and forwards the target and the dragged object to OnDropEvent, leaving
 * all placement logic to subscribers. SlotId and Mode tell those subscribers whether this object
 * is a numbered favourite slot or a cell in the emotion list.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ドロップを取り扱うコンポーネント
	/// </summary>
	public class ChatEmoDropComponent : MonoBehaviour,
		IDropHandler, IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>
		/// 動作指定
		/// </summary>
		public enum ComponentMode
		{
			Favorite,
			List,
		}

		/// <summary>
		/// Favourite slots get 1-based ids from their child index; list cells are given 0.
		/// </summary>
		public int SlotId;

		[SerializeField]
		private ComponentMode mode_;

		/// <summary>
		/// Subscribers receive this component's GameObject first and the dragged GameObject second.
		/// </summary>
		public Action<GameObject, GameObject> OnDropEvent;

		public ComponentMode Mode
		{
			get{ return this.mode_; }
			set{ this.mode_ = value; }
		}

		/// <summary>
		/// ドロップしたときの処理
		/// </summary>
		/// <param name="eventData"></param>
		public void OnDrop(PointerEventData eventData)
		{
			// pointerDrag is the object the pointer is dragging, which is the cell being moved.
			GameObject drop = eventData.pointerDrag;
			if (this.OnDropEvent != null)
			{
				this.OnDropEvent(gameObject, drop);
			}
		}

		/// <summary>
		/// 別のボタンの時に出力
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (eventData.pointerDrag == null)
			{
				return;
			}
		}

		/// <summary>
		/// 別のボタンを離れた時に出力
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerExit(PointerEventData eventData)
		{
			if (eventData.pointerDrag == null)
			{
				return;
			}
		}

		/// <summary>
		/// 通常のリリース時に出力
		/// </summary>
		/// <param name="eventData"></param>
		public void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.pointerDrag == null)
			{
				return;
			}
		}
	}
}
