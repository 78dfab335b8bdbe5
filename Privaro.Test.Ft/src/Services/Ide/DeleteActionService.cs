using System;
using System.Collections;
using System.IO;
using System.Text;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Deletes the items of a datastore with what belongs to them: a script with its helper,
	/// definition and other own files; a map or a datapool, after the user agrees to take it from
	/// the scripts that use it; a file; a folder (a log folder lies outside any datastore); a
	/// project with its datastore. deleteFromCM first takes the elements out of source control;
	/// what is left on disk is then deleted. A cancel, the user's or the monitor's, throws
	/// RationalCMInterruptedException.
	/// </summary>
	public sealed class DeleteActionService
	{
		private DeleteActionService()
		{
		}

		/// <summary>Deletes the datastore of the project (its file or its folder).</summary>
		public static void DeleteProject(string path, string project, bool underCM, bool deleteFromCM, IMessageDialog messageDialog)
		{
			string datastore = File.Exists(project) ? Path.GetDirectoryName(project) : project;
			Delete(new string[] { datastore }, underCM && deleteFromCM, new NullActionMonitor());
		}

		/// <summary>
		/// Deletes the script (shortName: datastore-relative, without suffix) with its own files; the
		/// paths deleted are added to changes, one a line.
		/// </summary>
		public static void DeleteScript(string shortName, string path, string datastore, bool deleteFromCM, StringBuilder changes, IActionMonitor monitor)
		{
			string[] files = ScriptDefinition.Load(datastore, shortName).GetScriptAssets(false);
			Delete(files, deleteFromCM, monitor);
			foreach (string file in files)
				changes.Append(file).Append(Environment.NewLine);
		}

		/// <summary>Deletes the shared map (shortName: datastore-relative); the scripts that used it get maps of their own.</summary>
		public static void DeleteMap(string shortName, string path, string datastore, bool deleteFromCM, IActionMonitor monitor, IMessageDialog messageDialog)
		{
			IEnumerator scripts = DatastoreDefinition.Get(datastore).GetObjectMapScripts(shortName);
			foreach (ScriptDefinition script in Release(datastore, scripts, "deleteactionservice.map_used", shortName, messageDialog))
			{
				script.SetMapName(script.GetPrivateMapName());
				TestObjectMap.Store(new TestObjectMap(), new FileInfo(FileManager.ToPath(datastore, script.GetMapName())));
				ScriptDefinition.Store(script, script.GetScriptDefinitionFile());
			}
			Delete(new string[] { path }, deleteFromCM, monitor);
		}

		/// <summary>Deletes the shared datapool (shortName: datastore-relative); the scripts that used it are left with none.</summary>
		public static void DeleteDatapool(string shortName, string path, string datastore, bool deleteFromCM, IActionMonitor monitor, IMessageDialog messageDialog)
		{
			IEnumerator scripts = DatastoreDefinition.Get(datastore).GetDatapoolScripts(shortName);
			foreach (ScriptDefinition script in Release(datastore, scripts, "deleteactionservice.datapool_used", shortName, messageDialog))
			{
				script.SetDatapoolName("");
				ScriptDefinition.Store(script, script.GetScriptDefinitionFile());
			}
			Delete(new string[] { path }, deleteFromCM, monitor);
		}

		public static void DeleteFile(string path, string datastore, bool deleteFromCM, IActionMonitor monitor)
		{
			Delete(new string[] { path }, deleteFromCM, monitor);
		}

		/// <summary>
		/// Deletes the folder with everything in it; in a datastore, the files its scripts keep
		/// under resources go too.
		/// </summary>
		public static void DeleteFolder(string path, string datastore, bool deleteFromCM, IActionMonitor monitor)
		{
			ArrayList folders = new ArrayList();
			folders.Add(path);
			string relative = datastore == null ? null : FileManager.GetRelativeName(datastore, path);
			if (relative != null && relative.Length > 0 && FileManager.CheckForSpecialFolders(relative).Length == 0)
			{
				string resources = FileManager.ToPath(datastore, FileManager.RESOURCES + "\\" + relative);
				if (Directory.Exists(resources))
					folders.Add(resources);
			}
			Delete((string[]) folders.ToArray(typeof(string)), deleteFromCM, monitor);
		}

		// Asks the user whether the scripts may lose the map or datapool, and gives their
		// definitions, checked out where they are under CM; a No cancels the delete.
		private static ArrayList Release(string datastore, IEnumerator scripts, string question, string name, IMessageDialog messageDialog)
		{
			ArrayList names = new ArrayList();
			while (scripts.MoveNext())
				names.Add(scripts.Current);
			ArrayList definitions = new ArrayList();
			if (names.Count > 0 && !messageDialog.AskYesNoQuestion(Message.Fmt(question, name), names.ToArray()))
				throw new RationalCMInterruptedException();
			foreach (string script in names)
			{
				ScriptDefinition definition = ScriptDefinition.Load(datastore, script);
				new CMFileTransaction(definition.GetScriptDefinitionFile().FullName).CheckoutIfNecessary("", true, false);
				definitions.Add(definition);
			}
			return definitions;
		}

		// Takes the files and folders out of source control when asked, then off the disk.
		private static void Delete(string[] paths, bool deleteFromCM, IActionMonitor monitor)
		{
			if (deleteFromCM)
			{
				CMListTransaction transaction = new CMListTransaction(monitor);
				transaction.MakeListFromPaths(paths.GetEnumerator());
				transaction.Remove(ICMTransactionRemove.NONE);
			}
			foreach (string path in paths)
			{
				monitor.CheckCancel();
				if (Directory.Exists(path))
					Directory.Delete(path, true);
				else if (File.Exists(path))
					File.Delete(path);
			}
		}
	}
}
