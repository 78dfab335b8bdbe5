// Stand-in for the shared memory that the IDE and the tool's client processes map together: its
// lock and its pool of named values. Here both sides run in one process, so the lock is a monitor
// and the pool a table that keeps the values for as long as the process runs.
using System.Collections;
using System.Threading;

namespace Privaro.Test.Ft.Sys
{
	/// <summary>The lock that guards the shared memory; Lock and Unlock pair on one thread.</summary>
	public sealed class SpyMemory
	{
		private static readonly object memory = new object();

		private SpyMemory()
		{
		}

		public static void Lock()
		{
			Monitor.Enter(memory);
		}

		public static void Unlock()
		{
			Monitor.Exit(memory);
		}
	}

	/// <summary>The named values kept in the shared memory; Get of an absent name is null.</summary>
	public sealed class SpyValue
	{
		public static readonly SpyValue pool = new SpyValue();

		private readonly Hashtable values = Hashtable.Synchronized(new Hashtable());

		private SpyValue()
		{
		}

		public object Get(string key)
		{
			return values[key];
		}

		public void Put(string key, object value)
		{
			values[key] = value;
		}
	}
}
