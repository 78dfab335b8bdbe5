/*
 * Drives the export of one datapool file to a separate target through a single ExportDatapoolPage.
 * A static flag, guarded by a lock on the class type, records whether an export wizard is open.
 * The constructor sets the flag, and PerformFinish or PerformCancel clears it. PerformFinish
 * builds the source path from the datastore and file name, reads the target and separator from the
 * page and runs the export; any failure is shown as an error and returns false.
 */
using System;
using Privaro.Test.Ft.Datapool.Access;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Datapool;
using System.IO;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class ExportDatapoolWizard : Wizard 
	{
    private ExportDatapoolPage exportDatapoolPage;
 
    private string datastore;
    private string datapoolFile;

    /// <summary>
    /// Tests and sets the flag under one lock, so two callers cannot both see it clear and both set
    /// it. Returns false when the flag is already set, leaving it unchanged.
    /// </summary>
    private static bool SetWizardOpenFlag ()
		{
			lock (typeof (Privaro.Test.Ft.VisualStudio.Dp.ExportDatapoolWizard))
			{
				if (ExportDatapoolWizard.IsExportDatapoolWizardOpen ())
				{
					return false;
				}
				else
				{
					ExportDatapoolWizard.bWizardOpen = true;
				}
				return true;
			}
		}

		private static void UnsetWizardOpenFlag ()
		{
			lock (typeof (Privaro.Test.Ft.VisualStudio.Dp.ExportDatapoolWizard))
			{
				ExportDatapoolWizard.bWizardOpen = false;
			}
		}

		public static bool IsExportDatapoolWizardOpen ()
		{
			lock (typeof (Privaro.Test.Ft.VisualStudio.Dp.ExportDatapoolWizard))
			{
				return ExportDatapoolWizard.bWizardOpen;
			}
		}

  // constructors
    public ExportDatapoolWizard(string datastore, string datapoolFile) 
    {
      this.datastore = datastore;
      this.datapoolFile = datapoolFile;
      // The flag is cleared in PerformFinish and PerformCancel, so only a wizard still open makes
      // the next construction take this branch and log the message.
      if (!SetWizardOpenFlag())
      {
        debug.Verbose("BUGBUG!!! How can the flag not be released by last export datapool wizard?");
      }
    }

    // implementation of IWizard
    public override void AddPages () 
    {
      exportDatapoolPage = new ExportDatapoolPage(datastore, datapoolFile);
      this.AddPage(exportDatapoolPage);
    }
    public override bool PerformFinish () 
    {
      // The flag is cleared before the export, so it is released even if the export below throws.
      UnsetWizardOpenFlag();
      UIMessage errorHandler = new UIMessage();
      // For example, datastore "store" and file "dp1" give "store\dp1" on Windows.
      string fullExportFile = datastore + Path.DirectorySeparatorChar + datapoolFile;
      string exportName = exportDatapoolPage.GetExportFile();
      // Both getters read the page control only while the page is visible; otherwise they return
      // the page's cached values.
      string separator = exportDatapoolPage.GetSeparator();
      try
      {
        exportDatapoolPage.ExportDatapool(fullExportFile, exportName, separator);
      }
      catch (Exception ex)
      {
        errorHandler.ShowThrowableAsErrorDetail(Message.Fmt("exportoperation.write_failed"), ex);
        return false;
      }
      return true;
    }
    public string GetDatastore()
    {
      return datastore;
    }
    public override bool PerformCancel()
    {
      UnsetWizardOpenFlag();
      return base.PerformCancel ();
    }

    public override void Dispose()
    {
      base.Dispose ();
    }
    private static FtDebug debug = new FtDebug("Net");
    /// <summary>
    /// Shared by every instance, so one wizard left open keeps the flag set for the next one.
    /// </summary>
    private static bool bWizardOpen = false;
  }
}
