using System;
using System.Collections;
using System.IO;
using System.Xml;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// The definition of one script (resources\a\b\Script1.rftdef for the script a.b.Script1): its
	/// language, its map (shared, or its own private one), its datapool and iterator, its helper
	/// superclass, the test objects it uses (each by its id in the map) and its verification
	/// points (each with a baseline file beside the definition).
	/// </summary>
	public class ScriptDefinition
	{
		/// <summary>The caption of the built-in helper superclass, which definitions store as "".</summary>
		internal const string BUILT_IN_SUPERCLASS_CAPTION = "PrivaroTestScript";

		private const string ROOT = "ScriptDefinition";
		private const string VP_BASELINE = "base";

		private readonly string datastore;
		private readonly string scriptName;
		private string language = "vb";
		private string map = "";
		private string datapool = "";
		private string iteratorClass = "";
		private string helperSuperClass = "";
		// test-object name -> its id in the map, in the order they were added
		private readonly ArrayList testObjectNames = new ArrayList();
		private readonly Hashtable mapIds = new Hashtable();
		private readonly ArrayList vpNames = new ArrayList();
		private TestObjectMap loadedMap;

		/// <summary>A new definition for a script, not yet stored.</summary>
		internal ScriptDefinition(string datastore, string scriptName, string language)
		{
			this.datastore = datastore;
			this.scriptName = ToScriptName(scriptName);
			this.language = language;
		}

		/// <summary>
		/// The definition of a script, given by its dotted name or its datastore-relative path
		/// without suffix; RationalTestException when the datastore has no such script.
		/// </summary>
		public static ScriptDefinition Load(string datastore, string scriptName)
		{
			FileInfo file = GetFile(datastore, scriptName);
			if (!file.Exists)
				throw new RationalTestException(Message.Fmt("scriptdefinition.not_found", ToScriptName(scriptName), datastore));
			ScriptDefinition definition = new ScriptDefinition(datastore.TrimEnd('\\', '/'), scriptName, "vb");
			definition.Read(file);
			return definition;
		}

		/// <summary>The definition stored in the file.</summary>
		public static ScriptDefinition Load(FileInfo definitionFile)
		{
			string datastore = DatastoreDefinition.GetDatastorePathForFile(definitionFile);
			if (datastore == null)
				throw new RationalTestException(Message.Fmt("scriptdefinition.not_found", definitionFile.FullName, ""));
			string relative = FileManager.GetRelativeName(FileManager.ToPath(datastore, FileManager.RESOURCES), definitionFile.FullName);
			return Load(datastore, FileManager.StripFileSuffix(relative));
		}

		/// <summary>The definition file of a script, whether or not it exists.</summary>
		public static FileInfo GetFile(string datastore, string scriptName)
		{
			return new FileInfo(FileManager.ToPath(datastore,
				FileManager.GetDataStoreRelativeName(ToScriptName(scriptName), FileManager.SCRIPT_DEFINITION)));
		}

		public static void Store(ScriptDefinition definition, FileInfo file)
		{
			XmlElement root = DefinitionFile.Create(ROOT);
			root.SetAttribute("language", definition.language);
			DefinitionFile.Add(root, "Map").InnerText = definition.map;
			XmlElement datapool = DefinitionFile.Add(root, "Datapool");
			datapool.InnerText = definition.datapool;
			datapool.SetAttribute("iterator", definition.iteratorClass);
			DefinitionFile.Add(root, "HelperSuperclass").InnerText = definition.helperSuperClass;
			foreach (string name in definition.testObjectNames)
			{
				XmlElement testObject = DefinitionFile.Add(root, "TestObject");
				testObject.SetAttribute("name", name);
				testObject.SetAttribute("id", (string) definition.mapIds[name]);
			}
			foreach (string name in definition.vpNames)
				DefinitionFile.Add(root, "VerificationPoint").SetAttribute("name", name);
			DefinitionFile.Write(root, file);
		}

		public static void Store(ScriptDefinition definition, string datastore, string scriptName)
		{
			Store(definition, GetFile(datastore, scriptName));
		}

		/// <summary>Throws RationalTestException unless the name can be a script's class name.</summary>
		public static void VerifyScriptName(string name, string language)
		{
			if (!IsIdentifier(name))
				throw new RationalTestException(Message.Fmt("scriptdefinition.invalid_script_name", name));
		}

		/// <summary>
		/// Throws RationalTestException unless each folder of the datastore-relative path can be
		/// part of a script's dotted name. The last part may be a file name with a suffix the
		/// datastore knows ("Script1.vb", "Pool.rftdp"); the suffix is not part of the check.
		/// </summary>
		public static void VerifyTestFolderName(string name, string language)
		{
			string[] parts = FileManager.ToRelativeName(name == null ? "" : name).Split('\\');
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];
				if (i == parts.Length - 1 && FileManager.GetFileType(FileManager.GetFileSuffix(part)) != 0)
					part = FileManager.StripFileSuffix(part);
				if (!IsIdentifier(part))
					throw new RationalTestException(Message.Fmt("scriptdefinition.invalid_folder_name", parts[i]));
			}
		}

		/// <summary>Throws RationalTestException unless the name can be a datapool's file name.</summary>
		public static void VerifyDatapoolName(string name, string language)
		{
			if (name == null || name.Trim().Length == 0 || name.IndexOfAny("\\/:*?\"<>|".ToCharArray()) >= 0
				|| name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw new RationalTestException(Message.Fmt("scriptdefinition.invalid_datapool_name", name));
		}

		public string GetDatastore()
		{
			return datastore;
		}

		/// <summary>The dotted name: a.b.Script1.</summary>
		public string GetScriptName()
		{
			return scriptName;
		}

		/// <summary>The script's source file.</summary>
		public FileInfo GetScriptFile()
		{
			return new FileInfo(FileManager.GetScriptFile(datastore, scriptName, language));
		}

		public FileInfo GetScriptDefinitionFile()
		{
			return GetFile(datastore, scriptName);
		}

		/// <summary>The helper class's source file.</summary>
		internal FileInfo GetHelperFile()
		{
			return new FileInfo(FileManager.ToPath(datastore, FileManager.GetFileDataStoreLocation(FileManager.HELPER) + "\\"
				+ scriptName.Replace('.', '\\') + FileManager.GetHelperClassNameSuffix() + "."
				+ FileManager.GetScriptLanguageSuffix(language)));
		}

		/// <summary>The datastore-relative name of the script's own map, used when it shares none.</summary>
		internal string GetPrivateMapName()
		{
			return FileManager.GetDataStoreRelativeName(scriptName, FileManager.PRIVATE_MAP);
		}

		internal string GetLanguage()
		{
			return language;
		}

		/// <summary>The datastore-relative name of the map.</summary>
		public string GetMapName()
		{
			return map;
		}

		public void SetMapName(string name)
		{
			map = name == null ? "" : FileManager.ToRelativeName(name);
			loadedMap = null;
		}

		public bool IsPrivateMap()
		{
			return FileManager.GetFileType(FileManager.GetFileSuffix(map)) == FileManager.PRIVATE_MAP;
		}

		/// <summary>The datastore-relative name of the datapool; "" when the script has none.</summary>
		public string GetDatapoolName()
		{
			return datapool;
		}

		public void SetDatapoolName(string name)
		{
			datapool = name == null ? "" : FileManager.ToRelativeName(name);
		}

		public bool IsPrivateDatapool()
		{
			return FileManager.IsPrivateDatapool(datapool);
		}

		/// <summary>Deletes the script's private datapool file, if it has one.</summary>
		public void RemovePrivateDatapool()
		{
			if (IsPrivateDatapool())
				File.Delete(FileManager.ToPath(datastore, datapool));
		}

		internal string GetIteratorClass()
		{
			return iteratorClass;
		}

		internal void SetIteratorClass(string name)
		{
			iteratorClass = name == null ? "" : name;
		}

		/// <summary>The dotted name of the helper's superclass; "" for the built-in one.</summary>
		public string GetHelperSuperClass()
		{
			return helperSuperClass;
		}

		public void SetHelperSuperClass(string name)
		{
			helperSuperClass = name == null ? "" : name;
		}

		/// <summary>The names of the test objects the script uses.</summary>
		public IEnumerator GetTestObjectNames()
		{
			return ((ArrayList) testObjectNames.Clone()).GetEnumerator();
		}

		/// <summary>The test object's id in the map; null when the script has no such test object.</summary>
		public string GetMapId(string testObject)
		{
			return (string) mapIds[testObject];
		}

		/// <summary>True when the map no longer holds the test object.</summary>
		public bool IsDeletedFromMap(string testObject)
		{
			return GetMappedTestObject(testObject) == null;
		}

		/// <summary>The test object's role as the map gives it; "" when the map no longer holds it.</summary>
		public string GetRole(string testObject)
		{
			MappedTestObject mapped = GetMappedTestObject(testObject);
			return mapped == null ? "" : mapped.GetRole();
		}

		/// <summary>The test object as the map holds it; null when it does not.</summary>
		internal MappedTestObject GetMappedTestObject(string testObject)
		{
			string id = GetMapId(testObject);
			if (id == null || map.Length == 0)
				return null;
			if (loadedMap == null)
			{
				FileInfo file = new FileInfo(FileManager.ToPath(datastore, map));
				loadedMap = file.Exists ? TestObjectMap.Load(file) : new TestObjectMap();
			}
			return loadedMap.Get(id);
		}

		public IEnumerator GetVpNames()
		{
			return ((ArrayList) vpNames.Clone()).GetEnumerator();
		}

		/// <summary>Adds a test object the script uses, by its id in the map, or points the name at another id.</summary>
		internal void AddTestObject(string name, string mapId)
		{
			if (!testObjectNames.Contains(name))
				testObjectNames.Add(name);
			mapIds[name] = mapId;
		}

		internal void AddVpName(string name)
		{
			if (!vpNames.Contains(name))
				vpNames.Add(name);
		}

		/// <summary>Drops a test object from those the script uses; the map keeps it.</summary>
		internal void RemoveTestObject(string name)
		{
			testObjectNames.Remove(name);
			mapIds.Remove(name);
		}

		/// <summary>Drops a verification point from the script's; its baseline file stays.</summary>
		internal void RemoveVpName(string name)
		{
			vpNames.Remove(name);
		}

		/// <summary>The baseline file of a verification point: beside the definition, Script1.name.base.rftvp.</summary>
		public string GetVpFileName(string vp)
		{
			return FileManager.ToPath(datastore, FileManager.StripFileSuffix(
				FileManager.GetDataStoreRelativeName(scriptName, FileManager.SCRIPT_DEFINITION))
				+ "." + vp + "." + VP_BASELINE + "." + FileManager.GetFileSuffix(FileManager.VP));
		}

		/// <summary>
		/// The files that belong to the script and exist: its source, definition, helper, private
		/// map, private datapool and VP baselines; datastore-relative or full paths.
		/// </summary>
		public string[] GetScriptAssets(bool relative)
		{
			ArrayList files = new ArrayList();
			files.Add(GetScriptFile().FullName);
			files.Add(GetScriptDefinitionFile().FullName);
			files.Add(GetHelperFile().FullName);
			if (IsPrivateMap())
				files.Add(FileManager.ToPath(datastore, map));
			if (IsPrivateDatapool())
				files.Add(FileManager.ToPath(datastore, datapool));
			foreach (string vp in vpNames)
				files.Add(GetVpFileName(vp));
			ArrayList assets = new ArrayList();
			foreach (string file in files)
			{
				if (File.Exists(file))
					assets.Add(relative ? FileManager.GetRelativeName(datastore, file) : new FileInfo(file).FullName);
			}
			return (string[]) assets.ToArray(typeof(string));
		}

		private void Read(FileInfo file)
		{
			XmlElement root = DefinitionFile.Read(file, ROOT);
			language = root.GetAttribute("language");
			map = Text(root, "Map");
			datapool = Text(root, "Datapool");
			XmlElement datapoolElement = (XmlElement) root.SelectSingleNode("Datapool");
			iteratorClass = datapoolElement == null ? "" : datapoolElement.GetAttribute("iterator");
			helperSuperClass = Text(root, "HelperSuperclass");
			foreach (XmlElement testObject in root.SelectNodes("TestObject"))
			{
				string name = testObject.GetAttribute("name");
				testObjectNames.Add(name);
				mapIds[name] = testObject.GetAttribute("id");
			}
			foreach (XmlElement vp in root.SelectNodes("VerificationPoint"))
				vpNames.Add(vp.GetAttribute("name"));
		}

		private static string Text(XmlElement root, string name)
		{
			XmlNode node = root.SelectSingleNode(name);
			return node == null ? "" : node.InnerText;
		}

		/// <summary>The dotted name of "a\b\Script1", "\a\b\Script1", "a/b/Script1" or "a.b.Script1".</summary>
		private static string ToScriptName(string name)
		{
			return FileManager.ToRelativeName(name).Replace('\\', '.').Trim('.');
		}

		private static bool IsIdentifier(string name)
		{
			if (name == null || name.Length == 0 || !(Char.IsLetter(name[0]) || name[0] == '_') || name == "_")
				return false;
			foreach (char c in name)
			{
				if (!(Char.IsLetterOrDigit(c) || c == '_'))
					return false;
			}
			return true;
		}
	}
}
