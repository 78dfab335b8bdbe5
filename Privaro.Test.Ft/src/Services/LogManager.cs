using System;
using System.IO;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.Services
{
	/// <summary>
	/// The logs of a datastore's runs, as the runner writes them: the log store beside the
	/// datastore ("&lt;datastore&gt;_logs") holds one folder a log, with the log file and what the
	/// run left beside it (the failed verification points' actual values, the screen snapshot).
	/// </summary>
	public sealed class LogManager
	{
		private const string LOGSTORE_SUFFIX = "_logs";

		private LogManager()
		{
		}

		/// <summary>The log file of a log folder, whether or not it exists.</summary>
		public static string GetLogFile(string logFolder)
		{
			return Path.Combine(logFolder, RunLog.LOG_FILE);
		}

		/// <summary>True when the folder holds a run's log.</summary>
		public static bool HasLog(string logFolder)
		{
			return File.Exists(GetLogFile(logFolder));
		}

		/// <summary>Opens the log file in the program the system shows it with.</summary>
		public static void openLog(string logFile)
		{
			Sys.OperatingSystem.ShellExecute(logFile);
		}

		/// <summary>The datastore whose log store the folder is; null when it is no log store.</summary>
		public static string GetDatastoreFromLog(string logstoreFolder)
		{
			string logstore = logstoreFolder.TrimEnd('\\', '/');
			if (!logstore.EndsWith(LOGSTORE_SUFFIX, StringComparison.OrdinalIgnoreCase))
				return null;
			return logstore.Substring(0, logstore.Length - LOGSTORE_SUFFIX.Length);
		}

		/// <summary>Deletes a log folder with all the run left in it; false when it holds no log.</summary>
		public static bool RemoveLogAssets(string logFolder)
		{
			if (!HasLog(logFolder))
				return false;
			Directory.Delete(logFolder, true);
			return true;
		}
	}
}
