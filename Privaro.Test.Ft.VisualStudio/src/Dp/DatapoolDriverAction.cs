using System;
using System.IO;

using EnvDTE;

using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Script;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// Inserts data-driven commands at the caret of the active script: the client captures test
	/// objects, each gets a column of the script's datapool, and the code that sets the objects
	/// from those columns is added to the script.
	/// </summary>
	internal class DatapoolDriverAction
	{
		private DTE dte;

		public DatapoolDriverAction(DTE dte)
		{
			this.dte = dte;
		}

		public void Run()
		{
			Document document = dte.ActiveDocument;
			FileInfo currentScriptFile = new FileInfo(document.FullName);

			CheckoutOnDemandAction cod = new CheckoutOnDemandAction(currentScriptFile.FullName);
			// Nothing is changed unless the script file could be checked out first.
			bool isCheckedOut = cod.run();
			if (!isCheckedOut)
			{
				return;
			}

			// Get the project file
			String projFile = dte.ActiveDocument.ProjectItem.ContainingProject.FileName;
			// Get the project root dir
			projFile = new FileInfo(projFile).Directory.FullName;
			// Dotted script name relative to the project folder, e.g. "Tests\Login.vb" becomes
			// "Tests.Login".
			String script = (currentScriptFile.FullName.Substring(projFile.Length)).Substring(0, (currentScriptFile.FullName.Substring(projFile.Length)).Length - currentScriptFile.Extension.Length).Replace(Path.DirectorySeparatorChar.ToString(), ".").Trim(new Char[] {'.'});

			IDEModes modes = IDEModes.GetInstance();
			UIFeedback feedback = new UIFeedback();
			try
			{
				InsertIntoService service = new InsertIntoService(feedback, modes);
				ScriptDefinition def = ScriptDefinition.Load(projFile, script);
				String code = service.InsertDataDrivenCommands(def, projFile, script);
				feedback.Done();
				if (code != null)
				{
					new CodeInsert(document).AddToCurrentScript(code);
				}
			}
			catch (Exception e)
			{
				// Done runs on both paths so the feedback UI is closed even after a failure.
				feedback.Done();
				new UIMessage().ShowThrowableAsError(e);
			}
		}
	}
}
