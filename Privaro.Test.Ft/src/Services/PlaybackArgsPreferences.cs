using System;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services
{
	/// <summary>
	/// The arguments scripts were last played back with: the most recent ones, and the last one of
	/// each script (by the path of its source file). Kept in playbackargs.rftopt in the user's
	/// profile.
	/// </summary>
	public class PlaybackArgsPreferences
	{
		private const string MRU = "mru";
		private const string SCRIPT = "script.";
		private const int MRU_SIZE = 10;

		private static PlaybackArgsPreferences preferences;

		private readonly PreferenceFile file = new PreferenceFile("playbackargs.rftopt");

		internal PlaybackArgsPreferences()
		{
		}

		public static PlaybackArgsPreferences GetPlaybackArgsPreferences()
		{
			if (preferences == null)
				preferences = new PlaybackArgsPreferences();
			return preferences;
		}

		/// <summary>The most recent arguments first, or null when there are none.</summary>
		public object[] GetMRU()
		{
			string[] mru = file.GetList(MRU);
			return mru.Length == 0 ? null : mru;
		}

		/// <summary>The arguments the script was last played back with, or null.</summary>
		public string GetArgument(string scriptPath)
		{
			return file.Get(SCRIPT + scriptPath);
		}

		public void AddEntry(string scriptPath, string args)
		{
			file.Set(SCRIPT + scriptPath, args);
			file.AddToList(MRU, args, MRU_SIZE);
		}

		public void Save()
		{
			file.Save();
		}
	}
}
