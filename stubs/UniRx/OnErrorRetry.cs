// Stand-in for UniRx's OnErrorRetry operator (used by the game's Photon connect): on an error of
// the given type it calls onError, then subscribes to the source again after the delay (on the
// frames), for at most retryCount subscriptions in all; other errors and the last one go on.
using System;
using System.Reactive.Disposables;

namespace UniRx
{
	public static class ObservableRetryExtensions
	{
		public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount, TimeSpan delay) where TException : Exception
		{
			return Observable.Create<T>(observer =>
			{
				var subscriptions = new CompositeDisposable();
				int attempts = 0;
				Action subscribe = null;
				subscribe = () => subscriptions.Add(source.Subscribe(observer.OnNext, error =>
				{
					var matched = error as TException;
					if (matched == null) { observer.OnError(error); return; }
					onError(matched);
					if (++attempts >= retryCount) { observer.OnError(error); return; }
					subscriptions.Add(Observable.Timer(delay).Subscribe(_ => subscribe()));
				}, observer.OnCompleted));
				subscribe();
				return subscriptions;
			});
		}
	}
}
