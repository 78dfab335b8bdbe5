/*
 * Deletes one item of a test datastore (a project, a script, a map, a datapool, another file or a
 * folder) by routing a path and an integer kind code to the matching DeleteActionService call. The
 * constructor captures the path, the kind and a DeleteHow choice. Run reads the ClearCase state of
 * the path and works out the datastore and datastore-relative names each service call expects,
 * then makes one call. Text files are split further by suffix into maps, datapools and plain
 * files. A CM interruption or any other exception turns into false, and the UIFeedback monitor is
 * closed in every case.
 */
namespace Privaro.Test.Ft.VisualStudio.Project
{
	using System;
	using System.Text;
	using System.Windows.Forms;
	using Privaro.Test.Ft.Cm;
	using Privaro.Test.Ft.Util;
	using Privaro.Test.Ft.Vp;
    using Privaro.Test.Ft.Vp.Impl;
    using Privaro.Test.Ft.Services.Ide;
    using Privaro.Test.Ft.VisualStudio.Dialogs;
    using Message = Privaro.Test.Ft.Util.Message;

	internal class DeleteAction : BaseAction
	{
		/// <summary>
		/// Kind codes compared against m_nType; a code matching none of them runs no branch, and
		/// Run still returns true.
		/// </summary>
		const int TYPE_SCRIPT = 1;
		const int TYPE_TEXTFILE = 3;
		const int TYPE_PROJECT = 4;
		const int TYPE_FOLDER = 5;
		/// <summary>
		/// Suffix-based file types from FileManager that send a text file to the map or datapool
		/// branch.
		/// </summary>
		const int FILE_TYPE_MAP = FileManager.SHARED_MAP;
		const int FILE_TYPE_DATAPOOL = FileManager.SHARED_DATAPOOL;

		string m_sPath;
		int    m_nType;
		DeleteHow    m_eHow;
		PathUtil m_util = new PathUtil();

		public DeleteAction(string sPath, int nType, DeleteHow eHow)
		{
			m_sPath = sPath;
			m_nType = nType;
			m_eHow = eHow;
		}

		public bool Run()
		{
			ClearCase cm = ClearCase.GetInstance();
			ClearCaseState cmState = cm.GetState(m_sPath);
            UIFeedback monitor = new UIFeedback();
            UIMessage msg = new UIMessage();
			// Only DeleteHow.DELETE_FROM_CM sets this flag, and every service call below receives
			// it.
			bool bDeleteFromCM = (m_eHow == DeleteHow.DELETE_FROM_CM);
            try
            {
                if (m_nType == TYPE_PROJECT)
                {
                    string sProject = m_sPath;
                    // The ClearCase state read at the top of Run is consulted only on this branch.
                    DeleteActionService.DeleteProject(m_sPath, sProject, cmState.IsUnderCM(), bDeleteFromCM, msg);
                }
                else if (m_nType == TYPE_SCRIPT)
                {
                    string sDatastore = m_util.GetDatastoreFromFileName(m_sPath);
                    // A script is named by its datastore-relative path without extension: a path
                    // a\Script1.vb inside the datastore gives a\Script1.
                    string sShortName = m_util.StripExtension(m_util.GetDatastoreRelativeFileName(sDatastore, m_sPath));
                    StringBuilder sbChanges = new StringBuilder();
                    DeleteActionService.DeleteScript(sShortName, this.m_sPath, sDatastore, bDeleteFromCM, sbChanges, monitor);
                }
                else if (m_nType == TYPE_TEXTFILE)
                {
                    string sDatastore = m_util.GetDatastoreFromFileName(m_sPath);
                    string sSuf = FileManager.GetFileSuffix(m_sPath);
                    int nType = FileManager.GetFileType(sSuf);
                    // Maps and datapools keep their extension in the relative name, unlike
                    // scripts.
                    if (nType == FILE_TYPE_MAP)
                    {
                        string shortname = m_util.GetDatastoreRelativeFileName(sDatastore, m_sPath);
                        DeleteActionService.DeleteMap(shortname, this.m_sPath, sDatastore, bDeleteFromCM, monitor, msg);
                    }
                    else if (nType == FILE_TYPE_DATAPOOL)
                    {
                        string shortname = m_util.GetDatastoreRelativeFileName(sDatastore, m_sPath);
                        DeleteActionService.DeleteDatapool(shortname, this.m_sPath, sDatastore, bDeleteFromCM, monitor, msg);
                    }
                    else
                    {
                        DeleteActionService.DeleteFile(this.m_sPath, sDatastore, bDeleteFromCM, monitor);
                    }
                }
                else if (m_nType == TYPE_FOLDER)
                {
                    String sDatastore = m_util.GetDatastoreFromFileName(m_sPath);
                    // A folder outside any datastore still goes to DeleteFolder, with a null
                    // datastore.
                    if (sDatastore != null)
                    {
                        String sShortname = m_util.GetDatastoreRelativeFileName(sDatastore, m_sPath);
                        DeleteActionService.DeleteFolder(m_sPath, sDatastore, bDeleteFromCM, monitor);
                    }
                    else
                        DeleteActionService.DeleteFolder(m_sPath, sDatastore, bDeleteFromCM, monitor);
                }
				return true;
            }
            catch (RationalCMInterruptedException)
            {
                // An interrupted CM operation ends the action with false and no message box.
                return false;
            }
            catch (Exception e)
            {
				string caption = Message.Fmt("ide.tool_title");
                string sMsg = e.Message;
                // A null or empty exception message suppresses the box, but Run still returns
                // false.
                if (sMsg != null && sMsg.Length > 0)
					MessageBox.Show(sMsg, caption);
				return false;
			}
            finally
            {
                // Runs after success and failure alike, so the monitor is closed on every path.
                monitor.Done();
            }
		}
	  
	}
}
