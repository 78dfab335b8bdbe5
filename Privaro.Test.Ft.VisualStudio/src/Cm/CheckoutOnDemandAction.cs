/*
 * Asks the user whether to check out a file that ClearCase reports as in the view and under CM but
 * not checked out by the current user. If the user agrees, run does an unreserved checkout through
 * a SelectionItemMgr and then refreshes source control status in the IDE. IsCheckedOut returns the
 * flag that run sets.
 */
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Application;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
    /// <since>6.1</since>
    /// <version>$Revision: $ $Date:$</version>
	/// </summary>
	[ComVisible(false)]
	public class CheckoutOnDemandAction
	{

		public CheckoutOnDemandAction(string sPath)
		{
			m_sPath = sPath;
		}

		public bool run()
		{
			string sMessageTitle = Message.Fmt("ide.tool_title");

			ClearCaseState state = ClearCase.GetInstance().GetState(m_sPath);
			PathUtil pathUtil = new PathUtil();
            // Files that are outside the view, not under CM, or already checked out by the user
            // need no checkout, so the else branch counts them as checked out.
            if (state.IsInView() && state.IsUnderCM() && !state.IsCheckedOutSelf())
            {
                string dsLocation = DatastoreDefinition.GetDatastorePathForFile(new FileInfo(m_sPath));
                // This code handles when the datapool being checked out is a 
                // Private datapool
                string suffix = Privaro.Test.Ft.Util.FileManager.GetFileSuffix(m_sPath);
                int nType = Privaro.Test.Ft.Util.FileManager.GetFileType(suffix);
                if ((nType == FileManager.SHARED_DATAPOOL) || (nType == FileManager.PRIVATE_DATAPOOL))
                {
                    // A private datapool is checked out through its script, so m_sPath is replaced
                    // here, and the new path stays in the field after run returns.
                    if (Privaro.Test.Ft.Util.FileManager.IsPrivateDatapool(m_sPath)) 
                    {
                        m_sPath = pathUtil.GetScriptPathFromPrivateDatapoolLocation(m_sPath);
                    }
                }

                string scriptName = pathUtil.GetDatastoreRelativeFileName(dsLocation, m_sPath); 
                string sCheckoutScriptMessage = Message.Fmt("wsw.checkoutondemand",scriptName);
                DialogResult nOption = MessageBox.Show(sCheckoutScriptMessage, sMessageTitle, MessageBoxButtons.YesNo);
                if (nOption == DialogResult.Yes)
                {
                    SelectionItemMgr selectionItemMgr = new SelectionItemMgr();
                    selectionItemMgr.Append(m_sPath);
                    selectionItemMgr.BuildSelectionList(CMOperation.CHECKOUT_UNRESERVED_OPERATION, "");
                    // When DoesProblemCauseCancel returns true, Run is skipped and bCheckedOut
                    // stays false.
                    bool bProblemCauseCancel = selectionItemMgr.DoesProblemCauseCancel();
                    if (!bProblemCauseCancel)
                    {
                        selectionItemMgr.Run();
                        // The flag is set only when the run reports no problem, and answering No
                        // also leaves it false.
                        if (!selectionItemMgr.IsProblemInOperation())
                        {
                            bCheckedOut = true;
                        }
                    }
                }
                // The status refresh runs whether or not the user agreed, and its result is
                // ignored.
                Automation automation = new Automation();
                automation.SourceCodeControlRefreshStatus();			    
            }
			else
				bCheckedOut = true;

			return bCheckedOut;
		}

		public bool IsCheckedOut()
		{
			return bCheckedOut;
		}

		/// <summary>
		/// The file this action checks out; a private datapool's is replaced by its script's.
		/// </summary>
		private string m_sPath;
		/// <summary>
		/// Once set to true, this flag is never set back to false by run.
		/// </summary>
		private bool bCheckedOut = false;

	}
}
