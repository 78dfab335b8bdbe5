using System.Windows.Forms;

using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Ui.WizardDialog;

namespace Privaro.Test.Ft.VisualStudio.Dp 
{
	/// <summary>
	/// Implementation of <see cref="Wizard"/> for creating a new datapool.
	/// <seealso cref="NewDatapoolPage" /> Displays the Import Data Pool page and perform performFinish.
	/// </summary>
	internal class NewDatapoolWizard : Wizard 
	{
		private static FtDebug debug = new FtDebug("Net");
		private NewDatapoolPage newDatapoolPage;
		private string datastore;
		private string datapoolFile;
		/// <summary>
		/// Static, so it is shared by all instances. Every access locks on the type, which makes
		/// the check-and-set in SetWizardOpenFlag atomic.
		/// </summary>
		private static bool bWizardOpen = false;
    
		/// <summary>
		/// If the new datapool wizard is not already open, marks it as open.
		/// </summary>
		/// <returns>Returns true if the wizard was closed (and is now open), else false.</returns>
		private static bool SetWizardOpenFlag() 
		{
			lock (typeof(NewDatapoolWizard)) 
			{
				// When already open, it returns false without change.
				if (bWizardOpen)
					return false;
				else
					return bWizardOpen = true;
			}
		}

		/// <summary>
		/// Marks the wizard as closed.
		/// </summary>
		private static void UnsetWizardOpenFlag() 
		{
			lock (typeof(NewDatapoolWizard)) 
			{
				bWizardOpen = false;
			}
		}
    
		/// <summary>
		/// Returns true if there is already a NewDatapoolWizard open, else false.
		/// <seealso cref="PerformCancel"/>
		/// </summary>
		public static bool IsNewDatapoolWizardOpen() 
		{
			lock (typeof(NewDatapoolWizard)) 
			{
				return bWizardOpen;
			}
		}


		/// <summary>
		/// Constructs a <code>NewDatapoolWizard</code> associated with the specific Project 
		///  for the new datapool.
		/// </summary>
		/// <param name="datastore"> the Project into which the datapool is to be created. </param>
		/// <param name="datapoolFile"> the datapool file to be created. </param>
		public NewDatapoolWizard(string datastore, string datapoolFile) 
		{
			this.datastore = datastore;
			this.datapoolFile = datapoolFile;
			// Constructing a wizard claims the single open slot. A second construction while the
			// flag is set only logs. PerformFinish and PerformCancel release the flag.
			if (!SetWizardOpenFlag())
				debug.Verbose("BUGBUG!!! How can the flag not be released by last new datapool wizard?");
		}

		/// <summary>
		///Create the pages for the wizard.
		/// </summary>
		public override void AddPages() 
		{
			newDatapoolPage = new NewDatapoolPage(datastore, datapoolFile);
      AddPage(newDatapoolPage);
		}

		/// <summary>
		/// Perform the finish operation for the wizard.  Create the 
		///  datapool file as well as the .spc file (if necessary) (<code>performFinish</code> 
		///  calls <code>createNewDatapool</code>).
		/// </summary>
		/// <returns>always true.</returns>
		public override bool PerformFinish() 
		{
			UnsetWizardOpenFlag();
			newDatapoolPage.GetImportFile();
			newDatapoolPage.GetSeparator();
			newDatapoolPage.IsFirstRowHeader();
			newDatapoolPage.CreateNewDatapool(); 
			return true;
		}

		public string GetDatastore() 
		{
			return datastore;
		}

		/// <summary>
		/// Performs the cancel operation for the wizard.  Called if the user pressed the cancel button,
		///  but no datapool currently exists.
		/// <seealso cref="IsNewDatapoolWizardOpen" />
		/// </summary>
		/// <returns>the result of the base cancel operation.</returns>
		public override bool PerformCancel() 
		{
			// Cleared before the base call, so an exception from it still leaves the flag
			// released.
			UnsetWizardOpenFlag();
			return base.PerformCancel();
		}

		public override void Dispose() 
		{
			base.Dispose();
		}
	} // end internal class NewDatapoolWizard

} // end namespace Rational.Test.Ft.VisualStudio.Dp
