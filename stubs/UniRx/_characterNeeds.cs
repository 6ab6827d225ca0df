// Stand-in for UniRx: Scan, and the drag triggers (OnBeginDragAsObservable, OnEndDragAsObservable)
// that turn the event system's drag callbacks into observables.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx
{
	public static class ScanExtensions
	{
		public static IObservable<TSource> Scan<TSource>(this IObservable<TSource> source, Func<TSource, TSource, TSource> accumulator)
		{
			return System.Reactive.Linq.Observable.Scan(source, accumulator);
		}
	}
}

namespace UniRx.Triggers
{
	/// <summary>
	/// There is no OnDestroy here, so the drag subjects never complete when the object is
	/// destroyed, while UniRx's drag triggers complete their streams on destroy.
	/// </summary>
	public class ObservableBeginDragTrigger : MonoBehaviour, IBeginDragHandler
	{
		readonly Subject<PointerEventData> onBeginDrag_ = new Subject<PointerEventData>();
		public void OnBeginDrag(PointerEventData eventData) { onBeginDrag_.OnNext(eventData); }
		public IObservable<PointerEventData> OnBeginDragAsObservable() { return onBeginDrag_; }
	}

	public class ObservableEndDragTrigger : MonoBehaviour, IEndDragHandler
	{
		readonly Subject<PointerEventData> onEndDrag_ = new Subject<PointerEventData>();
		public void OnEndDrag(PointerEventData eventData) { onEndDrag_.OnNext(eventData); }
		public IObservable<PointerEventData> OnEndDragAsObservable() { return onEndDrag_; }
	}

	public static class ObservableDragTriggerExtensions
	{
		static T GetOrAdd<T>(GameObject gameObject) where T : Component
		{
			T trigger = gameObject.GetComponent<T>();
			return trigger != null ? trigger : gameObject.AddComponent<T>();
		}

		public static IObservable<PointerEventData> OnBeginDragAsObservable(this Component component)
		{
			return GetOrAdd<ObservableBeginDragTrigger>(component.gameObject).OnBeginDragAsObservable();
		}

		public static IObservable<PointerEventData> OnEndDragAsObservable(this Component component)
		{
			return GetOrAdd<ObservableEndDragTrigger>(component.gameObject).OnEndDragAsObservable();
		}
	}
}
