/*
 * Inserts a reference to a named test object or verification point into the script held by the
 * IDE's active document, using CodeInsert.
 */
using EnvDTE;

using Privaro.Test.Ft.VisualStudio.Script;

namespace Privaro.Test.Ft.VisualStudio.Assets {
	class InsertAssetAction {
		public InsertAssetAction(DTE dte, string name, bool isTestObject)
		{
			this.dte= dte;
			this.name= name;
			this.isTestObject= isTestObject;
		}

		public void Run() {
			Document doc= dte.ActiveDocument;
			if (isTestObject) {
				new CodeInsert(doc).AddTestObjectToCurrentScript(name);
			} else {
				new CodeInsert(doc).AddVpToCurrentScript(name, null);
			}
		}

		DTE dte;
		string name;
		bool isTestObject;
	}
}
