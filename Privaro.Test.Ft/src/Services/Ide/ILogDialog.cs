using System;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// What ScriptLauncherService asks of the dialog that chooses a run's log and playback
	/// options: which of the two it asks for, showing it, and the answers once it has finished.
	/// </summary>
	public interface ILogDialog
	{
		void SetChooseLog(bool chooseLog);

		void SetSpecifyArguments(bool specifyArguments);

		/// <summary>Asks the user; false when the user cancelled or the answers were refused.</summary>
		bool Show(String datastore, String logstore, String script);

		String GetLogName();

		String GetRunArguments();

		/// <summary>How many times the script runs: a number, "All", or "" when not asked.</summary>
		String GetRunIteration();

		bool IsInteractive();
	}
}
