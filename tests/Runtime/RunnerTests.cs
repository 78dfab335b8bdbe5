/*
 * Tests the runner's -iterations All and -interactive options, and how a datapool's records reach
 * scripts. Each run first copies the samples' datastore and writes its own script definitions,
 * datapools and, for RunTyped, an application. It then plays a script through ScriptRunner.Run and
 * reads the run log. RunOptions logs the interactive option as a warning each time it plays, so
 * the number of such lines Run collects is the number of iterations. RunScript restores
 * rt.datastore after every run, so each test starts from the option's default.
 */
using System;
using System.Globalization;
using System.IO;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Xunit;

namespace Privaro.Test.Ft.Tests.Runtime
{
	/// <summary>The launcher's run options, -iterations All and -interactive, as the runner takes them.</summary>
	public class RunnerTests
	{
		/// <summary>
		/// Full name of RunOptions below; the runner takes it after -script, and Run turns its dots
		/// into directory separators to place its definition.
		/// </summary>
		private const string SCRIPT = "Privaro.Test.Ft.Tests.Runtime.RunOptions";

		/// <summary>Runs the script of the datastore with the options; the run must pass.</summary>
		private static void RunScript(string datastore, string script, string[] options)
		{
			// -log run names the log folder, which Playback.LogFolder finds as the datastore path
			// plus _logs, then run.
			string[] command = { "-datastore", datastore, "-log", "run", "-script", script };
			string[] all = new string[command.Length + options.Length];
			command.CopyTo(all, 0);
			options.CopyTo(all, command.Length);
			// The option is restored in finally, so it is reset even when the run throws or the
			// exit code assertion fails.
			try
			{
				// A nonzero exit code fails the calling test here.
				Assert.Equal(0, ScriptRunner.Run(all));
			}
			finally
			{
				MergedOptions.GetOption("rt.datastore").RestoreDefaultValue();
			}
		}

		/// <summary>Runs the script with the options; gives the warnings it logged, one an iteration.</summary>
		private static string Run(string datapool, params string[] options)
		{
			string datastore = Playback.CopySamples();
			// For SCRIPT this gives resources/Privaro/Test/Ft/Tests/Runtime/RunOptions.rftdef.
			string definition = Path.Combine(datastore, "resources", SCRIPT.Replace('.', Path.DirectorySeparatorChar) + ".rftdef");
			Directory.CreateDirectory(Path.GetDirectoryName(definition));
			// With datapool empty, the Datapool element is empty and the script has no datapool.
			File.WriteAllText(definition, "<ScriptDefinition language=\"cs\"><Map></Map><Datapool>" + datapool + "</Datapool></ScriptDefinition>");
			// A header n and three records, so a pass over the whole datapool has three
			// iterations.
			File.WriteAllText(Path.Combine(datastore, "orders.csv"), "n\n1\n2\n3\n");
			new DatapoolCreate(datastore, "orders.rftdp", Path.Combine(datastore, "orders.csv"), ",", true, false, false).Run();
			RunScript(datastore, SCRIPT, options);
			string warnings = "";
			// Each matching line is cut from "interactive" on, so an iteration's warning becomes
			// one line such as "interactive True".
			foreach (string line in File.ReadAllLines(Path.Combine(Playback.LogFolder(datastore), RunLog.LOG_FILE)))
				if (line.Contains("WARNING\tinteractive"))
					warnings += line.Substring(line.IndexOf("interactive")) + "\n";
			return warnings;
		}

		[Fact]
		public void AllIterationsRunOnceARecordOfTheScriptsDatapoolOrOnceWithoutOne()
		{
			// Three records give three warnings; with no datapool, All still plays the script
			// once.
			Assert.Equal("interactive True\ninteractive True\ninteractive True\n", Run("orders.rftdp", "-iterations", "All"));
			Assert.Equal("interactive True\n", Run("", "-iterations", "All"));
		}

