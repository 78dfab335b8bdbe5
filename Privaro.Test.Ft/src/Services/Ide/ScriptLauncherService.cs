using System;
using System.Text;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Readies a run of a script: asks through the log dialog for the log (unless the option
	/// rt.use_default_log_info says to take the script's name) and for the playback options, then
	/// gives the script runner's command line: -datastore, -log, -script, -iterations,
	/// -interactive and, last, -args with the script's own arguments.
	/// </summary>
	public class ScriptLauncherService
	{
		private readonly IMessageDialog messages;
		private readonly ILogDialog logDialog;

		public ScriptLauncherService(IMessageDialog messages, ILogDialog logDialog)
		{
			this.messages = messages;
			this.logDialog = logDialog;
		}

		/// <summary>The runner's arguments; null when the user cancelled, or the dialog failed (the failure is shown).</summary>
		public string GetRationalFtArguments(IRational_ide ide, string datastore, string projectName, string script)
		{
			datastore = datastore.TrimEnd('\\', '/');
			bool chooseLog = !OptionManager.GetBoolean("rt.use_default_log_info");
			string log = script;
			string iterations;
			string arguments;
			bool interactive;
			try
			{
				logDialog.SetChooseLog(chooseLog);
				logDialog.SetSpecifyArguments(true);
				if (!logDialog.Show(datastore, datastore + "_logs", script))
					return null;
				if (chooseLog)
					log = logDialog.GetLogName().Trim();
				iterations = logDialog.GetRunIteration();
				arguments = logDialog.GetRunArguments();
				interactive = logDialog.IsInteractive();
			}
			catch (Exception e)
			{
				messages.ShowThrowableAsError(e);
				return null;
			}
			StringBuilder command = new StringBuilder();
			command.Append("-datastore ").Append(Quoted(datastore));
			command.Append(" -log ").Append(Quoted(log));
			command.Append(" -script ").Append(script);
			if (iterations != null && iterations.Length > 0)
				command.Append(" -iterations ").Append(iterations);
			command.Append(" -interactive ").Append(interactive ? "true" : "false");
			if (arguments != null && arguments.Length > 0)
				command.Append(" -args ").Append(arguments);
			return command.ToString();
		}

		private static string Quoted(string text)
		{
			return text.IndexOf(' ') < 0 ? text : "\"" + text + "\"";
		}
	}
}
