/// <summary>
/// One instance of T per process, made on first use; a subclass of NpSingleton finishes its
/// set-up in Constructor.
/// </summary>
public class NpSingleton<T> where T : class, new()
{
	static T instance_;

	public static T Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = new T();
				var singleton = instance_ as NpSingleton<T>;
				if (singleton != null)
				{
					singleton.Constructor();
				}
			}
			return instance_;
		}
	}

	protected virtual void Constructor()
	{
	}
}
