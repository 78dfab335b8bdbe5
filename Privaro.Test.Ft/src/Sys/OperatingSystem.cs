using System;
using System.Diagnostics;
using System.IO;
using Privaro.Test.Ft.Sys.Graphical;

namespace Privaro.Test.Ft.Sys
{
	/// <summary>
	/// The operating-system services the tool uses: where it is installed, starting programs and
	/// documents, and the system-wide foreground lock timeout.
	/// </summary>
	public sealed class OperatingSystem
	{
		private const int SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000;
		private const int SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001;

		private OperatingSystem()
		{
		}

		/// <summary>The install folder: the one that holds the tool's core library.</summary>
		public static string GetIvoryInstall()
		{
			return Path.GetDirectoryName(typeof(OperatingSystem).Assembly.Location);
		}

		/// <summary>The tool's client jar in the install folder.</summary>
		public static string getFTJarPath()
		{
			return Path.Combine(GetIvoryInstall(), "rational_ft.jar");
		}

		/// <summary>
		/// Starts a command line (a program, quoted where it holds blanks, then its arguments) in
		/// the working folder, without waiting for it.
		/// </summary>
		public static Process Exec(string commandLine, string workingDir)
		{
			string program, arguments;
			commandLine = commandLine.Trim();
			if (commandLine.StartsWith("\""))
			{
				int close = commandLine.IndexOf('"', 1);
				program = commandLine.Substring(1, close - 1);
				arguments = commandLine.Substring(close + 1).Trim();
			}
			else
			{
				int blank = commandLine.IndexOf(' ');
				program = blank < 0 ? commandLine : commandLine.Substring(0, blank);
				arguments = blank < 0 ? "" : commandLine.Substring(blank + 1).Trim();
			}
			ProcessStartInfo info = new ProcessStartInfo(program, arguments);
			info.WorkingDirectory = workingDir;
			info.UseShellExecute = false;
			return Process.Start(info);
		}

		/// <summary>Opens a document with the program the system associates with it.</summary>
		public static void ShellExecute(string path)
		{
			ProcessStartInfo info = new ProcessStartInfo(path);
			info.UseShellExecute = true;
			Process.Start(info);
		}

		/// <summary>How long, in milliseconds, the system keeps another program from taking the foreground.</summary>
		public static int GetForegroundLockTimeout()
		{
			int timeout = 0;
			User32.SystemParametersInfo(SPI_GETFOREGROUNDLOCKTIMEOUT, 0, ref timeout, 0);
			return timeout;
		}

		public static void SetForegroundLockTimeout(int milliseconds)
		{
			int unused = 0;
			User32.SystemParametersInfo(SPI_SETFOREGROUNDLOCKTIMEOUT, milliseconds, ref unused, 0);
		}
	}
}
