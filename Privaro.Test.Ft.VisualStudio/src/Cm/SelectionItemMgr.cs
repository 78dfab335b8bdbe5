using System;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;

using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

using EnvDTE;
using VSLangProj;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	[ComVisibleAttribute(false)]
	public class SelectionItemMgr {

		/// <summary>
		/// Raw paths added through Append; BuildSelectionList turns them into items in
		/// m_selectionList.
		/// </summary>
		protected ArrayList m_fileList = new ArrayList();
		protected ArrayList m_selectionList = new ArrayList();

		private ClearCaseDetailsDialog m_detailForm;
		private CMOperation m_eOperation;

		private ISelectionItem m_selectedItem;

		protected PartitionMgr m_partitionMgr = new PartitionMgr();
		private bool m_bConvertHijackToCheckout = false;

		/// <summary>
		/// Set only when Run catches an exception; never reset, so one manager serves one
		/// operation.
		/// </summary>
		private bool problem_in_operation = false;

		public SelectionItemMgr() {

		}

		//
		//  Returns the index of the first problem found in the m_selectionList
		//
		private int GetIndexOfProblem() {

			for (int i = 0; i < m_selectionList.Count; i++) {
				ISelectionItem data = (ISelectionItem)m_selectionList[i];
				if (data.IsProblem()) {
					return i;
				}
			}
			// -1 means no item reports a problem, including when the list is empty.
			return -1;
		}

		public void RefreshViewer(ListView scriptViewer, ListView detailViewer, Label labelError) {
			ISelectionItem item = null;
			scriptViewer.Items.Clear();

			IEnumerator enumerator = m_selectionList.GetEnumerator();
			bool bItemFound = false;
			while ( enumerator.MoveNext() ) {
				ISelectionItem selectionItem = (ISelectionItem)enumerator.Current;
				item = selectionItem;
				// Reference comparison: the selected item counts as present only if it is the same
				// object still in the list.
				if ( selectionItem == m_selectedItem ) {
					bItemFound = true;
					// The detail viewer is refreshed once, from the selected item.
					selectionItem.RefreshViewer(detailViewer, labelError);
				}

				ListViewItem lvi = new ListViewItem();
				selectionItem.AddToScriptViewer(scriptViewer, lvi);				
			}

			// If the selection is gone from the list, the last item becomes selected; with an
			// empty list it becomes null.
			if (!bItemFound) {
				m_selectedItem = item;
			}
		}

		public bool IsProblemSomeItem() {
			if (GetIndexOfProblem() == -1) {
				return false;
			}
			return true;
		}

		public void Append(string sPath) {
			m_fileList.Add(sPath);
		}
		//
		//  Returns a pointer to a data item (ScriptItem, DatastoreItem, etc.)
		//  from the m_selectionList at a given index.
		//
		private ISelectionItem FindByIndex(int nIndex) {
			// Out-of-range indexes, including -1, give null instead of throwing.
			if (nIndex >= 0 && nIndex < m_selectionList.Count) {
				ISelectionItem data = (ISelectionItem)m_selectionList[nIndex];
				return data;
			}
			return null;
		}

		public void SelectFirstProblem(ListView viewer) {

			int nProblem = GetIndexOfProblem();
			if (nProblem != -1) {
				// Assumes the viewer rows were added in the same order as m_selectionList, so a
				// list index is also a row index.
				ListViewItem row = viewer.Items[nProblem];
				row.Selected = true;
				m_selectedItem = FindByIndex(nProblem);
			}
		}

		public ISelectionItem FindByName(string sDatastore, string sElementName) {

			for ( int i = 0; i < m_selectionList.Count; i++ ) {
				ISelectionItem data = (ISelectionItem)m_selectionList[i];
				// Both name and store must match exactly, case-sensitive; the first match wins if
				// duplicates exist.
				if ( (sElementName.CompareTo(data.GetElementName()) == 0)
					&& (sDatastore.CompareTo(data.GetDatastore()) == 0) ) {
					return data;
				}
			}
			return null;
		}

		public void SelectionChanged( ListView view, ListViewItem lvi, Label labelDetail, Label labelError ) {
			if ((view == null) || (lvi == null)) {
				return;
			}

			// Column 1 holds the element name and column 2 the store, matching what
			// AddToScriptViewer writes.
			string sElementName = lvi.SubItems[1].Text;
			if (sElementName == null) {
				return;
			}

			// FileName column does show the full file path
			// Store column shows Datastore name plus datastore path
			string sOriginalDatastoreandPath = lvi.SubItems[2].Text;
			ISelectionItem data = FindByName(sOriginalDatastoreandPath, sElementName);

			if (data == null) {
				return;
			}

			// The clicked item becomes current before the detail viewer is rebuilt from it.
			m_selectedItem = data;

			// Add to detail viewer
			ListView viewer = m_detailForm.GetDetailViewer();
			if (viewer != null) {
				// Clears the previous item's rows so details from two items never mix.
				BaseItem.RemoveFromViewer(viewer);
				data.AddItemsToDetailViewer(viewer);
				viewer.Refresh();
			}

			string sLabeltext = Message.Fmt("wsw.label_files", sElementName);
			labelDetail.Text = sLabeltext;

			data.SelectDetailItemWithWorstProblem(viewer, labelError);

		}

		public void DetailSelectionChanged( ListView view, ListViewItem lvi ) {
			if ( (view != null) && (lvi != null) ) {
				string sItem = lvi.SubItems[1].Text;
				if (m_selectedItem != null) {
					ItemDetail item = m_selectedItem.FindByName(sItem);
					if (item != null) {
						m_selectedItem.SetSelectedFile(item);
						string sErrorMessage = item.GetErrorMessage();
						// show an empty string instead of null
						if (sErrorMessage == null) {
							// A single space rather than empty text, so the label is still
							// overwritten.
							sErrorMessage = " ";
						}
						if (m_detailForm != null) {
							m_detailForm.SetErrorMessage(sErrorMessage);
						}
					}
				}
			}
		}

		public bool ShouldDisplayRequestMastership() {

			for (int i = 0; i < m_selectionList.Count; i++) {
				ISelectionItem data = (ISelectionItem)m_selectionList[i];
				bool bRequestMastership = data.ShouldDisplayRequestMastership();
				if (bRequestMastership) {
					return true;
				}
			}
			return false;
		}

		public bool IsHijacked() {

			for (int i = 0; i < m_selectionList.Count; i++) {
				ISelectionItem data = (ISelectionItem)m_selectionList[i];
				if (data.IsHijacked()) {
					return true;
				}
			}
			return false;
		}
		public bool CanOperate() {
			for (int i = 0; i < m_selectionList.Count; i++) {
				ISelectionItem data = (ISelectionItem)m_selectionList[i];
				if (data.CanOperate()) {
					return true;
				}
			}
			return false;
		}
		private string GetErrorMessage() {
			if (m_selectedItem != null) {
				return m_selectedItem.GetErrorMessage();
			}
			return null;
		}

		/// <summary>
		/// Turns m_fileList into selection items; any existing items are kept, so calling it twice
		/// adds duplicates.
		/// </summary>
		public void BuildSelectionList(CMOperation eOperation, string sComment) {
			//
			//  The UIFeedback progress dialog is only displayed if the file count is large.
			//

			Privaro.Test.Ft.Script.Impl.ScriptDefinition script = null;
			//
			//  if trying to load a script that does not exist, just return
			//
			bool bNoFile = true;

			m_eOperation = eOperation;

            // Create the dialog container
			m_detailForm = new ClearCaseDetailsDialog(this);

            // Create an ActionMonitor
            Privaro.Test.Ft.Services.IActionMonitor monitor = null;
            // Progress feedback only for more than two files; smaller batches use a monitor that
            // shows nothing.
            if (m_fileList.Count>2)
                monitor = new UIFeedback();
            else
                monitor = new Privaro.Test.Ft.Services.NullActionMonitor();
            // Three steps per file are announced to the monitor.
            monitor.SetItemCount(this.m_fileList.Count, 3);

			//
			//  The file list was built by looking at all elements in the ProjectItems.
			//  Iterate through and get all the necessary ClearCase information
			//
			try {
                for(int i = 0; i < this.m_fileList.Count; i++)
                {
                    Privaro.Test.Ft.Cm.DiskObj asset = new Privaro.Test.Ft.Cm.DiskObj((string)m_fileList[i]);
                    monitor.Verbose (Message.Fmt ("wsw.feedback_lookup", asset.GetName())); 
                    // Lets the user cancel between files; cancelling ends in the
                    // interrupted-exception handler below.
                    monitor.CheckCancel ();

					string sFileName = (string)m_fileList[i];
					CMItemType eItemType = BaseItem.GetItemType(sFileName);
					//
					//  The sFileName should be a fully qualified path
					//
					switch (eItemType) {
						case CMItemType.SCRIPT: { 
							//
							//  Test to make sure file exists. If it doesn't, continue to the next iteration
							//
							bNoFile = true;
							// A script that cannot be loaded is skipped silently rather than
							// failing the whole batch.
							try {
								// Create a ScriptDefinition object and an ScriptItem object
								string sDatastoreDirectory = DatastoreDefinition.GetDatastorePathForFile(new System.IO.FileInfo(sFileName));

                                // strip file suffix off
                                sFileName = FileManager.StripFileSuffix(sFileName);

								string sScriptRelativeName = new Privaro.Test.Ft.Cm.PathUtil().GetDatastoreRelativeFileName(sDatastoreDirectory, sFileName);
								// script object has path as well as name
								script = ScriptDefinition.Load(sDatastoreDirectory, sScriptRelativeName);
								bNoFile = false;
							} catch (Exception) {
								bNoFile = true;
							}
							if (bNoFile) { 
								continue;
							}

							ScriptItem scriptItem = new ScriptItem(script, m_eOperation, m_bConvertHijackToCheckout);
							scriptItem.SetComment(sComment);
							m_selectionList.Add(scriptItem);
							break;
						}

						case CMItemType.FILE: {
							FileItem fileItem = new FileItem(sFileName, m_eOperation, m_bConvertHijackToCheckout);
							fileItem.SetComment(sComment);
							m_selectionList.Add(fileItem);
							break;
						}

						case CMItemType.DATASTORE: {
							DatastoreItem datastoreItem = new DatastoreItem(sFileName, m_eOperation, m_bConvertHijackToCheckout);
							datastoreItem.SetComment(sComment);
							m_selectionList.Add(datastoreItem);
							break;
						}
				
						case CMItemType.FOLDER: {
							FolderItem folderItem = new FolderItem(sFileName, m_eOperation, m_bConvertHijackToCheckout);
							folderItem.SetComment(sComment);
							m_selectionList.Add(folderItem);
							break;
						}
					} // end switch
				} //end for
			} //end try
			catch (Privaro.Test.Ft.Cm.RationalCMInterruptedException) {
				// A cancelled lookup drops every item collected so far, so nothing runs on a
				// partial selection.
				m_selectionList = new ArrayList();
			} //end catch
            finally
            {
                // Runs on every path, so the progress dialog always closes.
                monitor.Done();
            }
		}
		//
		//  Display the Custom Form if a problem exists
		//
		public bool DoesProblemCauseCancel() {
			// Without a problem no dialog appears and the operation proceeds.
			bool bProblem = IsProblemSomeItem();
			if (bProblem) {
				bool bIsHijacked = IsHijacked();
				bool bShouldDisplayRequestMastership = ShouldDisplayRequestMastership();

				m_detailForm.Initialize(bShouldDisplayRequestMastership, bIsHijacked);

				// The script list is filled first, because it selects the first problem, which
				// fills the detail viewer next.
				AddItemsToScriptViewer();
				AddItemsToDetailViewer();
				m_detailForm.SetErrorMessage(GetErrorMessage());

				DialogResult result = m_detailForm.ShowDialog();
				//
				//  If the user selcts cancel from the dialog window, return true to
				//  signify that the operation should be cancelled
				//
				if (result == DialogResult.Cancel) {
					// Any other dialog result lets the operation go ahead.
					return true;
				}
			}

			return false;
		}

		public void SetConvertHijackToCheckout(bool bConvertHijackToCheckout) {

			// Only hijacked items take the setting; the rest are left as they are.
			for (int i = 0; i < m_selectionList.Count; i++) {
				ISelectionItem data = (ISelectionItem)m_selectionList[i];
				if (data.IsHijacked()) {
					data.SetConvertHijackToCheckout(bConvertHijackToCheckout);
				}
			}
		}

		private void AddItemsToDetailViewer() {
			if (m_detailForm != null) {
				ListView viewer = m_detailForm.GetDetailViewer();
				m_selectedItem.AddItemsToDetailViewer(viewer);
			}
		}

		protected void AddItemsToScriptViewer() {

			if (m_detailForm != null) {
				ListView viewer = m_detailForm.GetScriptViewer();

				for (int i = 0; i < m_selectionList.Count; i++) {
					ISelectionItem data = (ISelectionItem)m_selectionList[i];
					ListViewItem lvi = new ListViewItem();
					data.AddToScriptViewer(viewer, lvi);
				}	
				SelectFirstProblem(viewer);			
			}
		}

		public void RequestMastership() {
			// The request button is greyed immediately, and the poller reports completion later
			// through MastershipStateChanged.
			m_selectedItem.RequestMastership(this);
			m_detailForm.GrayRequestMastershipButton();

			MastershipPoller poller = MastershipPoller.GetInstance();
			poller.Poll();
		}

		public void MastershipStateChanged( bool bRequestComplete ) {

			// Progress reports that are not yet complete leave the dialog unchanged.
			if (bRequestComplete) {
				bool bShouldDisplayRequestMastership = ShouldDisplayRequestMastership();
				m_detailForm.MastershipStateChanged(bShouldDisplayRequestMastership);
			}
		}

		public bool IsProblemInOperation() {
			return problem_in_operation;
		}

		//
		// Call the run routine for a given item - script or datafile
		//
		public void Run() {
			try {
				// Only adds are grouped by partition, with each group run as one list item.
				if (m_eOperation == CMOperation.ADDTOCM_OPERATION) {
					//
					//  Partition the ArrayList
					//
					for (int j = 0; j < m_selectionList.Count; j++) {
						m_partitionMgr.Add((ISelectionItem)m_selectionList[j]);
					}

					//
					//  Call the run method on each lsit
					//
					IDictionaryEnumerator enumerator = m_partitionMgr.GetEnumerator();
					while ( enumerator.MoveNext() ) {
						ArrayList selectionList = (ArrayList)enumerator.Value;
						ListItem listItem = new ListItem(selectionList.GetEnumerator(), m_eOperation, m_bConvertHijackToCheckout);
						listItem.Run();
					}

				} else {
					//
					//  Do not partition the list unless it is an Add To Configuration Management operation
					//

					//
					// v8.5 defect 32481126 - allow dragging multiple folders to a working directory
					//

					Privaro.Test.Ft.Cm.CheckinState.GetInstance().SetState(1);
					for (int i = 0; i < m_selectionList.Count; i++) {
						ISelectionItem data = (ISelectionItem)m_selectionList[i];
						// Items refused permission are skipped while the rest still run.
						if (data.GetPermission() != CMItemStatus.NOT_ALLOWED) {
							data.Run();
						}
					}
				}
			} 
            catch (Exception exc) {
				// Any failure stops the remaining items and is recorded for IsProblemInOperation;
				// an empty exception message shows no box.
				problem_in_operation = true;

				// display error message
				string title = Message.Fmt("ide.tool_title");
				string msg = exc.Message;
				if (msg != null && msg.Length > 0) {
					MessageBox.Show(msg, title);
				}
			}
		}
	} // end class SelectionItemMgr

	/// <summary>
	/// Finds other checked-out scripts that share a checked-out shared object map.
	/// </summary>
	internal class SharedMapStats {
		private int m_nSharedScriptCount;
		private string m_sSharedScripts;
		private string m_sDatastoreLocation;
		private Privaro.Test.Ft.Cm.DiskObj m_file;

		private string m_sFilter = null;
		public SharedMapStats(Privaro.Test.Ft.Cm.DiskObj file, string sDatastore, string sFilter) {
			m_sFilter = sFilter;
			m_file = file;
			m_sDatastoreLocation = sDatastore;
			FindScriptsSharingMap();
		}
		public SharedMapStats(Privaro.Test.Ft.Cm.DiskObj file, string sDatastore) {
			m_file = file;
			m_sDatastoreLocation = sDatastore;
			FindScriptsSharingMap();
		}

		public int GetSharedScriptCount() {
			return m_nSharedScriptCount;
		}
		public string GetSharedScripts() {
			return m_sSharedScripts;
		}
		//
		//  If the passed in item is a map (not private), used by at least one other script, and checked out
		//  then look to see if the scripts that use it are also checked out.
		//
		private void FindScriptsSharingMap() {

			// A single space stands for "none", so callers can show it without a null check.
			m_sSharedScripts = " ";
			bool bMap = IsSharedMap(m_file);
			bool bCheckedOut = Privaro.Test.Ft.Cm.ClearCase.GetInstance().GetState(m_file.GetPath()).IsCheckedOutSelf();
			//
			//  If it is shared and checked out by self
			//
			if (bCheckedOut == false) {
				// Only a map that the current user has checked out is examined further.
				return;
			}

			if (bMap == true) {

				DatastoreDefinition datastore = DatastoreDefinition.Get(m_sDatastoreLocation);
				// Refreshed so the list of scripts using the map is current.
				DatastoreDefinition.Refresh(m_sDatastoreLocation);

				//  Get the relative file name of the map "country.rftmap"
				string sFile = m_file.GetName();
				//  Get the names of the scripts that use this map.
				IEnumerator enumeration = datastore.GetObjectMapScripts(sFile);

				while (enumeration.MoveNext()) {
					String sScriptRelativeName = (string)enumeration.Current;
					string sScriptName = FileManager.GetScriptFile(m_sDatastoreLocation, sScriptRelativeName, "vb");

					bCheckedOut = Privaro.Test.Ft.Cm.ClearCase.GetInstance().GetState(sScriptName).IsCheckedOutSelf();
					if (bCheckedOut == true) {
						//
						//  Check to see if the script is already in the file list
						//
						if ((m_sFilter == null) || m_sFilter.CompareTo(sScriptRelativeName) != 0) {
							if (m_nSharedScriptCount != 0) {
								m_sSharedScripts += ", ";
							}
							m_sSharedScripts += sScriptRelativeName;
							m_nSharedScriptCount++;
						}
					}
				}
			}
		}

		public static bool IsSharedMap(Privaro.Test.Ft.Cm.DiskObj file) {
			string sSuffix = FileManager.GetFileSuffix(file.GetPath());
			int nType = FileManager.GetFileType(sSuffix);
			// File type 4 is what this code treats as a shared map.
			if (nType == FileManager.SHARED_MAP) {
				return true;
			}
			return false;
		}
	} // end class SharedMapStats
} // end namespace
