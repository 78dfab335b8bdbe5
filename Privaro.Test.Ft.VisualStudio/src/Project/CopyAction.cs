/*
 * Copies a script or a plain file through a CM transaction while a feedback dialog is shown.
 * StateCache is enabled for the duration of the copy. Any other type returns false without
 * copying. A ClearCaseException shows its message, if non-empty, and returns false; other
 * exceptions propagate. In all cases the finally block closes the dialog and disables the cache.
 */
using System;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio.Project
{
	internal class CopyAction : BaseAction
	{
		private string oldFilePath;
		private string newFilePath;
		private int type;
		private PathUtil m_util = new PathUtil();
		
		public CopyAction(string oldFilePath, string newFilePath, int type)
		{
			this.oldFilePath = oldFilePath;
			this.newFilePath = newFilePath;
			this.type = type;
		}
		
		public bool Run() 
		{
			UIFeedback monitorDialog = new UIFeedback();
			
			try 
			{
				StateCache.GetInstance().Enable();

				if (type == SCRIPT) 
				{
					ScriptDefinition definition = m_util.GetScriptDefinitionFromScriptFileName(oldFilePath);
					CMScriptTransaction tx = new CMScriptTransaction(definition, monitorDialog);
					// The script's new name is derived from newFilePath relative to its datastore.
					// For example, a relative path "sub/Script2" with its extension stripped
					// becomes "sub.Script2" after the slash-to-dot conversion below.
					string relativeName = m_util.StripExtension(m_util.GetDatastoreRelativeFileName(
						definition.GetDatastore(), newFilePath));
					relativeName = m_util.ConvertSlashToDot(relativeName);
					tx.CopyTo(relativeName, newFilePath);
				} 
				else if (type == FILE) 
				{
					CMFileTransaction tx = new CMFileTransaction(oldFilePath);
					tx.CopyTo(newFilePath);
				} 
				else 
				{
					return false;
				}
			
				// The active document tab is closed only after a copy succeeds.
				Automation automation = new Automation();
				// close document tab if it is current
				automation.CloseActive(true);
			}
			catch (ClearCaseException e) 
			{
				string message = e.Message;
				if (message != null && message.Length > 0)
				{
					MessageBox.Show(message);
				}
				return false;
			}
			finally
			{
				monitorDialog.Done();
				StateCache.GetInstance().Disable();
			}
			
			return true;
		}
	}
}
