/*
 * Shows interface summary help for one test object of a script by handing the script, test object
 * name and datastore to an InterfaceSummaryHelpService bound to the current IDE.
 */
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.VisualStudio.Dialogs;

internal class InterfaceSummaryAction {
	public InterfaceSummaryAction(string datastore, string script, string testObjectName)
	{
		this.testObjectName= testObjectName;
		this.datastore= datastore;
		this.script = script;
	}

	public void Run() {
		InterfaceSummaryHelpService service= new InterfaceSummaryHelpService(Privaro.Test.Ft.VisualStudio.rational_ide.GetIDE(), new UIMessage());
		service.ShowHelp(script, testObjectName, datastore);
	}

	string testObjectName;
	string datastore;
	string script;
}
