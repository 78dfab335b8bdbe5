using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// A source-control operation on a set of files: the set its kind makes (a script's files, a
	/// datastore's, a folder's, one file, or a list), or the part of it that SetFilteredList names.
	/// Each ClearCase verb acts on the files it applies to and passes over the rest, so that files
	/// outside a view or not under CM are left alone; copies and renames are made on disk for
	/// those. The monitor shows each file and may cancel between files.
	/// </summary>
	public abstract class CMBaseTransaction
	{
		// each file's share of the progress, as the items that size the monitor count it
		private const int WEIGHT = 3;

		protected readonly IActionMonitor monitor;
		private FileLinkedList filteredList;
		private int worked;
		// folders checked out or made here so that names could be added or removed, checked in at the end
		private readonly ArrayList openFolders = new ArrayList();

		protected CMBaseTransaction(IActionMonitor monitor)
		{
			this.monitor = monitor == null ? new NullActionMonitor() : monitor;
		}

		/// <summary>The files of the operation's kind, before any filter.</summary>
		protected abstract FileLinkedList MakeList();

		/// <summary>Limits the verbs to these files (DiskObj) of the set.</summary>
		public void SetFilteredList(FileLinkedList list)
		{
			filteredList = list;
		}

		/// <summary>The files the verbs act on.</summary>
		protected virtual ArrayList GetFiles()
		{
			return filteredList != null ? filteredList : MakeList();
		}

		/// <summary>
		/// Merges the latest version into every checked-out file that is not of it, and tells the
		/// check-in under way (CheckinState) whether any was merged.
		/// </summary>
		public void MergeIfNecessary()
		{
			bool merged = false;
			foreach (DiskObj file in GetFiles())
			{
				monitor.CheckCancel();
				if (GetState(file.GetPath()).IsCheckedOutSelf() && ClearCase.GetInstance().Merge(file.GetPath()))
				{
					Changed(file.GetPath());
					merged = true;
				}
			}
			CheckinState.GetInstance().SetState(merged ? 2 : 1);
		}

		/// <summary>
		/// Checks in the checked-out files, and adds and checks in the files in a view that are not
		/// under CM yet; keepCheckedOut checks each out again at once.
		/// </summary>
		public void CheckIn(string comment, bool keepCheckedOut)
		{
			foreach (DiskObj file in Steps(GetFiles()))
			{
				string path = file.GetPath();
				ClearCaseState state = GetState(path);
				if (!state.IsInView() || !file.Exists() || (state.IsUnderCM() && !state.IsCheckedOutSelf()))
					continue;
				bool reserved = !state.IsUnderCM() || state.IsCheckedOutSelfReserved();
				if (!state.IsUnderCM())
				{
					MakeElement(path, comment, true);
					// a new folder is checked in with the others at the end
					if (file.IsDirectory())
						continue;
				}
				ClearCase.GetInstance().CheckIn(path, comment);
				if (keepCheckedOut)
					ClearCase.GetInstance().CheckOut(path, comment, reserved, true, true);
				Changed(path);
			}
			CheckInFolders(comment);
		}

		/// <summary>The user declined the check-in after a merge: the merged files stay checked out.</summary>
		public void StopCheckin()
		{
			CheckinState.GetInstance().SetState(1);
		}

		/// <summary>
		/// Checks out the files under CM that this view has not. A hijacked file becomes the
		/// checked-out file when convertHijackToCheckout is set, else it is kept as .keep and
		/// replaced; preserveTime keeps a replaced file's time.
		/// </summary>
		public void CheckOut(string comment, bool convertHijackToCheckout, bool reserved, bool preserveTime)
		{
			foreach (DiskObj file in Steps(GetFiles()))
			{
				string path = file.GetPath();
				ClearCaseState state = GetState(path);
				if (state.IsInView() && state.IsUnderCM() && !state.IsCheckedOutSelf())
				{
					ClearCase.GetInstance().CheckOut(path, comment, reserved, convertHijackToCheckout, preserveTime);
					Changed(path);
				}
			}
		}

		/// <summary>Checks out what is under CM and not checked out yet, before the files are changed.</summary>
		public void CheckoutIfNecessary(string comment, bool convertHijackToCheckout, bool reserved)
		{
			CheckoutIfNecessary(comment, convertHijackToCheckout, reserved, true);
		}

		public void CheckoutIfNecessary(string comment, bool convertHijackToCheckout, bool reserved, bool preserveTime)
		{
			CheckOut(comment, convertHijackToCheckout, reserved, preserveTime);
		}

		/// <summary>
		/// Loads the latest version of the files under CM that are not checked out. An update gives
		/// a datastore no per-file details, so an empty filter stands for the whole set.
		/// </summary>
		public void Update()
		{
			ArrayList files = GetFiles();
			foreach (DiskObj file in Steps(files.Count > 0 ? files : MakeList()))
			{
				ClearCaseState state = GetState(file.GetPath());
				if (state.IsInView() && state.IsUnderCM() && !state.IsCheckedOutSelf())
				{
					ClearCase.GetInstance().Update(file.GetPath());
					Changed(file.GetPath());
				}
			}
		}

		/// <summary>
		/// Puts the files in a view that are not under CM yet under CM, with the folders above them;
		/// keepCheckedOut leaves the files checked out, reserved or not.
		/// </summary>
		public void AddToClearCase(string comment, bool keepCheckedOut, bool reserved)
		{
			foreach (DiskObj file in Steps(GetFiles()))
			{
				string path = file.GetPath();
				ClearCaseState state = GetState(path);
				if (!state.IsInView() || state.IsUnderCM() || !file.Exists())
					continue;
				MakeElement(path, comment, reserved);
				if (!keepCheckedOut && file.IsFile())
				{
					ClearCase.GetInstance().CheckIn(path, comment);
					Changed(path);
				}
			}
			CheckInFolders(comment);
		}

		/// <summary>Cancels this view's checkouts; keepFiles keeps each checked-out file as .keep.</summary>
		public void UncheckOut(bool keepFiles)
		{
			foreach (DiskObj file in Steps(GetFiles()))
			{
				if (GetState(file.GetPath()).IsCheckedOutSelf())
				{
					ClearCase.GetInstance().UncheckOut(file.GetPath(), keepFiles);
					Changed(file.GetPath());
				}
			}
		}

		/// <summary>
		/// Takes the files' elements out of source control; the files leave the view with them, or
		/// stay on disk with CMBaseApi.CMAction_2DontAlter.
		/// </summary>
		public void Remove(int how)
		{
			foreach (DiskObj file in Steps(GetFiles()))
			{
				string path = file.GetPath();
				ClearCaseState state = GetState(path);
				if (state.IsInView() && state.IsUnderCM())
				{
					OpenFolder(Path.GetDirectoryName(path), "");
					ClearCase.GetInstance().RemoveName(path, how == CMBaseApi.CMAction_2DontAlter);
					Changed(path);
				}
			}
			CheckInFolders("");
		}

		/// <summary>
		/// Renames the file or folder and fixes up the contents of a file whose suffix has a
		/// content fixer: through ClearCase for an element, on disk otherwise.
		/// </summary>
		protected void Rename(string from, string to)
		{
			Move(from, to);
			FixContent(to, Path.GetFileNameWithoutExtension(from), Path.GetFileNameWithoutExtension(to));
		}

		/// <summary>Moves the file or folder: through ClearCase when it is an element, on disk otherwise.</summary>
		protected void Move(string from, string to)
		{
			if (File.Exists(to) || Directory.Exists(to))
				throw new ClearCaseException(Message.Fmt("cmtransaction.exists", to));
			string folder = Path.GetDirectoryName(to);
			Directory.CreateDirectory(folder);
			ClearCaseState state = GetState(from);
			if (state.IsInView() && state.IsUnderCM() && GetState(folder).IsInView())
			{
				if (!GetState(folder).IsUnderCM())
					MakeElement(folder, "", true);
				else
					OpenFolder(folder, "");
				OpenFolder(Path.GetDirectoryName(from), "");
				ClearCase.GetInstance().Move(from, to);
				Changed(from);
				Changed(to);
				CheckInFolders("");
			}
			else if (Directory.Exists(from))
			{
				Directory.Move(from, to);
			}
			else
			{
				File.Move(from, to);
			}
		}

		/// <summary>Copies the file; the copy is not under CM.</summary>
		protected void Copy(string from, string to)
		{
			if (File.Exists(to) || Directory.Exists(to))
				throw new ClearCaseException(Message.Fmt("cmtransaction.exists", to));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(from, to);
		}

		/// <summary>
		/// Fixes up the file's contents for its new name through the fixer FileFactory gives, after
		/// checking the file out when it is under CM.
		/// </summary>
		protected void FixContent(string path, string oldName, string newName)
		{
			IFileContent content = File.Exists(path) ? FileFactory.GetInstance().Instantiate(path, false) : null;
			if (content == null)
				return;
			CheckOutToChange(path);
			content.Update(oldName, newName);
		}

		/// <summary>Checks the file out, unreserved, when it is under CM and not checked out yet, so that it can be changed.</summary>
		protected void CheckOutToChange(string path)
		{
			ClearCaseState state = GetState(path);
			if (state.IsInView() && state.IsUnderCM() && !state.IsCheckedOutSelf())
			{
				ClearCase.GetInstance().CheckOut(path, "", false, true, true);
				Changed(path);
			}
		}

		/// <summary>True for a path in the IDE's build output of the datastore, which is not versioned.</summary>
		protected static bool IsBuildOutput(string datastore, string path)
		{
			string relative = datastore == null ? null : FileManager.GetRelativeName(datastore, path);
			string special = relative == null ? "" : FileManager.CheckForSpecialFolders(relative);
			return special.Length > 0 && String.Compare(special, FileManager.RESOURCES, true) != 0;
		}

		protected ClearCaseState GetState(string path)
		{
			return StateCache.GetInstance().GetState(path);
		}

		// The files one at a time, the monitor showing each and taking a cancel before it.
		private IEnumerable Steps(ArrayList files)
		{
			foreach (DiskObj file in files)
			{
				monitor.CheckCancel();
				monitor.Verbose(file.GetPath());
				yield return file;
				worked += WEIGHT;
				monitor.Worked(worked);
			}
		}

		// Makes the path an element, and the folders above it that are not yet; new folders stay
		// checked out until CheckInFolders.
		private void MakeElement(string path, string comment, bool reserved)
		{
			string folder = Path.GetDirectoryName(path);
			ClearCaseState state = GetState(folder);
			if (state.IsInView() && !state.IsUnderCM())
				MakeElement(folder, comment, true);
			else
				OpenFolder(folder, comment);
			ClearCase.GetInstance().MakeElement(path, comment, reserved);
			Changed(path);
			if (Directory.Exists(path))
				openFolders.Add(path);
		}

		// Checks the folder out so that names can be added to it or removed from it, unless it is already.
		private void OpenFolder(string folder, string comment)
		{
			ClearCaseState state = GetState(folder);
			if (state.IsInView() && state.IsUnderCM() && !state.IsCheckedOutSelf())
			{
				ClearCase.GetInstance().CheckOut(folder, comment, false, true, true);
				Changed(folder);
				openFolders.Add(folder);
			}
		}

		private void CheckInFolders(string comment)
		{
			for (int i = openFolders.Count - 1; i >= 0; i--)
			{
				ClearCase.GetInstance().CheckIn((string) openFolders[i], comment);
				Changed((string) openFolders[i]);
			}
			openFolders.Clear();
		}

		protected static void Changed(string path)
		{
			StateCache.GetInstance().Forget(path);
		}
	}
}
