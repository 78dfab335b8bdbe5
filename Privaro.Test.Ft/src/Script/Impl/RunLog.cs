using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// The log of one run of a script: LOG_FILE in the run's log folder (the datastore's log
	/// store, "&lt;datastore&gt;_logs", holds one folder a log), written anew by each run. One
	/// event a line: the time, its result (INFO, PASS, FAIL, WARNING, ERROR) and its text,
	/// separated by tabs; the last line gives the run's result, the worst of its events.
	/// </summary>
	public sealed class RunLog
	{
		public const string LOG_FILE = "rational_ft_log.txt";
		public const string SCREEN_SNAPSHOT = "rational_ft_screensnapshot.jpg";

		internal const string INFO = "INFO";
		internal const string PASS = "PASS";
		internal const string WARNING = "WARNING";
		internal const string FAIL = "FAIL";
		internal const string ERROR = "ERROR";

		// results from best to worst
		private static readonly string[] ranks = { INFO, PASS, WARNING, FAIL, ERROR };

		private static RunLog current;

		private readonly string folder;
		private readonly string file;
		private string result = PASS;

		private RunLog(string folder)
		{
			this.folder = folder;
			file = Path.Combine(folder, LOG_FILE);
		}

		/// <summary>Starts the log of a run in the folder, deleting what an earlier run left there.</summary>
		internal static RunLog Open(string folder)
		{
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			current = new RunLog(folder);
			return current;
		}

		/// <summary>The log folder of the run under way; null outside a run.</summary>
		internal static string GetFolder()
		{
			return current == null ? null : current.folder;
		}

		internal string GetFile()
		{
			return file;
		}

		/// <summary>Adds an event to the log of the run under way; outside a run it goes to the console.</summary>
		internal static void Write(string result, string text)
		{
			if (current == null)
			{
				Console.Error.WriteLine(result + "\t" + text);
				return;
			}
			if (Array.IndexOf(ranks, result) > Array.IndexOf(ranks, current.result))
				current.result = result;
			string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			File.AppendAllText(current.file, time + "\t" + result + "\t" + text.Replace("\r", " ").Replace("\n", " ") + Environment.NewLine);
		}

		/// <summary>Saves the screen as a JPEG beside the log of the run under way; without a screen, saves none.</summary>
		internal static void SaveScreenSnapshot()
		{
			try
			{
				Rectangle screen = Screen.PrimaryScreen.Bounds;
				using (Bitmap bitmap = new Bitmap(screen.Width, screen.Height))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
						graphics.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
					bitmap.Save(Path.Combine(current.folder, SCREEN_SNAPSHOT), ImageFormat.Jpeg);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("No screen snapshot: " + e.Message);
			}
		}

		/// <summary>Ends the run's log with its result, which it returns.</summary>
		internal string Close(string script)
		{
			string runResult = result;
			Write(runResult, "Script end " + script);
			current = null;
			return runResult;
		}
	}
}
