/*
 * Renames the class in a VB file that is open in the editor, replacing the class name made from
 * the old package name with the one made from the new name, and then saves the file.
 */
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
using Privaro.Test.Ft.VisualStudio.Cm;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
    public class FileVB:FileCommon, IFileContent {
        public FileVB(EnvDTE.DTE dte) : base(dte) {}
        public void  Update(string sOldName, string sNewName) {
            Replace(PackageName2ClassName(sOldName), PackageName2ClassName(sNewName));
            Save();
        }
    }
}
