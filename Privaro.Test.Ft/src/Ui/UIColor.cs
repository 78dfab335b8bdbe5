using System;
using System.Drawing;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Ui
{
	/// <summary>
	/// The user's colors for the tool's windows, each by its key, kept in uicolor.rftopt in the
	/// user's profile: Load reads them, SetColor changes one and Save stores them. A key the user
	/// has not set has its default, which is black.
	/// </summary>
	public sealed class UIColor
	{
		private const string FILE = "uicolor.rftopt";

		private static PreferenceFile colors;

		private UIColor()
		{
		}

		public static void Load()
		{
			colors = new PreferenceFile(FILE);
		}

		public static void SetColor(string key, Color color)
		{
			GetColors().SetColor(key, color);
		}

		public static Color GetColor(string key)
		{
			return GetColors().GetColor(key, GetDefaultColor(key));
		}

		public static Color GetDefaultColor(string key)
		{
			return Color.Black;
		}

		public static void Save()
		{
			GetColors().Save();
		}

		private static PreferenceFile GetColors()
		{
			if (colors == null)
				Load();
			return colors;
		}
	}
}
