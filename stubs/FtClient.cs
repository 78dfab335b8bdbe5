// Stand-in for the tool's client: the separate Java process that the IDE starts from the tool's
// jar and talks to over mail slots, one client a datastore. Its windows (the applications,
// enabler, object library and inspector tools, the map and VP editors, the comparator, the
// recorder and the object picker) are not rebuilt: a call opens nothing the add-in could read
// back, keeps the tool open until its client is closed, says on standard output what it would
// have shown, and tells the IDE that the operation is under way, as the client does once its
// window is up. The environments it enables are listed in environments.txt in its install
// folder and recorded in enabled.txt there. What it writes into a datastore is real work done
// through the model's classes.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using Privaro.Test.Ft.Sys;

namespace Privaro.Test.Ft.Application
{
	/// <summary>Starts the clients, one a datastore, and closes them.</summary>
	public sealed class FtClientManager
	{
		private static readonly Hashtable clients = new Hashtable();
		private static string installDir;
		private static string mailslotName;
		private static string ideType;

		private FtClientManager()
		{
		}

		/// <summary>Readies the manager to start clients from the jar that call back the IDE's mail slot.</summary>
		public static void CreateFtClientManager(string installDir, string ftJarPath, string mailslotName, string ideType)
		{
			lock (clients)
			{
				FtClientManager.installDir = installDir;
				FtClientManager.mailslotName = mailslotName;
				FtClientManager.ideType = ideType;
			}
		}

		/// <summary>The client of the datastore ("" for none), started on the first call; the flag is not used by the stand-in.</summary>
		public static rational_ft_client GetClient(string datastore, bool flag)
		{
			string key = Key(datastore);
			lock (clients)
			{
				rational_ft_client client = (rational_ft_client) clients[key];
				if (client == null)
				{
					client = new rational_ft_client(datastore == null ? "" : datastore,
						installDir != null ? installDir : Sys.OperatingSystem.GetIvoryInstall());
					clients[key] = client;
				}
				return client;
			}
		}

		public static rational_ft_client[] GetAllClients()
		{
			lock (clients)
			{
				rational_ft_client[] all = new rational_ft_client[clients.Count];
				clients.Values.CopyTo(all, 0);
				return all;
			}
		}

		/// <summary>Ends the datastore's client, and with it the windows it had open.</summary>
		public static void CloseClient(string datastoreLocation)
		{
			lock (clients)
			{
				clients.Remove(Key(datastoreLocation));
			}
		}

		public static void Close()
		{
			lock (clients)
			{
				clients.Clear();
			}
		}

		private static string Key(string datastore)
		{
			if (datastore == null || datastore.Length == 0)
				return "";
			return Path.GetFullPath(datastore).TrimEnd('\\', '/').ToLower();
		}
	}

	/// <summary>One client process, working for one datastore.</summary>
	public class rational_ft_client
	{
		internal const string APPLICATIONS = "applications";
		internal const string ENABLER = "enabler";
		internal const string OBJECT_LIBRARY = "object library";
		internal const string INSPECTOR = "inspector";

		private readonly string datastore;
		private readonly string installDir;
		private readonly ArrayList openTools = ArrayList.Synchronized(new ArrayList());
		private int nextDefaultEnvironment = 0;

		internal rational_ft_client(string datastore, string installDir)
		{
			this.datastore = datastore;
			this.installDir = installDir;
		}

		public void EditApplications(string datastore, bool async)
		{
			ShowTool(APPLICATIONS, async, "the applications under test of " + Described(datastore) + ", to add and edit them");
		}

		public void EnableEnvironment(string datastore, bool async)
		{
			ShowTool(ENABLER, async, "the enabler, to enable browsers and Java environments for testing");
		}

		public void editObjectLibrary(bool async)
		{
			ShowTool(OBJECT_LIBRARY, async, "the object library, to edit the recognition properties of the test-object classes");
		}

		public void RunTestObjectInspectorTool(bool async)
		{
			ShowTool(INSPECTOR, async, "the test-object inspector over the application under test");
		}

		/// <summary>Whether the named tool window is still open.</summary>
		public bool IsToolOpen(string tool)
		{
			return openTools.Contains(tool);
		}

		/// <summary>Tells the client's dialogs to read the IDE's fonts again.</summary>
		public void FontChange()
		{
			Say("would redraw its windows in the IDE's fonts");
		}

		/// <summary>The number of environments found on the machine that enablement turns on by default.</summary>
		public int GetDefaultEnvironmentsCount()
		{
			return ReadLines("environments.txt").Count;
		}

		/// <summary>Enables the next default environment and gives its name; null after the last.</summary>
		public string EnableNextDefaultEnvironment()
		{
			ArrayList environments = ReadLines("environments.txt");
			if (nextDefaultEnvironment >= environments.Count)
				return null;
			string environment = (string) environments[nextDefaultEnvironment++];
			Enable(environment);
			return environment;
		}

		/// <summary>Enables the Java environment that the client itself runs on.</summary>
		public void EnableDefaultJRE()
		{
			Enable("default JRE");
		}

		private void Enable(string environment)
		{
			if (!ReadLines("enabled.txt").Contains(environment))
				File.AppendAllText(Path.Combine(installDir, "enabled.txt"), environment + Environment.NewLine);
		}

