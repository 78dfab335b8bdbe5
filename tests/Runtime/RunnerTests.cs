using System;
using System.IO;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Xunit;

namespace Privaro.Test.Ft.Tests.Runtime
{
	/// <summary>The launcher's run options, -iterations All and -interactive, as the runner takes them.</summary>
	public class RunnerTests
	{
		private const string SCRIPT = "Privaro.Test.Ft.Tests.Runtime.RunOptions";

		/// <summary>Runs the script with the options; gives the warnings it logged, one an iteration.</summary>
		private static string Run(string datapool, params string[] options)
		{
			string datastore = Playback.CopySamples();
			string definition = Path.Combine(datastore, "resources", SCRIPT.Replace('.', Path.DirectorySeparatorChar) + ".rftdef");
			Directory.CreateDirectory(Path.GetDirectoryName(definition));
			File.WriteAllText(definition, "<ScriptDefinition language=\"cs\"><Map></Map><Datapool>" + datapool + "</Datapool></ScriptDefinition>");
			File.WriteAllText(Path.Combine(datastore, "orders.csv"), "n\n1\n2\n3\n");
			new DatapoolCreate(datastore, "orders.rftdp", Path.Combine(datastore, "orders.csv"), ",", true, false, false).Run();
			string[] command = { "-datastore", datastore, "-log", "run", "-script", SCRIPT };
			string[] all = new string[command.Length + options.Length];
			command.CopyTo(all, 0);
			options.CopyTo(all, command.Length);
			try
			{
				Assert.Equal(0, ScriptRunner.Run(all));
			}
			finally
			{
				MergedOptions.GetOption("rt.datastore").RestoreDefaultValue();
			}
			string warnings = "";
			foreach (string line in File.ReadAllLines(Path.Combine(Playback.LogFolder(datastore), RunLog.LOG_FILE)))
				if (line.Contains("WARNING\tinteractive"))
					warnings += line.Substring(line.IndexOf("interactive")) + "\n";
			return warnings;
		}

		[Fact]
		public void AllIterationsRunOnceARecordOfTheScriptsDatapoolOrOnceWithoutOne()
		{
			Assert.Equal("interactive True\ninteractive True\ninteractive True\n", Run("orders.rftdp", "-iterations", "All"));
			Assert.Equal("interactive True\n", Run("", "-iterations", "All"));
		}

		[Fact]
		public void InteractiveModeIsSetForTheRun()
		{
			Assert.Equal("interactive False\n", Run("", "-interactive", "false"));
		}
	}

	public class RunOptions : RationalTestScript
	{
		public object TestMain(object[] args)
		{
			LogWarning("interactive " + GetOption("rt.perform_playback_in_interactive_mode"));
			return null;
		}
	}
}
