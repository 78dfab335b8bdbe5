using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Deletes the assets of a script that the user chose in its asset view: the test objects
	/// leave the script's map and definition, the verification points leave the definition and
	/// their baselines are deleted, and the private datapool is deleted and unlinked. The helper
	/// is written again afterwards, without them.
	/// </summary>
	public class DeleteAssetActionService
	{
		private readonly string datastore;
		private readonly string script;
		private ArrayList testObjects = new ArrayList();
		private ArrayList vps = new ArrayList();
		private string datapool;

		public DeleteAssetActionService(string datastore, string script)
		{
			this.datastore = datastore;
			this.script = script;
		}

		public void SetTestObjects(ArrayList names)
		{
			testObjects = names == null ? new ArrayList() : names;
		}

		public void SetVPs(ArrayList names)
		{
			vps = names == null ? new ArrayList() : names;
		}

		/// <summary>The caption of the private datapool to delete; null keeps it.</summary>
		public void SetDatapool(string caption)
		{
			datapool = caption;
		}

		/// <summary>The names of the chosen assets, as the user is asked to confirm them.</summary>
		public string[] GetAssets()
		{
			ArrayList assets = new ArrayList(testObjects);
			assets.AddRange(vps);
			if (datapool != null)
				assets.Add(datapool);
			return (string[]) assets.ToArray(typeof(string));
		}

		public string GetScriptName()
		{
			return script;
		}

		public void DeleteAssets(IActionMonitor monitor)
		{
			ScriptDefinition definition = ScriptDefinition.Load(datastore, script);
			monitor.BeginTask(script, testObjects.Count + vps.Count + 1);
			int worked = 0;
			FileInfo mapFile = new FileInfo(FileManager.ToPath(datastore, definition.GetMapName()));
			if (testObjects.Count > 0 && mapFile.Exists)
			{
				TestObjectMap map = TestObjectMap.Load(mapFile);
				foreach (string name in testObjects)
					map.Remove(definition.GetMapId(name));
				TestObjectMap.Store(map, mapFile);
			}
			foreach (string name in testObjects)
			{
				definition.RemoveTestObject(name);
				monitor.Worked(++worked);
			}
			foreach (string vp in vps)
			{
				File.Delete(definition.GetVpFileName(vp));
				definition.RemoveVpName(vp);
				monitor.Worked(++worked);
			}
			if (datapool != null && definition.IsPrivateDatapool())
			{
				definition.RemovePrivateDatapool();
				definition.SetDatapoolName("");
			}
			// the map is read again for the helper, which leaves out the test objects it no longer holds
			definition.SetMapName(definition.GetMapName());
			ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
			HelperWriter.Write(definition);
			monitor.Worked(++worked);
		}
	}
}
