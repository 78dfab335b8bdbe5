using System;
using System.Collections;
using System.Windows.Forms;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Services;
using System.Runtime.InteropServices;
using System.IO;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// This class contains the basic object that repreents
	/// a call to the ClearCase Ft Rose Extension.
	///
	/// A BaseItem consists of 1 or more ItemDetail obects.
	/// In the case of a script, there would be a script and a
	/// helper file on disk.  The ItemDetail object is responsible
	/// for tracking the permission attributes.  The Script object
	/// includes both ItemDetails.	The permission attributes are computed
	/// by inspection.  This approach was taken to find all of the
	/// corner cases.  In the case of a datastore or folder, there
	/// may be hundreds of ItemDetail objects.	All of this is handled
	/// by the class heirarchy.
	/// </summary>
	internal abstract class BaseItem:ISelectionItem
	{
		protected CMPhase	m_ePhase;					// NONE, FIRST_PASS_PENDING, or COMPLETE
		protected CMItemType m_eType;					// One of the 4 types supported
		protected CMOperation m_eOperation;				// What are we doing with this item
		protected ArrayList	m_detailList;				// The child item details
		// The location of the datastore/folder for this item.	Zero length string
		// means no datastore is available.
		protected String     m_sDatastoreLocation;
		// The name of the datastore.
		protected String     m_sDatastoreName;
		// The details that are being worked on at the moment.
		protected ItemDetail m_selectedDetail;
		// Information for doing operations
		protected ItemAttributes	m_attrib = new ItemAttributes();

		/// <summary>
		/// Create a BaseItem with a datastore
		/// </summary>
		/// <param name="sDatastoreLocation"></param>
		/// <param name="eOperation"></param>
		/// <param name="bConvertHijackToCheckout"></param>
		public BaseItem(String sDatastoreLocation, CMOperation eOperation, bool bConvertHijackToCheckout)
		{
			m_detailList		         = new ArrayList();
			m_eOperation		         = eOperation;
			m_selectedDetail	         = null;
			m_attrib.m_bKeepCheckedOut   = ClearCasePreferencesMgr.GetInstance().GetKeepCheckedOut();
			m_attrib.m_bKeepFiles        = ClearCasePreferencesMgr.GetInstance().GetCreateKeep();
			m_attrib.m_bConvertHijackToCheckout = bConvertHijackToCheckout;
			m_attrib.m_sComment          = "";

			int nLastSlash = 0;
			m_sDatastoreName = null;
			if(sDatastoreLocation != null)
			{
				// The +1 moves past the separator. With no separator, LastIndexOf gives -1 and the
				// index becomes 0.
				nLastSlash = sDatastoreLocation.LastIndexOf(Path.DirectorySeparatorChar) + 1 ;
				DiskObj disk = new DiskObj(sDatastoreLocation);
				if(disk.IsFile())
				{
					// Create m_sDatastoreName and m_sDatastoreLocation out of the sLocation
					// string, change sLocation to simply be the directory of the datastore itself.
					m_sDatastoreName     = sDatastoreLocation.Substring(nLastSlash,sDatastoreLocation.Length - nLastSlash);
					// For example, "C:\ds\p.ext" gives nLastSlash 6, name "p.ext" and location
					// "C:\ds". The -1 drops the trailing separator.
					m_sDatastoreLocation = sDatastoreLocation.Substring(0, nLastSlash - 1);
				}
				else
				{
					m_sDatastoreLocation = sDatastoreLocation;
					// A folder "C:\ds" becomes name "ds" plus "." plus the project suffix, and
					// keeps the full path as its location.
					m_sDatastoreName     = sDatastoreLocation.Substring(nLastSlash) + "." + FileManager.GetProjectSuffix();
				}
			}
		}

		/// <summary>
		/// Used for the AddToCM operation when no datastore information
		/// is available.
		/// </summary>
		/// <param name="eOperation"></param>
		/// <param name="bConvertHijackToCheckout"></param>
		public BaseItem(CMOperation eOperation, bool bConvertHijackToCheckout)
		{
			// This constructor creates neither m_detailList nor the datastore fields. A subclass
			// using it must assign the list before any detail method runs.
			m_eOperation		              = eOperation;
			m_attrib.m_bKeepCheckedOut        = ClearCasePreferencesMgr.GetInstance().GetKeepCheckedOut();
			m_attrib.m_bKeepFiles             = ClearCasePreferencesMgr.GetInstance().GetCreateKeep();
			m_attrib.m_bConvertHijackToCheckout = bConvertHijackToCheckout;
			m_attrib.m_sComment               = "";
		}

		/// <summary>
		/// A selection item will add one or more ItemDetails to the list.
		/// </summary>
		/// <param name="viewer"></param>
		public void AddItemsToDetailViewer(ListView viewer)
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				detail.AddToViewer(viewer);
			}
		}

		/// <summary>
		/// Is this a checkout operation?
		/// </summary>
		/// <returns></returns>
		public virtual bool IsCheckoutOperation()
		{
			if ((CMOperation.CHECKOUT_UNRESERVED_OPERATION == m_eOperation) ||
				(CMOperation.CHECKOUT_RESERVED_OPERATION == m_eOperation))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// If one last more of the items should display the RequestMastership label, return true.
		///
		/// In this case, having one file, might as well be having them all.
		/// </summary>
		/// <returns></returns>
		public bool ShouldDisplayRequestMastership()
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				if (detail.ShouldDisplayRequestMastership())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Requests mastership for every ItemDetail of this item.
		/// </summary>
		/// <param name="selectionItemMgr"></param>
		public void RequestMastership(SelectionItemMgr	selectionItemMgr)
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				detail.RequestMastership(selectionItemMgr);
			}
		}


		/// <summary>
		/// Scripts do not contain any detail information.
		/// Return true if this item will have any.
		/// </summary>
		/// <returns></returns>
		public virtual bool GetDoesHaveDetails()
		{
			return true;
		}


		/// <summary>
		/// Used by the filter list to create a key that will unique
		/// identify an object.
		/// </summary>
		/// <returns></returns>
		public virtual String MakeKey()
		{
			return "";
		}


		/// <summary>
		/// Determine the CommandType for a path.
		/// </summary>
		/// <param name="sPath"></param>
		/// <returns></returns>
		public static CMItemType GetItemType(string sPath)
		{
			DiskObj disk = new DiskObj(sPath);
			if(disk.IsDirectory())
			{
				return CMItemType.FOLDER;
			}
			else
				{
				// With no dot, LastIndexOf gives -1, pos becomes 0, and the whole path is treated
				// as the suffix.
				int pos = sPath.LastIndexOf('.');
				pos++;
				string suffix = sPath.Substring(pos);
                string proj_suffix = Privaro.Test.Ft.Util.FileManager.GetProjectSuffix();
                // An ordinal, case-sensitive comparison against the project suffix.
                if (suffix.Equals(proj_suffix))
				{   
					// If this file is not in a datastore it cannot be added to CM
					string dsLocation = DatastoreDefinition.GetDatastorePathForFile(
											new FileInfo(sPath));
					if (dsLocation != null)
					{
						return CMItemType.DATASTORE;
					}
					else
					{
						return CMItemType.FILE;
					}
				}
				else
				{                    
					try
					{
                        if (Privaro.Test.Ft.Util.FileManager.IsSupportedLanguageSuffix(suffix))
					    {
						    sPath = Privaro.Test.Ft.Util.FileManager.StripFileSuffix(sPath);
                            string relativePath = DatastoreDefinition.GetDatastoreRelativeName(new FileInfo(sPath));
                            string dsPath = DatastoreDefinition.GetDatastorePathForFile(new FileInfo(sPath));
						    // The loaded definition is not kept. The path counts as a SCRIPT only
						    // if loading succeeds without throwing.
						    ScriptDefinition.Load(dsPath, relativePath);
						    return CMItemType.SCRIPT;
					    }
					    else
					    {
						    return CMItemType.FILE;
					    }
				    }
				    catch (Exception)
				    {
					    // Any failure while resolving the script falls back to a plain FILE.
					    return CMItemType.FILE;
				    }
				}
			}
		}


		/// <summary>
		/// Returns the items type, FILE, FOLDER, DATASTORE, or SCRIPT, for
		/// this Selection Item.
		/// </summary>
		/// <returns></returns>
		public virtual CMItemType GetItemType()
		{
			return m_eType;
		}

		/// <summary>
		/// Sets the comment used in the checkin/checkout/addtocm/uncheckout
		/// operation.
		/// </summary>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		public void SetComment(String sComment)
		{
			m_attrib.m_sComment = sComment;
			if (null == m_attrib.m_sComment)
			{
				// A null comment is stored as a single space, never as null.
				m_attrib.m_sComment = " ";// null comment will cause problems later in the cm lib
			}
		}


		/// <summary>
		/// A helper function that begins the feedback task with a cancel
		/// button, except for rename and remove.
		/// </summary>
		/// <param name="feedback"></param>
		/// <param name="eOperation"></param>
		public void ShowCancelIfAppropriate(UIFeedback feedback, CMOperation eOperation)
		{
			// Rename and Remove do not have any feedback.
			if ((CMOperation.RENAME_OPERATION != eOperation) &&
				(CMOperation.REMOVE_OPERATION != eOperation))
			{
				// The task is sized at 100 units and shows a cancel button.
				feedback.BeginTask("", 100, true); // Only show cancel for the base class
			}
		}


		/// <summary>
		/// Updates every item detail in the viewer.	Call this
		/// method after an operation has been issued.
		/// </summary>
		/// <param name="detailViewer"></param>
		/// <param name="labelError"></param>
		public void RefreshViewer(ListView detailViewer,Label labelError)
		{
			if (null != detailViewer)
			{
				IEnumerator detailEnum = m_detailList.GetEnumerator();
				// The rows are cleared first, so each detail appears once after it is refreshed
				// and re-added.
				RemoveFromViewer(detailViewer);
				while (detailEnum.MoveNext())
				{
					ItemDetail detail = (ItemDetail)detailEnum.Current;
					detail.Refresh(m_eOperation);
					detail.AddToViewer(detailViewer);
				}

				detailViewer.Refresh();
				// Selection by index assumes the viewer rows are in the same order as m_detailList.
				SelectDetailItemWithWorstProblem(detailViewer,labelError); // Display the error that matters!
			}
		}


		/// <summary>
		/// Finds the detail for a file name.  When the item has a datastore,
		/// the name is relative to the datastore location.
		/// </summary>
		/// <param name="sFileName"></param>
		/// <returns>the detail, or null</returns>
		public ItemDetail FindByName(String sFileName)
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				String sPath = detail.GetFile().GetPath();
				if (null == m_sDatastoreLocation)
				{
					if (sFileName.CompareTo(sPath) == 0)
					{
						return detail;
					}
				}
				else
				{
					// Strips the location and its separator. For example, "C:\ds\a\b.txt" with
					// location "C:\ds" gives "a\b.txt".
					sPath = sPath.Substring(m_sDatastoreLocation.Length + 1);
					if (sFileName.CompareTo(sPath) == 0)
					{
						return detail;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Returns the index of the detail with the worst problem, or 0.
		/// </summary>
		/// <returns>the index of the detail</returns>
		private int GetIndexOfWorstProblem()
		{
			// This method moved to process detail items instead of base items
			CMItemStatus worstStatus = CMItemStatus.ALLOWED;
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			int worstProblemDetailIndex = 0;
			int nCurDetail = 0;
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				// The strict comparison means the first detail with the highest status wins. The
				// enum order defines severity.
				if (worstStatus < detail.GetPermission())
				{
					// Stays 0 when the list is empty or every detail is ALLOWED.
					worstProblemDetailIndex = nCurDetail;
					worstStatus = detail.GetPermission();
				}
				nCurDetail++;
			}
			return worstProblemDetailIndex;
		}

		/// <summary>
		/// Returns the error message of the detail with the worst problem.
		/// </summary>
		/// <returns></returns>
		public virtual String GetErrorMessage()
		{
			CMItemStatus worstStatus = CMItemStatus.ALLOWED;
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			// Empty when no detail is worse than ALLOWED. Ties keep the message of the first such
			// detail.
			String errorMessage = "";
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				if (worstStatus < detail.GetPermission())
				{
					errorMessage = detail.GetErrorMessage();
					worstStatus = detail.GetPermission();
				}
			}
			return errorMessage;
		}


		/// <summary>
		/// Returns true if any detail of this selection item is hijacked.
		/// </summary>
		/// <returns></returns>
		public bool IsHijacked()
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				if (detail.IsHijacked())
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Returns either true or false if this selection item is
		/// valid and can be operated upon.
		/// </summary>
		/// <returns></returns>
		public bool CanOperate()
		{
			// An empty list returns true. Only a NOT_ALLOWED detail blocks the operation.
			CMItemStatus worstStatus = CMItemStatus.NOT_ALLOWED;
			IEnumerator detailEnum = m_detailList.GetEnumerator();

			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				worstStatus = detail.GetPermission();
				if (worstStatus == CMItemStatus.NOT_ALLOWED)
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// Returns true or false if the item is something like
		/// reserved in clearcase.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsProblem()
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				if (CMItemStatus.ALLOWED != detail.GetPermission())
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Returns the name of the datastore.
		/// If there is no datastore, "NA" is returned
		/// </summary>
		/// <returns></returns>
		public String GetDatastore()
		{
			if(null == m_sDatastoreName)
			{
				return Message.Fmt("wsw.baseitem.na");
			}
			else
			{
				return m_sDatastoreName;
			}
		}


		/// <summary>
		/// Returns the element name associated with this item.
		/// </summary>
		/// <returns></returns>
		public virtual String GetElementName()
		{
			return Message.Fmt("wsw.baseitem.unknown");
		}


		/// <summary>
		/// Gets the overall permissions for the selection item.
		///
		/// The permission represents the following ClearCase
		/// conditions:
		///
		///		-STATE. This is the type of element, such as
		/// datastore, permission relative to view, checked
		/// out, checked in
		///
		///		-AVAILABLE OPERATIONS. This is the things that
		/// can be done to the object.
		/// </summary>
		/// <returns></returns>
		public virtual CMItemStatus GetPermission()
		{
			// An empty detail list yields ALLOWED.
			CMItemStatus worstStatus = CMItemStatus.ALLOWED;

			IEnumerator detailEnum = m_detailList.GetEnumerator();

			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				if (worstStatus < detail.GetPermission())
				{
					worstStatus = detail.GetPermission();
				}
			}

			return worstStatus;
		}


		/// <summary>
		/// Returns the index of the icon that will be added to the viewer
		/// for this permission
		/// </summary>
		public int GetElementIconIndex()
		{
			// The icon image list must be ordered to match the CMItemStatus values.
			return (int)GetPermission();
		}


		/// <summary>
		/// Remove all items in the viewer.  To update
		/// an item, call remove, followed by an add
		/// </summary>
		/// <param name="viewer"></param>
		public static void RemoveFromViewer(ListView viewer)
		{
			viewer.Items.Clear();
		}


		/// <summary>
		/// Called to add an item to the selection viewer.
		/// </summary>
		/// <param name="viewer"></param>
		/// <param name="item"></param>
		public void AddToScriptViewer(ListView viewer, ListViewItem item)
		{
			item.ImageIndex = GetElementIconIndex();
			item.SubItems.Add(GetElementName());
			item.SubItems.Add(GetDatastore());
			// Only NOT_ALLOWED items start unchecked. Warnings stay checked.
			item.Checked = !(CMItemStatus.NOT_ALLOWED == GetPermission());
			viewer.Items.AddRange(new ListViewItem[] {item});
		}


		/// <summary>
		/// Called to add an item to the detail viewer.
		/// </summary>
		/// <param name="viewer"></param>
		public void AddToDetailViewer(ListView viewer)
		{
			if (null != viewer)
			{
				IEnumerator detailEnum = m_detailList.GetEnumerator();
				while (detailEnum.MoveNext())
				{
					ItemDetail detail = (ItemDetail)detailEnum.Current;
					detail.AddToViewer(viewer);
				}
			}
		}

		/// <summary>
		/// </summary>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		public virtual void Run()
		{
		}


	/// <summary>
		/// Adds all ItemDetail details to a FileLinkedList.  The
		/// Clearcase API requires passing in a linked list of objects
		/// to operate on.
		/// </summary>
		/// <returns></returns>
		public void FilteredAdd(FileLinkedList list)
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();

			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				detail.FilteredAdd(list);
			}
		}

		/// <summary>
		/// Returns the list of files that the operation works on.
		/// </summary>
		/// <returns></returns>
		protected virtual FileLinkedList GetFilteredFileList()
		{
			IEnumerator detailEnum = m_detailList.GetEnumerator();
			FileLinkedList fileList = new FileLinkedList();

			while (detailEnum.MoveNext())
			{
				ItemDetail detail = (ItemDetail)detailEnum.Current;
				detail.FilteredAdd(fileList);
			}

			return fileList;
		}

		protected void SetPhase(CMPhase ePhase)
		{
			m_ePhase = ePhase;
		}

		protected void Checkin(CMBaseTransaction cmd)
		{
			// The merge runs before the state check, so the check sees the state the merge left
			// behind.
			cmd.MergeIfNecessary();

			bool bDoCheckin = true;
            // In state 2 the user is asked whether to continue. Answering No calls StopCheckin
            // instead of checking in.
            if (CheckinState.GetInstance().GetState() == 2)
            {
                
                string sMessage = Message.Fmt("wsw.merge_question");
                string sMessageTitle = Message.Fmt("ide.tool_title");
                DialogResult result = MessageBox.Show(sMessage, sMessageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                bDoCheckin = (result == DialogResult.Yes);
            }
			if (bDoCheckin)
			{
				cmd.CheckIn(m_attrib.m_sComment, m_attrib.m_bKeepCheckedOut);
			}
			else
			{
				cmd.StopCheckin();
			}
		}


		/// <summary>
		/// Select an item in the details viewer with the worst problem, if any, and
		/// show the corresponding error message in the error label.
		/// </summary>
		/// <param name="detailViewer"></param>
		/// <param name="labelError"></param>
		public void SelectDetailItemWithWorstProblem(ListView detailViewer,Label labelError)
		{
			int nDetailIndex = GetIndexOfWorstProblem();
			// Indexing requires the viewer to hold at least one row, even when there is no
			// problem.
			ListViewItem detail = detailViewer.Items[nDetailIndex];
			
			detail.Selected = true;
			labelError.Text = GetErrorMessage();
		}


		/// <summary>
		/// </summary>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		public void SetSelectedFile(ItemDetail detail)
		{
			m_selectedDetail = detail;
		}

		public void SetPreserveTime(bool bPreserveTime)
		{
			m_attrib.m_bPreserveTime = bPreserveTime;
		}

		/// <summary>
		/// </summary>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		public ItemAttributes GetAttributes()
		{
			return m_attrib;
		}


		/// <summary>
		/// Save is used to persist the given attribute values
		/// that are stored in the attribute object.
		/// </summary>
		public virtual void Save()
		{
		}


		public virtual bool UsesSharedMap()
		{
			return false;
		}

		/// <summary>
		/// </summary>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		public void SetConvertHijackToCheckout(bool bConvertHijackToCheckout)
		{
			m_attrib.m_bConvertHijackToCheckout = bConvertHijackToCheckout;
		}


		/// <summary>
		/// Saves the datastore in the Prefs.xml file.
		/// </summary>
		/// <param name="sPath"></param>
		protected virtual void SaveInternal(String sPath)
		{
		}


		/// <summary>
		/// Performs the particular cm operation.
		/// </summary>
		protected virtual void RunInternal(CMBaseTransaction cmd)
		{
			try
			{
				// The filtered list must be set before any operation is issued on cmd.
				cmd.SetFilteredList(GetFilteredFileList());
				switch( m_eOperation )
				{
					case CMOperation.CHECKIN_OPERATION:
						Checkin(cmd);
						break;
					case CMOperation.CHECKOUT_UNRESERVED_OPERATION:
						cmd.CheckOut(m_attrib.m_sComment,
							m_attrib.m_bConvertHijackToCheckout,false,m_attrib.m_bPreserveTime);
						break;
					case CMOperation.CHECKOUT_RESERVED_OPERATION:
						cmd.CheckOut(m_attrib.m_sComment,
							m_attrib.m_bConvertHijackToCheckout,true,m_attrib.m_bPreserveTime);
						break;
					case CMOperation.UPDATE_OPERATION:
						cmd.Update();
						break;
					case CMOperation.ADDTOCM_OPERATION:
                        ClearCasePreferencesMgr cmPreferencesMgr = ClearCasePreferencesMgr.GetInstance();
						cmd.AddToClearCase(m_attrib.m_sComment,
							m_attrib.m_bKeepCheckedOut, cmPreferencesMgr.GetReserved());
						break;
					case CMOperation.UNCHECKOUT_OPERATION:
						cmd.UncheckOut(m_attrib.m_bKeepFiles);
						break;
					case CMOperation.REMOVE_OPERATION:
						// An unlisted operation, such as rename, issues nothing here.
						cmd.Remove(ICMTransactionRemove.NONE);
						break;
				}
			}
			catch(ClearCaseException e)
			{
				// ClearCase errors reach callers only as RationalTestException carrying the same
				// message.
				throw new RationalTestException(e.Message);
			}
		}


		/// <summary>
		/// Returns the number of actions that will be taken during an operation.
		/// This is used as a feedback for the user when checkin/checkout are
		/// slowing running operations.
		/// </summary>
		/// <returns></returns>
		public virtual int GetFeedbackItemCount()
		{
			// The number of feedback steps per file. For example, a checkin that keeps the file
			// checked out counts 2.
			int nCount = 1;
			switch( m_eOperation )
			{
				case CMOperation.CHECKIN_OPERATION:
					if(m_attrib.m_bKeepCheckedOut)
						nCount = 2;
					else
						nCount = 1;
					break;
				case CMOperation.CHECKOUT_UNRESERVED_OPERATION:
					nCount = 1;
					break;
				case CMOperation.CHECKOUT_RESERVED_OPERATION:
					nCount = 1;
					break;
				case CMOperation.UPDATE_OPERATION:
					nCount = 1;
					break;
				case CMOperation.ADDTOCM_OPERATION:
					if(m_attrib.m_bKeepCheckedOut)
						nCount = 2;
					else
						nCount = 1;
					break;
				case CMOperation.UNCHECKOUT_OPERATION:
					if(m_attrib.m_bKeepFiles)
						nCount = 2;
					else
						nCount = 1;
					break;
				case CMOperation.REMOVE_OPERATION:
					nCount = 1;
					break;
				default:
					nCount = 1;
					break;
			}
			return nCount;
		}


	}
}
