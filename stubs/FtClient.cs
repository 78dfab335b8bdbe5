// Stand-in for the tool's client: the separate Java process that the IDE starts from the tool's
// jar and talks to over mail slots, one client a datastore. Its windows (the applications,
// enabler, object library and inspector tools, the map and VP editors, the comparator, the
// recorder and the object picker) are not rebuilt: a call opens nothing the add-in could read
// back, keeps the tool open until its client is closed, says on standard output what it would
// have shown, and tells the IDE that its operation is complete, as the client does once its
// window is up. The environments it enables are listed in environments.txt in its install
// folder and recorded in enabled.txt there. What the user does in the recorder, the object
// picker and the VP wizard is read from user.txt there, one act a line: the test object's name,
// its test-object class, its role, its recognition properties (name=value;name=value) and, for
// the recorder, the action (such as Click()), or for the data-driven commands the value the object
// holds, separated by tabs. What it writes into a datastore
// is real work done through the model's classes.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Sys;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp.Impl;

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

		/// <summary>Writes a helper superclass: a class of the datastore, by its dotted name, that derives from the built-in script class.</summary>
		public void CreateHelperSuperclass(string className, string language)
		{
			WriteClass(className, language, true);
		}

		/// <summary>Writes an empty class of the datastore, by its dotted name, for the scripts' own code.</summary>
		public void CreateUtilityClass(string className, string language)
		{
			WriteClass(className, language, false);
		}

		private void WriteClass(string className, string language, bool superclass)
		{
			CheckDatastore();
			foreach (string part in className.Split('.'))
				ScriptDefinition.VerifyScriptName(part, language);
			int dot = className.LastIndexOf('.');
			string ns = dot < 0 ? "" : className.Substring(0, dot);
			string kind = superclass ? "Helper Superclass" : "Utility Class";
			string text;
			if (FileManager.GetScriptLanguageSuffix(language) == "cs")
				text = String.Format("using System;\nusing Privaro.Test.Ft;\nusing Privaro.Test.Ft.Script;\n\n{0}"
					+ "/// <summary>\n/// Description   : Functional Test {1}\n/// </summary>\npublic {2}class {3}{4}\n{{\n}}\n{5}",
					ns.Length == 0 ? "" : "namespace " + ns + "\n{\n", kind, superclass ? "abstract " : "",
					FileManager.GetBaseName(className), superclass ? " : " + HelperWriter.BUILT_IN_SUPERCLASS : "", ns.Length == 0 ? "" : "}\n");
			else
				text = String.Format("Imports System\nImports Privaro.Test.Ft\nImports Privaro.Test.Ft.Script\n\n{0}"
					+ "''' <summary>\n''' Description   : Functional Test {1}\n''' </summary>\nPublic {2}Class {3}\n{4}End Class\n{5}",
					ns.Length == 0 ? "" : "Namespace " + ns + "\n", kind, superclass ? "MustInherit " : "",
					FileManager.GetBaseName(className), superclass ? "\tInherits " + HelperWriter.BUILT_IN_SUPERCLASS + "\n" : "",
					ns.Length == 0 ? "" : "End Namespace\n");
			FileInfo file = new FileInfo(FileManager.GetScriptFile(datastore, className, language));
			Directory.CreateDirectory(file.DirectoryName);
			File.WriteAllText(file.FullName, text);
		}

		/// <summary>Writes the script's helper again from its definition and its map.</summary>
		public void RecreateHelper(string script)
		{
			HelperWriter.Write(ScriptDefinition.Load(datastore, script));
		}

		/// <summary>Writes a new map (a datastore-relative name or a full path), with the test objects of the base map or none.</summary>
		public void CreateMap(string baseMap, string map)
		{
			CheckDatastore();
			TestObjectMap created = baseMap == null ? new TestObjectMap() : TestObjectMap.Load(new FileInfo(ToPath(baseMap)));
			TestObjectMap.Store(created, new FileInfo(ToPath(map)));
		}

		/// <summary>
		/// Copies into the map the test objects of each source: every one of a map, and the ones a
		/// script uses of a script's definition. Reconnected, the scripts among the sources use
		/// the map from then on, and their helpers are written again.
		/// </summary>
		public void CombineMaps(string map, string[] sources, bool reconnectScripts)
		{
			CheckDatastore();
			FileInfo target = new FileInfo(ToPath(map));
			TestObjectMap combined = target.Exists ? TestObjectMap.Load(target) : new TestObjectMap();
			ArrayList reconnected = new ArrayList();
			foreach (string source in sources)
			{
				FileInfo file = new FileInfo(ToPath(source));
				if (FileManager.GetFileType(FileManager.GetFileSuffix(file.Name)) == FileManager.SCRIPT_DEFINITION)
				{
					ScriptDefinition definition = ScriptDefinition.Load(file);
					IEnumerator names = definition.GetTestObjectNames();
					while (names.MoveNext())
					{
						MappedTestObject testObject = definition.GetMappedTestObject((string) names.Current);
						if (testObject != null)
							combined.Add(testObject);
					}
					if (reconnectScripts)
						reconnected.Add(definition);
				}
				else
				{
					TestObjectMap from = TestObjectMap.Load(file);
					IEnumerator ids = from.GetIds();
					while (ids.MoveNext())
						combined.Add(from.Get((string) ids.Current));
				}
			}
			TestObjectMap.Store(combined, target);
			foreach (ScriptDefinition definition in reconnected)
			{
				definition.SetMapName(FileManager.GetRelativeName(datastore, target.FullName));
				ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
				HelperWriter.Write(definition);
			}
		}

		/// <summary>Saves what the client's editors hold of the files; the stand-in's editors hold nothing unsaved.</summary>
		public void SaveDisplays(string[] files)
		{
			Say("has no unsaved editor of " + String.Join(", ", files));
		}

		/// <summary>Opens a map or VP baseline in the client's editor, a map at one of its test objects when an id is given.</summary>
		public void EditFile(string file, string mapId, string script)
		{
			string path = ToPath(file);
			if (!File.Exists(path))
				throw new FileNotFoundException("The file " + path + " is not there.", path);
			bool vp = FileManager.GetFileType(FileManager.GetFileSuffix(path)) == FileManager.VP;
			ShowWindow((vp ? "the verification point editor on " : "the map editor on ") + path
				+ (mapId == null ? "" : ", at the test object " + mapId) + (script == null ? "" : ", for the script " + script));
		}

		/// <summary>Flashes a border around the script's test object, as its map recognizes it, in the application under test.</summary>
		public void HighlightTestObject(string script, string testObject)
		{
			MappedTestObject mapped = ScriptDefinition.Load(datastore, script).GetMappedTestObject(testObject);
			if (mapped == null)
				throw new RationalTestException("The map of the script " + script + " holds no test object " + testObject + ".");
			ShowWindow("a border flashing around the test object " + testObject + " (" + mapped.GetTestObjectClass() + ", "
				+ DescribeProperties(mapped) + ") in the application under test");
		}

		/// <summary>
		/// Records the user's acts into the script at the start line: each act's test object goes
		/// into the script's map and definition, its action into the script, and the helper is
		/// written again.
		/// </summary>
		public void RecordInto(string script, int startLine)
		{
			ScriptDefinition definition = ScriptDefinition.Load(datastore, script);
			ArrayList acts = ReadActs();
			ShowWindow("the recorder's monitor while the user makes " + acts.Count + " recorded step(s) in the application under test");
			ArrayList steps = new ArrayList();
			string end = definition.GetLanguage() == "cs" ? ";" : "";
			foreach (string[] act in acts)
				steps.Add("\t\t" + AddTestObject(definition, act) + "()." + act[4] + end);
			StoreWithHelper(definition);
			if (steps.Count == 0)
				return;
			FileInfo source = definition.GetScriptFile();
			string text = File.ReadAllText(source.FullName);
			string newline = text.Contains("\r\n") ? "\r\n" : "\n";
			ArrayList lines = new ArrayList(text.Split(new string[] { newline }, StringSplitOptions.None));
			lines.InsertRange(Math.Min(Math.Max(startLine - 1, 0), lines.Count), steps);
			File.WriteAllText(source.FullName, String.Join(newline, (string[]) lines.ToArray(typeof(string))));
		}

		/// <summary>The object picker: the test object the user picks goes into the script's map and definition; its name, or null when the user picks none.</summary>
		public string InsertTestObject(ScriptDefinition definition)
		{
			ArrayList acts = ReadActs();
			ShowWindow("the object picker over the application under test");
			if (acts.Count == 0)
				return null;
			string name = AddTestObject(definition, (string[]) acts[0]);
			StoreWithHelper(definition);
			return name;
		}

		/// <summary>
		/// The VP wizard: a properties verification point on the test object the user picks, its
		/// baseline the object's recognition properties. Gives "VP=" and "TestObjectName=" with
		/// the names, or null when the user picks none.
		/// </summary>
		public string[] InsertVP(ScriptDefinition definition)
		{
			ArrayList acts = ReadActs();
			ShowWindow("the verification point wizard over the application under test");
			if (acts.Count == 0)
				return null;
			string[] act = (string[]) acts[0];
			string name = AddTestObject(definition, act);
			ArrayList vps = new ArrayList();
			IEnumerator names = definition.GetVpNames();
			while (names.MoveNext())
				vps.Add(names.Current);
			string vp = name + "_standard";
			for (int i = 2; vps.Contains(vp); i++)
				vp = name + "_standard" + i;
			FtVerificationPointData baseline = new FtVerificationPointData();
			baseline.SetVPMetaData(FtVerificationPoint.TYPE, FtVerificationPoint.VerificationPointType[1]);
			baseline.SetVPMetaData(FtVerificationPoint.TEST_OBJECT, name);
			baseline.SetData(FtVerificationPoint.Format(definition.GetMappedTestObject(name).GetProperties()));
			FtVerificationPointData.Store(baseline, definition.GetVpFileName(vp));
			definition.AddVpName(vp);
			StoreWithHelper(definition);
			return new string[] { "VP=" + vp, "TestObjectName=" + name };
		}

		/// <summary>
		/// The data-driven commands' object picker: the test objects the user picks go into the
		/// script's map and definition. Gives each one's name and the value it holds, or null when
		/// the user picks none.
		/// </summary>
		public string[][] CaptureDataDriven(ScriptDefinition definition)
		{
			ArrayList acts = ReadActs();
			ShowWindow("the data-driven commands' object picker over the application under test");
			if (acts.Count == 0)
				return null;
			string[][] captured = new string[acts.Count][];
			for (int i = 0; i < acts.Count; i++)
				captured[i] = new string[] { AddTestObject(definition, (string[]) acts[i]), ((string[]) acts[i])[4] };
			StoreWithHelper(definition);
			return captured;
		}

		/// <summary>
		/// Puts the act's test object into the script's map, under the id the script knows it by
		/// or a new one, and gives its name; the definition reads the map again.
		/// </summary>
		private string AddTestObject(ScriptDefinition definition, string[] act)
		{
			FileInfo mapFile = new FileInfo(ToPath(definition.GetMapName()));
			TestObjectMap map = mapFile.Exists ? TestObjectMap.Load(mapFile) : new TestObjectMap();
			string id = definition.GetMapId(act[0]);
			if (id == null)
				id = act[0] + "." + Guid.NewGuid().ToString("N");
			MappedTestObject testObject = new MappedTestObject(id, act[1], act[2]);
			foreach (string property in act[3].Split(';'))
			{
				int equals = property.IndexOf('=');
				if (equals > 0)
					testObject.GetProperties()[property.Substring(0, equals)] = property.Substring(equals + 1);
			}
			map.Add(testObject);
			TestObjectMap.Store(map, mapFile);
			definition.SetMapName(definition.GetMapName());
			definition.AddTestObject(act[0], id);
			return act[0];
		}

		/// <summary>Stores the definition and writes its helper.</summary>
		private static void StoreWithHelper(ScriptDefinition definition)
		{
			ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
			HelperWriter.Write(definition);
		}

		/// <summary>The user's acts, each as name, class, role, properties and action.</summary>
		private ArrayList ReadActs()
		{
			ArrayList acts = new ArrayList();
			foreach (string line in ReadLines("user.txt"))
			{
				string[] fields = line.Split('\t');
				string[] act = new string[5];
				for (int i = 0; i < act.Length; i++)
					act[i] = i < fields.Length ? fields[i].Trim() : "";
				acts.Add(act);
			}
			return acts;
		}

		private static string DescribeProperties(MappedTestObject testObject)
		{
			ArrayList names = new ArrayList(testObject.GetProperties().Keys);
			names.Sort(StringComparer.Ordinal);
			StringBuilder text = new StringBuilder();
			foreach (string name in names)
				text.Append(text.Length == 0 ? "" : ";").Append(name).Append('=').Append(testObject.GetProperties()[name]);
			return text.ToString();
		}

		private void CheckDatastore()
		{
			if (!DatastoreDefinition.IsValidDatastore(datastore))
				throw new RationalTestException("The folder " + datastore + " holds no datastore.");
		}

		/// <summary>The path of a file given by its full path or its name relative to the datastore.</summary>
		private string ToPath(string file)
		{
			return FileManager.GetRelativeName(datastore, file) != null ? file : FileManager.ToPath(datastore, file);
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

		/// <summary>The full paths of the datastore's files that importing the archive would overwrite; none for a file that is no archive.</summary>
		public string[] GetMatchingDataTransferFiles(string datastore, string file)
		{
			ArrayList matching = new ArrayList();
			if (!File.Exists(file) || !ValidateDataTransferFile(file))
				return new string[0];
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
