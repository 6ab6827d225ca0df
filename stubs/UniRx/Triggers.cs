// Stand-in for UniRx.Triggers (OnDestroyAsObservable, UpdateAsObservable): hidden trigger
// components that turn the engine's callbacks into observables.
using System;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx.Triggers
{
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		bool destroyed_;
		Subject<Unit> onDestroy_;

		void OnDestroy()
		{
			destroyed_ = true;
			if (onDestroy_ == null) return;
			onDestroy_.OnNext(Unit.Default);
			onDestroy_.OnCompleted();
		}

		public IObservable<Unit> OnDestroyAsObservable()
		{
			if (destroyed_) return System.Reactive.Linq.Observable.Return(Unit.Default);
			return onDestroy_ ?? (onDestroy_ = new Subject<Unit>());
		}
	}

	public class ObservableUpdateTrigger : MonoBehaviour
	{
		Subject<Unit> update_;

		void Update()
		{
			if (update_ != null) update_.OnNext(Unit.Default);
		}

		void OnDestroy()
		{
			if (update_ != null) update_.OnCompleted();
		}

		public IObservable<Unit> UpdateAsObservable()
		{
			return update_ ?? (update_ = new Subject<Unit>());
		}
	}

	public static class ObservableTriggerExtensions
	{
		static T GetOrAdd<T>(GameObject gameObject) where T : Component
		{
			T trigger = gameObject.GetComponent<T>();
			return trigger != null ? trigger : gameObject.AddComponent<T>();
		}

		public static IObservable<Unit> OnDestroyAsObservable(this Component component)
		{
			if (component == null || component.gameObject == null) return System.Reactive.Linq.Observable.Return(Unit.Default);
			return GetOrAdd<ObservableDestroyTrigger>(component.gameObject).OnDestroyAsObservable();
		}

		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			if (component == null || component.gameObject == null) return System.Reactive.Linq.Observable.Empty<Unit>();
			return GetOrAdd<ObservableUpdateTrigger>(component.gameObject).UpdateAsObservable();
		}
	}
}
