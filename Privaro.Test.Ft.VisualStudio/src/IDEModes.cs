using System;
using System.Runtime.InteropServices;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Sys.Graphical;
using EnvDTE;

namespace Privaro.Test.Ft.VisualStudio {

	/// <summary>
	/// Applies the per-user record, playback and debug preferences to the IDE main window around
	/// those runs.
	/// </summary>
	internal class IDEModes : IIDEModes {

		static IDEModes instance;
		EnvDTE.DTE dte;
		bool isDebug = false;

		static bool SetForegroundWindow(IntPtr hwnd) { return User32.SetForegroundWindow(hwnd); }

		[DllImport("user32.dll")]
		static extern IntPtr GetLastActivePopup(IntPtr hwnd);
		static bool ShowOwnedPopups(IntPtr hwnd,bool bShow) { return User32.ShowOwnedPopups(hwnd, bShow); }

		/// <summary>
		/// Retrieves the handle to the specified window's parent window, if any.
		/// </summary>
		static IntPtr GetParent(IntPtr hWnd) { return User32.GetParent(hWnd); }

		private static bool ShowWindowAsync(IntPtr hWnd, int nCmdShow) { return User32.ShowWindowAsync(hWnd, nCmdShow); }

		private bool maximized = false;

		private static PreferenceStore store = PreferenceStore.GetPreferenceStore();

		/// <summary>
		/// Stored action modes; zero is reserved as NOT_SET so an absent registry value falls back
		/// to a default.
		/// </summary>
		private const int MINIMIZE_RESTORE = 1;
		private const int NONE = 2;
		private const int MINIMIZE = 3;
		private const int HIDE = 4;

		private const int SW_SHOWMINIMIZED = 2;
		private const int SW_SHOW = 5;
		private const int SW_HIDE = 0;

		private static readonly int RECORD_DEFAULT = MINIMIZE_RESTORE;
		private static readonly int PLAYBACK_DEFAULT = MINIMIZE_RESTORE;
		private static readonly int DEBUG_DEFAULT = NONE;

		private static readonly string RECORD_START_OPTION = "record.start";
		private static readonly string PLAYBACK_START_OPTION = "playback.start";
		private static readonly string DEBUG_START_OPTION = "debug.start";

		private const int NOT_SET = 0;

		private const int WM_SYSCOMMAND = 0x0112;
		private const int SC_MINIMIZE = 0xF020;
		private const int SC_MAXIMIZE = 0xF030;
		private const int SC_RESTORE = 0xF120;

		public IDEModes(EnvDTE.DTE dte) {
			// The most recently constructed instance is the one GetInstance returns; it is null
			// until one is built.
			instance = this;
			this.dte = dte;
		}

		public static IDEModes GetInstance() {
			return instance;
		}


		/// <summary>
		/// Gets the current preference value for what to do when recording. The value
		/// is set by SetRecordValue(int).  
		/// <para>
		/// Possible values are IDE.MINIMIZE_RESTORE(default), IDE.MINIMIZE, and
		/// iDE.NONE.
		/// </para>
		/// </summary>
		/// <returns>
		/// a number corresponding to the preference choice.
		/// </returns>
		public int GetRecordValue() {
			// Zero, whether missing or a non-integer value, yields RECORD_DEFAULT.
			int val = store.GetInt(RECORD_START_OPTION); 
			if (val == NOT_SET)
				val = RECORD_DEFAULT; 
			return val;
		}

		public int GetPlaybackValue() {
			int val = store.GetInt(PLAYBACK_START_OPTION); 
			if (val == NOT_SET)
				val = PLAYBACK_DEFAULT; 
			return val;
		}

		public int GetDebugValue() {
			int val = store.GetInt(DEBUG_START_OPTION); 
			if (val == NOT_SET)
				val = DEBUG_DEFAULT; 
			return val;
		}

		public int GetRecordValueDefault() {
			return RECORD_DEFAULT;
		}

		public int GetPlaybackValueDefault() {
			return PLAYBACK_DEFAULT;
		}

		public int GetDebugValueDefault() {
			return DEBUG_DEFAULT;
		}

		/// <summary>
		/// Sets the actionMode used by the Enabler (or iDE). The values are represented
		/// by the constants on the iDE preference page (currently, iDE.MINIMIZE_RESTORE
		/// (default), iDE.MINIMIZE, and iDE.NONE.
		/// </summary>
		public void SetRecordValue(int actionMode) {
			store.SetValue(RECORD_START_OPTION, actionMode);
		}

