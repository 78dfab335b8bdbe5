using System;
using System.Collections;

namespace Privaro.Test.Ft.Ui.WizardDialog
{
	/// <summary>
	/// A wizard: an ordered list of pages, shown one at a time by a WizardDialog. Whoever shows the
	/// dialog calls PerformFinish or PerformCancel once it has closed.
	/// </summary>
	public abstract class Wizard : IWizard, IDisposable
	{
		private ArrayList pages = new ArrayList();
		private IWizardContainer container;

		/// <summary>Creates the pages and adds each with AddPage.</summary>
		public abstract void AddPages();

		/// <summary>Does the wizard's work after Finish; false when it could not.</summary>
		public abstract bool PerformFinish();

		/// <summary>Cleans up after Cancel; true when the wizard may close.</summary>
		public virtual bool PerformCancel()
		{
			return true;
		}

		public void AddPage(WizardPage page)
		{
			pages.Add(page);
			page.SetWizard(this);
		}

		public WizardPage GetStartingPage()
		{
			return pages.Count == 0 ? null : (WizardPage) pages[0];
		}

		public WizardPage GetNextPage(WizardPage page)
		{
			int index = pages.IndexOf(page);
			return index < 0 || index + 1 >= pages.Count ? null : (WizardPage) pages[index + 1];
		}

		public WizardPage GetPreviousPage(WizardPage page)
		{
			int index = pages.IndexOf(page);
			return index <= 0 ? null : (WizardPage) pages[index - 1];
		}

		/// <summary>True when every page is complete.</summary>
		public virtual bool CanFinish()
		{
			foreach (WizardPage page in pages)
			{
				if (!page.IsPageComplete())
					return false;
			}
			return true;
		}

		public void SetContainer(IWizardContainer container)
		{
			this.container = container;
		}

		public IWizardContainer GetContainer()
		{
			return container;
		}

		/// <summary>Releases the pages' controls.</summary>
		public virtual void Dispose()
		{
			foreach (WizardPage page in pages)
			{
				if (page.GetControl() != null)
					page.GetControl().Dispose();
			}
		}
	}
}
