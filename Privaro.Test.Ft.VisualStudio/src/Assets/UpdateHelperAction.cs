/*
 * Regenerates the helper class of the script open in the active document, then reopens the script.
 */
using System;

using EnvDTE;

using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Assets {
	class UpdateHelperAction {
		public UpdateHelperAction(DTE dte)
		{
			this.dte= dte;
		}

		public void Run() {
			Document document= dte.ActiveDocument;
			TextDocument txtDoc= (TextDocument)document.Object("TextDocument");
			if (txtDoc != null) {
				System.IO.FileInfo scriptFile= new System.IO.FileInfo(document.FullName);
				string testDirPath= dte.ActiveDocument.ProjectItem.ContainingProject.FileName;
			 	testDirPath= new System.IO.FileInfo(testDirPath).Directory.FullName;
 				// The script's dotted name comes from its path relative to the project directory:
 				// with directory C:\p and file C:\p\tests\Login.vb, the path \tests\Login.vb loses
 				// its extension, separators become periods and the leading period is trimmed,
 				// giving tests.Login. The file must lie under that directory, since the path is
 				// cut by its length.
 				string scriptPath = scriptFile.FullName.Substring(testDirPath.Length);
 				string scriptName = scriptPath.Substring(0, scriptPath.Length - scriptFile.Extension.Length);
 				scriptName = scriptName.Replace(System.IO.Path.DirectorySeparatorChar.ToString(), ".");
 				scriptName= scriptName.Trim(new char[] {'.'});
 				scriptPath= scriptName;

	 			rational_ft_client client= FtClientManager.GetClient(testDirPath, false);
	 			try {
					client.RecreateHelper(scriptPath);
	 			} catch (Exception e) {
	 				// A failed regeneration only raises a warning; the script is reopened either
	 				// way.
	 				new UIMessage().ShowWarning(e.Message + " " + e.ToString());
	 			}
				Window objWindow = dte.OpenFile(EnvDTE.Constants.vsViewKindPrimary, scriptFile.FullName);
				objWindow.Visible = true;
			}
		}
	
		DTE dte;
	}
}
