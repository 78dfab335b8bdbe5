namespace Privaro.Test.Ft.Ui.WizardDialog
{
	/// <summary>
	/// What a WizardDialog asks of the wizard it shows: its pages, their order, and whether it can
	/// finish. Finishing and cancelling are left to whoever showed the dialog.
	/// </summary>
	public interface IWizard
	{
		/// <summary>Creates the pages; the dialog calls it once, before it shows the first page.</summary>
		void AddPages();

		/// <summary>The page the dialog opens on, or null when there is none.</summary>
		WizardPage GetStartingPage();

		/// <summary>The page after the given one, or null when it is the last.</summary>
		WizardPage GetNextPage(WizardPage page);

		/// <summary>The page before the given one, or null when it is the first.</summary>
		WizardPage GetPreviousPage(WizardPage page);

		/// <summary>True when Finish may be pressed.</summary>
		bool CanFinish();

		void SetContainer(IWizardContainer container);
	}
}
