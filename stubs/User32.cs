// Stand-in for the Windows user32 library, which Mono does not have: it keeps the state of each
// top-level window handle (visible, minimized, maximized) and the system's foreground lock
// timeout, and changes them as the real calls would. Its windows are all top-level, own no pop-ups
// and have no z-order. The add-in's IDEModes calls it in place of its own user32 imports.
using System;
using System.Collections;

namespace Privaro.Test.Ft.Sys.Graphical
{
	public sealed class User32
	{
		private const int SW_HIDE = 0;
		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMINIMIZED = 2;
		private const int SW_SHOWMAXIMIZED = 3;
		private const int SW_SHOWNOACTIVATE = 4;
		private const int SW_SHOW = 5;
		private const int SW_MINIMIZE = 6;
		private const int SW_SHOWMINNOACTIVE = 7;
		private const int SW_SHOWNA = 8;
		private const int SW_RESTORE = 9;

		private const int WM_SYSCOMMAND = 0x0112;
		private const int SC_MINIMIZE = 0xF020;
		private const int SC_MAXIMIZE = 0xF030;
		private const int SC_RESTORE = 0xF120;

		private const int SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000;
		private const int SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001;

		private enum Placement { Normal, Minimized, Maximized }

		private sealed class WindowState
		{
			public bool Visible = true;
			public Placement Placement = Placement.Normal;
		}

		private static readonly Hashtable windows = new Hashtable();
		private static int foregroundLockTimeout = 200000;

		private User32()
		{
		}

		private static WindowState Get(IntPtr hwnd)
		{
			lock (windows)
			{
				WindowState state = (WindowState) windows[hwnd];
				if (state == null)
				{
					state = new WindowState();
					windows[hwnd] = state;
				}
				return state;
			}
		}

		/// <summary>Returns whether the window was visible before the call.</summary>
		public static bool ShowWindow(IntPtr hwnd, int command)
		{
			WindowState state = Get(hwnd);
			bool wasVisible = state.Visible;
			switch (command)
			{
				case SW_HIDE:
					state.Visible = false;
					break;
				case SW_SHOWNORMAL:
				case SW_SHOWNOACTIVATE:
				case SW_RESTORE:
					state.Visible = true;
					state.Placement = Placement.Normal;
					break;
				case SW_SHOWMINIMIZED:
				case SW_MINIMIZE:
				case SW_SHOWMINNOACTIVE:
					state.Visible = true;
					state.Placement = Placement.Minimized;
					break;
				case SW_SHOWMAXIMIZED:
					state.Visible = true;
					state.Placement = Placement.Maximized;
					break;
				case SW_SHOW:
				case SW_SHOWNA:
					state.Visible = true;
					break;
			}
			return wasVisible;
		}

		/// <summary>As ShowWindow; the stand-in's windows change at once.</summary>
		public static bool ShowWindowAsync(IntPtr hwnd, int command)
		{
			ShowWindow(hwnd, command);
			return true;
		}

		/// <summary>No window owns pop-ups: nothing to show or hide.</summary>
		public static bool ShowOwnedPopups(IntPtr hwnd, bool show)
		{
			return true;
		}

		/// <summary>Windows have no z-order: the window is already in front.</summary>
		public static bool SetForegroundWindow(IntPtr hwnd)
		{
			return true;
		}

		/// <summary>Windows are all top-level.</summary>
		public static IntPtr GetParent(IntPtr hwnd)
		{
			return IntPtr.Zero;
		}

		public static bool IsIconic(IntPtr hwnd)
		{
			return Get(hwnd).Placement == Placement.Minimized;
		}

		public static bool IsWindowVisible(IntPtr hwnd)
		{
			return Get(hwnd).Visible;
		}

		public static bool IsZoomed(IntPtr hwnd)
		{
			return Get(hwnd).Placement == Placement.Maximized;
		}

		/// <summary>Answers the system commands that move a window between its placements.</summary>
		public static IntPtr SendMessage(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam)
		{
			if (message == WM_SYSCOMMAND)
			{
				switch (wParam.ToInt32())
				{
					case SC_MINIMIZE:
						ShowWindow(hwnd, SW_MINIMIZE);
						break;
					case SC_MAXIMIZE:
						ShowWindow(hwnd, SW_SHOWMAXIMIZED);
						break;
					case SC_RESTORE:
						ShowWindow(hwnd, SW_RESTORE);
						break;
				}
			}
			return IntPtr.Zero;
		}

		public static bool SystemParametersInfo(int action, int param, ref int value, int winIni)
		{
			switch (action)
			{
				case SPI_GETFOREGROUNDLOCKTIMEOUT:
					value = foregroundLockTimeout;
					return true;
				case SPI_SETFOREGROUNDLOCKTIMEOUT:
					foregroundLockTimeout = param;
					return true;
			}
			return false;
		}
	}
}
