using System;
using System.Drawing;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Ui
{
	/// <summary>
	/// The user's preferences for the flashing border that shows a test object in the application
	/// under test: its color, its width in pixels, how many times a second it flashes and for how
	/// many seconds. They are kept in highlight.rftopt in the user's profile.
	/// </summary>
	public sealed class Highlight
	{
		private const string FILE = "highlight.rftopt";
		private const string BORDER_COLOR = "border.color";
		private const string BORDER_WIDTH = "border.width";
		private const string FLASH_SPEED = "flash.speed";
		private const string DISPLAY_TIME = "display.time";

		private Highlight()
		{
		}

		/// <summary>Sets and stores all four at once.</summary>
		public static void SetOptions(Color borderColor, int borderWidth, int flashSpeed, int displayTime)
		{
			PreferenceFile file = new PreferenceFile(FILE);
			file.SetColor(BORDER_COLOR, borderColor);
			file.Set(BORDER_WIDTH, borderWidth);
			file.Set(FLASH_SPEED, flashSpeed);
			file.Set(DISPLAY_TIME, displayTime);
			file.Save();
		}

		public static Color GetBorderColor()
		{
			return new PreferenceFile(FILE).GetColor(BORDER_COLOR, GetBorderColorDefault());
		}

		public static int GetBorderWidth()
		{
			return new PreferenceFile(FILE).GetInt(BORDER_WIDTH, GetBorderWidthDefault());
		}

		public static int GetFlashSpeed()
		{
			return new PreferenceFile(FILE).GetInt(FLASH_SPEED, GetFlashSpeedDefault());
		}

		public static int GetDisplayTime()
		{
			return new PreferenceFile(FILE).GetInt(DISPLAY_TIME, GetDisplayTimeDefault());
		}

		public static Color GetBorderColorDefault()
		{
			return Color.Red;
		}

		public static int GetBorderWidthDefault()
		{
			return 3;
		}

		public static int GetFlashSpeedDefault()
		{
			return 4;
		}

		public static int GetDisplayTimeDefault()
		{
			return 3;
		}
	}
}
