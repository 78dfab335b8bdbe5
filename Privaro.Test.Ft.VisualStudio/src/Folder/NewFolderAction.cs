using System;using System.Windows.Forms;
using System.Resources;

using Privaro.Test.Ft.VisualStudio.Folder;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;

using EnvDTE;

namespace Privaro.Test.Ft.VisualStudio.Folder
{
	class NewFolderAction
	{

		/// <summary>
		/// Validates the Test Folder name
		/// </summary>
		/// <param name="name">Name of test folder</param>
		/// <param name="lang">Language of test folder</param>
		public static void VerifyTestFolderName(string name, string lang)
		{
			try 
			{
				Privaro.Test.Ft.Script.Impl.ScriptDefinition.VerifyTestFolderName(name, lang);
			}
			catch (RationalTestException e)
			{
				// Shows the validation error to the user, then rethrows it so the caller still
				// sees the name rejected.
				UIMessage uimessage = new UIMessage();
				uimessage.ShowThrowableAsError(e);
				throw e;
			}
		}
	}
}
