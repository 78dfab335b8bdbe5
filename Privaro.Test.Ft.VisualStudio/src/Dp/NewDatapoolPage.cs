/*
 * Wizard page that collects import options for a new datapool and then creates it. The constructor
 * attaches a NewDatapoolPageControl. Each time the page is shown, it refreshes the datastore from
 * the wizard, sets localized titles and control texts, computes the datastore-relative file path
 * and updates completeness. The import-file, separator and header getters read the control while
 * the page is visible and otherwise return the last cached value. CreateNewDatapool uses only the
 * cached fields, so the separator and header flag stay null and false unless their getters ran
 * while the page was visible.
 */
using System ;
using System.Windows.Forms ;
using System.IO ;
using EnvDTE ;

using Privaro.Test.Ft.Ui ;
using Privaro.Test.Ft.VisualStudio ;
using Privaro.Test.Ft.VisualStudio.Dialogs ;

using Privaro.Test.Ft.Ui.WizardDialog ;
using Privaro.Test.Ft.Util ;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Datapool.Access;
using Privaro.Test.Ft.Script.Impl ;

using Eclipse.Hyades.Execution.Runtime.Datapool ;


namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// Wizard page for creating a new datapool.
	/// </summary>
	internal class NewDatapoolPage : WizardPage
	{
		NewDatapoolPageControl pageControl = null ;
		String datapoolFileString;
		String fromFile = null ;
		String datapoolFile = null ;
		String datastore = null ;
		String separator ;
		Boolean firstRowHeader;
		private bool isVisible = false;

		public NewDatapoolPage(String datastore, String datapoolFile)
		{
			pageControl = new NewDatapoolPageControl(this) ;
			SetControl(pageControl) ;
			
			this.datastore = datastore ;
			this.datapoolFile = datapoolFile ;
		}
		
		/// <summary>
		/// isVisible is recorded before anything else so the getters know whether to read live
		/// control values or cached ones.
		/// </summary>
		public override void SetVisible(bool visible) 
		{
			isVisible = visible;
			if (visible) 
			{
				// The datastore given to the constructor is replaced by the wizard's, while
				// datapoolFile keeps its constructor value.
				NewDatapoolWizard wizard = (NewDatapoolWizard)GetWizard();
				datastore = wizard.GetDatastore();
				SetTitle(Message.Fmt("vs.newdatapoolpage.title"));
				SetDescription(Message.Fmt("vs.newdatapoolpage.desc"));
				SetImage(4);

				pageControl.buttonBrowseTM.Text = Message.Fmt("vs.newdatapoolpage.browsetm");
				pageControl.buttonBrowseFS.Text = Message.Fmt("vs.newdatapoolpage.browse");
				pageControl.labelImportDatapool.Text = Message.Fmt("vs.newdatapoolpage.datapools");
				pageControl.labelSeparator.Text = Message.Fmt("vs.newdatapoolpage.separator");
				pageControl.checkBoxHeader.Text = Message.Fmt("vs.newdatapoolpage.header");
				pageControl.labelExplain.Text = Message.Fmt("vs.newdatapoolpage.explain");
				pageControl.groupBoxCSVformatoptions.Text = Message.Fmt("vs.newdatapoolpage.csvoption");

				SetDatapoolValues();
				SetPageComplete(pageControl.IsPageComplete());
			}
		}

		public override void PerformHelp() 
		{
			rational_ide.GetIDE().OpenHelp("DPSelectDatatoImportDB.htm");
		}
		
		/// <summary>
		/// Without a wizard container, datapoolFileString is null. Otherwise it is datapoolFile
		/// with the datastore prefix cut off: datastore "C:\ds" and file "C:\ds\sub\pool.x" give
		/// "\sub\pool.x".
		/// </summary>
		private void SetDatapoolValues() 
		{
			NewDatapoolWizard wizard = (NewDatapoolWizard) GetWizard();
			IWizardContainer wcontainer = wizard.GetContainer() ;
			if (wcontainer == null) 
			{
				datapoolFileString = null ;
			} 
			else 
			{
				FileInfo file = new FileInfo(datapoolFile);
				string fullname = file.FullName.Substring(datastore.Length);
				string tempName = fullname.Substring(0, fullname.Length-file.Extension.Length).Replace("\\", ".");
				fullname = tempName.Trim(new char[] {'.'});
				datapoolFileString = datapoolFile.Substring(datastore.Length);
			} 
		}

		/// <summary>
		/// A value set here is overwritten by GetImportFile whenever that is called while the page
		/// is visible.
		/// </summary>
		public void SetImportFile(String fromFile)
		{
			this.fromFile = fromFile;
		}

		public String GetImportFile()
		{
			if(isVisible)
				fromFile = pageControl.GetImportFile();
			return fromFile;
		}

		public String GetSeparator()
		{
			if(isVisible)
				separator = pageControl.GetSeparator();
			return separator;
		}

		public Boolean IsFirstRowHeader()
		{
			if(isVisible)
				firstRowHeader = pageControl.IsFirstRowHeader();
			return firstRowHeader;
		}

		public void CreateNewDatapool() 
		{
			try
			{
				// An empty import file is passed on as null.
				if (fromFile == null || fromFile.Equals("")) 
				{
					fromFile = null ;
				}
				Privaro.Test.Ft.Application.DatapoolCreate creator = new Privaro.Test.Ft.Application.DatapoolCreate(datastore, datapoolFileString, fromFile, separator, firstRowHeader, false, false);
				creator.Run();
			}
			catch (RationalTestRemoteException exc) 
			{
				throw exc ;
			}
		}
	}

}
