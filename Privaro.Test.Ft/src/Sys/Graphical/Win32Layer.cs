/*
 * Static pass-throughs from window handles to the User32 calls of the same names, returning their
 * results unchanged; the private constructor keeps the class from being instantiated.
 */
using System;

namespace Privaro.Test.Ft.Sys.Graphical
{
	/// <summary>
	/// The window calls the tool makes on top-level windows by their handles.
	/// </summary>
	public sealed class Win32Layer
	{
		private Win32Layer()
		{
		}

		public static bool ShowWindow(IntPtr hwnd, int command)
		{
			return User32.ShowWindow(hwnd, command);
		}

		public static bool IsIconic(IntPtr hwnd)
		{
			return User32.IsIconic(hwnd);
		}

		public static bool IsWindowVisible(IntPtr hwnd)
		{
			return User32.IsWindowVisible(hwnd);
		}

		public static bool IsZoomed(IntPtr hwnd)
		{
			return User32.IsZoomed(hwnd);
		}

		public static IntPtr SendMessage(IntPtr hwnd, int message, int wParam, int lParam)
		{
			// The int parameters are widened to IntPtr here, so callers pass plain ints for wParam
			// and lParam.
			return User32.SendMessage(hwnd, message, (IntPtr) wParam, (IntPtr) lParam);
		}
	}
}
