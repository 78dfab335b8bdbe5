using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The source-control operations on a script: on its source, helper and definition, its map,
	/// its datapool and its VP baselines, those that exist. Renaming and copying take the script's
	/// own files (all but a shared map or datapool) to the new name.
	/// </summary>
	public class CMScriptTransaction : CMBaseTransaction
	{
		private ScriptDefinition definition;

		public CMScriptTransaction(ScriptDefinition definition) : this(definition, null)
		{
		}

		public CMScriptTransaction(ScriptDefinition definition, IActionMonitor monitor) : base(monitor)
		{
			this.definition = definition;
		}

		/// <summary>The script by its dotted name; its files so far when it has no definition yet.</summary>
		public CMScriptTransaction(string datastore, string scriptName) : base(null)
		{
			definition = ScriptDefinition.GetFile(datastore, scriptName).Exists
				? ScriptDefinition.Load(datastore, scriptName) : new ScriptDefinition(datastore, scriptName, "vb");
		}

		public FileLinkedList List()
		{
			return MakeList();
		}

		protected override FileLinkedList MakeList()
		{
			ArrayList paths = GetOwnFiles();
			if (!definition.IsPrivateMap() && definition.GetMapName().Length > 0)
				paths.Add(GetSharedMap());
			if (!definition.IsPrivateDatapool() && definition.GetDatapoolName().Length > 0)
				paths.Add(FileManager.ToPath(definition.GetDatastore(), definition.GetDatapoolName()));
			FileLinkedList list = new FileLinkedList();
			foreach (string path in paths)
			{
				if (File.Exists(path))
					list.Add(new DiskObj(path));
			}
			return list;
		}

		/// <summary>Merges the latest version into the shared map when it is checked out from an older one.</summary>
		public void MergeSharedMap()
		{
			if (IsSharedMapCheckedOut())
				ClearCase.GetInstance().Merge(GetSharedMap());
			Changed(GetSharedMap());
		}

		/// <summary>Checks in the shared map when this view has it checked out.</summary>
		public void CheckinSharedMap(string comment, bool keepCheckedOut)
		{
			if (!IsSharedMapCheckedOut())
				return;
			bool reserved = GetState(GetSharedMap()).IsCheckedOutSelfReserved();
			ClearCase.GetInstance().CheckIn(GetSharedMap(), comment);
			if (keepCheckedOut)
				ClearCase.GetInstance().CheckOut(GetSharedMap(), comment, reserved, true, true);
			Changed(GetSharedMap());
		}

		/// <summary>Renames the script (a dotted name) with its own files; its source and helper follow the new name.</summary>
		public void RenameTo(string newName)
		{
			foreach (string path in GetOwnFiles())
			{
				// a private datapool stays where the new name is the old one's but for its folders
				if (File.Exists(path) && NewPath(path, newName) != path)
					Move(path, NewPath(path, newName));
			}
			definition = FollowName(newName);
		}

		/// <summary>Copies the script's own files to a new script (a dotted name) whose source is newFilePath.</summary>
		public void CopyTo(string newName, string newFilePath)
		{
			string source = definition.GetScriptFile().FullName;
			foreach (string path in GetOwnFiles())
			{
				if (File.Exists(path))
					Copy(path, path == source ? newFilePath : NewPath(path, newName));
			}
			FollowName(newName);
		}

		// The source, helper, definition, private map and datapool and VP baselines, existing or not.
		private ArrayList GetOwnFiles()
		{
			string datastore = definition.GetDatastore();
			ArrayList paths = new ArrayList();
			paths.Add(definition.GetScriptFile().FullName);
			paths.Add(definition.GetHelperFile().FullName);
			paths.Add(definition.GetScriptDefinitionFile().FullName);
			if (definition.IsPrivateMap())
				paths.Add(FileManager.ToPath(datastore, definition.GetMapName()));
			if (definition.IsPrivateDatapool())
				paths.Add(FileManager.ToPath(datastore, definition.GetDatapoolName()));
			IEnumerator vps = definition.GetVpNames();
			while (vps.MoveNext())
				paths.Add(definition.GetVpFileName((string) vps.Current));
			return paths;
		}

		private string GetSharedMap()
		{
			return FileManager.ToPath(definition.GetDatastore(), definition.GetMapName());
		}

		private bool IsSharedMapCheckedOut()
		{
			return !definition.IsPrivateMap() && definition.GetMapName().Length > 0
				&& GetState(GetSharedMap()).IsCheckedOutSelf();
		}

		// Where one of the script's own files goes under the new name: the same place relative to
		// the script's name, so a\Old.vb gives b\New.vb and resources\a\OldHelper.vb gives
		// resources\b\NewHelper.vb.
		private string NewPath(string path, string newName)
		{
			string datastore = definition.GetDatastore();
			string relative = FileManager.GetRelativeName(datastore, path);
			string oldBase = definition.GetScriptName().Replace('.', '\\');
			// a private datapool lies in resources under the script's name without its folders
			if (path.EndsWith("." + FileManager.GetFileSuffix(ITypes.SDS), StringComparison.OrdinalIgnoreCase))
			{
				oldBase = FileManager.GetBaseName(definition.GetScriptName());
				newName = FileManager.GetBaseName(newName);
			}
			string location = relative.StartsWith(oldBase + ".", StringComparison.OrdinalIgnoreCase) ? "" : FileManager.RESOURCES + "\\";
			return FileManager.ToPath(datastore, location + newName.Replace('.', '\\') + relative.Substring(location.Length + oldBase.Length));
		}

		// Points the new script's definition at its own private map and datapool, then fixes up
		// its source and helper for the new name.
		private ScriptDefinition FollowName(string newName)
		{
			string datastore = definition.GetDatastore();
			ScriptDefinition moved = ScriptDefinition.Load(datastore, newName);
			if (moved.IsPrivateMap() || moved.IsPrivateDatapool())
			{
				CheckOutToChange(moved.GetScriptDefinitionFile().FullName);
				if (moved.IsPrivateMap())
					moved.SetMapName(FileManager.GetRelativeName(datastore, NewPath(FileManager.ToPath(datastore, moved.GetMapName()), newName)));
				if (moved.IsPrivateDatapool())
					moved.SetDatapoolName(FileManager.GetRelativeName(datastore, NewPath(FileManager.ToPath(datastore, moved.GetDatapoolName()), newName)));
				ScriptDefinition.Store(moved, moved.GetScriptDefinitionFile());
			}
			FixContent(moved.GetScriptFile().FullName, definition.GetScriptName(), moved.GetScriptName());
			FixContent(moved.GetHelperFile().FullName, definition.GetScriptName(), moved.GetScriptName());
			return moved;
		}
	}
}
