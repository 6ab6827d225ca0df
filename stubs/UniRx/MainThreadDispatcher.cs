// Stand-in for UniRx's MainThreadDispatcher: a hidden MonoBehaviour whose Update (run by the
// engine's frame loop) steps the frame-driven observables, and which runs their coroutines.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
	public sealed class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance_;
		readonly List<Func<bool>> steps_ = new List<Func<bool>>();

		public static MainThreadDispatcher Instance
		{
			get
			{
				if (instance_ == null)
				{
					var host = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(host);
					instance_ = host.AddComponent<MainThreadDispatcher>();
				}
				return instance_;
			}
		}

		// step runs once each frame from the next Update on, until it returns true or is disposed.
		public static IDisposable OnUpdate(Func<bool> step)
		{
			MainThreadDispatcher dispatcher = Instance;
			dispatcher.steps_.Add(step);
			return Disposable.Create(() => dispatcher.steps_.Remove(step));
		}

		void Update()
		{
			foreach (Func<bool> step in steps_.ToArray())
			{
				if (steps_.Contains(step) && step()) steps_.Remove(step);
			}
		}
	}
}
