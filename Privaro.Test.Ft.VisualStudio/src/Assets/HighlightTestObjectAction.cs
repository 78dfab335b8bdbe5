/*
 * Highlights a named test object of a script by passing the datastore, script name and test object
 * name to a HighlightService bound to the current IDE, with a UIMessage for reporting errors.
 */
using System.Windows.Forms;

using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Assets {
	class HighlightTestObjectAction {
		public HighlightTestObjectAction(string datastore, string scriptName, string testObjectName)
		{
			this.datastore= datastore;
			this.scriptName= scriptName;
			this.testObjectName= testObjectName;
		}

		public void Run() 
		{
			UIMessage monitor= new UIMessage();
			new HighlightService(rational_ide.GetIDE(), monitor).Run(datastore, scriptName, testObjectName);
		}

		string datastore;
		string scriptName;
		string testObjectName;
	}
}
