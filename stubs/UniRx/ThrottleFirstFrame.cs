// Stand-in for UniRx's ThrottleFirstFrame operator: lets a value through, then drops the values
// that follow within the given number of engine frames (UnityEngine.Time.frameCount).
using System;
using UnityEngine;

namespace UniRx
{
	public static class ObservableFrameThrottle
	{
		public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount)
		{
			return Observable.Create<T>(observer =>
			{
				bool open = true;
				int opened_frame = 0;
				return source.Subscribe(x =>
				{
					if (!open && Time.frameCount - opened_frame < frameCount)
					{
						return;
					}
					open = false;
					opened_frame = Time.frameCount;
					observer.OnNext(x);
				}, observer.OnError, observer.OnCompleted);
			});
		}
	}
}
