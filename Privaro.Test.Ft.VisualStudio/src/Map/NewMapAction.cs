/*
 * Shows the new-map wizard in a modal dialog and returns whether the wizard finished.
 */
using System.Windows.Forms;

using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Ui.WizardDialog;

namespace Privaro.Test.Ft.VisualStudio.Map
{
	internal class NewMapAction
	{
		private string datastore;
		private string mapFile;
		private EnvDTE.DTE dte;

		public NewMapAction( EnvDTE.DTE dte, string datastore, string mapFile)
		{
			this.datastore = datastore;
			this.mapFile = mapFile;
			this.dte = dte;
		}

		public bool Run()
		{
			NewMapWizard wiz = new NewMapWizard(dte, datastore, mapFile);
			WizardDialog wizDlg = new WizardDialog( wiz );
			DialogResult dialogResult = wizDlg.ShowDialog();
			// Cancel clears the wizard's open flag and returns false. Any other dialog result runs
			// PerformFinish and returns its result.
			if (dialogResult == DialogResult.Cancel)
			{
				wiz.PerformCancel();
				return false;
			}
			return wiz.PerformFinish();
		}
	}
}
