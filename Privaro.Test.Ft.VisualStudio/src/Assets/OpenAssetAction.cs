/*
 * Opens an asset file, such as a map or verification point file, through the datastore's client,
 * optionally positioned by a map id.
 */
using System;
using System.Windows.Forms;

using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Assets {
	class OpenAssetAction {
		public OpenAssetAction(string datastore, string filename, string mapId, string script)
		{
			this.datastore= datastore;
			this.filename= filename;
			this.mapId= mapId;
			this.script = script;
		}

		public void Run() {
			// The IDE is marked busy first; EditFileDelegate marks it completed in its finally
			// block once the edit returns or fails, and errors from EditFile are shown rather than
			// thrown.
			lock (this) {
				rational_ide.GetIDE().SetOperationStarted();
				EditFileDelegate();
			}
		}

		void EditFileDelegate() {
			rational_ft_client client= FtClientManager.GetClient(datastore, false);
			try {
				client.EditFile(filename, mapId, script);
			} catch (Exception e) {
	    		new UIMessage().ShowThrowableAsError(e);
			} finally {
				rational_ide.GetIDE().SetOperationCompleted();
			}
		}

		string datastore;
		string filename;
		string mapId;
		string script;
	}
}
