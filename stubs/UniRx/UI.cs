// Stand-in for UniRx's uGUI and UnityEvent extensions (Button.OnClickAsObservable,
// Toggle.OnValueChangedAsObservable, UnityEvent.AsObservable, SubscribeToText): UI events as observables.
using System;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
		{
			return Observable.Create<Unit>(observer =>
			{
				UnityAction handler = () => observer.OnNext(Unit.Default);
				unityEvent.AddListener(handler);
				return Disposable.Create(() => unityEvent.RemoveListener(handler));
			});
		}

		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return button.onClick.AsObservable();
		}

		// Tells the current isOn at subscribing, then each change.
		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
		{
			return Observable.Create<bool>(observer =>
			{
				observer.OnNext(toggle.isOn);
				UnityAction<bool> handler = observer.OnNext;
				toggle.onValueChanged.AddListener(handler);
				return Disposable.Create(() => toggle.onValueChanged.RemoveListener(handler));
			});
		}

		// Writes each value into the text.
		public static IDisposable SubscribeToText(this IObservable<string> source, Text text)
		{
			return source.Subscribe(value => text.text = value);
		}
	}
}
