/*
 * Shows the import wizard modally for a datastore, then cancels or finishes it depending on how
 * the dialog closed.
 */
using Privaro.Test.Ft.Ui.WizardDialog;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
    public class ImportAction
    {
        private string datastore;

        public ImportAction(string datastore)
        {
            this.datastore = datastore;
        }

        public void Run()
        {
            ImportWizard wizard = new ImportWizard(datastore);
            WizardDialog dialog = new WizardDialog(wizard);
            DialogResult result = dialog.ShowDialog();

            // Any result other than Cancel, such as OK or Abort, leads to PerformFinish.
            if (result == DialogResult.Cancel)
            {
                wizard.PerformCancel();
            }
            else
            {
                wizard.PerformFinish();
            }
        }
    }
}
