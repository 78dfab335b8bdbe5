/*
 * Builds a DpUpdateAssociateScriptWizard from the given values and shows it in a WizardDialog only
 * when the wizard reports nodes. Run returns the wizard's PerformFinish result, or false when the
 * dialog is cancelled or nothing is shown.
 */
using System.Windows.Forms;



using Privaro.Test.Ft.VisualStudio;

using Microsoft.Win32;

using EnvDTE;


using VSLangProj;


using Privaro.Test.Ft.Ui;
using Privaro.Test.Ft.Ui.WizardDialog;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class DpUpdateAssociateScriptAction
	{
		
		private string datastore;
		private string datapoolFile;
        private DTE dte;
        private string oldName;
        private string newName;

        public DpUpdateAssociateScriptAction(DTE dte, string datastore, string datapoolFile, string oldName, string newName)
		{
			this.datastore = datastore;
			this.datapoolFile = datapoolFile;
			this.dte = dte;
			this.oldName = oldName;
			this.newName = newName;
		}

		public bool Run()
		{
			DpUpdateAssociateScriptWizard wizard = new DpUpdateAssociateScriptWizard(dte, datastore, datapoolFile, oldName, newName );
			

			using (WizardDialog wizardDialog = new WizardDialog(wizard))
			{
				//only open wizard if the length of the node collection is greater than zero
				if (wizard.GetNodeCount() != 0) {
					DialogResult result = wizardDialog.ShowDialog( ); 
					

					if ( result == DialogResult.Cancel )
					{
						// Cancel returns false without running any update.
						wizard.PerformCancel();
						return false;
					}
					else
					{
						// Any result other than Cancel, not just OK, goes on to PerformFinish.
						return wizard.PerformFinish();
					}
				}
			}
			// Reached when the node count is zero: the dialog is disposed without being shown.
			return false;
		}
	}
}
