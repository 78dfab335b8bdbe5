/*
 * Builds CallScript statements for a script, or for the scripts in a folder, selected in a
 * datastore tree, and inserts them into the active script document. Run derives the active
 * script's dotted name from its path below the project directory. If the selection lies in that
 * same datastore, each file the datastore definition accepts as a script becomes one call line.
 * Run must set currentScript, ext and dd before the GetInsert helpers run, because they use the
 * datastore definition, compare each candidate with the open script and strip the same extension
 * length.
 */
using System;
using System.Windows.Forms;
using System.IO;

using EnvDTE;

using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Script 
{
	internal class InsertCallScriptAction
	{
		private DTE dte;
		private String datastore;
		private String nodePath;
		private bool isFolder;
		private String currentScript;
		private String ext;
		private DatastoreDefinition dd;

		public InsertCallScriptAction(DTE dte, String datastore, String nodePath, bool isFolder) 
		{
			this.dte = dte;
			this.datastore = datastore;
			this.nodePath = nodePath;
			this.isFolder = isFolder;
		}

		public void Run() 
		{
			dd = DatastoreDefinition.Get(datastore);
			UIMessage dlg = new UIMessage();

			Document document = dte.ActiveDocument;
			FileInfo currentScriptFile = new FileInfo(document.FullName);

			// Get the project file
			String projFile = dte.ActiveDocument.ProjectItem.ContainingProject.FileName;			 
			// Get the project root dir
			projFile = new FileInfo(projFile).Directory.FullName;

			// Get current script name
			currentScript = currentScriptFile.FullName.Substring(projFile.Length);
			// Strips the extension and turns path separators into dots, e.g. "\Tests\Login.vb"
			// becomes "Tests.Login"; the Trim removes the dot left by the leading separator.
			currentScript = (currentScript.Substring(0, currentScript.Length - currentScriptFile.Extension.Length)).Replace(Path.DirectorySeparatorChar.ToString(), ".").Trim(new Char[] {'.'});
			ext = currentScriptFile.Extension;
			if (currentScript == null) 
			{
				dlg.ShowError(Message.Fmt("vs.insertcallscriptaction.noscript"));
				return;
			}

			String addScriptStmt = "";
			bool fBadDataStore = false;

			bool fRecursive = false;
			bool firstTime = true;
			// A selection outside the active project's datastore inserts nothing: the warning
			// below says why.
			if (!projFile.Equals(datastore))
			{
				fBadDataStore = true;
			} 
			else if (!isFolder) 
			{
				addScriptStmt += GetInsertScriptString(nodePath);
			} 
			else 
			{
				if (firstTime) 
				{
					firstTime = false;
					// This question comes before any file is scanned: Cancel returns without
					// inserting, Yes also walks subfolders, and No takes only the folder's own
					// files.
					DialogResult result = dlg.AskYesNoCancelQuestion(Message.Fmt("vs.insertcallscriptaction.addscriptsfromsubfolder"));
					if (result == dlg.CANCEL()) 
					{
						return;
					} 
					else if (result == dlg.YES()) 
					{
						fRecursive = true;
					}
				}
				addScriptStmt += GetInsertFolderScriptsString(nodePath, fRecursive);
			}

			if (fBadDataStore) 
			{
				dlg.ShowWarning(Message.Fmt("vs.insertcallscriptaction.notfromdatastore"));
				return;
			}
			// An empty result means that no selected file was a script by the datastore
			// definition.
			if (addScriptStmt.Equals("")) 
			{
				dlg.ShowError(Message.Fmt("vs.insertcallscriptaction.checkselection"));
				return;
			}
			new CodeInsert(document).AddToCurrentScript(addScriptStmt);
		}

		private String GetInsertScriptString(String nodePath)
		{
			return GetInsertScriptString(new FileInfo(nodePath));
		}
		
		private String GetInsertScriptString(FileInfo file) 
		{
			String addScriptStmt = "";

			if (dd.IsScript(file)) 
			{
				String script = file.FullName;
				// Trims by the active script's extension length, not this file's own. If the
				// selected script is the open script, a line beginning with an apostrophe and a
				// message is added instead of a CallScript to itself.
				script = ((script.Substring(datastore.Length)).Substring(0, (script.Substring(datastore.Length)).Length - ext.Length)).Replace(Path.DirectorySeparatorChar.ToString(), ".").Trim(new Char[] {'.'});
				if (currentScript.Equals(script)) 
				{
					String msg = Message.Fmt("vs.insertcallscriptaction.currentscript", script);
					addScriptStmt += "\t\t' ";
					addScriptStmt += msg;
					addScriptStmt += "\n";
				} 
				else 
				{
					addScriptStmt += "\t\t" +
							"CallScript(\"" + script + "\")\n";
				}
			}
			return addScriptStmt;
		}

		private String GetInsertFolderScriptsString(String nodePath, bool fRecursive) 
		{
			// The folder's own files come first; then, with fRecursive, each subfolder is expanded
			// depth first, so the output follows the order of GetFiles and GetDirectories.
			FileInfo[] files = new DirectoryInfo(nodePath).GetFiles();
			String addScriptStmt = "";
			for (int i = 0; i < files.Length; i++) 
			{
				addScriptStmt += GetInsertScriptString(files[i]);
			}
			if (fRecursive) 
			{
				DirectoryInfo[] folders = new DirectoryInfo(nodePath).GetDirectories();
				for (int i = 0; i < folders.Length; i++) 
				{
					addScriptStmt += GetInsertFolderScriptsString(folders[i].FullName, true);
				}
			}
			return addScriptStmt;
		}
	}
}
