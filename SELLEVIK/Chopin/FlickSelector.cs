/*
 * Shows one page of a list at a time and turns horizontal drags or direct calls into page moves.
 * Every move goes through SetIndex, which activates the chosen page, deactivates the rest and
 * publishes the index. Create sets the options, and Setup must supply the pages before any move
 * has an effect.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Pages of a status view shown one at a time: a horizontal flick or NextIndex / PrevIndex
	/// moves to the next or previous page, and OnChangeIndex tells the new index.
	/// </summary>
	public class FlickSelector : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		readonly Subject<int> on_change_index_ = new Subject<int>();
		public IObservable<int> OnChangeIndex { get { return on_change_index_; } }

		List<RectTransform> pages_ = new List<RectTransform>();
		bool is_loop_ = true;
		float flick_distance_ = 50.0f;
		bool scroll_lock_;
		Vector2 drag_start_;

		public int CurrentIndex { get; private set; }

		/// <summary>
		/// Sets the loop and flick options on the parent's selector component; the pages come later
		/// through Setup.
		/// </summary>
		public static FlickSelector Create( GameObject parent, bool is_loop = true, float flick_distance = 50.0f )
		{
			var selector = parent.GetOrAddComponent<FlickSelector>();
			selector.is_loop_ = is_loop;
			selector.flick_distance_ = flick_distance;
			return selector;
		}

		public void Setup( List<RectTransform> pages, int index )
		{
			pages_ = pages;
			SetIndex( index );
		}

		public void NextIndex() { SetIndex( CurrentIndex + 1 ); }
		public void PrevIndex() { SetIndex( CurrentIndex - 1 ); }
		public void LockScroll() { scroll_lock_ = true; }
		public void UnLockScroll() { scroll_lock_ = false; }

		/// <summary>
		/// Looping wraps by modulo, so with 3 pages an index of -1 becomes (-1 % 3 + 3) % 3 = 2.
		/// Without looping the index is clamped, so 3 stays at 2 and the event is still sent. With
		/// no pages nothing changes and no event is sent.
		/// </summary>
		void SetIndex( int index )
		{
			int count = pages_.Count;
			if( count <= 0 ) { return; }
			index = is_loop_ ? ( index % count + count ) % count : Mathf.Clamp( index, 0, count - 1 );
			for( int i = 0; i < count; ++i ) { pages_[ i ].gameObject.SetActive( i == index ); }
			CurrentIndex = index;
			on_change_index_.OnNext( index );
		}

		public void OnBeginDrag( PointerEventData event_data ) { drag_start_ = event_data.position; }

		/// <summary>
		/// A left drag (negative dx) goes to the next page, and drags of flick_distance or less are
		/// ignored. The lock stops only flicks, not NextIndex or PrevIndex.
		/// </summary>
		public void OnEndDrag( PointerEventData event_data )
		{
			if( scroll_lock_ ) { return; }
			float dx = event_data.position.x - drag_start_.x;
			if( Mathf.Abs( dx ) <= flick_distance_ ) { return; }
			if( dx < 0 ) { NextIndex(); } else { PrevIndex(); }
		}
	}
}
