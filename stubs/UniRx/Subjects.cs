// Stand-in for UniRx's subjects and reactive values (Unit, Subject, ReactiveProperty,
// ReactiveCollection, IConnectableObservable), handing the observer bookkeeping to System.Reactive.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rx = System.Reactive.Subjects;

namespace UniRx
{
	public struct Unit : IEquatable<Unit>
	{
		public static readonly Unit Default = new Unit();
		public bool Equals(Unit other) { return true; }
		public override bool Equals(object obj) { return obj is Unit; }
		public override int GetHashCode() { return 0; }
		public override string ToString() { return "()"; }
	}

	public interface ISubject<T> : IObserver<T>, IObservable<T> {}

	public interface IConnectableObservable<T> : IObservable<T>
	{
		IDisposable Connect();
	}

	sealed class ConnectableObservable<T> : IConnectableObservable<T>
	{
		readonly Rx.IConnectableObservable<T> inner_;
		public ConnectableObservable(Rx.IConnectableObservable<T> inner) { inner_ = inner; }
		public IDisposable Connect() { return inner_.Connect(); }
		public IDisposable Subscribe(IObserver<T> observer) { return inner_.Subscribe(observer); }
	}

	public class Subject<T> : ISubject<T>, IDisposable
	{
		readonly Rx.Subject<T> inner_ = new Rx.Subject<T>();
		public bool HasObservers { get { return inner_.HasObservers; } }
		public void OnNext(T value) { inner_.OnNext(value); }
		public void OnError(Exception error) { inner_.OnError(error); }
		public void OnCompleted() { inner_.OnCompleted(); }
		public IDisposable Subscribe(IObserver<T> observer) { return inner_.Subscribe(observer); }
		public void Dispose() { inner_.Dispose(); }
	}

	// A value that tells its subscribers its current value on subscribing and each new value after.
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		readonly Rx.BehaviorSubject<T> inner_;

		public ReactiveProperty() : this(default(T)) {}
		public ReactiveProperty(T initialValue) { inner_ = new Rx.BehaviorSubject<T>(initialValue); }

		public T Value
		{
			get { return inner_.Value; }
			set { if (!EqualityComparer<T>.Default.Equals(inner_.Value, value)) inner_.OnNext(value); }
		}

		public void SetValueAndForceNotify(T value) { inner_.OnNext(value); }

		public IDisposable Subscribe(IObserver<T> observer) { return inner_.Subscribe(observer); }
		public void Dispose() { inner_.OnCompleted(); inner_.Dispose(); }
		public override string ToString() { return Value == null ? "(null)" : Value.ToString(); }
	}

	public struct CollectionAddEvent<T>
	{
		public int Index { get; private set; }
		public T Value { get; private set; }
		public CollectionAddEvent(int index, T value) : this() { Index = index; Value = value; }
	}

	public struct CollectionRemoveEvent<T>
	{
		public int Index { get; private set; }
		public T Value { get; private set; }
		public CollectionRemoveEvent(int index, T value) : this() { Index = index; Value = value; }
	}

	/// <summary>
	/// Only adding, inserting and removing tell subscribers here. Clear and setting an item through
	/// the indexer go to Collection&lt;T&gt; unchanged and raise nothing, while UniRx's collection
	/// raises reset and replace events for them.
	/// </summary>
	public class ReactiveCollection<T> : Collection<T>, IDisposable
	{
		readonly Subject<CollectionAddEvent<T>> add_ = new Subject<CollectionAddEvent<T>>();
		readonly Subject<CollectionRemoveEvent<T>> remove_ = new Subject<CollectionRemoveEvent<T>>();

		public ReactiveCollection() {}
		public ReactiveCollection(IEnumerable<T> items) { foreach (T item in items) Add(item); }

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			add_.OnNext(new CollectionAddEvent<T>(index, item));
		}

		protected override void RemoveItem(int index)
		{
			T item = this[index];
			base.RemoveItem(index);
			remove_.OnNext(new CollectionRemoveEvent<T>(index, item));
		}

		public IObservable<CollectionAddEvent<T>> ObserveAdd() { return add_; }
		public IObservable<CollectionRemoveEvent<T>> ObserveRemove() { return remove_; }

		public void Dispose()
		{
			add_.OnCompleted();
			remove_.OnCompleted();
		}
	}
}
