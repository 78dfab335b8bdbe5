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
    /// This class deals with element type list. We receive a list of files 
    /// and run then one at a time. We do not have a class that represents list,
    /// since there is an underlying 'class' kind of ITEM type already, which 
    /// has nothing to do with VC File classes. But use of list creates class of its own
    ///.
    /// </summary>

    internal class ListItem : BaseItem{
        private IEnumerator m_eList ;
        private FileLinkedList m_filteredList = new FileLinkedList();

        public ListItem(IEnumerator eSelectionList, CMOperation eOperation, bool bConvertHijackToCheckout)
			: base(eOperation, bConvertHijackToCheckout)
		{
            m_eList = eSelectionList ;
            BuildFilteredFileList();
        }

        protected override FileLinkedList GetFilteredFileList(){
            return m_filteredList;
        }
		

        /// <summary>
        /// Walks the selection enumerator once, so this only makes sense from the constructor.
        /// Datastore items register their types before their permission is read, and items that are
        /// NOT_ALLOWED are left out.
        /// </summary>
        protected void BuildFilteredFileList() {
            ISelectionItem item = null ;
            while (m_eList.MoveNext()) {
                item = (ISelectionItem) m_eList.Current;
                if (item is DatastoreItem) {
                    DatastoreItem di = (DatastoreItem) item;
                    di.RegisterTypes();

                }
                if (item.GetPermission() != CMItemStatus.NOT_ALLOWED) {
                    item.FilteredAdd(m_filteredList);
                }
            }
			// The attributes of the last enumerated item are used for the whole list.
			m_attrib = item.GetAttributes() ;
        }
        
        /// <summary>
        /// This method performs the given transcation(checkin, checkout and uncheckout)
        /// </summary>
        
        public void Run(){
            UIFeedback uifb = null ;
               		
			try {
				uifb = new UIFeedback();
                ShowCancelIfAppropriate(uifb, m_eOperation);
                // The per-file count is multiplied by the number of filtered files, and adding to
                // CM reserves 4 extra steps. For example, 3 per file and 5 files give 19.
                int iItemCount = GetFeedbackItemCount() * m_filteredList.Count;
                if (m_eOperation == CMOperation.ADDTOCM_OPERATION) {
                    int iAdditionalCount = 4;
                    iItemCount += iAdditionalCount;
                 }

                uifb.SetItemCount(iItemCount, 3);
                CMListTransaction lct = new CMListTransaction(uifb);
                RunInternal(lct);
				}
				finally {
                    if (uifb != null)
                        uifb.Done();
			}
		}
    }
}
