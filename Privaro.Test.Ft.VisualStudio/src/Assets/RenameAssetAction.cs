/*
 * Renames a test object or verification point of a script and updates the calls to it in the open
 * script. RenameAssetService validates and performs the rename; the action then rewrites the
 * active document's text, saves it and refreshes source control status.
 */
using System;

using EnvDTE;

using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Assets {
	class RenameAssetAction {
		public RenameAssetAction(DTE dte, string datastore, string script, bool isTestObject)
		{
			this.dte= dte;
			this.isTestObject= isTestObject;
			renameAssetService= new RenameAssetService(datastore, script, isTestObject);
		}

		public void RenameAsset(string assetOldName, string assetNewName) {
			string message= renameAssetService.ValidateAssetName(assetOldName, assetNewName);
			// A validation message aborts the rename: it is shown to the user and also thrown, so
			// callers see the failure too.
			if (message != null) {
				new UIMessage().ShowError(message);
				throw new RationalTestException(message);
			}

			UIFeedback monitor= new UIFeedback();
			try {
				renameAssetService.Rename(monitor, assetOldName, assetNewName);
				if (isTestObject) {
					Replace(assetOldName + "(", assetNewName + "(");
				} else {
					// Verification point calls carry a VP suffix, so renaming login rewrites
					// loginVP( to the new name followed by VP(.
					Replace(assetOldName + "VP(", assetNewName + "VP(");
				}
				Automation auto = new Automation();
				auto.SourceCodeControlRefreshStatus();
			} finally {
				monitor.Done();
			}
		}

		void Replace(string searchString, string newString) {
			Document doc= dte.ActiveDocument;
			TextDocument txtDoc= (TextDocument)doc.Object("TextDocument");
			if (txtDoc != null) {
				TextRanges replacements= null; 
				txtDoc.ReplacePattern(searchString, newString, (int)vsFindOptions.vsFindOptionsMatchWholeWord, ref replacements);
				doc.Save(doc.FullName);
			}
		}

		DTE dte;
		RenameAssetService renameAssetService;
		bool isTestObject;
	}
}
