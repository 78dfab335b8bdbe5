using System.Windows.Forms;

using Privaro.Test.Ft.Ui.WizardDialog;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// Associates a datapool with the scripts that the user ticks in DpAssociateScriptWizard.
	/// </summary>
	internal class DpAssociateScriptAction
	{
		private string datastore;
		private string datapoolFile;
		private EnvDTE.DTE dte;

		public DpAssociateScriptAction(EnvDTE.DTE dte, string datastore, string datapoolFile)
		{
			this.dte = dte;
			this.datastore = datastore;
			this.datapoolFile = datapoolFile;
		}

		/// <summary>
		/// Cancel associates nothing and returns false.
		/// </summary>
		public bool Run()
		{
			DpAssociateScriptWizard wizard = new DpAssociateScriptWizard(datastore, datapoolFile);
			WizardDialog dialog = new WizardDialog(wizard);
			if (dialog.ShowDialog() == DialogResult.Cancel)
			{
				wizard.PerformCancel();
				return false;
			}
			return wizard.PerformFinish();
		}
	}
}
