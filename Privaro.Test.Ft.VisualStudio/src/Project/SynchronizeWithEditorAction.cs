/*
 * Selects a script in Solution Explorer by building the hierarchy path solution\project\script
 * from three parts: the solution file name, the active document's project and a dotted script
 * name. Run activates the Solution Explorer window first, so the selection happens there.
 */
using EnvDTE;

using Privaro.Test.Ft.VisualStudio.Dialogs;
using System;
using System.IO;

namespace Privaro.Test.Ft.VisualStudio.Project {
    public class SynchronizeWithEditorAction
    {
        private EnvDTE.DTE dte;
        private string scriptName;

        public SynchronizeWithEditorAction(EnvDTE.DTE dte, string scriptName)
        {
            this.dte = dte;
            this.scriptName = scriptName;
        }

        public void Run()
        {
            EnvDTE.Window win = dte.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
            win.Activate();
            UIHierarchy uiHierarchy = (UIHierarchy)win.Object;
            string solutionName = FixSolutionName(dte.Solution.FileName);
            Document doc = dte.ActiveDocument;
            // The project is taken from the active document, so a document must be open when Run
            // is called.
            string projectName = FixProjectName(doc.ProjectItem.ContainingProject.Name);
            // Dots become backslashes: a.b.Script1 gives a\b\Script1.
            string[] nameSplits =scriptName.Split('.');
            string sName="";
            for (int i=0;i<nameSplits.Length-1;i++)
                sName=sName+nameSplits[i]+@"\";
            sName=sName+nameSplits[nameSplits.Length-1];


            UIHierarchyItem uiItem = uiHierarchy.GetItem(solutionName + "\\" + projectName + "\\" + sName);
            uiItem.Select(vsUISelectionType.vsUISelectionTypeSelect);
        }

        /// <summary>
        /// Returns the file name without its last extension: C:\x\Tests.sln gives Tests.
        /// </summary>
        private string FixSolutionName(string name)
        {
            FileInfo fi = new FileInfo(name);
            name = fi.Name;
            int dotIndex = name.LastIndexOf('.');
            if (dotIndex == -1)
                return name;
            return name.Substring(0, dotIndex);
        }

        /// <summary>
        /// Drops everything from the last " - " onward: "Tests - Title" gives Tests, and a name
        /// without " - " is returned unchanged.
        /// </summary>
        private string FixProjectName(string name)
        {
            int hyphenIndex = name.LastIndexOf(" - ");
            if (hyphenIndex == -1)
                return name;
            return name.Substring(0, hyphenIndex);
        }
    }
}
