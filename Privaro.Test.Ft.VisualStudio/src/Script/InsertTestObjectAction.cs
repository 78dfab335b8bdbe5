/*
 * Inserts a test object reference into the open script. The file is first checked out on demand,
 * and its dotted script name is derived from its path below the project directory. The insert
 * service, built with UI feedback and the IDE modes, then returns text that CodeInsert writes into
 * the document.
 */
using System;
using System.IO;

using EnvDTE;

using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Script 
{
	internal class InsertTestObjectAction 
	{
		private DTE dte;

		public InsertTestObjectAction(DTE dte) 
		{
			this.dte = dte;
		}

		public void Run() 
		{

			Document document = dte.ActiveDocument;
			FileInfo currentScriptFile = new FileInfo(document.FullName);
						
			CheckoutOnDemandAction cod = new CheckoutOnDemandAction(currentScriptFile.FullName);
			bool isCheckedOut = cod.run(); 
			// Returns quietly when checkout does not succeed, so nothing is inserted into a file
			// that was not checked out.
			if (!isCheckedOut) 
			{
				return;
			}

			// Get the project file
			String projFile = dte.ActiveDocument.ProjectItem.ContainingProject.FileName;			 
			// Get the project root dir
			projFile = new FileInfo(projFile).Directory.FullName;
			String script = (currentScriptFile.FullName.Substring(projFile.Length)).Substring(0, (currentScriptFile.FullName.Substring(projFile.Length)).Length - currentScriptFile.Extension.Length).Replace(Path.DirectorySeparatorChar.ToString(), ".").Trim(new Char[] {'.'});			

			IDEModes modes = IDEModes.GetInstance();
			UIFeedback feedback = new UIFeedback();
			try 
			{
				InsertIntoService service = new InsertIntoService(feedback, modes);
				ScriptDefinition def = ScriptDefinition.Load(projFile, script);
				String testObjectCd = service.InsertTestObject(def, projFile, script);
				feedback.Done();
				// A null result inserts nothing; feedback.Done is called on both the success and
				// the exception path before any dialog or insert.
				if (testObjectCd != null) 
				{
					new CodeInsert(document).AddTestObjectToCurrentScript(testObjectCd);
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
