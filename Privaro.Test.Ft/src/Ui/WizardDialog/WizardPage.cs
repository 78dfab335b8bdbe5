using System.Windows.Forms;

namespace Privaro.Test.Ft.Ui.WizardDialog
{
	/// <summary>
	/// One page of a wizard: the control it shows, and the title, description, error message and
	/// banner image the dialog shows above it. A page is complete until it says otherwise.
	/// </summary>
	public abstract class WizardPage
	{
		private Wizard wizard;
		private Control control;
		private string title;
		private string description;
		private string errorMessage;
		private int image = -1;
		private bool pageComplete = true;

		internal void SetWizard(Wizard wizard)
		{
			this.wizard = wizard;
		}

		public Wizard GetWizard()
		{
			return wizard;
		}

		public void SetControl(Control control)
		{
			this.control = control;
		}

		public Control GetControl()
		{
			return control;
		}

		/// <summary>
		/// Called by the dialog with true after the page's control is shown, and with false when the
		/// user leaves the page for another; not when the dialog closes.
		/// </summary>
		public virtual void SetVisible(bool visible)
		{
		}

		public virtual void PerformHelp()
		{
		}

		/// <summary>Called when Finish is pressed on this page; false refuses the finish.</summary>
		public virtual bool PreProcessFinish()
		{
			return true;
		}

		/// <summary>True when the page is complete and a page follows it.</summary>
		public virtual bool CanFlipToNextPage()
		{
			return IsPageComplete() && wizard != null && wizard.GetNextPage(this) != null;
		}

		public bool IsPageComplete()
		{
			return pageComplete;
		}

		public void SetPageComplete(bool complete)
		{
			pageComplete = complete;
			if (GetContainer() != null)
				GetContainer().UpdateButtons();
		}

		public string GetTitle()
		{
			return title;
		}

		public void SetTitle(string title)
		{
			this.title = title;
			Changed(false);
		}

		public string GetDescription()
		{
			return description;
		}

		/// <summary>Sets the description, which also takes the place of any error message.</summary>
		public void SetDescription(string description)
		{
			this.description = description;
			errorMessage = null;
			Changed(false);
		}

		public string GetErrorMessage()
		{
			return errorMessage;
		}

		/// <summary>Shows the message in place of the description; null shows the description again.</summary>
		public void SetErrorMessage(string message)
		{
			errorMessage = message;
			Changed(true);
		}

		/// <summary>The index of the banner image; -1 for none.</summary>
		public int GetImage()
		{
			return image;
		}

		public void SetImage(int index)
		{
			image = index;
			Changed(false);
		}

		private IWizardContainer GetContainer()
		{
			return wizard == null ? null : wizard.GetContainer();
		}

		/// <summary>
		/// Shows the banner anew; an error message also enables the buttons anew, since a page may
		/// say through it alone that what it holds has changed.
		/// </summary>
		private void Changed(bool buttons)
		{
			if (GetContainer() != null)
			{
				GetContainer().UpdateTitleBar();
				if (buttons)
					GetContainer().UpdateButtons();
			}
		}
	}
}
