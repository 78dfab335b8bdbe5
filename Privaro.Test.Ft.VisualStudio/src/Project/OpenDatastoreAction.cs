/*
 * Registers an existing datastore through CreateDatastoreService, reporting through a UIFeedback
 * monitor and UIMessage. Unlike NewDatastoreAction, it keeps the name as given and never offers a
 * TestManager association.
 */
using EnvDTE;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using System;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio.Project {
    class OpenDatastoreAction {

        private EnvDTE.DTE dte;
        private string datastoreLocation;
        private string datastoreName;
        FtDebug debug = new FtDebug("OpenDatastoreAction");

        public OpenDatastoreAction(EnvDTE.DTE dte, string datastoreLocation, string datastoreName) {
            this.dte = dte;
            this.datastoreLocation = datastoreLocation;
            this.datastoreName = datastoreName;
        }

        public bool Run() {
            UIFeedback progressMonitor = new UIFeedback();
            UIMessage uiMessage = new UIMessage();
            bool registered = false;
            try {
                CreateDatastoreService sProxy = new CreateDatastoreService(uiMessage, progressMonitor);
                // registered is still false here, so the association argument is always false; the
                // last argument is false where NewDatastoreAction passes true.
                registered = sProxy.register(datastoreLocation, datastoreName, registered, false);
                return registered;
            } catch (Exception e) {
                uiMessage.ShowThrowableAsError(e);
                return false;
            } finally {
                // Runs after either return, so the monitor is closed on success and on error.
                progressMonitor.Done();
                if (FtDebug.DEBUG) {
                    debug.debug("Finall done with the opendatstore action ");
                }
            }
        }
    }
}
