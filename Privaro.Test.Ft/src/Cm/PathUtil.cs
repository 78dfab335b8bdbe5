using System;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// Turns the paths of a datastore's files into the names the datastore knows them by, and back.
	/// </summary>
	public class PathUtil
	{
		/// <summary>The path relative to the datastore, suffix kept; the path itself when it lies outside.</summary>
		public string GetDatastoreRelativeFileName(string datastore, string path)
		{
			string relative = datastore == null ? null : FileManager.GetRelativeName(datastore, path);
			return relative == null ? path : relative;
		}

		/// <summary>The folder of the datastore the file lies in; null when it lies in none.</summary>
		public string GetDatastoreFromFileName(string path)
		{
			return DatastoreDefinition.GetDatastorePathForFile(new FileInfo(path));
		}

		/// <summary>The definition of the script whose source file this is.</summary>
		public ScriptDefinition GetScriptDefinitionFromScriptFileName(string path)
		{
			string datastore = GetDatastoreFromFileName(path);
			if (datastore == null)
				throw new RationalTestException(Message.Fmt("scriptdefinition.not_found", path, ""));
			return ScriptDefinition.Load(datastore, StripExtension(GetDatastoreRelativeFileName(datastore, path)));
		}

		/// <summary>The source file of the script a private datapool belongs to.</summary>
		public string GetScriptPathFromPrivateDatapoolLocation(string datapoolPath)
		{
			string datastore = GetDatastoreFromFileName(datapoolPath);
			string resources = FileManager.ToPath(datastore, FileManager.GetFileDataStoreLocation(FileManager.PRIVATE_DATAPOOL));
			string scriptName = StripExtension(GetDatastoreRelativeFileName(resources, datapoolPath));
			return ScriptDefinition.Load(datastore, scriptName).GetScriptFile().FullName;
		}

		public string StripExtension(string path)
		{
			return FileManager.StripFileSuffix(path);
		}

		/// <summary>"a\b\Script1" (or with slashes) gives "a.b.Script1".</summary>
		public string ConvertSlashToDot(string path)
		{
			return FileManager.ToRelativeName(path).Replace('\\', '.');
		}
	}
}
