using System.IO;
using System.Text;
using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Inserts into a script what the user picks in the application under test (a test object,
	/// a verification point on one, or data-driven commands) through the client, while the IDE's
	/// window steps aside as its record setting says; and gives the code text that calls what was
	/// inserted.
	/// </summary>
	public class InsertIntoService
	{
		private readonly IActionMonitor monitor;
		private readonly IIDEModes modes;

		public InsertIntoService(IActionMonitor monitor, IIDEModes modes)
		{
			this.monitor = monitor;
			this.modes = modes;
		}

		/// <summary>The name of the test object picked and added to the script, or null when none was.</summary>
		public string InsertTestObject(ScriptDefinition definition, string datastore, string script)
		{
			Begin();
			try
			{
				return FtClientManager.GetClient(datastore, false).InsertTestObject(definition);
			}
			finally
			{
				End();
			}
		}

		/// <summary>"VP=" and "TestObjectName=" followed by the names of the VP recorded and its test object, or null when none was.</summary>
		public string[] InsertVP(ScriptDefinition definition, string datastore, string script)
		{
			Begin();
			try
			{
				return FtClientManager.GetClient(datastore, false).InsertVP(definition);
			}
			finally
			{
				End();
			}
		}

		/// <summary>
		/// The data-driven commands: the client captures test objects into the script's map; each
		/// new one gets a column of the script's datapool (its private one, made when it has none)
		/// holding the value the object shows, in every record or in a first one. Gives the lines
		/// that set the objects from their columns, or null when none was captured.
		/// </summary>
		public string InsertDataDrivenCommands(ScriptDefinition definition, string datastore, string script)
		{
			string[][] captured;
			Begin();
			try
			{
				captured = FtClientManager.GetClient(datastore, false).CaptureDataDriven(definition);
			}
			finally
			{
				End();
			}
			if (captured == null)
				return null;
			if (definition.GetDatapoolName().Length == 0)
			{
				definition.SetDatapoolName(FileManager.GetDataStoreRelativeName(FileManager.GetBaseName(script), ITypes.SDS));
				ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
			}
			FileInfo file = new FileInfo(FileManager.ToPath(datastore, definition.GetDatapoolName()));
			IDatapool datapool = file.Exists ? DatapoolFactory.Get().Load(file, true) : DatapoolFactory.Get().ConstructDatapool();
			if (datapool.GetEquivalenceClassCount() == 0)
				datapool.AppendEquivalenceClass(datapool.ConstructEquivalenceClass());
			IDatapoolEquivalenceClass records = datapool.GetEquivalenceClass(datapool.GetDefaultEquivalenceClassIndex());
			if (records.GetRecordCount() == 0)
				records.AppendRecord(records.ConstructRecord(null));
			StringBuilder code = new StringBuilder();
			foreach (string[] testObject in captured)
			{
				if (datapool.GetVariableIndex(testObject[0]) == -1)
				{
					IDatapoolVariable column = datapool.ConstructVariable();
					column.SetName(testObject[0]);
					datapool.AppendVariable(column);
					for (int i = 0; i < records.GetRecordCount(); i++)
						records.GetRecord(i).GetCell(datapool.GetVariableCount() - 1).SetCellValue(testObject[1]);
				}
				code.Append(code.Length == 0 ? "" : "\n\t\t").Append(testObject[0]).Append("().SetText(DpString(\"")
					.Append(testObject[0]).Append("\"))").Append(definition.GetLanguage() == "cs" ? ";" : "");
			}
			DatapoolFactory.Get().SaveAs(datapool, file);
			DatapoolFactory.Get().Unload(datapool);
			return code.ToString();
		}

		private void Begin()
		{
			monitor.BeginTask(Message.Fmt("vs.progress.pleasewait"), -1);
			if (modes != null)
				modes.SetToRecord();
		}

		private void End()
		{
			if (modes != null)
				modes.SetToAfterRecord();
		}

		/// <summary>What follows a test object's name to call one of its members: the member list opens after it.</summary>
		public static string GetTestObjectSuffix()
		{
			return "().";
		}

		/// <summary>
		/// What calls a VP: after its test object's name, the object performs the VP when the
		/// baseline is the object's own data; otherwise the VP performs itself.
		/// </summary>
		public static string GetVpSuffix(string vp, bool returnObject)
		{
			return returnObject ? ".PerformTest(" + vp + "VP())" : vp + "VP().PerformTest()";
		}

		/// <summary>What calls a dynamic VP, which finds its test object itself when it is performed.</summary>
		public static string GetDynamicVpSuffix(string vp)
		{
			return vp + "VP().PerformTest()";
		}

		/// <summary>What calls a manual VP, whose actual value the script gives it.</summary>
		public static string GetManualVpSuffix(string vp)
		{
			return "VpManual(\"" + vp + "\", Nothing).PerformTest()";
		}
	}
}
