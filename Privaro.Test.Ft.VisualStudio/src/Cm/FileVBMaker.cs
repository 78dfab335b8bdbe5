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
    /// The FileVBMaker Class is used to create a file object of a specific type. It returns an object with the IFileContent Interface.
    ///</summary>
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FileVBMaker : IFileMaker {
        private bool m_bUseEditor = false;

        /// <summary>
        /// Builds the script definition path that matches a script. The script's path relative to
        /// the datastore is placed under location 3, and its extension is replaced by suffix 3.
        /// Returns null when the script path is shorter than the datastore path.
        /// </summary>
        private string GetScriptDefinitionFromScript(string sDatastore, string sScriptLocation){
            string sBase = sDatastore + System.IO.Path.DirectorySeparatorChar + FileManager.GetFileDataStoreLocation(FileManager.SCRIPT_DEFINITION);
            int iCount = sScriptLocation.Length - sDatastore.Length;
            if (iCount < 0) return null;
            sBase += sScriptLocation.Substring(sDatastore.Length, iCount);
            int iVbIndex = sBase.LastIndexOf('.');
            if (iVbIndex != -1) sBase = sBase.Substring(0, iVbIndex);
            sBase += "." + FileManager.GetFileSuffix(FileManager.SCRIPT_DEFINITION);
            return sBase;
        }

        /// <summary>
        /// Returns null when the file lies in no datastore. Helper files are checked first.
        /// Scripts, whose definition exists, then get the script handlers, and other VB files get
        /// the plain VB handlers, each with or without the editor.
        /// </summary>
        public IFileContent Instantiate(string sLocation, bool bUseEditor){

            m_bUseEditor = bUseEditor;
            string sDataStore = Privaro.Test.Ft.Script.Impl.DatastoreDefinition.GetDatastorePathForFile(new System.IO.FileInfo(sLocation));
            DTE dte = CMDTEHolder.GetInstance().GetDTE();
            if (sDataStore != null) {
                if(FileManager.IsHelper(sDataStore, sLocation)) {
                    return new FileHelper(sLocation);
                }
                string sScriptContainer = GetScriptDefinitionFromScript(sDataStore, sLocation);
                if (new DiskObj(sScriptContainer).Exists()) {
                    if (m_bUseEditor) {
                        return new FileScript(dte);
                    } else {
                        return new FileScriptNoEditor(sLocation);
                    }
                } else {
                    if (m_bUseEditor) {
                        return new FileVB(dte);
                    } else {
                       return new FileVBNoEditor(sLocation);
                    }
                }
            }
            return null;
        }
    }
}
