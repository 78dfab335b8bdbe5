using System;
using System.IO;

namespace Privaro.Test.Ft.Vp.Impl
{
	/// <summary>
	/// The failed verification points of a run: the actual values that FtVerificationPoint leaves
	/// in the log folder, one file a VP, named &lt;script&gt;.&lt;vp&gt;.actual.rftvp. They are listed
	/// by file name, in order; the IDE walks them one after another.
	/// </summary>
	public sealed class VPManager
	{
		private const string ACTUAL = ".actual.rftvp";

		private static string[] walked = new string[0];
		private static int next;

		private VPManager()
		{
		}

		/// <summary>The file names of the actual values in the log folder; null when there is no such folder.</summary>
		public static string[] GetActualVPs(string logFolder)
		{
			if (!Directory.Exists(logFolder))
				return null;
			string[] files = Directory.GetFiles(logFolder, "*" + ACTUAL);
			for (int i = 0; i < files.Length; i++)
				files[i] = Path.GetFileName(files[i]);
			Array.Sort(files, StringComparer.OrdinalIgnoreCase);
			return files;
		}

		public static bool HasActualVP(string logFolder)
		{
			string[] actuals = GetActualVPs(logFolder);
			return actuals != null && actuals.Length > 0;
		}

		/// <summary>The first actual value's file name in the log folder, null when none; GetNextActualVPName goes on from it.</summary>
		public static string GetFirstActualVPName(string logFolder)
		{
			string[] actuals = GetActualVPs(logFolder);
			walked = actuals == null ? new string[0] : actuals;
			next = 0;
			return GetNextActualVPName();
		}

		/// <summary>The next actual value's file name; null after the last.</summary>
		public static string GetNextActualVPName()
		{
			return next < walked.Length ? walked[next++] : null;
		}

		/// <summary>The name of the verification point whose actual value the file (a name or a path) holds.</summary>
		public static string GetVPNameFromActual(string actualFile)
		{
			string name = actualFile.Substring(actualFile.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
			if (name.EndsWith(ACTUAL, StringComparison.OrdinalIgnoreCase))
				name = name.Substring(0, name.Length - ACTUAL.Length);
			return name.Substring(name.LastIndexOf('.') + 1);
		}
	}
}
