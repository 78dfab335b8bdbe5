/*
 * Decides, for one file and one source-control operation, whether the item may be processed, which
 * icon it shows and what message explains a refusal. Init builds the MastershipItem, then
 * LookupAttributes hands the decision to a lookup object chosen by operation and copies its
 * permission, apply flag and error string into the fields. Refresh repeats the lookup for another
 * operation. FileItemDetail swaps in file-specific lookups for checkin, both checkouts and
 * uncheckout, and defers the rest to the base switch. Callers read the results through
 * GetPermission, IsHijacked, FilteredAdd and AddToViewer.
 */
using System;
using System.Collections ;
using EnvDTE;
using System.Windows.Forms ;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.VisualStudio;


namespace Privaro.Test.Ft.VisualStudio.Cm{
	/// <summary>
	/// This is the base class for different item types described below
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ItemDetail {
		protected DiskObj						m_file;
		protected CMItemStatus					m_ePermission;
		protected bool							m_bApply ;
		protected CMOperation					m_eOperation;
		protected string						m_sErrorString;
		protected string						m_sDatastoreLocation;
		/// <summary>
		/// Set by Init and null before it, in which case ShouldDisplayRequestMastership returns
		/// false and RequestMastership does nothing.
		/// </summary>
		protected MastershipItem				m_mastershipItem;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eOperation">Operation Type</param>
		/// <param name="sDatastoreLocation">Datastore location</param>
		/// <param name="file">Current element file</param>

		public ItemDetail (CMOperation eOperation, string sDatastoreLocation, DiskObj file)
		{
			// Until a lookup runs, the item is refused and not applied, so a detail that skipped
			// Init is neither shown as allowed nor processed.
			m_ePermission = CMItemStatus.NOT_ALLOWED ;
			m_sDatastoreLocation = sDatastoreLocation ;
			m_bApply = false ;
			m_eOperation = eOperation ;
			m_file = file ;
		}

		/// <summary>
		/// Returns the permission
		/// </summary>
		/// <returns></returns>
		public CMItemStatus GetPermission() {
			return m_ePermission ;
		}

		/// <summary>
		/// The status's numeric enum value serves directly as the image index in the viewer, so
		/// each status shows the icon at its own position in the image list.
		/// </summary>
		public int GetFileIconIndex() {
			return (int) m_ePermission ;
		}

		public DiskObj GetFile() {
			return m_file ;
		}

		public virtual string GetErrorMessage(){
			return m_sErrorString ;
		}

		public virtual bool ShouldDisplayRequestMastership(){
            if (m_mastershipItem != null && m_mastershipItem.ShouldDisplayRequestMastership()){
                return true ;
            }
            return false ;
        }

        public virtual void RequestMastership(SelectionItemMgr selectionItemMgr){
            if (m_mastershipItem != null){
                m_mastershipItem.RequestMastership(selectionItemMgr);
            }
        }
		/// <summary>
		/// Initializes the item details
		/// </summary>
		
		public void Init() {

			// When adding to source control, the file itself is not yet controlled, so mastership
			// is judged on the nearest controlled ancestor. The loop climbs parent directories
			// until one is under CM, the path becomes null, or its length drops to 1 or less.
			if (m_eOperation == CMOperation.ADDTOCM_OPERATION) {
				// try to find first directory that is under Cm
				string sDir = m_file.GetPath();
				while(sDir != null && sDir.Length > 1 && !ClearCase.GetInstance().GetState(sDir).IsUnderCM()){
					sDir = new DiskObj(sDir).GetDirectory();
				}
				// If no controlled ancestor is found, the MastershipItem is built from whatever
				// path the loop ended on.
				m_mastershipItem = new MastershipItem(new DiskObj(sDir));
			} else {
				m_mastershipItem = new MastershipItem(m_file);
			}
			// The lookup must come after m_mastershipItem is set, because most lookup classes take
			// it as an argument.
			LookupAttributes() ;
		}

		
		/// <summary>
		/// Finds if an element of the selected list of files is hijacked
		/// </summary>
		/// <returns></returns>
		
		public bool IsHijacked(){
			// True only when the file is hijacked and the lookup also selected it, so a hijacked
			// file that was excluded reports false.
			ClearCaseState state = ClearCase.GetInstance().GetState(m_file.GetPath());
			if (state.IsHijacked() && m_bApply){
				return true ;
			} 
			return false ;
		}
		
		
		/// <summary>
		/// Adds an element to collection if it is selected for processing
		/// </summary>
		/// <param name="filteredList"></param>
		
		public void FilteredAdd(System.Collections.ArrayList filteredList){
			// Adds the DiskObj itself rather than this detail, and only when the lookup set
			// m_bApply.
			if (m_bApply)
                filteredList.Add(m_file);
		}

        /// <summary>
        /// Keeps the MastershipItem built by Init, which for add-to-CM was built on an ancestor
        /// directory rather than on the file.
        /// </summary>
        public void Refresh(CMOperation eOperation){
            m_eOperation = eOperation ;
           LookupAttributes();
        }

		/// <summary>
		/// Prepares for display of a file in list view control in CC Integration dialog
		/// </summary>
		/// <param name="viewer"></param>

		public void AddToViewer(ListView viewer){
            // The row holds the path relative to the datastore and then the full path. For
            // example, datastore C:\ds and file C:\ds\a\b.vb give the subitems a\b.vb and
            // C:\ds\a\b.vb; the + 1 skips the separator.
            string path = m_file.GetPath();
            System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
            item.ImageIndex = GetFileIconIndex();
            if (m_file == null) 
                path = Privaro.Test.Ft.Util.Message.Fmt("wsw.baseitem.na");

            if (m_sDatastoreLocation != null) {
                if (m_file != null) {
                    path = path.Substring(m_sDatastoreLocation.Length + 1); 
                    item.SubItems.Add(path);
                } else {
                    item.SubItems.Add(m_sDatastoreLocation);
                }
            }
            item.SubItems.Add(m_file.GetPath());
            viewer.Items.AddRange(new ListViewItem[] {item});
		}

		/// <summary>
		/// Tests only the last segment after a backslash, so directory names never match. With no
		/// backslash the whole path is tested, and the prefix comparison is case-sensitive.
		/// </summary>
		private bool IsMicrosoftTempFile(){
			string sMSPattern = "~sak";
			string sFileLoc = m_file.GetPath();
			int iPos = sFileLoc.LastIndexOf('\\');
			if (iPos != -1) {
				sFileLoc = sFileLoc.Substring(iPos+1);
			}
			return sFileLoc.StartsWith(sMSPattern);
		}

		/// <summary>
		/// Looks up the attributes of an element whether it gets processed or not and 
        /// whose icon to display in CC Integration dialog
		/// </summary>
        /// 
        protected virtual void LookupAttributes() {
            // A file whose name starts with the ~sak prefix skips every per-operation check and is
            // always allowed and applied, with no message.
            if (IsMicrosoftTempFile()) {
			  m_ePermission = CMItemStatus.ALLOWED;
              m_bApply = true;
              m_sErrorString = "";
              return;
            }
				// Each case copies the same three results from a lookup object. An operation
				// without its own case falls to default and is refused.
				switch(m_eOperation){
					case CMOperation.CHECKIN_OPERATION :
                        // Checkin gets a new DiskObj made from m_file, while the other cases pass
                        // m_file itself.
                        LookupCheckin lc = new LookupCheckin(new DiskObj(m_file), m_sDatastoreLocation, m_mastershipItem);
                        m_ePermission = lc.GetPermission() ;
                        m_bApply = lc.ShouldApply() ;
                        m_sErrorString = lc.GetErrorString() ;
					break ;

					case CMOperation.CHECKOUT_UNRESERVED_OPERATION :
						LookupCheckoutUnreserved lcou = new LookupCheckoutUnreserved(m_file, m_sDatastoreLocation, m_mastershipItem);
						m_ePermission = lcou.GetPermission() ;
                        m_bApply = lcou.ShouldApply() ;
                        m_sErrorString = lcou.GetErrorString() ;
					break ;

					case CMOperation.CHECKOUT_RESERVED_OPERATION :
						LookupCheckoutReserved lcor = new LookupCheckoutReserved(m_file, m_sDatastoreLocation, m_mastershipItem);
						m_ePermission = lcor.GetPermission() ;
                        m_bApply = lcor.ShouldApply() ;
                        m_sErrorString = lcor.GetErrorString() ;
					break ;

					case CMOperation.UPDATE_OPERATION :
						LookupUpdate lu = new LookupUpdate(m_file);
						m_ePermission = lu.GetPermission() ;
                        m_bApply = lu.ShouldApply() ;
                        m_sErrorString = lu.GetErrorString() ;
					break ;

					case CMOperation.ADDTOCM_OPERATION :
                        // Receives the MastershipItem that Init built on the nearest controlled
                        // directory, not on the file.
                        LookupAddToCM lact = new LookupAddToCM(m_file, m_mastershipItem);
                        m_bApply = lact.ShouldApply() ;
                        m_ePermission = lact.GetPermission() ;
                        m_sErrorString = lact.GetErrorString() ;
					break ;

					// Remove needs no lookup: every item is allowed and applied, with no message.
					case CMOperation.REMOVE_OPERATION :
						m_ePermission = CMItemStatus.ALLOWED ;
						m_bApply = true ;
                        m_sErrorString = "" ;
				    break ;

					// Operations not listed here, including uncheckout for a plain ItemDetail, are
					// refused without a message.
					default :
						m_ePermission = CMItemStatus.NOT_ALLOWED ;
						m_bApply = false ;
						m_sErrorString = "" ;
					break ;
				}
        }
	}

