/*
 * Creates and registers a new datastore through CreateDatastoreService, under a progress task and
 * with errors reported through UIMessage. The constructor drops a trailing .rftvs from the name.
 * Run may ask the user whether to associate the datastore with the current TestManager project,
 * then calls register with its final argument set to true. Any exception is shown as an error and
 * gives false.
 */
using EnvDTE;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using System;
using System.Windows.Forms;
using Message = Privaro.Test.Ft.Util.Message;
using TestManager = Privaro.Test.Ft.Services.TestManager;

namespace Privaro.Test.Ft.VisualStudio.Project {
    class NewDatastoreAction {

        private EnvDTE.DTE dte;
        private string datastoreLocation;
        private string datastoreName;

        FtDebug debug = new FtDebug("NewDatastoreAction");

        public NewDatastoreAction(EnvDTE.DTE dte, string datastoreLocation, string datastoreName) {
            this.dte = dte;
            this.datastoreLocation = datastoreLocation;
            // Example: "Tests.rftvs" becomes "Tests"; because EndsWith matched, the last
            // occurrence is the suffix itself.
            if (datastoreName.EndsWith(".rftvs")) {
                this.datastoreName = datastoreName.Substring(0, datastoreName.LastIndexOf(".rftvs"));
            } else {
                this.datastoreName = datastoreName;
            }
        }

        public bool Run() {
            UIFeedback progressMonitor = new UIFeedback();
            // The task is given -1 as its amount of work, and no progress steps are reported later
            // in Run.
            progressMonitor.BeginTask(Message.Fmt("vs.progress.pleasewait"), -1);
            UIMessage uiMessage = new UIMessage();
            bool registered = false;
            try {
                CreateDatastoreService sProxy = new CreateDatastoreService(uiMessage, progressMonitor);
                if (FtDebug.DEBUG) {
                    debug.debug("After creating datastoreservice ");
                }
                bool addToProject = false;
                // The question is asked only when TestManager is installed, an instance exists, it
                // is logged in and it can register datastores; otherwise addToProject stays false.
                if (TestManager.IsTestManagerInstalled()) {
                    TestManager tm = TestManager.GetInstance();
                    addToProject = (tm != null && tm.IsLoggedIn() && tm.CanRegisterDatastore());
                    if (addToProject) {
                        addToProject = uiMessage.AskYesNoQuestion(Message.Fmt("vs.newdatastore.associate_current_rational_project"));
                    }
                }
                // The final argument is true here, where OpenDatastoreAction passes false.
                registered = sProxy.register(datastoreLocation, datastoreName, addToProject, true);
            } catch (Exception e) {
                uiMessage.ShowThrowableAsError(e);
                registered = false;
            } finally {
                // Closes the monitor whether register returns true, returns false or throws.
                progressMonitor.Done();
            }
            return registered;
        }
    }
}
