using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp.Impl;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Renames a test object or a verification point of a script everywhere the script keeps
	/// it: a test object in the definition (its id in the map stays) and in the baselines of the
	/// VPs on it; a VP in the definition and in its baseline's file name. The helper is written
	/// again with the new name; the script's own source is the caller's to change.
	/// </summary>
	public class RenameAssetService
	{
		private readonly string datastore;
		private readonly string script;
		private readonly bool isTestObject;

		public RenameAssetService(string datastore, string script, bool isTestObject)
		{
			this.datastore = datastore;
			this.script = script;
			this.isTestObject = isTestObject;
		}

		/// <summary>Null when the asset can take the new name; else what stops it, for the user.</summary>
		public string ValidateAssetName(string oldName, string newName)
		{
			ArrayList names = GetNames(ScriptDefinition.Load(datastore, script));
			if (!names.Contains(oldName))
				return Message.Fmt("renameassetservice.not_found", oldName, script);
			try
			{
				ScriptDefinition.VerifyScriptName(newName, "vb");
			}
			catch (RationalTestException)
			{
				return Message.Fmt("renameassetservice.invalid_name", newName);
			}
			// the helper's members differ in more than case, as Visual Basic names must
			foreach (string name in names)
			{
				if (name != oldName && String.Compare(name, newName, true) == 0)
					return Message.Fmt("renameassetservice.exists", newName, script);
			}
			return null;
		}

		public void Rename(IActionMonitor monitor, string oldName, string newName)
		{
			monitor.BeginTask(script, 1);
			ScriptDefinition definition = ScriptDefinition.Load(datastore, script);
			if (isTestObject)
			{
				string id = definition.GetMapId(oldName);
				definition.RemoveTestObject(oldName);
				definition.AddTestObject(newName, id);
				IEnumerator vps = definition.GetVpNames();
				while (vps.MoveNext())
				{
					string file = definition.GetVpFileName((string) vps.Current);
					if (!File.Exists(file))
						continue;
					TestData baseline = (TestData) FtVerificationPointData.Load(file);
					if (oldName.Equals(baseline.GetVPMetaData(FtVerificationPoint.TEST_OBJECT)))
					{
						baseline.SetVPMetaData(FtVerificationPoint.TEST_OBJECT, newName);
						FtVerificationPointData.Store(baseline, file);
					}
				}
			}
			else
			{
				string from = definition.GetVpFileName(oldName);
				definition.RemoveVpName(oldName);
				definition.AddVpName(newName);
				string to = definition.GetVpFileName(newName);
				if (File.Exists(from) && from != to)
					File.Move(from, to);
			}
			ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
			HelperWriter.Write(definition);
			monitor.Worked(1);
		}

		private ArrayList GetNames(ScriptDefinition definition)
		{
			ArrayList names = new ArrayList();
			IEnumerator enumerator = isTestObject ? definition.GetTestObjectNames() : definition.GetVpNames();
			while (enumerator.MoveNext())
				names.Add(enumerator.Current);
			return names;
		}
	}
}
