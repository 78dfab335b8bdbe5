using System;
using System.Collections;
using System.IO;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The file-type table of a datastore and the path helpers built on it. Every kind of file has
	/// a type code, a suffix (without the dot) and the folder of the datastore it lives in: ""
	/// for the user's own folders, "resources" for the files that belong to one script. A script
	/// "a.b.Script1" has its source in a\b\Script1.vb and its definition, helper, private map,
	/// private datapool and VP baselines under resources\a\b.
	/// </summary>
	public sealed class FileManager
	{
		public const int PROJECT = 1;
		public const int HELPER_LOCATION = 2;
		public const int SCRIPT_DEFINITION = 3;
		public const int SHARED_MAP = 4;
		public const int PRIVATE_MAP = 5;
		public const int VP = 6;
		public const int LEFTOVER = 8;
		public const int HELPER = 9;
		public const int DATA_TRANSFER = 10;
		public const int VB_SOURCE = 11;
		public const int SCRIPT_SOURCE = 13;
		public const int CS_SOURCE = 15;
		public const int SHARED_DATAPOOL = 21;
		public const int PRIVATE_DATAPOOL = 22;

		internal const string RESOURCES = "resources";

		// code, suffix, location; where two codes share a suffix, the first is the suffix's type
		private static readonly object[][] table = {
			new object[] { PROJECT, "rftvs", "" },
			new object[] { SCRIPT_DEFINITION, "rftdef", RESOURCES },
			new object[] { SHARED_MAP, "rftmap", "" },
			new object[] { PRIVATE_MAP, "rftxmap", RESOURCES },
			new object[] { VP, "rftvp", RESOURCES },
			new object[] { LEFTOVER, "keep", "" },
			new object[] { DATA_TRANSFER, "rftvdtr", "" },
			new object[] { VB_SOURCE, "vb", "" },
			new object[] { CS_SOURCE, "cs", "" },
			new object[] { SCRIPT_SOURCE, "vb", "" },
			new object[] { HELPER, "vb", RESOURCES },
			new object[] { HELPER_LOCATION, "", RESOURCES },
			new object[] { SHARED_DATAPOOL, "rftdp", "" },
			new object[] { PRIVATE_DATAPOOL, "rftxdp", RESOURCES },
		};

		private static readonly string[] languages = { "vb", "cs" };

		// folders of a datastore that hold no user assets: the scripts' own files and the IDE's build output
		private static readonly string[] specialFolders = { RESOURCES, "bin", "obj" };

		private FileManager()
		{
		}

		/// <summary>The suffix of the path without the dot; "" when it has none.</summary>
		public static string GetFileSuffix(string path)
		{
			if (path == null)
				return "";
			string name = StripDirectory(path);
			int dot = name.LastIndexOf('.');
			return dot < 0 ? "" : name.Substring(dot + 1);
		}

		/// <summary>The suffix of a type, without the dot; "" for an unknown type.</summary>
		public static string GetFileSuffix(int type)
		{
			object[] row = Find(type);
			return row == null ? "" : (string) row[1];
		}

		/// <summary>The type of a suffix (given with or without its dot, in any case); 0 when unknown.</summary>
		public static int GetFileType(string suffix)
		{
			if (suffix == null)
				return 0;
			suffix = suffix.TrimStart('.');
			foreach (object[] row in table)
			{
				if (((string) row[1]).Length > 0 && String.Compare((string) row[1], suffix, true) == 0)
					return (int) row[0];
			}
			return 0;
		}

		/// <summary>The folder, relative to the datastore, that holds files of the type.</summary>
		public static string GetFileDataStoreLocation(int type)
		{
			object[] row = Find(type);
			return row == null ? "" : (string) row[2];
		}

		/// <summary>
		/// The datastore-relative name of a file of the type: its location, then the name with dots
		/// as folders, then the type's suffix. "a.Foo" and 3 give resources\a\Foo.rftdef.
		/// </summary>
		public static string GetDataStoreRelativeName(string name, int type)
		{
			string relative = name.Replace('.', '\\') + "." + GetFileSuffix(type);
			string location = GetFileDataStoreLocation(type);
			return location.Length == 0 ? relative : location + "\\" + relative;
		}

		public static string GetProjectSuffix()
		{
			return GetFileSuffix(PROJECT);
		}

		public static string GetHelperClassNameSuffix()
		{
			return "Helper";
		}

		public static bool IsSupportedLanguageSuffix(string suffix)
		{
			return Array.IndexOf(languages, suffix == null ? null : suffix.ToLower()) >= 0;
		}

		/// <summary>The suffix of the source files of a script language.</summary>
		public static string GetScriptLanguageSuffix(string language)
		{
			return language.ToLower();
		}

		/// <summary>The source file of a script: "a.b.Script1" in C:\ds gives C:\ds\a\b\Script1.vb.</summary>
		public static string GetScriptFile(string datastore, string scriptName, string language)
		{
			return ToPath(datastore, ToRelativeName(scriptName).Replace('.', '\\') + "." + GetScriptLanguageSuffix(language));
		}

		public static bool IsPrivateDatapool(string path)
		{
			return GetFileType(GetFileSuffix(path)) == PRIVATE_DATAPOOL;
		}

		/// <summary>
		/// True for a script's helper: a source file under the datastore's helper location whose
		/// class name ends with the helper suffix.
		/// </summary>
		public static bool IsHelper(string datastore, string path)
		{
			if (datastore == null || path == null || !IsSupportedLanguageSuffix(GetFileSuffix(path)))
				return false;
			string relative = GetRelativeName(datastore, path);
			return relative != null
				&& relative.StartsWith(GetFileDataStoreLocation(HELPER) + "\\", StringComparison.OrdinalIgnoreCase)
				&& StripFileSuffix(StripDirectory(path)).EndsWith(GetHelperClassNameSuffix());
		}

		/// <summary>
		/// "" for a datastore-relative folder that holds user assets; the special folder it lies in
		/// (the scripts' resources or the IDE's build output) otherwise.
		/// </summary>
		public static string CheckForSpecialFolders(string relativeFolder)
		{
			string first = ToRelativeName(relativeFolder);
			int separator = first.IndexOf('\\');
			if (separator >= 0)
				first = first.Substring(0, separator);
			foreach (string special in specialFolders)
			{
				if (String.Compare(first, special, true) == 0)
					return first;
			}
			return "";
		}

		/// <summary>The path without the suffix of its last part.</summary>
		public static string StripFileSuffix(string path)
		{
			int dot = path.LastIndexOf('.');
			return dot < 0 || dot < path.LastIndexOfAny(new char[] { '\\', '/' }) ? path : path.Substring(0, dot);
		}

		/// <summary>The folder part of a path; "" for a bare name.</summary>
		public static string GetDirectory(string path)
		{
			int separator = path.LastIndexOfAny(new char[] { '\\', '/' });
			return separator < 0 ? "" : path.Substring(0, separator);
		}

		/// <summary>The last part of a path.</summary>
		public static string StripDirectory(string path)
		{
			return path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
		}

		/// <summary>The last part of a dotted name: "a.b.Foo" gives "Foo".</summary>
		public static string GetBaseName(string dottedName)
		{
			return dottedName.Substring(dottedName.LastIndexOf('.') + 1);
		}

		/// <summary>
		/// The type of a file given by its path: a helper is told from other source files by where
		/// it lies; everything else by its suffix.
		/// </summary>
		internal static int GetFileTypeOfPath(string path)
		{
			int type = GetFileType(GetFileSuffix(path));
			if (IsSupportedLanguageSuffix(GetFileSuffix(path)))
			{
				string datastore = Script.Impl.DatastoreDefinition.GetDatastorePathForFile(new FileInfo(path));
				if (IsHelper(datastore, path))
					return HELPER;
			}
			return type;
		}

		/// <summary>
		/// A relative name in its stored form: backslashes between the parts, none at either end.
		/// </summary>
		internal static string ToRelativeName(string name)
		{
			return name.Replace('/', '\\').Trim('\\');
		}

		/// <summary>The path of a relative name (in stored form) in the folder.</summary>
		internal static string ToPath(string folder, string relativeName)
		{
			return Path.Combine(folder, ToRelativeName(relativeName).Replace('\\', Path.DirectorySeparatorChar));
		}

		/// <summary>The path relative to the folder, in stored form; null when it lies outside it.</summary>
		internal static string GetRelativeName(string folder, string path)
		{
			string full = Path.GetFullPath(path).TrimEnd('\\', '/');
			string root = Path.GetFullPath(folder).TrimEnd('\\', '/');
			if (String.Compare(full, root, true) == 0)
				return "";
			if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
				|| (full[root.Length] != '\\' && full[root.Length] != '/'))
				return null;
			return ToRelativeName(full.Substring(root.Length));
		}

		private static object[] Find(int type)
		{
			foreach (object[] row in table)
			{
				if ((int) row[0] == type)
					return row;
			}
			return null;
		}
	}
}
