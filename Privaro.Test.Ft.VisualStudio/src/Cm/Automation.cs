using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Script.Impl;
using EnvDTE;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// Summary description for Automation.
	/// </summary>
	[ComVisible(false)]
	public class Automation
	{
		private EnvDTE.DTE m_dte;

		public Automation()
		{
			// The DTE is read once here, so CMDTEHolder.SetDTE must already have run or every call
			// on this object uses a null DTE.
			m_dte = CMDTEHolder.GetInstance().GetDTE();
		}

		/// <summary>
		/// Return true if this file is a FT datapool file
		/// </summary>
		/// <param name="s">full path to file</param>
		/// <returns>true or false</returns>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		private bool IsFileSharedDatapool(string s)
		{
			// The suffix is mapped to a file type code, and this method treats only code 21 as a
			// shared datapool.
			string suffix = Privaro.Test.Ft.Util.FileManager.GetFileSuffix(s);
			int nType = Privaro.Test.Ft.Util.FileManager.GetFileType(suffix);
			return (nType == FileManager.SHARED_DATAPOOL);
		}

		/// <summary>
		/// Opens the specified item in the IDE.
		/// </summary>
		/// <param name="s"></param>
		public void OpenItem(String s)
		{
			try
			{
				ItemOperations ItemOps;
				ItemOps = m_dte.ItemOperations;
				// Any failure to open the file is swallowed, so the caller gets no sign that the
				// file did not open.
				ItemOps.OpenFile(s, EnvDTE.Constants.vsViewKindTextView);
			}
			catch (System.Exception )
			{
				// Ignore this exception.
			}

		}


		/// <summary>
		/// Turns viewing of the pending changes window
		/// on or off
		/// </summary>
		/// <param name="bShow"></param>
		public void ShowPendingCheckins(bool bShow)
		{		
			// The window lookup is outside the try block, so a failure here reaches the caller.
			// Only a failure to set Visible is ignored.
			EnvDTE.Window w = m_dte.Windows.Item(Microsoft.VisualStudio.Shell.Interop.ToolWindowGuids80.LocalChanges);
			try
			{
				w.Visible = bShow;		
			}
			catch (System.Exception )
			{
				// If the pending changes window isn't visible yet, you will get
				// an exception.  Ignore this error
			}
		}


		public bool IsPendingCheckinsVisible()
		{		
			EnvDTE.Window w = m_dte.Windows.Item(Microsoft.VisualStudio.Shell.Interop.ToolWindowGuids80.LocalChanges);
			return w.Visible;		
		}

		public bool SourceCodeControlRefreshStatus()
		{
			bool success = true;

			try
			{
				// Select the solution explorer
				EnvDTE.Window window;
				// Solution Explorer is activated first because File.RefreshStatus acts on whatever
				// is selected in it.
				window = m_dte.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
				window.Activate();	

				// Select all items in the tree
				EnvDTE.UIHierarchy hier;
				hier = (UIHierarchy)window.Object;
				UIHierarchyItem item;
				// UIHierarchyItems is one-based, so Item(1) is the first root node of the tree.
				item = hier.UIHierarchyItems.Item(1);
				item.Select(vsUISelectionType.vsUISelectionTypeSelect);

				try
				{
					// A failed refresh makes the method return false. It does not throw.
					m_dte.ExecuteCommand("File.RefreshStatus", "");
				}
				catch ( System.Exception )
				{
					success = false;
				}
			}
			catch (System.Exception )
			{
				success = false;
			}
			// False if any step fails, including a missing Solution Explorer or an empty tree.
			return success;
		}

		/// <summary>
		/// Call this method to close the active window.
		/// </summary>
		public void CloseActive(bool bSave)
		{			
			// Only the active document is closed. If there is none, nothing happens.
			EnvDTE.Document doc = m_dte.ActiveDocument;
			if (doc != null)
			{
				if (bSave)
				{					
					doc.Close(EnvDTE.vsSaveChanges.vsSaveChangesYes); 
				}
				else
				{
					doc.Close(EnvDTE.vsSaveChanges.vsSaveChangesNo);
				}
			}			
		}

		/// <summary>
		/// Collects the selected items of the solution explorer tree,
		/// including those inside projects and folders.
		/// </summary>
		/// <param name="items"></param>
		/// <param name="itemList"></param>
		private void GetSelectedItems(UIHierarchyItems items, ArrayList itemList)
		{
			// Walks the tree depth-first, adding a selected parent before its selected children.
			foreach (UIHierarchyItem item in items)
			{
				if (item.IsSelected)
				{
					itemList.Add(item);
				}
    
				// Is the item a container item? i.e. A project or folder

				GetSelectedItems(item.UIHierarchyItems, itemList);			   
			}
		}

	}
}
