using System;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Recorder
{
	/// <summary>
	/// Whether the playback monitor shows while a script plays back; kept in
	/// playbackmonitor.rftopt in the user's profile.
	/// </summary>
	public class PlaybackMonitorPreferences
	{
		private const string VISIBLE = "visible";

		private static PlaybackMonitorPreferences preferences;

		private readonly PreferenceFile file = new PreferenceFile("playbackmonitor.rftopt");

		internal PlaybackMonitorPreferences()
		{
		}

		public static PlaybackMonitorPreferences GetPlaybackMonitorPreferences()
		{
			if (preferences == null)
				preferences = new PlaybackMonitorPreferences();
			return preferences;
		}

		public static bool GetVisibleDefault()
		{
			return true;
		}

		public bool IsVisible()
		{
			return file.GetBoolean(VISIBLE, GetVisibleDefault());
		}

		public void SetVisible(bool visible)
		{
			file.Set(VISIBLE, visible);
		}

		public void Save()
		{
			file.Save();
		}
	}
}
