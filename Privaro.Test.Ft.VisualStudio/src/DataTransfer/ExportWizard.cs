/*
 * Runs an export as a single-page wizard: the page collects the destination, datastores and files,
 * and finishing hands them to the FtClientManager client for the wizard's datastore. The IDE is
 * marked as having an operation in progress around the export, and that mark is cleared on both
 * success and failure.
 */
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Ui;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using System;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
    public class ExportWizard : Wizard
    {
        private ExportPage mainPage;
        private string datastore;

        public ExportWizard(string datastore)
        {
            this.datastore = datastore;
        }

        public override void AddPages()
        {
            mainPage = new ExportPage(datastore);
            this.AddPage(mainPage);
        }

        public override bool PerformFinish()
        {
            // Persistent values are saved before the empty check, so they are kept even when
            // nothing is exported.
            mainPage.SavePersistentValues();
            string destination = mainPage.GetDestinationValue();
            string[] datastores = mainPage.GetDatastores();
            string[] files = mainPage.GetFiles();
            UIMessage msg = new UIMessage();
            if (files.Length == 0)
            {
                msg.ShowError(Message.Fmt("exportoperation.nothing_to_export"));
                return false;
            }

            rational_ide.GetIDE().SetOperationStarted();
            try
            {
                FtClientManager.GetClient(datastore, false).ExportFiles(datastores, files, destination);
            }
            catch (Exception e)
            {
                // Completion is signalled before the error dialog opens, so the in-progress state
                // is already cleared while the dialog is shown.
                rational_ide.GetIDE().SetOperationCompleted();
                msg.ShowThrowableAsErrorDetail(Message.Fmt("exportoperation.write_failed"), e);
                return false;
            }

            rational_ide.GetIDE().SetOperationCompleted();

            return true;
        }
    }
}
