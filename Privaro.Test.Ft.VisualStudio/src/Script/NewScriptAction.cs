/*
 * Runs the new-script wizard and checks script paths before a script is created. For a recorded
 * script, that is when createEmpty is false, Run first requires the application, enabler and
 * object tools to be closed, then shows the wizard and finishes or cancels it. VerifyScriptName is
 * a static check that shows an error dialog and then throws, so callers get the message and an
 * exception to stop on.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Script 
{
	internal class NewScriptAction 
	{
		private String datastore;
		private String scriptFile;
		private String language;
		private bool createEmpty;
		private bool fileOverWritten;
		private FtDebug debug = new FtDebug("NewScriptAction");

		public NewScriptAction(String datastore, String scriptFile, String language, bool createEmpty, bool fileOverWritten) 
		{
			this.datastore = datastore;
			this.scriptFile = scriptFile;
			this.language = language;
			this.createEmpty = createEmpty;
			this.fileOverWritten = fileOverWritten;
		}
		
		public bool Run() 
		{
			if (!createEmpty) 
			{		
				UIMessage msg = new UIMessage();
				// The checks short-circuit: the first tool not closed ends the run with false, and
				// later tools are not checked.
				if (!AppToolService.EnsureAppToolClosed(msg, 0) || !EnablerService.EnsureEnablerClosed(msg, 0) || !ObjectToolService.EnsureObjectToolClosed(msg, 0))
				{
					return false;
				}
			}

			if (FtDebug.DEBUG) 
			{
				debug.debug("Before calling the new script wizard ");
			}			
			NewScriptWizard wiz = new NewScriptWizard(datastore, scriptFile, language, createEmpty, fileOverWritten);
			WizardDialog wizDialog = new WizardDialog(wiz);
			// Any result other than Cancel is treated as Finish, and PerformFinish's result
			// becomes Run's result.
			DialogResult result = wizDialog.ShowDialog();//result == OK/Finish or Cancel
			if (result == DialogResult.Cancel) 
			{
				wiz.PerformCancel();
				return false;
			}
			if (FtDebug.DEBUG) 
			{
				debug.debug("About to perform finish on the new script wizard ");
			}
			return wiz.PerformFinish();
		}
		
		public static void VerifyScriptName(String datastore, String filepath, String lang) 
		{
			FileInfo file = new FileInfo(filepath);
			String scriptName = file.Name;
			String fileExt = file.Extension;
			// Only an extension equal to "." plus lang is stripped, so "Login.vb" with lang "vb"
			// gives "Login", while "Login.txt" keeps its dot and is rejected below.
			if (fileExt == ("." + lang)) {	
				scriptName = scriptName.Substring(0, scriptName.Length - fileExt.Length);
			}
			if (scriptName.IndexOf('.') != -1) 
			{
				String msg = Message.Fmt("newscriptaction.hasdot");
				new UIMessage().ShowError(msg);
				throw new Exception(msg);
			}

			try 
			{
				ScriptDefinition.VerifyScriptName(scriptName, lang);
				int i = 0;				
				// Checks each path segment below the datastore: datastore "C:\ds" and
				// "C:\ds\Tests\Login.vb" give subPath "Tests\Login.vb", so "Tests" and then the
				// last segment "Login.vb" are passed to VerifyTestFolderName.
				String subPath = filepath.Substring(datastore.Length);
				if (subPath.StartsWith("\\"))
				{
					subPath = subPath.Substring(1);
				}				
				while (subPath.Length > 0) 
				{					
					i = subPath.IndexOf('\\');
					if (i != -1) 
					{
						String folderName = subPath.Substring(0, i);
						ScriptDefinition.VerifyTestFolderName(folderName, lang);
						subPath = subPath.Substring(i + 1);
					} 
					else 
					{
						ScriptDefinition.VerifyTestFolderName(subPath, lang);
						break;
					}
				}
			} 
			catch (Exception e) 
			{
				new UIMessage().ShowThrowableAsError(e);
				throw e;
			}			
			
			// Check for a folder name conflict with an existing script name
			if (FolderExists(file, scriptName))
			{
				String msg = Message.Fmt("wsw.newscriptpage.folderexists");
				new UIMessage().ShowError(msg);
				throw new Exception(msg);
			}
		}

		/// <summary>
		/// True when the file's parent folder has a subfolder whose name equals the script name by
		/// case-sensitive string comparison; a missing parent folder counts as no conflict.
		/// </summary>
		private static bool FolderExists(FileInfo file, String name) 
		{
			DirectoryInfo parentDir =  file.Directory;
			if (parentDir.Exists) 
			{
				DirectoryInfo[] subDirs =  parentDir.GetDirectories();
				for (int i = 0; i < subDirs.Length; i++) 
				{
					if (subDirs[i].Name.Equals((name))) 
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
