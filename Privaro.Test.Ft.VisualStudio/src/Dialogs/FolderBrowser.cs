using System;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio.Dialogs
{
	/// <summary>The folder picker: modal over the owner window, it starts at the initial folder.</summary>
	public class FolderBrowser
	{
		private readonly IntPtr owner;
		private readonly string initialFolder;
		private readonly string title;
		private readonly string message;

		public FolderBrowser(IntPtr owner, string initialFolder, string title, string message)
		{
			this.owner = owner;
			this.initialFolder = initialFolder;
			this.title = title;
			this.message = message;
		}

		/// <summary>The folder chosen; null when the user cancels.</summary>
		public string OpenDialog()
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = title + "\n" + message;
				dialog.SelectedPath = initialFolder;
				return dialog.ShowDialog(Control.FromHandle(owner)) == DialogResult.OK ? dialog.SelectedPath : null;
			}
		}
	}
}
