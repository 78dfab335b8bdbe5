using System;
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
    /// This class is used to process an element that thas the type of FILE. The extension 
    /// of the file determines a possible file type it is going to be.
    ///</summary>
    
    internal class FileItem : BaseItem, ISelectionItem{
		
		
        internal DiskObj				m_file; 
		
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
		/// Constructor to initialize FileItem class
		/// </summary>
		/// <param name="sPath">File path</param>
		/// <param name="eOperation">Operation type</param>
		/// <param name="bConvertItemToCheckout">Convert hijacked files to checkout</param>
		
		public FileItem(string sPath, CMOperation eOperation, bool bConvertItemToCheckout) : 
			base (Privaro.Test.Ft.Script.Impl.DatastoreDefinition.GetDatastorePathForFile(new System.IO.FileInfo(sPath)), 
			eOperation, bConvertItemToCheckout) {
            m_eType = CMItemType.FILE;
			m_file = new DiskObj(sPath);

			ItemDetail id = new FileItemDetail(eOperation, m_sDatastoreLocation, m_file);
			id.Init();

            m_detailList.Add(id);
		}

        public override bool GetDoesHaveDetails() {
            return true ;
        }

        /// <summary>
        /// Returns the text after the last separator. With no separator iPos is -1, so the whole
        /// path is returned.
        /// </summary>
        public override string GetElementName() {
            string sPath = m_file.GetPath();
            int iPos = sPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            string sName = sPath.Substring(iPos + 1, sPath.Length - (iPos+1));
            return sName;
        }

        /// <summary>
        /// Saves the file.
        ///</summary>
        
        public override void Save() {
            
            string sPath = m_file.GetPath();
            SaveInternal(sPath);
        }

        /// <summary>
        /// Returns the key of this item, which is the file path
        ///</summary>
        
        public override string  MakeKey() {
          

            // The full path is the key, so two items for the same path share a key.
            return m_file.GetPath();
        }
        
        /// <summary>
        /// Invokes appropriate transaction for current item type and operation.
        /// </summary>
        
        public override void Run()
        {
            UIFeedback uifb = null;

            try
            {
                string sFile = m_file.GetPath();
                // Temporary "~sak" files run without progress feedback; uifb stays null, so the
                // finally block skips Done.
                bool bIsMicrosoftTemp = IsMicrosoftTempFile();
                CMFileTransaction cmft ;           
                if (bIsMicrosoftTemp){
                    cmft = new CMFileTransaction(sFile);

                } else {
                    uifb = new UIFeedback();
                    ShowCancelIfAppropriate(uifb, m_eOperation);
                    uifb.SetItemCount(GetFeedbackItemCount(), 3);
                    cmft  = new CMFileTransaction(sFile, uifb);
					
                }
                RunInternal(cmft);
            }
            finally
            {
                if (uifb != null)
                    uifb.Done();
            }
        }
        
    }
}
