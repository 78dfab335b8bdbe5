using System;
using System.IO;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Xunit;

// Script runs share the running applications, the console and the rt.datastore option, which the
// option tests also use; the tests therefore run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privaro.Test.Ft.Tests.Runtime
{
	/// <summary>
	/// Plays scripts back through the runner, in a temporary copy of the samples' datastore
	/// (part's definitions, maps, baselines and application configuration, its compiled
	/// scripts under bin) whose options turn the log viewer off and shorten the find time.
	/// </summary>
	internal static class Playback
	{
		internal static string CopySamples()
		{
			string samples = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(samples, "part")))
				samples = Path.GetDirectoryName(samples);
			samples = Path.Combine(samples, "part");
			string datastore = Path.Combine(Path.GetTempPath(), "ft-ds-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(datastore, "resources"));
			Directory.CreateDirectory(Path.Combine(datastore, "bin"));
			foreach (string file in Directory.GetFiles(Path.Combine(samples, "resources")))
				File.Copy(file, Path.Combine(datastore, "resources", Path.GetFileName(file)));
			File.Copy(Path.Combine(samples, ApplicationConfiguration.FILE), Path.Combine(datastore, ApplicationConfiguration.FILE));
			foreach (Type type in new Type[] { typeof(Classics), typeof(Superscript.ExtensionScript), typeof(Playback) })
				File.Copy(type.Assembly.Location, Path.Combine(datastore, "bin", Path.GetFileName(type.Assembly.Location)));
			File.WriteAllText(Path.Combine(datastore, "options.rftopt"), "rt.bring_up_logviewer\tfalse\nrt.time.maximum_find_object_time\t0.5\nrt.time.find_object_delay_between_retries\t0.1\n");
			return datastore;
		}

		/// <summary>Runs the script with the arguments; gives what it printed and the runner's exit code.</summary>
		internal static string Run(string datastore, string script, out int exit, params string[] args)
		{
			foreach (AutApplication application in AutApplication.GetRunning())
				application.Exit();
			string[] command = { "-datastore", datastore, "-log", "run", "-script", script, "-args" };
			string[] all = new string[command.Length + args.Length];
			command.CopyTo(all, 0);
			args.CopyTo(all, command.Length);
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				exit = ScriptRunner.Run(all);
			}
			finally
			{
				Console.SetOut(console);
				MergedOptions.GetOption("rt.datastore").RestoreDefaultValue();
			}
			return output.ToString().Replace("\r", "");
		}

		internal static string LogFolder(string datastore)
		{
			return Path.Combine(datastore + "_logs", "run");
		}

		internal static string Log(string datastore)
		{
			return File.ReadAllText(Path.Combine(LogFolder(datastore), RunLog.LOG_FILE));
		}
	}
}