		/// <summary>
		/// Sets the preference value for playback.  The values are:
		/// <para>
		/// Possible values are IDE.MINIMIZE_RESTORE(default), IDE.MINIMIZE, and iDE.NONE.
		/// </para>
		/// </summary>
		public void SetPlaybackValue(int actionMode) {
			store.SetValue(PLAYBACK_START_OPTION, actionMode);
		}

		/// <summary>
		/// Sets the preference value for debugging.  The values are:
		/// <para>
		/// Possible values are IDE.MINIMIZE_RESTORE, IDE.MINIMIZE, and IDE.NONE (default).
		/// </para>
		/// </summary>
		public void SetDebugValue(int actionMode) {
			store.SetValue(DEBUG_START_OPTION, actionMode);
		}

		public void SetDebug(bool debugmode) {
			isDebug = debugmode;
		}

		public bool IsDebug() {
			return (isDebug);
		}

		/// <summary>
		/// Performs the action defined in the IDE preferences for when recording begins.
		/// 
		/// The default is minimize/restore.
		/// </summary>
		public void SetToRecord() {
			int val = GetRecordValue();
			Set(val);
		}

		public void SetToAfterRecord() {
			int val = GetRecordValue();
			Reset(val);
		}

		public void SetToPlayback() {
			// In debug mode the debug preference replaces the playback preference for both the set
			// and the reset step.
			int val = isDebug ? GetDebugValue() : GetPlaybackValue();
			Set(val);
		}

		public void SetToAfterPlayback() {
			int val = isDebug ? GetDebugValue() : GetPlaybackValue();
			Reset(val);
		}
		
		public void Activate() {
			dte.MainWindow.Activate();
		}

		public void SetVisible(bool visible) {
			int flags = (visible) ? SW_SHOW : SW_HIDE;
			IntPtr hwnd = IntPtr.Zero;
			IntPtr mainhwnd = (System.IntPtr)dte.MainWindow.HWnd;
			// Walks GetParent up to the topmost ancestor so the whole top-level window is shown or
			// hidden.
			for (IntPtr hp = mainhwnd; hp != IntPtr.Zero; hp = GetParent(hp))
			{
				hwnd = hp;
			}

			if (hwnd != IntPtr.Zero)
			{
				Win32Layer.ShowWindow(hwnd, flags);
				ShowOwnedPopups(hwnd, visible);
			}            
		}

		public void Minimize() {
			IntPtr mainhwnd = (System.IntPtr)dte.MainWindow.HWnd;

			if (!Win32Layer.IsIconic(mainhwnd))
				ShowWindowAsync(mainhwnd, SW_SHOWMINIMIZED);
		}

		public void Maximize() {
			Win32Layer.SendMessage((IntPtr)dte.MainWindow.HWnd, WM_SYSCOMMAND, SC_MAXIMIZE, 0);
		}

		public void Restore() {
			IntPtr mhwnd = (System.IntPtr)dte.MainWindow.HWnd;

			if (Win32Layer.IsIconic(mhwnd))
				Win32Layer.SendMessage(mhwnd,WM_SYSCOMMAND, SC_RESTORE, 0);
			// Sets the low bit of the handle before SetForegroundWindow.
			SetForegroundWindow((IntPtr)((long)mhwnd | 1));
			Activate();
		}

		private void Set(int actionMode) {
			switch (actionMode) {
				case MINIMIZE_RESTORE:     
					// Remembers whether the window was maximized before minimizing.
					maximized = GetMaximized();
					SetMinimized(true);
					break;
				case HIDE:                 
					SetVisible(false);
					break;
				// MINIMIZE has no Reset case, so the window stays minimized afterwards; NONE and
				// unknown values do nothing in either step.
				case MINIMIZE:             
					SetMinimized(true);
					break;
			}
		}

		private void Reset(int actionMode) {
			switch (actionMode) {
				case MINIMIZE_RESTORE:
					Restore();
					break;
				case HIDE:               
					SetVisible(true);
					break;
			}
		}

		private bool GetMaximized() {
			IntPtr mainhwnd = (System.IntPtr)dte.MainWindow.HWnd;

			// A hidden window is never reported as maximized.
			return (Win32Layer.IsWindowVisible(mainhwnd) && Win32Layer.IsZoomed(mainhwnd));
		}

		private void SetMaximized(bool maximized) {
			Restore();
			if (maximized)
				Maximize();
		}

		private void SetMinimized(bool minimized) {
			if (minimized)
				Minimize();
			else
				Restore();
		}
	}
}
