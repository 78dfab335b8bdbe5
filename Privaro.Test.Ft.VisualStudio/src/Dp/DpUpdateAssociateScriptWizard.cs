/*
 * Wraps a single DpUpdateAssociateScriptPage in a wizard that updates scripts when the user
 * finishes. The constructor only stores the DTE, datastore, datapool file and the old and new
 * names. AddPages builds the page from the datastore and file. PerformFinish queries the page and
 * then passes the stored DTE and both names to the page's UpdateScript, with the IDE marked as
 * busy around that call.
 */
using System;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using EnvDTE;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
  internal class DpUpdateAssociateScriptWizard : Wizard 
  {
    private DpUpdateAssociateScriptPage dpUpdateAssociateScriptPage;
    private string datastore;
    private string datapoolFile;
    private string oldName;
    private string newName;
    private DTE dte;

    // constructors
    public DpUpdateAssociateScriptWizard (DTE dte, string datastore, string datapoolFile, string oldName, string newName) 
    {
      this.datastore = datastore;
      this.datapoolFile = datapoolFile;
      this.oldName = oldName;
      this.newName = newName;
      this.dte = dte;
    }

    // implementation of IWizard
    public override void AddPages () 
    {
      dpUpdateAssociateScriptPage = new DpUpdateAssociateScriptPage(datastore, datapoolFile);
      this.AddPage(dpUpdateAssociateScriptPage);
    }

    /// <summary>
    /// Relies on AddPages having run first, because the page field is null until then.
    /// </summary>
    public int GetNodeCount()
    {
      return dpUpdateAssociateScriptPage.GetNodeCount();
    }
    /// <summary>
    /// The operation-started mark is set before the update and completed whether it succeeds or not;
    /// a thrown exception is shown as an error and returns false.
    /// </summary>
    public override bool PerformFinish () 
    {
      // The page is queried for its selected scripts, datastores and scripts before the update.
      // Any values these calls return are dropped here, so only their effects on the page matter.
      dpUpdateAssociateScriptPage.GetSelectedScriptsToUpdate();
      dpUpdateAssociateScriptPage.GetDatastores();
      dpUpdateAssociateScriptPage.GetScripts();
      UIMessage errorHandler = new UIMessage();
      rational_ide ide = rational_ide.GetIDE();
      ide.SetOperationStarted();
      try 
      {
        dpUpdateAssociateScriptPage.UpdateScript(dte, oldName, newName);
      } 
      catch (Exception e) 
      {
        // The operation is marked completed before the error dialog opens, so the busy mark is
        // already cleared while the message is displayed.
        ide.SetOperationCompleted();
        errorHandler.ShowThrowableAsErrorDetail(Message.Fmt("scriptoperation.write_failed"), e);
        return false;
      }
      ide.SetOperationCompleted();
      return true;
    }
    private static FtDebug debug = new FtDebug("Net");
  }
}
