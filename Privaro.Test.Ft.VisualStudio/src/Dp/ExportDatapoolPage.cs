/*
 * Provides the single page of the export-datapool wizard and links its control to the wizard and
 * to the export service. SetVisible fills the control's labels from message keys, takes the
 * datastore from the wizard and sets page completeness from the control. The getters read the
 * export file and separator from the control only while the page is visible; otherwise they return
 * the last cached values. Before finishing, a hand-typed target that already exists triggers an
 * overwrite prompt, and ExportDatapool hands the datapool path, target name and separator to
 * ExportDatapoolService.
 */
using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Datapool.Access;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Services.Ide;
using System.IO;
using System.Windows.Forms;


namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class ExportDatapoolPage : WizardPage
	{
		private string datapoolFile;
		private string separator;
		

    private ExportDatapoolPageControl pageControl = null;

    private string exportFile = null;
    private string datastore = null;
    
    /// <summary>
    /// Set by SetVisible. While it is false, GetExportFile and GetSeparator return cached values
    /// instead of reading the control.
    /// </summary>
    private bool isVisible = false;
    private bool bFinish = true;

		public ExportDatapoolPage(string datastore, string datapoolFile)
		{	
      pageControl = new ExportDatapoolPageControl(this);
      SetControl(pageControl);
      this.datastore = datastore;
      this.datapoolFile = datapoolFile;
		}

    public override void SetVisible(bool visible)
    {
      isVisible = visible;
      if (visible) 
      {
        ExportDatapoolWizard wizard = ((ExportDatapoolWizard) GetWizard());
        // Replaces the datastore passed to the constructor with the wizard's own value.
        this.datastore = wizard.GetDatastore();
       
        SetTitle(Message.Fmt("vs.exportdatapoolpage.title"));
        SetDescription(Message.Fmt("vs.exportdatapoolpage.desc"));
        SetImage(4);
     
        // The datapool file name is passed as the format argument of the export label.
        pageControl.labelExportDatapoolFile.Text = Message.Fmt("vs.exportdatapoolpage.export", datapoolFile);
        pageControl.labelFile.Text = Message.Fmt("vs.exportdatapoolpage.file");
        pageControl.buttonBrowse.Text = Message.Fmt("vs.exportdatapoolpage.browse");
        pageControl.labelSeparator.Text = Message.Fmt("vs.newdatapoolpage.separator");
       
        SetDatapoolValues();
        SetPageComplete(pageControl.IsPageComplete());
      }
    }
    public override void PerformHelp()
    {
      rational_ide.GetIDE().OpenHelp("dpExportdb.htm");
    }
   
    private void SetDatapoolValues()
    {
      ExportDatapoolWizard wizard = ((ExportDatapoolWizard) GetWizard());
      IWizardContainer container = wizard.GetContainer();
      if (container == null)
      {
      }
    }

    public void SetExportFile(string exportFile)
    {
      this.exportFile = exportFile;
    }

    /// <summary>
    /// If the page was never shown, this returns whatever SetExportFile stored, or null.
    /// </summary>
    public string GetExportFile()
    {
      if (isVisible) 
      {
        exportFile = pageControl.GetExportFile();
      } 
      return exportFile;
    }

    /// <summary>
    /// The separator has no setter, so it stays null until it is read from a visible page.
    /// </summary>
    public string GetSeparator()
    {
      if (isVisible) 
      {
        separator = pageControl.GetSeparator();
      } 
      return separator;
    }
    
    public override bool PreProcessFinish()
    {
      exportFile = pageControl.GetExportFile();
      // A path chosen through the browse button skips this check. Only a typed path naming an
      // existing file gets a Yes/No prompt, and No stops the wizard from finishing.
      if (!pageControl.IsFromBrowse())
      {
        FileInfo fileInfo = new FileInfo(exportFile);
        if (fileInfo.Exists)
        {
          string message = Message.Fmt("exportdatapooltocsv.warning", exportFile);
          DialogResult retValue = MessageBox.Show(message, Message.Fmt("exportdatapooltocsv.title"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
          if (retValue == DialogResult.Yes)
          {
            bFinish = true;
          }
          else
          {
            bFinish = false;
          }
        }
        else 
        {
          bFinish = true;
        }
      }
      else
      {
        bFinish = true;
      }
      // bFinish is reassigned on every path, so the result never carries over from a previous
      // call.
      return bFinish;	
  }
    
    /// <summary>
    /// Shows no dialog itself. Any exception from the service reaches the caller, and the wizard's
    /// PerformFinish catches it and reports it.
    /// </summary>
    public void ExportDatapool(string dpFileName, string exportName, string separator)
    {
      ExportDatapoolService export = new ExportDatapoolService(dpFileName, exportName, separator);
      export.ExecuteExport();
    }
  }
}
