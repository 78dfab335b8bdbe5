/*
 * Runs the map merge wizard for one map file in a modal wizard dialog and reports whether the
 * merge finished.
 */
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Services;

namespace Privaro.Test.Ft.VisualStudio.Map
{
	/// <summary>
	/// Summary description for MergeMapAction.
	/// </summary>
	internal class MergeMapAction
	{
		private string datastore;
		private string mapFile;
		private EnvDTE.DTE dte = null;
		public MergeMapAction(EnvDTE.DTE dte, string datastore, string mapFile)
		{
			this.datastore = datastore;
			this.mapFile = mapFile;
			this.dte = dte;
		}

		public bool Run()
		{
			MergeMapWizard wizard = new MergeMapWizard(this.dte, datastore, mapFile);
			WizardDialog dialog = new WizardDialog(wizard);
			System.Windows.Forms.DialogResult result = dialog.ShowDialog();
			// Only Cancel counts as abandoning, and the wizard then gets to undo its work; any
			// other dialog result finishes the wizard and returns its result.
			if(result == System.Windows.Forms.DialogResult.Cancel)
			{
				wizard.PerformCancel();
				return false;
			}
			return wizard.PerformFinish();
	   }
	}
}
