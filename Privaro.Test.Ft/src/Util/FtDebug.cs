using System;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// Trace output for one channel. Debug and Verbose lines are written only while the DEBUG
	/// switch is on; errors are always written. Everything goes to standard error, prefixed by the
	/// channel.
	/// </summary>
	public class FtDebug
	{
		public static bool DEBUG = false;

		private readonly string channel;

		public FtDebug(string channel)
		{
			this.channel = channel;
		}

		public void Debug(string message)
		{
			if (DEBUG)
				Write("debug", message);
		}

		/// <summary>The same as Debug, under the spelling some callers use.</summary>
		public void debug(string message)
		{
			Debug(message);
		}

		public void Verbose(string message)
		{
			if (DEBUG)
				Write("verbose", message);
		}

		public void Error(string format, params object[] args)
		{
			Write("error", args == null || args.Length == 0 ? format : String.Format(format, args));
		}

		private void Write(string level, string message)
		{
			Console.Error.WriteLine("[" + channel + "] " + level + ": " + message);
		}
	}
}
