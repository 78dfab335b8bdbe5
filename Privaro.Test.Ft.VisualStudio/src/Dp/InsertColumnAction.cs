/*
 * Shows the insert-column wizard for one datapool in a modal dialog. On Cancel it calls the
 * wizard's PerformCancel and returns false; otherwise it returns the result of PerformFinish.
 */
using Privaro.Test.Ft.Ui.WizardDialog;
using Eclipse.Hyades.Execution.Runtime.Datapool;
using System.Windows.Forms;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class InsertColumnAction
	{
     private IDatapool datapool;
     private EnvDTE.DTE dte;

     public InsertColumnAction(EnvDTE.DTE dte, IDatapool datapool)
     {
       this.dte = dte;
       this.datapool = datapool;
     }

     public bool Run()
     {
       InsertColumnWizard wizard = new InsertColumnWizard(datapool);
       WizardDialog dialog = new WizardDialog(wizard);
       DialogResult res = dialog.ShowDialog();
       if (res == DialogResult.Cancel) 
       {
         wizard.PerformCancel();
         return false;
       }
        // Any result other than Cancel, not only OK, leads to PerformFinish.
        return wizard.PerformFinish();
     }
  }
}
