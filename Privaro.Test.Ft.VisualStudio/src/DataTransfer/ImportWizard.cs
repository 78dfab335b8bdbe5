/*
 * Imports files into a datastore through a two-page wizard: a main page for the import file and an
 * overwrite page listing existing files. On finish, listed files are checked out from version
 * control where needed, the client imports the file, and the IDE is marked busy throughout and
 * then refreshed with the selected files.
 */
using System;
using System.IO;
using System.Collections;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
	public class ImportWizard : Privaro.Test.Ft.Ui.WizardDialog.Wizard
	{
		private ImportPage mainPage;

		private ImportOverwritePage importOverwritePage;
		private string datastore;

		public ImportWizard(string datastore)
		{
			this.datastore = datastore;
		}

		public override void AddPages()
		{
			mainPage = new ImportPage(datastore);
			AddPage(mainPage);

			// The overwrite page is given the main page, so the main page must exist before it is
			// built.
			importOverwritePage = new ImportOverwritePage(datastore, mainPage);
			AddPage(importOverwritePage);
		}

		public override bool PerformFinish()
		{			
			mainPage.SavePersistentValues();
			string importFileName = mainPage.GetImportFileName();
			string[] selectedFiles;
			// Started only here, where every way out of the import completes it.
			rational_ide.GetIDE().SetOperationStarted();
			try
			{
				selectedFiles = importOverwritePage.GetSelectedFilesArray();			
				ArrayList selectionList = importOverwritePage.GetSelectionList();
						
				if (selectionList.Count > 0)
				{
					//Check if files to be modified are under version control and checkout files before import				
					CheckOutSelectedAssets(selectionList);
				}
				FtClientManager.GetClient(datastore, false).ImportFiles(importFileName, datastore, selectedFiles);
			}
			catch(Exception e)
			{
				// Completed before the error dialog appears, so the IDE does not stay marked busy
				// while it is shown.
				rational_ide.GetIDE().SetOperationCompleted();
				new UIMessage().ShowThrowableAsErrorDetail(Message.Fmt("vs.importwizard.operation_failed"), e);
				return false;
			}
			rational_ide.GetIDE().SetOperationCompleted();
			rational_ide.GetIDE().Refresh(selectedFiles);
			return true;
		}
	          
		private void CheckOutSelectedAssets(ArrayList selectionList)
		{
			CMBaseTransaction transaction = null;
			DatastoreDefinition def = DatastoreDefinition.Get(datastore);
			foreach(FileInfo fileInfo in selectionList.ToArray())
			{
				if (def.IsScript(fileInfo))
				{
					// Builds the script name from the path below the datastore, e.g. datastore
					// "C:\ds\" and file "C:\ds\sub\Test.java" give "sub\Test", then "sub.Test".
					string name = fileInfo.FullName.Substring(datastore.Length);
					name = name.Substring(0, name.Length - fileInfo.Extension.Length).Replace("\\", ".").Replace("/", ".").Trim('.');					
					ScriptDefinition sd = ScriptDefinition.Load(datastore, name);
					transaction = new CMScriptTransaction(sd);
					transaction.CheckoutIfNecessary("", false, false);					
				}
				else if(fileInfo.FullName.Replace('/', '\\').StartsWith(datastore.Replace('/', '\\') + "_logs\\"))
				{
					// For a file under the datastore's "_logs" folder, every file in its directory
					// is checked out, and any exception silently ends that folder and moves to the
					// next selection.
					try
					{
						FileInfo[] fis = fileInfo.Directory.GetFiles();
						for(int i = 0; i < (fis.Length ); i++)
						{
							transaction = new CMFileTransaction(fis[i].FullName);
							transaction.CheckoutIfNecessary("",false,false);
						}
					}
					catch(Exception)
					{
					}
				}
				else
				{
					string filename = fileInfo.FullName;
					transaction = new CMFileTransaction(filename);
					transaction.CheckoutIfNecessary("", false, false);
				}
			}
		}
		
		public override bool CanFinish()
		{
			bool ret = base.CanFinish();
			bool isOverwritePageHidden = !importOverwritePage.IsVisible();
			
			if ((ret) && (isOverwritePageHidden))
			{				
				// With the overwrite page hidden, finishing is allowed only while the main page
				// reports it cannot move on.
				return !mainPage.CanFlipToNextPage();
			}
			return ret;
		}		
	}
}
