/*
 * Shows the new-datapool wizard in a modal dialog and checks proposed datapool file paths. Run
 * builds a NewDatapoolWizard for the datastore and file, then either cancels it or returns its
 * finish result. The static VerifyDatapoolName rejects a base name containing a dot, validates the
 * name and every path segment below the datastore through ScriptDefinition, and rejects a name
 * matching an existing folder beside the file. Each failure is shown to the user and then thrown.
 */
namespace Privaro.Test.Ft.VisualStudio.Dp
{
	using System;
	using Privaro.Test.Ft.VisualStudio.Dialogs;
	using Privaro.Test.Ft.Ui.WizardDialog;
	using Privaro.Test.Ft.Util;
	using Message = Privaro.Test.Ft.Util.Message;
	using System.Windows.Forms;
	using EnvDTE ;

	/// <summary>
	/// Summary description for NewDatapoolAction.
	/// </summary>
    internal class NewDatapoolAction
    {
		private string datastore ;
		private string datapoolFile ;

		private EnvDTE.DTE dte ;
 
		public NewDatapoolAction(EnvDTE.DTE dte,
												string datastore,
												string datapoolFile)
		{
			this.datastore = datastore ;
			this.datapoolFile = datapoolFile ;
			this.dte = dte ;
		}

		/// <summary>
		/// Only DialogResult.Cancel is treated as a cancel; any other result runs PerformFinish and
		/// returns its value.
		/// </summary>
		public bool Run()
		{
			NewDatapoolWizard wiz = new NewDatapoolWizard(datastore, datapoolFile);

			WizardDialog dlg = new WizardDialog(wiz);
			DialogResult rslt = dlg.ShowDialog();

			if (rslt == DialogResult.Cancel)
			{
				wiz.PerformCancel();
				return false;
			}

			return wiz.PerformFinish();
		}


		public static void VerifyDatapoolName(string datastore, string filepath, string lang) 
		{
			System.IO.FileInfo file = new System.IO.FileInfo(filepath);
			string ext = file.Extension;
			string name = file.Name;
			// The extension is stripped only when it equals "." plus lang. For lang "x",
			// "my.pool.x" becomes "my.pool", which still contains a dot and is rejected, and
			// "pool.y" keeps ".y" and is rejected too.
			if (ext == "."+lang) 
			{
				name = name.Substring(0, name.Length - ext.Length);
			}
			if (name.IndexOf('.') != -1) 
			{
				String msg = Message.Fmt("newdatapoolaction.hasdot");
				(new UIMessage()).ShowError(msg);
				throw new Exception(msg);
			}
			try 
			{
				Privaro.Test.Ft.Script.Impl.ScriptDefinition.VerifyDatapoolName(name, lang);
		
				// is a valid datapool name, now verify valid directories in full path
				int index = 0;
				// filepath is expected to begin with datastore. For datastore "C:\ds" and
				// "C:\ds\sub\pool.x" the remainder "sub\pool.x" is checked as folder "sub" and
				// then the last segment "pool.x".
				string path = filepath.Substring(datastore.Length);
				if (path.StartsWith("\\"))
					path = path.Substring(1);
				while (path.Length > 0) 
				{
					index = path.IndexOf('\\');
					if (index != -1) 
					{
						string tname = path.Substring(0, index);
						Privaro.Test.Ft.Script.Impl.ScriptDefinition.VerifyTestFolderName(tname, lang);
						path = path.Substring(index+1);
					} 
					else 
					{
						Privaro.Test.Ft.Script.Impl.ScriptDefinition.VerifyTestFolderName(path, lang);
						break;
					} 
				}
			} 
			catch (Exception exc) 
			{
				(new UIMessage()).ShowThrowableAsError(exc);
				// Validation errors are shown here before being passed on to the caller.
				throw exc;
			}

			// A datapool whose name equals a folder in the same directory is rejected.
			if (FolderExists(file, name)) 
			{
				string msg = Message.Fmt("vs.newdatapoolpage.folderexists");
				(new UIMessage()).ShowError(msg);
				throw new Exception(msg);
			}
		}
		/// <summary>
		/// Returns false when the file's directory does not exist; names are compared
		/// case-sensitively with Equals.
		/// </summary>
		private static bool FolderExists(System.IO.FileInfo file, string name) 
		{
			System.IO.DirectoryInfo dir = file.Directory;
			if (dir.Exists) 
			{
				System.IO.DirectoryInfo[] folders = dir.GetDirectories();
				foreach (System.IO.DirectoryInfo subdir in folders) 
				{
					if (subdir.Name.Equals(name)) 
						return true;
				}
			}
			return false;
		}
	}
}
