/*
 * Deletes the test objects, verification points and private datapool selected in a ScriptAssets
 * view after the user confirms. It hands the selection to a DeleteAssetActionService, checks out
 * the script's .vb file on demand, deletes through the service with progress feedback and then
 * refreshes ScriptAssets so its script definition is reloaded.
 */
using System;

using EnvDTE;

using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Assets {
	class DeleteAssetAction {
		public DeleteAssetAction(ScriptAssets scriptAssets)
		{
			this.scriptAssets= scriptAssets;
		}

		public bool Run() {
			DeleteAssetActionService service= new DeleteAssetActionService(scriptAssets.GetDatastore(), scriptAssets.GetScriptName());
			service.SetTestObjects(scriptAssets.GetSelectedTestObjectNames());
			service.SetVPs(scriptAssets.GetSelectedVPNames());
			service.SetDatapool(scriptAssets.GetSelectedPrivateDatapool());
			UIMessage monitor= new UIMessage();
			
			bool confirm= monitor.AskYesNoQuestion(Message.Fmt("vs.deleteassetaction.deleteassets"), service.GetAssets());
			if (confirm) {
				String script= service.GetScriptName() ;
				debug.Verbose("In Delete asset action, scipt name is " + script);
				CheckoutOnDemandAction cod= new CheckoutOnDemandAction(FileManager.GetScriptFile(scriptAssets.GetDatastore(), script, "vb"));
				bool isCheckedOut = cod.run();
				// A checkout that does not succeed stops here with false, before anything is
				// deleted.
				if (!isCheckedOut)
				{
					return false;
				}

				UIFeedback feedback= new UIFeedback();
				try {
					service.DeleteAssets(feedback);
					scriptAssets.Refresh() ;
				} catch(Exception e) {
					monitor.ShowThrowableAsError(e);
				} finally {
					// Feedback is closed whether deletion succeeded or threw.
					feedback.Done();
				}
			}
			return confirm;
		}
	
		ScriptAssets scriptAssets= null;
		static internal FtDebug debug= new FtDebug("delete assest");
	}
}
