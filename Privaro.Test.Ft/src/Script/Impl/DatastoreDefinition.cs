using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// A datastore: the folder of a test project, told by its definition file
	/// (resources\datastore.rftds, which holds the datastore's version). One instance is kept per
	/// folder; the datastore's scripts, maps and datapools are read from its files, and its
	/// registration from the test-management server, each time they are asked for.
	/// </summary>
	public class DatastoreDefinition
	{
		internal const string VERSION = "1.0";
		internal const string DEFINITION_FILE = FileManager.RESOURCES + "\\datastore.rftds";
		private const string ROOT = "DatastoreDefinition";

		private static readonly Hashtable cache = new Hashtable(StringComparer.OrdinalIgnoreCase);

		private readonly string location;
		private string version;

		private DatastoreDefinition(string location)
		{
			this.location = location;
		}

		/// <summary>The datastore in the folder; null for a null folder or one that is no datastore.</summary>
		public static DatastoreDefinition Get(string path)
		{
			return Get(path, false, false);
		}

		/// <summary>
		/// The datastore in the folder, its definition read again from disk when refresh is set.
		/// Nothing but the definition is cached, so there is nothing else to rescan.
		/// </summary>
		public static DatastoreDefinition Get(string path, bool refresh, bool rescan)
		{
			if (path == null || !IsValidDatastore(path))
				return null;
			string key = Normalize(path);
			lock (cache)
			{
				DatastoreDefinition definition = (DatastoreDefinition) cache[key];
				if (definition == null)
				{
					definition = new DatastoreDefinition(key);
					definition.Read();
					cache[key] = definition;
				}
				else if (refresh)
				{
					definition.Read();
				}
				return definition;
			}
		}

		/// <summary>Reads the definition again into the instance already handed out.</summary>
		public static void Refresh(string path)
		{
			if (path != null)
				Get(path, true, true);
		}

		public static bool IsValidDatastore(string folder)
		{
			return File.Exists(FileManager.ToPath(folder, DEFINITION_FILE));
		}

		/// <summary>The folder of the datastore that holds the file or folder; null when none does.</summary>
		public static string GetDatastorePathForFile(FileInfo file)
		{
			string folder = file.FullName;
			while (folder != null)
			{
				if (IsValidDatastore(folder))
					return folder.TrimEnd('\\', '/');
				folder = Path.GetDirectoryName(folder);
			}
			return null;
		}

		/// <summary>The file's path relative to its datastore, without a leading separator; null outside one.</summary>
		public static string GetDatastoreRelativeName(FileInfo file)
		{
			string datastore = GetDatastorePathForFile(file);
			return datastore == null ? null : FileManager.GetRelativeName(datastore, file.FullName);
		}

		/// <summary>Writes the definition of a new datastore into the folder.</summary>
		internal static DatastoreDefinition Create(string folder)
		{
			DatastoreDefinition definition = new DatastoreDefinition(Normalize(folder));
			definition.version = VERSION;
			definition.Store();
			return Get(folder, true, true);
		}

		public bool IsScript(FileInfo file)
		{
			if (!FileManager.IsSupportedLanguageSuffix(FileManager.GetFileSuffix(file.Name)))
				return false;
			string relative = FileManager.GetRelativeName(location, file.FullName);
			return relative != null && FileManager.CheckForSpecialFolders(relative).Length == 0
				&& ScriptDefinition.GetFile(location, FileManager.StripFileSuffix(relative)).Exists;
		}

		/// <summary>A source file of the datastore's own folders that is not a script.</summary>
		public bool IsLibrary(FileInfo file)
		{
			if (!FileManager.IsSupportedLanguageSuffix(FileManager.GetFileSuffix(file.Name)))
				return false;
			string relative = FileManager.GetRelativeName(location, file.FullName);
			return relative != null && FileManager.CheckForSpecialFolders(relative).Length == 0 && !IsScript(file);
		}

		public bool IsMap(FileInfo file)
		{
			int type = FileManager.GetFileType(FileManager.GetFileSuffix(file.Name));
			return type == FileManager.SHARED_MAP || type == FileManager.PRIVATE_MAP;
		}

		public bool IsDatapool(FileInfo file)
		{
			int type = FileManager.GetFileType(FileManager.GetFileSuffix(file.Name));
			return type == FileManager.SHARED_DATAPOOL || type == FileManager.PRIVATE_DATAPOOL;
		}

		/// <summary>The test-management script source the datastore is registered with; null when none.</summary>
		public string GetScriptSourceUID()
		{
			TestManager testManager = TestManager.GetInstance();
			return testManager == null ? null : testManager.GetScriptSourceUID(location);
		}

		/// <summary>0 when the datastore's major version is the tool's; less or more when older or newer.</summary>
		public int CompareMajorVersion()
		{
			return GetVersionPart(version, 0).CompareTo(GetVersionPart(VERSION, 0));
		}

		public int CompareMinorVersion()
		{
			return GetVersionPart(version, 1).CompareTo(GetVersionPart(VERSION, 1));
		}

		/// <summary>True when the datastore's folder is an element under source control.</summary>
		public bool IsUnderCM()
		{
			return Cm.ClearCase.GetInstance().GetState(location).IsUnderCM();
		}

		/// <summary>True when the view holds the latest version of the datastore's folder, as always outside CM.</summary>
		public bool IsLatestVersion()
		{
			return Cm.ClearCase.GetInstance().IsLatest(location);
		}

		/// <summary>The dotted names of the datastore's scripts.</summary>
		public IEnumerator GetScripts()
		{
			return ListScripts().GetEnumerator();
		}

		/// <summary>The datastore-relative names of the maps scripts can share.</summary>
		public IEnumerator GetSharedMaps()
		{
			return ListFiles(FileManager.GetFileSuffix(FileManager.SHARED_MAP)).GetEnumerator();
		}

		/// <summary>The dotted names of the scripts that use the map (a datastore-relative name).</summary>
		public IEnumerator GetObjectMapScripts(string mapName)
		{
			ArrayList scripts = new ArrayList();
			foreach (string script in ListScripts())
			{
				if (SameName(ScriptDefinition.Load(location, script).GetMapName(), mapName))
					scripts.Add(script);
			}
			return scripts.GetEnumerator();
		}

		/// <summary>The dotted names of the scripts that use the datapool (a datastore-relative name).</summary>
		public IEnumerator GetDatapoolScripts(string datapoolName)
		{
			ArrayList scripts = new ArrayList();
			foreach (string script in ListScripts())
			{
				if (SameName(ScriptDefinition.Load(location, script).GetDatapoolName(), datapoolName))
					scripts.Add(script);
			}
			return scripts.GetEnumerator();
		}

		/// <summary>
		/// The dotted names of the helper superclasses of the language: the datastore's classes that
		/// derive from the built-in script class.
		/// </summary>
		public IEnumerator GetSuperClasses(string language)
		{
			string suffix = FileManager.GetScriptLanguageSuffix(language);
			Regex inherits = new Regex(suffix == "vb" ? @"^\s*Inherits\s+([\w.]+)" : @"\bclass\s+\w+\s*:\s*([\w.]+)",
				RegexOptions.Multiline | RegexOptions.IgnoreCase);
			ArrayList classes = new ArrayList();
			foreach (string relative in ListFiles(suffix))
			{
				FileInfo file = new FileInfo(FileManager.ToPath(location, relative));
				if (IsScript(file))
					continue;
				Match match = inherits.Match(File.ReadAllText(file.FullName));
				if (match.Success && FileManager.GetBaseName(match.Groups[1].Value) == "RationalTestScript")
					classes.Add(FileManager.StripFileSuffix(relative).Replace('\\', '.'));
			}
			return classes.GetEnumerator();
		}

		internal string GetVersion()
		{
			return version;
		}

		/// <summary>The name of the script source the datastore is registered as; "" when none.</summary>
		internal string GetProjectName()
		{
			string uid = GetScriptSourceUID();
			return uid == null ? "" : TestManager.GetInstance().GetScriptSourceNameByUID(uid);
		}

		internal string GetProjectPath()
		{
			string uid = GetScriptSourceUID();
			return uid == null ? "" : TestManager.GetInstance().GetScriptSourcePathByUID(uid);
		}

		internal void Store()
		{
			XmlElement root = DefinitionFile.Create(ROOT);
			root.SetAttribute("version", version);
			DefinitionFile.Write(root, new FileInfo(FileManager.ToPath(location, DEFINITION_FILE)));
		}

		private void Read()
		{
			XmlElement root = DefinitionFile.Read(new FileInfo(FileManager.ToPath(location, DEFINITION_FILE)), ROOT);
			version = root.GetAttribute("version");
		}

		private ArrayList ListScripts()
		{
			ArrayList scripts = new ArrayList();
			string resources = Path.Combine(location, FileManager.RESOURCES);
			string suffix = "." + FileManager.GetFileSuffix(FileManager.SCRIPT_DEFINITION);
			if (Directory.Exists(resources))
			{
				foreach (string file in Directory.GetFiles(resources, "*" + suffix, SearchOption.AllDirectories))
				{
					if (file.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
						scripts.Add(FileManager.StripFileSuffix(FileManager.GetRelativeName(resources, file)).Replace('\\', '.'));
				}
			}
			scripts.Sort(StringComparer.OrdinalIgnoreCase);
			return scripts;
		}

		/// <summary>The datastore-relative names of the files with the suffix outside the special folders.</summary>
		private ArrayList ListFiles(string suffix)
		{
			ArrayList files = new ArrayList();
			foreach (string file in Directory.GetFiles(location, "*." + suffix, SearchOption.AllDirectories))
			{
				string relative = FileManager.GetRelativeName(location, file);
				if (String.Compare(FileManager.GetFileSuffix(file), suffix, true) == 0
					&& FileManager.CheckForSpecialFolders(relative).Length == 0)
					files.Add(relative);
			}
			files.Sort(StringComparer.OrdinalIgnoreCase);
			return files;
		}

		private static bool SameName(string stored, string name)
		{
			return stored != null && name != null && stored.Length > 0
				&& String.Compare(FileManager.ToRelativeName(stored), FileManager.ToRelativeName(name), true) == 0;
		}

		private static int GetVersionPart(string version, int index)
		{
			string[] parts = (version == null ? "" : version).Split('.');
			int value;
			return index < parts.Length && Int32.TryParse(parts[index], out value) ? value : 0;
		}

		private static string Normalize(string path)
		{
			return Path.GetFullPath(path).TrimEnd('\\', '/');
		}
	}
}
