using System.Windows.Forms;

using Privaro.Test.Ft.Ui.WizardDialog;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
	public class ExportAction
	{
		private string datastore;

		public ExportAction (string datastore) 
		{
			this.datastore = datastore;
		}

		public void Run ()
		{
			// Cancel and Finish each go back to the wizard so it can finish or clean up; a finish
			// the wizard refuses shows it again, as the user left it.
			ExportWizard wiz = new ExportWizard (datastore);
			WizardDialog dialog = new WizardDialog (wiz);
			DialogResult result = dialog.ShowDialog ();
			while (result != DialogResult.Cancel && !wiz.PerformFinish ()) {
				result = dialog.ShowDialog ();
			}
			if (result == DialogResult.Cancel) {
				wiz.PerformCancel ();
			}
		}
	}
}
