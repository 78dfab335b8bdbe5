// Stand-in for the test context that the IDE, the tool's client and a running script share
// through the shared memory: the objects each side registers for the others to call, and the
// mail slot where the IDE listens. Here all sides run in one process, so the context is one
// object that keeps what is put in it.
using System.Collections;

namespace Privaro.Test.Ft.Sys
{
	/// <summary>Joins this process to the shared test context, creating it when it is not there yet.</summary>
	public sealed class TestContextClient
	{
		private TestContextClient()
		{
		}

		public static void Create()
		{
			TestContext.Join();
		}
	}

	public class TestContext
	{
		private static TestContext running;
		private static string mailslotName;

		private readonly RegisteredObjects registeredObjects = new RegisteredObjects();

		private TestContext()
		{
		}

		internal static void Join()
		{
			lock (typeof(TestContext))
			{
				if (running == null)
					running = new TestContext();
			}
		}

		/// <summary>The context this process joined; null before TestContextClient.Create.</summary>
		public static TestContext GetRunningTestContext()
		{
			return running;
		}

		public RegisteredObjects GetRegisteredObjects()
		{
			return registeredObjects;
		}

		/// <summary>Publishes the mail slot where the IDE listens for the client's calls.</summary>
		public static void SetMailslotName(string name)
		{
			mailslotName = name;
		}
	}

	/// <summary>The objects registered in the context by name, for the other sides to call.</summary>
	public class RegisteredObjects
	{
		private readonly Hashtable objects = Hashtable.Synchronized(new Hashtable());

		internal RegisteredObjects()
		{
		}

		/// <summary>Registers the object under the key until the context ends; a second object replaces the first.</summary>
		public void AddPersistentObject(string key, object obj)
		{
			objects[key] = obj;
		}

		/// <summary>The registered objects, for a side that looks for one of a kind.</summary>
		public ICollection GetObjects()
		{
			return objects.Values;
		}
	}
}
