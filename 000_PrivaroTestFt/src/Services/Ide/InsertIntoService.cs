using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Inserts into a script what the user picks in the application under test (a test object,
	/// or a verification point on one) through the client, while the IDE's window steps aside
	/// as its record setting says; and gives the code text that calls what was inserted.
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
