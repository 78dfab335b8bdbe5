using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// Plays a script back: -datastore folder -log name -script dotted.name [-iterations count|All]
	/// [-interactive true|false] [-args arguments...]. Loads the script's class from the assemblies
	/// the datastore's project compiled (under its bin folder, the newest first), calls its
	/// TestMain with the arguments as many times as asked (All: once a record of the script's
	/// datapool, once when it has none), each time with its record in the order of the script's
	/// iterator, and writes the run's log into &lt;datastore&gt;_logs\&lt;name&gt;, with a screen
	/// snapshot when the script ends in an error.
	/// </summary>
	public sealed class ScriptRunner
	{
		private const string USAGE = "-datastore <folder> -log <name> -script <dotted name> [-iterations <count>|All] [-interactive true|false] [-args <arguments>...]";

		private ScriptRunner()
		{
		}

		/// <summary>0 when the run passed, 1 when it failed, 2 when it could not start.</summary>
		public static int Run(string[] args)
		{
			Hashtable named = new Hashtable();
			string[] scriptArgs = new string[0];
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "-args")
				{
					scriptArgs = new string[args.Length - i - 1];
					Array.Copy(args, i + 1, scriptArgs, 0, scriptArgs.Length);
					break;
				}
				if (i + 1 < args.Length)
					named[args[i]] = args[++i];
			}
			string datastore = (string) named["-datastore"];
			string log = (string) named["-log"];
			string scriptName = (string) named["-script"];
			string count = named["-iterations"] == null ? "1" : (string) named["-iterations"];
			int iterations = 0;
			if (datastore == null || log == null || scriptName == null || (count != "All" && !Int32.TryParse(count, out iterations)))
			{
				Console.Error.WriteLine(USAGE);
				return 2;
			}
			datastore = Path.GetFullPath(datastore).TrimEnd('\\', '/');
			RationalTestScript script;
			MethodInfo testMain;
			Hashtable[] records;
			try
			{
				records = RationalTestScript.GetRecords(datastore, scriptName, ScriptDefinition.Load(datastore, scriptName));
				if (count == "All")
					iterations = records == null ? 1 : records.Length;
				script = Load(datastore, scriptName);
				testMain = GetTestMain(script, scriptName);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				return 2;
			}
			MergedOptions.GetOption("rt.datastore").OverrideDefaultValue(datastore);
			((IScriptInternal) script).SetScriptName(scriptName);
			script.Start();
			if (named["-interactive"] != null)
				RationalTestScript.SetOption("rt.perform_playback_in_interactive_mode", Boolean.Parse((string) named["-interactive"]));
			RunLog runLog = RunLog.Open(Path.Combine(datastore + "_logs", log));
			RunLog.Write(RunLog.INFO, "Script start " + scriptName);
			for (int i = 0; i < iterations; i++)
			{
				script.record = records == null || records.Length == 0 ? new Hashtable() : records[i % records.Length];
				try
				{
					testMain.Invoke(script, new object[] { scriptArgs });
				}
				catch (TargetInvocationException e)
				{
					if (!script.OnUnhandledException(e.InnerException))
					{
						RationalTestScript.LogException(e.InnerException);
						RunLog.SaveScreenSnapshot();
					}
					break;
				}
			}
			string result = runLog.Close(scriptName);
			Console.WriteLine(scriptName + ": " + result + " (" + runLog.GetFile() + ")");
			if (Convert.ToBoolean(RationalTestScript.GetOption("rt.bring_up_logviewer")))
			{
				try
				{
					Sys.OperatingSystem.ShellExecute(runLog.GetFile());
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(runLog.GetFile() + ": " + e.Message);
				}
			}
			return result == RunLog.FAIL || result == RunLog.ERROR ? 1 : 0;
		}

		/// <summary>The script's TestMain(object[]); throws RationalTestException when it has none.</summary>
		internal static MethodInfo GetTestMain(RationalTestScript script, string scriptName)
		{
			MethodInfo testMain = script.GetType().GetMethod("TestMain", new Type[] { typeof(object[]) });
			if (testMain == null)
				throw new RationalTestException(Message.Fmt("runner.no_testmain", scriptName));
			return testMain;
		}

		/// <summary>A new instance of the script's class, from the datastore's compiled assemblies.</summary>
		internal static RationalTestScript Load(string datastore, string scriptName)
		{
			string bin = Path.Combine(datastore, "bin");
			string rootNamespace = GetRootNamespace(datastore);
			ArrayList assemblies = new ArrayList();
			if (Directory.Exists(bin))
				foreach (string file in Directory.GetFiles(bin, "*.dll", SearchOption.AllDirectories))
					assemblies.Add(new FileInfo(file));
			assemblies.Sort(new NewestFirst());
			foreach (FileInfo file in assemblies)
			{
				Assembly assembly = Assembly.LoadFrom(file.FullName);
				Type type = assembly.GetType(rootNamespace + scriptName) ?? assembly.GetType(scriptName);
				if (type != null && typeof(RationalTestScript).IsAssignableFrom(type))
					return (RationalTestScript) Activator.CreateInstance(type);
			}
			throw new RationalTestException(Message.Fmt("runner.script_not_compiled", scriptName, bin));
		}

		/// <summary>The root namespace of the datastore's project and a dot; "" when it has none.</summary>
		private static string GetRootNamespace(string datastore)
		{
			foreach (string project in Directory.GetFiles(datastore, "*." + FileManager.GetProjectSuffix()))
			{
				Match match = Regex.Match(File.ReadAllText(project), "<RootNamespace>([^<]+)</RootNamespace>");
				if (match.Success)
					return match.Groups[1].Value + ".";
			}
			return "";
		}

		private class NewestFirst : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((FileInfo) y).LastWriteTime.CompareTo(((FileInfo) x).LastWriteTime);
			}
		}
	}
}
