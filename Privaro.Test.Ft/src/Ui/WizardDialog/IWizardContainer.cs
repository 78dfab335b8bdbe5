namespace Privaro.Test.Ft.Ui.WizardDialog
{
	/// <summary>
	/// The dialog that shows a wizard's pages; a page tells it when what it shows has changed.
	/// </summary>
	public interface IWizardContainer
	{
		/// <summary>Enables Back, Next and Finish anew from the wizard and its current page.</summary>
		void UpdateButtons();

		/// <summary>Shows the current page's title, description or error message, and image anew.</summary>
		void UpdateTitleBar();
	}
}