		private ArrayList ReadLines(string file)
		{
			ArrayList lines = new ArrayList();
			string path = Path.Combine(installDir, file);
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					if (line.Trim().Length > 0)
						lines.Add(line.Trim());
				}
			}
			return lines;
		}

		/// <summary>Shows a failed VP's actual result, left in the log folder, against its baseline.</summary>
		public void OpenComparator(string logFolder, string actualFile)
		{
			string actual = Path.Combine(logFolder, actualFile);
			if (!File.Exists(actual))
				throw new FileNotFoundException("The actual result " + actual + " is not there.", actual);
			ShowWindow("the comparator: the actual result " + actual + " against its baseline in " + Described(datastore));
		}

		// A data transfer file (.rftvdtr) is a zip archive: the datastore's files under
		// "datastore/", the files of its log store (the datastore's folder + "_logs") under "logs/",
		// each by its path relative to its store.
		private const string DATASTORE_ENTRIES = "datastore/";
		private const string LOG_ENTRIES = "logs/";

		/// <summary>Writes the files, each relative to the store beside it (the datastore or its log store), into the archive.</summary>
		public void ExportFiles(string[] datastores, string[] files, string destination)
		{
			using (ZipArchive archive = new ZipArchive(new FileStream(destination, FileMode.Create), ZipArchiveMode.Create))
			{
				for (int i = 0; i < files.Length; i++)
				{
					bool log = Normalized(datastores[i]) != Normalized(datastore);
					ZipArchiveEntry entry = archive.CreateEntry((log ? LOG_ENTRIES : DATASTORE_ENTRIES) + files[i].Replace('\\', '/'));
					using (Stream from = File.OpenRead(Path.Combine(datastores[i], files[i])))
					using (Stream to = entry.Open())
						from.CopyTo(to);
				}
			}
		}

		/// <summary>Whether the file is a data transfer archive: a zip whose entries all lie under the datastore or the log store.</summary>
		public bool ValidateDataTransferFile(string file)
		{
			try
			{
				ArrayList entries = ReadEntries(file);
				foreach (string entry in entries)
				{
					if (!entry.StartsWith(DATASTORE_ENTRIES) && !entry.StartsWith(LOG_ENTRIES))
						return false;
				}
				return entries.Count > 0;
			}
			catch (InvalidDataException)
			{
				return false;
			}
		}

		/// <summary>The full paths of the datastore's files that importing the archive would overwrite.</summary>
		public string[] GetMatchingDataTransferFiles(string datastore, string file)
		{
			ArrayList matching = new ArrayList();
			foreach (string entry in ReadEntries(file))
			{
				string target = Target(datastore, entry);
				if (target != null && File.Exists(target))
					matching.Add(target);
			}
			return (string[]) matching.ToArray(typeof(string));
		}

		/// <summary>Writes the archive's files into the datastore; a file already there is overwritten only when it is selected.</summary>
		public void ImportFiles(string file, string datastore, string[] selectedFiles)
		{
			ArrayList overwrite = new ArrayList();
			foreach (string selected in selectedFiles)
				overwrite.Add(Normalized(selected));
			using (ZipArchive archive = ZipFile(file))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string target = Target(datastore, entry.FullName);
					if (target == null || entry.FullName.EndsWith("/") || (File.Exists(target) && !overwrite.Contains(Normalized(target))))
						continue;
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					using (Stream from = entry.Open())
					using (Stream to = new FileStream(target, FileMode.Create))
						from.CopyTo(to);
				}
			}
		}

		private static ZipArchive ZipFile(string file)
		{
			return new ZipArchive(new FileStream(file, FileMode.Open, FileAccess.Read), ZipArchiveMode.Read);
		}

		private static ArrayList ReadEntries(string file)
		{
			ArrayList entries = new ArrayList();
			using (ZipArchive archive = ZipFile(file))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
					entries.Add(entry.FullName);
			}
			return entries;
		}

		/// <summary>Where an archive entry goes in the datastore or its log store; null for an entry of neither.</summary>
		private static string Target(string datastore, string entry)
		{
			string store = datastore.TrimEnd('\\', '/');
			string relative;
			if (entry.StartsWith(DATASTORE_ENTRIES))
				relative = entry.Substring(DATASTORE_ENTRIES.Length);
			else if (entry.StartsWith(LOG_ENTRIES))
			{
				relative = entry.Substring(LOG_ENTRIES.Length);
				store = store + "_logs";
			}
			else
				return null;
			return Path.Combine(store, relative.Replace('/', Path.DirectorySeparatorChar));
		}

		private static string Normalized(string path)
		{
			return Path.GetFullPath(path).TrimEnd('\\', '/').ToLower();
		}

		/// <summary>
		/// A tool window: shown, it stays open until the client closes when the call does not
		/// wait for it, and is closed by the user before the call returns when it does.
		/// </summary>
		private void ShowTool(string tool, bool async, string what)
		{
			if (async && !openTools.Contains(tool))
				openTools.Add(tool);
			ShowWindow(what);
		}

		/// <summary>Says what the window would show, then tells the IDE it is up.</summary>
		private void ShowWindow(string what)
		{
			Say("would show " + what);
			WindowShown();
		}

		/// <summary>Tells the IDE, registered in the test context, that the client's window is up.</summary>
		private static void WindowShown()
		{
			TestContext context = TestContext.GetRunningTestContext();
			if (context == null)
				return;
			foreach (object registered in context.GetRegisteredObjects().GetObjects())
			{
				IRational_ide ide = registered as IRational_ide;
				if (ide != null)
					ide.SetOperationCompleted();
			}
		}

		private void Say(string text)
		{
			Console.WriteLine("[ft client " + Described(datastore) + "] " + text);
		}

		private static string Described(string datastore)
		{
			return datastore == null || datastore.Length == 0 ? "(no datastore)" : datastore;
		}
	}
}
