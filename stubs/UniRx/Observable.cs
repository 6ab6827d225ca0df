// Stand-in for UniRx's Observable factories and operators and its Subscribe / AddTo extensions.
// The operators hand on to System.Reactive; the time and frame factories (EveryUpdate, Timer,
// Interval, Delay, NextFrame, FromCoroutine, ObserveEveryValueChanged) run on the engine's frames
// through MainThreadDispatcher, with time from UnityEngine.Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public enum FrameCountType { Update, FixedUpdate, EndOfFrame }

	public static class Observable
	{
		public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }

		// Emits 0, 1, 2 ... once each frame.
		public static IObservable<long> EveryUpdate()
		{
			return Create<long>(observer =>
			{
				long count = 0;
				return MainThreadDispatcher.OnUpdate(() => { observer.OnNext(count++); return false; });
			});
		}

		public static IObservable<Unit> NextFrame()
		{
			return Create<Unit>(observer => MainThreadDispatcher.OnUpdate(() =>
			{
				observer.OnNext(Unit.Default);
				observer.OnCompleted();
				return true;
			}));
		}

		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return Create<long>(observer =>
			{
				float end = Time.time + (float)dueTime.TotalSeconds;
				return MainThreadDispatcher.OnUpdate(() =>
				{
					if (Time.time < end) return false;
					observer.OnNext(0);
					observer.OnCompleted();
					return true;
				});
			});
		}

		public static IObservable<long> Interval(TimeSpan period)
		{
			return Create<long>(observer =>
			{
				float next = Time.time + (float)period.TotalSeconds;
				long count = 0;
				return MainThreadDispatcher.OnUpdate(() =>
				{
					if (Time.time < next) return false;
					next += (float)period.TotalSeconds;
					observer.OnNext(count++);
					return false;
				});
			});
		}

		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
		{
			return Create<T>(observer =>
			{
				MainThreadDispatcher dispatcher = MainThreadDispatcher.Instance;
				Coroutine running = dispatcher.StartCoroutine(coroutine(observer));
				return Disposable.Create(() => { if (dispatcher != null && running != null) dispatcher.StopCoroutine(running); });
			});
		}

		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
		{
			return FromCoroutine<Unit>(observer => RunThenComplete(coroutine(), observer));
		}

		static IEnumerator RunThenComplete(IEnumerator routine, IObserver<Unit> observer)
		{
			yield return routine;
			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		public static IObservable<T> Merge<T>(params IObservable<T>[] sources) { return Rx.Merge(sources); }

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) { return Rx.Select(source, selector); }
		public static IObservable<T> First<T>(this IObservable<T> source) { return Rx.FirstAsync(source); }
		public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.FirstAsync(source, predicate); }
		public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source) { return Rx.FirstOrDefaultAsync(source); }
		public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.FirstOrDefaultAsync(source, predicate); }
		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return Rx.Skip(source, count); }
		public static IObservable<T> TakeUntil<T, O>(this IObservable<T> source, IObservable<O> other) { return Rx.TakeUntil(source, other); }
		public static IObservable<T> Retry<T>(this IObservable<T> source, int retryCount) { return Rx.Retry(source, retryCount); }
		public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Rx.AsObservable(source); }
		public static IObservable<R> Cast<T, R>(this IObservable<T> source, R witness) { return Rx.Select(source, x => (R)(object)x); }
		public static IConnectableObservable<T> PublishLast<T>(this IObservable<T> source) { return new ConnectableObservable<T>(Rx.PublishLast(source)); }

		// Each value and the completion come dueTime later, on the frames.
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Create<T>(observer =>
			{
				var later = new CompositeDisposable();
				later.Add(source.Subscribe(
					x => later.Add(Timer(dueTime).Subscribe(_ => observer.OnNext(x))),
					observer.OnError,
					() => later.Add(Timer(dueTime).Subscribe(_ => observer.OnCompleted()))));
				return later;
			});
		}

		// Tells the value at subscribing, then each change, checked once a frame; ends when the
		// source is a destroyed engine object.
		public static IObservable<P> ObserveEveryValueChanged<S, P>(this S source, Func<S, P> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where S : class
		{
			return Create<P>(observer =>
			{
				P last = propertySelector(source);
				observer.OnNext(last);
				// Both frameCountType and fastDestroyCheck are ignored here, so every check runs
				// from the dispatcher's Update, while UniRx checks in the chosen loop (Update,
				// FixedUpdate or end of frame). A source that is not an engine object is held
				// strongly and never ends the stream. UniRx holds such a source weakly and
				// completes once it is collected.
				return MainThreadDispatcher.OnUpdate(() =>
				{
					if (source is UnityEngine.Object engineObject && engineObject == null)
					{
						observer.OnCompleted();
						return true;
					}
					P current = propertySelector(source);
					if (!EqualityComparer<P>.Default.Equals(last, current))
					{
						last = current;
						observer.OnNext(current);
					}
					return false;
				});
			});
		}

		// Subscribes now; the enumerator ends when the source ends, giving its last value to onResult.
		public static IEnumerator StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult = null, Action<Exception> onError = null)
		{
			bool done = false, hasValue = false;
			T last = default(T);
			source.Subscribe(x => { hasValue = true; last = x; }, e => { done = true; if (onError != null) onError(e); }, () =>
			{
				done = true;
				if (hasValue && onResult != null) onResult(last);
			});
			while (!done) yield return null;
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source) { return System.ObservableExtensions.Subscribe(source); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return System.ObservableExtensions.Subscribe(source, onNext); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) { return System.ObservableExtensions.Subscribe(source, onNext, onError); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) { return System.ObservableExtensions.Subscribe(source, onNext, onCompleted); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) { return System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted); }
	}

	public static class DisposableExtensions
	{
		// Disposed when the game object is destroyed (at once when there is none).
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			Triggers.ObservableTriggerExtensions.OnDestroyAsObservable(gameObject.transform).Subscribe(_ => disposable.Dispose());
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			return AddTo(disposable, component == null ? null : component.gameObject);
		}
	}
}
