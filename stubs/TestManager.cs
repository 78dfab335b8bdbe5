// Stand-in for the test-management server and its client library. It is installed only where the
// setting PRIVARO_TEST_MANAGER (an environment variable) names the folder that holds its
// repository, and logged in only where PRIVARO_TEST_MANAGER_USER names the user. It registers and
// unregisters datastores as script sources, kept one a line in scriptsources.txt in that folder,
// and answers script sources from what was registered. It keeps no datapools.
using System;
using System.Collections;
using System.IO;

namespace Privaro.Test.Ft.Services
{
	public class TestManager
	{
		public const string REPOSITORY_SETTING = "PRIVARO_TEST_MANAGER";
		public const string USER_SETTING = "PRIVARO_TEST_MANAGER_USER";
		private const string SCRIPT_SOURCES = "scriptsources.txt";

		private static TestManager instance;

		private readonly string repository;
		private bool loggedIn;

		private TestManager(string repository)
		{
			this.repository = repository;
			this.loggedIn = !String.IsNullOrEmpty(Environment.GetEnvironmentVariable(USER_SETTING));
		}

		public static bool IsTestManagerInstalled()
		{
			return !String.IsNullOrEmpty(Environment.GetEnvironmentVariable(REPOSITORY_SETTING));
		}

		/// <summary>The session with the server, or null where it is not installed.</summary>
		public static TestManager GetInstance()
		{
			lock (typeof(TestManager))
			{
				string repository = Environment.GetEnvironmentVariable(REPOSITORY_SETTING);
				if (String.IsNullOrEmpty(repository))
					return null;
				if (instance == null || instance.repository != repository)
					instance = new TestManager(repository);
				return instance;
			}
		}

		public bool IsLoggedIn()
		{
			return loggedIn;
		}

		public void Logout()
		{
			loggedIn = false;
		}

		/// <summary>Whether the user may register datastores: any logged-in user may.</summary>
		public bool CanRegisterDatastore()
		{
			return loggedIn;
		}

		/// <summary>Starts the repository: its folder is made when it is not there.</summary>
		public void EnsureRepoServer()
		{
			try
			{
				Directory.CreateDirectory(repository);
			}
			catch (Exception e)
			{
				throw new TestManagerException("The test-management repository " + repository + " cannot be started: " + e.Message);
			}
		}

		public static bool CanDatastoreBeRegistered(string datastore)
		{
			TestManager tm = GetInstance();
			return tm != null && tm.IsLoggedIn() && tm.Find(datastore) == null;
		}

		public static bool CanDatastoreBeUnRegistered(string datastore)
		{
			TestManager tm = GetInstance();
			return tm != null && tm.IsLoggedIn() && tm.Find(datastore) != null;
		}

		/// <summary>Registers the datastore as a script source under the logical name, with a new id.</summary>
		public void RegisterDatastore(string datastore, string logicalName)
		{
			CheckLoggedIn();
			if (Find(datastore) != null)
				throw new TestManagerException("The datastore " + datastore + " is already registered.");
			foreach (string[] source in ReadSources())
			{
				if (String.Compare(source[1], logicalName, true) == 0)
					throw new TestManagerException("A script source named " + logicalName + " is already registered.");
			}
			Directory.CreateDirectory(repository);
			File.AppendAllText(Path.Combine(repository, SCRIPT_SOURCES),
				Guid.NewGuid().ToString() + "\t" + logicalName + "\t" + Normalize(datastore) + Environment.NewLine);
		}

		/// <summary>Removes the datastore's script source; the second argument is not used by the stand-in.</summary>
		public void UnregisterDatastore(string datastore, bool flag)
		{
			CheckLoggedIn();
			string[] registered = Find(datastore);
			if (registered == null)
				throw new TestManagerException("The datastore " + datastore + " is not registered.");
			ArrayList lines = new ArrayList();
			foreach (string[] source in ReadSources())
			{
				if (source[0] != registered[0])
					lines.Add(String.Join("\t", source));
			}
			File.WriteAllLines(Path.Combine(repository, SCRIPT_SOURCES), (string[]) lines.ToArray(typeof(string)));
		}

		/// <summary>The id of the script source registered for the datastore, or null.</summary>
		public string GetScriptSourceUID(string datastore)
		{
			string[] source = Find(datastore);
			return source == null ? null : source[0];
		}

		public string GetScriptSourceNameByUID(string uid)
		{
			string[] source = FindByUID(uid);
			return source == null ? null : source[1];
		}

		public string GetScriptSourcePathByUID(string uid)
		{
			string[] source = FindByUID(uid);
			return source == null ? null : source[2];
		}

		private void CheckLoggedIn()
		{
			if (!loggedIn)
				throw new TestManagerException("Not logged in to the test-management server.");
		}

		private string[] Find(string datastore)
		{
			string path = Normalize(datastore);
			foreach (string[] source in ReadSources())
			{
				if (String.Compare(source[2], path, true) == 0)
					return source;
			}
			return null;
		}

		private string[] FindByUID(string uid)
		{
			foreach (string[] source in ReadSources())
			{
				if (source[0] == uid)
					return source;
			}
			return null;
		}

		/// <summary>Each registered script source as its id, logical name and datastore path.</summary>
		private ArrayList ReadSources()
		{
			ArrayList sources = new ArrayList();
			string file = Path.Combine(repository, SCRIPT_SOURCES);
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					string[] fields = line.Split('\t');
					if (fields.Length == 3)
						sources.Add(fields);
				}
			}
			return sources;
		}

		private static string Normalize(string datastore)
		{
			return Path.GetFullPath(datastore).TrimEnd(Path.DirectorySeparatorChar, '\\', '/');
		}
	}

	/// <summary>A request the test-management server refused; the message says why.</summary>
	public class TestManagerException : Exception
	{
		public TestManagerException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// The server's datapool browser. The stand-in server keeps no datapools, so the browser
	/// says what it would have listed and answers as a cancel does, with "".
	/// </summary>
	public class SelectTMDatapoolDialog
	{
		public string AskForDatafileName(TestManager tm)
		{
			Console.WriteLine("[test manager] would list the datapools of the test-management server to choose one");
			return "";
		}
	}
}
