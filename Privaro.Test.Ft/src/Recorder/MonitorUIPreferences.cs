/*
 * Keeps the recorder monitor's display settings in a PreferenceFile. Each getter reads one key and
 * passes the matching Get...Default value as the fallback. Each setter writes that key through the
 * same PreferenceFile, and Save asks it to write its contents. One instance is created on first
 * request and shared after that.
 */
using System;
using System.Drawing;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Recorder
{
	/// <summary>
	/// How the recorder's monitor shows its messages: with a time stamp or not, whether help
	/// shows when it starts, the color of error, warning and information messages, and the
	/// message level filter (0 errors only, 1 errors and warnings, 2 all messages). Kept in
	/// monitorui.rftopt in the user's profile.
	/// </summary>
	public class MonitorUIPreferences
	{
		/// <summary>
		/// These key strings name the stored values, so renaming one stops it from matching
		/// anything already saved under the old key.
		/// </summary>
		private const string TIME_STAMP = "timestamp";
		private const string HELP_ON_STARTUP = "help.startup";
		private const string ERROR_COLOR = "color.error";
		private const string WARNING_COLOR = "color.warning";
		private const string INFO_COLOR = "color.info";
		private const string LEVEL_FILTER = "level.filter";

		private static MonitorUIPreferences preferences;

		private readonly PreferenceFile file = new PreferenceFile("monitorui.rftopt");

		internal MonitorUIPreferences()
		{
		}

		/// <summary>
		/// Created on the first call; every later caller gets this same instance and its single
		/// PreferenceFile, so a Set made through one caller is seen by the others.
		/// </summary>
		public static MonitorUIPreferences GetUIPreferences()
		{
			if (preferences == null)
				preferences = new MonitorUIPreferences();
			return preferences;
		}

		public bool IsIncludeTimeStamp()
		{
			return file.GetBoolean(TIME_STAMP, GetIncludeTimeStampDefault());
		}

		public bool IsShowHelpOnStartup()
		{
			return file.GetBoolean(HELP_ON_STARTUP, GetShowHelpOnStartupDefault());
		}

		public Color GetErrorMessageColor()
		{
			return file.GetColor(ERROR_COLOR, GetErrorMessageColorDefault());
		}

		public Color GetWarningMessageColor()
		{
			return file.GetColor(WARNING_COLOR, GetWarningMessageColorDefault());
		}

		public Color GetInfoMessageColor()
		{
			return file.GetColor(INFO_COLOR, GetInfoMessageColorDefault());
		}

		/// <summary>
		/// The stored level is returned as it was set, and the setter does not hold it to the range
		/// 0 to 2.
		/// </summary>
		public int GetMessageLevelFilter()
		{
			return file.GetInt(LEVEL_FILTER, GetMessageLevelFilterDefault());
		}

		public void SetIncludeTimeStamp(bool includeTimeStamp)
		{
			file.Set(TIME_STAMP, includeTimeStamp);
		}

		public void SetShowHelpOnStartup(bool showHelpOnStartup)
		{
			file.Set(HELP_ON_STARTUP, showHelpOnStartup);
		}

		public void SetErrorMessageColor(Color color)
		{
			file.SetColor(ERROR_COLOR, color);
		}

		public void SetWarningMessageColor(Color color)
		{
			file.SetColor(WARNING_COLOR, color);
		}

		public void SetInfoMessageColor(Color color)
		{
			file.SetColor(INFO_COLOR, color);
		}

		public void SetMessageLevelFilter(int filter)
		{
			file.Set(LEVEL_FILTER, filter);
		}

		/// <summary>
		/// The setters go through the same PreferenceFile this call saves, so call Save after them
		/// for their values to be written.
		/// </summary>
		public void Save()
		{
			file.Save();
		}

		public bool GetIncludeTimeStampDefault()
		{
			return false;
		}

		public bool GetShowHelpOnStartupDefault()
		{
			return true;
		}

		public Color GetErrorMessageColorDefault()
		{
			// The defaults are pure red for errors, orange (255, 128, 0) for warnings and pure
			// blue for information.
			return Color.FromArgb(255, 0, 0);
		}

		public Color GetWarningMessageColorDefault()
		{
			return Color.FromArgb(255, 128, 0);
		}

		public Color GetInfoMessageColorDefault()
		{
			return Color.FromArgb(0, 0, 255);
		}

		public int GetMessageLevelFilterDefault()
		{
			// 2 is the "all messages" level, so nothing is filtered out until the user picks a
			// lower level.
			return 2;
		}
	}
}
