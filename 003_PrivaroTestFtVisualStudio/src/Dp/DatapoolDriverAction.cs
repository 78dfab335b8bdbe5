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
	/// Inserts data-driven commands at the caret of the active script: the client's recorder
	/// captures test objects, gives each a column of the script's datapool and returns the code
	/// that sets the objects from those columns.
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
			// Nothing is changed unless the script file could be checked out first.
			if (!new CheckoutOnDemandAction(currentScriptFile.FullName).run())
			{
				return;
			}
			string projFile = new FileInfo(document.ProjectItem.ContainingProject.FileName).Directory.FullName;
			// Dotted script name relative to the project folder, e.g. "Tests\Login.vb" becomes
			// "Tests.Login".
			string script = currentScriptFile.FullName.Substring(projFile.Length,
				currentScriptFile.FullName.Length - projFile.Length - currentScriptFile.Extension.Length)
				.Replace(Path.DirectorySeparatorChar, '.').Trim('.');

			UIFeedback feedback = new UIFeedback();
			try
			{
				InsertIntoService service = new InsertIntoService(feedback, IDEModes.GetInstance());
				ScriptDefinition def = ScriptDefinition.Load(projFile, script);
				string code = service.InsertDataDrivenCommands(def, projFile, script);
				feedback.Done();
				if (code != null)
				{
					new CodeInsert(document).AddToCurrentScript(code);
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
