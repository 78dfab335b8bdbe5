/*
 * Runs the export-datapool wizard in a modal dialog and reports whether the export finished.
 * Cancel calls the wizard's PerformCancel and returns false; otherwise PerformFinish decides the
 * result. The dialog is disposed on both paths.
 */
using Privaro.Test.Ft.Ui.WizardDialog;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class ExportDatapoolAction
	{

    private string datastore = null;
    private string datapoolFile = null;
    private EnvDTE.DTE dte = null;

		public ExportDatapoolAction(EnvDTE.DTE dte, string datastore, string datapoolFile)
		{
      this.datastore = datastore;
      this.datapoolFile = datapoolFile;
      this.dte = dte;
		}
    public bool Run()
    {
      bool bOk = true;
      ExportDatapoolWizard wizard = new ExportDatapoolWizard(datastore, datapoolFile);
      
      WizardDialog dialog = new WizardDialog(wizard);
      // bOk stays true inside the loop, so the dialog is shown again whenever it closes without
      // Cancel and without the finish flag set.
      while (bOk) 
      {
        DialogResult res = dialog.ShowDialog();
        if (res == DialogResult.Cancel) 
        {
          wizard.PerformCancel();
          dialog.Dispose();
          return false;
        }
        if (dialog.GetFinish()) 
        {
          break;
        }
      }
      bOk = wizard.PerformFinish();
      dialog.Dispose();
      return bOk;
    }
	}
}
