/*
 * Unregisters a named datastore through the test manager captured at construction, once the user
 * answers yes to a warning question; the IDE operation markers wrap the call whenever an IDE is
 * present.
 */
namespace Privaro.Test.Ft.VisualStudio.Tm {
	using Privaro.Test.Ft.Services;

	internal class UnRegisterDatastoreAction {

		public UnRegisterDatastoreAction(string datastore) {
			this.datastore = datastore;
			this.tm = TestManager.GetInstance();
		}

		public void Run() {
			// Does nothing, without a prompt, when there is no test manager or no login session.
			if((tm == null) || (!tm.IsLoggedIn())) {
				return;
			}
			VisualStudio.Dialogs.UIMessage messageDialog
				= new VisualStudio.Dialogs.UIMessage();
			bool doIT = messageDialog.AskYesNoQuestion(Util.Message.Fmt("wsw.unregisterdatastoreaction.warning"));
			if(doIT == false) {
				return;
			}

			rational_ide ide = rational_ide.GetIDE();
			try {
				if(ide != null)
					ide.SetOperationStarted();
				this.tm.UnregisterDatastore(datastore, false);
			} catch(TestManagerException e) {
				string errorMessage = e.Message;
				VisualStudio.Dialogs.UIMessage warningDialog
					= new VisualStudio.Dialogs.UIMessage();
				warningDialog.ShowWarning(errorMessage);
			} finally {
				if(ide != null)
					ide.SetOperationCompleted();
			}
		}
		
		private TestManager tm;
		private string datastore;
	}
}
