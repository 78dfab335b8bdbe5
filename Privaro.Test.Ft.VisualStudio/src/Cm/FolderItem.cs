using System;
using System.Windows.Forms ;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Script.Impl;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
    /// <summary>
    /// This class is used to process an element that thas the type of Folder. 
    /// The containing elements of this folder, files and folders get further processed.
    ///</summary>
    /// 
    internal class FolderItem : FileItem {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sPath">Folder path</param>
        /// <param name="eOperation">Operation Type</param>
        /// <param name="bConvertHijackToCheckout">Convert hijacked files to checkout</param>
        public FolderItem(string sPath, CMOperation eOperation, bool bConvertHijackToCheckout) : base(sPath, eOperation, bConvertHijackToCheckout) {
                m_eType = CMItemType.FOLDER;
        }

        /// <summary>
        /// Constructs and runs a CMFolderTransaction
        /// </summary>

        public override void Run() {
            UIFeedback uifb = null;

            try {
                string sFile = m_file.GetPath();
                uifb = new UIFeedback();
                ShowCancelIfAppropriate(uifb, m_eOperation);
                uifb.SetItemCount(GetFeedbackItemCount(), 3);
                CMFolderTransaction cmft = new CMFolderTransaction(sFile, m_sDatastoreLocation, uifb);
                RunInternal(cmft);
            } finally {
                if (uifb != null)
                        uifb.Done();
            }
        }
    }
}
