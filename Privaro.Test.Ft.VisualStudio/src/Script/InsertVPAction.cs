/*
 * Inserts a verification point into the active script: checkout on demand, a dotted script name
 * from the path below the project folder, then InsertVP on the insert service. The service returns
 * tagged strings, which Run parses into a verification point name and a test object name before
 * passing both to CodeInsert.
 */
using System;
using System.Windows.Forms;
using System.IO;

using EnvDTE;

using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Script 
{
	internal class InsertVPAction 
	{
		private DTE dte;
		private FtDebug debug = new FtDebug("InsertVPAction");

		public InsertVPAction(DTE dte) 
		{
			this.dte = dte;
		}
	
		public void Run() 
		{
			Document document = dte.ActiveDocument;
			FileInfo currentScriptFile = new FileInfo(document.FullName);

			CheckoutOnDemandAction cod = new CheckoutOnDemandAction(currentScriptFile.FullName);
			
			bool isCheckedOut = cod.run(); 
			if (!isCheckedOut) 
			{
				return;
			}					
	
			// Get the project file
			String projFile = dte.ActiveDocument.ProjectItem.ContainingProject.FileName;			 
			// Get the project root dir
			projFile = new FileInfo(projFile).Directory.FullName;
			// Same dotted-name derivation as the other actions, e.g. "\Tests\Login.vb" below the
			// project folder gives "Tests.Login".
			System.String script = (currentScriptFile.FullName.Substring(projFile.Length)).Substring(0, (currentScriptFile.FullName.Substring(projFile.Length)).Length - currentScriptFile.Extension.Length).Replace("\\", ".").Trim(new Char[] {'.'});
		
			IDEModes modes = IDEModes.GetInstance();
			UIFeedback feedback = new UIFeedback();
			try 
			{
				InsertIntoService service = new InsertIntoService(feedback, modes);
				ScriptDefinition def = ScriptDefinition.Load(projFile, script);
				String[] results = service.InsertVP(def, projFile, script);			
				
				String vpName = null;				
				String testObjectName = null;
				if (results != null) 
				{
					for (int i = 0; i < results.Length; i++)
					{
						if (results[i] != null && !results[i].Equals("")) 
						{
							if (results[i].StartsWith(CodeInsert.VPNAME)) 
							{
								// Each result is a prefix, one separator character and a value,
								// hence the +1. Null or empty entries are skipped, and a later
								// entry with the same prefix overwrites an earlier one.
								vpName = results[i].Substring(CodeInsert.VPNAME.Length + 1);
							} 
							else if (results[i].StartsWith(CodeInsert.TESTOBJECTNAME)) 
							{
								testObjectName = results[i].Substring(CodeInsert.TESTOBJECTNAME.Length + 1);
							}
						}
					}
				}
				feedback.Done();
				// Without a verification point name nothing is inserted, even if a test object
				// name was found; testObjectName may still be null here.
				if (vpName != null) 
				{
					if (FtDebug.DEBUG) 
					{
						debug.debug("Adding VP to current script ");
					}
					new CodeInsert(document).AddVpToCurrentScript(vpName, testObjectName);
				}
			} 
			catch (Exception e) 
			{
				feedback.Done();
				new UIMessage().ShowThrowableAsError(e);
			}
		}
	}
}
