using System.IO;
using System.Text.RegularExpressions;
using EnvDTE;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
    /// <summary>
    /// Handles a script file that is opened in the editor. Renames the script class,
    /// its helper class and the namespace it lives in.
    /// </summary>

    public class FileScript : FileCommon, IFileContent {
        public FileScript(EnvDTE.DTE dte) : base(dte) {}

        /// <summary>
        /// The helper class name is the class name plus the helper suffix, so both names are
        /// renamed with the same old and new pair.
        /// </summary>
        public void Update(string sOldName, string sNewName) {
            string sOldClass = PackageName2ClassName(sOldName);
            string sNewClass = PackageName2ClassName(sNewName);
            string sOldNamespace = PackageName2Namespace(sOldName);
            string sNewNamespace = PackageName2Namespace(sNewName);
            string sHelperSuffix = FileManager.GetHelperClassNameSuffix();

            Replace(sOldClass, sNewClass);
            Replace(sOldClass + sHelperSuffix, sNewClass + sHelperSuffix);

            // There are three cases: wrap the class in a new namespace block, drop the block, or
            // rename the namespace. Nothing namespace-related changes when both names match.
            if (sOldNamespace != sNewNamespace) {
                if (sOldNamespace == "") {
                    // the script had no namespace, wrap the class in the new one
                    Replace("Public Class", "Namespace " + sNewNamespace + "\nPublic Class");
                    // The closing line goes at the end of the file so it pairs with the Namespace
                    // line inserted before the class.
                    Append("\nEnd Namespace");
                } else if (sNewNamespace == "") {
                    // the script moves to the root, drop the namespace block
                    Replace("Namespace " + sOldNamespace, "");
                    Replace("End Namespace", "");
                } else {
                    Replace(sOldNamespace, sNewNamespace);
                }
            }
            Save();
        }
    }

    /// <summary>
    /// Handles a script file without using the editor. Renames the script class
    /// and its helper class.
    /// </summary>

    public class FileScriptNoEditor : FileCommon, IFileContent {
        public FileScriptNoEditor(string sFileName) : base(sFileName) {}

        /// <summary>
        /// Without the editor the class, helper class and namespace change as FileScript changes
        /// them.
        /// </summary>
        public void Update(string sOldName, string sNewName) {
            string sOldClass = PackageName2ClassName(sOldName);
            string sNewClass = PackageName2ClassName(sNewName);
            string sOldNamespace = PackageName2Namespace(sOldName);
            string sNewNamespace = PackageName2Namespace(sNewName);
            string sHelperSuffix = FileManager.GetHelperClassNameSuffix();

            ReplaceNoEditor(sOldClass, sNewClass);
            ReplaceNoEditor(sOldClass + sHelperSuffix, sNewClass + sHelperSuffix);

            if (sOldNamespace != sNewNamespace) {
                if (sOldNamespace == "") {
                    ReplaceLineStart("Public Class", "Namespace " + sNewNamespace + "\nPublic Class");
                    AppendNoEditor("\nEnd Namespace");
                } else if (sNewNamespace == "") {
                    ReplaceLineStart("Namespace " + sOldNamespace, "");
                    ReplaceLineStart("End Namespace", "");
                } else {
                    ReplaceNoEditor(sOldNamespace, sNewNamespace);
                }
            }
            Save();
        }

        // ReplaceNoEditor wants a blank before the word; these lines begin with it.
        private void ReplaceLineStart(string sSearch, string sNew) {
            string sContent = File.ReadAllText(m_sLocation);
            File.WriteAllText(m_sLocation, Regex.Replace(sContent, "^" + Regex.Escape(sSearch) + "\\b", sNew, RegexOptions.Multiline));
        }
    }
}