		/// <summary>
		/// Runs the script with the options in a datastore whose application Form holds the text
		/// field Name, which Typed fills from its datapool of two records with the iterator; gives the log.
		/// </summary>
		private static string RunTyped(string iterator, string script, params string[] options)
		{
			string datastore = Playback.CopySamples();
			// Form has one window, Form, holding the text control Name; the application
			// configuration below points at this file.
			string form = Path.Combine(datastore, "Form.xml");
			File.WriteAllText(form, "<application name=\"Form\" domain=\"Java\"><window id=\"Form\" shown=\"true\" main=\"true\">"
				+ "<property name=\".class\" value=\"Form\" /><control id=\"Name\"><property name=\".class\" value=\"Text\" /></control></window></application>");
			File.WriteAllText(Path.Combine(datastore, ApplicationConfiguration.FILE), "<Applications><Application name=\"Form\" path=\"" + form + "\" /></Applications>");
			File.WriteAllText(Path.Combine(datastore, "Form.rftmap"), "<TestObjectMap><TestObject id=\"Form\" class=\"TopLevelTestObject\" role=\"Frame\">"
				+ "<Property name=\"#domain\" value=\"Java\" /><Property name=\".class\" value=\"Form\" /></TestObject><TestObject id=\"Name\" class=\"TextGuiSubitemTestObject\" "
				+ "role=\"Text\"><Property name=\"#domain\" value=\"Java\" /><Property name=\"#parent\" value=\"Form\" /><Property name=\".class\" value=\"Text\" /></TestObject></TestObjectMap>");
			// Typed joins the values, so record one gives ab + x + True + (1.5 + 12) = abxTrue13.5
			// and record two gives cd + y + False + (-2 + 7) = cdyFalse5.
			File.WriteAllText(Path.Combine(datastore, "values.csv"), "s,c,b,d,l\nab,x,true,1.5,12\ncd,y,false,-2,7\n");
			new DatapoolCreate(datastore, "values.rftdp", Path.Combine(datastore, "values.csv"), ",", true, false, false).Run();
			// Caller gets an empty map; Typed gets Form's map, the datapool with the iterator
			// under test and the test object Name.
			foreach (string[] definition in new string[][] { new string[] { Caller.SCRIPT, "<Map></Map>" },
				new string[] { Typed.SCRIPT, "<Map>Form.rftmap</Map><Datapool iterator=\"" + iterator + "\">values.rftdp</Datapool><TestObject name=\"Name\" id=\"Name\" />" } })
			{
				string file = Path.Combine(datastore, "resources", definition[0].Replace('.', Path.DirectorySeparatorChar) + ".rftdef");
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, "<ScriptDefinition language=\"cs\">" + definition[1] + "</ScriptDefinition>");
			}
			// Exits every running application, as Playback.Run does, before the run starts.
			foreach (AutApplication application in AutApplication.GetRunning())
				application.Exit();
			RunScript(datastore, script, options);
			return Playback.Log(datastore).Replace("\r", "");
		}

		[Fact]
		public void EachIterationAndEachPlayOfACalledScriptTypesItsNextRecordInItsIteratorsOrder()
		{
			// An empty iterator attribute; Caller plays Typed, and both records must be typed, in
			// record order, before Typed's end is logged.
			string log = RunTyped("", Caller.SCRIPT);
			Assert.Contains("INFO\tScript start " + Typed.SCRIPT + "\n", log);
			Assert.Contains("INFO\tSetText on Name abxTrue13.5\n", log);
			Assert.True(log.IndexOf("typed abxTrue13.5") < log.IndexOf("typed cdyFalse5"), log);
			Assert.True(log.IndexOf("typed cdyFalse5") < log.IndexOf("INFO\tScript end " + Typed.SCRIPT), log);
			// Takes the second iterator name the factory lists and plays Typed directly over every
			// record.
			log = RunTyped(DatapoolFactory.Get().GetIteratorClassNames()[1].GetName(), Typed.SCRIPT, "-iterations", "All");
			Assert.Contains("typed abxTrue13.5", log);
			Assert.Contains("typed cdyFalse5", log);
		}

		[Fact]
		public void InteractiveModeIsSetForTheRun()
		{
			// No datapool, so the one play logs the option as the -interactive argument set it.
			Assert.Equal("interactive False\n", Run("", "-interactive", "false"));
		}
	}

	public class RunOptions : RationalTestScript
	{
		public object TestMain(object[] args)
		{
			// Logged as a warning so that Run can pick the value out of the log.
			LogWarning("interactive " + GetOption("rt.perform_playback_in_interactive_mode"));
			return null;
		}
	}

	public class Caller : RationalTestScript
	{
		internal const string SCRIPT = "Privaro.Test.Ft.Tests.Runtime.Caller";

		public object TestMain(object[] args)
		{
			CallScript(Typed.SCRIPT);
			return null;
		}
	}

	/// <summary>Types its record's values into the field Name, then logs what the field holds.</summary>
	public class Typed : RationalTestScript
	{
		internal const string SCRIPT = "Privaro.Test.Ft.Tests.Runtime.Typed";

		public object TestMain(object[] args)
		{
			// Form is started only when GetDomains gives an empty array.
			if (GetDomains().Length == 0)
				StartApp("Form");
			TextGuiSubitemTestObject name = new TextGuiSubitemTestObject(GetMappedTestObject("Name"));
			// The double sum is formatted with the invariant culture, so 13.5 keeps its dot on any
			// machine.
			name.SetText(DpString("s") + DpChar("c") + DpBoolean("b") + (DpDouble("d") + DpLong("l")).ToString(CultureInfo.InvariantCulture));
			// Reads the field back after SetText, so the log shows what the field took.
			LogWarning("typed " + name.GetProperty("text"));
			return null;
		}
	}
}
