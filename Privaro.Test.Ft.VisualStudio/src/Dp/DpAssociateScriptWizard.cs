/*
 * Runs a one-page wizard that links the scripts the user picks to a datapool. AddPages builds the
 * page from the stored datastore and datapool file. On finish, the page's checked scripts are
 * gathered first; if there are none, an error is shown and finish fails, otherwise the page's
 * Associate runs between the IDE's operation-started and operation-completed signals.
 */
using System;
using System.Windows.Forms;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
    /// <summary>
    /// Associate the selected script with a selected datapool.
    /// </summary>
    internal class DpAssociateScriptWizard : Wizard
    {
        private static FtDebug debug = new FtDebug("Net");
        private DpAssociateScriptPage dpAssociateScriptPage;
        private string datastore;
        private string datapoolFile;


        /// <summary>
        /// Construct the wizard instance.
        /// </summary>
        /// <param name="datastore">The datastore name.</param>
        /// <param name="datapoolFile">The datapool file name.</param>
        public DpAssociateScriptWizard(string datastore, string datapoolFile)
        {
            this.datastore = datastore;
            this.datapoolFile = datapoolFile;
        }

        public override void AddPages()
        {
            dpAssociateScriptPage = new DpAssociateScriptPage(datastore, datapoolFile);
            base.AddPage(dpAssociateScriptPage);
        }


        public override bool PerformFinish()
        {
            // This must come before GetScripts and GetDatastores, because it is the call that
            // fills the lists they copy.
            dpAssociateScriptPage.GetSelectedScriptsToAssoc();
            string[] datastores = dpAssociateScriptPage.GetDatastores();
            string[] scripts = dpAssociateScriptPage.GetScripts();
            UIMessage dsMessage = new UIMessage();

            if (scripts.Length == 0) {
                dsMessage.ShowError(Message.Fmt("scriptoperation.nothing_to_assoc"));
                return false;
            }

            //Signal GUI that the operation has begun.
            rational_ide.GetIDE().SetOperationStarted();
            bool retVal;
            // Any exception from Associate is caught here so that the operation-completed signal
            // is still sent before the error is shown; on the normal path the signal is sent after
            // the call and Associate's result is returned as it is.
            try {
                retVal = dpAssociateScriptPage.Associate();
            } catch (Exception e) {
                rational_ide.GetIDE().SetOperationCompleted();
                dsMessage.ShowThrowableAsErrorDetail(Message.Fmt("scriptoperation.write_failed"), e);
                return false;
            }
            rational_ide.GetIDE().SetOperationCompleted();
            return retVal;
        }
    }
}
