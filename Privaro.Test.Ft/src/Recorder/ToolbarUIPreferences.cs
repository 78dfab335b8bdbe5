using System;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Recorder
{
	/// <summary>
	/// Whether the recorder shows only its toolbar while it records; kept in toolbarui.rftopt in
	/// the user's profile.
	/// </summary>
	public class ToolbarUIPreferences
	{
		private const string VISIBLE = "visible";

		private static ToolbarUIPreferences preferences;

		private readonly PreferenceFile file = new PreferenceFile("toolbarui.rftopt");

		internal ToolbarUIPreferences()
		{
		}

		public static ToolbarUIPreferences GetToolbarUIPreferences()
		{
			if (preferences == null)
				preferences = new ToolbarUIPreferences();
			return preferences;
		}

		public bool GetVisibleDefault()
		{
			return false;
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
