using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエスト入力レイヤー.
	/// </summary>
	public class CpQuestInputLayer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// 入力モード.
		/// </summary>
		public enum InputMode
		{
			None,
			Tap,
			Drag
		}

		/// <summary>
		/// 入力モード.
		/// </summary>
		protected InputMode input_mode_ = InputMode.None;

		/// <summary>
		/// 指ID リスト.
		/// </summary>
		protected List<int> list_pointer_id_ = null;

		/// <summary>
		/// ドラッグ開始時の処理.
		/// </summary>
		protected Action<Vector2> BeginDragStart = null;

		/// <summary>
		/// ドラッグ時の処理.
		/// </summary>
		protected Action<Vector2> UpdateDragPosition = null;

		/// <summary>
		/// ドラッグ終了時の処理.
		/// </summary>
		protected Action EndDrag = null;

		/// <summary>
		/// 開始タップ座標.
		/// </summary>
		protected Vector2 start_tap_position_ = Vector2.zero;

		/// <summary>
		/// スクリーン長さを算出済みか.
		/// </summary>
		bool calced_ = false;

		/// <summary>
		/// RayPlane.
		/// </summary>
		private Plane ray_plane_ = new Plane(Vector3.up, Vector3.zero);

		/// <summary>
		/// Awake.
		/// </summary>
		private void Awake()
		{
			// The list is created here, so pointer events and Reset before Awake would find it
			// null; GetPointerCount alone guards against that.
			list_pointer_id_ = new List<int>();
		}

		/// <summary>
		/// ポインタ押し込み.
		/// </summary>
		/// <param name="event_data">イベントデータ.</param>
		public void OnPointerDown(PointerEventData event_data)
		{
			// 指にIDを付ける処理
			this.AddPointer(event_data);

			// Only the first finger down sets Tap mode and the start position; later fingers are
			// counted but change neither.
			int pointer_count = GetPointerCount();
			if (pointer_count == 1)
			{
				// 操作モードの入力確認開始.
				input_mode_ = InputMode.Tap;

				// 現在のTap開始座標を記憶.
				start_tap_position_ = event_data.position;
			}
		}

		/// <summary>
		/// ポインタ離し.
		/// </summary>
		/// <param name="event_data">イベントデータ.</param>
		public void OnPointerUp(PointerEventData event_data)
		{
			// 指IDを削除する処理
			DeletePointer(event_data);

			// EndDrag runs on pointer up, not in OnEndDrag, and only when a drag began. Any finger
			// lifting resets the mode to None, so with two fingers down, lifting one stops drag
			// updates for the other.
			if (input_mode_ == InputMode.Drag && this.EndDrag != null)
			{
				this.EndDrag();
			}

			// 入力モード初期化.
			input_mode_ = InputMode.None;
		}

		/// <summary>
		/// ドラッグ開始.
		/// </summary>
		/// <param name="event_data">イベントデータ.</param>
		public void OnBeginDrag(PointerEventData event_data)
		{
			// 操作モード設定.
			input_mode_ = InputMode.Drag;

			// Drag mode is set whatever the finger count, so a second finger's drag also enters
			// Drag.
			if (this.BeginDragStart != null)
			{
				this.BeginDragStart(new Vector2(event_data.position.x, event_data.position.y));
			}
		}

		/// <summary>
		/// ドラッグ終了.
		/// </summary>
		/// <param name="event_data">イベントデータ.</param>
		public void OnEndDrag(PointerEventData event_data)
		{
		}

		/// <summary>
		/// ドラッグ.
		/// </summary>
		/// <param name="event_data">イベントデータ.</param>
		public void OnDrag(PointerEventData event_data)
		{
			// The two world points computed here are not stored, and calced_ makes this run only
			// once per instance.
			CalcScreenLength();


			// Position updates pass only while in Drag mode, so updates stop after any pointer up
			// until a new drag begins.
			if (input_mode_ == InputMode.Drag && this.UpdateDragPosition != null)
			{
				this.UpdateDragPosition(new Vector2(event_data.position.x, event_data.position.y));
			}

		}
		/// <summary>
		/// Casts the bottom-left and top-left screen corners onto the ground plane on the first
		/// drag.
		/// </summary>
		private void CalcScreenLength()
		{
			if ( !calced_ )
			{
				float screen_h = Screen.height;

				Vector3 worldPos;
				CalcMousePosition(out worldPos, Vector3.zero);
				
				Vector3 worldZeroPt;
				CalcMousePosition(out worldZeroPt, new Vector3(0, screen_h));

				calced_ = true;
			}
		}

		/// <summary>
		/// Intersects a ray from Camera.main through a screen point with the horizontal plane at y
		/// = 0. It returns false and the zero vector when the ray misses, for example when it
		/// points away from the plane.
		/// </summary>
		private bool CalcMousePosition(out Vector3 worldPos, Vector3 mousePostion)
		{
			float enter;
			bool isHit;
			Ray ray = Camera.main.ScreenPointToRay(mousePostion);
			if (ray_plane_.Raycast(ray, out enter))
			{
				worldPos = ray.origin + ray.direction * enter;
				isHit = true;
			}
			else
			{
				worldPos = Vector3.zero;
				isHit = false;
			}
			return isHit;
		}

		/// <summary>
		/// タップからドラッグに移行する距離を取得する.
		/// </summary>
		/// <returns>距離.</returns>
		protected float GetDistanceToDetermineDragging()
		{
			// A fixed threshold in screen units, returned whatever the screen size.
			return 2f;
		}

		/// <summary>
		/// 指IDを追加する.
		/// </summary>
		/// <param name="event_data">イベントデータ.</param>
		private void AddPointer(PointerEventData event_data)
		{
			list_pointer_id_.Add(event_data.pointerId);
		}

		/// <summary>
		/// 指IDを削除する.
		/// </summary>
		/// <param name="event_data">イベントデータ.</param>
		private void DeletePointer(PointerEventData event_data)
		{
			// List.Remove drops only the first matching ID, so an ID added twice needs two pointer
			// ups to clear.
			list_pointer_id_.Remove(event_data.pointerId);
		}

		/// <summary>
		/// 指ID数を取得する.
		/// </summary>
		/// <returns>指ID数.</returns>
		private int GetPointerCount()
		{
			if (list_pointer_id_ == null)
			{
				return 0;
			}
			return list_pointer_id_.Count;
		}

		/// <summary>
		/// リセット.
		/// </summary>
		public void Reset()
		{
			input_mode_ = InputMode.None;
			list_pointer_id_.Clear();
		}

		/// <summary>
		/// 処理を設定する.
		/// </summary>
		/// <param name="ac_start">ドラッグ開始時の処理.</param>
		/// <param name="ac_update">ドラッグする間の処理.</param>
		/// <param name="ac_end">ドラッグ終了時の処理.</param>
		public void SetAction(Action<Vector2> ac_start, Action<Vector2> ac_update, Action ac_end)
		{
			this.BeginDragStart = ac_start;
			this.UpdateDragPosition = ac_update;
			this.EndDrag = ac_end;
		}
	}
}