	/// <summary>
	/// This class is a type of ItemDetail. It is made to handle the FILE type element.
	/// This class also handles special operations such as LookupFileCheckin, 
	/// LookupFileUncheckout, LookupFileCheckoutReserved and LookupFileCheckoutUnreserved.
	/// </summary>
	///
	internal class FileItemDetail : ItemDetail {
        public FileItemDetail(CMOperation eOperation, string sDatastoreLocation, DiskObj file)  
            : base(eOperation, sDatastoreLocation, file){}
        
        /// <summary>
        /// Uses file-specific lookups for uncheckout, both checkouts and checkin; update,
        /// add-to-CM, remove and any other operation go to the base switch. The base's ~sak
        /// shortcut therefore applies only to those fall-through operations.
        /// </summary>
        protected override void LookupAttributes() {
            switch (m_eOperation) {

            case CMOperation.UNCHECKOUT_OPERATION: 
                // Uncheckout takes no MastershipItem, unlike the checkout and checkin lookups
                // below.
                LookupFileUncheckout luu = new LookupFileUncheckout(m_file, m_sDatastoreLocation);
                m_bApply = luu.ShouldApply();
                m_ePermission = luu.GetPermission();
                m_sErrorString = luu.GetErrorString();
                break;

            case CMOperation.CHECKOUT_UNRESERVED_OPERATION: 

                LookupFileCheckoutUnreserved lco = new LookupFileCheckoutUnreserved(m_file, m_sDatastoreLocation, m_mastershipItem);
                m_bApply = lco.ShouldApply();
                m_ePermission = lco.GetPermission();
                m_sErrorString = lco.GetErrorString();
                break;

            case CMOperation.CHECKOUT_RESERVED_OPERATION: 

                LookupFileCheckoutReserved lcor = new LookupFileCheckoutReserved(m_file, m_sDatastoreLocation, m_mastershipItem);
                m_bApply = lcor.ShouldApply();
                m_ePermission = lcor.GetPermission();
                m_sErrorString = lcor.GetErrorString();
                break;

            case CMOperation.CHECKIN_OPERATION: 

                LookupFileCheckin li = new LookupFileCheckin(m_file, m_sDatastoreLocation, m_mastershipItem);
                m_bApply = li.ShouldApply();
                m_ePermission = li.GetPermission();
                m_sErrorString = li.GetErrorString();
                break;

            default:
                base.LookupAttributes();
                break;
             }
        }
    }
}
